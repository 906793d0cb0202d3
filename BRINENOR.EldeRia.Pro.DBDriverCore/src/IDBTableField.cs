namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using Interfaces=BRINENOR.EldeRia.Pro.DBDriverCore;

	/// <summary>
	/// Interface to be implemented by table field type objects.
	/// </summary>
	public interface IDBTableField : IDBField
	{
		/// <summary>
		/// Defines the default value for this field
		/// </summary>
		string DefaultValue  { get; set; }

		/// <summary>
		/// Indicates whether the field is a foreign key
		/// </summary>
		bool IsForeignKey  { get; set;}

		/// <summary>
		/// Indicates whether the member is a primary key.
		/// </summary>
		bool IsPrimaryKey  { get; set;}

		/// <summary>
		/// Indicates if this field accepts NULL as a value
		/// </summary>
		bool IsNullable  { get; set; }
	

		/// <summary>
		/// Specifies whether or not the table column is a timestamp value.
		/// </summary>
		bool IsTimeStamp  { get; set;}


		/// <summary>
		/// Read only property returns true if this field has a default value, false otherwise
		/// </summary>
		bool HasDefaultValue { get; }
		
		/// <summary>This bool specifies that the field is a computed column</summary>
		bool IsComputed { get; set; }

		
		/// <summary>This property specifies that the field is a identity column (e.g. Oracle Sequence like field)</summary>
		bool IsIdentity { get; set;}

		/// <summary>This property specifies that the field is a ROWGUID column (e.g. Oracle 8 feature)</summary>
		bool IsRowGUID { get; set;}
		
		/// <summary>
		/// The Table containing this Field.
		/// </summary>
		IDBTable ParentTable { get; set; }

		/// <summary>IDBSequence type object with the name of the sequence to use. If not supported, null.</summary>
		IDBSequence SequenceToUse { get; set; }
	}
}
