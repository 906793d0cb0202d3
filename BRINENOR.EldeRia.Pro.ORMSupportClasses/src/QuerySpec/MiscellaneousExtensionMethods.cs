using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Contains misc extension methods.
	/// </summary>
	internal static class MiscellaneousExtensionMethods
	{
		/// <summary>
		/// Gets the scalar value in the list, as contained in the rowset. If the value is in fact NULL, the result will be the default value for TValue.
		/// </summary>
		/// <typeparam name="TValue">The type of the t value.</typeparam>
		/// <param name="source">The source.</param>
		/// <returns>the value if present as transformed to the value of the parameter type, otherwise null.</returns>
		internal static TValue ToScalarValue<TValue>(this List<object[]> source)
		{
			object toReturn = null;
			if(source == null)
			{
				return (TValue)toReturn;
			}
			if(source.Count > 0)
			{
				// Only the first column of the first row is read; any other rows and columns are
				// ignored, and an empty list or empty row leaves the result null.
				if((source[0] != null) && (source[0].Length > 0))
				{
					toReturn = source[0][0];
				}
			}
			if(toReturn == null)
			{
				// A null cell returns null for reference and nullable types; for a non-nullable
				// value type TValue it returns the default value.
				return default(TValue);
			}
			// convert to the right FieldType. This is important as the conversion won't be done automatically. Pick the
			// underlying type if the type passed in is a nullable type.
			var convertType = typeof(TValue);
			if(GeneralUtils.IsNullableType(convertType))
			{
				// Convert.ChangeType rejects Nullable<T>, so convert to the underlying type;
				// boxing that result still casts to TValue.
				convertType = FieldUtilities.DetermineRealType(convertType, true);
			}
		
			// Convert.ChangeType returns a boxed value of convertType, so the unboxing cast to
			// TValue succeeds; e.g. a long 5 read for TValue int is converted to an int 5 first.
			// It throws if the value doesn't implement IConvertible or can't be converted.
			return (TValue)(Convert.ChangeType(toReturn, convertType));
		}
		
		/// <summary>
		/// Determines whether the passed in type is EnumerableType
		/// </summary>
		/// <param name="t">The type to check</param>
		/// <returns>true if enumerable, false otherwise</returns>
		internal static bool IsEnumerableType(this Type t)
		{
			if(t == null)
			{
				return false;
			}
			// String implements IEnumerable but is excluded, so it counts as a single value here.
			return (typeof(string) != t) && (typeof(System.Collections.IEnumerable).IsAssignableFrom(t));
		}

		/// <summary>
		/// Determines whether the passed in IRelationCollection has count zero or is NULL
		/// </summary>
		/// <param name="toCheck">The collection to check.</param>
		/// <returns>true if the collection is null or has count zero</returns>
		internal static bool IsEmpty(this IRelationCollection toCheck)
		{
			return (toCheck == null || toCheck.Count <= 0);
		}

		/// <summary>
		/// Contains nifty extension method to get a value from a dictionary
		/// </summary>
		/// <typeparam name="TKey">The type of the T key.</typeparam>
		/// <typeparam name="TValue">The type of the T value.</typeparam>
		/// <param name="dictionary">The dictionary.</param>
		/// <param name="key">The key.</param>
		/// <returns>value if key is found, null otherwise</returns>
		internal static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) where TValue : class
		{
			ArgumentVerifier.CantBeNull(dictionary, "dictionary");
			ArgumentVerifier.CantBeNull(key, "key");
			TValue toReturn;
			// A missing key gives null instead of throwing, which is why TValue is restricted to
			// reference types.
			if(!dictionary.TryGetValue(key, out toReturn))
			{
				toReturn = null;
			}
			return toReturn;

		}
	}
}
