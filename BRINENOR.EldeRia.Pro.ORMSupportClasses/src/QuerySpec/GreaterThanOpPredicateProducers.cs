using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which offers extension methods for the 'greater than' comparison operator producing IPredicate instances
	/// </summary>
	public static class GreaterThanOpPredicateProducers
	{
		#region IExpression extensions

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate GreaterThan(this IExpression expression, object toCompareWith)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			return PredicateFactoryMethods.CreateFieldCompareValuePredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.GreaterThan, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate GreaterThan(this IExpression expression, IExpression toCompareWith)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.GreaterThan, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the value specified.</summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this expression with the specified value using operator provided.</returns>
		public static IPredicate GreaterThan(this IExpression expression, IEntityFieldCore toCompareWith)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(BlockFactory.CreateExpressionField(expression), ComparisonOperator.GreaterThan, new Expression(toCompareWith));
		}

		#endregion

		#region IEntityFieldCore extensions
		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the expression specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The expression to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified expression using operator provided.</returns>
		public static IPredicate GreaterThan(this IEntityFieldCore field, IExpression toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.GreaterThan, toCompareWith);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the field specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The field to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified field using operator provided.</returns>
		public static IPredicate GreaterThan(this IEntityFieldCore field, IEntityFieldCore toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(toCompareWith, "toCompareWith");
			return PredicateFactoryMethods.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.GreaterThan, new Expression(toCompareWith));
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the value specified.</summary>
		/// <param name="field">The left hand side of the predicate.</param>
		/// <param name="toCompareWith">The value to compare with the column.</param>
		/// <returns>Created IPredicate instance which encapsules the comparison of this field with the specified value using operator provided.</returns>
		public static IPredicate GreaterThan(this IEntityFieldCore field, object toCompareWith)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			return PredicateFactoryMethods.CreateFieldCompareValuePredicate(field, ComparisonOperator.GreaterThan, toCompareWith);
		}
		#endregion
	}
}
