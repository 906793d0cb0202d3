// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// An element of the model which is placed in a group: model elements with fields and typed lists.
	/// </summary>
	public interface IGroupableElement
	{
		/// <summary>
		/// Gets the name of the element.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the name of the group the element is in.
		/// </summary>
		string GroupName { get; }
	}
}
