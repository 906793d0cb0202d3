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
	/// <summary>Entity class which represents the entity 'Region' (table "Region"). It fetches, saves and deletes itself through RegionDAO.</summary>
	[Serializable]
	public class RegionEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private TerritoriesCollection _territories;
		private bool _alreadyFetchedTerritories;
		private static readonly RegionEntityStaticMetaData _staticMetaData = new RegionEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class RegionEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public RegionEntityStaticMetaData()
			{
				SetEntityCoreInfo("RegionEntity", InheritanceHierarchyType.None, false, (int)EntityType.RegionEntity, typeof(RegionEntity), typeof(RegionEntityFactory), false);
			}
		}

		/// <summary>CTor</summary>
		public RegionEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="regionId">PK value for Region which data should be fetched into this Region object</param>
		public RegionEntity(System.Int32 regionId) : this()
		{
			FetchUsingPK(regionId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="regionId">PK value for Region which data should be fetched into this Region object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public RegionEntity(System.Int32 regionId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(regionId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected RegionEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="regionId">PK value for Region which data should be fetched into this Region object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 regionId)
		{
			return FetchUsingPK(regionId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="regionId">PK value for Region which data should be fetched into this Region object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 regionId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, regionId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateRegionDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new RegionEntityFactory();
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
				case "Territories":
					if(!_alreadyFetchedTerritories)
					{
						_territories = new TerritoriesCollection();
						_alreadyFetchedTerritories = true;
					}
					_territories.Add((TerritoriesEntity)entity);
					break;
				default:
					base.SetRelatedEntityProperty(navigator, entity);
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

		/// <summary>The relations factory of RegionEntity, with the relations of this entity with other entities.</summary>
		public static RegionRelations Relations
		{
			get { return new RegionRelations(); }
		}

		/// <summary>The RegionId property of the Entity Region<br/><br/></summary>
		/// <remarks>Mapped on table field: "Region"."RegionID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.Int32 RegionId
		{
			get { return (System.Int32)GetValue((int)RegionFieldIndex.RegionId, true); }
			set { SetValue((int)RegionFieldIndex.RegionId, value, true); }
		}

		/// <summary>The RegionDescription property of the Entity Region<br/><br/></summary>
		/// <remarks>Mapped on table field: "Region"."RegionDescription"<br/>
		/// Table field type characteristics (type, precision, scale, length): NChar, 0, 0, 50<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.String RegionDescription
		{
			get { return (System.String)GetValue((int)RegionFieldIndex.RegionDescription, true); }
			set { SetValue((int)RegionFieldIndex.RegionDescription, value, true); }
		}

		/// <summary>Gets the TerritoriesEntity objects which refer to this entity over Territories.RegionId (1:n, navigator 'Territories'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual TerritoriesCollection Territories
		{
			get
			{
				if(!_alreadyFetchedTerritories)
				{
					_alreadyFetchedTerritories = true;
					_territories = new TerritoriesCollection();
					if(!this.IsNew)
					{
						_territories.Transaction = this.Transaction;
						_territories.GetMulti(new FieldCompareValuePredicate(TerritoriesFields.RegionId, ComparisonOperator.Equal, this.RegionId));
					}
				}
				return _territories;
			}
		}
		#endregion
	}
}
