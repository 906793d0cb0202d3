// Stand-in of the designer's application core (not among the sources): a project file created in the cycle which other
// project files refer to.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// A project file created in the cycle, to refer to from other project files.
	/// </summary>
	public class VsNetProjectReference
	{
		/// <summary>Gets / sets the absolute path of the project file.</summary>
		public string AbsoluteProjFilePath { get; set; }
		/// <summary>Gets / sets the group (or project) name the project file was created for.</summary>
		public string ForActiveSourceElementsContainerNameRaw { get; set; }
		/// <summary>Gets / sets the project's GUID.</summary>
		public string ProjectGuidAsString { get; set; }
	}
}
