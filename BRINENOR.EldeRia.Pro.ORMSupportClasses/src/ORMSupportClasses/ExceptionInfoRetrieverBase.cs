using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class for Exception retrievers
	/// </summary>
	[Serializable]
	public abstract class ExceptionInfoRetrieverBase
	{
		/// <summary>
		/// Builds the exception string info.
		/// </summary>
		/// <param name="dbSpecificException">The DB specific exception.</param>
		public abstract Dictionary<ExceptionInfoElement, object> GetExceptionInfo(Exception dbSpecificException);
	}
}
