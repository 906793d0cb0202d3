namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System.Collections;

	/// <summary>
	/// Generic interface which has to be implemented by a schema object.
	/// </summary>
	public interface IDBSchema
	{
		/// <summary>The owner name of the Schema</summary>
		string SchemaOwner { get; set; }

		/// <summary>The collection of tables</summary>
		SortedList Tables { get; set;}
		
		/// <summary>collection of Stored Procedures</summary>
		SortedList StoredProcedures { get; set;}
		
		/// <summary>collection of View objects</summary>
		SortedList Views { get; set;}

		/// <summary>collection of Sequence objects. If the driver doesn't support sequences as an rdbms aspect,
		/// this collection will always be empty.</summary>
		SortedList Sequences { get; }

		/// <summary>gets/sets the parent catalog object</summary>
		IDBCatalog ParentCatalog { get; set; }
	}
}
