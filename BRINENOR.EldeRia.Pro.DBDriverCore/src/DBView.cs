using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Attributes;
using BRINENOR.EldeRia.Pro.Core.Exceptions;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// The DBView class represents a view in a database schema.
	/// </summary>
	public class DBView : DBSchemaElement, ISerializableToXml, IProjectElementMapTargetElement
	{
		#region Class Member Declarations
		private readonly KeyedCommandifiedList<DBViewField, string> _fields;
		#endregion

		/// <summary>CTor</summary>
		public DBView() : this(null, String.Empty) { }

		/// <summary>CTor</summary>
		/// <param name="containingSchema">schema containing this view.</param>
		public DBView(DBSchema containingSchema) : this(containingSchema, String.Empty) { }


		/// <summary>CTor</summary>
		/// <param name="containingSchema">Schema containing this view</param>
		/// <param name="elementName">view name</param>
		public DBView(DBSchema containingSchema, DBElementName elementName) : this(containingSchema, elementName == null ? String.Empty : elementName.Name)
		{
			if(elementName != null)
			{
				string description = elementName.Description;
				// A description that is only whitespace is not stored. The null and empty check
				// comes first so that Trim is never called on null.
				if(!string.IsNullOrEmpty(description) && description.Trim().Length > 0)
				{
					CustomProperties.Add("Description", elementName.Description);
				}
			}
		}


		/// <summary>CTor</summary>
		/// <param name="containingSchema">schema containing this view.</param>
		/// <param name="viewName">view name</param>
		public DBView(DBSchema containingSchema, string viewName) : base(containingSchema)
		{
			// Fields are keyed on FieldName, so FindFirstByKey matches names only with exact case.
			_fields = new KeyedCommandifiedList<DBViewField, string>(f => f.FieldName, nameof(DBViewField.FieldName));
			this.Name = viewName;
		}


		/// <summary>Finds the DBViewField to the name specified. </summary>
		/// <param name="fieldName">Name of the DBViewField to find.</param>
		/// <returns>the DBViewField with the name specified or null if not found.</returns>
		/// <remarks>Matching is done case-sensitive</remarks>
		public DBViewField FindFieldByName(string fieldName)
		{
			return _fields.FindFirstByKey(fieldName);
		}


		/// <summary>Finds the DBViewField with the name specified. </summary>
		/// <param name="fieldName">Name of the DBViewField to find.</param>
		/// <param name="caseInsensitiveComparison">if true, the case of both the given name and the name of the DBViewFields is ignored.</param>
		/// <returns>the DBViewField with the name specified or null if not found.</returns>
		/// <remarks>This method is less performant than the FindFieldByName(string) overload</remarks>
		public DBViewField FindFieldByName(string fieldName, bool caseInsensitiveComparison)
		{
			if(caseInsensitiveComparison)
			{
				// Lowercasing both sides with the invariant culture keeps the match independent of
				// the current culture. This path scans every field, and it needs a non-null
				// fieldName and non-null field names.
				string toCompareWith = fieldName.ToLowerInvariant();
				return _fields.FirstOrDefault(f => f.FieldName.ToLowerInvariant() == toCompareWith);
			}
			else
			{
				return _fields.FindFirstByKey(fieldName);
			} 
		}


		/// <summary>
		/// for easy tracing during debugging etc. 
		/// </summary>
		/// <returns>string representation of the object</returns>
		public override string ToString()
		{
			return this.Name;
		}


		/// <summary>
		/// Serializes this instance to the XmlWriter object inside the ISerializer instance passed in.
		/// </summary>
		/// <param name="serializer">ISerializer instance containing the XmlWriter to use in serialization.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			// Writes the Name attribute, then Fields, then CustomProperties, inside a single
			// element.
			serializer.Writer.WriteStartElement(this.GetXmlElementName());
			serializer.Writer.WriteAttributeString("Name", this.Name);
			SerializeFields(serializer);
			this.CustomProperties.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes an instance of this class from the Xml reader passed in.
		/// </summary>
		/// <param name="reader">XmlReader to use for deserialization.</param>
		/// <param name="driverInstance">The driver instance calling this method</param>
		public void DeserializeFromReader(XmlReader reader, DBDriverBase driverInstance)
		{
			using(var subReader = reader.GetSubtreeReader())
			{
				// The source info is taken from the outer reader before the subtree reader moves,
				// so any wrapped error points at this view's element.
				var actionInfo = reader.GetXmlSourceInfoForCurrentElement();
				try
				{
					this.Name = subReader.GetMandatoryAttribute("Name");
					while(subReader.ReadNext())
					{
						// Child elements are matched by name, so their order does not matter when
						// reading and unknown elements are skipped.
						switch(subReader.LocalName)
						{
							case "Fields":
								DeserializeFields(subReader, driverInstance);
								break;
							case "CustomProperties":
								this.CustomProperties.DeserializeFromReader(subReader);
								break;
						}
					}
				}
				catch(XmlReadException)
				{
					throw;
				}
				catch(Exception ex)
				{
					throw new XmlReadException(ex, actionInfo);
				}
			}
		}


		/// <summary>
		/// Returns the Xml element name to use for this object, when serializing/deserializing
		/// </summary>
		protected virtual string GetXmlElementName()
		{
			// Derived types override this to use a different XML element name.
			return "View";
		}


		/// <summary>
		/// Returns the driver id to use during deserialization
		/// </summary>
		protected virtual string GetDriverIDUsed()
		{
			// driver ID isn't serialized with views, so we get it from our parent.
			return this.ContainingSchema.ParentCatalog.UsedDriverID;
		}


		/// <summary>
		/// Serializes the fields 
		/// </summary>
		private void SerializeFields(ISerializer serializer)
		{
			// An empty view writes no Fields element, and loading it then leaves Fields empty.
			if(this.Fields.Count <= 0)
			{
				return;
			}

			serializer.Writer.WriteStartElement("Fields");
			// Fields are written in ordinal order, and loading adds them back in that order
			// whatever the list's current order.
			foreach(DBViewField field in this.Fields.OrderBy(f => f.OrdinalPosition))
			{
				field.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}



		/// <summary>
		/// Deserializes the fields
		/// </summary>
		private void DeserializeFields(XmlReader reader, DBDriverBase driverInstance)
		{
			using(var subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					// Every child element of Fields is read as one field, and the field is linked
					// to this view after it has been added.
					DBViewField field = new DBViewField(false);
					field.DeserializeFromReader(subReader, driverInstance, this.ContainingSchema);
					this.Fields.Add(field);
					field.ParentView = this;
				}
			}
		}

		
		IProjectElementFieldMapTargetElement IProjectElementMapTargetElement.FindFieldByName(string fieldName)
		{
			return FindFieldByName(fieldName);
		}

		
		IProjectElementFieldMapTargetElement IProjectElementMapTargetElement.FindFieldByName(string fieldName, bool caseInsensitiveComparison)
		{
			return FindFieldByName(fieldName, caseInsensitiveComparison);
		}



		#region Class Property Declarations
		string IProjectElementMapTargetElement.Name { get { return Name; } }
		string IProjectElementMapTargetElement.FullName { get { return FullName; } }
		string IProjectElementMapTargetElement.FullNameWithCatalog { get { return FullNameWithCatalog; } }
		string IProjectElementMapTargetElement.FullNameForXml { get { return FullNameForXml; } }
		DBSchema IProjectElementMapTargetElement.ContainingSchema { get { return ContainingSchema; } }
		/// <summary>
		/// This needs a containing schema with a parent catalog. A view built with the
		/// parameterless constructor has no schema.
		/// </summary>
		string IProjectElementMapTargetElement.DriverID { get { return GetDriverIDUsed(); } }
		/// <summary>
		/// The cast needs the fields list to also implement the non-generic IList.
		/// </summary>
		System.Collections.IList IProjectElementMapTargetElement.Fields { get { return (System.Collections.IList)this.Fields; } }
		/// <summary>
		/// Each call returns a new empty list.
		/// </summary>
		IEnumerable<DBForeignKeyConstraint> IProjectElementMapTargetElement.ForeignKeyConstraints { get { return new List<DBForeignKeyConstraint>(); } }		// no constraints on views.
		IEnumerable<DBUniqueConstraint> IProjectElementMapTargetElement.UniqueConstraints { get { return new List<DBUniqueConstraint>(); } }				// no constraints on views.
		IEnumerable<IProjectElementFieldMapTargetElement> IProjectElementMapTargetElement.PrimaryKeyFields { get { return new List<IProjectElementFieldMapTargetElement>(); } }	// not applicable.
		CustomProperties IProjectElementMapTargetElement.CustomProperties { get { return CustomProperties; } }
		/// <summary>
		/// With a schema this gives the owner, a dot, and then the name, for example "dbo" and
		/// "Orders" give "dbo.Orders". Without a schema it gives only the name.
		/// </summary>
		[AllowInFilter(EldeRiaXmlContext.GlobalProject)]
		public override string FullName { get { return this.ContainingSchema == null ? this.Name : this.ContainingSchema.SchemaOwner + "." + this.Name; } }
		
		/// <summary>
		/// Gets a List with the fields of the view. MUTABLE. Empty by default.
		/// </summary>
		public IList<DBViewField> Fields { get { return _fields; } }
		
		/// <summary>Gets the type of element to be used for mapping.</summary>        
		protected virtual ProjectElementMapTargetElementType GetElementType { get { return ProjectElementMapTargetElementType.View; } }
		/// <summary>
		/// This goes through the virtual property so that derived types can report a different
		/// element type.
		/// </summary>
		ProjectElementMapTargetElementType IProjectElementMapTargetElement.ElementType { get { return GetElementType; } }
		
		/// <summary>
		/// Returns the ContainedElementType of this DBSchemaElement derived type in the ContainedElementType enum
		/// </summary>
		protected internal override ContainedElementType TypeOfDBElement { get { return ContainedElementType.DBView; } }
		#endregion
	}
}
