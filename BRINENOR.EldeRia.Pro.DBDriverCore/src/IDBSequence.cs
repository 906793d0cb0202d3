namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;

	/// <summary>
	/// Interface for Sequence objects
	/// </summary>
	public interface IDBSequence
	{
		/// <summary>Name property access</summary>
		string SequenceName { get; set; }

		/// <summary>Type definition object for this sequence.</summary>
		IDBTypeDefinition TypeDefinition { get; set; }
	}
}
