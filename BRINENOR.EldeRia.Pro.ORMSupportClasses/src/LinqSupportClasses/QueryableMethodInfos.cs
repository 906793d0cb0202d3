/*
 * Resolves, once when the type is initialized, MethodInfo objects for specific overloads of
 * System.Linq.Queryable methods and of QueryableExtensionMethods, and stores each in an internal
 * static field. Each field initializer passes a declaring type, a method name and a small lambda
 * to GetQueryableMethodInfo. The lambda's parameter count says how many generic parameters the
 * wanted overload has, and its body builds the expected parameter type list from those generic
 * parameters. The core routine scans the public static methods of that name and keeps those with
 * the right generic arity. It calls the lambda with each candidate's own generic parameters and
 * returns the first candidate whose declared parameter types match exactly, or null when none
 * does.
 */
using System;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Utility class to instantiate MethodInfo objects for all known Queryable interface methods
	/// </summary>
	internal static class QueryableMethodInfos
	{
		#region Private methods

		/// <summary>
		/// Wraps a zero-parameter factory, which targets overloads without generic parameters, such
		/// as Average over IQueryable&lt;decimal&gt;. C# overload resolution picks this overload
		/// for a () =&gt; lambda. Each wrapper forwards the delegate's Method and Target, so a
		/// single routine can inspect and invoke factories of any arity.
		/// </summary>
		private static MethodInfo GetQueryableMethodInfo(Type declaringType, string methodName, Func<Type[]> parameterTypeFactory)
		{
			return QueryableMethodInfos.GetQueryableMethodInfo(declaringType, methodName, parameterTypeFactory.Method, parameterTypeFactory.Target);
		}

		/// <summary>
		/// Picked for single-parameter lambdas such as TSource =&gt; ..., which target overloads
		/// with exactly one generic parameter; the lambda receives that candidate's own generic
		/// parameter.
		/// </summary>
		private static MethodInfo GetQueryableMethodInfo(Type declaringType, string methodName, Func<Type, Type[]> parameterTypeFactory)
		{
			return QueryableMethodInfos.GetQueryableMethodInfo(declaringType, methodName, parameterTypeFactory.Method, parameterTypeFactory.Target);
		}

		/// <summary>
		/// Picked for two-parameter lambdas, which target overloads with two generic parameters
		/// such as Max&lt;TSource, TResult&gt;; the lambda's parameters receive the candidate's
		/// generic parameters in declaration order.
		/// </summary>
		private static MethodInfo GetQueryableMethodInfo(Type declaringType, string methodName,
			Func<Type, Type, Type[]> parameterTypeFactory)
		{
			return QueryableMethodInfos.GetQueryableMethodInfo(declaringType, methodName, parameterTypeFactory.Method, parameterTypeFactory.Target);
		}

		/// <summary>
		/// Taking a MethodInfo plus a target instead of a delegate lets one body call factories of
		/// any arity through Invoke with an argument array.
		/// </summary>
		private static MethodInfo GetQueryableMethodInfo(Type declaringType, string methodName, MethodInfo parameterTypeFactoryMethod, object target)
		{
			// The factory's parameter count doubles as the required number of generic parameters:
			// () => ... gives 0, TSource => ... gives 1 and (TSource, TResult) => ... gives 2.
			var genericParameterCount = parameterTypeFactoryMethod.GetParameters().Length;

			// Only public static members with exactly this name are returned, so every public
			// static overload of, say, Average comes back here and the loop below has to tell them
			// apart.
			var candidateMethods = declaringType.GetMember(methodName,
				MemberTypes.Method, BindingFlags.Public | BindingFlags.Static);
			MethodInfo result=null;
			var resultFound = false;

			// The cast in the foreach holds because only MemberTypes.Method was requested.
			foreach(MethodInfo candidateMethod in candidateMethods)
			{
				// For a generic method definition these are its open generic parameters, such as
				// TSource, not concrete types; for a non-generic method the array is empty.
				var genericArgs = candidateMethod.GetGenericArguments();
				var parameters = candidateMethod.GetParameters();
				// Filtering on arity first means the factory is only invoked with as many
				// arguments as it declares, since Invoke throws on a count mismatch. With a count
				// of 0, every generic overload of Sum or Average is dropped here and only the
				// non-generic ones remain.
				if(genericArgs.Length != genericParameterCount)
				{
					continue;
				}

				// The Type[] of generic parameters serves as Invoke's argument array, one Type per
				// factory parameter. An instance factory method needs the delegate's Target as its
				// receiver, while a static one is called with null. Because the factory sees the
				// candidate's own TSource, it builds types like IQueryable<TSource> that can be
				// compared with the declared parameter types.
				var parameterGenericTypes = (Type[])(parameterTypeFactoryMethod.IsStatic
					? parameterTypeFactoryMethod.Invoke(null, genericArgs)
					: parameterTypeFactoryMethod.Invoke(target, genericArgs));
				// SequenceEqual demands the same length and the same type at each position. For
				// Any with one generic parameter, the factory returns [IQueryable<TSource>], so
				// Any<TSource>(IQueryable<TSource>) matches. The predicate overload fails because
				// it declares two parameters.
				if(parameters.Select(p => p.ParameterType).SequenceEqual(parameterGenericTypes))
				{
					resultFound = true;
					result = candidateMethod;
					// The first match in GetMember order wins, and later candidates are not
					// inspected.
					break;
				}
			}

			// When the loop ends without a match, null is returned rather than an exception, so
			// the field being initialized stays null.
			if(resultFound)
				return result;

			return null;
		}

		#endregion

		#region Public members

		/// <summary>
		/// These fields are set in textual order when the type is initialized, and any exception
		/// raised by a lookup would surface on first use of this class as a
		/// TypeInitializationException. The predicate is typed Expression&lt;Func&lt;TSource,
		/// bool&gt;&gt; because Queryable's predicate overloads take expression trees rather than
		/// plain delegates.
		/// </summary>
		internal static MethodInfo QueryableAllPredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "All", TSource =>
		   new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		/// <summary>
		/// Any and AnyPredicate share the name and the generic arity, so only the length of the
		/// factory's list separates them: one parameter here, two for the predicate form below.
		/// </summary>
		internal static MethodInfo QueryableAny = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Any", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableAnyPredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Any", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		/// <summary>
		/// Trace: the () =&gt; factory gives a count of 0, so every generic Average overload is
		/// skipped. Among the non-generic ones, invoking the factory with an empty argument array
		/// returns [IQueryable&lt;decimal&gt;], which only the decimal overload declares. The
		/// nullable field below differs only in decimal? and therefore matches a separate overload.
		/// </summary>
		internal static MethodInfo QueryableAverageDecimal = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<decimal>) }
			);

		internal static MethodInfo QueryableAverageNullableDecimal = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<decimal?>) }
			);

		/// <summary>
		/// Selector forms have one generic parameter, with the selector's result type fixed to
		/// decimal. That fixed result type is all that separates this lookup from the decimal?,
		/// double, int, long and float selector overloads of the same name and arity.
		/// </summary>
		internal static MethodInfo QueryableAverageDecimalSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(decimal)))
					});

		internal static MethodInfo QueryableAverageNullableDecimalSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(decimal?)))
					});

		internal static MethodInfo QueryableAverageDouble = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<double>) }
			);

		internal static MethodInfo QueryableAverageNullableDouble = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<double?>) }
			);

		internal static MethodInfo QueryableAverageDoubleSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(double)))
					});

		internal static MethodInfo QueryableAverageNullableDoubleSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(double?)))
					});

		internal static MethodInfo QueryableAverageInt32 = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<int>) }
			);

		internal static MethodInfo QueryableAverageNullableInt32 = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<int?>) }
			);

		internal static MethodInfo QueryableAverageInt32Selector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(int)))
					});

		internal static MethodInfo QueryableAverageNullableInt32Selector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(int?)))
					});

		internal static MethodInfo QueryableAverageInt64 = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<long>) }
			);

		internal static MethodInfo QueryableAverageNullableInt64 = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<long?>) }
			);

		internal static MethodInfo QueryableAverageInt64Selector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(long)))
					});

		internal static MethodInfo QueryableAverageNullableInt64Selector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(long?)))
					});

		internal static MethodInfo QueryableAverageSingle = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<float>) }
			);

		internal static MethodInfo QueryableAverageNullableSingle = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", () =>
			new Type[] { typeof(IQueryable<float?>) }
			);

		internal static MethodInfo QueryableAverageSingleSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(float)))
					});

		internal static MethodInfo QueryableAverageNullableSingleSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Average", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(float?)))
					});

		/// <summary>
		/// Contains takes the element type itself as its second parameter, so the factory reuses
		/// TSource directly; an overload with an extra parameter differs in length and is skipped.
		/// </summary>
		internal static MethodInfo QueryableContains = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Contains", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						TSource
					});

		internal static MethodInfo QueryableCount = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Count", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableCountPredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Count", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		/// <summary>
		/// The index parameter is given as typeof(int), so only an overload whose second parameter
		/// is exactly int can match.
		/// </summary>
		internal static MethodInfo QueryableElementAt = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "ElementAt", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(int)
					});

		internal static MethodInfo QueryableElementAtOrDefault = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "ElementAtOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(int)
					});

		/// <summary>
		/// First, FirstOrDefault, Last and LastOrDefault are told apart first by name and then by
		/// the shape of the list; the one-element lists select the forms that take only a source.
		/// </summary>
		internal static MethodInfo QueryableFirst = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "First", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableFirstPredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "First", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		internal static MethodInfo QueryableFirstOrDefault = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "FirstOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableFirstOrDefaultPredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "FirstOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		/// <summary>
		/// The WithDefaultValue forms add a trailing parameter of the element type.
		/// IQueryable&lt;TSource&gt; plus TSource therefore selects the overload taking a default
		/// value rather than the predicate overload, which also has two parameters.
		/// </summary>
		internal static MethodInfo QueryableFirstOrDefaultWithDefaultValue = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "FirstOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						TSource
					});

		/// <summary>
		/// Order matters for SequenceEqual: the predicate comes second and the default value third,
		/// matching the declared order; listing them the other way round would leave this field
		/// null.
		/// </summary>
		internal static MethodInfo QueryableFirstOrDefaultPredicateWithDefaultValue = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "FirstOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool))),
						TSource
					});

		internal static MethodInfo QueryableLast = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Last", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableLastPredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Last", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		internal static MethodInfo QueryableLastOrDefault = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "LastOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableLastOrDefaultPredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "LastOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		internal static MethodInfo QueryableLastOrDefaultWithDefaultValue = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "LastOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						TSource
					});

		internal static MethodInfo QueryableLastOrDefaultPredicateWithDefaultValue = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "LastOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool))),
						TSource
					});

		/// <summary>
		/// LongCount mirrors Count: the one-element list picks the form without a predicate and the
		/// two-element list the form with it.
		/// </summary>
		internal static MethodInfo QueryableLongCount = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "LongCount", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableLongCountPredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "LongCount", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		/// <summary>
		/// With a one-parameter lambda only Max overloads with a single generic parameter are
		/// considered, and the one-element list picks the form without a selector.
		/// </summary>
		internal static MethodInfo QueryableMax = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Max", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		/// <summary>
		/// The selector form has two generic parameters, passed to the factory in declaration
		/// order. TResult here is therefore whatever the method's second generic parameter is, and
		/// the lambda's parameter names are only labels.
		/// </summary>
		internal static MethodInfo QueryableMaxSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Max", (TSource, TResult) =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TResult))
					});

		/// <summary>
		/// MaxBy is matched like MaxSelector; the lambda's TResult just stands for MaxBy's second
		/// generic parameter, whatever it is named there.
		/// </summary>
		internal static MethodInfo QueryableMaxBy = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "MaxBy", (TSource, TResult) =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TResult))
					});

		internal static MethodInfo QueryableMin = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Min", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableMinSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Min", (TSource, TResult) =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TResult))
					});

		internal static MethodInfo QueryableMinBy = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "MinBy", (TSource, TResult) =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TResult))
					});

		/// <summary>
		/// OrderBy and OrderByDescending resolve to the two-parameter form, since any overload with
		/// more parameters fails the length comparison.
		/// </summary>
		internal static MethodInfo QueryableOrderBy = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "OrderBy", (TSource, TResult) =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TResult))
					});

		internal static MethodInfo QueryableOrderByDescending = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "OrderByDescending", (TSource, TResult) =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TResult))
					});

		/// <summary>
		/// The Single and SingleOrDefault fields reuse the parameter lists of their First and
		/// FirstOrDefault counterparts, so the same list shapes select the same kinds of overloads.
		/// </summary>
		internal static MethodInfo QueryableSingle = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Single", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableSinglePredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Single", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		internal static MethodInfo QueryableSingleOrDefault = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "SingleOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		internal static MethodInfo QueryableSingleOrDefaultPredicate = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "SingleOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool)))
					});

		internal static MethodInfo QueryableSingleOrDefaultWithDefaultValue = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "SingleOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						TSource
					});

		internal static MethodInfo QueryableSingleOrDefaultPredicateWithDefaultValue = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "SingleOrDefault", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(bool))),
						TSource
					});

		/// <summary>
		/// Sum fields mirror the Average ones. Zero-parameter factories pick the non-generic
		/// overload for one element type, and one-parameter factories pick the generic selector
		/// overload whose selector returns that type.
		/// </summary>
		internal static MethodInfo QueryableSumDecimal = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<decimal>) }
			);

		internal static MethodInfo QueryableSumNullableDecimal = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<decimal?>) }
			);

		internal static MethodInfo QueryableSumDecimalSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(decimal)))
					});

		internal static MethodInfo QueryableSumNullableDecimalSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(decimal?)))
					});

		internal static MethodInfo QueryableSumDouble = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<double>) }
			);

		internal static MethodInfo QueryableSumNullableDouble = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<double?>) }
			);

		internal static MethodInfo QueryableSumDoubleSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(double)))
					});

		internal static MethodInfo QueryableSumNullableDoubleSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(double?)))
					});

		internal static MethodInfo QueryableSumInt32 = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<int>) }
			);

		internal static MethodInfo QueryableSumNullableInt32 = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<int?>) }
			);

		internal static MethodInfo QueryableSumInt32Selector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(int)))
					});

		internal static MethodInfo QueryableSumNullableInt32Selector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(int?)))
					});

		internal static MethodInfo QueryableSumInt64 = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<long>) }
			);

		internal static MethodInfo QueryableSumNullableInt64 = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<long?>) }
			);

		internal static MethodInfo QueryableSumInt64Selector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(long)))
					});

		internal static MethodInfo QueryableSumNullableInt64Selector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(long?)))
					});

		internal static MethodInfo QueryableSumSingle = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<float>) }
			);

		internal static MethodInfo QueryableSumNullableSingle = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", () =>
			new Type[] { typeof(IQueryable<float?>) }
			);

		internal static MethodInfo QueryableSumSingleSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(float)))
					});

		internal static MethodInfo QueryableSumNullableSingleSelector = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Sum", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, typeof(float?)))
					});

		/// <summary>
		/// Here the declaring type is QueryableExtensionMethods. nameof ties the name to a member
		/// that must exist when this compiles, while its signature is still matched at run time.
		/// new[] infers Type[] because every element is a Type, so the two-parameter wrapper
		/// applies just as with the explicit arrays.
		/// </summary>
		internal static MethodInfo QueryableExtensionMethodsCountColumn = QueryableMethodInfos.GetQueryableMethodInfo(typeof(QueryableExtensionMethods), nameof(QueryableExtensionMethods.CountColumn), (TSource, TColumnType) =>
			new[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TColumnType))
					});

		/// <summary>
		/// This has the same name and arity as the field above, but the trailing bool makes the
		/// list one element longer. It therefore resolves to the overload with the extra bool
		/// parameter, and the other field to the one without it.
		/// </summary>
		internal static MethodInfo QueryableExtensionMethodsCountColumnApplyDistinct = QueryableMethodInfos.GetQueryableMethodInfo(typeof(QueryableExtensionMethods), nameof(QueryableExtensionMethods.CountColumn), (TSource, TColumnType) =>
			new[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TColumnType)),
					typeof(bool)
					});

		/// <summary>
		/// StandardDeviation and Variance follow the CountColumn pairing: one lookup without the
		/// trailing bool and one with it.
		/// </summary>
		internal static MethodInfo QueryableExtensionMethodsStandardDeviation = QueryableMethodInfos.GetQueryableMethodInfo(typeof(QueryableExtensionMethods), nameof(QueryableExtensionMethods.StandardDeviation), (TSource, TColumnType) =>
			new[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TColumnType))
					});

		internal static MethodInfo QueryableExtensionMethodsStandardDeviationApplyDistinct = QueryableMethodInfos.GetQueryableMethodInfo(typeof(QueryableExtensionMethods), nameof(QueryableExtensionMethods.StandardDeviation), (TSource, TColumnType) =>
			new[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TColumnType)),
					typeof(bool)
					});

		internal static MethodInfo QueryableExtensionMethodsVariance = QueryableMethodInfos.GetQueryableMethodInfo(typeof(QueryableExtensionMethods), nameof(QueryableExtensionMethods.Variance), (TSource, TColumnType) =>
			new[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TColumnType))
					});

		internal static MethodInfo QueryableExtensionMethodsVarianceApplyDistinct = QueryableMethodInfos.GetQueryableMethodInfo(typeof(QueryableExtensionMethods), nameof(QueryableExtensionMethods.Variance), (TSource, TColumnType) =>
			new[] { typeof(IQueryable<>).MakeGenericType(TSource),
						typeof(System.Linq.Expressions.Expression<>).MakeGenericType(
							   typeof(Func<,>).MakeGenericType(TSource, TColumnType)),
					typeof(bool)
					});

		/// <summary>
		/// Reverse has one generic parameter and only a source parameter, so its lookup has the
		/// same shape as Count or First without a predicate.
		/// </summary>
		internal static MethodInfo QueryableReverse = QueryableMethodInfos.GetQueryableMethodInfo(typeof(Queryable), "Reverse", TSource =>
			new Type[] { typeof(IQueryable<>).MakeGenericType(TSource) }
			);

		#endregion
	}
}
