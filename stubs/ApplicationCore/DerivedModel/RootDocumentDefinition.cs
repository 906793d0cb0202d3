// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer, and the code generator).
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A root document of a derived model.
	/// </summary>
	public class RootDocumentDefinition : DocumentDefinitionBase, IOutputSettingValuesTarget
	{
		/// <summary>
		/// Creates a new root document.
		/// </summary>
		/// <param name="name">The name of the document.</param>
		/// <param name="rootElement">The element the document is built on.</param>
		/// <param name="containingModel">The derived model the document is in.</param>
		public RootDocumentDefinition(string name, ReferencedElement rootElement, DerivedModelDefinition containingModel)
			: base(name, rootElement)
		{
			this.ContainingModel = containingModel;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the derived model the document is in.
		/// </summary>
		public DerivedModelDefinition ContainingModel { get; private set; }

		/// <summary>
		/// Gets the name of the derived model the document is in, or an empty string.
		/// </summary>
		public string ContainingModelName
		{
			get { return this.ContainingModel == null ? string.Empty : this.ContainingModel.Name; }
		}

		/// <summary>
		/// Gets the full name: the model's name and the document's name, joined by a dot.
		/// </summary>
		public string FullName
		{
			get { return string.IsNullOrEmpty(this.ContainingModelName) ? this.Name : this.ContainingModelName + "." + this.Name; }
		}

		/// <summary>
		/// Gets the output setting values.
		/// </summary>
		public OutputSettingValues OutputSettingValues { get; } = new OutputSettingValues();
		#endregion
	}
}
