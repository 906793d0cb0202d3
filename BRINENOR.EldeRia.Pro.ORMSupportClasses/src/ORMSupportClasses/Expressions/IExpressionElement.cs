using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an operand of an expression: a value, a field, an expression, a function call, a scalar query or a predicate.
	/// </summary>
	public interface IExpressionElement
	{
		/// <summary>
		/// Writes this element to the writer specified.
		/// </summary>
		/// <param name="writer">The writer.</param>
		void WriteXml(XmlWriter writer);
		/// <summary>
		/// Reads this element from the reader specified.
		/// </summary>
		/// <param name="reader">The reader.</param>
		void ReadXml(XmlReader reader);

		/// <summary>
		/// Gets or sets the kind of contents of this element.
		/// </summary>
		ExpressionElementType Type { get; set; }
		/// <summary>
		/// Gets or sets the contents of this element.
		/// </summary>
		object Contents { get; set; }
	}
}
