// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer, and the code generator).
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A document field's source which is a field of a referenced element.
	/// </summary>
	public class EntityFieldSource : IDocumentFieldSource
	{
		/// <summary>
		/// Creates a new entity field source.
		/// </summary>
		/// <param name="sourceElement">The element which holds the field.</param>
		/// <param name="sourceField">The field.</param>
		public EntityFieldSource(ReferencedElement sourceElement, IFieldElementCore sourceField)
		{
			this.SourceElement = sourceElement;
			this.SourceField = sourceField;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the kind of source: always an entity field.
		/// </summary>
		public DocumentFieldSourceType SourceType
		{
			get { return DocumentFieldSourceType.EntityField; }
		}

		/// <summary>
		/// Gets the name of the source field.
		/// </summary>
		public string ElementName
		{
			get { return (this.SourceField == null) ? string.Empty : this.SourceField.Name; }
		}

		/// <summary>
		/// Gets the element which holds the field.
		/// </summary>
		public ReferencedElement SourceElement { get; private set; }

		/// <summary>
		/// Gets the field.
		/// </summary>
		public IFieldElementCore SourceField { get; private set; }
		#endregion
	}
}
