namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System.Collections;

	/// <summary>
	/// Basic Interface for any Catalog object, which provides access to the databasenames in the catalog and 
	/// the objects itself.
	/// </summary>
	public interface IDBCatalog
	{
		/// <summary>Provides access to the sorted collection of DBSchema type objects.</summary>
		SortedList DBSchemas { get; set; }

		/// <summary>gets / sets the catalog name</summary>
		string CatalogName { get; set; }
		
		/// <summary>gets / sets the owner name of the Catalog</summary>
		string CatalogOwner { get; set; }
	}
}
