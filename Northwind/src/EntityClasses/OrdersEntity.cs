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
	/// <summary>Entity class which represents the entity 'Orders' (table "Orders"). It fetches, saves and deletes itself through OrdersDAO.</summary>
	[Serializable]
	public class OrdersEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private CustomersEntity _customers;
		private bool _alreadyFetchedCustomers;
		private EmployeesEntity _employees;
		private bool _alreadyFetchedEmployees;
		private OrderDetailsCollection _orderDetails;
		private bool _alreadyFetchedOrderDetails;
		private ShippersEntity _shippers;
		private bool _alreadyFetchedShippers;
		private static readonly OrdersEntityStaticMetaData _staticMetaData = new OrdersEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class OrdersEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public OrdersEntityStaticMetaData()
			{
				SetEntityCoreInfo("OrdersEntity", InheritanceHierarchyType.None, false, (int)EntityType.OrdersEntity, typeof(OrdersEntity), typeof(OrdersEntityFactory), false);
				AddNavigatorMetaData<OrdersEntity, CustomersEntity>("Customers", "Orders", (a, b) => a._customers = b, a => a._customers, (a, b) => a.Customers = b, new OrdersRelations().CustomersEntityUsingCustomerId, () => new OrdersRelations().CustomersEntityUsingCustomerId, null, new int[] { (int)OrdersFieldIndex.CustomerId }, null, false, (int)EntityType.CustomersEntity);
				AddNavigatorMetaData<OrdersEntity, EmployeesEntity>("Employees", "Orders", (a, b) => a._employees = b, a => a._employees, (a, b) => a.Employees = b, new OrdersRelations().EmployeesEntityUsingEmployeeId, () => new OrdersRelations().EmployeesEntityUsingEmployeeId, null, new int[] { (int)OrdersFieldIndex.EmployeeId }, null, false, (int)EntityType.EmployeesEntity);
				AddNavigatorMetaData<OrdersEntity, ShippersEntity>("Shippers", "Orders", (a, b) => a._shippers = b, a => a._shippers, (a, b) => a.Shippers = b, new OrdersRelations().ShippersEntityUsingShipVia, () => new OrdersRelations().ShippersEntityUsingShipVia, null, new int[] { (int)OrdersFieldIndex.ShipVia }, null, false, (int)EntityType.ShippersEntity);
				AddNavigatorMetaData<OrdersEntity, OrderDetailsCollection>("OrderDetails", a => a._orderDetails, (a, b) => a._orderDetails = b, a => a.OrderDetails, () => new OrdersRelations().OrderDetailsEntityUsingOrderId, typeof(OrderDetailsEntity), (int)EntityType.OrderDetailsEntity);
			}
		}

		/// <summary>CTor</summary>
		public OrdersEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="orderId">PK value for Orders which data should be fetched into this Orders object</param>
		public OrdersEntity(System.Int32 orderId) : this()
		{
			FetchUsingPK(orderId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="orderId">PK value for Orders which data should be fetched into this Orders object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public OrdersEntity(System.Int32 orderId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(orderId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected OrdersEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="orderId">PK value for Orders which data should be fetched into this Orders object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 orderId)
		{
			return FetchUsingPK(orderId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="orderId">PK value for Orders which data should be fetched into this Orders object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 orderId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, orderId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateOrdersDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new OrdersEntityFactory();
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
				case "Customers":
					_customers = (CustomersEntity)entity;
					_alreadyFetchedCustomers = true;
					break;
				case "Employees":
					_employees = (EmployeesEntity)entity;
					_alreadyFetchedEmployees = true;
					break;
				case "OrderDetails":
					if(!_alreadyFetchedOrderDetails)
					{
						_orderDetails = new OrderDetailsCollection();
						_orderDetails.SetContainingEntityInfo(this, "Orders");
						_alreadyFetchedOrderDetails = true;
					}
					if(entity != null)
					{
						_orderDetails.Add((OrderDetailsEntity)entity);
					}
					break;
				case "Shippers":
					_shippers = (ShippersEntity)entity;
					_alreadyFetchedShippers = true;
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
				case "Customers":
					SetupSync("Customers", (CustomersEntity)relatedEntity);
					break;
				case "Employees":
					SetupSync("Employees", (EmployeesEntity)relatedEntity);
					break;
				case "Shippers":
					SetupSync("Shippers", (ShippersEntity)relatedEntity);
					break;
				case "OrderDetails":
					if(!this.OrderDetails.Contains((OrderDetailsEntity)relatedEntity))
					{
						this.OrderDetails.Add((OrderDetailsEntity)relatedEntity);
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
				case "Customers":
					DesetupSync("Customers", false, signalRelatedEntityManyToOne);
					break;
				case "Employees":
					DesetupSync("Employees", false, signalRelatedEntityManyToOne);
					break;
				case "Shippers":
					DesetupSync("Shippers", false, signalRelatedEntityManyToOne);
					break;
				case "OrderDetails":
					this.PerformRelatedEntityRemoval(_orderDetails, relatedEntity, signalRelatedEntityManyToOne);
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
			if(_orderDetails != null)
			{
				toReturn.Add(_orderDetails);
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
				case "Customers":
					_alreadyFetchedCustomers = newValue;
					if(resetFetchedData)
					{
						_customers = null;
					}
					break;
				case "Employees":
					_alreadyFetchedEmployees = newValue;
					if(resetFetchedData)
					{
						_employees = null;
					}
					break;
				case "Shippers":
					_alreadyFetchedShippers = newValue;
					if(resetFetchedData)
					{
						_shippers = null;
					}
					break;
				case "OrderDetails":
					_alreadyFetchedOrderDetails = newValue;
					if(resetFetchedData)
					{
						_orderDetails = null;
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

		/// <summary>The relations factory of OrdersEntity, with the relations of this entity with other entities.</summary>
		public static OrdersRelations Relations
		{
			get { return new OrdersRelations(); }
		}

		/// <summary>The OrderId property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."OrderID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, True</remarks>
		public virtual System.Int32 OrderId
		{
			get { return (System.Int32)GetValue((int)OrdersFieldIndex.OrderId, true); }
			set { SetValue((int)OrdersFieldIndex.OrderId, value, true); }
		}

		/// <summary>The CustomerId property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."CustomerID"<br/>
		/// Table field type characteristics (type, precision, scale, length): NChar, 0, 0, 5<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String CustomerId
		{
			get { return (System.String)GetValue((int)OrdersFieldIndex.CustomerId, true); }
			set { SetValue((int)OrdersFieldIndex.CustomerId, value, true); }
		}

		/// <summary>The EmployeeId property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."EmployeeID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Int32> EmployeeId
		{
			get { return (Nullable<System.Int32>)GetValue((int)OrdersFieldIndex.EmployeeId, true); }
			set { SetValue((int)OrdersFieldIndex.EmployeeId, value, true); }
		}

		/// <summary>The OrderDate property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."OrderDate"<br/>
		/// Table field type characteristics (type, precision, scale, length): DateTime, 0, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.DateTime> OrderDate
		{
			get { return (Nullable<System.DateTime>)GetValue((int)OrdersFieldIndex.OrderDate, true); }
			set { SetValue((int)OrdersFieldIndex.OrderDate, value, true); }
		}

		/// <summary>The RequiredDate property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."RequiredDate"<br/>
		/// Table field type characteristics (type, precision, scale, length): DateTime, 0, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.DateTime> RequiredDate
		{
			get { return (Nullable<System.DateTime>)GetValue((int)OrdersFieldIndex.RequiredDate, true); }
			set { SetValue((int)OrdersFieldIndex.RequiredDate, value, true); }
		}

		/// <summary>The ShippedDate property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."ShippedDate"<br/>
		/// Table field type characteristics (type, precision, scale, length): DateTime, 0, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.DateTime> ShippedDate
		{
			get { return (Nullable<System.DateTime>)GetValue((int)OrdersFieldIndex.ShippedDate, true); }
			set { SetValue((int)OrdersFieldIndex.ShippedDate, value, true); }
		}

		/// <summary>The ShipVia property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."ShipVia"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Int32> ShipVia
		{
			get { return (Nullable<System.Int32>)GetValue((int)OrdersFieldIndex.ShipVia, true); }
			set { SetValue((int)OrdersFieldIndex.ShipVia, value, true); }
		}

		/// <summary>The Freight property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."Freight"<br/>
		/// Table field type characteristics (type, precision, scale, length): Money, 19, 4, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Decimal> Freight
		{
			get { return (Nullable<System.Decimal>)GetValue((int)OrdersFieldIndex.Freight, true); }
			set { SetValue((int)OrdersFieldIndex.Freight, value, true); }
		}

		/// <summary>The ShipName property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."ShipName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 40<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ShipName
		{
			get { return (System.String)GetValue((int)OrdersFieldIndex.ShipName, true); }
			set { SetValue((int)OrdersFieldIndex.ShipName, value, true); }
		}

		/// <summary>The ShipAddress property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."ShipAddress"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 60<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ShipAddress
		{
			get { return (System.String)GetValue((int)OrdersFieldIndex.ShipAddress, true); }
			set { SetValue((int)OrdersFieldIndex.ShipAddress, value, true); }
		}

		/// <summary>The ShipCity property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."ShipCity"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ShipCity
		{
			get { return (System.String)GetValue((int)OrdersFieldIndex.ShipCity, true); }
			set { SetValue((int)OrdersFieldIndex.ShipCity, value, true); }
		}

		/// <summary>The ShipRegion property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."ShipRegion"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ShipRegion
		{
			get { return (System.String)GetValue((int)OrdersFieldIndex.ShipRegion, true); }
			set { SetValue((int)OrdersFieldIndex.ShipRegion, value, true); }
		}

		/// <summary>The ShipPostalCode property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."ShipPostalCode"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 10<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ShipPostalCode
		{
			get { return (System.String)GetValue((int)OrdersFieldIndex.ShipPostalCode, true); }
			set { SetValue((int)OrdersFieldIndex.ShipPostalCode, value, true); }
		}

		/// <summary>The ShipCountry property of the Entity Orders<br/><br/></summary>
		/// <remarks>Mapped on table field: "Orders"."ShipCountry"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ShipCountry
		{
			get { return (System.String)GetValue((int)OrdersFieldIndex.ShipCountry, true); }
			set { SetValue((int)OrdersFieldIndex.ShipCountry, value, true); }
		}

		/// <summary>Gets / sets the CustomersEntity this entity refers to over CustomerId (m:1, navigator 'Customers'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when CustomerId is null or no such row exists.</summary>
		public virtual CustomersEntity Customers
		{
			get
			{
				if(!_alreadyFetchedCustomers && !this.IsNew && (this.CustomerId != null))
				{
					_alreadyFetchedCustomers = true;
					CustomersEntity related = new CustomersEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.CustomerId))
					{
						_customers = related;
					}
				}
				return _customers;
			}
			set { SetSingleRelatedEntityNavigator(value, "Customers"); }
		}

		/// <summary>Gets / sets the EmployeesEntity this entity refers to over EmployeeId (m:1, navigator 'Employees'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when EmployeeId is null or no such row exists.</summary>
		public virtual EmployeesEntity Employees
		{
			get
			{
				if(!_alreadyFetchedEmployees && !this.IsNew && this.EmployeeId.HasValue)
				{
					_alreadyFetchedEmployees = true;
					EmployeesEntity related = new EmployeesEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.EmployeeId.Value))
					{
						_employees = related;
					}
				}
				return _employees;
			}
			set { SetSingleRelatedEntityNavigator(value, "Employees"); }
		}

		/// <summary>Gets the OrderDetailsEntity objects which refer to this entity over OrderDetails.OrderId (1:n, navigator 'OrderDetails'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual OrderDetailsCollection OrderDetails
		{
			get
			{
				if(!_alreadyFetchedOrderDetails)
				{
					_alreadyFetchedOrderDetails = true;
					_orderDetails = new OrderDetailsCollection();
					_orderDetails.SetContainingEntityInfo(this, "Orders");
					if(!this.IsNew)
					{
						_orderDetails.Transaction = this.Transaction;
						_orderDetails.GetMulti(new FieldCompareValuePredicate(OrderDetailsFields.OrderId, ComparisonOperator.Equal, this.OrderId));
					}
				}
				return _orderDetails;
			}
		}

		/// <summary>Gets / sets the ShippersEntity this entity refers to over ShipVia (m:1, navigator 'Shippers'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when ShipVia is null or no such row exists.</summary>
		public virtual ShippersEntity Shippers
		{
			get
			{
				if(!_alreadyFetchedShippers && !this.IsNew && this.ShipVia.HasValue)
				{
					_alreadyFetchedShippers = true;
					ShippersEntity related = new ShippersEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.ShipVia.Value))
					{
						_shippers = related;
					}
				}
				return _shippers;
			}
			set { SetSingleRelatedEntityNavigator(value, "Shippers"); }
		}
		#endregion
	}
}
