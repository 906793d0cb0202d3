using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Relation whose operands are not both entities: here a derived table, which as the first relation of a FROM clause is the element the rest of the
	/// query reads from (SELECT ... FROM (SELECT ...) [alias]).
	/// </summary>
	[Serializable]
	public class DynamicRelation : IDynamicRelation
	{
		#region Class Member Declarations
		private readonly DerivedTableDefinition _leftOperand;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor for a relation which only brings the derived table specified into the FROM clause.
		/// </summary>
		/// <param name="leftOperand">The derived table.</param>
		public DynamicRelation(DerivedTableDefinition leftOperand)
		{
			ArgumentVerifier.CantBeNull(leftOperand, "leftOperand");
			_leftOperand = leftOperand;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Does nothing: a derived table has no target-per-entity hierarchy.
		/// </summary>
		/// <param name="enable">not used</param>
		public void ToggleArtificialAliasingForTargetPerEntityRelations(bool enable)
		{
		}


		/// <summary>
		/// Adds nothing: a derived table stands for no entity.
		/// </summary>
		/// <param name="entityNamesPerAlias">not used</param>
		/// <param name="artificialAliasPerEntity">not used</param>
		public void GetUsedEntityTypeNamesAndAliases(MultiValueHashtable<string, string> entityNamesPerAlias, Dictionary<string, string> artificialAliasPerEntity)
		{
		}


		/// <summary>
		/// Returns the derived table's alias.
		/// </summary>
		/// <returns>readable form of this relation</returns>
		public override string ToString()
		{
			return "Derived table " + _leftOperand.Alias;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the left operand: the derived table.</summary>
		public object LeftOperand
		{
			get { return _leftOperand; }
		}

		/// <summary>Gets the right operand: none.</summary>
		public object RightOperand
		{
			get { return null; }
		}

		/// <summary>Gets a value indicating whether the left operand is a derived table: true.</summary>
		public bool LeftOperandIsDerivedTable
		{
			get { return true; }
		}

		/// <summary>Gets a value indicating whether the right operand is a derived table: false.</summary>
		public bool RightOperandIsDerivedTable
		{
			get { return false; }
		}

		/// <summary>Gets the inheritance info of the left operand: none.</summary>
		public IInheritanceInfo LeftOperandInheritanceInfo
		{
			get { return null; }
		}

		/// <summary>Gets the inheritance info of the right operand: none.</summary>
		public IInheritanceInfo RightOperandInheritanceInfo
		{
			get { return null; }
		}

		/// <summary>Gets the persistence info of the left operand: none.</summary>
		public IFieldPersistenceInfo LeftOperandPersistenceInfo
		{
			get { return null; }
		}

		/// <summary>Gets the persistence info of the right operand: none.</summary>
		public IFieldPersistenceInfo RightOperandPersistenceInfo
		{
			get { return null; }
		}

		/// <summary>Gets the alias of the left operand: the derived table's alias.</summary>
		public string AliasLeftOperand
		{
			get { return _leftOperand.Alias; }
		}

		/// <summary>Gets the alias of the right operand: none.</summary>
		public string AliasRightOperand
		{
			get { return string.Empty; }
		}

		/// <summary>Gets the ON clause: none.</summary>
		public IPredicate OnClause
		{
			get { return null; }
		}

		/// <summary>Gets the join type: none.</summary>
		public JoinHint JoinType
		{
			get { return JoinHint.None; }
		}

		/// <summary>Gets a value indicating whether the start element is the pk side: false.</summary>
		public bool StartElementIsPkSide
		{
			get { return false; }
		}
		#endregion
	}
}
