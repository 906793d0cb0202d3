namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Utility class for core.
	/// </summary>
	internal sealed class GeneralUtils
	{
		// only statics
		private GeneralUtils() { }


		/// <summary>
		/// Function InfoGetString: Retrieves a string from serialization info, or returns the empty string if value isn't present.
		/// </summary>
		/// <param name="info">Serialization info class</param>
		/// <param name="fieldName">String with the field which is the key to look up by</param>
		/// <returns>String data or the empty string if not present.</returns>
		public static string InfoGetString(SerializationInfo info, string fieldName)
		{
			// A missing key gives an empty string instead of throwing. A key that is present but
			// holds null still returns null from GetString.
			string toReturn = "";
			try
			{
				toReturn = info.GetString(fieldName);
			}
			catch(SerializationException)
			{
			}
			return toReturn;
		}


		/// <summary>
		/// Function InfoGetBoolean: Retrieves a bool from serialization info, or returns the false value if value isn't present.
		/// </summary>
		/// <param name="info">Serialization info class to use</param>
		/// <param name="fieldName">String with the field which is the key to look up by</param>
		/// <returns>Bool data or the false value if not present.</returns>
		public static bool InfoGetBoolean(SerializationInfo info, string fieldName)
		{
			bool toReturn = false;
			try
			{
				// A missing key reads as false, the same as an explicit false; callers cannot tell
				// the two apart.
				toReturn = info.GetBoolean(fieldName);
			}
			catch(SerializationException)
			{
			}
			return toReturn;
		}


		/// <summary>
		/// Function InfoGetInt32: Retrieves an int from serialization info, or returns 0 if value isn't present.
		/// </summary>
		/// <param name="info">Serialization info class to use</param>
		/// <param name="fieldName">String with the field which is the key to look up by</param>
		/// <returns>int data or 0 if not present.</returns>
		public static int InfoGetInt32(SerializationInfo info, string fieldName)
		{
			int toReturn = 0;
			try
			{
				// A missing key reads as 0, the same as a stored zero. Old data without a count
				// therefore loads as empty.
				toReturn = info.GetInt32(fieldName);
			}
			catch(SerializationException)
			{
			}
			return toReturn;
		}


		/// <summary>
		/// Function InfoGetValue: Retrieves an object from serialization info, or returns null if value isn't present.
		/// </summary>
		/// <param name="info">Serialization info class to use</param>
		/// <param name="fieldName">String with the field which is the key to look up by</param>
		/// <param name="typeOfValue">type of the object which is to be deserialized.</param>
		/// <returns>object or null if not present</returns>
		public static object InfoGetValue(SerializationInfo info, string fieldName, Type typeOfValue)
		{
			object toReturn = null;
			try
			{
				// Only SerializationException is caught, and it becomes null. Other exceptions,
				// such as a failed conversion, still reach the caller.
				toReturn = info.GetValue(fieldName, typeOfValue);
			}
			catch(SerializationException)
			{
			}
			return toReturn;
		}
	}
}
