using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;

namespace Northwind.EntityClasses
{
	/// <summary>Entity class which represents the entity 'CustomerCustomerDemo' (table "CustomerCustomerDemo"). It fetches, saves and deletes itself through CustomerCustomerDemoDAO.</summary>
	[Serializable]
	public class CustomerCustomerDemoEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private CustomersEntity _customers;
		private bool _alreadyFetchedCustomers;
		private CustomerDemographicsEntity _customerDemographics;
		private bool _alreadyFetchedCustomerDemographics;
		private static readonly CustomerCustomerDemoEntityStaticMetaData _staticMetaData = new CustomerCustomerDemoEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class CustomerCustomerDemoEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public CustomerCustomerDemoEntityStaticMetaData()
			{
				SetEntityCoreInfo("CustomerCustomerDemoEntity", InheritanceHierarchyType.None, false, (int)EntityType.CustomerCustomerDemoEntity, typeof(CustomerCustomerDemoEntity), typeof(CustomerCustomerDemoEntityFactory), false);
			}
		}

		/// <summary>CTor</summary>
		public CustomerCustomerDemoEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="customerId">PK value for CustomerCustomerDemo which data should be fetched into this CustomerCustomerDemo object</param>
		/// <param name="customerTypeId">PK value for CustomerCustomerDemo which data should be fetched into this CustomerCustomerDemo object</param>
		public CustomerCustomerDemoEntity(System.String customerId, System.String customerTypeId) : this()
		{
			FetchUsingPK(customerId, customerTypeId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="customerId">PK value for CustomerCustomerDemo which data should be fetched into this CustomerCustomerDemo object</param>
		/// <param name="customerTypeId">PK value for CustomerCustomerDemo which data should be fetched into this CustomerCustomerDemo object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public CustomerCustomerDemoEntity(System.String customerId, System.String customerTypeId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(customerId, customerTypeId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected CustomerCustomerDemoEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="customerId">PK value for CustomerCustomerDemo which data should be fetched into this CustomerCustomerDemo object</param>
		/// <param name="customerTypeId">PK value for CustomerCustomerDemo which data should be fetched into this CustomerCustomerDemo object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.String customerId, System.String customerTypeId)
		{
			return FetchUsingPK(customerId, customerTypeId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="customerId">PK value for CustomerCustomerDemo which data should be fetched into this CustomerCustomerDemo object</param>
		/// <param name="customerTypeId">PK value for CustomerCustomerDemo which data should be fetched into this CustomerCustomerDemo object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.String customerId, System.String customerTypeId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, customerId, customerTypeId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateCustomerCustomerDemoDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new CustomerCustomerDemoEntityFactory();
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
				case "CustomerDemographics":
					_customerDemographics = (CustomerDemographicsEntity)entity;
					_alreadyFetchedCustomerDemographics = true;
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

		/// <summary>The relations factory of CustomerCustomerDemoEntity, with the relations of this entity with other entities.</summary>
		public static CustomerCustomerDemoRelations Relations
		{
			get { return new CustomerCustomerDemoRelations(); }
		}

		/// <summary>The CustomerId property of the Entity CustomerCustomerDemo<br/><br/></summary>
		/// <remarks>Mapped on table field: "CustomerCustomerDemo"."CustomerID"<br/>
		/// Table field type characteristics (type, precision, scale, length): NChar, 0, 0, 5<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.String CustomerId
		{
			get { return (System.String)GetValue((int)CustomerCustomerDemoFieldIndex.CustomerId, true); }
			set { SetValue((int)CustomerCustomerDemoFieldIndex.CustomerId, value, true); }
		}

		/// <summary>The CustomerTypeId property of the Entity CustomerCustomerDemo<br/><br/></summary>
		/// <remarks>Mapped on table field: "CustomerCustomerDemo"."CustomerTypeID"<br/>
		/// Table field type characteristics (type, precision, scale, length): NChar, 0, 0, 10<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.String CustomerTypeId
		{
			get { return (System.String)GetValue((int)CustomerCustomerDemoFieldIndex.CustomerTypeId, true); }
			set { SetValue((int)CustomerCustomerDemoFieldIndex.CustomerTypeId, value, true); }
		}

		/// <summary>Gets the CustomersEntity this entity refers to over CustomerId (m:1, navigator 'Customers'), fetched on first read in the transaction of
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
		}

		/// <summary>Gets the CustomerDemographicsEntity this entity refers to over CustomerTypeId (m:1, navigator 'CustomerDemographics'), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when CustomerTypeId is null or no such row exists.</summary>
		public virtual CustomerDemographicsEntity CustomerDemographics
		{
			get
			{
				if(!_alreadyFetchedCustomerDemographics && !this.IsNew && (this.CustomerTypeId != null))
				{
					_alreadyFetchedCustomerDemographics = true;
					CustomerDemographicsEntity related = new CustomerDemographicsEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.CustomerTypeId))
					{
						_customerDemographics = related;
					}
				}
				return _customerDemographics;
			}
		}
		#endregion
	}
}
