using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a predicate expression: a list of predicates combined with AND / OR operators.
	/// </summary>
	public interface IPredicateExpression : IPredicate, IEnumerable<IPredicateExpressionElement>
	{
		/// <summary>
		/// Adds the predicate specified with an AND operator (no operator if it's the first).
		/// </summary>
		/// <param name="predicateToAdd">The predicate to add.</param>
		/// <returns>this expression</returns>
		IPredicateExpression Add(IPredicate predicateToAdd);
		/// <summary>
		/// Adds the predicate specified with an AND operator (no operator if it's the first).
		/// </summary>
		/// <param name="predicateToAdd">The predicate to add.</param>
		/// <returns>this expression</returns>
		IPredicateExpression AddWithAnd(IPredicate predicateToAdd);
		/// <summary>
		/// Adds the predicate specified with an OR operator (no operator if it's the first).
		/// </summary>
		/// <param name="predicateToAdd">The predicate to add.</param>
		/// <returns>this expression</returns>
		IPredicateExpression AddWithOr(IPredicate predicateToAdd);
		/// <summary>
		/// Removes all elements.
		/// </summary>
		void Clear();

		/// <summary>
		/// Gets the number of elements (predicates and operators).
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Gets the element at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		IPredicateExpressionElement this[int index] { get; }
	}
}
