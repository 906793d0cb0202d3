// Stand-in of the designer's application core (not among the sources): an element which can be in a group and which
// templates ask for the additional interfaces and namespaces of its generated class.
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// An element which can be in a group.
	/// </summary>
	public interface IGroupableElement
	{
		/// <summary>Gets the name.</summary>
		string Name { get; }

		/// <summary>Gets the name of the group the element is in.</summary>
		string GroupName { get; }

		/// <summary>Gets the additional interfaces the generated class of the element implements.</summary>
		/// <param name="frameworkHolder">The holder of the target framework's settings.</param>
		IEnumerable<string> GetAdditionalInterfaces(ITargetFrameworkHolder frameworkHolder);

		/// <summary>Gets the additional namespaces the generated class of the element imports.</summary>
		/// <param name="frameworkHolder">The holder of the target framework's settings.</param>
		IEnumerable<string> GetAdditionalNamespaces(ITargetFrameworkHolder frameworkHolder);
	}
}
