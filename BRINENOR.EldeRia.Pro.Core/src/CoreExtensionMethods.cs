using System;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// Extension methods the code generator uses.
	/// </summary>
	public static class CoreExtensionMethods
	{
		/// <summary>
		/// Gets a counter as a suffix for a name: empty for 0, else the number (so the first name stays as it is).
		/// </summary>
		/// <param name="counter">The counter.</param>
		public static string PaddingCounterToString(this int counter)
		{
			return (counter <= 0) ? string.Empty : counter.ToString();
		}


		/// <summary>
		/// Gets the name of a type as it's written in C# code: the full name, generic arguments between &lt; and &gt;. A
		/// nullable type is written with the pattern given ({0} is the underlying type), e.g. "{0}?".
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="nullableTypePattern">The pattern of a nullable type.</param>
		public static string ToFriendlyName(this Type type, string nullableTypePattern)
		{
			if(type == null)
			{
				return string.Empty;
			}
			Type underlyingType = Nullable.GetUnderlyingType(type);
			if(underlyingType != null)
			{
				return string.Format(string.IsNullOrEmpty(nullableTypePattern) ? "System.Nullable<{0}>" : nullableTypePattern, underlyingType.ToFriendlyName(nullableTypePattern));
			}
			if(!type.IsGenericType)
			{
				return (type.FullName ?? type.Name).Replace('+', '.');
			}
			string name = type.GetGenericTypeDefinition().FullName ?? type.Name;
			int backtick = name.IndexOf('`');
			if(backtick >= 0)
			{
				name = name.Substring(0, backtick);
			}
			return name.Replace('+', '.') + "<" + string.Join(", ", type.GetGenericArguments().Select(a => a.ToFriendlyName(nullableTypePattern))) + ">";
		}
	}
}
