// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer, and the code generator).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// The base of documents: a name, the element the document is built on, its cardinality and its fields.
	/// </summary>
	public abstract class DocumentDefinitionBase
	{
		/// <summary>
		/// Creates a new document.
		/// </summary>
		/// <param name="name">The name of the document.</param>
		/// <param name="rootElement">The element the document is built on.</param>
		protected DocumentDefinitionBase(string name, ReferencedElement rootElement)
		{
			this.Name = name;
			this.RootElement = rootElement;
			this.Fields = new List<DocumentFieldDefinition>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the document.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the cardinality of the document (Many for a set of documents).
		/// </summary>
		public CardinalityType Cardinality { get; set; }

		/// <summary>
		/// Gets the element the document is built on.
		/// </summary>
		public ReferencedElement RootElement { get; private set; }

		/// <summary>
		/// Gets the fields of the document.
		/// </summary>
		public List<DocumentFieldDefinition> Fields { get; private set; }
		#endregion
	}
}
