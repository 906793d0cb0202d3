namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;

	/// <summary>
	/// Generic interface for column objects, to be used in resultsets of stored procedures
	/// </summary>
	public interface IDBResultsetColumn
	{
		/// <summary>Exposes the Column's name</summary>
		string ColumnName { get; set; }

		/// <summary>Provides access to the member _columnNetType. Previously this member was a string with the columntype,
		/// but this caused errors with providers which aren't completly OLE DB sql engine compliant, like Informix.</summary>
		Type ColumnNetType  { get; set; }
		
		/// <summary>The ordinal/positional value</summary>
		int OrdinalPosition { get; set; }	
	
		/// <summary>Access to the SP object which this Column belongs to</summary>
		IDBStoredProcedure ReturnedByStoredProcedure { get; set; }


		/// <summary>
		/// Maximum length value of this column
		/// </summary>
		int MaxLength { get; set; }
	}
}
