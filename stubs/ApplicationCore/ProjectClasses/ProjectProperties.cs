// Stand-in of the designer's application core (not among the sources): the project properties the code generator reads.
using BRINENOR.EldeRia.Pro.Core;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// The properties of a project the code generator reads.
	/// </summary>
	public class ProjectProperties
	{
		/// <summary>Gets / sets whether files which a cycle no longer writes are deleted (else moved to _OBSOLETE).</summary>
		public bool DeleteObsoleteFiles { get; set; }
		/// <summary>Gets / sets whether a file which can't be written aborts the cycle (else it's skipped).</summary>
		public bool FailCodeGenerationOnWriteError { get; set; } = true;
		/// <summary>Gets / sets the encoding of generated files.</summary>
		public EncodingType EncodingToUse { get; set; } = EncodingType.UTF8;
		/// <summary>Gets / sets how groups of elements divide the generated code.</summary>
		public GroupUsageType GroupUsage { get; set; } = GroupUsageType.NoGroups;
	}
}
