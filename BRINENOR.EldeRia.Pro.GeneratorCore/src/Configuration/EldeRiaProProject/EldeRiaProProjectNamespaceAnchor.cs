namespace BRINENOR.EldeRia.Pro.GeneratorCore.Configuration.EldeRiaProProject
{
	/// <summary>
	/// Keeps this namespace present: callers import it but use none of its members.
	/// </summary>
	internal static class EldeRiaProProjectNamespaceAnchor
	{
	}
}
