using System;
using System.Runtime.Serialization;


namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception raised when serialization optimization is used and a read operation is performed which would normally
	/// fetch the real value from the data source. This exception is raised to avoid fetching a value which was omitted from
	/// serialization. This allows developers to recognize when a field required other fields from the entity and to put these fields
	/// in the include field list.
	/// @since 2.6
	/// </summary>
	[Serializable()]
	public class ORMSerializationOptimizationException : ORMException
	{
		/// <summary>
		/// Only the message is kept; this type adds no state of its own, so serialization goes
		/// through the ORMException base unchanged.
		/// </summary>
		public ORMSerializationOptimizationException(string message)
			: base(message) { }

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		protected ORMSerializationOptimizationException(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}
}
