namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System.Collections;
	using Interfaces = BRINENOR.EldeRia.Pro.DBDriverCore;

	/// <summary>
	/// Generic interface which has to be implemented by any calss contained in the database catalog like field or parameter
	/// </summary>
	public interface IDBField 
	{
		/// <summary>field name</summary>
		string FieldName { get; set; }

		/// <summary>type description of data type</summary>
		IDBTypeDefinition TypeDefinition { get; set; }

		/// <summary>ordinal position of this field in the table.</summary>
		int OrdinalPosition { get; set; }

		/// <summary>Hashtable field with custom properties</summary>
		Hashtable CustomProperties { get; }
	}
}
