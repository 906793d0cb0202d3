// Replacement of the maker's separate extension-method library (BCLExtensions), written from its callers in this code base.
using System;

namespace BRINENOR.Tools.BCLExtensions.SystemRelated
{
	/// <summary>
	/// Extension methods for types.
	/// </summary>
	public static class TypeExtensionMethods
	{
		/// <summary>
		/// Gets the name of the type specified which Type.GetType resolves again: the full name for types of mscorlib, the assembly qualified
		/// name for other types.
		/// </summary>
		/// <param name="type">The type. Can be null.</param>
		/// <returns>the name of the type, or an empty string if type is null</returns>
		public static string GetFullTypeName(this Type type)
		{
			if(type == null)
			{
				return string.Empty;
			}
			return (type.Assembly == typeof(object).Assembly) ? type.FullName : type.AssemblyQualifiedName;
		}
	}
}
