using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a collection of relations, which forms the FROM clause of a query. The collection renders its SQL through the
	/// DatabaseSpecificCreator set; the values in custom filters and derived tables become parameters, available in CustomFilterParameters
	/// after ToQueryText.
	/// </summary>
	public interface IRelationCollection : IEnumerable
	{
		/// <summary>
		/// Adds the relation specified.
		/// </summary>
		/// <param name="relationToAdd">The relation to add.</param>
		/// <returns>the index of the relation</returns>
		int Add(IRelation relationToAdd);
		/// <summary>
		/// Adds the relation specified with the alias specified for its end entity.
		/// </summary>
		/// <param name="relationToAdd">The relation to add.</param>
		/// <param name="aliasEndEntity">The alias of the end entity.</param>
		/// <returns>the index of the relation</returns>
		int Add(IEntityRelation relationToAdd, string aliasEndEntity);
		/// <summary>
		/// Adds the relation specified with the aliases and join hint specified.
		/// </summary>
		/// <param name="relationToAdd">The relation to add.</param>
		/// <param name="aliasStartEntity">The alias of the start entity.</param>
		/// <param name="aliasEndEntity">The alias of the end entity.</param>
		/// <param name="hint">The kind of join.</param>
		/// <returns>the index of the relation</returns>
		int Add(IEntityRelation relationToAdd, string aliasStartEntity, string aliasEndEntity, JoinHint hint);
		/// <summary>
		/// Adds the relations of the collection specified.
		/// </summary>
		/// <param name="relationsToAdd">The relations to add.</param>
		void AddRange(ICollection relationsToAdd);

		/// <summary>
		/// Inserts the relation specified at the index specified.
		/// </summary>
		/// <param name="relationToInsert">The relation to insert.</param>
		/// <param name="index">The index.</param>
		void Insert(IRelation relationToInsert, int index);
		/// <summary>
		/// Removes all relations.
		/// </summary>
		void Clear();
		/// <summary>
		/// Removes the relation specified.
		/// </summary>
		/// <param name="relationToRemove">The relation to remove.</param>
		void Remove(IRelation relationToRemove);
		/// <summary>
		/// Creates the SQL of the FROM clause formed by the relations (without the FROM keyword), using the DatabaseSpecificCreator set.
		/// CustomFilterParameters is filled with the parameters created.
		/// </summary>
		/// <returns>the SQL text</returns>
		string ToQueryText();

		/// <summary>
		/// Gets the number of relations.
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Gets the relation at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		IRelation this[int index] { get; }
		/// <summary>
		/// Gets or sets a value indicating whether weak relations (relations with an optional side) are joined with outer joins when the
		/// relation has no join hint.
		/// </summary>
		bool ObeyWeakRelations { get; set; }
		/// <summary>
		/// Gets or sets the alias of the element whose fields are in the select list.
		/// </summary>
		string SelectListAlias { get; set; }
		/// <summary>
		/// Gets or sets the database specific creator to render the SQL with.
		/// </summary>
		IDbSpecificCreator DatabaseSpecificCreator { get; set; }
		/// <summary>
		/// Gets the parameters created by the last ToQueryText call.
		/// </summary>
		List<DbParameter> CustomFilterParameters { get; }
	}
}
