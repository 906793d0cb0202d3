using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Class which keeps pre-projection information on an entity to project
	/// </summary>
	public class EntityPreProjectionData
	{
		#region members
		private IEntityCore _dummyInstance;
		private Dictionary<string, List<ValuePair<int, int>>> _hierarchyFieldAliasesToOrdinals;
		private List<ValuePair<int, int>> _fieldIndexToOrdinal;
		private Dictionary<string, int> _entityFieldStartIndexesPerEntity;
		private bool _hasExcludedFields;
		private bool _ordinalLookupsCreated;
		#endregion


		#region Class Member Methods

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="entityType">type of the entity to project</param>
		/// <param name="factory">EntityFactory to use to instantiate new instances of type 'entityType'</param>
		public EntityPreProjectionData(Type entityType, IEntityFactoryCore factory)
		{
			if (entityType == null)
			{
				throw new ArgumentNullException("entityType");
			}
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}
			this.FieldIndices = new List<int>();
			// -1 marks that no projector func slot has been assigned yet; pre-projection writes
			// the entity to this index, so it must be set before use.
			this.ProjectorFuncIndex = -1;
			this.Factory = factory;
			this.EntityType = entityType;
		}


		/// <summary>
		/// Produces ordinal lookups for the fields matching the type of this entity.
		/// </summary>
		internal void ProduceFieldInfoToOrdinalsLookups()
		{
			// Built once per instance; later calls reuse the lookups even if Factory's hierarchy
			// fields would now give a different result.
			if (_ordinalLookupsCreated)
			{
				// already done.
				return;
			}
			// The out fields stay null until this runs, so the lookup properties below return null
			// before the first call.
			ORMSupportClasses.PersistenceCore.ProduceFieldInfoToOrdinalsLookups(this.HierarchyType, null, 
				this.Factory.CreateHierarchyFields(),
				out _hierarchyFieldAliasesToOrdinals, out _fieldIndexToOrdinal, out _entityFieldStartIndexesPerEntity,
				out _hasExcludedFields);
			_ordinalLookupsCreated = true;
		}


		/// <summary>
		/// Creates the dummy instance if required.
		/// </summary>
		private void CreateDummyInstanceIfRequired()
		{
			if(_dummyInstance==null)
			{
				_dummyInstance = this.Factory.Create();
			}
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the InheritanceHierarchyType value of the entity to project.
		/// </summary>
		public BRINENOR.EldeRia.Pro.ORMSupportClasses.InheritanceHierarchyType HierarchyType
		{
			get {
				// The instance is created lazily and only to read its hierarchy type, so the
				// factory is called at most once per data object.
				CreateDummyInstanceIfRequired();
				return _dummyInstance.EldeRiaProIsInHierarchyOfType; 
			}
		}


		/// <summary>
		/// Gets the factory to use. 
		/// </summary>
		public IEntityFactoryCore Factory {get; private set;}
		/// <summary>
		/// Gets the type of the entity.
		/// </summary>
		public Type EntityType {get; private set;}
		/// <summary>
		/// Gets the field indices.
		/// </summary>
		public List<int> FieldIndices {get; private set;}
		/// <summary>
		/// Gets or sets the projector func index.
		/// </summary>
		/// <value>The projector func index.</value>
		public int ProjectorFuncIndex { get; set; }
		/// <summary>
		/// Gets the hierarchy field aliases to ordinals lookup dictionary.
		/// </summary>
		public Dictionary<string, List<ValuePair<int, int>>> HierarchyFieldAliasesToOrdinals
		{
			get { return _hierarchyFieldAliasesToOrdinals; }
		}
		/// <summary>
		/// Gets the field index to ordinal lookup list.
		/// </summary>
		public List<ValuePair<int, int>> FieldIndexToOrdinal
		{
			get { return _fieldIndexToOrdinal; }
		}
		/// <summary>
		/// Gets the entity field start indexes per entity lookup dictionary.
		/// </summary>
		public Dictionary<string, int> EntityFieldStartIndexesPerEntity
		{
			get { return _entityFieldStartIndexesPerEntity; }
		}
		/// <summary>
		/// Gets a value indicating whether this instance has excluded fields on the entity.
		/// </summary>
		public bool HasExcludedFields
		{
			get { return _hasExcludedFields; }
		}
		#endregion
	}
}
