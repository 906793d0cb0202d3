using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Persistence helpers shared by the fetch paths.
	/// </summary>
	public static partial class PersistenceCore
	{
		/// <summary>
		/// Produces the lookups from the fields of a fetched row of an entity (or a hierarchy of entities) to the ordinals of their values in the row:
		/// per field index the ordinal, per containing entity the first ordinal of its fields, and per field alias the ordinals of the fields with it.
		/// </summary>
		/// <param name="hierarchyType">The kind of inheritance hierarchy of the entity.</param>
		/// <param name="excludedIncludedFields">The fields excluded from or included in the fetch; null for all fields.</param>
		/// <param name="fields">The fields of the row, in row order.</param>
		/// <param name="fieldAliasesToOrdinals">per field alias (name) the field index and ordinal of the fields with it.</param>
		/// <param name="fieldIndexToOrdinal">per field the field index and the ordinal of its value.</param>
		/// <param name="entityFieldStartIndexesPerEntity">per containing entity the ordinal of its first field.</param>
		/// <param name="hasExcludedFields">set to true if fields are excluded, so rows are shorter than the fields.</param>
		public static void ProduceFieldInfoToOrdinalsLookups(InheritanceHierarchyType hierarchyType, ExcludeIncludeFieldsList excludedIncludedFields, IEntityFieldsCore fields,
															 out Dictionary<string, List<ValuePair<int, int>>> fieldAliasesToOrdinals, out List<ValuePair<int, int>> fieldIndexToOrdinal,
															 out Dictionary<string, int> entityFieldStartIndexesPerEntity, out bool hasExcludedFields)
		{
			fieldAliasesToOrdinals = new Dictionary<string, List<ValuePair<int, int>>>();
			fieldIndexToOrdinal = new List<ValuePair<int, int>>();
			entityFieldStartIndexesPerEntity = new Dictionary<string, int>();
			hasExcludedFields = (excludedIncludedFields != null) && (excludedIncludedFields.Count > 0);
			for(int i = 0; i < fields.Count; i++)
			{
				var field = fields[i];
				var pair = new ValuePair<int, int>(i, i);
				fieldIndexToOrdinal.Add(pair);
				string alias = string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias;
				List<ValuePair<int, int>> ordinals;
				if(!fieldAliasesToOrdinals.TryGetValue(alias, out ordinals))
				{
					ordinals = new List<ValuePair<int, int>>();
					fieldAliasesToOrdinals.Add(alias, ordinals);
				}
				ordinals.Add(pair);
				if(!entityFieldStartIndexesPerEntity.ContainsKey(field.ContainingObjectName))
				{
					entityFieldStartIndexesPerEntity.Add(field.ContainingObjectName, i);
				}
			}
		}
	}
}
