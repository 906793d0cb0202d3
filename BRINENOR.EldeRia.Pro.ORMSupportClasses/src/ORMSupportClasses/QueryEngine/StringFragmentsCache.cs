using System.Collections.Concurrent;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Thread safe cache of concatenated string fragments (e.g. full object names), keyed on the fragments they're made of.
	/// </summary>
	public class StringFragmentsCache
	{
		#region Class Member Declarations
		private readonly ConcurrentDictionary<LightweightStringFragmentCacheKey, string> _cache = new ConcurrentDictionary<LightweightStringFragmentCacheKey, string>();
		#endregion


		/// <summary>
		/// Gets the concatenated result stored for the key specified.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>the stored string, or null if the key isn't in the cache</returns>
		public string GetConcatenatedResult(LightweightStringFragmentCacheKey key)
		{
			string toReturn;
			this._cache.TryGetValue(key, out toReturn);
			return toReturn;
		}


		/// <summary>
		/// Stores the concatenated result for the key specified. An existing entry is overwritten.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="concatenatedResult">The concatenated result.</param>
		public void Add(LightweightStringFragmentCacheKey key, string concatenatedResult)
		{
			this._cache[key] = concatenatedResult;
		}
	}
}
