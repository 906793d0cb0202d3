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
	/// <summary>Entity class which represents the entity 'Customers' (table "Customers"). It fetches, saves and deletes itself through CustomersDAO.</summary>
	[Serializable]
	public class CustomersEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private CustomerCustomerDemoCollection _customerCustomerDemo;
		private bool _alreadyFetchedCustomerCustomerDemo;
		private OrdersCollection _orders;
		private bool _alreadyFetchedOrders;
		private static readonly CustomersEntityStaticMetaData _staticMetaData = new CustomersEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class CustomersEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public CustomersEntityStaticMetaData()
			{
				SetEntityCoreInfo("CustomersEntity", InheritanceHierarchyType.None, false, (int)EntityType.CustomersEntity, typeof(CustomersEntity), typeof(CustomersEntityFactory), false);
				AddNavigatorMetaData<CustomersEntity, CustomerCustomerDemoCollection>("CustomerCustomerDemo", a => a._customerCustomerDemo, (a, b) => a._customerCustomerDemo = b, a => a.CustomerCustomerDemo, () => new CustomersRelations().CustomerCustomerDemoEntityUsingCustomerId, typeof(CustomerCustomerDemoEntity), (int)EntityType.CustomerCustomerDemoEntity);
				AddNavigatorMetaData<CustomersEntity, OrdersCollection>("Orders", a => a._orders, (a, b) => a._orders = b, a => a.Orders, () => new CustomersRelations().OrdersEntityUsingCustomerId, typeof(OrdersEntity), (int)EntityType.OrdersEntity);
			}
		}

		/// <summary>CTor</summary>
		public CustomersEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="customerId">PK value for Customers which data should be fetched into this Customers object</param>
		public CustomersEntity(System.String customerId) : this()
		{
			FetchUsingPK(customerId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="customerId">PK value for Customers which data should be fetched into this Customers object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public CustomersEntity(System.String customerId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(customerId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected CustomersEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="customerId">PK value for Customers which data should be fetched into this Customers object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.String customerId)
		{
			return FetchUsingPK(customerId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="customerId">PK value for Customers which data should be fetched into this Customers object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.String customerId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, customerId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateCustomersDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new CustomersEntityFactory();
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
				case "CustomerCustomerDemo":
					if(!_alreadyFetchedCustomerCustomerDemo)
					{
						_customerCustomerDemo = new CustomerCustomerDemoCollection();
						_customerCustomerDemo.SetContainingEntityInfo(this, "Customers");
						_alreadyFetchedCustomerCustomerDemo = true;
					}
					if(entity != null)
					{
						_customerCustomerDemo.Add((CustomerCustomerDemoEntity)entity);
					}
					break;
				case "Orders":
					if(!_alreadyFetchedOrders)
					{
						_orders = new OrdersCollection();
						_orders.SetContainingEntityInfo(this, "Customers");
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
				case "CustomerCustomerDemo":
					if(!this.CustomerCustomerDemo.Contains((CustomerCustomerDemoEntity)relatedEntity))
					{
						this.CustomerCustomerDemo.Add((CustomerCustomerDemoEntity)relatedEntity);
					}
					break;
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
				case "CustomerCustomerDemo":
					this.PerformRelatedEntityRemoval(_customerCustomerDemo, relatedEntity, signalRelatedEntityManyToOne);
					break;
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
			if(_customerCustomerDemo != null)
			{
				toReturn.Add(_customerCustomerDemo);
			}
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
				case "CustomerCustomerDemo":
					_alreadyFetchedCustomerCustomerDemo = newValue;
					if(resetFetchedData)
					{
						_customerCustomerDemo = null;
					}
					break;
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

		/// <summary>The relations factory of CustomersEntity, with the relations of this entity with other entities.</summary>
		public static CustomersRelations Relations
		{
			get { return new CustomersRelations(); }
		}

		/// <summary>The CustomerId property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."CustomerID"<br/>
		/// Table field type characteristics (type, precision, scale, length): NChar, 0, 0, 5<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.String CustomerId
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.CustomerId, true); }
			set { SetValue((int)CustomersFieldIndex.CustomerId, value, true); }
		}

		/// <summary>The CompanyName property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."CompanyName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 40<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.String CompanyName
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.CompanyName, true); }
			set { SetValue((int)CustomersFieldIndex.CompanyName, value, true); }
		}

		/// <summary>The ContactName property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."ContactName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 30<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ContactName
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.ContactName, true); }
			set { SetValue((int)CustomersFieldIndex.ContactName, value, true); }
		}

		/// <summary>The ContactTitle property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."ContactTitle"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 30<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ContactTitle
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.ContactTitle, true); }
			set { SetValue((int)CustomersFieldIndex.ContactTitle, value, true); }
		}

		/// <summary>The Address property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."Address"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 60<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Address
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.Address, true); }
			set { SetValue((int)CustomersFieldIndex.Address, value, true); }
		}

		/// <summary>The City property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."City"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String City
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.City, true); }
			set { SetValue((int)CustomersFieldIndex.City, value, true); }
		}

		/// <summary>The Region property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."Region"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Region
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.Region, true); }
			set { SetValue((int)CustomersFieldIndex.Region, value, true); }
		}

		/// <summary>The PostalCode property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."PostalCode"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 10<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String PostalCode
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.PostalCode, true); }
			set { SetValue((int)CustomersFieldIndex.PostalCode, value, true); }
		}

		/// <summary>The Country property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."Country"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Country
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.Country, true); }
			set { SetValue((int)CustomersFieldIndex.Country, value, true); }
		}

		/// <summary>The Phone property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."Phone"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 24<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Phone
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.Phone, true); }
			set { SetValue((int)CustomersFieldIndex.Phone, value, true); }
		}

		/// <summary>The Fax property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."Fax"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 24<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Fax
		{
			get { return (System.String)GetValue((int)CustomersFieldIndex.Fax, true); }
			set { SetValue((int)CustomersFieldIndex.Fax, value, true); }
		}

		/// <summary>The Bool property of the Entity Customers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Customers"."Bool"<br/>
		/// Table field type characteristics (type, precision, scale, length): Bit, 0, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Boolean> Bool
		{
			get { return (Nullable<System.Boolean>)GetValue((int)CustomersFieldIndex.Bool, true); }
			set { SetValue((int)CustomersFieldIndex.Bool, value, true); }
		}

		/// <summary>Gets the CustomerCustomerDemoEntity objects which refer to this entity over CustomerCustomerDemo.CustomerId (1:n, navigator 'CustomerCustomerDemo'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual CustomerCustomerDemoCollection CustomerCustomerDemo
		{
			get
			{
				if(!_alreadyFetchedCustomerCustomerDemo)
				{
					_alreadyFetchedCustomerCustomerDemo = true;
					_customerCustomerDemo = new CustomerCustomerDemoCollection();
					_customerCustomerDemo.SetContainingEntityInfo(this, "Customers");
					if(!this.IsNew)
					{
						_customerCustomerDemo.Transaction = this.Transaction;
						_customerCustomerDemo.GetMulti(new FieldCompareValuePredicate(CustomerCustomerDemoFields.CustomerId, ComparisonOperator.Equal, this.CustomerId));
					}
				}
				return _customerCustomerDemo;
			}
		}

		/// <summary>Gets the OrdersEntity objects which refer to this entity over Orders.CustomerId (1:n, navigator 'Orders'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual OrdersCollection Orders
		{
			get
			{
				if(!_alreadyFetchedOrders)
				{
					_alreadyFetchedOrders = true;
					_orders = new OrdersCollection();
					_orders.SetContainingEntityInfo(this, "Customers");
					if(!this.IsNew)
					{
						_orders.Transaction = this.Transaction;
						_orders.GetMulti(new FieldCompareValuePredicate(OrdersFields.CustomerId, ComparisonOperator.Equal, this.CustomerId));
					}
				}
				return _orders;
			}
		}
		#endregion
	}
}
