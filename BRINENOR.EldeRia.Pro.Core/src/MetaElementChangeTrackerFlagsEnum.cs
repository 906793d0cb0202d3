using System;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// General change flags tracked by a MetaElementChangeTracker.
	/// </summary>
	[Flags]
	public enum MetaElementChangeTrackerFlagsEnum
	{
		/// <summary>
		/// No changes.
		/// </summary>
		None = 0,
		/// <summary>
		/// The name has changed. This is the name changed flag the elements pass to the tracker (1).
		/// </summary>
		NameHasChanged = 0x1,
		/// <summary>
		/// The primary key constraint name has changed.
		/// </summary>
		PkConstraintNameHasChanged = 0x4
	}
}
