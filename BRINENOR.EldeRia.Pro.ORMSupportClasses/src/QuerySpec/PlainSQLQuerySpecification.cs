using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// A plain SQL query with its parameter values, as the source of a query (QueryFactoryCore.FromSql).
	/// </summary>
	public class PlainSQLQuerySpecification
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="sqlQuery">The SQL query.</param>
		/// <param name="parameterValues">The parameter values: null, or an object with one property per parameter, in the order of the parameters.</param>
		public PlainSQLQuerySpecification(string sqlQuery, object parameterValues)
		{
			ArgumentVerifier.CantBeNullOrEmpty(sqlQuery, "sqlQuery");
			this.SqlQuery = sqlQuery;
			this.ParameterValues = parameterValues;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the SQL query.</summary>
		public string SqlQuery { get; private set; }

		/// <summary>Gets the parameter values.</summary>
		public object ParameterValues { get; private set; }

		/// <summary>Gets or sets the alias of the query as a source.</summary>
		public string Alias { get; set; }
		#endregion
	}
}
