using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: CustomerDemographics. </summary>
	public class CustomerDemographicsRelations
	{
		/// <summary>CTor</summary>
		public CustomerDemographicsRelations()
		{
		}

		/// <summary>Gets all relations of the CustomerDemographicsEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			toReturn.Add(this.CustomerCustomerDemoEntityUsingCustomerTypeId);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between CustomerDemographicsEntity and CustomerCustomerDemoEntity over the 1:n relation they have, using the relation between the fields: CustomerDemographics.CustomerTypeId - CustomerCustomerDemo.CustomerTypeId</summary>
		public virtual IEntityRelation CustomerCustomerDemoEntityUsingCustomerTypeId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "CustomerCustomerDemo", true);
				relation.AddEntityFieldPair(CustomerDemographicsFields.CustomerTypeId, CustomerCustomerDemoFields.CustomerTypeId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomerDemographicsEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomerCustomerDemoEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of CustomerDemographicsEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>null: CustomerDemographicsEntity has no subtypes</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>null: CustomerDemographicsEntity has no supertype</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			return null;
		}
	}
}
