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
	/// <summary>Entity class which represents the entity 'Suppliers' (table "Suppliers"). It fetches, saves and deletes itself through SuppliersDAO.</summary>
	[Serializable]
	public class SuppliersEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private ProductsCollection _products;
		private bool _alreadyFetchedProducts;
		private static readonly SuppliersEntityStaticMetaData _staticMetaData = new SuppliersEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class SuppliersEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public SuppliersEntityStaticMetaData()
			{
				SetEntityCoreInfo("SuppliersEntity", InheritanceHierarchyType.None, false, (int)EntityType.SuppliersEntity, typeof(SuppliersEntity), typeof(SuppliersEntityFactory), false);
				AddNavigatorMetaData<SuppliersEntity, ProductsCollection>("Products", a => a._products, (a, b) => a._products = b, a => a.Products, () => new SuppliersRelations().ProductsEntityUsingSupplierId, typeof(ProductsEntity), (int)EntityType.ProductsEntity);
			}
		}

		/// <summary>CTor</summary>
		public SuppliersEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="supplierId">PK value for Suppliers which data should be fetched into this Suppliers object</param>
		public SuppliersEntity(System.Int32 supplierId) : this()
		{
			FetchUsingPK(supplierId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="supplierId">PK value for Suppliers which data should be fetched into this Suppliers object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public SuppliersEntity(System.Int32 supplierId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(supplierId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected SuppliersEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="supplierId">PK value for Suppliers which data should be fetched into this Suppliers object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 supplierId)
		{
			return FetchUsingPK(supplierId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="supplierId">PK value for Suppliers which data should be fetched into this Suppliers object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 supplierId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, supplierId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateSuppliersDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new SuppliersEntityFactory();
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
				case "Products":
					if(!_alreadyFetchedProducts)
					{
						_products = new ProductsCollection();
						_products.SetContainingEntityInfo(this, "Suppliers");
						_alreadyFetchedProducts = true;
					}
					if(entity != null)
					{
						_products.Add((ProductsEntity)entity);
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
				case "Products":
					if(!this.Products.Contains((ProductsEntity)relatedEntity))
					{
						this.Products.Add((ProductsEntity)relatedEntity);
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
				case "Products":
					this.PerformRelatedEntityRemoval(_products, relatedEntity, signalRelatedEntityManyToOne);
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
			if(_products != null)
			{
				toReturn.Add(_products);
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

		/// <summary>The relations factory of SuppliersEntity, with the relations of this entity with other entities.</summary>
		public static SuppliersRelations Relations
		{
			get { return new SuppliersRelations(); }
		}

		/// <summary>The SupplierId property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."SupplierID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, True</remarks>
		public virtual System.Int32 SupplierId
		{
			get { return (System.Int32)GetValue((int)SuppliersFieldIndex.SupplierId, true); }
			set { SetValue((int)SuppliersFieldIndex.SupplierId, value, true); }
		}

		/// <summary>The CompanyName property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."CompanyName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 40<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.String CompanyName
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.CompanyName, true); }
			set { SetValue((int)SuppliersFieldIndex.CompanyName, value, true); }
		}

		/// <summary>The ContactName property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."ContactName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 30<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ContactName
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.ContactName, true); }
			set { SetValue((int)SuppliersFieldIndex.ContactName, value, true); }
		}

		/// <summary>The ContactTitle property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."ContactTitle"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 30<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String ContactTitle
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.ContactTitle, true); }
			set { SetValue((int)SuppliersFieldIndex.ContactTitle, value, true); }
		}

		/// <summary>The Address property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."Address"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 60<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Address
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.Address, true); }
			set { SetValue((int)SuppliersFieldIndex.Address, value, true); }
		}

		/// <summary>The City property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."City"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String City
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.City, true); }
			set { SetValue((int)SuppliersFieldIndex.City, value, true); }
		}

		/// <summary>The Region property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."Region"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Region
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.Region, true); }
			set { SetValue((int)SuppliersFieldIndex.Region, value, true); }
		}

		/// <summary>The PostalCode property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."PostalCode"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 10<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String PostalCode
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.PostalCode, true); }
			set { SetValue((int)SuppliersFieldIndex.PostalCode, value, true); }
		}

		/// <summary>The Country property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."Country"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Country
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.Country, true); }
			set { SetValue((int)SuppliersFieldIndex.Country, value, true); }
		}

		/// <summary>The Phone property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."Phone"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 24<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Phone
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.Phone, true); }
			set { SetValue((int)SuppliersFieldIndex.Phone, value, true); }
		}

		/// <summary>The Fax property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."Fax"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 24<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Fax
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.Fax, true); }
			set { SetValue((int)SuppliersFieldIndex.Fax, value, true); }
		}

		/// <summary>The HomePage property of the Entity Suppliers<br/><br/></summary>
		/// <remarks>Mapped on table field: "Suppliers"."HomePage"<br/>
		/// Table field type characteristics (type, precision, scale, length): NText, 0, 0, 1073741823<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String HomePage
		{
			get { return (System.String)GetValue((int)SuppliersFieldIndex.HomePage, true); }
			set { SetValue((int)SuppliersFieldIndex.HomePage, value, true); }
		}

		/// <summary>Gets the ProductsEntity objects which refer to this entity over Products.SupplierId (1:n, navigator 'Products'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual ProductsCollection Products
		{
			get
			{
				if(!_alreadyFetchedProducts)
				{
					_alreadyFetchedProducts = true;
					_products = new ProductsCollection();
					_products.SetContainingEntityInfo(this, "Suppliers");
					if(!this.IsNew)
					{
						_products.Transaction = this.Transaction;
						_products.GetMulti(new FieldCompareValuePredicate(ProductsFields.SupplierId, ComparisonOperator.Equal, this.SupplierId));
					}
				}
				return _products;
			}
		}
		#endregion
	}
}
