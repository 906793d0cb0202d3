using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: Employees. </summary>
	public class EmployeesRelations
	{
		/// <summary>CTor</summary>
		public EmployeesRelations()
		{
		}

		/// <summary>Gets all relations of the EmployeesEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			toReturn.Add(this.OrdersEntityUsingEmployeeId);
			toReturn.Add(this.EmployeeTerritoriesEntityUsingEmployeeId);
			toReturn.Add(this.EmployeesEntityUsingReportsTo);
			toReturn.Add(this.EmployeesEntityUsingEmployeeIdReportsTo);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between EmployeesEntity and OrdersEntity over the 1:n relation they have, using the relation between the fields: Employees.EmployeeId - Orders.EmployeeId</summary>
		public virtual IEntityRelation OrdersEntityUsingEmployeeId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "Orders", true);
				relation.AddEntityFieldPair(EmployeesFields.EmployeeId, OrdersFields.EmployeeId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("OrdersEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between EmployeesEntity and EmployeeTerritoriesEntity over the 1:n relation they have, using the relation between the fields: Employees.EmployeeId - EmployeeTerritories.EmployeeId</summary>
		public virtual IEntityRelation EmployeeTerritoriesEntityUsingEmployeeId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "EmployeeTerritories", true);
				relation.AddEntityFieldPair(EmployeesFields.EmployeeId, EmployeeTerritoriesFields.EmployeeId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeeTerritoriesEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between EmployeesEntity and EmployeesEntity over the 1:n relation they have, using the relation between the fields: Employees.EmployeeId - Employees.ReportsTo</summary>
		public virtual IEntityRelation EmployeesEntityUsingReportsTo
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "Employees", true);
				relation.AddEntityFieldPair(EmployeesFields.EmployeeId, EmployeesFields.ReportsTo);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeesEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between EmployeesEntity and EmployeesEntity over the m:1 relation they have, using the relation between the fields: Employees.EmployeeId - Employees.ReportsTo</summary>
		public virtual IEntityRelation EmployeesEntityUsingEmployeeIdReportsTo
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "ReportsToEmployee", false);
				relation.AddEntityFieldPair(EmployeesFields.EmployeeId, EmployeesFields.ReportsTo);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeesEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of EmployeesEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>null: EmployeesEntity has no subtypes</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>null: EmployeesEntity has no supertype</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			return null;
		}
	}
}
