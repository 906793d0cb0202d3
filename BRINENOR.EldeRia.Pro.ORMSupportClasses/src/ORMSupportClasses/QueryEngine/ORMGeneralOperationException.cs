using System;
using System.Runtime.Serialization;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception thrown when a general operation of the runtime fails, e.g. when a provider factory can't be initialized.
	/// </summary>
	[Serializable]
	public class ORMGeneralOperationException : ORMException
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The message.</param>
		public ORMGeneralOperationException(string message) : base(message)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public ORMGeneralOperationException(string message, Exception innerException) : base(message, innerException)
		{
		}


		/// <summary>
		/// Deserialization CTor
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected ORMGeneralOperationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
