// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Data;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A field of an importable element.
	/// </summary>
	public class ImportableField
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the field.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the description of the field.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the name of the field's type: a type shortcut or a .NET type name, or 'Group:Name' for a value type.
		/// </summary>
		public string FieldType { get; set; }

		/// <summary>
		/// Gets or sets the direction of the field (stored procedure call parameters).
		/// </summary>
		public ParameterDirection Direction { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is the discriminator of its hierarchy.
		/// </summary>
		public bool IsDiscriminator { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is optional (nullable).
		/// </summary>
		public bool IsOptional { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is one of the identifying fields.
		/// </summary>
		public bool IsPartOfIdentifyingFields { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is read-only.
		/// </summary>
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field was created for a relationship.
		/// </summary>
		public bool IsAutoCreatedFkField { get; set; }

		/// <summary>
		/// Gets or sets the maximum length.
		/// </summary>
		public int MaxLength { get; set; }

		/// <summary>
		/// Gets or sets the precision.
		/// </summary>
		public int Precision { get; set; }

		/// <summary>
		/// Gets or sets the scale.
		/// </summary>
		public int Scale { get; set; }

		/// <summary>
		/// Gets or sets the index of the field in its element.
		/// </summary>
		public int FieldIndex { get; set; }
		#endregion
	}
}
