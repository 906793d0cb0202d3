using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Dictionary used for the small per-entity lookups (related entity sync information, field errors).
	/// </summary>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TValue">The type of the value.</typeparam>
	[Serializable]
	public class FastDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public FastDictionary()
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="capacity">The initial capacity.</param>
		public FastDictionary(int capacity) : base(capacity)
		{
		}


		/// <summary>
		/// CTor, which copies the pairs of the dictionary specified.
		/// </summary>
		/// <param name="toCopy">The dictionary to copy.</param>
		public FastDictionary(IDictionary<TKey, TValue> toCopy) : base(toCopy)
		{
		}


		/// <summary>
		/// Deserialization CTor
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected FastDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
		#endregion
	}
}
