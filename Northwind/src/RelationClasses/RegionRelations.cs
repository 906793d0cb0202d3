using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using System.Collections.Generic;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations factory for the entity: Region. </summary>
	public class RegionRelations
	{
		/// <summary>CTor</summary>
		public RegionRelations()
		{
		}

		/// <summary>Gets all relations of the RegionEntity as a list of IEntityRelation objects.</summary>
		public virtual List<IEntityRelation> GetAllRelations()
		{
			// A new list on each call, holding the only relation defined here: Region to
			// Territories.
			List<IEntityRelation> relations = new List<IEntityRelation>();
			relations.Add(this.TerritoriesEntityUsingRegionId);
			return relations;
		}

		/// <summary>Returns a new IEntityRelation object, between RegionEntity and TerritoriesEntity over the 1:n relation they have, using the relation between the fields: Region.RegionId - Territories.RegionId.</summary>
		public virtual IEntityRelation TerritoriesEntityUsingRegionId
		{
			get	
			{
				// Each read of this property builds a new relation object, so a caller may change
				// the one it gets without affecting later reads. Region is the one side and
				// Territories the many side.
				IEntityRelation relation = new EntityRelation(BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationType.OneToMany, "Territories", true);
				// Region.RegionId is the primary key side and Territories.RegionId the foreign key
				// side, in that argument order.
				relation.AddEntityFieldPair<EntityField>(RegionFields.RegionId, TerritoriesFields.RegionId);	
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("RegionEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("TerritoriesEntity", false);
				return relation;
			}
		}


		/// <summary> Retrieves a physical instance of this class which is a subType of RegionEntity</summary>
		/// <param name="subTypeEntityName">name of the sub type entity for which the required entity relation has to be obtained</param>
		/// <returns>A new relation from this type specifying the type hierarchy relation to that subtype.</returns>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName)
		{
			// Always null: this class defines no subtype relation for any name.
			return null;
		}

		/// <summary>Retrieves a physical instance of this class which is the subtype of that supertype.</summary>
		/// <returns>A new relation instnace which represents the relation from subtype to supertype,</returns>
		public virtual IEntityRelation GetSuperTypeRelation()
		{
			// Always null: no supertype relation is defined here.
			return null;
		}
	}
}
