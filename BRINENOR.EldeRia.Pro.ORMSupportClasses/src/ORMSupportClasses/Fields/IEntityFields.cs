using System.Collections.Generic;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a collection of SelfServicing entity fields.
	/// </summary>
	public interface IEntityFields : IEntityFieldsCore, IEnumerable<IEntityField>
	{
		/// <summary>
		/// Writes the field values as child nodes of the node specified.
		/// </summary>
		/// <param name="aspects">The format aspects.</param>
		/// <param name="parentDocument">The document to create the nodes with.</param>
		/// <param name="parentNode">The node to add the nodes to.</param>
		void WriteXml(XmlFormatAspect aspects, XmlDocument parentDocument, XmlNode parentNode);

		/// <summary>
		/// Gets or sets the field at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		new IEntityField this[int index] { get; set; }
	}
}
