namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface which defines a Context class which contains an Adapter which is used inside a COM+ default context. The adapter used
	/// is thus a COM+ handled adapter.
	/// </summary>
	public interface IComPlusAdapterContext
	{
		/// <summary>Gets the contained adapter (readonly)</summary>
		IDataAccessAdapter Adapter { get; }
	}
}
