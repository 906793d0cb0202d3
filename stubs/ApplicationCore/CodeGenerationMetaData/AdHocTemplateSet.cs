// Stand-in of the designer's application core (not among the sources): a template set added to one cycle only: a template
// bindings file named in the cycle's choices.
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// A template set added to one cycle only.
	/// </summary>
	public class AdHocTemplateSet
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="filename">The template bindings file of the set.</param>
		public AdHocTemplateSet(string filename)
		{
			this.Filename = filename;
		}


		/// <summary>
		/// Reads the set's template bindings.
		/// </summary>
		public TemplateBindings CreateTemplateBindingsFromSet()
		{
			return TemplateBindings.Load(this.Filename);
		}

		/// <summary>
		/// Gets the template bindings file of the set.
		/// </summary>
		public string Filename { get; }
	}
}
