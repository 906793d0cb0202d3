using System;
using System.Xml;
using System.Xml.Serialization;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Represents an element of an expression which can be a scalar query, a function call, an expression, a value or a field.
	/// </summary>
	[Serializable]
	public class ExpressionElement<T> : IExpressionElement, IXmlSerializable
		where T : class
	{
		#region Class Member Declarations
		private ExpressionElementType _type;
		private T _contents;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public ExpressionElement()
		{
			// A new element is a Value with no contents, so WriteXml emits only the ElementType
			// attribute and no Contents element.
			_type = ExpressionElementType.Value;
			_contents = null;
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfContents">Type of the contents.</param>
		/// <param name="contents">The contents.</param>
		public ExpressionElement(ExpressionElementType typeOfContents, T contents)
		{
			_type = typeOfContents;
			_contents = contents;
		}


		#region XML Serialization / Deserialization		
		private void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("ExpressionElement");	// <ExpressionElement ..
			// The type is stored as its integer value, so renumbering ExpressionElementType
			// members breaks reading XML written earlier.
			writer.WriteAttributeString("ElementType", ((int)_type).ToString());

			// Null contents produce no Contents element, and reading such XML leaves the contents
			// unchanged.
			if(_contents != null)
			{
				writer.WriteStartElement("Contents");
				// Types not listed below still write an empty Contents element.
				switch(_type)
				{
					case ExpressionElementType.Value:
						writer.WriteValueAsElement("Value", _contents);
						break;
					case ExpressionElementType.Field:
						((IEntityFieldCore)_contents).WriteDefinitionAsXml(writer);
						break;
					case ExpressionElementType.Expression:
					case ExpressionElementType.FunctionCall:
					case ExpressionElementType.ScalarQuery:
					case ExpressionElementType.Predicate:
						((IExpression)_contents).WriteXml(writer);
						break;
				}
				writer.WriteEndElement();		// </Contents>
			}
			writer.WriteEndElement();			// </ExpressionElement>
		}


		private void ReadXml(XmlReader reader)
		{
			using(var localReader = reader.GetSubtreeReader())
			{
				// The reader may be positioned just before the element, so one step reaches it.
				if(localReader.LocalName != "ExpressionElement")
				{
					localReader.Read();
				}
				// <ExpressionElement ..
				_type = (ExpressionElementType)XmlConvert.ToInt32(localReader.GetAttribute("ElementType"));
				while(localReader.ReadNext())
				{
					if(localReader.LocalName == "Contents")
					{
						DeserializeContentsFromXml(localReader);
					}
				}
			}
		}


		private void DeserializeContentsFromXml(XmlReader reader)
		{
			// An empty Contents element leaves the contents as they were.
			if(!reader.IsEmptyElement)
			{
				using(var contentsReader = reader.GetSubtreeReader())
				{
					contentsReader.ReadNext();	// go to first actual element
					switch(_type)
					{
						case ExpressionElementType.Value:
							// If the read object is not a T, the contents become null rather than
							// throwing.
							_contents = contentsReader.ReadElementAsObject() as T;
							break;
						case ExpressionElementType.Field:
							_contents = new EntityField2() as T;
							((IEntityFieldCore)_contents).ReadDefinitionFromXml(contentsReader);
							break;
						case ExpressionElementType.Expression:
						case ExpressionElementType.FunctionCall:
						case ExpressionElementType.ScalarQuery:
						case ExpressionElementType.Predicate:
							_contents = Expression.CreateInstanceFromXml(contentsReader) as T;
							break;
					}
				}
			}
		}


		/// <summary>
		/// Both interfaces route to the same private methods, so they produce and accept the same
		/// XML.
		/// </summary>
		void IExpressionElement.WriteXml(XmlWriter writer)
		{
			WriteXml(writer);
		}


		void IExpressionElement.ReadXml(XmlReader reader)
		{
			ReadXml(reader);
		}


		System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
		{
			// not used
			return null;
		}


		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			ReadXml(reader);
		}


		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			WriteXml(writer);
		}
		#endregion


		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the type of this element.
		/// </summary>
		public ExpressionElementType Type
		{
			get{return _type;}
			set{_type = value;}
		}

		/// <summary>
		/// Gets / sets the contents of this element. Defined as T, can be cast to the actual type.
		/// </summary>
		public T Contents
		{
			get{return _contents;}
			set{_contents = value;}
		}

		/// <summary>
		/// Gets / sets the contents of this element. Untyped.
		/// </summary>
		object IExpressionElement.Contents
		{
			get{return this.Contents;}
			// A non-null value that is not a T throws InvalidCastException; null is accepted.
			set{this.Contents = (T)value;}
		}
		#endregion
	}
}
