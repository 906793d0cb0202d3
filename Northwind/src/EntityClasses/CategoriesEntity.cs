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
	/// <summary>Entity class which represents the entity 'Categories' (table "Categories"). It fetches, saves and deletes itself through CategoriesDAO.</summary>
	[Serializable]
	public class CategoriesEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private ProductsCollection _products;
		private bool _alreadyFetchedProducts;
		private static readonly CategoriesEntityStaticMetaData _staticMetaData = new CategoriesEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class CategoriesEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public CategoriesEntityStaticMetaData()
			{
				SetEntityCoreInfo("CategoriesEntity", InheritanceHierarchyType.None, false, (int)EntityType.CategoriesEntity, typeof(CategoriesEntity), typeof(CategoriesEntityFactory), false);
				AddNavigatorMetaData<CategoriesEntity, ProductsCollection>("Products", a => a._products, (a, b) => a._products = b, a => a.Products, () => new CategoriesRelations().ProductsEntityUsingCategoryId, typeof(ProductsEntity), (int)EntityType.ProductsEntity);
			}
		}

		/// <summary>CTor</summary>
		public CategoriesEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="categoryId">PK value for Categories which data should be fetched into this Categories object</param>
		public CategoriesEntity(System.Int32 categoryId) : this()
		{
			FetchUsingPK(categoryId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="categoryId">PK value for Categories which data should be fetched into this Categories object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public CategoriesEntity(System.Int32 categoryId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(categoryId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected CategoriesEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="categoryId">PK value for Categories which data should be fetched into this Categories object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 categoryId)
		{
			return FetchUsingPK(categoryId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="categoryId">PK value for Categories which data should be fetched into this Categories object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 categoryId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, categoryId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateCategoriesDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new CategoriesEntityFactory();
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
						_products.SetContainingEntityInfo(this, "Categories");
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

		/// <summary>The relations factory of CategoriesEntity, with the relations of this entity with other entities.</summary>
		public static CategoriesRelations Relations
		{
			get { return new CategoriesRelations(); }
		}

		/// <summary>The CategoryId property of the Entity Categories<br/><br/></summary>
		/// <remarks>Mapped on table field: "Categories"."CategoryID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, True</remarks>
		public virtual System.Int32 CategoryId
		{
			get { return (System.Int32)GetValue((int)CategoriesFieldIndex.CategoryId, true); }
			set { SetValue((int)CategoriesFieldIndex.CategoryId, value, true); }
		}

		/// <summary>The CategoryName property of the Entity Categories<br/><br/></summary>
		/// <remarks>Mapped on table field: "Categories"."CategoryName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.String CategoryName
		{
			get { return (System.String)GetValue((int)CategoriesFieldIndex.CategoryName, true); }
			set { SetValue((int)CategoriesFieldIndex.CategoryName, value, true); }
		}

		/// <summary>The Description property of the Entity Categories<br/><br/></summary>
		/// <remarks>Mapped on table field: "Categories"."Description"<br/>
		/// Table field type characteristics (type, precision, scale, length): NText, 0, 0, 1073741823<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Description
		{
			get { return (System.String)GetValue((int)CategoriesFieldIndex.Description, true); }
			set { SetValue((int)CategoriesFieldIndex.Description, value, true); }
		}

		/// <summary>The Picture property of the Entity Categories<br/><br/></summary>
		/// <remarks>Mapped on table field: "Categories"."Picture"<br/>
		/// Table field type characteristics (type, precision, scale, length): Image, 0, 0, 2147483647<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.Byte[] Picture
		{
			get { return (System.Byte[])GetValue((int)CategoriesFieldIndex.Picture, true); }
			set { SetValue((int)CategoriesFieldIndex.Picture, value, true); }
		}

		/// <summary>Gets the ProductsEntity objects which refer to this entity over Products.CategoryId (1:n, navigator 'Products'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual ProductsCollection Products
		{
			get
			{
				if(!_alreadyFetchedProducts)
				{
					_alreadyFetchedProducts = true;
					_products = new ProductsCollection();
					_products.SetContainingEntityInfo(this, "Categories");
					if(!this.IsNew)
					{
						_products.Transaction = this.Transaction;
						_products.GetMulti(new FieldCompareValuePredicate(ProductsFields.CategoryId, ComparisonOperator.Equal, this.CategoryId));
					}
				}
				return _products;
			}
		}
		#endregion
	}
}
