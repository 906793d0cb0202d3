using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;

namespace Northwind.EntityClasses
{
	/// <summary>Entity class which represents the entity 'EmployeeTerritories' (table "EmployeeTerritories"). It fetches, saves and deletes itself through EmployeeTerritoriesDAO.</summary>
	[Serializable]
	public class EmployeeTerritoriesEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private EmployeesEntity _employees;
		private bool _alreadyFetchedEmployees;
		private TerritoriesEntity _territories;
		private bool _alreadyFetchedTerritories;
		private static readonly EmployeeTerritoriesEntityStaticMetaData _staticMetaData = new EmployeeTerritoriesEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class EmployeeTerritoriesEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public EmployeeTerritoriesEntityStaticMetaData()
			{
				SetEntityCoreInfo("EmployeeTerritoriesEntity", InheritanceHierarchyType.None, false, (int)EntityType.EmployeeTerritoriesEntity, typeof(EmployeeTerritoriesEntity), typeof(EmployeeTerritoriesEntityFactory), false);
				AddNavigatorMetaData<EmployeeTerritoriesEntity, EmployeesEntity>("Employees", "EmployeeTerritories", (a, b) => a._employees = b, a => a._employees, (a, b) => a.Employees = b, new EmployeeTerritoriesRelations().EmployeesEntityUsingEmployeeId, () => new EmployeeTerritoriesRelations().EmployeesEntityUsingEmployeeId, null, new int[] { (int)EmployeeTerritoriesFieldIndex.EmployeeId }, null, false, (int)EntityType.EmployeesEntity);
				AddNavigatorMetaData<EmployeeTerritoriesEntity, TerritoriesEntity>("Territories", "EmployeeTerritories", (a, b) => a._territories = b, a => a._territories, (a, b) => a.Territories = b, new EmployeeTerritoriesRelations().TerritoriesEntityUsingTerritoryId, () => new EmployeeTerritoriesRelations().TerritoriesEntityUsingTerritoryId, null, new int[] { (int)EmployeeTerritoriesFieldIndex.TerritoryId }, null, false, (int)EntityType.TerritoriesEntity);
			}
		}

		/// <summary>CTor</summary>
		public EmployeeTerritoriesEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="employeeId">PK value for EmployeeTerritories which data should be fetched into this EmployeeTerritories object</param>
		/// <param name="territoryId">PK value for EmployeeTerritories which data should be fetched into this EmployeeTerritories object</param>
		public EmployeeTerritoriesEntity(System.Int32 employeeId, System.String territoryId) : this()
		{
			FetchUsingPK(employeeId, territoryId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="employeeId">PK value for EmployeeTerritories which data should be fetched into this EmployeeTerritories object</param>
		/// <param name="territoryId">PK value for EmployeeTerritories which data should be fetched into this EmployeeTerritories object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public EmployeeTerritoriesEntity(System.Int32 employeeId, System.String territoryId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(employeeId, territoryId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected EmployeeTerritoriesEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="employeeId">PK value for EmployeeTerritories which data should be fetched into this EmployeeTerritories object</param>
		/// <param name="territoryId">PK value for EmployeeTerritories which data should be fetched into this EmployeeTerritories object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 employeeId, System.String territoryId)
		{
			return FetchUsingPK(employeeId, territoryId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="employeeId">PK value for EmployeeTerritories which data should be fetched into this EmployeeTerritories object</param>
		/// <param name="territoryId">PK value for EmployeeTerritories which data should be fetched into this EmployeeTerritories object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 employeeId, System.String territoryId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, employeeId, territoryId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateEmployeeTerritoriesDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new EmployeeTerritoriesEntityFactory();
		}

		/// <summary>Gets the static meta data of the entity.</summary>
		/// <returns></returns>
		protected override EntityStaticMetaDataBase GetEntityStaticMetaData()
		{
			return _staticMetaData;
		}

		/// <summary>Sets the related entity fetched by a prefetch path into the navigator specified.</summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="entity">The related entity.</param>
		protected override void SetRelatedEntityProperty(string navigator, IEntityCore entity)
		{
			switch(navigator)
			{
				case "Employees":
					_employees = (EmployeesEntity)entity;
					_alreadyFetchedEmployees = true;
					break;
				case "Territories":
					_territories = (TerritoriesEntity)entity;
					_alreadyFetchedTerritories = true;
					break;
				default:
					base.SetRelatedEntityProperty(navigator, entity);
					break;
			}
		}

		/// <summary>Sets the related entity specified as the related entity of the navigator specified: called by the related entity's navigator
		/// and by the collection of a 1:n navigator when an entity is added to it.</summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">The navigator.</param>
		protected override void SetRelatedEntity(IEntityCore relatedEntity, string fieldName)
		{
			switch(fieldName)
			{
				case "Employees":
					SetupSync("Employees", (EmployeesEntity)relatedEntity);
					break;
				case "Territories":
					SetupSync("Territories", (TerritoriesEntity)relatedEntity);
					break;
				default:
					break;
			}
		}

		/// <summary>Unsets the related entity specified from the navigator specified.</summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">The navigator.</param>
		/// <param name="signalRelatedEntityManyToOne">if set to <c>true</c> the FK fields are reset as well.</param>
		protected override void UnsetRelatedEntity(IEntityCore relatedEntity, string fieldName, bool signalRelatedEntityManyToOne)
		{
			switch(fieldName)
			{
				case "Employees":
					DesetupSync("Employees", false, signalRelatedEntityManyToOne);
					break;
				case "Territories":
					DesetupSync("Territories", false, signalRelatedEntityManyToOne);
					break;
				default:
					break;
			}
		}

		/// <summary>Gets the related entities which depend on this entity through a 1:1 relation.</summary>
		/// <returns>the entities</returns>
		protected override IEnumerable<IEntityCore> GetDependingRelatedEntityCoreInstances()
		{
			return GetDependingRelatedEntities<IEntityCore>();
		}

		/// <summary>Gets the related entities of the m:1 navigators set (the entities this entity's FK fields refer to).</summary>
		/// <returns>the entities</returns>
		protected override IEnumerable<IEntityCore> GetDependentRelatedEntityCoreInstances()
		{
			return GetDependentRelatedEntities<IEntityCore>();
		}

		/// <summary>Sets the 'already fetched' flag of the navigator specified; with resetFetchedData the related data is dropped as well.</summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="newValue">The new value of the flag.</param>
		/// <param name="resetFetchedData">if set to <c>true</c> the related data is dropped.</param>
		protected override void SetAlreadyFetchedValueForNavigator(string navigator, bool newValue, bool resetFetchedData = false)
		{
			switch(navigator)
			{
				case "Employees":
					_alreadyFetchedEmployees = newValue;
					if(resetFetchedData)
					{
						_employees = null;
					}
					break;
				case "Territories":
					_alreadyFetchedTerritories = newValue;
					if(resetFetchedData)
					{
						_territories = null;
					}
					break;
				default:
					base.SetAlreadyFetchedValueForNavigator(navigator, newValue, resetFetchedData);
					break;
			}
		}

		#region Class Property Declarations
		/// <summary>Gets the relations of this entity with its related entities, one per navigator (MappedFieldName is the navigator).</summary>
		/// <returns>the relations</returns>
		protected override List<IEntityRelation> GetAllRelations()
		{
			return Relations.GetAllRelations();
		}

		/// <summary>The relations factory of EmployeeTerritoriesEntity, with the relations of this entity with other entities.</summary>
		public static EmployeeTerritoriesRelations Relations
		{
			get { return new EmployeeTerritoriesRelations(); }
		}

		/// <summary>The EmployeeId property of the Entity EmployeeTerritories<br/><br/></summary>
		/// <remarks>Mapped on table field: "EmployeeTerritories"."EmployeeID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.Int32 EmployeeId
		{
			get { return (System.Int32)GetValue((int)EmployeeTerritoriesFieldIndex.EmployeeId, true); }
			set { SetValue((int)EmployeeTerritoriesFieldIndex.EmployeeId, value, true); }
		}

		/// <summary>The TerritoryId property of the Entity EmployeeTerritories<br/><br/></summary>
		/// <remarks>Mapped on table field: "EmployeeTerritories"."TerritoryID"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 20<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.String TerritoryId
		{
			get { return (System.String)GetValue((int)EmployeeTerritoriesFieldIndex.TerritoryId, true); }
			set { SetValue((int)EmployeeTerritoriesFieldIndex.TerritoryId, value, true); }
		}

		/// <summary>Gets / sets the EmployeesEntity this entity refers to over EmployeeId (m:1, navigator 'Employees'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when EmployeeId is null or no such row exists.</summary>
		public virtual EmployeesEntity Employees
		{
			get
			{
				if(!_alreadyFetchedEmployees && !this.IsNew)
				{
					_alreadyFetchedEmployees = true;
					EmployeesEntity related = new EmployeesEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.EmployeeId))
					{
						_employees = related;
					}
				}
				return _employees;
			}
			set { SetSingleRelatedEntityNavigator(value, "Employees"); }
		}

		/// <summary>Gets / sets the TerritoriesEntity this entity refers to over TerritoryId (m:1, navigator 'Territories'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when TerritoryId is null or no such row exists.</summary>
		public virtual TerritoriesEntity Territories
		{
			get
			{
				if(!_alreadyFetchedTerritories && !this.IsNew && (this.TerritoryId != null))
				{
					_alreadyFetchedTerritories = true;
					TerritoriesEntity related = new TerritoriesEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.TerritoryId))
					{
						_territories = related;
					}
				}
				return _territories;
			}
			set { SetSingleRelatedEntityNavigator(value, "Territories"); }
		}
		#endregion
	}
}
