#pragma warning disable 1591

using System.Diagnostics.CodeAnalysis;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.QuerySpec;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which represents a cross join, whcih has no affect on the joined entity collection, it's only there to be able
	/// to join singleton entities in the query into path and.or filters.
	/// </summary>
	public class CrossJoin : JoinClauseBase
	{
		#region Class Constructors
		/// <summary>
		/// CTor. Initializes a new instance of the <see cref="CrossJoin"/> class.
		/// </summary>
		/// <param name="leftOperand">The left operand.</param>
		/// <param name="rightOperand">The right operand.</param>
		public CrossJoin(IJoinOperand leftOperand, IJoinOperand rightOperand) : base(leftOperand, JoinHint.Cross, rightOperand)
		{
		}
		#endregion
	}
}

#pragma warning restore 1591
