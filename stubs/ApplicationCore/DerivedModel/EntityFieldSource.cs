// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (025, the project importer).
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A field of an entity as the source of a document field.
	/// </summary>
	public class EntityFieldSource : IDocumentFieldSource
	{
		/// <summary>
		/// Creates a new source.
		/// </summary>
		/// <param name="sourceElement">The entity.</param>
		/// <param name="sourceField">The field of the entity.</param>
		public EntityFieldSource(EntityDefinition sourceElement, FieldElement sourceField)
		{
			this.SourceElement = sourceElement;
			this.SourceField = sourceField;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the kind of source: an entity field.
		/// </summary>
		public DocumentFieldSourceType SourceType
		{
			get { return DocumentFieldSourceType.EntityField; }
		}

		/// <summary>
		/// Gets the entity.
		/// </summary>
		public EntityDefinition SourceElement { get; private set; }

		/// <summary>
		/// Gets the field of the entity.
		/// </summary>
		public FieldElement SourceField { get; private set; }
		#endregion
	}
}
