using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an entity field: the definition of the field (name, type, containing entity), its value state (current value, db value,
	/// changed / null flags) and the query aspects (alias, object alias, aggregate function and expression to apply).
	/// </summary>
	public interface IEntityFieldCore : IEditableObject
	{
		/// <summary>
		/// Clones this field: the definition and the values.
		/// </summary>
		/// <returns>a new field object with the same definition and values</returns>
		IEntityFieldCore Clone();
		/// <summary>
		/// Accepts the current value as the value read from / written to the database: the field isn't changed anymore.
		/// </summary>
		void AcceptChange();
		/// <summary>
		/// Rejects the change of the current value: the current value is set back to the db value and the field isn't changed anymore.
		/// </summary>
		void RejectChange();
		/// <summary>
		/// Adds the field specified as a field of a subtype entity which is linked to this (supertype) field (same primary key value).
		/// </summary>
		/// <param name="subTypeField">The sub type field.</param>
		void AddLinkedSubTypeField(IEntityFieldCore subTypeField);
		/// <summary>
		/// Sets the index of the field in its fields collection.
		/// </summary>
		/// <param name="newIndex">The new index.</param>
		void SetFieldIndex(int newIndex);
		/// <summary>
		/// Writes the value specified as the current value, without checks and without changing the IsChanged flag.
		/// </summary>
		/// <param name="value">The value.</param>
		void ForcedCurrentValueWrite(object value);
		/// <summary>
		/// Writes the values specified as the current value and the db value, without checks and without changing the IsChanged flag.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="dbValue">The db value.</param>
		void ForcedCurrentValueWrite(object value, object dbValue);
		/// <summary>
		/// Sets the IsChanged flag to the value specified, without further actions.
		/// </summary>
		/// <param name="isChanged">the new value of IsChanged</param>
		void ForcedChangedWrite(bool isChanged);
		/// <summary>
		/// Sets the IsNull flag to the value specified, without further actions.
		/// </summary>
		/// <param name="isNull">the new value of IsNull</param>
		void ForcedIsNullWrite(bool isNull);
		/// <summary>
		/// Sets the db value, the value as read from the database, and the current value to the value specified. Used when a field is fetched.
		/// </summary>
		/// <param name="value">The value read from the database. DBNull.Value / null make the field null.</param>
		void SetDbValue(object value);
		/// <summary>
		/// Writes the field's value state to the writer specified, as an element with the field's name.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="aspects">The format aspects.</param>
		void WriteXml(XmlWriter writer, XmlFormatAspect aspects);
		/// <summary>
		/// Writes the definition of the field (name, containing object, aliases, aggregate function, expression) to the writer specified.
		/// </summary>
		/// <param name="writer">The writer.</param>
		void WriteDefinitionAsXml(XmlWriter writer);
		/// <summary>
		/// Reads the definition of the field as written by WriteDefinitionAsXml from the reader specified.
		/// </summary>
		/// <param name="reader">The reader, positioned on the field element.</param>
		void ReadDefinitionFromXml(XmlReader reader);

		/// <summary>
		/// Gets the definition of the field.
		/// </summary>
		IFieldInfo FieldInfo { get; }
		/// <summary>
		/// Gets the name of the field.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Gets or sets the alias of the field in a select list. By default the name of the field.
		/// </summary>
		string Alias { get; set; }
		/// <summary>
		/// Gets or sets the alias of the object (entity / derived table) the field belongs to in a query. Empty if none.
		/// </summary>
		string ObjectAlias { get; set; }
		/// <summary>
		/// Gets the name of the entity the field belongs to.
		/// </summary>
		string ContainingObjectName { get; }
		/// <summary>
		/// Gets the name of the entity which defines the field: in an inheritance hierarchy the supertype which defines the field, otherwise
		/// the same as ContainingObjectName.
		/// </summary>
		string ActualContainingObjectName { get; }
		/// <summary>
		/// Gets or sets the aggregate function to apply to the field in a query.
		/// </summary>
		AggregateFunction AggregateFunctionToApply { get; set; }
		/// <summary>
		/// Gets or sets the expression to apply to the field in a query. If set, the expression is emitted instead of the field.
		/// </summary>
		IExpression ExpressionToApply { get; set; }
		/// <summary>
		/// Gets or sets the current value of the field. Setting a value marks the field as changed.
		/// </summary>
		object CurrentValue { get; set; }
		/// <summary>
		/// Gets the value of the field as read from the database, or null if the field wasn't read.
		/// </summary>
		object DbValue { get; }
		/// <summary>
		/// Gets the .NET type of the field's values.
		/// </summary>
		Type DataType { get; }
		/// <summary>
		/// Gets a value indicating whether the field is (part of) the primary key of its entity.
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
		/// Gets a value indicating whether the field is read-only (e.g. an identity or computed field).
		/// </summary>
		bool IsReadOnly { get; }
		/// <summary>
		/// Gets the maximum length of the field's values (strings / byte arrays), 0 if not applicable.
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
		/// <summary>
		/// Gets or sets a value indicating whether the current value was changed since it was read / accepted.
		/// </summary>
		bool IsChanged { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the value of the field is null (in the database).
		/// </summary>
		bool IsNull { get; set; }
		/// <summary>
		/// Gets the index of the field in its fields collection.
		/// </summary>
		int FieldIndex { get; }
		/// <summary>
		/// Gets or sets the supertype field this (subtype) field is linked with.
		/// </summary>
		IEntityFieldCore LinkedSuperTypeField { get; set; }
		/// <summary>
		/// Gets the subtype fields linked with this (supertype) field.
		/// </summary>
		List<IEntityFieldCore> LinkedSubTypeFields { get; }
		/// <summary>
		/// Gets the hash code of this field as the key of an expression tree which holds it as a constant: equal for fields which
		/// are the same field of the same element with the same alias, object alias, aggregate and expression.
		/// </summary>
		/// <returns>the hash code</returns>
		int GetHashCodeForExpressionKey();
	}
}
