using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// The set of all entities of one type: the root of a query, which replaces the data source constant in the tree.
	/// </summary>
	public class EntityExpression : SetExpression
	{
		/// <summary>CTor</summary>
		/// <param name="entityType">The type of the entities.</param>
		public EntityExpression(Type entityType) : base(typeof(System.Linq.IQueryable<>).MakeGenericType(entityType), (ExpressionType)EldeRiaProExpressionType.Entity)
		{
			this.EntityType = entityType;
			this.RelationsToUse = new RelationCollection();
		}

		/// <summary>Gets the type of the entities.</summary>
		public Type EntityType { get; private set; }
		/// <summary>Gets / sets the relation which correlates this set with an outer set, if any.</summary>
		public IEntityRelation CorrelationRelation { get; set; }
		/// <summary>Gets / sets the call of the table valued function the entities are fetched from, if any.</summary>
		internal TableValuedFunctionCall WrappedTvfCall { get; set; }
		/// <summary>Gets the relations needed to reach this set.</summary>
		public IRelationCollection RelationsToUse { get; private set; }

		/// <summary>Returns the text of this node.</summary>
		public override string ToString()
		{
			return string.Format("Entity({0})", this.EntityType.Name);
		}
	}
}
