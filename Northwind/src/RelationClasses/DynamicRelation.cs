using System;

using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.EntityClasses;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements a dynamic relation specifier.</summary>
	[Serializable]
	public class DynamicRelation : DynamicRelationBase
	{
		#region Class Constructors

		/// <summary> CTor</summary>
		/// <param name="leftOperand">Left operand</param>
		/// <remarks>Only single operand is a valid construct</remarks>
		public DynamicRelation(DerivedTableDefinition leftOperand)
		{
			// Only the derived table on the left is set. There is no join hint, no aliases, no
			// on-clause and no right operand.
			InitClass(JoinHint.None, string.Empty, string.Empty, null, leftOperand, null);
		}


		/// <summary> CTor.</summary>
		/// <param name="leftOperand">Left operand</param>
		/// <param name="joinType">JoinType to use for this relation</param>
		/// <param name="rightOperand">Right operand</param>
		/// <param name="onClause">OnClause predicate expression</param>
		public DynamicRelation(DerivedTableDefinition leftOperand, JoinHint joinType, DerivedTableDefinition rightOperand, IPredicate onClause)
		{
			// Neither derived table gets an alias, so both alias slots are string.Empty.
			InitClass(joinType, string.Empty, string.Empty, onClause, leftOperand, rightOperand);
		}


		/// <summary> CTor.</summary>
		/// <param name="leftOperand">Left operand</param>
		/// <param name="joinType">JoinType to use for this relation</param>
		/// <param name="rightOperand">Right operand</param>
		/// <param name="aliasRightOperand">Alias for the right operand</param>
		/// <param name="onClause">OnClause predicate expression</param>
		public DynamicRelation(DerivedTableDefinition leftOperand, JoinHint joinType, EntityType rightOperand, string aliasRightOperand, IPredicate onClause)
		{
			// The right entity type becomes an entity instance through GeneralEntityFactory. Only
			// the right operand can carry an alias; the left alias slot stays string.Empty.
			InitClass(joinType, string.Empty, aliasRightOperand, onClause, leftOperand, GeneralEntityFactory.Create(rightOperand));
		}


		/// <summary> CTor</summary>
		/// <param name="leftOperand">Left operand</param>
		/// <param name="joinType">JoinType to use for this relation</param>
		/// <param name="rightOperand">Right operand</param>
		/// <param name="aliasLeftOperand">Alias for the left operand</param>
		/// <param name="aliasRightOperand">Alias for the right operand</param>
		/// <param name="onClause">OnClause predicate expression</param>
		public DynamicRelation(EntityType leftOperand, JoinHint joinType, EntityType rightOperand, string aliasLeftOperand, string aliasRightOperand, IPredicate onClause)
		{
			// The aliases are passed left then right, in the same order as the operands. Swapping
			// them would attach each alias to the wrong entity.
			InitClass(joinType, aliasLeftOperand, aliasRightOperand, onClause, GeneralEntityFactory.Create(leftOperand), GeneralEntityFactory.Create(rightOperand));
		}
		#endregion

		/// <summary>Gets the IInheritanceInfoProvider implementation used in the DQEs</summary>
		/// <returns>A singleton implementation of the needed IInheritanceInfoProvider</returns>
		protected override IInheritanceInfoProvider GetInheritanceProvider()
		{
			// Every relation returns the same shared provider instance from the singleton.
			return InheritanceInfoProviderSingleton.GetInstance();
		}
	}
}
