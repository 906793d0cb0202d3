namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Collections;
	using Interfaces=BRINENOR.EldeRia.Pro.DBDriverCore;

	/// <summary>
	/// Interface which has to be implemented by a view object.
	/// </summary>
	public interface IDBView
	{
		/// <summary>views name</summary>
		string ViewName  { get; set; }

		/// <summary>according to a rdbms implementation this property could be set.</summary>
		bool IsSystemView  { get; set; }

		/// <summary>Reference to the DBSchema this view object is a child of</summary>
		IDBSchema ContainingSchema  { get; set; }
		
		/// <summary>date this view was created.</summary>
		DateTime CreationDate  { get; set; }
		
		/// <summary>sorted collection of fields of this view.</summary>
		SortedList Fields  { get; set;}

		/// <summary>text of the view's def as a string</summary>
		string ViewDefinition  { get; set; }


		/// <summary>Returns the db field with name fieldName. If it's not present, null is returned.</summary>
		/// <param name="fieldName">Name of the field to search for</param>
		/// <returns>The field if found, null otherwise.</returns>
		IDBViewField GetFieldByFieldName(string fieldName);

		/// <summary>hashtable with custom properties, for developer use only.</summary>
		Hashtable CustomProperties { get; }
	}
}
