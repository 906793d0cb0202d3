// Stand-in of the designer's application core (not among the sources): one template bound to a template ID for a language.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates
{
	/// <summary>
	/// A template bound to a template ID for one language.
	/// </summary>
	public class TemplateBindingInfo
	{
		/// <summary>Gets / sets the template ID.</summary>
		public string TemplateID { get; set; }
		/// <summary>Gets / sets the language the template generates.</summary>
		public string Language { get; set; }
		/// <summary>Gets / sets the full path of the template file.</summary>
		public string Filename { get; set; }
		/// <summary>Gets / sets the language of the template's own code (.lpt templates).</summary>
		public string TemplateLanguage { get; set; }
		/// <summary>Gets / sets whether the template is only included by other templates, not run by a task.</summary>
		public bool IncludeOnly { get; set; }
		/// <summary>Gets / sets the contents of the template file, once loaded.</summary>
		public string Contents { get; set; }
	}
}
