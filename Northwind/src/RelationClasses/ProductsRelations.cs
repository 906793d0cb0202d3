using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: Products. </summary>
	public class ProductsRelations
	{
		/// <summary>CTor</summary>
		public ProductsRelations()
		{
		}

		/// <summary>Gets all relations of the ProductsEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			toReturn.Add(this.CategoriesEntityUsingCategoryId);
			toReturn.Add(this.OrderDetailsEntityUsingProductId);
			toReturn.Add(this.SuppliersEntityUsingSupplierId);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between ProductsEntity and CategoriesEntity over the m:1 relation they have, using the relation between the fields: Categories.CategoryId - Products.CategoryId</summary>
		public virtual IEntityRelation CategoriesEntityUsingCategoryId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Categories", false);
				relation.AddEntityFieldPair(CategoriesFields.CategoryId, ProductsFields.CategoryId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CategoriesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("ProductsEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between ProductsEntity and OrderDetailsEntity over the 1:n relation they have, using the relation between the fields: Products.ProductId - OrderDetails.ProductId</summary>
		public virtual IEntityRelation OrderDetailsEntityUsingProductId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "OrderDetails", true);
				relation.AddEntityFieldPair(ProductsFields.ProductId, OrderDetailsFields.ProductId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("ProductsEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("OrderDetailsEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between ProductsEntity and SuppliersEntity over the m:1 relation they have, using the relation between the fields: Suppliers.SupplierId - Products.SupplierId</summary>
		public virtual IEntityRelation SuppliersEntityUsingSupplierId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Suppliers", false);
				relation.AddEntityFieldPair(SuppliersFields.SupplierId, ProductsFields.SupplierId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("SuppliersEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("ProductsEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of ProductsEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>null: ProductsEntity has no subtypes</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>null: ProductsEntity has no supertype</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			return null;
		}
	}
}
