using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.CollectionClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;

namespace Northwind.EntityClasses
{
	/// <summary>Entity class which represents the entity 'Territories' (table "Territories"). It fetches, saves and deletes itself through TerritoriesDAO.</summary>
	[Serializable]
	public class TerritoriesEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private EmployeeTerritoriesCollection _employeeTerritories;
		private bool _alreadyFetchedEmployeeTerritories;
		private RegionEntity _region;
		private bool _alreadyFetchedRegion;
		private static readonly TerritoriesEntityStaticMetaData _staticMetaData = new TerritoriesEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class TerritoriesEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public TerritoriesEntityStaticMetaData()
			{
				SetEntityCoreInfo("TerritoriesEntity", InheritanceHierarchyType.None, false, (int)EntityType.TerritoriesEntity, typeof(TerritoriesEntity), typeof(TerritoriesEntityFactory), false);
				AddNavigatorMetaData<TerritoriesEntity, RegionEntity>("Region", "Territories", (a, b) => a._region = b, a => a._region, (a, b) => a.Region = b, new TerritoriesRelations().RegionEntityUsingRegionId, () => new TerritoriesRelations().RegionEntityUsingRegionId, null, new int[] { (int)TerritoriesFieldIndex.RegionId }, null, false, (int)EntityType.RegionEntity);
				AddNavigatorMetaData<TerritoriesEntity, EmployeeTerritoriesCollection>("EmployeeTerritories", a => a._employeeTerritories, (a, b) => a._employeeTerritories = b, a => a.EmployeeTerritories, () => new TerritoriesRelations().EmployeeTerritoriesEntityUsingTerritoryId, typeof(EmployeeTerritoriesEntity), (int)EntityType.EmployeeTerritoriesEntity);
			}
		}

		/// <summary>CTor</summary>
		public TerritoriesEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="territoryId">PK value for Territories which data should be fetched into this Territories object</param>
		public TerritoriesEntity(System.String territoryId) : this()
		{
			FetchUsingPK(territoryId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="territoryId">PK value for Territories which data should be fetched into this Territories object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public TerritoriesEntity(System.String territoryId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(territoryId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected TerritoriesEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="territoryId">PK value for Territories which data should be fetched into this Territories object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.String territoryId)
		{
			return FetchUsingPK(territoryId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="territoryId">PK value for Territories which data should be fetched into this Territories object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.String territoryId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, territoryId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateTerritoriesDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new TerritoriesEntityFactory();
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
				case "EmployeeTerritories":
					if(!_alreadyFetchedEmployeeTerritories)
					{
						_employeeTerritories = new EmployeeTerritoriesCollection();
						_employeeTerritories.SetContainingEntityInfo(this, "Territories");
						_alreadyFetchedEmployeeTerritories = true;
					}
					if(entity != null)
					{
						_employeeTerritories.Add((EmployeeTerritoriesEntity)entity);
					}
					break;
				case "Region":
					_region = (RegionEntity)entity;
					_alreadyFetchedRegion = true;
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
				case "Region":
					SetupSync("Region", (RegionEntity)relatedEntity);
					break;
				case "EmployeeTerritories":
					if(!this.EmployeeTerritories.Contains((EmployeeTerritoriesEntity)relatedEntity))
					{
						this.EmployeeTerritories.Add((EmployeeTerritoriesEntity)relatedEntity);
					}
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
				case "Region":
					DesetupSync("Region", false, signalRelatedEntityManyToOne);
					break;
				case "EmployeeTerritories":
					this.PerformRelatedEntityRemoval(_employeeTerritories, relatedEntity, signalRelatedEntityManyToOne);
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

		/// <summary>Gets the collections of the 1:n navigators read or filled so far.</summary>
		/// <returns>the collections</returns>
		protected override IEnumerable<IEntityCollectionCore> GetMemberEntityCollectionCoreInstances()
		{
			List<IEntityCollectionCore> toReturn = new List<IEntityCollectionCore>();
			if(_employeeTerritories != null)
			{
				toReturn.Add(_employeeTerritories);
			}
			return toReturn;
		}

		/// <summary>Sets the 'already fetched' flag of the navigator specified; with resetFetchedData the related data is dropped as well.</summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="newValue">The new value of the flag.</param>
		/// <param name="resetFetchedData">if set to <c>true</c> the related data is dropped.</param>
		protected override void SetAlreadyFetchedValueForNavigator(string navigator, bool newValue, bool resetFetchedData = false)
		{
			switch(navigator)
			{
				case "Region":
					_alreadyFetchedRegion = newValue;
					if(resetFetchedData)
					{
						_region = null;
					}
					break;
				case "EmployeeTerritories":
					_alreadyFetchedEmployeeTerritories = newValue;
					if(resetFetchedData)
					{
						_employeeTerritories = null;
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

		/// <summary>The relations factory of TerritoriesEntity, with the relations of this entity with other entities.</summary>
		public static TerritoriesRelations Relations
		{
			get { return new TerritoriesRelations(); }
		}

		/// <summary>The TerritoryId property of the Entity Territories<br/><br/></summary>
		/// <remarks>Mapped on table field: "Territories"."TerritoryID"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 20<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.String TerritoryId
		{
			get { return (System.String)GetValue((int)TerritoriesFieldIndex.TerritoryId, true); }
			set { SetValue((int)TerritoriesFieldIndex.TerritoryId, value, true); }
		}

		/// <summary>The TerritoryDescription property of the Entity Territories<br/><br/></summary>
		/// <remarks>Mapped on table field: "Territories"."TerritoryDescription"<br/>
		/// Table field type characteristics (type, precision, scale, length): NChar, 0, 0, 50<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.String TerritoryDescription
		{
			get { return (System.String)GetValue((int)TerritoriesFieldIndex.TerritoryDescription, true); }
			set { SetValue((int)TerritoriesFieldIndex.TerritoryDescription, value, true); }
		}

		/// <summary>The RegionId property of the Entity Territories<br/><br/></summary>
		/// <remarks>Mapped on table field: "Territories"."RegionID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.Int32 RegionId
		{
			get { return (System.Int32)GetValue((int)TerritoriesFieldIndex.RegionId, true); }
			set { SetValue((int)TerritoriesFieldIndex.RegionId, value, true); }
		}

		/// <summary>Gets the EmployeeTerritoriesEntity objects which refer to this entity over EmployeeTerritories.TerritoryId (1:n, navigator 'EmployeeTerritories'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual EmployeeTerritoriesCollection EmployeeTerritories
		{
			get
			{
				if(!_alreadyFetchedEmployeeTerritories)
				{
					_alreadyFetchedEmployeeTerritories = true;
					_employeeTerritories = new EmployeeTerritoriesCollection();
					_employeeTerritories.SetContainingEntityInfo(this, "Territories");
					if(!this.IsNew)
					{
						_employeeTerritories.Transaction = this.Transaction;
						_employeeTerritories.GetMulti(new FieldCompareValuePredicate(EmployeeTerritoriesFields.TerritoryId, ComparisonOperator.Equal, this.TerritoryId));
					}
				}
				return _employeeTerritories;
			}
		}

		/// <summary>Gets / sets the RegionEntity this entity refers to over RegionId (m:1, navigator 'Region'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when RegionId is null or no such row exists.</summary>
		public virtual RegionEntity Region
		{
			get
			{
				if(!_alreadyFetchedRegion && !this.IsNew)
				{
					_alreadyFetchedRegion = true;
					RegionEntity related = new RegionEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.RegionId))
					{
						_region = related;
					}
				}
				return _region;
			}
			set { SetSingleRelatedEntityNavigator(value, "Region"); }
		}
		#endregion
	}
}
