using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// The membership test of an entity query's rows against a set of entities.
	/// </summary>
	public partial class Functions
	{
		/// <summary>
		/// Creates the filter which keeps the rows of the query specified which are one of the entities specified: per entity the primary key fields
		/// of the query equal to the entity's primary key values, the entities ORed: (pk1 = @p1 AND pk2 = @p2) OR (pk1 = @p3 AND pk2 = @p4).
		/// </summary>
		/// <typeparam name="TEntity">The type of the entities.</typeparam>
		/// <param name="query">The query the filter is for; its fields (with its alias) are compared.</param>
		/// <param name="entities">The entities.</param>
		/// <returns>the predicate; empty if there are no entities</returns>
		public static IPredicate In<TEntity>(EntityQuery<TEntity> query, IEnumerable<TEntity> entities)
			where TEntity : IEntityCore
		{
			ArgumentVerifier.CantBeNull(query, "query");
			ArgumentVerifier.CantBeNull(entities, "entities");
			var pkFields = query.GetSelectedFields().Where(f => f.IsPrimaryKey).ToList();
			if(pkFields.Count == 0)
			{
				throw new ORMQueryConstructionException(string.Format("The entity '{0}' has no primary key fields to compare.", typeof(TEntity).Name));
			}
			var toReturn = new PredicateExpression();
			foreach(TEntity entity in entities)
			{
				var entityFilter = new PredicateExpression();
				foreach(IEntityFieldCore pkField in pkFields)
				{
					entityFilter.AddWithAnd(EqualOpPredicateProducers.Equal(pkField, entity.Fields.GetCurrentValue(pkField.FieldIndex)));
				}
				toReturn.AddWithOr(entityFilter);
			}
			return toReturn;
		}
	}
}
