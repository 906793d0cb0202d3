namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Collections;
	using Interfaces=BRINENOR.EldeRia.Pro.DBDriverCore;


	/// <summary>
	/// This interface defines a generic database table, to provide a uniform method of accessing
	/// these objects throughout the project.
	/// </summary>
	public interface IDBTable
	{
		/// <summary>
		/// Access to the name of the table as represented in the backend db
		/// </summary>
		string TableName  { get; set;}

		/// <summary>
		/// Reference to the DBSchema this table object is a child of
		/// </summary>
		IDBSchema ContainingSchema  { get; set; }

		/// <summary>
		/// The date when the table was created.
		/// </summary>
		DateTime CreationDate  { get; set; }

		/// <summary>
		/// Provides access to the _fields member
		/// </summary>
		SortedList Fields  { get; set;}

		/// <summary>
		/// Provides access to the _foreignKeyConstraints member
		/// </summary>
		SortedList ForeignKeyConstraints  { get; set;}

		/// <summary>
		/// Provides access to the _uniqueConstraints member
		/// </summary>
		SortedList UniqueConstraints  { get; set;}

		/// <summary>
		/// Provides access to the _primaryKeyFields member
		/// </summary>
		SortedList PrimaryKeyFields  { get; set;}


		/// <summary>
		/// Returns the db field with name fieldName. If it's not present, null is returned.
		/// </summary>
		/// <param name="fieldName">Name of the field to search for</param>
		/// <returns>The field if found, null otherwise.</returns>
		IDBTableField GetFieldByFieldName(string fieldName);

		
		/// <summary>Collection of DBRelation type objects. These represent the logical FK relationships between table objects.</summary>
		ArrayList Relations { get; set;}

		/// <summary>hashtable with custom properties, for developer use only.</summary>
		Hashtable CustomProperties { get; }
	}
}
