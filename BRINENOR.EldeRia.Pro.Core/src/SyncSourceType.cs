using System;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// The source of the synchronization between the model and a catalog or schema. The catalog and the schema use two
	/// sets of names for the same values: Inherited/DontSync is the default (0), which is left out of the XML;
	/// DefinedUsingModel is TargetWillBeAltered and NewUsingModel/TakenFromModel is TargetWillBeAlteredDestructiveAllowed,
	/// so a schema the catalog creates for new elements accepts new elements, and a catalog whose schemas accept new
	/// elements does too.
	/// </summary>
	public enum SyncSourceType
	{
		/// <summary>
		/// The element isn't synced; default for a schema.
		/// </summary>
		DontSync = 0,
		/// <summary>
		/// The setting is inherited from the contained elements; default for a catalog. Same value as DontSync.
		/// </summary>
		Inherited = DontSync,
		/// <summary>
		/// The database is the source of the model.
		/// </summary>
		Source = 1,
		/// <summary>
		/// The database is the target of the model and will be altered; new elements are allowed.
		/// </summary>
		TargetWillBeAltered = 2,
		/// <summary>
		/// The catalog is defined using the model. Same value as TargetWillBeAltered.
		/// </summary>
		DefinedUsingModel = TargetWillBeAltered,
		/// <summary>
		/// The database is the target of the model and will be altered, and destructive changes are allowed; new elements are allowed.
		/// </summary>
		TargetWillBeAlteredDestructiveAllowed = 3,
		/// <summary>
		/// The element is new and created using the model. Same value as TargetWillBeAlteredDestructiveAllowed.
		/// </summary>
		NewUsingModel = TargetWillBeAlteredDestructiveAllowed,
		/// <summary>
		/// All elements are taken directly from the model. Same value as TargetWillBeAlteredDestructiveAllowed.
		/// </summary>
		TakenFromModel = TargetWillBeAlteredDestructiveAllowed
	}
}
