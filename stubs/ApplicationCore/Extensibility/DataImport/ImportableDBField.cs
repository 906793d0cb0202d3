// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System;
using System.Data;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A field of a table, view or resultset, or a parameter of a procedure or function, to import.
	/// </summary>
	public class ImportableDBField
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the field.
		/// </summary>
		public string FieldName { get; set; }

		/// <summary>
		/// Gets or sets the position of the field in its parent.
		/// </summary>
		public int OrdinalPosition { get; set; }

		/// <summary>
		/// Gets or sets the element the field belongs to.
		/// </summary>
		public ImportableDBTarget Parent { get; set; }

		/// <summary>
		/// Gets or sets the type of the field as the driver's type number.
		/// </summary>
		public int DBType { get; set; }

		/// <summary>
		/// Gets or sets the .NET type of the field's type.
		/// </summary>
		public Type DbTypeAsNETType { get; set; }

		/// <summary>
		/// Gets or sets the name of the field's type in the database.
		/// </summary>
		public string DbTypeAsString { get; set; }

		/// <summary>
		/// Gets or sets the length.
		/// </summary>
		public int Length { get; set; }

		/// <summary>
		/// Gets or sets the precision.
		/// </summary>
		public int Precision { get; set; }

		/// <summary>
		/// Gets or sets the scale.
		/// </summary>
		public int Scale { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the .NET type comes from a user defined type.
		/// </summary>
		public bool NetTypeSetByUserDefinedType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the type requires a value on insert.
		/// </summary>
		public bool RequiresInsertValue { get; set; }

		/// <summary>
		/// Gets or sets the catalog of the user defined type.
		/// </summary>
		public string UserDefinedTypeCatalog { get; set; }

		/// <summary>
		/// Gets or sets the name of the user defined type.
		/// </summary>
		public string UserDefinedTypeName { get; set; }

		/// <summary>
		/// Gets or sets the owner of the user defined type.
		/// </summary>
		public string UserDefinedTypeOwner { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is computed.
		/// </summary>
		public bool IsComputed { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is a foreign key field.
		/// </summary>
		public bool IsForeignKey { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is an identity field.
		/// </summary>
		public bool IsIdentity { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is nullable.
		/// </summary>
		public bool IsNullable { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is a primary key field.
		/// </summary>
		public bool IsPrimaryKey { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the parameter returns a resultset.
		/// </summary>
		public bool IsResultsetParameter { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is a row guid.
		/// </summary>
		public bool IsRowGUID { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is a timestamp.
		/// </summary>
		public bool IsTimeStamp { get; set; }

		/// <summary>
		/// Gets or sets the custom properties of the field.
		/// </summary>
		public CustomProperties CustomProperties { get; set; }

		/// <summary>
		/// Gets or sets the sequence which is the field's default (null if none).
		/// </summary>
		public ImportableDBSequence DefaultSequence { get; set; }

		/// <summary>
		/// Gets or sets the default value (null if none).
		/// </summary>
		public string DefaultValue { get; set; }

		/// <summary>
		/// Gets or sets the direction of the parameter.
		/// </summary>
		public ParameterDirection Direction { get; set; }
		#endregion
	}
}
