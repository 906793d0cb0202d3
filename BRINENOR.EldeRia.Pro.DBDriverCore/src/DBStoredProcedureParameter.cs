using System;
using System.Data;
using System.Linq;
using BRINENOR.EldeRia.Pro.Core.Attributes;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.EldeRia.Pro.Core;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class for holding info about a parameter of a stored procedure
	/// </summary>
	public class DBStoredProcedureParameter : DBElementBase, ISerializableToXml, IProjectElementFieldMapTargetElement
	{
		#region Class Member Declarations

		/// <summary> 
		/// The name of the parameter, without @ 
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.Name)]
		public string ParameterName { get; set; }

		/// <summary>
		/// Typedefinition of the parameter
		/// </summary>
		public DBTypeDefinition TypeDefinition { get; set; }

		/// <summary>
		/// flag which indicates if this parameter defines a single row resultset
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.IsResultsetParameter)]
		public bool IsResultsetParameter { get; set; }

		/// <summary>
		/// Direction of the parameter
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.Direction)]
		public ParameterDirection Direction { get; set; }

		/// <summary> 
		/// ordinal position of the parameter, where position is relative to the other parameters in the collection
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.OrdinalPosition)]
		public int OrdinalPosition { get; set; }

		/// <summary> Gets / sets the stored procedure this parameter is contained in</summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.ParentStoredProcedure)]
		public virtual DBStoredProcedure ParentStoredProcedure { get; set; }
		#endregion

		
		#region Class Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public DBStoredProcedureParameter()
			: this(string.Empty, new DBTypeDefinition(), string.Empty)
		{
		}

		/// <summary> c'tor</summary>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <param name="typeDefinition">The type definition.</param>
		public DBStoredProcedureParameter(string parameterName, DBTypeDefinition typeDefinition)
			: this(parameterName, typeDefinition, string.Empty)
		{
		}

		/// <summary> c'tor</summary>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <param name="typeDefinition">The type definition.</param>
		/// <param name="description">The description.</param>
		public DBStoredProcedureParameter(string parameterName, DBTypeDefinition typeDefinition, string description)
		{
			// New instances default to InputOutput, but a loaded parameter whose XML has no
			// Direction attribute becomes Input, so the two defaults differ.
			Direction = ParameterDirection.InputOutput;
			ParameterName = parameterName;
			TypeDefinition = typeDefinition;
			if(!string.IsNullOrEmpty(description))
			{
				// The description is kept only as a custom property, and only when non-empty, so
				// parameters without one add no entry.
				CustomProperties["Description"] = description;            
			}
		}
		#endregion


		#region Methods for Serialization and deserialization
		/// <summary>
		/// Serializes this object instance to XML using the XML writer contained in the serializer. Serialization is part of a number of XML graph
		/// elements, therefore this object should not write a document tag or root element as the serializer implementation handles this.
		/// </summary>
		/// <param name="serializer">Serializer to use to serialize this object.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			// Only this element is written; the document and root element are the serializer's
			// responsibility.
			serializer.Writer.WriteStartElement("Parameter");
			serializer.Writer.WriteAttributeString("Name", ParameterName);
			// Direction is written as its integer value so the reader's ToInt32 cast restores it;
			// renumbering ParameterDirection would break existing project files.
			serializer.Writer.WriteOptionalAttributeString("Direction", (int)Direction, System.Xml.XmlConvert.ToString((int)Direction));
			serializer.Writer.WriteAttributeString("Ordinal", System.Xml.XmlConvert.ToString(OrdinalPosition));
			serializer.Writer.WriteOptionalAttributeString("IsResultsetParameter", IsResultsetParameter, System.Xml.XmlConvert.ToString(IsResultsetParameter));

			// The type definition is written straight after the attributes, and the reader
			// consumes it right after reading them, so this order must match
			// DeserializeFromReader.
			TypeDefinition.SerializeToWriter(serializer);
			CustomProperties.SerializeToWriter(serializer);

			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// De-serializes the object from XML using the reader specified using the driver instance specified. All sub items are serialized as well so this method
		/// restores the complete tree of objects under this object.
		/// </summary>
		/// <param name="reader">Reader to read XML data from.</param>
		/// <param name="driverInstance">Driver to use, needed to instantiate objects not defined in this driver</param>
		public void DeserializeFromReader(System.Xml.XmlReader reader, DBDriverBase driverInstance)
		{
			// A subtree reader keeps this method from reading past the end of this Parameter
			// element into sibling parameters.
			using(System.Xml.XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				this.ParameterName = subTreeReader.GetMandatoryAttribute("Name");
				// A missing Direction attribute falls back to Input, not the InputOutput default
				// set in the constructor; the enum is stored as its integer value, e.g. "1" for
				// Input.
				this.Direction = subTreeReader.GetOptionalAttribute<ParameterDirection>("Direction", s => ((ParameterDirection)System.Xml.XmlConvert.ToInt32(s)), ParameterDirection.Input);
				this.IsResultsetParameter = subTreeReader.GetOptionalAttribute<bool>("IsResultsetParameter", s => System.Xml.XmlConvert.ToBoolean(s));
				// Ordinal is mandatory and must be a valid integer; a missing or malformed value
				// fails the load.
				this.OrdinalPosition = System.Xml.XmlConvert.ToInt32(subTreeReader.GetMandatoryAttribute("Ordinal"));

				// This expects the type definition to come before any other child element;
				// CustomProperties is then found by scanning the remaining nodes.
				this.TypeDefinition.DeserializeFromReader(subTreeReader, driverInstance);
				// Unknown child elements are skipped, so files carrying extra elements still load.
				while(subTreeReader.ReadNext())
				{
					switch(subTreeReader.LocalName)
					{
						case "CustomProperties":
							this.CustomProperties.DeserializeFromReader(subTreeReader);
							break;
						default:
							break;
					}
				}
			}
		}

		#endregion


		/// <summary>Returns a <see cref="System.String"/> that represents this instance.</summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string ToString()
		{
			// Returns the bare name, without the procedure prefix that FullName adds.
			return this.ParameterName;
		}



		#region Properties from IDBElement
		/// <summary>
		/// gets DefaultValue
		/// </summary>
		public string DefaultValue 
		{
			// Parameters carry no column semantics, so the column-style flags below are fixed
			// values rather than stored state.
			get { return string.Empty; }
		}

		/// <summary>
		/// gets IsForeignKey
		/// </summary>
		public bool IsForeignKey 
		{
			get { return false; }
		}

		/// <summary>
		/// gets IsPrimaryKey
		/// </summary>
		public bool IsPrimaryKey 
		{
			get { return false; }
		}

		/// <summary>
		/// gets IsNullable
		/// </summary>
		public bool IsNullable 
		{
			get { return false; }
		}

		/// <summary>
		/// gets IsTimeStamp
		/// </summary>
		public bool IsTimeStamp 
		{
			get { return false; }
		}

		/// <summary>
		/// gets HasDefaultValue
		/// </summary>
		public bool HasDefaultValue 
		{
			get { return false; }
		}

		/// <summary>
		/// gets IsComputed
		/// </summary>
		public bool IsComputed 
		{
			get { return false; }
		}

		/// <summary>
		/// gets IsIdentity
		/// </summary>
		public bool IsIdentity 
		{
			get { return false; }
		}

		/// <summary>
		/// gets IsRowGUID
		/// </summary>
		public bool IsRowGUID 
		{
			get { return false; }
		}


		/// <summary>
		/// gets the parent object of this object. For data elements this is the stored procedure this object belongs to.
		/// </summary>
		public IProjectElementMapTargetElement Parent
		{
			// Exposes the owning stored procedure as the mapping parent; null until the parameter
			// is attached to one.
			get { return this.ParentStoredProcedure; }
		}


		/// <summary>
		/// Gets / sets whether this element was created by the designer. Parameters are never created by the designer, so setting it always stores false.
		/// </summary>
		public override bool CreatedByDesigner
		{
			get { return base.CreatedByDesigner; }
			// Any value assigned is ignored and false is stored instead.
			set { base.CreatedByDesigner = false; }
		}


		/// <summary>
		/// Gets the type of the DB element.
		/// </summary>
		/// <value>The type of the DB element.</value>
		protected internal override ContainedElementType TypeOfDBElement
		{
			get { return ContainedElementType.StoredProcedureParameter; }
		}
		#endregion
		

		#region Properties used in filters
		/// <summary>
		/// gets DBType
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.DBType)]
		public string DbTypeAsString
		{
			get { return this.TypeDefinition.DBTypeAsString; }
		}

		/// <summary>
		/// gets NETType
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.NETType)]
		public string NETTypeAsString
		{
			// Requires TypeDefinition to resolve to a .NET type; a null type here would throw when
			// filtering on this property.
			get { return this.TypeDefinition.DBTypeAsNETType.FullName; }
		}

		/// <summary>
		/// gets Length
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.Length)]
		public int Length
		{
			get { return this.TypeDefinition.Length;}
		}

		/// <summary>
		/// gets Precision
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.Precision)]
		public int Precision
		{
			get { return this.TypeDefinition.Precision;}
		}

		/// <summary>
		/// gets Scale
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.Scale)]
		public int Scale
		{
			get { return this.TypeDefinition.Scale;}
		}

		/// <summary>
		/// gets UDTName
		/// </summary>
		[AllowInFilter((int)DBElementPropertyForFiltering.UDTName)]
		public string UDTName
		{
			get { return this.TypeDefinition.UDTName; }
		}

		/// <summary>
		/// This is the field name (where field == element name, e.g. proc param, tablefield, etc.)
		/// </summary>
		public string FieldName { get { return this.ParameterName; } }

		/// <summary>
		/// Full name of the field / element. This is composed of the path of the element, e.g. TableName.ColumnName. Used for mapping.
		/// </summary>
		public override string FullName { get { return string.Format("{0}.{1}", this.ParentStoredProcedure.FullName, this.ParameterName); } }
		#endregion


		#region Class Explicitly implemented IProjectElementFieldMapTargetElement  interface members

		DBTypeDefinition IProjectElementFieldMapTargetElement.TypeDefinition
		{
			get{ return this.TypeDefinition; }
		}

		int IProjectElementFieldMapTargetElement.OrdinalPosition
		{
			get{ return this.OrdinalPosition; }
		}

		CustomProperties IProjectElementFieldMapTargetElement.CustomProperties
		{
			get{ return this.CustomProperties; }
		}

		/// <summary>
		/// Gets the direction of the element as it was defined in the source item, e.g. input parameter. The values defined in this direction aren't always
		/// very useful, e.g. an input parameter can be used for output from a stored procedure.
		/// </summary>
		ParameterDirection IProjectElementFieldMapTargetElement.Direction
		{
			get { return this.Direction; }
		}

		/// <summary>
		/// Gets the default sequence of this element. A stored procedure parameter has no default sequence, so this returns null.
		/// </summary>
		DBSequence IProjectElementFieldMapTargetElement.DefaultSequence { get { return null; } }
		#endregion
	}
}
