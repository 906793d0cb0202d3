using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which offers extension methods for the 'not equal' comparison operator producing IPredicate instances
	/// </summary>
	public static class NotEqualOpPredicateProducers
	{
		#region IExpression extensions

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate NotEqual(this IExpression expression, object toCompareWith)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			// Unlike the other IExpression overloads, the left side is built as an EntityField2
			// named "ExF" holding the expression, instead of through
			// BlockFactory.CreateExpressionField.
			return PredicateFactoryMethods.CreateFieldCompareValuePredicate(new EntityField2("ExF", expression), ComparisonOperator.NotEqual, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate NotEqual(this IExpression expression, IExpression toCompareWith)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			// Both operands are non-null expressions, so the expression-compare factory is used.
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.NotEqual, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate NotEqual(this IExpression expression, IEntityFieldCore toCompareWith)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			// The right-hand field is wrapped in an Expression because the expression-compare
			// factory expects an IExpression.
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.NotEqual, new Expression(toCompareWith));
		}
		#endregion

		#region IEntityFieldCore extensions
		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the expression specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The expression to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified expression using operator provided.</returns>
		public static IPredicate NotEqual(this IEntityFieldCore field, IExpression toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.NotEqual, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the field specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The field to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified field using operator provided.</returns>
		public static IPredicate NotEqual(this IEntityFieldCore field, IEntityFieldCore toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.NotEqual, new Expression(toCompareWith));
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the value specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column. Can be null.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified value using operator provided.</returns>
		public static IPredicate NotEqual(this IEntityFieldCore field, object toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			// Both a C# null and DBNull.Value count as null, so either gives a null test rather
			// than a value comparison.
			if(toCompareWith == null || toCompareWith == System.DBNull.Value)
			{
				// A field-compare-null predicate is created first and then negated, which gives an
				// "is not null" test instead of a not-equal against null.
				IPredicate toReturn = PredicateFactoryMethods.CreateFieldCompareNullPredicate(field);
				// Negate must be set before the predicate is returned; without it the result would
				// match only null rows, the opposite of not-equal.
				toReturn.Negate = true;
				return toReturn;
			}
			
			// A non-null value gives an ordinary not-equal comparison.
			return PredicateFactoryMethods.CreateFieldCompareValuePredicate(field, ComparisonOperator.NotEqual, toCompareWith);
		}
		#endregion
	}
}
