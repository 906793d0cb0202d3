// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A field of an entity which maps onto a field of a related entity, reached over a relationship.
	/// </summary>
	public class FieldMappedOntoRelatedField
	{
		/// <summary>
		/// Creates a new field mapped onto the related field specified.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="mappedField">The related field it maps onto.</param>
		public FieldMappedOntoRelatedField(string name, RelatedFieldReference mappedField)
		{
			this.Name = name;
			this.MappedField = mappedField;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the field.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is read-only.
		/// </summary>
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets the related field the field maps onto.
		/// </summary>
		public RelatedFieldReference MappedField { get; private set; }
		#endregion
	}
}
