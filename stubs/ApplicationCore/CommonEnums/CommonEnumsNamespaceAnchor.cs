// Stand-in of the designer's application core (not among the sources): the importers import this namespace, of which it uses nothing.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CommonEnums
{
	/// <summary>
	/// Holds the namespace the importers import; the enums of the stand-in are in the namespaces their callers name.
	/// </summary>
	internal static class CommonEnumsNamespaceAnchor
	{
	}
}
