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
	/// <summary>Entity class which represents the entity 'Shippers' (table "Shippers"). It fetches, saves and deletes itself through ShippersDAO.</summary>
	[Serializable]
	public class ShippersEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private OrdersCollection _orders;
		private bool _alreadyFetchedOrders;
		private static readonly ShippersEntityStaticMetaData _staticMetaData = new ShippersEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class ShippersEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public ShippersEntityStaticMetaData()
			{
				SetEntityCoreInfo("ShippersEntity", InheritanceHierarchyType.None, false, (int)EntityType.ShippersEntity, typeof(ShippersEntity), typeof(ShippersEntityFactory), false);
				AddNavigatorMetaData<ShippersEntity, OrdersCollection>("Orders", a => a._orders, (a, b) => a._orders = b, a => a.Orders, () => new ShippersRelations().OrdersEntityUsingShipVia, typeof(OrdersEntity), (int)EntityType.OrdersEntity);
			}
		}

		/// <summary>CTor</summary>
		public ShippersEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="shipperId">PK value for Shippers which data should be fetched into this Shippers object</param>
		public ShippersEntity(System.Int32 shipperId) : this()
		{
			FetchUsingPK(shipperId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="shipperId">PK value for Shippers which data should be fetched into this Shippers object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public ShippersEntity(System.Int32 shipperId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(shipperId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected ShippersEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="shipperId">PK value for Shippers which data should be fetched into this Shippers object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 shipperId)
		{
			return FetchUsingPK(shipperId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="shipperId">PK value for Shippers which data should be fetched into this Shippers object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 shipperId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, shipperId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateShippersDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new ShippersEntityFactory();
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
				case "Orders":
					if(!_alreadyFetchedOrders)
					{
						_orders = new OrdersCollection();
						_orders.SetContainingEntityInfo(this, "Shippers");
						_alreadyFetchedOrders = true;
					}
					if(entity != null)
					{
						_orders.Add((OrdersEntity)entity);
					}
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
				case "Orders":
					if(!this.Orders.Contains((OrdersEntity)relatedEntity))
					{
						this.Orders.Add((OrdersEntity)relatedEntity);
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
				case "Orders":
					this.PerformRelatedEntityRemoval(_orders, relatedEntity, signalRelatedEntityManyToOne);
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
			if(_orders != null)
			{
				toReturn.Add(_orders);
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
				case "Orders":
					_alreadyFetchedOrders = newValue;
					if(resetFetchedData)
					{
						_orders = null;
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

		/// <summary>The relations factory of ShippersEntity, with the relations of this entity with other entities.</summary>
		public static ShippersRelations Relations
		{
			get { return new ShippersRelations(); }
		}

		/// <summary>The ShipperId property of the Entity Shippers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Shippers"."ShipperID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, True</remarks>
		public virtual System.Int32 ShipperId
		{
			get { return (System.Int32)GetValue((int)ShippersFieldIndex.ShipperId, true); }
			set { SetValue((int)ShippersFieldIndex.ShipperId, value, true); }
		}

		/// <summary>The CompanyName property of the Entity Shippers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Shippers"."CompanyName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 40<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.String CompanyName
		{
			get { return (System.String)GetValue((int)ShippersFieldIndex.CompanyName, true); }
			set { SetValue((int)ShippersFieldIndex.CompanyName, value, true); }
		}

		/// <summary>The Phone property of the Entity Shippers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Shippers"."Phone"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 24<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Phone
		{
			get { return (System.String)GetValue((int)ShippersFieldIndex.Phone, true); }
			set { SetValue((int)ShippersFieldIndex.Phone, value, true); }
		}

		/// <summary>Gets the OrdersEntity objects which refer to this entity over Orders.ShipVia (1:n, navigator 'Orders'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual OrdersCollection Orders
		{
			get
			{
				if(!_alreadyFetchedOrders)
				{
					_alreadyFetchedOrders = true;
					_orders = new OrdersCollection();
					_orders.SetContainingEntityInfo(this, "Shippers");
					if(!this.IsNew)
					{
						_orders.Transaction = this.Transaction;
						_orders.GetMulti(new FieldCompareValuePredicate(OrdersFields.ShipVia, ComparisonOperator.Equal, this.ShipperId));
					}
				}
				return _orders;
			}
		}
		#endregion
	}
}
