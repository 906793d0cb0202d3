// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Events of the designer a plugin can subscribe to (PluginDescription.AutoSubscribedEvents), so the designer runs it when the event
	/// happens.
	/// </summary>
	public enum DesignerEvent
	{
		/// <summary>A name of a database element is to be made into a name of the domain model (e.g. pluralized).</summary>
		DatabaseStructureToDomainNameRequested
	}
}
