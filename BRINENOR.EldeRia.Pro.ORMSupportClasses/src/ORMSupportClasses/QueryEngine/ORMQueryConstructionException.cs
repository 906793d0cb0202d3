using System;
using System.Runtime.Serialization;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception thrown when a query can't be constructed from the elements specified.
	/// </summary>
	[Serializable]
	public class ORMQueryConstructionException : ORMException
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The message.</param>
		public ORMQueryConstructionException(string message) : base(message)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public ORMQueryConstructionException(string message, Exception innerException) : base(message, innerException)
		{
		}


		/// <summary>
		/// Deserialization CTor
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected ORMQueryConstructionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
