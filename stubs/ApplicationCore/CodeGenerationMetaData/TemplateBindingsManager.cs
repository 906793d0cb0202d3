// Stand-in of the designer's application core (not among the sources): the template bindings loaded from the template
// folders.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// Holds the template bindings loaded.
	/// </summary>
	public class TemplateBindingsManager
	{
		/// <summary>
		/// CTor
		/// </summary>
		public TemplateBindingsManager()
		{
			this.LoadedTemplateBindings = new List<TemplateBindings>();
		}


		/// <summary>
		/// Gets the ad-hoc template sets of the files given.
		/// </summary>
		/// <param name="filenames">The template bindings files of the sets.</param>
		public IEnumerable<AdHocTemplateSet> GetAdhocTemplateSets(List<string> filenames)
		{
			return filenames.Select(f => new AdHocTemplateSet(f)).ToList();
		}

		/// <summary>
		/// Gets the template bindings loaded.
		/// </summary>
		public List<TemplateBindings> LoadedTemplateBindings { get; }
	}
}
