using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Node which stands for a boolean part of a tree made into a predicate of the runtime, with the relations the predicate needs.
	/// </summary>
	public class FilterExpression : CommonExpression, IRelationPropagator
	{
		/// <summary>CTor, for an empty filter to add predicates to</summary>
		public FilterExpression() : this(new PredicateExpression(), null)
		{
		}

		/// <summary>CTor</summary>
		/// <param name="predicateElement">The predicate.</param>
		/// <param name="relationCollectionElement">The relations the predicate needs, can be null.</param>
		public FilterExpression(IPredicate predicateElement, IRelationCollection relationCollectionElement)
			: base((ExpressionType)EldeRiaProExpressionType.Filter, typeof(bool))
		{
			this.PredicateElement = predicateElement;
			this.RelationCollectionElement = relationCollectionElement ?? new RelationCollection();
		}

		/// <summary>Adds the predicate specified to the predicate of this filter with the operator specified.</summary>
		/// <param name="toAdd">The predicate.</param>
		/// <param name="operatorToUse">The operator to join it with.</param>
		public void AddPredicate(IPredicate toAdd, PredicateExpressionOperator operatorToUse)
		{
			var asExpression = this.PredicateElement as IPredicateExpression;
			if(asExpression == null)
			{
				asExpression = new PredicateExpression(this.PredicateElement);
				this.PredicateElement = asExpression;
			}
			if(operatorToUse == PredicateExpressionOperator.Or)
			{
				asExpression.AddWithOr(toAdd);
			}
			else
			{
				asExpression.AddWithAnd(toAdd);
			}
		}

		/// <summary>Adds the relations specified to the relations the filter needs.</summary>
		/// <param name="toAdd">The relations, can be null.</param>
		public void AddRelations(IRelationCollection toAdd)
		{
			if(toAdd != null)
			{
				this.RelationCollectionElement.AddRange((System.Collections.ICollection)toAdd);
			}
		}

		/// <summary>Called when the visitor visits this element: a filter holds no set to go on with.</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
		}

		/// <summary>Debug helper, converting this instance to a string representation</summary>
		public override string ToString()
		{
			return string.Format("Filter({0})", this.PredicateElement);
		}

		#region Class Property Declarations
		/// <summary>Gets the predicate.</summary>
		public IPredicate PredicateElement { get; set; }
		/// <summary>Gets the relations the predicate needs.</summary>
		public IRelationCollection RelationCollectionElement { get; private set; }
		/// <summary>Gets the relations the predicate needs.</summary>
		IRelationCollection IRelationPropagator.RelationsToUse
		{
			get { return this.RelationCollectionElement; }
		}
		#endregion
	}
}
