// Stand-in of the designer's application core (not among the sources): how the groups of a project divide generated code.
namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// How the groups of a project divide the generated code.
	/// </summary>
	public enum GroupUsageType
	{
		/// <summary>Groups are ignored: one run for all elements.</summary>
		NoGroups,
		/// <summary>All groups end up in one project.</summary>
		SingleGroup,
		/// <summary>Each group gets its own run, namespace and folder.</summary>
		AsSeparateProjects
	}
}
