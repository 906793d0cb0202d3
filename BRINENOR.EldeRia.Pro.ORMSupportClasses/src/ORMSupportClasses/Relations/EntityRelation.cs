using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Relation between two entities over one or more primary key - foreign key field pairs, e.g. Customers.CustomerId - Orders.CustomerId. The
	/// start entity is the entity the relation is seen from (the entity with the navigator MappedFieldName); the end entity is the other one.
	/// </summary>
	[Serializable]
	public class EntityRelation : IEntityRelation
	{
		#region Class Member Declarations
		private readonly List<IEntityFieldCore> _pkFields, _fkFields;
		private readonly RelationType _typeOfRelation;
		private readonly string _mappedFieldName;
		private readonly bool _startEntityIsPkSide;
		private string _aliasStartEntity, _aliasEndEntity;
		private JoinHint _hintForJoins;
		private IPredicateExpression _customFilter;
		private IInheritanceInfo _inheritanceInfoPkSideEntity, _inheritanceInfoFkSideEntity;
		private bool _enableArtificialAliasing;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfRelation">The kind of relation, seen from the start entity.</param>
		/// <param name="mappedFieldName">The name of the navigator the relation is mapped on in the start entity.</param>
		/// <param name="startEntityIsPkSide">if set to <c>true</c> the start entity is the primary key side.</param>
		public EntityRelation(RelationType typeOfRelation, string mappedFieldName, bool startEntityIsPkSide)
		{
			_typeOfRelation = typeOfRelation;
			_mappedFieldName = mappedFieldName ?? string.Empty;
			_startEntityIsPkSide = startEntityIsPkSide;
			_pkFields = new List<IEntityFieldCore>();
			_fkFields = new List<IEntityFieldCore>();
			_aliasStartEntity = string.Empty;
			_aliasEndEntity = string.Empty;
			_hintForJoins = JoinHint.None;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds a primary key field - foreign key field pair to the relation.
		/// </summary>
		/// <typeparam name="TField">The type of the fields.</typeparam>
		/// <param name="primaryKeyField">The primary key side field.</param>
		/// <param name="foreignKeyField">The foreign key side field.</param>
		public void AddEntityFieldPair<TField>(TField primaryKeyField, TField foreignKeyField)
			where TField : IEntityFieldCore
		{
			ArgumentVerifier.CantBeNull(primaryKeyField, "primaryKeyField");
			ArgumentVerifier.CantBeNull(foreignKeyField, "foreignKeyField");
			_pkFields.Add(primaryKeyField);
			_fkFields.Add(foreignKeyField);
		}


		/// <summary>
		/// Gets the primary key side field of the pair with the index specified.
		/// </summary>
		/// <param name="index">The index of the pair.</param>
		/// <returns>the field</returns>
		public IEntityFieldCore GetPKEntityFieldCore(int index)
		{
			return _pkFields[index];
		}


		/// <summary>
		/// Gets the foreign key side field of the pair with the index specified.
		/// </summary>
		/// <param name="index">The index of the pair.</param>
		/// <returns>the field</returns>
		public IEntityFieldCore GetFKEntityFieldCore(int index)
		{
			return _fkFields[index];
		}


		/// <summary>
		/// Gets the primary key side fields of all pairs.
		/// </summary>
		/// <returns>a new list with the fields</returns>
		public List<IEntityFieldCore> GetAllPKEntityFieldCoreObjects()
		{
			return new List<IEntityFieldCore>(_pkFields);
		}


		/// <summary>
		/// Gets the foreign key side fields of all pairs.
		/// </summary>
		/// <returns>a new list with the fields</returns>
		public List<IEntityFieldCore> GetAllFKEntityFieldCoreObjects()
		{
			return new List<IEntityFieldCore>(_fkFields);
		}


		/// <summary>
		/// Sets the aliases of the start entity and the end entity.
		/// </summary>
		/// <param name="aliasStartEntity">The alias of the start entity. Empty if none.</param>
		/// <param name="aliasEndEntity">The alias of the end entity. Empty if none.</param>
		public void SetAliases(string aliasStartEntity, string aliasEndEntity)
		{
			_aliasStartEntity = aliasStartEntity ?? string.Empty;
			_aliasEndEntity = aliasEndEntity ?? string.Empty;
		}


		/// <summary>
		/// Gets the custom filter to add to the ON clause of the join, or null if none.
		/// </summary>
		/// <returns>the custom filter</returns>
		public IPredicateExpression GetCustomFilterForQuery()
		{
			return _customFilter;
		}


		/// <summary>
		/// Gets the alias to use for the start entity (startSide true) or the end entity in a FROM clause: the alias set or, if none is set and
		/// artificial aliasing is enabled for a target per entity hierarchy, the artificial alias of the entity.
		/// </summary>
		/// <param name="startSide">if set to <c>true</c> the alias of the start entity is returned.</param>
		/// <returns>the alias; empty if none</returns>
		public string GetAliasToUse(bool startSide)
		{
			string toReturn = startSide ? _aliasStartEntity : _aliasEndEntity;
			if(toReturn.Length > 0)
			{
				return toReturn;
			}
			IInheritanceInfo info = this.GetInheritanceInfo(startSide);
			if(_enableArtificialAliasing && (info != null) && (info.HierarchyType == InheritanceHierarchyType.TargetPerEntity))
			{
				return FieldUtilities.CreateArtificialObjectAlias(this.GetEntityName(startSide));
			}
			return string.Empty;
		}


		/// <summary>
		/// Gets the name of the start entity (startSide true) or the end entity.
		/// </summary>
		/// <param name="startSide">if set to <c>true</c> the name of the start entity is returned.</param>
		/// <returns>the entity name; empty if the relation has no fields</returns>
		public string GetEntityName(bool startSide)
		{
			List<IEntityFieldCore> fields = (startSide == _startEntityIsPkSide) ? _pkFields : _fkFields;
			return (fields.Count > 0) ? fields[0].ContainingObjectName : string.Empty;
		}


		/// <summary>
		/// Returns the relation as text, e.g. Customers.CustomerId - Orders.CustomerId (OneToMany).
		/// </summary>
		/// <returns>text of the relation</returns>
		public override string ToString()
		{
			List<string> pairs = new List<string>();
			for(int i = 0; i < _pkFields.Count; i++)
			{
				IEntityFieldCore startField = _startEntityIsPkSide ? _pkFields[i] : _fkFields[i];
				IEntityFieldCore endField = _startEntityIsPkSide ? _fkFields[i] : _pkFields[i];
				pairs.Add(string.Format("{0}.{1} - {2}.{3}", startField.ContainingObjectName, startField.Name, endField.ContainingObjectName, endField.Name));
			}
			return string.Format("{0} ({1})", string.Join(", ", pairs.ToArray()), _typeOfRelation);
		}


		/// <summary>
		/// Gets the inheritance info of the start entity (startSide true) or the end entity.
		/// </summary>
		private IInheritanceInfo GetInheritanceInfo(bool startSide)
		{
			return (startSide == _startEntityIsPkSide) ? _inheritanceInfoPkSideEntity : _inheritanceInfoFkSideEntity;
		}


		/// <summary>
		/// Adds the entity names of one side of the relation to the hashtable specified, under the alias of that side.
		/// </summary>
		private void AddUsedEntityTypeNamesAndAliases(bool startSide, MultiValueHashtable<string, string> entityNamesPerAlias, Dictionary<string, string> artificialAliasPerEntity)
		{
			string alias = this.GetAliasToUse(startSide);
			if(alias.Length <= 0)
			{
				return;
			}
			string entityName = this.GetEntityName(startSide);
			IInheritanceInfo info = this.GetInheritanceInfo(startSide);
			if(info == null)
			{
				entityNamesPerAlias.Add(alias, entityName);
				return;
			}
			entityNamesPerAlias.Add(alias, InheritanceInfoProviderBase.GetListOfEntityNamesOnHierarchyPath(info));
			if((startSide ? _aliasStartEntity : _aliasEndEntity).Length <= 0)
			{
				// artificial alias
				artificialAliasPerEntity[entityName] = alias;
			}
		}


		/// <summary>
		/// Toggles artificial aliasing for this relation and the relations on the inheritance paths of its entities.
		/// </summary>
		/// <param name="enable">if set to <c>true</c> artificial aliases are used for entities without an alias in a target per entity hierarchy.</param>
		void IRelation.ToggleArtificialAliasingForTargetPerEntityRelations(bool enable)
		{
			_enableArtificialAliasing = enable;
			foreach(IInheritanceInfo info in new IInheritanceInfo[] { _inheritanceInfoPkSideEntity, _inheritanceInfoFkSideEntity })
			{
				if((info == null) || (info.RelationsToHierarchyRoot == null))
				{
					continue;
				}
				foreach(IRelation relation in info.RelationsToHierarchyRoot)
				{
					relation.ToggleArtificialAliasingForTargetPerEntityRelations(enable);
				}
			}
		}


		/// <summary>
		/// Adds the aliases of the start and end entity with the entity names they stand for to the hashtable specified, and the artificial
		/// aliases per entity to the dictionary specified.
		/// </summary>
		/// <param name="entityNamesPerAlias">The hashtable to fill.</param>
		/// <param name="artificialAliasPerEntity">The dictionary to fill.</param>
		void IRelation.GetUsedEntityTypeNamesAndAliases(MultiValueHashtable<string, string> entityNamesPerAlias, Dictionary<string, string> artificialAliasPerEntity)
		{
			this.AddUsedEntityTypeNamesAndAliases(true, entityNamesPerAlias, artificialAliasPerEntity);
			this.AddUsedEntityTypeNamesAndAliases(false, entityNamesPerAlias, artificialAliasPerEntity);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the number of field pairs.
		/// </summary>
		public int AmountFields
		{
			get { return _pkFields.Count; }
		}

		/// <summary>
		/// Gets the kind of relation, seen from the start entity.
		/// </summary>
		public RelationType TypeOfRelation
		{
			get { return _typeOfRelation; }
		}

		/// <summary>
		/// Gets a value indicating whether the start entity is the primary key side.
		/// </summary>
		public bool StartEntityIsPkSide
		{
			get { return _startEntityIsPkSide; }
		}

		/// <summary>
		/// Gets a value indicating whether the start element is the primary key side.
		/// </summary>
		bool IRelation.StartElementIsPkSide
		{
			get { return _startEntityIsPkSide; }
		}

		/// <summary>
		/// Gets the name of the navigator the relation is mapped on in the start entity.
		/// </summary>
		public string MappedFieldName
		{
			get { return _mappedFieldName; }
		}

		/// <summary>
		/// Gets the alias of the start entity. Empty if none.
		/// </summary>
		public string AliasStartEntity
		{
			get { return _aliasStartEntity; }
		}

		/// <summary>
		/// Gets the alias of the end entity. Empty if none.
		/// </summary>
		public string AliasEndEntity
		{
			get { return _aliasEndEntity; }
		}

		/// <summary>
		/// Gets or sets the kind of join to use. None means INNER, or LEFT for a weak relation if the relation collection obeys weak relations.
		/// </summary>
		public JoinHint HintForJoins
		{
			get { return _hintForJoins; }
			set { _hintForJoins = value; }
		}

		/// <summary>
		/// Gets or sets an extra filter which is added to the ON clause of the join with AND. Null if none.
		/// </summary>
		public IPredicateExpression CustomFilter
		{
			get { return _customFilter; }
			set { _customFilter = value; }
		}

		/// <summary>
		/// Gets or sets the inheritance info of the primary key side entity.
		/// </summary>
		public IInheritanceInfo InheritanceInfoPkSideEntity
		{
			get { return _inheritanceInfoPkSideEntity; }
			set { _inheritanceInfoPkSideEntity = value; }
		}

		/// <summary>
		/// Gets or sets the inheritance info of the foreign key side entity.
		/// </summary>
		public IInheritanceInfo InheritanceInfoFkSideEntity
		{
			get { return _inheritanceInfoFkSideEntity; }
			set { _inheritanceInfoFkSideEntity = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the relation is weak: rows of the start entity can exist without a related row of the end entity, as
		/// the start entity is the primary key side or the foreign key fields are nullable.
		/// </summary>
		public bool IsWeak
		{
			get
			{
				if(_startEntityIsPkSide)
				{
					return true;
				}
				return _fkFields.Exists(f => f.IsNullable);
			}
		}
		#endregion
	}
}
