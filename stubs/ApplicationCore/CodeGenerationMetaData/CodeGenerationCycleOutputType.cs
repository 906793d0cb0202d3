// Stand-in of the designer's application core (not among the sources): how the output of a cycle is divided over files.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// How the output of a code generation cycle is divided over files.
	/// </summary>
	public enum CodeGenerationCycleOutputType
	{
		/// <summary>One file per element (groups get their own folder and namespace).</summary>
		SeparateFilesPerElement,
		/// <summary>One file for all elements.</summary>
		SingleFile
	}
}
