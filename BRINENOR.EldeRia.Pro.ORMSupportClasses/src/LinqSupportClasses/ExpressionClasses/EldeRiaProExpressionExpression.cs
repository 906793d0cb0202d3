using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Node which wraps an expression object of the runtime (an IExpression: arithmetic on fields, a function call, a scalar query) which a part of
	/// the LINQ tree has been turned into.
	/// </summary>
	public class EldeRiaProExpressionExpression : CommonExpression, IRelationPropagator
	{
		/// <summary>CTor, for an expression object set later</summary>
		/// <param name="typeOfExpression">The .NET type of the value of the expression.</param>
		public EldeRiaProExpressionExpression(Type typeOfExpression) : this(typeOfExpression, null)
		{
		}

		/// <summary>CTor</summary>
		/// <param name="typeOfExpression">The .NET type of the value of the expression.</param>
		/// <param name="expressionObject">The expression object of the runtime.</param>
		public EldeRiaProExpressionExpression(Type typeOfExpression, IExpression expressionObject)
			: base((ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression, typeOfExpression)
		{
			this.ExpressionObject = expressionObject;
			this.QueryHints = new List<FromClauseElementDirective>();
			this.RelationsToUse = new RelationCollection();
			this.RequiresWrappingInProjectionIfBoolean = true;
		}

		/// <summary>Adds the relations specified which aren't already present to the relations the expression needs.</summary>
		/// <param name="toAdd">The relations, can be null.</param>
		public void AddRelations(IRelationCollection toAdd)
		{
			if(toAdd == null)
			{
				return;
			}
			foreach(IRelation relation in toAdd)
			{
				if(!this.RelationsToUse.Cast<IRelation>().Contains(relation))
				{
					this.RelationsToUse.Add(relation);
				}
			}
		}

		/// <summary>Adds the query hints specified which aren't already present.</summary>
		/// <param name="toAdd">The hints, can be null.</param>
		public void AddQueryHints(IEnumerable<FromClauseElementDirective> toAdd)
		{
			if(toAdd == null)
			{
				return;
			}
			foreach(var hint in toAdd)
			{
				if(!this.QueryHints.Contains(hint))
				{
					this.QueryHints.Add(hint);
				}
			}
		}

		/// <summary>Called when the visitor visits this element: an expression object holds no set to go on with.</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
		}

		/// <summary>Debug helper, converting this instance to a string representation</summary>
		public override string ToString()
		{
			return string.Format("EldeRiaProExpression({0})", this.ExpressionObject);
		}

		#region Class Property Declarations
		/// <summary>Gets the expression object of the runtime.</summary>
		public IExpression ExpressionObject { get; set; }
		/// <summary>Gets the relations the expression object needs.</summary>
		public IRelationCollection RelationsToUse { get; private set; }
		/// <summary>Gets / sets whether a boolean value of the expression has to be wrapped (as a CASE) when it's projected.</summary>
		public bool RequiresWrappingInProjectionIfBoolean { get; set; }
		/// <summary>Gets the query hints of the sets the expression object refers to, to be merged into the query which uses it.</summary>
		public List<FromClauseElementDirective> QueryHints { get; private set; }
		#endregion
	}
}
