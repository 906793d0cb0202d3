// Replacement of the maker's separate extension-method library (BCLExtensions), written from its callers in this code base.
using System;
using System.Collections.Generic;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.Tools.BCLExtensions.CollectionsRelated
{
	/// <summary>
	/// Extension methods for collections and dictionaries.
	/// </summary>
	public static class CollectionExtensionMethods
	{
		/// <summary>
		/// Adds the elements specified to the collection specified.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="destination">The collection to add to.</param>
		/// <param name="toAdd">The elements to add. Can be null.</param>
		public static void AddRange<T>(this ICollection<T> destination, IEnumerable<T> toAdd)
		{
			if(toAdd == null)
			{
				return;
			}
			foreach(var element in toAdd)
			{
				destination.Add(element);
			}
		}


		/// <summary>
		/// Adds the values specified to the dictionary specified, each under the key the func specified produces for it. A key already present
		/// makes Add throw.
		/// </summary>
		/// <typeparam name="TKey">The type of the keys.</typeparam>
		/// <typeparam name="TValue">The type of the values.</typeparam>
		/// <param name="destination">The dictionary to add to.</param>
		/// <param name="keyProducerFunc">The func which produces the key of a value.</param>
		/// <param name="toAdd">The values to add. Can be null.</param>
		public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> destination, Func<TValue, TKey> keyProducerFunc, IEnumerable<TValue> toAdd)
		{
			if(toAdd == null)
			{
				return;
			}
			foreach(var value in toAdd)
			{
				destination.Add(keyProducerFunc(value), value);
			}
		}


		/// <summary>
		/// Gets the value stored under the key specified.
		/// </summary>
		/// <typeparam name="TKey">The type of the keys.</typeparam>
		/// <typeparam name="TValue">The type of the values.</typeparam>
		/// <param name="source">The dictionary to read.</param>
		/// <param name="key">The key. Can be null.</param>
		/// <returns>the value under the key, or the default of TValue if the key is null or not present</returns>
		public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key)
		{
			TValue toReturn;
			if((key == null) || !source.TryGetValue(key, out toReturn))
			{
				return default(TValue);
			}
			return toReturn;
		}


		/// <summary>
		/// Determines whether the two sequences specified contain the same distinct elements, in any order.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="first">The first sequence.</param>
		/// <param name="second">The second sequence.</param>
		/// <returns>true if both sequences contain the same elements, false otherwise</returns>
		public static bool SetEqual<T>(this IEnumerable<T> first, IEnumerable<T> second)
		{
			if((first == null) || (second == null))
			{
				return (first == null) && (second == null);
			}
			return new HashSet<T>(first).SetEquals(second);
		}


		/// <summary>
		/// Splits the pairs specified: each Value1 is added to value1s and each Value2 to value2s, so both lists are index-aligned. The values are
		/// cast to the element types of the lists.
		/// </summary>
		/// <typeparam name="TValue1">The type of Value1 of the pairs.</typeparam>
		/// <typeparam name="TValue2">The type of Value2 of the pairs.</typeparam>
		/// <typeparam name="TDestination1">The type of the elements of value1s.</typeparam>
		/// <typeparam name="TDestination2">The type of the elements of value2s.</typeparam>
		/// <param name="pairs">The pairs to split.</param>
		/// <param name="value1s">The list to add each Value1 to.</param>
		/// <param name="value2s">The list to add each Value2 to.</param>
		public static void SplitPairs<TValue1, TValue2, TDestination1, TDestination2>(this IEnumerable<Pair<TValue1, TValue2>> pairs, IList<TDestination1> value1s,
																					   IList<TDestination2> value2s)
		{
			foreach(var pair in pairs)
			{
				value1s.Add((TDestination1)(object)pair.Value1);
				value2s.Add((TDestination2)(object)pair.Value2);
			}
		}


		/// <summary>
		/// Determines whether all bits of the flag specified are set in the value specified.
		/// </summary>
		/// <param name="value">The value to test.</param>
		/// <param name="flag">The enum value with the bits to test.</param>
		/// <returns>true if all bits of flag are set in value, false otherwise</returns>
		public static bool HasFlag(this int value, Enum flag)
		{
			var flagValue = Convert.ToInt64(flag);
			return ((long)value & flagValue) == flagValue;
		}


		/// <summary>
		/// Runs the action specified on each element of the sequence specified.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="source">The sequence.</param>
		/// <param name="action">The action to run on each element.</param>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach(var element in source)
			{
				action(element);
			}
		}
	}
}
