using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Class which represents an edge in the prefetch path. It contains all the information an edge in a prefetch path
	/// requires.
	/// </summary>
	/// <typeparam name="TEndNode">The type of the end node.</typeparam>
	public class PathEdge<TEndNode>: IPathEdge where TEndNode : class, IEntityCore
	{
		#region Class Member Declarations
		/// <summary>
		/// Describes one prefetch path edge: the target element plus an optional filter, sort,
		/// limit, field list and child edges.
		/// </summary>
		private readonly LambdaExpression _filterLambda;
		private readonly IPrefetchPathElementCore _pathElement;
		private readonly ISortExpression _sorter;
		private readonly int _limiter;
		private readonly IPathEdge[] _childEdges;
		private readonly ExcludeIncludeFieldsList _fieldsToExcludeInclude;
		private readonly List<SortClauseExpression> _sortClauseExpressions;
		private List<FromClauseElementDirective> _fromClauseDirectives;
		private bool _noCaching;
		#endregion

	    /// <summary>
		/// Initializes a new instance of the <see cref="PathEdge&lt;TEndNode&gt;"/> class.
		/// </summary>
		/// <param name="pathElement">The path element.</param>
		/// <param name="childEdges">The child edges.</param>
		public PathEdge(IPrefetchPathElementCore pathElement, params IPathEdge[] childEdges)
			: this(pathElement, null, null, 0, null, childEdges)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PathEdge&lt;TEndNode&gt;"/> class.
		/// </summary>
		/// <param name="pathElement">The path element.</param>
		/// <param name="filterLambda">The filter lambda.</param>
		/// <param name="childEdges">The child edges.</param>
		public PathEdge(IPrefetchPathElementCore pathElement, Expression<Func<TEndNode, bool>> filterLambda,
						params IPathEdge[] childEdges)
			:this(pathElement, filterLambda, null, 0, null, childEdges)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PathEdge&lt;TEndNode&gt;"/> class.
		/// </summary>
		/// <param name="pathElement">The path element.</param>
		/// <param name="filterLambda">The filter lambda.</param>
		/// <param name="limiter">The limiter.</param>
		/// <param name="childEdges">The child edges.</param>
		public PathEdge(IPrefetchPathElementCore pathElement, Expression<Func<TEndNode, bool>> filterLambda,
						int limiter, params IPathEdge[] childEdges)
			: this(pathElement, filterLambda, null, limiter, null, childEdges)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PathEdge&lt;TEndNode&gt;"/> class.
		/// </summary>
		/// <param name="pathElement">The path element.</param>
		/// <param name="filterLambda">The filter lambda.</param>
		/// <param name="sorter">The sorter.</param>
		/// <param name="limiter">The limiter.</param>
		/// <param name="childEdges">The child edges.</param>
		public PathEdge(IPrefetchPathElementCore pathElement, Expression<Func<TEndNode, bool>> filterLambda,
						ISortExpression sorter, int limiter, params IPathEdge[] childEdges)
			: this(pathElement, filterLambda, sorter, limiter, null, childEdges)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PathEdge&lt;TEndNode&gt;"/> class.
		/// </summary>
		/// <param name="pathElement">The path element.</param>
		/// <param name="filterLambda">The filter lambda.</param>
		/// <param name="sorter">The sorter.</param>
		/// <param name="limiter">The limiter.</param>
		/// <param name="fieldsToExcludeInclude">The fields to exclude include.</param>
		/// <param name="childEdges">The child edges.</param>
		public PathEdge(IPrefetchPathElementCore pathElement, Expression<Func<TEndNode, bool>> filterLambda,
						ISortExpression sorter, int limiter, ExcludeIncludeFieldsList fieldsToExcludeInclude,
						params IPathEdge[] childEdges)
		{
			_pathElement = pathElement;
			_filterLambda = filterLambda;
			_sorter = sorter;
			_limiter = limiter;
			// The params array is stored as passed and not copied, so changes the caller makes to
			// that array later show through ChildEdges.
			_childEdges = childEdges;
			_fieldsToExcludeInclude = fieldsToExcludeInclude;
			_sortClauseExpressions = new List<SortClauseExpression>();
			_fromClauseDirectives = new List<FromClauseElementDirective>();
		}
		

		/// <summary>
		/// Switches off result caching for this path
		/// </summary>
		public PathEdge<TEndNode> WithNoCaching()
		{
			// Returns this instance so the call can be chained inside a path definition.
			_noCaching = true;
			return this;
		}


		/// <summary>
		/// Adds the from clause directive.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddFromClauseDirective(FromClauseElementDirective toAdd)
		{
			// A null directive is dropped silently instead of causing an error.
			if((toAdd == null) || (_fromClauseDirectives == null))
			{
				return;
			}
			_fromClauseDirectives.Add(toAdd);
		}


	    /// <summary>
	    /// Gets the filter lambda.
	    /// </summary>
	    /// <value>The filter lambda.</value>
	    public LambdaExpression FilterLambda
	    {
	        get { return _filterLambda; }
	    }

	    /// <summary>
	    /// Gets the path element.
	    /// </summary>
	    /// <value>The path element.</value>
	    public IPrefetchPathElementCore PathElement
	    {
	        get { return _pathElement; }
	    }

	    /// <summary>
	    /// Gets the sorter.
	    /// </summary>
	    /// <value>The sorter.</value>
	    public ISortExpression Sorter
	    {
	        get { return _sorter; }
	    }

	    /// <summary>
	    /// Gets the limiter.
	    /// </summary>
	    /// <value>The limiter.</value>
	    public int Limiter
	    {
	        get { return _limiter; }
	    }

	    /// <summary>
	    /// Gets the child edges.
	    /// </summary>
	    /// <value>The child edges.</value>
	    public IPathEdge[] ChildEdges
	    {
	        get { return _childEdges; }
	    }


		/// <summary>
		/// Returns the end node type for an edge. This will be used to create the correct generic PathEdge.
		/// </summary>
		public Type EndNodeType
		{
			// Gives the end node type at run time, so code that holds only an IPathEdge can still
			// create the matching generic PathEdge.
			get { return typeof(TEndNode); }
		}


		public ExcludeIncludeFieldsList FieldsToExcludeInclude
		{
			get { return _fieldsToExcludeInclude; }
		}


		public List<SortClauseExpression> SortClauseExpressions
		{
			get { return _sortClauseExpressions; }
		}


		public bool NoCaching
		{
			get { return _noCaching; }
		}


		public List<FromClauseElementDirective> FromClauseDirectives
		{
			get { return _fromClauseDirectives; }
		}
	}
}
