// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;
using System.Collections.Generic;

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// CommandifiedList whose elements can be found by a key produced from each element. The key is read from the elements at lookup time, so
	/// a lookup follows changes of the keys of the elements.
	/// </summary>
	/// <typeparam name="T">The type of the elements.</typeparam>
	/// <typeparam name="TKeyValue">The type of the keys.</typeparam>
	public class KeyedCommandifiedList<T, TKeyValue> : CommandifiedList<T>
	{
		#region Class Member Declarations
		private readonly Func<T, TKeyValue> _keyValueProducerFunc;
		private readonly string _keyPropertyName;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="KeyedCommandifiedList{T, TKeyValue}"/> class.
		/// </summary>
		/// <param name="keyValueProducerFunc">The func which produces the key of an element.</param>
		/// <param name="keyPropertyName">The name of the property of the elements which holds the key.</param>
		public KeyedCommandifiedList(Func<T, TKeyValue> keyValueProducerFunc, string keyPropertyName)
		{
			if(keyValueProducerFunc == null)
			{
				throw new ArgumentNullException(nameof(keyValueProducerFunc));
			}
			this._keyValueProducerFunc = keyValueProducerFunc;
			this._keyPropertyName = keyPropertyName;
		}


		/// <summary>
		/// Finds the first element whose key is equal to the key specified.
		/// </summary>
		/// <param name="key">The key to look for.</param>
		/// <returns>the first element with that key, or the default of T if there is none</returns>
		public T FindFirstByKey(TKeyValue key)
		{
			var comparer = EqualityComparer<TKeyValue>.Default;
			foreach(var element in this)
			{
				if(comparer.Equals(this._keyValueProducerFunc(element), key))
				{
					return element;
				}
			}
			return default(T);
		}
	}
}
