namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using Interfaces=BRINENOR.EldeRia.Pro.DBDriverCore;

	/// <summary>
	/// interface for any entity field element map in an entity mapping for a catalog 
	/// </summary>
	public interface IEntityFieldMapTargetElement : IDBField
	{
		/// <summary>
		/// Defines the default value for this field
		/// </summary>
		string DefaultValue  { get;}

		/// <summary>
		/// Indicates whether the field is a foreign key
		/// </summary>
		bool IsForeignKey  { get;}

		/// <summary>
		/// Indicates whether the member is a primary key.
		/// </summary>
		bool IsPrimaryKey  { get;}

		/// <summary>
		/// Indicates if this field accepts NULL as a value
		/// </summary>
		bool IsNullable  { get;}
	

		/// <summary>
		/// Specifies whether or not the table column is a timestamp value.
		/// </summary>
		bool IsTimeStamp  { get;}


		/// <summary>
		/// Read only property returns true if this field has a default value, false otherwise
		/// </summary>
		bool HasDefaultValue { get;}
		
		/// <summary>This bool specifies that the field is a computed column</summary>
		bool IsComputed { get;}

		
		/// <summary>This property specifies that the field is a identity column (e.g. Oracle Sequence like field)</summary>
		bool IsIdentity { get;}

		/// <summary>This property specifies that the field is a ROWGUID column (e.g. Oracle 8 feature)</summary>
		bool IsRowGUID { get;}		
		
		/// <summary>
		/// The EntityMapTargetElement containing this field.
		/// </summary>
		IEntityMapTargetElement Parent { get; }

		/// <summary>IDBSequence type object with the name of the sequence to use. If not supported, null.</summary>
		IDBSequence SequenceToUse { get; set; }
		
		/// <summary>
		/// Returns name of parent object this field map is defined for. Can be table or view name
		/// </summary>
		string ParentName { get; }

		/// <summary>
		/// Returns db representation of the type of the target field. 
		/// </summary>
		string DbTypeAsString { get; }

		/// <summary>
		/// Returns the length of this field
		/// </summary>
		int Length { get; }

		/// <summary>
		/// Returns the precision of this field
		/// </summary>
		int Precision { get; }

		/// <summary>
		/// Returns the scale of this field
		/// </summary>
		int Scale { get; }

		/// <summary>
		/// Returns the sequence name of this field
		/// </summary>
		string SequenceName { get; }
	}
}
