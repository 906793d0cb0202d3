using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Custom expression which represents a specific edge in a prefetch path expression, like an actual PrefetchPathElement.
	/// </summary>
	public class PathEdgeExpression : CommonExpression
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="edgeData">The edge data.</param>
		public PathEdgeExpression(IPathEdge edgeData) : this(edgeData.PathElement, edgeData.FilterLambda, edgeData.Sorter, 
			edgeData.Limiter, ProduceEdgeCollection(edgeData.ChildEdges), edgeData.EndNodeType, edgeData.FieldsToExcludeInclude, edgeData.SortClauseExpressions.ToReadOnlyCollection<Expression>())
		{
		}


		/// <summary>
		/// Ctor. Expression tree consturctor.
		/// </summary>
		/// <param name="pathElement">the prefetch path element to use. A collection will be passed to this ctor, so this method will
		/// clear the subpath collection of the pathElement given.</param>
		/// <param name="filterLambda">The filter lambda. </param>
		/// <param name="sorter">The sorter.</param>
		/// <param name="childEdges">The child edges.</param>
		/// <param name="limiter">The limiter.</param>
		/// <param name="endNodeType">Type of the end node.</param>
		/// <param name="fieldsToExcludeInclude">FieldsToExcludeInclude collection</param>
		/// <param name="sortClauseExpressions">The sort clause expressions.</param>
		public PathEdgeExpression(IPrefetchPathElementCore pathElement, Expression filterLambda, ISortExpression sorter, int limiter, 
				ReadOnlyCollection<Expression> childEdges, Type endNodeType, ExcludeIncludeFieldsList fieldsToExcludeInclude, ReadOnlyCollection<Expression> sortClauseExpressions) : base((ExpressionType)EldeRiaProExpressionType.PathEdge, endNodeType)
		{
			// The element's SubPath is cleared in place, so the caller's path element loses its
			// sub paths; child edges come only from childEdges.
			this.PathElement = pathElement;
			// remove childEdges, we don't want them all						
			if(null != pathElement)
			{
				((IList)pathElement.SubPath).Clear();
			}
			this.FilterLambda = filterLambda;
			this.Sorter = sorter;
			this.Limiter = limiter;
			this.ChildEdges = childEdges;
			this.EndNodeType = endNodeType;
			this.FieldsToExcludeInclude = fieldsToExcludeInclude;
			this.SortClauseExpressions = sortClauseExpressions;
		}


		/// <summary>
		/// Returns the <see cref="System.String"/> equivalent of this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> equivalent of this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format("PathEdge(For: {0}, using filter: {1})", this.EndNodeType.Name, LinqUtils.SafeExpressionToString(this.FilterLambda));
		}


		/// <summary>
		/// Handles the specified <see cref="ScopeHandlerBase"/> instance using Acyclic  Visitor .
		/// </summary>
		/// <param name="handler">The ScopeHandlerBase instance to use</param>
		public override void Handle(ScopeHandlerBase handler)
		{
			handler.Handle(this);
		}


		/// <summary>
		/// Takes the edges given and produces a readonly collection out of the expressions fitting the Edges
		/// </summary>
		/// <param name="edges">The edges.</param>
		/// <returns>the collection of expressions of the given edges</returns>
		internal static ReadOnlyCollection<Expression> ProduceEdgeCollection(IPathEdge[] edges)
		{
			List<Expression> exprCollection = new List<Expression>();
			// Each child edge recurses through the IPathEdge constructor, so a whole edge tree is
			// turned into expressions depth first.
			foreach(IPathEdge edge in edges)
			{
				exprCollection.Add(new PathEdgeExpression(edge));
			}
			return new ReadOnlyCollection<Expression>(exprCollection);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the filter lambda expression of this edge.
		/// </summary>
		public Expression FilterLambda { get; private set; }

		/// <summary>
		/// Gets the path element to use for this edge.
		/// </summary>
		public IPrefetchPathElementCore PathElement { get; private set; }

		/// <summary>
		/// Gets the sorter of this edge.
		/// </summary>
		public ISortExpression Sorter { get; private set; }

		/// <summary>
		/// Gets list of sortclause expressions used in the sorter of this expression.
		/// </summary>
		public ReadOnlyCollection<Expression> SortClauseExpressions { get; private set; }

		/// <summary>
		/// Gets the limiter of this edge.
		/// </summary>
		public int Limiter { get; private set; }

		/// <summary>
		/// Gets the child edges of this edge, as a collection of PathEdgeExpression expressions.
		/// </summary>
		public ReadOnlyCollection<Expression> ChildEdges { get; private set; }

		/// <summary>
		/// Gets the type of the end node to prefetch
		/// </summary>
		public Type EndNodeType { get; private set; }

		/// <summary>
		/// Gets the specified FieldsToExcludeInclude.
		/// </summary>
		public ExcludeIncludeFieldsList FieldsToExcludeInclude { get; private set; }
		#endregion
	}
}
