using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which offers extension methods for the 'lesser equal' comparison operator producing IPredicate instances
	/// </summary>
	public static class LesserEqualOpPredicateProducers
	{
		#region IExpression extensions

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate LesserEqual(this IExpression expression, object toCompareWith)
		{
			// Only the left side is checked; toCompareWith may be null and is passed on as a plain
			// value to the value-compare predicate.
			ArgumentVerifier.CantBeNull(expression, "expression");
			// The expression is wrapped in an expression field so the field-based predicate
			// factory can take it as its left operand.
			return PredicateFactoryMethods.CreateFieldCompareValuePredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.LessEqual, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate LesserEqual(this IExpression expression, IExpression toCompareWith)
		{
			// Both sides are required here, because a null expression cannot be wrapped or
			// compared the way a null value can.
			ArgumentVerifier.CantBeNull(expression, "expression");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			// The right side stays an expression, so the expression-compare factory is used rather
			// than the value-compare one.
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.LessEqual, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate LesserEqual(this IExpression expression, IEntityFieldCore toCompareWith)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			// The right-hand field is wrapped in a new Expression because the expression-compare
			// factory takes only an IExpression on its right side.
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.LessEqual, new Expression(toCompareWith));
		}
		#endregion

		#region IEntityFieldCore extensions
		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the expression specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The expression to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified expression using operator provided.</returns>
		public static IPredicate LesserEqual(this IEntityFieldCore field, IExpression toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.LessEqual, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the field specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The field to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified field using operator provided.</returns>
		public static IPredicate LesserEqual(this IEntityFieldCore field, IEntityFieldCore toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			// Wrapping the second field in an Expression lets two columns be compared through the
			// same expression-compare factory.
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.LessEqual, new Expression(toCompareWith));
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the value specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified value using operator provided.</returns>
		public static IPredicate LesserEqual(this IEntityFieldCore field, object toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			// A null toCompareWith is handed on unchanged; unlike NotEqual, no null test is built
			// here, so the factory decides how null is handled.
			return PredicateFactoryMethods.CreateFieldCompareValuePredicate(field, ComparisonOperator.LessEqual, toCompareWith);
		}
		#endregion
	}
}
