using System;
using System.Collections.Generic;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// Interface for a serializer which offers an XmlWriter to elements which serialize themselves to XML.
	/// </summary>
	public interface ISerializer
	{
		/// <summary>
		/// Gets the comparer to use when elements are ordered by name before they're written, so the output is stable.
		/// </summary>
		/// <returns>comparer for names</returns>
		IComparer<string> GetNameOrderingComparer();

		/// <summary>
		/// Gets the writer to write the XML to.
		/// </summary>
		XmlWriter Writer { get; }
	}
}
