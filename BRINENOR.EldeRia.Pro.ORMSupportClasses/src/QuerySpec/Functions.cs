using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which contains EldeRia Pro defined functions that have no direct ANSI-DB mapping in System.Math /
	/// System.String for example. These
	/// methods are only to be used within EldeRia Pro (they throw a runime exception when called from .NET)
	/// </summary>
	public partial class Functions
	{
		/// <summary>
		/// Negates the input predicate toNegate. Basically sets toNegate.Negate to true.
		/// </summary>
		/// <param name="toNegate">predicate to negate</param>
		/// <returns>the ipnut predicate</returns> 
		public static IPredicate Not(IPredicate toNegate)
		{
			// The predicate is changed in place rather than copied, so the caller's instance is
			// negated too.
			ArgumentVerifier.CantBeNull(toNegate, "toNegate");
			// This flips the flag instead of setting it, so calling Not twice on one predicate
			// gives back the original meaning.
			toNegate.Negate = !toNegate.Negate;
			return toNegate;
		}

		
		/// <summary>Negates the input predicate toNegate. Basically sets toNegate.Negate to true.</summary>
		/// <param name="toNegate">predicate to negate</param>
		/// <returns>the input predicate</returns> 
		public static IPredicateExpression Not(IPredicateExpression toNegate)
		{
			// The cast back returns the same instance, which is the input expression whose flag
			// was flipped.
			return Not((IPredicate)toNegate) as IPredicateExpression;
		}
		
		
		/// <summary>Returns a FunctionMappingExpression that represents not(field).</summary>
		public static FunctionMappingExpression Not(IEntityFieldCore field)
		{
			// Unlike the predicate overloads, this builds a new expression and leaves the field
			// untouched.
			return new FunctionMappingExpression(typeof(bool), "Negate", 1, new object[] { field });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents not(expression).</summary>
		public static FunctionMappingExpression Not(IExpression expression)
		{
			return new FunctionMappingExpression(typeof(bool), "Negate", 1, new object[] { expression });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.Compare(operand1,operand2).</summary>
		public static FunctionMappingExpression Compare(object operand1, object operand2)
		{
			return new FunctionMappingExpression(typeof(string), "Compare", 2, new[] { operand1, operand2 });
		}


		/// <summary>Returns a FunctionMappingExpression that represents IIF(operand1,operand2,operand3).</summary>
		public static FunctionMappingExpression IIF(object operand1, object operand2, object operand3)
		{
			// A predicate or boolean function call cannot be an IIF condition as it is, so it is
			// first turned into a boolean value expression.
			object operandToUse = operand1;
			IPredicate operand1AsPredicate = operandToUse as IPredicate;
			if(operand1AsPredicate != null)
			{
				// If AsBooleanValue gives a function mapping that itself results in a boolean
				// value, the next check converts it as well.
				operandToUse = operand1AsPredicate.AsBooleanValue();
			}
			FunctionMappingExpression operand1AsFunctionCall = operandToUse as FunctionMappingExpression;
			// Only function calls flagged as yielding a boolean are converted; other operands are
			// passed on unchanged.
			if(operand1AsFunctionCall != null && operand1AsFunctionCall.ResultsInBooleanValue)
			{
				operandToUse = operand1AsFunctionCall.AsBooleanValue();
			}
			return new FunctionMappingExpression(typeof(object), "IIF", 3, new[] { operandToUse, operand2, operand3 });
		}


		/// <summary>Returns a FunctionMappingExpression that represents BITLSHIFT(operand1,operand2).</summary>
		public static FunctionMappingExpression ShiftLeft(object operand1, object operand2)
		{
			return new FunctionMappingExpression(typeof(object), "LeftShift", 2, new[] { operand1, operand2 });
		}


		/// <summary>Returns a FunctionMappingExpression that represents BITRSHIFT(operand1,operand2).</summary>
		public static FunctionMappingExpression ShiftRight(object operand1, object operand2)
		{
			return new FunctionMappingExpression(typeof(object), "RightShift", 2, new[] { operand1, operand2 });
		}


		/// <summary>
		/// Creates a 'EXISTS(query)' construct based on the query specified. 
		/// </summary>
		/// <param name="query">Query which the result of has to be checked if it contains any rows</param>
		/// <returns>Ready to use predicate</returns>
		public static IPredicate Exists(QuerySpec query)
		{
			ArgumentVerifier.CantBeNull(query, "query");
			// EXISTS compares no field, so null is passed for it.
			return PredicateFactoryMethods.CreateFieldCompareSetPredicate(query, SetOperator.Exist, null);
		}


		/// <summary>
		/// Creates a 'NOT EXISTS(query)' construct based on the query specified. 
		/// </summary>
		/// <param name="query">Query which the result of has to be checked if it contains any rows</param>
		/// <returns>Ready to use predicate</returns>
		public static IPredicate NotExists(QuerySpec query)
		{
			ArgumentVerifier.CantBeNull(query, "query");
			// NOT EXISTS is the EXISTS predicate with its negate flag flipped, not a separate
			// operator.
			return Functions.Not(PredicateFactoryMethods.CreateFieldCompareSetPredicate(query, SetOperator.Exist, null));
		}


		/// <summary>
		/// Creates a 'field IN(query)' construct based on the subquery specified. 'field' is compared with the set
		/// which is the result of the subquery
		/// </summary>
		/// <param name="field">Field or column to use in the membership check</param>
		/// <param name="query">Query which the result has to the checked for membership of field</param>
		/// <returns>Ready to use predicate</returns>
		public static IPredicate In(IEntityFieldCore field, DynamicQuery query)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(query, "query");
			return PredicateFactoryMethods.CreateFieldCompareSetPredicate(query, SetOperator.In, field);
		}


		/// <summary>
		/// Creates a 'NOT field IN(query)' construct based on the subquery specified. 'field' is compared with the set
		/// which is the result of the subquery
		/// </summary>
		/// <param name="field">Field or column to use in the membership check</param>
		/// <param name="query">Query which the result has to the checked for membership of field</param>
		/// <returns>Ready to use predicate</returns>
		public static IPredicate NotIn(IEntityFieldCore field, DynamicQuery query)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(query, "query");
			return Functions.Not(PredicateFactoryMethods.CreateFieldCompareSetPredicate(query, SetOperator.In, field));
		}


		/// <summary>
		/// Creates a FieldCompareRangePredicate which will check for the field specified and the value/values if they are equal to one
		/// of the values in values. 
		/// </summary>
		/// <param name="field">Field or column to use in the predicate term</param>
		/// <param name="values">Variable list of values to use for IN list</param>
		/// <returns>Ready to use predicate</returns>
		public static IPredicate In(IEntityFieldCore field, params object[] values)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(values, "values");

			// false means IN; the NotIn overload passes true for the same range predicate.
			return PredicateFactoryMethods.CreateFieldCompareRangePredicate(field, false, values);
		}

	
		/// <summary>
		/// Creates a FieldCompareRangePredicate which will check for the field specified and the value/values if they are NOT equal to one
		/// of the values in values. 
		/// </summary>
		/// <param name="field">Field or column to use in the predicate term</param>
		/// <param name="values">Variable list of values to use for NOT IN list</param>
		/// <returns>Ready to use predicate</returns>
		public static IPredicate NotIn(IEntityFieldCore field, params object[] values)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(values, "values");

			return PredicateFactoryMethods.CreateFieldCompareRangePredicate(field, true, values);
		}


		/// <summary>
		/// Simulates the tuple based IN filter which is supported by the database inferface for .NET v.2.0. In EldeRia Pro this
		/// multi-column IN is created using predicates instead of a tuple, which is resolved to the correct database
		/// specific construct.
		/// </summary>
		/// <typeparam name="T">Type of the items in the values collection specified.</typeparam>
		/// <param name="fields">The fields.</param>
		/// <param name="values">The values.</param>
		/// <returns>IPredicate object which can be passed along to a Where() extension method on an IQueryable object</returns>
		/// <exception cref="ORMQueryConstructionException">When a field in fields hasn't got a corresponding property defined in T which can be used to retrieve
		/// its value from the items passed in values.</exception>
		/// <remarks>If you use the resulting predicate with a queryable of a resultset, it's required that the type T is the same type
		/// as the type of the queryable's element type.</remarks>
		public static IPredicate In<T>(IEnumerable<IEntityFieldCore> fields, IEnumerable<T> values)
		{
			ArgumentVerifier.CantBeNull(fields, "fields");
			ArgumentVerifier.CantBeNull(values, "values");

			// Property lookup is by exact, case-sensitive name; duplicate names would make
			// ToDictionary throw.
			var propertiesOfT = typeof(T).GetProperties().ToDictionary(p => p.Name);
			var fieldsAndPropertyInfo = new Dictionary<IEntityFieldCore, PropertyInfo>();
			foreach(var field in fields)
			{
				// A field's alias wins over its name, so aliased fields must match a property
				// named after the alias.
				var fieldNameToUse = string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias;
				var pi = propertiesOfT.GetValue(fieldNameToUse);
				if(pi == null)
				{
					// Every field is checked before any predicate is built, so a missing property
					// fails early even when values is empty.
					throw new ORMQueryConstructionException($"The type '{typeof(T).FullName}' doesn't have a property of name '{fieldNameToUse}' while a field with the name '{fieldNameToUse}' was specified in 'fields'");
				}

				fieldsAndPropertyInfo[field] = pi;
			}

			var toReturn = new PredicateExpression();
			foreach(var valueItem in values)
			{
				var predicate = new PredicateExpression();
				// Each row becomes an AND of field equalities, and rows are joined with OR: two
				// fields and two rows give (a=1 AND b=2) OR (a=3 AND b=4).
				foreach(var fieldAndPropertyInfo in fields)
				{
					// fields is enumerated again here, so it must yield the same fields each time
					// or the dictionary lookup throws.
					predicate.AddWithAnd(EqualOpPredicateProducers.Equal(fieldAndPropertyInfo, fieldsAndPropertyInfo[fieldAndPropertyInfo].GetValue(valueItem, null)));
				}

				toReturn.AddWithOr(predicate);
			}

			// With no values the returned expression is empty.
			return toReturn;
		}


		/// <summary>
		/// Simulates the tuple based NOT IN filter which is supported by the database inferface for .NET v.2.0. In EldeRia Pro this
		/// multi-column NOT IN is created using predicates instead of a tuple, which is resolved to the correct database
		/// specific construct.
		/// </summary>
		/// <typeparam name="T">Type of the items in the values collection specified.</typeparam>
		/// <param name="fields">The fields.</param>
		/// <param name="values">The values.</param>
		/// <returns>IPredicate object which can be passed along to a Where() extension method on an IQueryable object</returns>
		/// <remarks>If you use the resulting predicate with a queryable of a resultset, it's required that the type T is the same type
		/// as the type of the queryable's element type.</remarks>
		public static IPredicate NotIn<T>(IEnumerable<IEntityFieldCore> fields, IEnumerable<T> values)
		{
			// NOT IN is the negated multi-column IN, so the same property-matching rules and
			// exceptions apply.
			return Functions.Not(Functions.In(fields, values));
		}


		/// <summary>
		/// Creates the tuple based NOT IN filter which is supported by the database inferface for .NET v.2.0 which is NOT IN(select
		/// Pk fields from ...) is supported using a specialized subquery usage. This however results in the usage of a subquery, which can
		/// be slow on certain databases (it takes the complete entity set as the expected values, which can be quite large depending on
		/// the number of rows in the table / resultset).
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <param name="query">The query upon the NOT IN should be applied</param>
		/// <param name="entities">The entities to use to filter out the appropriate rows</param>
		/// <returns>IPredicate object which can be passed along to a Where() extension method on an IQueryable object</returns>
		/// <remarks>If you use the resulting predicate with a queryable of a resultset, it's required that the type T is the same type
		/// as the type of the queryable's element type.</remarks>
		public static IPredicate NotIn<TEntity>(EntityQuery<TEntity> query, IEnumerable<TEntity> entities)
			where TEntity : IEntityCore
		{
			// Negates the entity-based IN built for this query and these entities.
			return Functions.Not(Functions.In(query, entities));
		}


		/// <summary>
		/// Returns an expression field which represents the ANSI-SQL COALESCE(operand1, operand2) function call
		/// </summary>
		public static IEntityFieldCore Coalesce(object operand1, object operand2)
		{
			ArgumentVerifier.CantBeNull(operand1, "operand1");
			ArgumentVerifier.CantBeNull(operand2, "operand2");

			// Operands are converted first so enums go in as their underlying type and predicates
			// go in wrapped.
			return BlockFactory.CreateExpressionField(new DbFunctionCall("COALESCE({0}, {1})", new[] { CreateUsableDbFunctionCallParameterValue(operand1), CreateUsableDbFunctionCallParameterValue(operand2) }));
		}


		/// <summary>
		/// Returns a field with a aggregateFunction of type CountRow set. Due to a design limitation of the predicate system
		/// within EldeRia Pro, it's not possible to check if a aggregate, for example SUM on a resultset, is larger than 1000 in a resultset.
		/// The way to workaround this is to use a subquery. However, if a CountRow() is used in the resultset, the resultset will only
		/// produce 1 TOTAL row per per group-by combination used in the resultset. So to check if the row-count of a resultset is larger than
		/// 1000 for example, the resultset should include a CountRow() in the resultset and truncate by using paging to 1 row, maxRow to 1 row
		/// and the resulting row's value should be checked if it's larger than 1000.
		/// </summary>
		public static IEntityFieldCore CountRow()
		{
			// Only the aggregate matters here; the field name is just a placeholder name and no
			// entity is bound.
			return new EntityField2("CF", null).SetAggregateFunction(AggregateFunction.CountRow);
		}


		/// <summary>
		/// Returns a field with a aggregateFunction of type CountBigRow set. Use this aggregate if you need a larger
		/// range of rows to be counted than CountRow supports.
		/// Due to a design limitation of the predicate system
		/// within EldeRia Pro, it's not possible to check if a aggregate, for example SUM on a resultset, is larger than 1000 in a resultset.
		/// The way to workaround this is to use a subquery. However, if a CountRow() is used in the resultset, the resultset will only
		/// produce 1 TOTAL row per per group-by combination used in the resultset. So to check if the row-count of a resultset is larger than
		/// 1000 for example, the resultset should include a CountRow() in the resultset and truncate by using paging to 1 row, maxRow to 1 row
		/// and the resulting row's value should be checked if it's larger than 1000.
		/// </summary>
		public static IEntityFieldCore CountBigRow()
		{
			return new EntityField2("CF", null).SetAggregateFunction(AggregateFunction.CountBigRow);
		}


		/// <summary>
		/// Returns a constant expression which contains the constant value as its result. 
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		/// <remarks>The value is subject to formatting into a proper SQL constant expression.</remarks>
		public static IExpression Constant(object value)
		{
			// The value fills the single placeholder and is formatted as an SQL constant when the
			// query is generated.
			return new DbFunctionCall("{0}", new object[] { value });
		}
		

		/// <summary>
		/// Creates a usable DbFunctionCall parameter value from the toConvert object. Converts enums to their underlying type and IPredicates to a PredicateWrapper
		/// </summary>
		/// <param name="toConvert">To convert.</param>
		/// <returns></returns>
		private static object CreateUsableDbFunctionCallParameterValue(object toConvert)
		{
			if(toConvert == null)
			{
				// Null passes through; Coalesce has already rejected null operands before calling
				// this.
				return toConvert;
			}
			if(toConvert.GetType().IsEnum)
			{
				// Enums go in as their underlying numeric type, so an enum with underlying int
				// goes in as an int.
				return Convert.ChangeType(toConvert, Enum.GetUnderlyingType(toConvert.GetType()));
			}
			else
			{
				IPredicate toConvertAsPred = toConvert as IPredicate;
				if(toConvertAsPred != null)
				{
					// A predicate is wrapped so that it can appear as a function parameter value.
					return new PredicateWrapper(toConvertAsPred);
				}
				else
				{
					return toConvert;
				}
			}
		}
	}
}
