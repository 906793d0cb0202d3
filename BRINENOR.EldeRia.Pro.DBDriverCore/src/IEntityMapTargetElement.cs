namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Collections;

	/// <summary>
	/// interface for entity map element, which is a table or a view
	/// </summary>
	public interface IEntityMapTargetElement
	{
	
		/// <summary>
		/// Access to the value of the name of the view / table in the used catalog to which the entity will be mapped.
		/// </summary>
		string Name{ get;}

		/// <summary>
		/// Is true when the VIEW / Table is a system VIEW / Table. Hence not to be used for
		/// direct catalog applications.
		/// </summary>
		bool IsSystemElement{ get;}

		/// <summary>
		/// Access to the IDBSchema in which this view / table is defined.
		/// </summary>
		IDBSchema ContainingSchema{ get;}

		/// <summary>
		/// The date when the view / table was created.
		/// </summary>
		DateTime CreationDate  { get; }

		/// <summary>
		/// Access to the Fields belonging to this view / Table
		/// </summary>
		SortedList Fields  { get;}

		/// <summary>
		/// provides access to the _foreignKeyConstraints member. Not used for views
		/// </summary>
		SortedList ForeignKeyConstraints  { get;}

		/// <summary>
		/// Provides access to the _uniqueConstraints member. Not used for views
		/// </summary>
		SortedList UniqueConstraints  { get;}

		/// <summary>
		/// Provides access to the _primaryKeyFields member. Not used for views
		/// </summary>
		SortedList PrimaryKeyFields  { get;}

		/// <summary>
		/// Searches this element for an entityfieldmap with name fieldName and returns it. If it's not found, it returns null.
		/// </summary>
		/// <param name="fieldName">Name of the field to search for</param>
		/// <returns>EntityFieldMapTargetElement type object with name fieldName or null if not found.</returns>
		IEntityFieldMapTargetElement GetFieldMapTargetByFieldName(string fieldName);

		/// <summary>
		/// Provides access to the member _relations. Not used for views
		/// </summary>
		ArrayList Relations { get;}

		/// <summary>
		/// hashtable with custom properties, for developer use only
		/// </summary>
		Hashtable CustomProperties { get; }

		/// <summary>
		/// provides access to the type of object mapped by this mapping target element
		/// </summary>
		EntityMapTargetElementType ElementType {get;}
	}
}
