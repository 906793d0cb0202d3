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
		/// <summary>CTor</summary>
		/// <param name="predicateElement">The predicate.</param>
		/// <param name="relationCollectionElement">The relations the predicate needs, can be null.</param>
		public FilterExpression(IPredicate predicateElement, IRelationCollection relationCollectionElement)
			: base((ExpressionType)EldeRiaProExpressionType.Filter, typeof(bool))
		{
			this.PredicateElement = predicateElement;
			this.RelationCollectionElement = relationCollectionElement ?? new RelationCollection();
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
		public IPredicate PredicateElement { get; private set; }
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
