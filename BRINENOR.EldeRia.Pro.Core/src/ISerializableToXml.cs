using System;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// Interface for elements which can serialize themselves to XML. Deserialization is done by a method on the
	/// element itself, as each element needs its own context for it.
	/// </summary>
	public interface ISerializableToXml
	{
		/// <summary>
		/// Serializes this instance to the writer of the serializer specified, including its own start and end element.
		/// </summary>
		/// <param name="serializer">The serializer to use.</param>
		void SerializeToWriter(ISerializer serializer);
	}
}
