namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using Interfaces=BRINENOR.EldeRia.Pro.DBDriverCore;

	/// <summary>
	/// Interface implemented by any object which is a view's field
	/// </summary>
	public interface IDBViewField : IDBField
	{
		/// <summary>The parent IDBView object to which this field belongs.</summary>
		IDBView ParentView { get;  set; }
	}
}
