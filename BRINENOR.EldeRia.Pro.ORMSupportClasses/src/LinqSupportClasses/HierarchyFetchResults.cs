using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// The rows of one level of a query with nested queries and the objects made of them; merging a child level into its parent level puts, in
	/// each parent row, the children which belong to it.
	/// </summary>
	public class HierarchyFetchResults
	{
		#region Class Member Declarations
		private Dictionary<object[], string> _rowHashes;
		#endregion

		/// <summary>Gets / sets the rows as fetched.</summary>
		public List<object[]> RawRowData { get; set; }
		/// <summary>Gets / sets the objects made of the rows, in the order of the rows.</summary>
		public IList MaterializedObjects { get; set; }

		/// <summary>Merges the objects of this level into the rows of the parent level specified: the children of a parent row, by the correlation
		/// values of the nested query specified, are stored in a list at the index of the nested query in the parent row.</summary>
		/// <param name="parent">The parent level.</param>
		/// <param name="nestedQuery">The nested query this level is the result of.</param>
		public void MergeChildrenWithParents(HierarchyFetchResults parent, NestedQuerySpecification nestedQuery)
		{
			var childIndices = nestedQuery.GetFieldIndicesForCompleteCorrelationFilter(false);
			var parentIndices = nestedQuery.GetFieldIndicesForCompleteCorrelationFilter(true);
			var childrenPerKey = new Dictionary<string, List<object>>();
			for(int i = 0; i < this.RawRowData.Count; i++)
			{
				string key = CreateKey(this.RawRowData[i], childIndices);
				List<object> children;
				if(!childrenPerKey.TryGetValue(key, out children))
				{
					children = new List<object>();
					childrenPerKey.Add(key, children);
				}
				children.Add(this.MaterializedObjects[i]);
			}
			Type elementType = nestedQuery.NestedQuery.ElementType;
			foreach(var parentRow in parent.RawRowData)
			{
				string key = parent.GetRowHash(parentRow, parentIndices);
				var container = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
				List<object> children;
				if(childrenPerKey.TryGetValue(key, out children))
				{
					foreach(var child in children)
					{
						container.Add(child);
					}
				}
				parentRow[nestedQuery.IndexInResultRow] = container;
			}
		}

		/// <summary>Calculates the hash of each row over the values at the indices specified.</summary>
		/// <param name="indices">The indices.</param>
		internal void CalculateRowHashes(List<int> indices)
		{
			_rowHashes = new Dictionary<object[], string>();
			foreach(var row in this.RawRowData)
			{
				_rowHashes[row] = CreateKey(row, indices);
			}
		}

		/// <summary>Gets the hash of the row specified over the values at the indices specified.</summary>
		private string GetRowHash(object[] row, List<int> indices)
		{
			string toReturn;
			if((_rowHashes != null) && _rowHashes.TryGetValue(row, out toReturn))
			{
				return toReturn;
			}
			return CreateKey(row, indices);
		}

		/// <summary>Creates the key of a row over the values at the indices specified.</summary>
		private static string CreateKey(object[] row, List<int> indices)
		{
			return string.Join("|", indices.Select(i => (row[i] == null || row[i] == DBNull.Value) ? "<null>" : Convert.ToString(row[i], System.Globalization.CultureInfo.InvariantCulture)));
		}
	}
}
