using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Enum with Firebird compatibility levels.
	/// </summary>
	public enum FirebirdCompatibilityLevel
	{
		/// <summary>
		/// Firebird15 is zero and therefore the default level when unset.
		/// </summary>
		Firebird15,
		Firebird2x
	}
}
