using System;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception to indicate that an operation on a field can't be executed due to the field's value being null (Nothing in vb.net). 
	/// </summary>
	[Serializable()]
	public class ORMFieldIsNullException : ORMException
	{
		/// <summary> CTor. Passes the passed on message.</summary>
		/// <param name="message">The message.</param>
		public ORMFieldIsNullException(string message) : base(message)
		{
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ORMFieldIsNullException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
