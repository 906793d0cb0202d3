using System;
using System.Linq.Expressions;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Set which stands for a GroupBy on its source: the groups of the elements with the same key.
	/// </summary>
	public class GroupByExpression : SetExpression
	{
		/// <summary>CTor</summary>
		/// <param name="setType">The type of the set of groups.</param>
		/// <param name="source">The set grouped.</param>
		/// <param name="key">The projection of the key of the groups.</param>
		public GroupByExpression(Type setType, SetExpression source, ProjectionExpression key) : base(setType, (ExpressionType)EldeRiaProExpressionType.GroupBy)
		{
			this.Source = source;
			this.Key = key;
		}

		/// <summary>Debug helper, converting this instance to a string representation</summary>
		public override string ToString()
		{
			return string.Format("{0}.GroupBy({1})", LinqUtils.SafeExpressionToString(this.Source), this.Key);
		}

		/// <summary>Registers this group by under its new alias.</summary>
		/// <param name="mappings">MappingTracker to register alias changes at.</param>
		protected override void NewAliasAssigned(MappingTracker mappings)
		{
			mappings.AddGroupByExpressionForAlias(this, this.Alias);
		}

		#region Class Property Declarations
		/// <summary>Gets / sets the projection of the key of the groups.</summary>
		public ProjectionExpression Key { get; set; }
		/// <summary>Gets / sets the lambda of the key of the groups.</summary>
		public LambdaExpression GroupByListLambda { get; set; }
		/// <summary>Gets / sets the projection of the elements of the result (the groups' key and aggregates), if any.</summary>
		public ProjectionExpression ResultProjection { get; set; }
		/// <summary>Gets / sets the derived table the set is folded into when the key is a constant.</summary>
		public ORMSupportClasses.DerivedTableDefinition FoldedDerivedTableForConstantGroupBy { get; set; }
		/// <summary>Gets / sets whether the key of the groups is a constant.</summary>
		public bool IsGroupingOnConstant { get; set; }
		#endregion
	}
}
