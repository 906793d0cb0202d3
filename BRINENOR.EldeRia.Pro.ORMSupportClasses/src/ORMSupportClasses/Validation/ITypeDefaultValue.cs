using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the provider of the value a null field gives when read with returnDefaultIfNull.
	/// </summary>
	public interface ITypeDefaultValue
	{
		/// <summary>
		/// Gets the default value of the type specified.
		/// </summary>
		/// <param name="defaultValueType">The type.</param>
		/// <returns>the default value</returns>
		object DefaultValue(Type defaultValueType);
	}
}
