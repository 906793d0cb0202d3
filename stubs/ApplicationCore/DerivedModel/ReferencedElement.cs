// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (025, the project importer).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// An element referenced from a document: an entity or a value type.
	/// </summary>
	public class ReferencedElement
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the entity referenced, or null.
		/// </summary>
		public ReferencedEntity ReferencedEntity { get; set; }

		/// <summary>
		/// Gets or sets the value type referenced, or null.
		/// </summary>
		public ReferencedValueType ReferencedValueType { get; set; }
		#endregion
	}
}
