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
		Firebird2x,
		/// <summary>
		/// Same as Firebird15, the name the Firebird DQE uses.
		/// </summary>
		Version1_5=Firebird15,
		/// <summary>
		/// Same as Firebird2x, the name the Firebird DQE uses.
		/// </summary>
		Version20=Firebird2x
	}
}
