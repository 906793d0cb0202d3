// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System.Collections.Generic;

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// Dictionary which stores a set of values per key.
	/// </summary>
	/// <typeparam name="TKey">The type of the keys.</typeparam>
	/// <typeparam name="TValue">The type of the values.</typeparam>
	public class MultiValueDictionary<TKey, TValue> : Dictionary<TKey, HashSet<TValue>>
	{
		/// <summary>
		/// Adds the value specified to the set of values of the key specified. The set is created if the key isn't present.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value to add.</param>
		public void Add(TKey key, TValue value)
		{
			HashSet<TValue> values;
			if(!this.TryGetValue(key, out values))
			{
				values = new HashSet<TValue>();
				this.Add(key, values);
			}
			values.Add(value);
		}


		/// <summary>
		/// Gets the set of values of the key specified.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>the set of values of the key, or null if the key isn't present</returns>
		public HashSet<TValue> GetValue(TKey key)
		{
			HashSet<TValue> values;
			return this.TryGetValue(key, out values) ? values : null;
		}


		/// <summary>
		/// Adds the values specified to the set of values of the key specified. The set is created if the key isn't present.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="values">The values to add.</param>
		public void AddRange(TKey key, IEnumerable<TValue> values)
		{
			var set = this.GetValues(key, true);
			foreach(var value in values)
			{
				set.Add(value);
			}
		}


		/// <summary>
		/// Gets the set of values of the key specified.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="createIfNotFound">If true, an empty set is added for the key when the key isn't present.</param>
		/// <returns>the set of values of the key, or null if the key isn't present and createIfNotFound is false</returns>
		public HashSet<TValue> GetValues(TKey key, bool createIfNotFound)
		{
			HashSet<TValue> values;
			if(!this.TryGetValue(key, out values) && createIfNotFound)
			{
				values = new HashSet<TValue>();
				this.Add(key, values);
			}
			return values;
		}
	}
}
