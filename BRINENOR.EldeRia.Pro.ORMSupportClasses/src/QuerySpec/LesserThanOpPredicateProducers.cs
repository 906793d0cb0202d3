using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which offers extension methods for the 'lesser than' comparison operator producing IPredicate instances
	/// </summary>
	public static class LesserThanOpPredicateProducers
	{
		#region IExpression extensions

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate LesserThan(this IExpression expression, object toCompareWith)
		{
			// toCompareWith is not checked, so a null value reaches the value-compare factory as
			// is.
			ArgumentVerifier.CantBeNull(expression, "expression");
			// The expression becomes an expression field so it can serve as the left operand of a
			// field predicate.
			return PredicateFactoryMethods.CreateFieldCompareValuePredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.LesserThan, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate LesserThan(this IExpression expression, IExpression toCompareWith)
		{
			// Both operands must be non-null, since each is used as an expression in the
			// predicate.
			ArgumentVerifier.CantBeNull(expression, "expression");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.LesserThan, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate LesserThan(this IExpression expression, IEntityFieldCore toCompareWith)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			// The right-hand field is wrapped in an Expression to fit the expression-compare
			// factory signature.
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.LesserThan, new Expression(toCompareWith));
		}

		#endregion

		#region IEntityFieldCore extensions
		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the expression specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The expression to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified expression using operator provided.</returns>
		public static IPredicate LesserThan(this IEntityFieldCore field, IExpression toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.LesserThan, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the field specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The field to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified field using operator provided.</returns>
		public static IPredicate LesserThan(this IEntityFieldCore field, IEntityFieldCore toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			// Field-to-field comparison goes through an Expression wrapper around the right-hand
			// field, so both sides are columns.
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.LesserThan, new Expression(toCompareWith));
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the value specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified value using operator provided.</returns>
		public static IPredicate LesserThan(this IEntityFieldCore field, object toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			// Only the field is checked; a null value is passed through without the is-not-null
			// rewrite that NotEqual applies.
			return PredicateFactoryMethods.CreateFieldCompareValuePredicate(field, ComparisonOperator.LesserThan, toCompareWith);
		}
		#endregion
	}
}
