using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: Territories. </summary>
	public class TerritoriesRelations
	{
		/// <summary>CTor</summary>
		public TerritoriesRelations()
		{
		}

		/// <summary>Gets all relations of the TerritoriesEntity as a list of IEntityRelation objects.</summary>
		/// <returns>a list of IEntityRelation objects</returns>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			List<IEntityRelation> toReturn = new List<IEntityRelation>();
			toReturn.Add(this.EmployeeTerritoriesEntityUsingTerritoryId);
			toReturn.Add(this.RegionEntityUsingRegionId);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between TerritoriesEntity and EmployeeTerritoriesEntity over the 1:n relation they have, using the relation between the fields: Territories.TerritoryId - EmployeeTerritories.TerritoryId</summary>
		public virtual IEntityRelation EmployeeTerritoriesEntityUsingTerritoryId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "EmployeeTerritories", true);
				relation.AddEntityFieldPair(TerritoriesFields.TerritoryId, EmployeeTerritoriesFields.TerritoryId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("TerritoriesEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("EmployeeTerritoriesEntity", false);
				return relation;
			}
		}

		/// <summary>Returns a new IEntityRelation object, between TerritoriesEntity and RegionEntity over the m:1 relation they have, using the relation between the fields: Region.RegionId - Territories.RegionId</summary>
		public virtual IEntityRelation RegionEntityUsingRegionId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Region", false);
				relation.AddEntityFieldPair(RegionFields.RegionId, TerritoriesFields.RegionId);
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("RegionEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("TerritoriesEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of TerritoriesEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>null: TerritoriesEntity has no subtypes</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>null: TerritoriesEntity has no supertype</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			return null;
		}
	}
}
