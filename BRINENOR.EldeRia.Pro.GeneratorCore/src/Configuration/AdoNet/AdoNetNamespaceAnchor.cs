namespace BRINENOR.EldeRia.Pro.GeneratorCore.Configuration.AdoNet
{
	/// <summary>
	/// Keeps this namespace present: callers import it but use none of its members.
	/// </summary>
	internal static class AdoNetNamespaceAnchor
	{
	}
}
