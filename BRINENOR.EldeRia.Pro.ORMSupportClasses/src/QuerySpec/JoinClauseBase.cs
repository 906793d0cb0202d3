using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Base class of a join of two operands with a join type; a join is itself an operand of a further join.
	/// </summary>
	public abstract class JoinClauseBase : IJoinOperand
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="leftOperand">The left operand.</param>
		/// <param name="joinType">The type of the join.</param>
		/// <param name="rightOperand">The right operand.</param>
		protected JoinClauseBase(IJoinOperand leftOperand, JoinHint joinType, IJoinOperand rightOperand)
		{
			ArgumentVerifier.CantBeNull(leftOperand, "leftOperand");
			ArgumentVerifier.CantBeNull(rightOperand, "rightOperand");
			this.LeftOperand = leftOperand;
			this.JoinType = joinType;
			this.RightOperand = rightOperand;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the left operand.</summary>
		public IJoinOperand LeftOperand { get; private set; }

		/// <summary>Gets the type of the join.</summary>
		public JoinHint JoinType { get; private set; }

		/// <summary>Gets the right operand.</summary>
		public IJoinOperand RightOperand { get; private set; }
		#endregion
	}
}
