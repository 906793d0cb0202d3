using System;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception to indicate that the value in a field object is read-only and can't be modified in the manner an operation is tried to attempt. 
	/// </summary>
	[Serializable()]
	public class ORMFieldIsReadonlyException : ORMException
	{
		/// <summary> CTor. Passes the passed on message.</summary>
		/// <param name="message">The message.</param>
		public ORMFieldIsReadonlyException(string message) : base(message)
		{
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ORMFieldIsReadonlyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
