using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: Categories. </summary>
	public class CategoriesRelations
	{
		/// <summary>CTor</summary>
		public CategoriesRelations()
		{
		}

		/// <summary>Gets all relations of the CategoriesEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			toReturn.Add(this.ProductsEntityUsingCategoryId);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between CategoriesEntity and ProductsEntity over the 1:n relation they have, using the relation between the fields: Categories.CategoryId - Products.CategoryId</summary>
		public virtual IEntityRelation ProductsEntityUsingCategoryId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "Products", true);
				relation.AddEntityFieldPair(CategoriesFields.CategoryId, ProductsFields.CategoryId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CategoriesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("ProductsEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of CategoriesEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>null: CategoriesEntity has no subtypes</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>null: CategoriesEntity has no supertype</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			return null;
		}
	}
}
