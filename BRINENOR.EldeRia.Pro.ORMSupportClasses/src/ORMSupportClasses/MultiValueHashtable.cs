using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Extended hashtable for adapter ORMPersistenceAdapterBase. It is a Hashtable but instead of 'object' as value type, it uses UniqueValuelist of type TValue, which it
	/// accepts for adds. This takes away the need to look every time for UniqueValueList instances and to create such an instance when it's not there yet.
	/// </summary>
	[Serializable]
	public class MultiValueHashtable<TKey, TValue> : Dictionary<TKey, UniqueValueList<TValue>>
	{
		/// <summary>CTor</summary>
		public MultiValueHashtable(int capacity) : base(capacity)
		{
		}


		/// <summary>CTor</summary>
		public MultiValueHashtable()
		{	
		}


		/// <summary>CTor for deserialization.</summary>
		protected MultiValueHashtable(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}


		/// <summary>Adds a single value to the list of values for the key specified</summary>
		/// <param name="key">Key for the list.</param>
		/// <param name="value">Value to add</param>
		public void Add(TKey key, TValue value)
		{
			UniqueValueList<TValue> currentList = GetValuesForKeyAndCreateIfNotThere(key);
			currentList.Add(value );
		}


		/// <summary>Adds a list of values to the list of values for the key specified</summary>
		/// <param name="key">Key for the list.</param>
		/// <param name="values">Values to add</param>
		public void Add(TKey key, ICollection<TValue> values)
		{
			// The list is created even when values is empty, so the key then exists with an empty
			// list.
			UniqueValueList<TValue> currentList = GetValuesForKeyAndCreateIfNotThere(key);
			currentList.AddRange(values );
		}
		

		/// <summary> Returns true if a value is contained with the given key, otherwise false</summary>
		/// <param name="key">the key used</param>
		/// <param name="value">The value.</param>
		/// <returns>True if the value was in the _collection for the given key,
		/// otherwise false.</returns>
		public virtual bool Contains(TKey key, TValue value)
		{
			// This goes through this class's indexer, which yields null for a missing key, hence
			// the check below.
			UniqueValueList<TValue> valuesForKey = this[key];
			
			if(valuesForKey==null)
			{
				return false;
			}
			return valuesForKey.Contains(value);
		}


		/// <summary>Indexed property accessor.</summary>
		public UniqueValueList<TValue> this[TKey key]
		{
			get 
			{ 
				UniqueValueList<TValue> toReturn;
				// For a missing key toReturn stays null, so reading an unknown key returns null
				// rather than throwing as the base indexer does.
				base.TryGetValue(key, out toReturn);
				return toReturn;
			}
			set
			{
				// Assigning merges the given values into the key's list instead of replacing it,
				// and creates the list when the key is missing.
				Add(key, (ICollection<TValue>)value);
			}
		}


        private UniqueValueList<TValue> GetValuesForKeyAndCreateIfNotThere(TKey key)
        {
            UniqueValueList<TValue> currentList;

            // The new list is stored before it is returned, so callers add into the stored
            // instance.
            if (!base.TryGetValue(key, out currentList))
            {
                currentList = new UniqueValueList<TValue>();
                base.Add(key, currentList);
            }
            return currentList;
        }
    }
}
