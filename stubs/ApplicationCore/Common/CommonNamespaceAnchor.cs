// Stand-in of the designer's application core (not among the sources): a namespace the hosted code imports but uses nothing of.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Common
{
	/// <summary>
	/// Keeps this namespace present: callers import it but use none of its members.
	/// </summary>
	internal static class CommonNamespaceAnchor
	{
	}
}
