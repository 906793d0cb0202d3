using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Dictionary which takes in the pairs of another dictionary.
	/// </summary>
	/// <typeparam name="TKey">The key type.</typeparam>
	/// <typeparam name="TValue">The value type.</typeparam>
	public class MergeableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="capacity">The initial capacity.</param>
		public MergeableDictionary(int capacity) : base(capacity)
		{
		}


		/// <summary>
		/// Adds the pairs of the dictionary specified whose keys aren't in this dictionary yet.
		/// </summary>
		/// <param name="toMerge">The dictionary to merge. Can be null.</param>
		public void MergeDictionary(Dictionary<TKey, TValue> toMerge)
		{
			if(toMerge == null)
			{
				return;
			}
			foreach(KeyValuePair<TKey, TValue> pair in toMerge)
			{
				if(!ContainsKey(pair.Key))
				{
					Add(pair.Key, pair.Value);
				}
			}
		}
	}
}
