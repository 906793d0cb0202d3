using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: Orders. </summary>
	public class OrdersRelations
	{
		/// <summary>CTor</summary>
		public OrdersRelations()
		{
		}

		/// <summary>Gets all relations of the OrdersEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			toReturn.Add(this.CustomersEntityUsingCustomerId);
			toReturn.Add(this.EmployeesEntityUsingEmployeeId);
			toReturn.Add(this.OrderDetailsEntityUsingOrderId);
			toReturn.Add(this.ShippersEntityUsingShipVia);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between OrdersEntity and CustomersEntity over the m:1 relation they have, using the relation between the fields: Customers.CustomerId - Orders.CustomerId</summary>
		public virtual IEntityRelation CustomersEntityUsingCustomerId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Customers", false);
				relation.AddEntityFieldPair(CustomersFields.CustomerId, OrdersFields.CustomerId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("CustomersEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("OrdersEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between OrdersEntity and EmployeesEntity over the m:1 relation they have, using the relation between the fields: Employees.EmployeeId - Orders.EmployeeId</summary>
		public virtual IEntityRelation EmployeesEntityUsingEmployeeId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Employees", false);
				relation.AddEntityFieldPair(EmployeesFields.EmployeeId, OrdersFields.EmployeeId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("OrdersEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between OrdersEntity and OrderDetailsEntity over the 1:n relation they have, using the relation between the fields: Orders.OrderId - OrderDetails.OrderId</summary>
		public virtual IEntityRelation OrderDetailsEntityUsingOrderId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "OrderDetails", true);
				relation.AddEntityFieldPair(OrdersFields.OrderId, OrderDetailsFields.OrderId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("OrdersEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("OrderDetailsEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between OrdersEntity and ShippersEntity over the m:1 relation they have, using the relation between the fields: Shippers.ShipperId - Orders.ShipVia</summary>
		public virtual IEntityRelation ShippersEntityUsingShipVia
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Shippers", false);
				relation.AddEntityFieldPair(ShippersFields.ShipperId, OrdersFields.ShipVia);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("ShippersEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("OrdersEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of OrdersEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>null: OrdersEntity has no subtypes</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>null: OrdersEntity has no supertype</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			return null;
		}
	}
}
