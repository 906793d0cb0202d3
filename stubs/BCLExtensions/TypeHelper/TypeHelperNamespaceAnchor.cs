// Replacement of the maker's separate extension-method library (BCLExtensions), written from its callers in this code base.

namespace BRINENOR.Tools.BCLExtensions.TypeHelper
{
	/// <summary>
	/// Keeps this namespace present: callers import it but use none of its members.
	/// </summary>
	internal static class TypeHelperNamespaceAnchor
	{
	}
}
