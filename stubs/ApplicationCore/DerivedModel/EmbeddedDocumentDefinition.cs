// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer, and the code generator).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A document embedded in another document, as a single document or as an array of documents.
	/// </summary>
	public class EmbeddedDocumentDefinition : DocumentDefinitionBase, IDocumentFieldSource
	{
		/// <summary>
		/// Creates a new embedded document.
		/// </summary>
		/// <param name="name">The name of the document.</param>
		/// <param name="rootElement">The element the document is built on.</param>
		/// <param name="isArray">If true, the document is an array of documents.</param>
		public EmbeddedDocumentDefinition(string name, ReferencedElement rootElement, bool isArray)
			: base(name, rootElement)
		{
			this.SourceType = isArray ? DocumentFieldSourceType.EmbeddedDocumentArray : DocumentFieldSourceType.EmbeddedDocument;
			this.Cardinality = isArray ? CardinalityType.Many : CardinalityType.One;
			this.SetOfSubtypes = new HashSet<EntityDefinition>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the kind of source: an embedded document or an array of them.
		/// </summary>
		public DocumentFieldSourceType SourceType { get; private set; }

		/// <summary>
		/// Gets the name of the embedded document.
		/// </summary>
		public string ElementName
		{
			get { return this.Name; }
		}

		/// <summary>
		/// Gets the subtypes of the root element's entity which the document includes.
		/// </summary>
		public HashSet<EntityDefinition> SetOfSubtypes { get; private set; }
		#endregion
	}
}
