using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.PrefetchPathAPI;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;


namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Extension methods for IQueryable objects which are specific to EldeRia Pro.
	/// </summary>
	public static class QueryableExtensionMethods
	{
        /// <summary>
        /// Excludes the field or fields specified from the fields contained in the set. Specifying a PK, FK or Concurrency field will cause an exception.
        /// </summary>
        /// <typeparam name="TSource">The entitytype to obtain set for.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="fieldSpecifications">The field specifications.</param>
        /// <returns></returns>
	    public static IQueryable<TSource> ExcludeFields<TSource>(this IQueryable<TSource> source, params Expression<Func<TSource, object>>[] fieldSpecifications)
		{
			// GetCurrentMethod returns the open generic definition of this method, so the query
			// provider later sees a call to ExcludeFields itself and can recognise it by
			// MethodInfo; moving this body into a helper would make the helper the recorded
			// method.
			return CreateExcludeIncludeFieldsCallExpression<TSource>(source, (MethodInfo)MethodBase.GetCurrentMethod(), fieldSpecifications);
		}


        /// <summary>
        /// Includes the field or fields specified from the fields contained in the set. Specifying a PK, FK or Concurrency field will cause an exception.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="fieldSpecifications">The field specifications.</param>
        /// <returns></returns>
	    public static IQueryable<TSource> IncludeFields<TSource>(this IQueryable<TSource> source, params Expression<Func<TSource, object>>[] fieldSpecifications)
		{
			// Same pattern as ExcludeFields: the recorded MethodInfo is what distinguishes include
			// from exclude, because both pass identical arguments to the shared builder.
			return CreateExcludeIncludeFieldsCallExpression<TSource>(source, (MethodInfo)MethodBase.GetCurrentMethod(), fieldSpecifications);
		}


        /// <summary>
        /// Specifies a prefetch path with optional filters and sorters.
        /// </summary>
        /// <typeparam name="TSource">The entity type to obtain the set for</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="pathEdges">The path edges.</param>
	    public static IQueryable<TSource> WithPath<TSource>(this IQueryable<TSource> source, params IPathEdge[] pathEdges) where TSource : IEntityCore
		{
			// Checked explicitly because the expression is only built here and nothing executes
			// now, so a null source would otherwise surface later and far from the caller.
			if(source == null)
			{
				throw new ArgumentNullException("source", "source can't be null");
			}
			IQueryProvider provider = source.Provider;
			Type entityType = typeof(TSource);
			// MakeGenericMethod closes the generic definition over TSource; Expression.Call
			// rejects an open generic method, so this step cannot be skipped.
			MethodInfo genericMethod = ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(new Type[] { entityType });

			// The path edges are wrapped as a constant, so the array is captured by reference and
			// is read only when the provider translates the query.
			return provider.CreateQuery<TSource>(
						Expression.Call(null, genericMethod, new Expression[] { source.Expression, Expression.Constant(pathEdges) }));
		}


        /// <summary>
        /// Specifies a prefetch path with optional filters and sorters.
        /// </summary>
        /// <typeparam name="TSource">The entity type of the entities in the set</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="edgeSpecifierFunc">The edge specifier func.</param>
	    public static IQueryable<TSource> WithPath<TSource>(this IQueryable<TSource> source, Func<IPathEdgeRootParser<TSource>, IPathEdgeRootParser<TSource>> edgeSpecifierFunc) where TSource : IEntityCore
		{
			// The parser needs the element creator of the source's provider to build edges for
			// that entity model.
			PathEdgeRootParser<TSource> pathEdgeParser = new PathEdgeRootParser<TSource>(LinqUtils.GetElementCreator(source));
			// The return value of edgeSpecifierFunc is ignored; edges are collected through the
			// parser's RootEdges, so the callback must register them on the instance it receives.
			edgeSpecifierFunc(pathEdgeParser);
			// This calls the params IPathEdge[] overload, which records that overload's
			// MethodInfo, so the provider only needs to handle the array and IPrefetchPathCore
			// forms.
			return WithPath(source, pathEdgeParser.RootEdges.ToArray());
		}


        /// <summary>
        /// Specifies a prefetch path with optional filters and sorters.
        /// </summary>
        /// <typeparam name="TSource">The entity type to obtain the set for</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="path">The path.</param>
	    public static IQueryable<TSource> WithPath<TSource>(this IQueryable<TSource> source, IPrefetchPathCore path) where TSource : IEntityCore
		{
			if(source == null)
			{
				throw new ArgumentNullException("source", "source can't be null");
			}
			IQueryProvider provider = source.Provider;
			Type entityType = typeof(TSource);
			// The overload is resolved from the running method, so this records the
			// IPrefetchPathCore overload and not the array overload above.
			MethodInfo genericMethod = ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(new Type[] { entityType });

			return provider.CreateQuery<TSource>(
						Expression.Call(null, genericMethod, new Expression[] { source.Expression, Expression.Constant(path) }));
		}


        /// <summary>
        /// Takes a page of elements from the set.
        /// </summary>
        /// <typeparam name="TSource">The entity type to obtain the set for</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="pageSize">Size of the page.</param>
	    public static IQueryable<TSource> TakePage<TSource>(this IQueryable<TSource> source, int pageNumber, int pageSize)
		{
			if(source == null)
			{
				throw new ArgumentNullException("source", "source can't be null");
			}
			IQueryProvider provider = source.Provider;
			Type entityType = typeof(TSource);
			MethodInfo genericMethod = ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(new Type[] { entityType });

			// Page number and size are stored as constants without range checks; zero or negative
			// values reach the provider unchanged.
			return provider.CreateQuery<TSource>(
						Expression.Call(null, genericMethod, new Expression[] { source.Expression, Expression.Constant(pageNumber), Expression.Constant(pageSize) }));
		}


        /// <summary>
        /// Counts the values in the column. No duplicate values are discarded
        /// </summary>
        /// <typeparam name="TSource">The entity type to obtain the set for</typeparam>
        /// <typeparam name="TColumnType">Type of the Column Type.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="selector">The selector field expression. Should denote a column to select (return type). </param>
        /// <returns>
        /// Number of values in the column. Doesn't discard duplicate values, simply counts the number of elements for the column type selected.
        /// </returns>
        public static int CountColumn<TSource, TColumnType>(this IQueryable<TSource> source, Expression<Func<TSource, TColumnType>> selector)
		{
			// Execute runs the query at once, unlike the IQueryable-returning methods above, and
			// the provider must return an int for this call.
			return source.Provider.Execute<int>(CreateAggregateCallExpressionNonDistinct<TSource, TColumnType>(((MethodInfo)MethodBase.GetCurrentMethod()), source, selector));
		}


        /// <summary>
        /// Counts the values in the column. If <paramref name="applyDistinct"/> is true, the result will discard duplicate values otherwise no duplicate values are discarded.
        /// </summary>
        /// <typeparam name="TSource">The entity type to obtain the set for</typeparam>
        /// <typeparam name="TColumnType">Type of the Column Type.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="selector">The selector field expression. Should denote a column to select (return type). </param>
        /// <param name="applyDistinct">Flag to discard duplicate values</param>
        /// <returns>
        /// Number of distinct or non-distinct values in the column
        /// </returns>
		public static int CountColumn<TSource, TColumnType>(this IQueryable<TSource> source, Expression<Func<TSource, TColumnType>> selector, bool applyDistinct)
		{
			// The distinct flag travels as a third constant argument, so the provider tells this
			// overload apart by argument count as well as by MethodInfo.
			return source.Provider.Execute<int>(CreateAggregateCallExpressionDistinct<TSource, TColumnType>(((MethodInfo)MethodBase.GetCurrentMethod()), source, selector, applyDistinct));
		}


        /// <summary>
        /// Standards the deviation over the values in the column 
        /// </summary>
        /// <typeparam name="TSource">The entity type to obtain the set for</typeparam>
        /// <typeparam name="TColumnType">Type of the Column Type.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="selector">The selector field expression. Should denote a column to select (return type). </param>
        /// <returns>The standard deviation over the values in the column. Duplicate values are taken into account.</returns>
		public static double StandardDeviation<TSource, TColumnType>(this IQueryable<TSource> source, Expression<Func<TSource, TColumnType>> selector)
		{
			// The provider is expected to return a double for this aggregate whatever TColumnType
			// is.
			return source.Provider.Execute<double>(CreateAggregateCallExpressionNonDistinct<TSource, TColumnType>(((MethodInfo)MethodBase.GetCurrentMethod()), source, selector));
		}


        /// <summary>
        /// Standards the deviation over the values in the column 
        /// </summary>
        /// <typeparam name="TSource">The entity type to obtain the set for</typeparam>
        /// <typeparam name="TColumnType">Type of the Column Type.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="selector">The selector field expression. Should denote a column to select (return type). </param>
        /// <param name="applyDistinct">if set to <c>true</c>, discard duplicate elements</param>
        /// <returns>
        /// The standard deviation over the values in the column. If <paramref name="applyDistinct"/> is true, duplicate values are not taken into account, otherwise they are taken account.
        /// </returns>
		public static double StandardDeviation<TSource, TColumnType>(this IQueryable<TSource> source, Expression<Func<TSource, TColumnType>> selector, bool applyDistinct)
		{
			return source.Provider.Execute<double>(CreateAggregateCallExpressionDistinct<TSource, TColumnType>(((MethodInfo)MethodBase.GetCurrentMethod()), source, selector, applyDistinct));
		}


        /// <summary>
        /// Calculates the variance over the values in the column 
        /// </summary>
        /// <typeparam name="TSource">The entity type to obtain the set for</typeparam>
        /// <typeparam name="TColumnType">Type of the Column Type.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="selector">The selector field expression. Should denote a column to select (return type). </param>
        /// <returns>
        /// The variance over the values in the column. Duplicate values are considered.
        /// </returns>
		public static double Variance<TSource, TColumnType>(this IQueryable<TSource> source, Expression<Func<TSource, TColumnType>> selector)
		{
			// Builds the same call shape as StandardDeviation; only the recorded MethodInfo tells
			// the two aggregates apart.
			return source.Provider.Execute<double>(CreateAggregateCallExpressionNonDistinct<TSource, TColumnType>(((MethodInfo)MethodBase.GetCurrentMethod()), source, selector));
		}


        /// <summary>
        /// Calculates the variance over the values in the column 
        /// </summary>
        /// <typeparam name="TSource">The entity type to obtain the set for</typeparam>
        /// <typeparam name="TColumnType">Type of the Column Type.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="selector">The selector field expression. Should denote a column to select (return type). </param>
        /// <param name="applyDistinct">if set to <c>true</c>, discard duplicate elements.</param>
        /// <returns>
        /// The variance over the values in the column. If <paramref name="applyDistinct"/> is true, duplicate values are not taken into account, otherwise they are taken account.
        /// </returns>
		public static double Variance<TSource, TColumnType>(this IQueryable<TSource> source, Expression<Func<TSource, TColumnType>> selector, bool applyDistinct)
		{
			return source.Provider.Execute<double>(CreateAggregateCallExpressionDistinct<TSource, TColumnType>(((MethodInfo)MethodBase.GetCurrentMethod()), source, selector, applyDistinct));
		}


        /// <summary>
        /// Creates the exclude/include fields call expression.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="methodCalled">The method called.</param>
        /// <param name="fieldSpecifications">The field specifications.</param>
        /// <returns></returns>
		private static IQueryable<TSource> CreateExcludeIncludeFieldsCallExpression<TSource>(IQueryable source, MethodInfo methodCalled, ICollection<Expression<Func<TSource, object>>> fieldSpecifications)
		{
			// fieldSpecifications is not null-checked, so a null array fails at the Count check
			// below with a NullReferenceException.
			if(source == null)
			{
				throw new ArgumentNullException("source", "source can't be null");
			}
			// An empty params array is rejected, so calling ExcludeFields() or IncludeFields()
			// with no fields throws.
			if(fieldSpecifications.Count <= 0)
			{
				throw new ArgumentException("No fields specified", "fieldSpecifications");
			}
			IQueryProvider provider = source.Provider;
			Type entityType = typeof(TSource);
			// methodCalled must be the open generic definition with a single type parameter, as
			// passed by ExcludeFields and IncludeFields.
			MethodInfo genericMethod = methodCalled.MakeGenericMethod(new Type[] { entityType });

			return provider.CreateQuery<TSource>(
						Expression.Call(null, genericMethod, 
								new Expression[] { source.Expression, Expression.Constant(fieldSpecifications) }));
		}


        /// <summary>
        /// Creates the aggregate call expression non-distinct.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <typeparam name="TColumnType">Type of the Column.</typeparam>
        /// <param name="methodCalled">The method called.</param>
        /// <param name="source">The source.</param>
        /// <param name="selector">The selector.</param>
        /// <returns></returns>
		private static Expression CreateAggregateCallExpressionNonDistinct<TSource, TColumnType>(MethodInfo methodCalled, IQueryable source, Expression<Func<TSource, TColumnType>> selector)
		{
			if(source == null)
			{
				throw new ArgumentNullException("source", "source can't be null");
			}
			if(selector == null)
			{
				throw new ArgumentNullException("selector", "selector can't be null");
			}
			// Closes over two type parameters, so methodCalled must be a generic definition with
			// exactly two, as CountColumn, StandardDeviation and Variance are.
			MethodInfo genericMethod = methodCalled.MakeGenericMethod(new Type[] { typeof(TSource), typeof(TColumnType) });
			// The selector lambda is passed as is, unquoted; the provider reads it from the call
			// arguments during translation and does not compile this call.
			return Expression.Call(null, genericMethod, new Expression[] { source.Expression, selector });
		}


        /// <summary>
        /// Creates the aggregate call expression distinct.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <typeparam name="TColumnType">Type of the Column.</typeparam>
        /// <param name="methodCalled">The method called.</param>
        /// <param name="source">The source.</param>
        /// <param name="selector">The selector.</param>
        /// <param name="applyDistinct">if set to <c>true</c> [apply distinct].</param>
        /// <returns></returns>
		private static Expression CreateAggregateCallExpressionDistinct<TSource, TColumnType>(MethodInfo methodCalled, IQueryable source, Expression<Func<TSource, TColumnType>> selector, bool applyDistinct)
		{
			if(source == null)
			{
				throw new ArgumentNullException("source", "source can't be null");
			}
			if(selector == null)
			{
				throw new ArgumentNullException("selector", "selector can't be null");
			}
			MethodInfo genericMethod = methodCalled.MakeGenericMethod(new Type[] { typeof(TSource), typeof(TColumnType) });
			// applyDistinct is evaluated now and stored as a constant; it is not re-read per
			// execution.
			return Expression.Call(null, genericMethod, new Expression[] { source.Expression, selector, Expression.Constant(applyDistinct) });
		}
	}
}
