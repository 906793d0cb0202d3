using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Relation between a parameter of a query and an external parameter which receives its value after execution.
	/// </summary>
	public class ParameterParameterRelation
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="queryParameter">The parameter of the query.</param>
		/// <param name="externalParameter">The external parameter.</param>
		public ParameterParameterRelation(DbParameter queryParameter, DbParameter externalParameter)
		{
			this.QueryParameter = queryParameter;
			this.ExternalParameter = externalParameter;
		}


		/// <summary>
		/// Copies the value of the query parameter into the external parameter.
		/// </summary>
		public void TransferValue()
		{
			this.ExternalParameter.Value = this.QueryParameter.Value;
		}


		/// <summary>
		/// Gets the parameter of the query.
		/// </summary>
		public DbParameter QueryParameter { get; private set; }

		/// <summary>
		/// Gets the external parameter.
		/// </summary>
		public DbParameter ExternalParameter { get; private set; }
	}
}
