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
				AddNavigatorMetaData<CustomerCustomerDemoEntity, CustomersEntity>("Customers", "CustomerCustomerDemo", (a, b) => a._customers = b, a => a._customers, (a, b) => a.Customers = b, new CustomerCustomerDemoRelations().CustomersEntityUsingCustomerId, () => new CustomerCustomerDemoRelations().CustomersEntityUsingCustomerId, null, new int[] { (int)CustomerCustomerDemoFieldIndex.CustomerId }, null, false, (int)EntityType.CustomersEntity);
				AddNavigatorMetaData<CustomerCustomerDemoEntity, CustomerDemographicsEntity>("CustomerDemographics", "CustomerCustomerDemo", (a, b) => a._customerDemographics = b, a => a._customerDemographics, (a, b) => a.CustomerDemographics = b, new CustomerCustomerDemoRelations().CustomerDemographicsEntityUsingCustomerTypeId, () => new CustomerCustomerDemoRelations().CustomerDemographicsEntityUsingCustomerTypeId, null, new int[] { (int)CustomerCustomerDemoFieldIndex.CustomerTypeId }, null, false, (int)EntityType.CustomerDemographicsEntity);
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
				case "CustomerDemographics":
					SetupSync("CustomerDemographics", (CustomerDemographicsEntity)relatedEntity);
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
				case "CustomerDemographics":
					DesetupSync("CustomerDemographics", false, signalRelatedEntityManyToOne);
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
				case "Customers":
					_alreadyFetchedCustomers = newValue;
					if(resetFetchedData)
					{
						_customers = null;
					}
					break;
				case "CustomerDemographics":
					_alreadyFetchedCustomerDemographics = newValue;
					if(resetFetchedData)
					{
						_customerDemographics = null;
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

		/// <summary>Gets / sets the CustomerDemographicsEntity this entity refers to over CustomerTypeId (m:1, navigator 'CustomerDemographics'; set: the FK field follows it), fetched on first read in the transaction of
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
			set { SetSingleRelatedEntityNavigator(value, "CustomerDemographics"); }
		}
		#endregion
	}
}
