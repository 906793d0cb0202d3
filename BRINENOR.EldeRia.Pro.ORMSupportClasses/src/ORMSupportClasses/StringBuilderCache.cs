using System.Text;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Per thread cache of one StringBuilder, so a key built over and over doesn't allocate a new builder each time.
	/// </summary>
	internal static class StringBuilderCache
	{
		#region Class Member Declarations
		private const int MaxCachedCapacity = 4096;
		[System.ThreadStatic]
		private static StringBuilder _cachedInstance;
		#endregion

		#region Class Method Declarations
		/// <summary>
		/// Gets an empty StringBuilder with at least the capacity specified: the cached one of this thread if it's there and big enough.
		/// </summary>
		/// <param name="capacity">The capacity needed.</param>
		/// <returns>the builder, to hand back through GetStringAndRelease</returns>
		internal static StringBuilder Acquire(int capacity)
		{
			StringBuilder toReturn = _cachedInstance;
			if((toReturn != null) && (capacity <= toReturn.Capacity))
			{
				_cachedInstance = null;
				toReturn.Clear();
				return toReturn;
			}
			return new StringBuilder(capacity);
		}


		/// <summary>
		/// Gets the text of the builder specified and keeps the builder as this thread's cached one, if it's not too big.
		/// </summary>
		/// <param name="toRelease">The builder obtained through Acquire.</param>
		/// <returns>the text of the builder</returns>
		internal static string GetStringAndRelease(StringBuilder toRelease)
		{
			string toReturn = toRelease.ToString();
			if(toRelease.Capacity <= MaxCachedCapacity)
			{
				_cachedInstance = toRelease;
			}
			return toReturn;
		}
		#endregion
	}
}
