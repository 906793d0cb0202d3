using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Caller class which encapsulates a path expression to describe an object graph while constructing a query.
	/// </summary>
	public class PrefetchPathExpression : CommonExpression
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="rootNodeType">Type of the expression's root node.</param>
		/// <param name="rootEdges">The root edges.</param>
		public PrefetchPathExpression(Type rootNodeType, ReadOnlyCollection<Expression> rootEdges) : base((ExpressionType)EldeRiaProExpressionType.PrefetchPath, rootNodeType)
		{
			// With this constructor PrefetchPathToUse stays null until it is set later.
			this.RootEdges = rootEdges;
		}


		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="path">The prefetch path to return.</param>
		/// <param name="rootNodeType">The type of the object this Prefetch path would be (i.e. result of the query with this prefetch path)</param>
		public PrefetchPathExpression(Type rootNodeType, IPrefetchPathCore path) : base((ExpressionType)EldeRiaProExpressionType.PrefetchPath, rootNodeType)
		{
			// Here RootEdges is an empty collection and never null, so code that walks it can
			// treat both constructors the same way.
			this.RootEdges = new ReadOnlyCollection<Expression>(new List<Expression>());
			this.PrefetchPathToUse = path;
		}
		
		#region Class Property Declarations
		/// <summary>
		/// Gets the root edges of this PrefetchPath graph
		/// </summary>
		public ReadOnlyCollection<Expression> RootEdges { get; private set; }

		/// <summary>
		/// Gets the prefetch path object to use for this complete path expression
		/// </summary>
		internal IPrefetchPathCore PrefetchPathToUse { get; set; }
		#endregion


		/// <summary>
		/// Returns the <see cref="System.String"/> equivalent of this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> equivalent of this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format("PrefetchPath(root: {0})", this.Type.Name);
		}


		/// <summary>
		/// Handles the specified <see cref="ScopeHandlerBase"/> instance using Acyclic  Visitor .
		/// </summary>
		/// <param name="handler">The ScopeHandlerBase instance to use</param>
		public override void Handle(ScopeHandlerBase handler)
		{
			handler.Handle(this);
		}
	}
}
