using System;
using System.Runtime.Serialization;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception thrown when a field of a new entity is read before it was set, while MakeInvalidFieldReadsFatal is set.
	/// </summary>
	[Serializable]
	public class ORMInvalidFieldReadException : ORMException
	{
		/// <summary> CTor. Passes the passed on message.</summary>
		/// <param name="message">The message.</param>
		public ORMInvalidFieldReadException(string message) : base(message)
		{
		}


		/// <summary>For serialization support</summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected ORMInvalidFieldReadException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
