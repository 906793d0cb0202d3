using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;

namespace Northwind.EntityClasses
{
	/// <summary>Entity class which represents the entity 'OrderDetails' (table "Order Details"). It fetches, saves and deletes itself through OrderDetailsDAO.</summary>
	[Serializable]
	public class OrderDetailsEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private OrdersEntity _orders;
		private bool _alreadyFetchedOrders;
		private ProductsEntity _products;
		private bool _alreadyFetchedProducts;
		private static readonly OrderDetailsEntityStaticMetaData _staticMetaData = new OrderDetailsEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class OrderDetailsEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public OrderDetailsEntityStaticMetaData()
			{
				SetEntityCoreInfo("OrderDetailsEntity", InheritanceHierarchyType.None, false, (int)EntityType.OrderDetailsEntity, typeof(OrderDetailsEntity), typeof(OrderDetailsEntityFactory), false);
				AddNavigatorMetaData<OrderDetailsEntity, OrdersEntity>("Orders", "OrderDetails", (a, b) => a._orders = b, a => a._orders, (a, b) => a.Orders = b, new OrderDetailsRelations().OrdersEntityUsingOrderId, () => new OrderDetailsRelations().OrdersEntityUsingOrderId, null, new int[] { (int)OrderDetailsFieldIndex.OrderId }, null, false, (int)EntityType.OrdersEntity);
				AddNavigatorMetaData<OrderDetailsEntity, ProductsEntity>("Products", "OrderDetails", (a, b) => a._products = b, a => a._products, (a, b) => a.Products = b, new OrderDetailsRelations().ProductsEntityUsingProductId, () => new OrderDetailsRelations().ProductsEntityUsingProductId, null, new int[] { (int)OrderDetailsFieldIndex.ProductId }, null, false, (int)EntityType.ProductsEntity);
			}
		}

		/// <summary>CTor</summary>
		public OrderDetailsEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="orderId">PK value for OrderDetails which data should be fetched into this OrderDetails object</param>
		/// <param name="productId">PK value for OrderDetails which data should be fetched into this OrderDetails object</param>
		public OrderDetailsEntity(System.Int32 orderId, System.Int32 productId) : this()
		{
			FetchUsingPK(orderId, productId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="orderId">PK value for OrderDetails which data should be fetched into this OrderDetails object</param>
		/// <param name="productId">PK value for OrderDetails which data should be fetched into this OrderDetails object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public OrderDetailsEntity(System.Int32 orderId, System.Int32 productId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(orderId, productId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected OrderDetailsEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="orderId">PK value for OrderDetails which data should be fetched into this OrderDetails object</param>
		/// <param name="productId">PK value for OrderDetails which data should be fetched into this OrderDetails object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 orderId, System.Int32 productId)
		{
			return FetchUsingPK(orderId, productId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="orderId">PK value for OrderDetails which data should be fetched into this OrderDetails object</param>
		/// <param name="productId">PK value for OrderDetails which data should be fetched into this OrderDetails object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 orderId, System.Int32 productId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, orderId, productId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateOrderDetailsDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new OrderDetailsEntityFactory();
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
					_orders = (OrdersEntity)entity;
					_alreadyFetchedOrders = true;
					break;
				case "Products":
					_products = (ProductsEntity)entity;
					_alreadyFetchedProducts = true;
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
					SetupSync("Orders", (OrdersEntity)relatedEntity);
					break;
				case "Products":
					SetupSync("Products", (ProductsEntity)relatedEntity);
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
					DesetupSync("Orders", false, signalRelatedEntityManyToOne);
					break;
				case "Products":
					DesetupSync("Products", false, signalRelatedEntityManyToOne);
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
				case "Orders":
					_alreadyFetchedOrders = newValue;
					if(resetFetchedData)
					{
						_orders = null;
					}
					break;
				case "Products":
					_alreadyFetchedProducts = newValue;
					if(resetFetchedData)
					{
						_products = null;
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

		/// <summary>The relations factory of OrderDetailsEntity, with the relations of this entity with other entities.</summary>
		public static OrderDetailsRelations Relations
		{
			get { return new OrderDetailsRelations(); }
		}

		/// <summary>The OrderId property of the Entity OrderDetails<br/><br/></summary>
		/// <remarks>Mapped on table field: "Order Details"."OrderID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.Int32 OrderId
		{
			get { return (System.Int32)GetValue((int)OrderDetailsFieldIndex.OrderId, true); }
			set { SetValue((int)OrderDetailsFieldIndex.OrderId, value, true); }
		}

		/// <summary>The ProductId property of the Entity OrderDetails<br/><br/></summary>
		/// <remarks>Mapped on table field: "Order Details"."ProductID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.Int32 ProductId
		{
			get { return (System.Int32)GetValue((int)OrderDetailsFieldIndex.ProductId, true); }
			set { SetValue((int)OrderDetailsFieldIndex.ProductId, value, true); }
		}

		/// <summary>The UnitPrice property of the Entity OrderDetails<br/><br/></summary>
		/// <remarks>Mapped on table field: "Order Details"."UnitPrice"<br/>
		/// Table field type characteristics (type, precision, scale, length): Money, 19, 4, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.Decimal UnitPrice
		{
			get { return (System.Decimal)GetValue((int)OrderDetailsFieldIndex.UnitPrice, true); }
			set { SetValue((int)OrderDetailsFieldIndex.UnitPrice, value, true); }
		}

		/// <summary>The Quantity property of the Entity OrderDetails<br/><br/></summary>
		/// <remarks>Mapped on table field: "Order Details"."Quantity"<br/>
		/// Table field type characteristics (type, precision, scale, length): SmallInt, 5, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.Int16 Quantity
		{
			get { return (System.Int16)GetValue((int)OrderDetailsFieldIndex.Quantity, true); }
			set { SetValue((int)OrderDetailsFieldIndex.Quantity, value, true); }
		}

		/// <summary>The Discount property of the Entity OrderDetails<br/><br/></summary>
		/// <remarks>Mapped on table field: "Order Details"."Discount"<br/>
		/// Table field type characteristics (type, precision, scale, length): Real, 24, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.Single Discount
		{
			get { return (System.Single)GetValue((int)OrderDetailsFieldIndex.Discount, true); }
			set { SetValue((int)OrderDetailsFieldIndex.Discount, value, true); }
		}

		/// <summary>Gets / sets the OrdersEntity this entity refers to over OrderId (m:1, navigator 'Orders'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when OrderId is null or no such row exists.</summary>
		public virtual OrdersEntity Orders
		{
			get
			{
				if(!_alreadyFetchedOrders && !this.IsNew)
				{
					_alreadyFetchedOrders = true;
					OrdersEntity related = new OrdersEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.OrderId))
					{
						_orders = related;
					}
				}
				return _orders;
			}
			set { SetSingleRelatedEntityNavigator(value, "Orders"); }
		}

		/// <summary>Gets / sets the ProductsEntity this entity refers to over ProductId (m:1, navigator 'Products'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when ProductId is null or no such row exists.</summary>
		public virtual ProductsEntity Products
		{
			get
			{
				if(!_alreadyFetchedProducts && !this.IsNew)
				{
					_alreadyFetchedProducts = true;
					ProductsEntity related = new ProductsEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.ProductId))
					{
						_products = related;
					}
				}
				return _products;
			}
			set { SetSingleRelatedEntityNavigator(value, "Products"); }
		}
		#endregion
	}
}
