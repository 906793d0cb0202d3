using System;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{

	/// <summary>
	/// Attribute which is placed on all methods which are method stubs for methods/functions in the database
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class DatabaseMappedFunctionAttribute : Attribute
	{

	}
}
