namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Collections;

	/// <summary>
	/// Generic interface for procedure objects.
	/// </summary>
	public interface IDBStoredProcedure
	{
		/// <summary>
		/// Access to the name of the procedure
		/// </summary>	
		string StoredProcedureName  { get; set; }

		/// <summary>
		/// collection containing the parameter objects of this procedure. 
		/// </summary>
		SortedList Parameters { get; set;}

		/// <summary>
		/// Access to the IDBschema object this SP is contained in.
		/// </summary>
		IDBSchema ContainingSchema { get; set; }

		/// <summary>
		/// Flag which marks the procedure as external.
		/// </summary>
		bool IsExternal  { get; set; }

		/// <summary>
		/// Is true when this SP is a system procedure, otherwise false.
		/// </summary>
		bool IsSystemStoredProcedure  { get; set; }

		/// <summary>Definition of the sp in RDBMS's create statement syntax.</summary>
		string StoredProcedureDefinition  { get; set; }


		/// <summary>
		/// Access to how many resultsets this SP returns. The user can thus see which SP can actually be used in a retrieval query.
		/// </summary>
		int AmountResultsets  { get; set; }


		/// <summary>Method which manually sets the amount of resultsets a SP returns. This is used if the sp can't be tested or the developer
		/// wants to setup the resultset info
		/// </summary>
		/// <param name="amountResultsets">Amount of resultsets the sp should have. If this sp is to be used for retrieval, supply a value > 0.</param>
		void SetAmountResultsetsManually(int amountResultsets);


		/// <summary>
		/// Event which is raised when the sp has been changed. The sp is changed when the amountresultsets
		/// is changed or resultset columns are added etc.
		/// </summary>
		event System.EventHandler  StoredProcedureChanged;

		
		/// <summary>Bool which indicates wheter the amount of resultsets of this sp is set manually or not.</summary>
		bool AmountResultsetsSetManually { get; set; }


		/// <summary>hashtable with custom properties, for developer use only.</summary>
		Hashtable CustomProperties { get; }
	}
}
