using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Set which stands for the sets joined by a set of relations (the FROM clause a join is made into), merged into the query built on it.
	/// </summary>
	public class RelationCollectionExpression : SetExpression
	{
		/// <summary>CTor</summary>
		/// <param name="setType">The type of the set.</param>
		/// <param name="relationsToUse">The relations.</param>
		public RelationCollectionExpression(Type setType, IRelationCollection relationsToUse) : base(setType, (ExpressionType)EldeRiaProExpressionType.RelationCollection)
		{
			this.RelationsToUse = relationsToUse;
		}

		#region Class Property Declarations
		/// <summary>Gets the relations.</summary>
		public IRelationCollection RelationsToUse { get; private set; }
		#endregion
	}
}
