// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// The kinds of names of a database to return.
	/// </summary>
	public enum NameTypeToReturn
	{
		/// <summary>The name a user reads, e.g. "PostgreSql".</summary>
		Friendly,
		/// <summary>The ID of the database's driver.</summary>
		DriverID
	}
}
