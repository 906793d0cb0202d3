namespace BRINENOR.EldeRia.Pro.GeneratorCore.Configuration.ConfigurationObjectModel
{
	/// <summary>
	/// Keeps this namespace present: callers import it but use none of its members.
	/// </summary>
	internal static class ConfigurationObjectModelNamespaceAnchor
	{
	}
}
