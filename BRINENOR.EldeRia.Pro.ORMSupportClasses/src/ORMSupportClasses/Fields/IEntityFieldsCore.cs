using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a collection of entity fields: the fields of an entity or a projection, with primary key tracking, state and cloning.
	/// </summary>
	public interface IEntityFieldsCore : IList, IEditableObject
	{
		/// <summary>
		/// Adds the field values and flags to the serialization info specified.
		/// </summary>
		/// <param name="info">The info.</param>
		void SerializeData(SerializationInfo info);
		/// <summary>
		/// Reads the field values and flags from the serialization info specified.
		/// </summary>
		/// <param name="info">The info.</param>
		void DeserializeData(SerializationInfo info);
		/// <summary>
		/// Adds the number of empty slots specified at the end.
		/// </summary>
		/// <param name="numberOfNewCells">The number of new slots.</param>
		void Expand(int numberOfNewCells);
		/// <summary>
		/// Removes the empty slots at the end.
		/// </summary>
		/// <returns>the new number of slots</returns>
		int Contract();
		/// <summary>
		/// Removes all empty slots.
		/// </summary>
		void Compact();
		/// <summary>
		/// Clones the fields collection and its fields.
		/// </summary>
		/// <returns>the clone</returns>
		IEntityFieldsCore Clone();
		/// <summary>
		/// Clones the fields collection, sharing the fields.
		/// </summary>
		/// <returns>the clone</returns>
		IEntityFieldsCore ShallowClone();
		/// <summary>
		/// Clones the fields collection and its fields, and marks all fields as changed.
		/// </summary>
		/// <returns>the clone</returns>
		IEntityFieldsCore CloneAsDirty();
		/// <summary>
		/// Gets the names of the entities the fields belong to.
		/// </summary>
		/// <returns>the names</returns>
		ICollection<string> GetEntityNamesOfFields();
		/// <summary>
		/// Gets the hash code, based on the values of the primary key fields.
		/// </summary>
		/// <returns>the hash code</returns>
		int GetHashCode();
		/// <summary>
		/// Gets the fields as an array.
		/// </summary>
		/// <returns>the fields</returns>
		IEntityFieldCore[] GetAsEntityFieldCoreArray();
		/// <summary>
		/// Reads the field values from the XML node specified.
		/// </summary>
		/// <param name="fieldsElement">The node with a child node per field.</param>
		void ReadXml(XmlNode fieldsElement);
		/// <summary>
		/// Writes the field values to the writer specified.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="aspects">The format aspects.</param>
		void WriteXml(XmlWriter writer, XmlFormatAspect aspects);
		/// <summary>
		/// Links the subtype field at the index specified with the supertype field at the index specified.
		/// </summary>
		/// <param name="superTypeFieldIndex">Index of the supertype field.</param>
		/// <param name="subTypeFieldIndex">Index of the subtype field.</param>
		void LinkFields(int superTypeFieldIndex, int subTypeFieldIndex);
		/// <summary>
		/// Links the primary key fields of the subtypes with those of their supertypes.
		/// </summary>
		void LinkFields();
		/// <summary>
		/// Gets the value states of the fields.
		/// </summary>
		/// <returns>a state per field</returns>
		FieldStateBucket[] GetEntityFieldStates();
		/// <summary>
		/// Sets the value states of the fields.
		/// </summary>
		/// <param name="fieldStates">a state per field</param>
		void SetEntityFieldStates(FieldStateBucket[] fieldStates);
		/// <summary>
		/// Accepts the current values of all fields as their db values.
		/// </summary>
		void AcceptChanges();
		/// <summary>
		/// Sets the current values of all fields back to their db values.
		/// </summary>
		void RejectChanges();
		/// <summary>
		/// Gets the current value of the field at the index specified.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>the value</returns>
		object GetCurrentValue(int fieldIndex);
		/// <summary>
		/// Sets the current value of the field at the index specified, which marks the field as changed.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="value">The value.</param>
		void SetCurrentValue(int fieldIndex, object value);
		/// <summary>
		/// Writes the current value of the field at the index specified, without marking the field as changed.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="value">The value.</param>
		void ForcedValueWrite(int fieldIndex, object value);
		/// <summary>
		/// Gets the db value of the field at the index specified.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>the value</returns>
		object GetDbValue(int fieldIndex);
		/// <summary>
		/// Gets a value indicating whether the field at the index specified was changed.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>true if changed</returns>
		bool GetIsChanged(int fieldIndex);
		/// <summary>
		/// Sets the IsChanged flag of the field at the index specified.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="value">The new value of the flag.</param>
		void SetIsChanged(int fieldIndex, bool value);
		/// <summary>
		/// Gets the definition of the field at the index specified.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>the definition</returns>
		IFieldInfo GetFieldInfo(int fieldIndex);
		/// <summary>
		/// Gets the index of the field with the name specified.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>the index, or -1 if there's no such field</returns>
		int GetFieldIndex(string fieldName);
		/// <summary>
		/// Gets the names of the fields.
		/// </summary>
		/// <returns>the names</returns>
		IEnumerable<string> GetFieldNames();

		/// <summary>
		/// Gets or sets a value indicating whether a field was changed.
		/// </summary>
		bool IsDirty { get; set; }
		/// <summary>
		/// Gets or sets the field at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		new IEntityFieldCore this[int index] { get; set; }
		/// <summary>
		/// Gets the field with the name specified, or null.
		/// </summary>
		/// <param name="name">The name.</param>
		IEntityFieldCore this[string name] { get; }
		/// <summary>
		/// Gets the primary key fields.
		/// </summary>
		IList PrimaryKeyFields { get; }
		/// <summary>
		/// Gets the definitions of the primary key fields.
		/// </summary>
		List<IFieldInfo> PrimaryKeyFieldInfos { get; }
		/// <summary>
		/// Gets or sets the state of the entity the fields belong to.
		/// </summary>
		EntityState State { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether a field was changed in the current edit cycle.
		/// </summary>
		bool IsChangedInThisEditCycle { get; set; }
		/// <summary>
		/// Gets the number of fields.
		/// </summary>
		new int Count { get; }
	}
}
