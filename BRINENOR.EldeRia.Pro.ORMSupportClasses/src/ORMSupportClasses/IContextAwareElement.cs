namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// An element which fetches entities and adds them to a Context, if one is set.
	/// </summary>
	public interface IContextAwareElement
	{
		/// <summary>Gets / sets the context the fetched entities are added to. Can be null.</summary>
		Context ContextToUse { get; set; }
	}
}
