using System;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a SelfServicing entity field: a field which also carries its own persistence information.
	/// </summary>
	public interface IEntityField : IEntityFieldCore, IFieldPersistenceInfo
	{
		/// <summary>
		/// Writes the field's value state as a new node of the document specified.
		/// </summary>
		/// <param name="aspects">The format aspects.</param>
		/// <param name="parentDocument">The document to create the node with.</param>
		/// <param name="fieldNode">The node created.</param>
		void WriteXml(XmlFormatAspect aspects, XmlDocument parentDocument, out XmlNode fieldNode);
	}
}
