// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A field of a document: its name and its source.
	/// </summary>
	public class DocumentFieldDefinition
	{
		/// <summary>
		/// Creates a new field.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="source">The source of the field.</param>
		public DocumentFieldDefinition(string name, IDocumentFieldSource source)
		{
			this.Name = name;
			this.Source = source;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the name of the field.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the source of the field.
		/// </summary>
		public IDocumentFieldSource Source { get; private set; }
		#endregion
	}
}
