using System;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// The type of filter a property marked with the AllowInFilter attribute can be used in.
	/// </summary>
	public enum AllowedFilterType
	{
		/// <summary>
		/// Usable in any filter.
		/// </summary>
		Generic
	}
}
