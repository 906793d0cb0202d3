using System;
using System.Runtime.Serialization;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Helper methods for custom serialization.
	/// </summary>
	public static class SerializationUtils
	{
		/// <summary>
		/// Gets the value with the name specified from the serialization info specified, or null if the info has no such value.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="name">The name of the value.</param>
		/// <param name="typeOfValue">The type of the value.</param>
		/// <returns>the value, or null</returns>
		public static object InfoGetValue(SerializationInfo info, string name, Type typeOfValue)
		{
			foreach(SerializationEntry entry in info)
			{
				if(entry.Name == name)
				{
					return info.GetValue(name, typeOfValue);
				}
			}
			return null;
		}
	}
}
