namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// An element (e.g. a query) which puts the entities it fetches into the context set.
	/// </summary>
	public interface IContextAwareElement
	{
		/// <summary>Gets or sets the context to put the fetched entities into.</summary>
		Context ContextToUse { get; set; }
	}
}
