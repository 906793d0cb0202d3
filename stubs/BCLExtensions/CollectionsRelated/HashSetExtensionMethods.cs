// Replacement of the maker's separate extension-method library (BCLExtensions), written from its callers in this code base.

namespace BRINENOR.Tools.BCLExtensions.CollectionsRelated
{
	/// <summary>
	/// Extension methods of hash sets. The template engine only uses the type to find this assembly (templates are compiled
	/// against it); hash sets get AddRange from CollectionExtensionMethods.
	/// </summary>
	public static class HashSetExtensionMethods
	{
	}
}
