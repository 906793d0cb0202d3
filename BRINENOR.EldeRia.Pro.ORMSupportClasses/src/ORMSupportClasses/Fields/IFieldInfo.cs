using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the definition of an entity field, shared by all field objects of the same entity field.
	/// </summary>
	public interface IFieldInfo
	{
		/// <summary>
		/// Gets the name of the field.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Gets the name of the entity the field belongs to.
		/// </summary>
		string ContainingObjectName { get; }
		/// <summary>
		/// Gets the name of the entity which defines the field (the supertype in a hierarchy), otherwise the same as ContainingObjectName.
		/// </summary>
		string ActualContainingObjectName { get; }
		/// <summary>
		/// Gets the .NET type of the field's values.
		/// </summary>
		Type DataType { get; }
		/// <summary>
		/// Gets the index of the field in the entity's fields.
		/// </summary>
		int FieldIndex { get; }
		/// <summary>
		/// Gets a value indicating whether the field is (part of) the primary key.
		/// </summary>
		bool IsPrimaryKey { get; }
		/// <summary>
		/// Gets a value indicating whether the field is (part of) a foreign key.
		/// </summary>
		bool IsForeignKey { get; }
		/// <summary>
		/// Gets a value indicating whether the field can be null.
		/// </summary>
		bool IsNullable { get; }
		/// <summary>
		/// Gets a value indicating whether the field is read-only.
		/// </summary>
		bool IsReadOnly { get; }
		/// <summary>
		/// Gets the maximum length of the field's values, 0 if not applicable.
		/// </summary>
		int MaxLength { get; }
		/// <summary>
		/// Gets the precision of the field's values, 0 if not applicable.
		/// </summary>
		byte Precision { get; }
		/// <summary>
		/// Gets the scale of the field's values, 0 if not applicable.
		/// </summary>
		byte Scale { get; }
	}
}
