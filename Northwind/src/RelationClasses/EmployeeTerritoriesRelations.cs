using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: EmployeeTerritories. </summary>
	public class EmployeeTerritoriesRelations
	{
		/// <summary>CTor</summary>
		public EmployeeTerritoriesRelations()
		{
		}

		/// <summary>Gets all relations of the EmployeeTerritoriesEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			toReturn.Add(this.EmployeesEntityUsingEmployeeId);
			toReturn.Add(this.TerritoriesEntityUsingTerritoryId);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between EmployeeTerritoriesEntity and EmployeesEntity over the m:1 relation they have, using the relation between the fields: Employees.EmployeeId - EmployeeTerritories.EmployeeId</summary>
		public virtual IEntityRelation EmployeesEntityUsingEmployeeId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Employees", false);
				relation.AddEntityFieldPair(EmployeesFields.EmployeeId, EmployeeTerritoriesFields.EmployeeId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeeTerritoriesEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between EmployeeTerritoriesEntity and TerritoriesEntity over the m:1 relation they have, using the relation between the fields: Territories.TerritoryId - EmployeeTerritories.TerritoryId</summary>
		public virtual IEntityRelation TerritoriesEntityUsingTerritoryId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Territories", false);
				relation.AddEntityFieldPair(TerritoriesFields.TerritoryId, EmployeeTerritoriesFields.TerritoryId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("TerritoriesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeeTerritoriesEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of EmployeeTerritoriesEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>null: EmployeeTerritoriesEntity has no subtypes</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>null: EmployeeTerritoriesEntity has no supertype</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			return null;
		}
	}
}
