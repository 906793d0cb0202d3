using System;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the persistence information of a field: the target (table / view) column the field is mapped on and the database type
	/// information of that column. The dynamic query engine and its db specific creator use it to emit object names, column names and typed
	/// parameters.
	/// </summary>
	public interface IFieldPersistenceInfo
	{
		/// <summary>
		/// Gets the name of the catalog the target object is in. Empty if not applicable.
		/// </summary>
		string SourceCatalogName { get; }
		/// <summary>
		/// Gets the name of the schema the target object is in. Empty if not applicable.
		/// </summary>
		string SourceSchemaName { get; }
		/// <summary>
		/// Gets the name of the target object (table / view) the field is mapped on.
		/// </summary>
		string SourceObjectName { get; }
		/// <summary>
		/// Gets the name of the target column the field is mapped on.
		/// </summary>
		string SourceColumnName { get; }
		/// <summary>
		/// Gets a value indicating whether the target column is nullable.
		/// </summary>
		bool SourceColumnIsNullable { get; }
		/// <summary>
		/// Gets the name of the db type of the target column, as a name of the provider's db type enum (e.g. "NVarChar").
		/// </summary>
		string SourceColumnDbType { get; }
		/// <summary>
		/// Gets the maximum length of the target column (strings / byte arrays). 0 if not applicable.
		/// </summary>
		int SourceColumnMaxLength { get; }
		/// <summary>
		/// Gets the precision of the target column. 0 if not applicable.
		/// </summary>
		byte SourceColumnPrecision { get; }
		/// <summary>
		/// Gets the scale of the target column. 0 if not applicable.
		/// </summary>
		byte SourceColumnScale { get; }
		/// <summary>
		/// Gets a value indicating whether the target column is an identity column (its value is created by the database on insert).
		/// </summary>
		bool IsIdentity { get; }
		/// <summary>
		/// Gets the name of the sequence which produces the value of the target column on insert. Empty if none.
		/// </summary>
		string IdentityValueSequenceName { get; }
		/// <summary>
		/// Gets the type converter to use to convert the field value to the column value and back. Null if none.
		/// </summary>
		TypeConverter TypeConverterToUse { get; }
		/// <summary>
		/// Gets the .NET type of the values of the target column as the ADO.NET provider returns them.
		/// </summary>
		Type ActualDotNetType { get; }
	}
}
