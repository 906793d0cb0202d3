namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// interface for parameters to be used in sp's
	/// </summary>
	public interface IDBStoredProcedureParameter: IDBParameter
	{
		/// <summary>
		/// Access to the direction of the parameter, input, output, return value
		/// </summary>
		StoredProcedureParameterDirection Direction { get; set; }

		/// <summary>
		/// Access to the storedprocedure to which this parameter belongs
		/// </summary>
		IDBStoredProcedure ParentStoredProcedure { get; set; }

		/// <summary>
		/// if set, this parameter is used in the query to return resultset rows from the database.
		/// </summary>
		bool IsResultsetParameter { get; set; }
	}
}
