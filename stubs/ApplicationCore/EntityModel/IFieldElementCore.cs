// Stand-in of the designer's application core (not among the sources): a field as the code generator reads it (entity
// fields, value type fields, typed view fields and stored procedure call parameters).
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A field of an element.
	/// </summary>
	public interface IFieldElementCore : IOutputSettingValuesTarget
	{
		/// <summary>Gets the name.</summary>
		string Name { get; }
		/// <summary>Gets the description.</summary>
		string Description { get; }
		/// <summary>Gets the type.</summary>
		IFieldType FieldType { get; }
		/// <summary>Gets whether the field is optional (nullable).</summary>
		bool IsOptional { get; }
		/// <summary>Gets whether the field is read-only.</summary>
		bool IsReadOnly { get; }
		/// <summary>Gets whether the field is part of the identifying fields (primary key).</summary>
		bool IsPartOfIdentifyingFields { get; }
		/// <summary>Gets whether the field is a foreign key field of a relationship.</summary>
		bool IsForeignKeyField { get; }
		/// <summary>Gets the maximum length.</summary>
		int MaxLength { get; }
		/// <summary>Gets the precision.</summary>
		int Precision { get; }
		/// <summary>Gets the scale.</summary>
		int Scale { get; }
		/// <summary>Gets the index of the field in its element.</summary>
		int FieldIndex { get; }
		/// <summary>Gets the element which contains the field.</summary>
		GroupableModelElement ContainingElement { get; }
	}
}
