using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Extension methods for dictionaries.
	/// </summary>
	public static class DictionaryExtensionMethods
	{
		/// <summary>
		/// Gets the value stored under the key specified, or null if the key isn't present (or is null).
		/// </summary>
		/// <typeparam name="TKey">The type of the key.</typeparam>
		/// <typeparam name="TValue">The type of the value.</typeparam>
		/// <param name="source">The dictionary.</param>
		/// <param name="key">The key.</param>
		/// <returns>the value, or null</returns>
		public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key)
			where TValue : class
		{
			TValue toReturn;
			if((source == null) || (key == null) || !source.TryGetValue(key, out toReturn))
			{
				return null;
			}
			return toReturn;
		}
	}
}
