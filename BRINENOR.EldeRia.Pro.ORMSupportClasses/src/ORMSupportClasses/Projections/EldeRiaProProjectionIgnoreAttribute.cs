using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Marks a property which gets no field when a type is projected on a query's resultset (QueryFactoryCore.FromSql).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class EldeRiaProProjectionIgnoreAttribute : Attribute
	{
	}
}
