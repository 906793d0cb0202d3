using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.DQE.SqlServer
{
	/// <summary>
	/// Retrieves specific information out of a SQL Server exception.
	/// </summary>
	public class SqlServerSpecificExceptionInfoRetriever : ExceptionInfoRetrieverBase
	{
		#region Methods
		/// <summary>
		/// Retrieves information from the passed in exception object, and will translate this information to 
		/// known exception info elements below and will store these translated pieces of information in the returned 
		/// Dictionary instance.
		/// </summary>
		/// <returns>Filled Dictionary if information specific to this retriever is available.</returns>
		/// <param name="dbSpecificException">The exception to retrieve the information from.</param>
		public override Dictionary<ExceptionInfoElement, object> GetExceptionInfo(Exception dbSpecificException)
		{
			// Only SqlException carries Number, Errors and Server, so any other exception type
			// yields null rather than a partial dictionary.
			SqlException specificException = dbSpecificException as SqlException;
			if(specificException==null)
			{
				return null;
			}
			// Each key is added once on a fresh dictionary, so Add cannot throw for a duplicate
			// key here.
			Dictionary<ExceptionInfoElement, object> toReturn = new Dictionary<ExceptionInfoElement, object>();
			toReturn.Add(ExceptionInfoElement.ErrorCode, specificException.ErrorCode);
			toReturn.Add(ExceptionInfoElement.ErrorNumber, specificException.Number);
			// Errors holds every SqlError raised by the batch, while Number reflects only one of
			// them.
			toReturn.Add(ExceptionInfoElement.ErrorsCollection, specificException.Errors);
			// Server is stored under Source so both retrievers report the origin under the same
			// key.
			toReturn.Add(ExceptionInfoElement.Source, specificException.Server);
			toReturn.Add(ExceptionInfoElement.Message, specificException.Message);
			toReturn.Add(ExceptionInfoElement.HelpLink, specificException.HelpLink);
			return toReturn;
		}
		#endregion

	}
}
