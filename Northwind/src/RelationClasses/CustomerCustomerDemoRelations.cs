using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: CustomerCustomerDemo. </summary>
	public class CustomerCustomerDemoRelations
	{
		/// <summary>CTor</summary>
		public CustomerCustomerDemoRelations()
		{
		}

		/// <summary>Gets all relations of the CustomerCustomerDemoEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			toReturn.Add(this.CustomersEntityUsingCustomerId);
			toReturn.Add(this.CustomerDemographicsEntityUsingCustomerTypeId);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between CustomerCustomerDemoEntity and CustomersEntity over the m:1 relation they have, using the relation between the fields: Customers.CustomerId - CustomerCustomerDemo.CustomerId</summary>
		public virtual IEntityRelation CustomersEntityUsingCustomerId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Customers", false);
				relation.AddEntityFieldPair(CustomersFields.CustomerId, CustomerCustomerDemoFields.CustomerId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomersEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomerCustomerDemoEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between CustomerCustomerDemoEntity and CustomerDemographicsEntity over the m:1 relation they have, using the relation between the fields: CustomerDemographics.CustomerTypeId - CustomerCustomerDemo.CustomerTypeId</summary>
		public virtual IEntityRelation CustomerDemographicsEntityUsingCustomerTypeId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "CustomerDemographics", false);
				relation.AddEntityFieldPair(CustomerDemographicsFields.CustomerTypeId, CustomerCustomerDemoFields.CustomerTypeId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomerDemographicsEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomerCustomerDemoEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of CustomerCustomerDemoEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>null: CustomerCustomerDemoEntity has no subtypes</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>null: CustomerCustomerDemoEntity has no supertype</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			return null;
		}
	}
}
