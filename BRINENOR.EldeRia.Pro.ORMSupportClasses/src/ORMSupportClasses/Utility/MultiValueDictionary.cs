using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Dictionary which stores a set of values per key.
	/// </summary>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TValue">The type of the values.</typeparam>
	[Serializable]
	public class MultiValueDictionary<TKey, TValue> : Dictionary<TKey, HashSet<TValue>>
	{
		#region Class Methods
		/// <summary>
		/// Adds the value specified to the set of the key specified.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public void Add(TKey key, TValue value)
		{
			GetValues(key, true).Add(value);
		}


		/// <summary>
		/// Gets the set of values of the key specified.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="createIfNotFound">if set to <c>true</c> an empty set is created and stored for an unknown key.</param>
		/// <returns>the set, or null if the key is unknown and createIfNotFound is false</returns>
		public HashSet<TValue> GetValues(TKey key, bool createIfNotFound)
		{
			HashSet<TValue> toReturn;
			if(!this.TryGetValue(key, out toReturn) && createIfNotFound)
			{
				toReturn = new HashSet<TValue>();
				this[key] = toReturn;
			}
			return toReturn;
		}
		#endregion
	}
}
