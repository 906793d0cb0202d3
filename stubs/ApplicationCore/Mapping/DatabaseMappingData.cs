// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mappings of the project's elements onto the meta-data of one database (one driver).
	/// </summary>
	public class DatabaseMappingData
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverID">The ID of the driver of the database.</param>
		public DatabaseMappingData(string driverID)
		{
			this.DriverID = driverID;
			this.EntityMappings = new List<EntityMapping>();
			this.TypedViewMappings = new List<TypedViewMapping>();
			this.SPCallMappings = new List<SPCallMapping>();
			this.TvfCallMappings = new List<TvfCallMapping>();
		}


		/// <summary>
		/// Gets per target the entities mapped onto it.
		/// </summary>
		public MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition> GetAllMappedEntitiesPerTarget()
		{
			var toReturn = new MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition>();
			foreach(var mapping in this.EntityMappings.Where(m => m.MappedTarget != null))
			{
				toReturn.Add(mapping.MappedTarget, mapping.MappedEntity);
			}
			return toReturn;
		}


		/// <summary>
		/// Finds the mapping of the entity specified.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="searchSuperTypes">If true and the entity has no mapping, the mapping of its nearest mapped supertype is returned.</param>
		/// <returns>the mapping, or null if none was found</returns>
		public EntityMapping FindEntityMappingByEntity(EntityDefinition entity, bool searchSuperTypes)
		{
			var path = searchSuperTypes ? entity.GetAllEntitiesOnPathToHierarchyRoot() : new List<EntityDefinition> { entity };
			return path.Select(e => this.EntityMappings.FirstOrDefault(m => m.MappedEntity == e)).FirstOrDefault(m => m != null);
		}


		/// <summary>
		/// Gets all mappings of this database.
		/// </summary>
		public IEnumerable<GroupableModelElementMapping> GetAllMappings()
		{
			return this.EntityMappings.Cast<GroupableModelElementMapping>().Concat(this.TypedViewMappings).Concat(this.SPCallMappings).Concat(this.TvfCallMappings);
		}


		/// <summary>
		/// Removes all mappings of the element specified.
		/// </summary>
		/// <param name="element">The element.</param>
		public void RemoveMappingsOfElement(GroupableModelElement element)
		{
			this.EntityMappings.RemoveAll(m => m.MappedElement == element);
			this.TypedViewMappings.RemoveAll(m => m.MappedElement == element);
			this.SPCallMappings.RemoveAll(m => m.MappedElement == element);
			this.TvfCallMappings.RemoveAll(m => m.MappedElement == element);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the ID of the driver of the database.
		/// </summary>
		public string DriverID { get; private set; }

		/// <summary>
		/// Gets the catalogs of the database's meta-data the mappings point into.
		/// </summary>
		public List<DBCatalog> Catalogs { get; private set; } = new List<DBCatalog>();

		/// <summary>
		/// Gets the mappings of entities.
		/// </summary>
		public List<EntityMapping> EntityMappings { get; private set; }

		/// <summary>
		/// Gets the mappings of typed views.
		/// </summary>
		public List<TypedViewMapping> TypedViewMappings { get; private set; }

		/// <summary>
		/// Gets the mappings of stored procedure calls.
		/// </summary>
		public List<SPCallMapping> SPCallMappings { get; private set; }

		/// <summary>
		/// Gets the mappings of table valued function calls.
		/// </summary>
		public List<TvfCallMapping> TvfCallMappings { get; private set; }
		#endregion
	}
}
