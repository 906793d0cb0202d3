// Stand-in of the designer's application core (not among the sources): the members the importers call, written from their callers.

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// A model element is a groupable element.
	/// </summary>
	public abstract partial class GroupableModelElement : IGroupableElement
	{
	}
}
