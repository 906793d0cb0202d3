// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (025, the project importer).
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A root document of a derived model.
	/// </summary>
	public class RootDocumentDefinition : DocumentDefinitionBase
	{
		/// <summary>
		/// Creates a new root document in the derived model specified.
		/// </summary>
		/// <param name="name">The name of the document.</param>
		/// <param name="rootElement">The entity the document is derived from.</param>
		/// <param name="containingModel">The derived model the document is in.</param>
		public RootDocumentDefinition(string name, EntityDefinition rootElement, DerivedModelDefinition containingModel)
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
		/// Gets the name of the derived model the document is in.
		/// </summary>
		public string ContainingModelName
		{
			get { return this.ContainingModel == null ? string.Empty : this.ContainingModel.Name; }
		}

		/// <summary>
		/// Gets the name of the document prefixed with the name of its derived model.
		/// </summary>
		public string FullName
		{
			get { return string.IsNullOrEmpty(this.ContainingModelName) ? this.Name : this.ContainingModelName + "." + this.Name; }
		}
		#endregion
	}
}
