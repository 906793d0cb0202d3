namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Collections;

	/// <summary>
	/// Generic interface for parameter objects, to be used in the creation of stored procedures.
	/// </summary>
	public interface IDBParameter  
	{
		/// <summary>access to the name of the parameter</summary>
		string ParameterName { get; set; }
		
		/// <summary>Type definition of the parameter type</summary>
		IDBTypeDefinition TypeDefinition { get; set; }


		/// <summary>
		/// Access to the ordinal position of the parameter in the collection of Parameters it's contained in.
		/// </summary>
		int OrdinalPosition { get; set; }

	
		/// <summary>hashtable with custom properties, set at design time or runtime. This is for developer use only.</summary>
		Hashtable CustomProperties { get; }		
	}
}
