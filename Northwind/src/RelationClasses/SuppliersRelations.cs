using System.Collections.Generic;
using Northwind.FactoryClasses;
using Northwind.CollectionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;
using Northwind.EntityClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: Suppliers. </summary>
	public class SuppliersRelations
	{
		/// <summary>CTor</summary>
		public SuppliersRelations()
		{
		}

		/// <summary>Gets all relations of the SuppliersEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			// This is the only relation listed. A new relation property must also be added here,
			// or GetAllRelations will not report it.
			toReturn.Add(this.ProductsEntityUsingSupplierId);
			return toReturn;
		}
		

		/// <summary>Returns a new IEntityRelation object, between SuppliersEntity and ProductsEntity over the 1:n relation they have, using the relation between the fields: Suppliers.SupplierId - Products.SupplierId</summary>
		public virtual IEntityRelation ProductsEntityUsingSupplierId
		{
			get
			{
				// A new relation object is built on every get. Changes made to one returned
				// instance do not reach other callers.
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "Products", true);
				// This pairs Suppliers.SupplierId on the primary-key side with Products.SupplierId
				// on the foreign-key side.
				relation.AddEntityFieldPair(SuppliersFields.SupplierId, ProductsFields.SupplierId);
				// Inheritance info is looked up by entity name string, so renaming either entity
				// requires matching changes here.
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("SuppliersEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("ProductsEntity", false);
				return relation;
			}
		}


		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			// This always returns null for every name, so no subtype relation is ever supplied.
			return null;
		}

		public virtual IEntityRelation GetSuperTypeRelation()
		{
			// This always returns null, so no supertype relation is ever supplied.
			return null;
		}
	}
}
