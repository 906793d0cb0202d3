using System;
using System.Data.Common;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.DQE.SqlServer
{
	/// <summary>
	/// Retrieves specific information out of a SQL Server CE exception.
	/// </summary>
	public class SqlServerCeSpecificExceptionInfoRetriever : ExceptionInfoRetrieverBase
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
			// SQL Server CE errors are matched through the common DbException base, so any
			// DbException is accepted here.
			DbException specificException = dbSpecificException as DbException;
			if(specificException==null)
			{
				return null;
			}
			Dictionary<ExceptionInfoElement, object> toReturn = new Dictionary<ExceptionInfoElement, object>();
			// No ErrorNumber entry is added, so callers must allow that key to be absent.
			toReturn.Add(ExceptionInfoElement.ErrorCode, specificException.ErrorCode);
			// DbException has no error list, so the exception's Data dictionary is stored in its
			// place.
			toReturn.Add(ExceptionInfoElement.ErrorsCollection, specificException.Data);
			toReturn.Add(ExceptionInfoElement.Source, specificException.Source);
			toReturn.Add(ExceptionInfoElement.Message, specificException.Message);
			toReturn.Add(ExceptionInfoElement.HelpLink, specificException.HelpLink);
			return toReturn;
		}
		#endregion
	}
}
