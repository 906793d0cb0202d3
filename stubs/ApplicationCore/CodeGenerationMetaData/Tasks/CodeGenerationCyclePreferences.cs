// Stand-in of the designer's application core (not among the sources): the choices of a code generation cycle.
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// The choices of a code generation cycle: language, platform, templates, namespace and destination.
	/// </summary>
	public class CodeGenerationCyclePreferences
	{
		/// <summary>
		/// CTor
		/// </summary>
		public CodeGenerationCyclePreferences()
		{
			this.TemplateBindings = new List<string>();
			this.AdHocTemplateSetFilenames = new List<string>();
			this.OutputType = CodeGenerationCycleOutputType.SeparateFilesPerElement;
		}

		/// <summary>Gets / sets the name of the language to generate in.</summary>
		public string LanguageName { get; set; }
		/// <summary>Gets / sets the name of the platform to generate for.</summary>
		public string PlatformName { get; set; }
		/// <summary>Gets / sets the template group.</summary>
		public string TemplateGroup { get; set; }
		/// <summary>Gets the names of the template bindings to use, in order of precedence.</summary>
		public List<string> TemplateBindings { get; }
		/// <summary>Gets the file names of ad-hoc template sets to use as well.</summary>
		public List<string> AdHocTemplateSetFilenames { get; }
		/// <summary>Gets / sets the root namespace of the generated code.</summary>
		public string RootNamespace { get; set; }
		/// <summary>Gets / sets the folder to write to.</summary>
		public string DestinationRootFolder { get; set; }
		/// <summary>Gets / sets how the output is divided over files.</summary>
		public CodeGenerationCycleOutputType OutputType { get; set; }
	}
}
