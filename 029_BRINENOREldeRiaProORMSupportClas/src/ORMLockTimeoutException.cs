using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception which is used to indicate a locking operation failed after a given amount of time. 
	/// </summary>
	[Serializable()]
	public class ORMLockTimeoutException : ORMException
	{
		/// <summary> CTor. Passes the standard message.</summary>
		public ORMLockTimeoutException() : base("Timeout waiting for lock")
		{
		}
	}
}
