using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an entity object, as the query and field classes of this assembly use it.
	/// </summary>
	public interface IEntityCore
	{
		/// <summary>
		/// Gets all relations of the entity, one per navigator.
		/// </summary>
		/// <returns>the relations</returns>
		List<IEntityRelation> GetAllRelations();
		/// <summary>
		/// Gets the concurrency predicate to use for the action specified, or null if none.
		/// </summary>
		/// <param name="predicateTypeToCreate">The action the predicate is for.</param>
		/// <returns>the predicate, or null</returns>
		IPredicateExpression GetConcurrencyPredicate(ConcurrencyPredicateType predicateTypeToCreate);

		/// <summary>
		/// Gets the fields of the entity.
		/// </summary>
		IEntityFieldsCore Fields { get; }
		/// <summary>
		/// Gets the name of the entity, e.g. CustomersEntity.
		/// </summary>
		string EldeRiaProEntityName { get; }
	}
}
