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
	/// <summary>Entity class which represents the entity 'Products' (table "Products"). It fetches, saves and deletes itself through ProductsDAO.</summary>
	[Serializable]
	public class ProductsEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private CategoriesEntity _categories;
		private bool _alreadyFetchedCategories;
		private OrderDetailsCollection _orderDetails;
		private bool _alreadyFetchedOrderDetails;
		private SuppliersEntity _suppliers;
		private bool _alreadyFetchedSuppliers;
		private static readonly ProductsEntityStaticMetaData _staticMetaData = new ProductsEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class ProductsEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public ProductsEntityStaticMetaData()
			{
				SetEntityCoreInfo("ProductsEntity", InheritanceHierarchyType.None, false, (int)EntityType.ProductsEntity, typeof(ProductsEntity), typeof(ProductsEntityFactory), false);
				AddNavigatorMetaData<ProductsEntity, CategoriesEntity>("Categories", "Products", (a, b) => a._categories = b, a => a._categories, (a, b) => a.Categories = b, new ProductsRelations().CategoriesEntityUsingCategoryId, () => new ProductsRelations().CategoriesEntityUsingCategoryId, null, new int[] { (int)ProductsFieldIndex.CategoryId }, null, false, (int)EntityType.CategoriesEntity);
				AddNavigatorMetaData<ProductsEntity, SuppliersEntity>("Suppliers", "Products", (a, b) => a._suppliers = b, a => a._suppliers, (a, b) => a.Suppliers = b, new ProductsRelations().SuppliersEntityUsingSupplierId, () => new ProductsRelations().SuppliersEntityUsingSupplierId, null, new int[] { (int)ProductsFieldIndex.SupplierId }, null, false, (int)EntityType.SuppliersEntity);
				AddNavigatorMetaData<ProductsEntity, OrderDetailsCollection>("OrderDetails", a => a._orderDetails, (a, b) => a._orderDetails = b, a => a.OrderDetails, () => new ProductsRelations().OrderDetailsEntityUsingProductId, typeof(OrderDetailsEntity), (int)EntityType.OrderDetailsEntity);
			}
		}

		/// <summary>CTor</summary>
		public ProductsEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="productId">PK value for Products which data should be fetched into this Products object</param>
		public ProductsEntity(System.Int32 productId) : this()
		{
			FetchUsingPK(productId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="productId">PK value for Products which data should be fetched into this Products object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public ProductsEntity(System.Int32 productId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(productId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected ProductsEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="productId">PK value for Products which data should be fetched into this Products object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 productId)
		{
			return FetchUsingPK(productId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="productId">PK value for Products which data should be fetched into this Products object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 productId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, productId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateProductsDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new ProductsEntityFactory();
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
				case "Categories":
					_categories = (CategoriesEntity)entity;
					_alreadyFetchedCategories = true;
					break;
				case "OrderDetails":
					if(!_alreadyFetchedOrderDetails)
					{
						_orderDetails = new OrderDetailsCollection();
						_orderDetails.SetContainingEntityInfo(this, "Products");
						_alreadyFetchedOrderDetails = true;
					}
					if(entity != null)
					{
						_orderDetails.Add((OrderDetailsEntity)entity);
					}
					break;
				case "Suppliers":
					_suppliers = (SuppliersEntity)entity;
					_alreadyFetchedSuppliers = true;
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
				case "Categories":
					SetupSync("Categories", (CategoriesEntity)relatedEntity);
					break;
				case "Suppliers":
					SetupSync("Suppliers", (SuppliersEntity)relatedEntity);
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
				case "Categories":
					DesetupSync("Categories", false, signalRelatedEntityManyToOne);
					break;
				case "Suppliers":
					DesetupSync("Suppliers", false, signalRelatedEntityManyToOne);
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
				case "Categories":
					_alreadyFetchedCategories = newValue;
					if(resetFetchedData)
					{
						_categories = null;
					}
					break;
				case "Suppliers":
					_alreadyFetchedSuppliers = newValue;
					if(resetFetchedData)
					{
						_suppliers = null;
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

		/// <summary>The relations factory of ProductsEntity, with the relations of this entity with other entities.</summary>
		public static ProductsRelations Relations
		{
			get { return new ProductsRelations(); }
		}

		/// <summary>The ProductId property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."ProductID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, True</remarks>
		public virtual System.Int32 ProductId
		{
			get { return (System.Int32)GetValue((int)ProductsFieldIndex.ProductId, true); }
			set { SetValue((int)ProductsFieldIndex.ProductId, value, true); }
		}

		/// <summary>The ProductName property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."ProductName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 40<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.String ProductName
		{
			get { return (System.String)GetValue((int)ProductsFieldIndex.ProductName, true); }
			set { SetValue((int)ProductsFieldIndex.ProductName, value, true); }
		}

		/// <summary>The SupplierId property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."SupplierID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Int32> SupplierId
		{
			get { return (Nullable<System.Int32>)GetValue((int)ProductsFieldIndex.SupplierId, true); }
			set { SetValue((int)ProductsFieldIndex.SupplierId, value, true); }
		}

		/// <summary>The CategoryId property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."CategoryID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Int32> CategoryId
		{
			get { return (Nullable<System.Int32>)GetValue((int)ProductsFieldIndex.CategoryId, true); }
			set { SetValue((int)ProductsFieldIndex.CategoryId, value, true); }
		}

		/// <summary>The QuantityPerUnit property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."QuantityPerUnit"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 20<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String QuantityPerUnit
		{
			get { return (System.String)GetValue((int)ProductsFieldIndex.QuantityPerUnit, true); }
			set { SetValue((int)ProductsFieldIndex.QuantityPerUnit, value, true); }
		}

		/// <summary>The UnitPrice property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."UnitPrice"<br/>
		/// Table field type characteristics (type, precision, scale, length): Money, 19, 4, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Decimal> UnitPrice
		{
			get { return (Nullable<System.Decimal>)GetValue((int)ProductsFieldIndex.UnitPrice, true); }
			set { SetValue((int)ProductsFieldIndex.UnitPrice, value, true); }
		}

		/// <summary>The UnitsInStock property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."UnitsInStock"<br/>
		/// Table field type characteristics (type, precision, scale, length): SmallInt, 5, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Int16> UnitsInStock
		{
			get { return (Nullable<System.Int16>)GetValue((int)ProductsFieldIndex.UnitsInStock, true); }
			set { SetValue((int)ProductsFieldIndex.UnitsInStock, value, true); }
		}

		/// <summary>The UnitsOnOrder property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."UnitsOnOrder"<br/>
		/// Table field type characteristics (type, precision, scale, length): SmallInt, 5, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Int16> UnitsOnOrder
		{
			get { return (Nullable<System.Int16>)GetValue((int)ProductsFieldIndex.UnitsOnOrder, true); }
			set { SetValue((int)ProductsFieldIndex.UnitsOnOrder, value, true); }
		}

		/// <summary>The ReorderLevel property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."ReorderLevel"<br/>
		/// Table field type characteristics (type, precision, scale, length): SmallInt, 5, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Int16> ReorderLevel
		{
			get { return (Nullable<System.Int16>)GetValue((int)ProductsFieldIndex.ReorderLevel, true); }
			set { SetValue((int)ProductsFieldIndex.ReorderLevel, value, true); }
		}

		/// <summary>The Discontinued property of the Entity Products<br/><br/></summary>
		/// <remarks>Mapped on table field: "Products"."Discontinued"<br/>
		/// Table field type characteristics (type, precision, scale, length): Bit, 0, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.Boolean Discontinued
		{
			get { return (System.Boolean)GetValue((int)ProductsFieldIndex.Discontinued, true); }
			set { SetValue((int)ProductsFieldIndex.Discontinued, value, true); }
		}

		/// <summary>Gets / sets the CategoriesEntity this entity refers to over CategoryId (m:1, navigator 'Categories'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when CategoryId is null or no such row exists.</summary>
		public virtual CategoriesEntity Categories
		{
			get
			{
				if(!_alreadyFetchedCategories && !this.IsNew && this.CategoryId.HasValue)
				{
					_alreadyFetchedCategories = true;
					CategoriesEntity related = new CategoriesEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.CategoryId.Value))
					{
						_categories = related;
					}
				}
				return _categories;
			}
			set { SetSingleRelatedEntityNavigator(value, "Categories"); }
		}

		/// <summary>Gets the OrderDetailsEntity objects which refer to this entity over OrderDetails.ProductId (1:n, navigator 'OrderDetails'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual OrderDetailsCollection OrderDetails
		{
			get
			{
				if(!_alreadyFetchedOrderDetails)
				{
					_alreadyFetchedOrderDetails = true;
					_orderDetails = new OrderDetailsCollection();
					_orderDetails.SetContainingEntityInfo(this, "Products");
					if(!this.IsNew)
					{
						_orderDetails.Transaction = this.Transaction;
						_orderDetails.GetMulti(new FieldCompareValuePredicate(OrderDetailsFields.ProductId, ComparisonOperator.Equal, this.ProductId));
					}
				}
				return _orderDetails;
			}
		}

		/// <summary>Gets / sets the SuppliersEntity this entity refers to over SupplierId (m:1, navigator 'Suppliers'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when SupplierId is null or no such row exists.</summary>
		public virtual SuppliersEntity Suppliers
		{
			get
			{
				if(!_alreadyFetchedSuppliers && !this.IsNew && this.SupplierId.HasValue)
				{
					_alreadyFetchedSuppliers = true;
					SuppliersEntity related = new SuppliersEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.SupplierId.Value))
					{
						_suppliers = related;
					}
				}
				return _suppliers;
			}
			set { SetSingleRelatedEntityNavigator(value, "Suppliers"); }
		}
		#endregion
	}
}
