using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: Customers. </summary>
	public class CustomersRelations
	{
		/// <summary>CTor</summary>
		public CustomersRelations()
		{
		}

		/// <summary>Gets all relations of the CustomersEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			toReturn.Add(this.CustomerCustomerDemoEntityUsingCustomerId);
			toReturn.Add(this.OrdersEntityUsingCustomerId);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between CustomersEntity and CustomerCustomerDemoEntity over the 1:n relation they have, using the relation between the fields: Customers.CustomerId - CustomerCustomerDemo.CustomerId</summary>
		public virtual IEntityRelation CustomerCustomerDemoEntityUsingCustomerId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "CustomerCustomerDemo", true);
				relation.AddEntityFieldPair(CustomersFields.CustomerId, CustomerCustomerDemoFields.CustomerId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomersEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomerCustomerDemoEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between CustomersEntity and OrdersEntity over the 1:n relation they have, using the relation between the fields: Customers.CustomerId - Orders.CustomerId</summary>
		public virtual IEntityRelation OrdersEntityUsingCustomerId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "Orders", true);
				relation.AddEntityFieldPair(CustomersFields.CustomerId, OrdersFields.CustomerId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomersEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("OrdersEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of CustomersEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>null: CustomersEntity has no subtypes</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>null: CustomersEntity has no supertype</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			return null;
		}
	}
}
