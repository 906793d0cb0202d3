// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (025, the project importer).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A document embedded in another one (alone or as an array), as the source of a field.
	/// </summary>
	public class EmbeddedDocumentDefinition : DocumentDefinitionBase, IDocumentFieldSource
	{
		/// <summary>
		/// Creates a new embedded document.
		/// </summary>
		/// <param name="name">The name of the document.</param>
		/// <param name="rootElement">The entity the document is derived from.</param>
		/// <param name="isArray">If true, the field holds an array of these documents.</param>
		public EmbeddedDocumentDefinition(string name, EntityDefinition rootElement, bool isArray)
			: base(name, rootElement)
		{
			this.SourceType = isArray ? DocumentFieldSourceType.EmbeddedDocumentArray : DocumentFieldSourceType.EmbeddedDocument;
			this.SetOfSubtypes = new HashSet<EntityDefinition>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the kind of source: an embedded document or an array of them.
		/// </summary>
		public DocumentFieldSourceType SourceType { get; private set; }

		/// <summary>
		/// Gets the subtypes of the root element whose instances the document includes.
		/// </summary>
		public HashSet<EntityDefinition> SetOfSubtypes { get; private set; }
		#endregion
	}
}
