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
	/// <summary>Entity class which represents the entity 'CustomerDemographics' (table "CustomerDemographics"). It fetches, saves and deletes itself through CustomerDemographicsDAO.</summary>
	[Serializable]
	public class CustomerDemographicsEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private CustomerCustomerDemoCollection _customerCustomerDemo;
		private bool _alreadyFetchedCustomerCustomerDemo;
		private static readonly CustomerDemographicsEntityStaticMetaData _staticMetaData = new CustomerDemographicsEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class CustomerDemographicsEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public CustomerDemographicsEntityStaticMetaData()
			{
				SetEntityCoreInfo("CustomerDemographicsEntity", InheritanceHierarchyType.None, false, (int)EntityType.CustomerDemographicsEntity, typeof(CustomerDemographicsEntity), typeof(CustomerDemographicsEntityFactory), false);
				AddNavigatorMetaData<CustomerDemographicsEntity, CustomerCustomerDemoCollection>("CustomerCustomerDemo", a => a._customerCustomerDemo, (a, b) => a._customerCustomerDemo = b, a => a.CustomerCustomerDemo, () => new CustomerDemographicsRelations().CustomerCustomerDemoEntityUsingCustomerTypeId, typeof(CustomerCustomerDemoEntity), (int)EntityType.CustomerCustomerDemoEntity);
			}
		}

		/// <summary>CTor</summary>
		public CustomerDemographicsEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="customerTypeId">PK value for CustomerDemographics which data should be fetched into this CustomerDemographics object</param>
		public CustomerDemographicsEntity(System.String customerTypeId) : this()
		{
			FetchUsingPK(customerTypeId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="customerTypeId">PK value for CustomerDemographics which data should be fetched into this CustomerDemographics object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public CustomerDemographicsEntity(System.String customerTypeId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(customerTypeId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected CustomerDemographicsEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="customerTypeId">PK value for CustomerDemographics which data should be fetched into this CustomerDemographics object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.String customerTypeId)
		{
			return FetchUsingPK(customerTypeId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="customerTypeId">PK value for CustomerDemographics which data should be fetched into this CustomerDemographics object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.String customerTypeId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, customerTypeId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateCustomerDemographicsDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new CustomerDemographicsEntityFactory();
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
						_customerCustomerDemo.SetContainingEntityInfo(this, "CustomerDemographics");
						_alreadyFetchedCustomerCustomerDemo = true;
					}
					if(entity != null)
					{
						_customerCustomerDemo.Add((CustomerCustomerDemoEntity)entity);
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

		/// <summary>The relations factory of CustomerDemographicsEntity, with the relations of this entity with other entities.</summary>
		public static CustomerDemographicsRelations Relations
		{
			get { return new CustomerDemographicsRelations(); }
		}

		/// <summary>The CustomerTypeId property of the Entity CustomerDemographics<br/><br/></summary>
		/// <remarks>Mapped on table field: "CustomerDemographics"."CustomerTypeID"<br/>
		/// Table field type characteristics (type, precision, scale, length): NChar, 0, 0, 10<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, False</remarks>
		public virtual System.String CustomerTypeId
		{
			get { return (System.String)GetValue((int)CustomerDemographicsFieldIndex.CustomerTypeId, true); }
			set { SetValue((int)CustomerDemographicsFieldIndex.CustomerTypeId, value, true); }
		}

		/// <summary>The CustomerDesc property of the Entity CustomerDemographics<br/><br/></summary>
		/// <remarks>Mapped on table field: "CustomerDemographics"."CustomerDesc"<br/>
		/// Table field type characteristics (type, precision, scale, length): NText, 0, 0, 1073741823<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String CustomerDesc
		{
			get { return (System.String)GetValue((int)CustomerDemographicsFieldIndex.CustomerDesc, true); }
			set { SetValue((int)CustomerDemographicsFieldIndex.CustomerDesc, value, true); }
		}

		/// <summary>Gets the CustomerCustomerDemoEntity objects which refer to this entity over CustomerCustomerDemo.CustomerTypeId (1:n, navigator 'CustomerCustomerDemo'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual CustomerCustomerDemoCollection CustomerCustomerDemo
		{
			get
			{
				if(!_alreadyFetchedCustomerCustomerDemo)
				{
					_alreadyFetchedCustomerCustomerDemo = true;
					_customerCustomerDemo = new CustomerCustomerDemoCollection();
					_customerCustomerDemo.SetContainingEntityInfo(this, "CustomerDemographics");
					if(!this.IsNew)
					{
						_customerCustomerDemo.Transaction = this.Transaction;
						_customerCustomerDemo.GetMulti(new FieldCompareValuePredicate(CustomerCustomerDemoFields.CustomerTypeId, ComparisonOperator.Equal, this.CustomerTypeId));
					}
				}
				return _customerCustomerDemo;
			}
		}
		#endregion
	}
}
