namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using Interfaces=BRINENOR.EldeRia.Pro.DBDriverCore;

	/// <summary>
	/// Interface for UniqueConstraint objects
	/// </summary>
	public interface IDBUniqueConstraint : IDBConstraint
	{
		/// <summary>Collection of fields part of the constraint</summary>
		System.Collections.ArrayList Fields { get; set;}
	}
}
