using System;
using System.Runtime.Serialization;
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


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ORMLockTimeoutException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
