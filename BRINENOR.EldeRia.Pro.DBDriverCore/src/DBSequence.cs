using System;
using System.Linq;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Exceptions;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class which contains the data of a sequence in a database schema.
	/// </summary>
	public class DBSequence : DBSchemaElement, ISerializableToXml, IDBRenameableElement
	{
		#region Class Member Declarations
		private CommandifiedMember<string, DBSequenceChangeType> _name;
		private bool _eventsBound;
		private readonly MetaElementChangeTracker _changeTracker;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public DBSequence(DBSchema containingSchema) : this(containingSchema, string.Empty)
		{ }


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="sequenceName">Name of the sequence.</param>
		public DBSequence(string sequenceName) : this(null, sequenceName)
		{ }
		

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingSchema"></param>
		/// <param name="sequenceName"></param>
		public DBSequence(DBSchema containingSchema, string sequenceName) : base(containingSchema)
		{
			this._name = new CommandifiedMember<string, DBSequenceChangeType>("Name", DBSequenceChangeType.Name, sequenceName);
			this._changeTracker = new MetaElementChangeTracker(0, 1, true);
			this.BindEvents();
		}


		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to this instance. The sequences are equal
		/// when they have the same name and are in the same schema.
		/// </summary>
		/// <param name="obj">The <see cref="object"/> to compare with the current <see cref="object"/>.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="object"/> is equal to the current <see cref="object"/>; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Two sequences are equal if and only if their sequence name and schema are the same
			DBSequence compareSequence = obj as DBSequence;
			if(compareSequence == null)
			{
				return false;
			}
			// Casting to object compares the schema references, so any == overload on DBSchema
			// isn't used. Two sequences without a schema and with the same name are equal.
			return ((object)this.ContainingSchema == (object)compareSequence.ContainingSchema) &&
					(this.Name == compareSequence.Name);
		}


		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}


		/// <summary>
		/// Serializes itself to the writer specified in the serializer instance. Before this method is called, this object
		/// will have itself prepared the serializer to be able to write its data into the serializer's writer.
		/// </summary>
		/// <param name="serializer">Serializer to use to serialize the entity in.</param>
		/// <remarks>If the object implements nested elements, each object is responsible for writing its nested elements.</remarks>
		public void SerializeToWriter(BRINENOR.EldeRia.Pro.Core.ISerializer serializer)
		{
			//Create the XML element structure for this object.
			serializer.Writer.WriteStartElement("Sequence");
			serializer.Writer.WriteAttributeString("Name", this.Name);
			serializer.Writer.WriteOptionalAttributeString("CreatedByDesigner", this.CreatedByDesigner, System.Xml.XmlConvert.ToString(this.CreatedByDesigner));

			// call derived element serialization
			this.SerializeAdditionalAttributes(serializer);

			// The change log is written inside the Sequence element so DeserializeFromReader can
			// read it back from the same element.
			this._changeTracker.SerializeToWriter(serializer.Writer, this.Name);
			serializer.Writer.WriteEndElement();											// '\>'
		}


		/// <summary>
		/// Deserializes itself from the reader specified. The reader's current InnerXml holds the data for the object.
		/// </summary>
		/// <param name="localReader">Reader to read from</param>
		public void DeserializeFromReader(System.Xml.XmlReader localReader)
		{
			// Deserialize the object from XML data using the reader specified. 
			XmlSourceInfo sourceInfo = localReader.GetXmlSourceInfoForCurrentElement();
			try
			{
				this.Deserializing = true;
				// The handler must be removed from the current _name before it is replaced, or it
				// would stay attached to the old member. Loading the name into a fresh member also
				// keeps it from being tracked as a rename.
				this.UnbindEvents();
				this._name = new CommandifiedMember<string, DBSequenceChangeType>("Name", DBSequenceChangeType.Name, localReader.GetMandatoryAttribute("Name"));
				this.CreatedByDesigner = localReader.GetOptionalAttribute<bool>("CreatedByDesigner", s => System.Xml.XmlConvert.ToBoolean(s));

				//call derived element Deserialization
				this.DeserializeAdditionalAttributes(localReader);

				//rebuild the change tracking log by reading from the localReader.
				this._changeTracker.DeserializeFromReader(localReader);

				// Binds the handler to the newly created _name member.
				this.BindEvents();
			}
			catch(XmlReadException)
			{
				// XmlReadException is rethrown as is so it isn't wrapped twice. Other exceptions
				// are wrapped with the element's source info.
				throw;
			}
			catch(Exception ex)
			{
				throw new XmlReadException(ex, sourceInfo);
			}
			finally
			{
				// Deserializing is always reset, whether the load succeeded or failed.
				this.Deserializing = false;
			}
		}


		/// <summary>
		/// Checks if this element needs a DDL SQL export action when exporting SQL as DDL SQL.
		/// </summary>
		/// <returns>true if the element is created by the designer and isn't marked for deletion, if the element is
		/// marked for deletion and wasn't created by the designer or when the element has change flags set. False otherwise</returns>
		internal bool CheckIfDDLSQLExportActionIsRequired()
		{
			// Returns true when the element has tracked changes, was created by the designer and
			// isn't marked for deletion, or exists in the database and is marked for deletion. A
			// designer-created element that is marked for deletion and has no changes gives false,
			// as does an unchanged existing element.
			if((!this.CreatedByDesigner || this.MarkedForDeletion) && (this._changeTracker.TrackedChangeFlags == 0))
			{
				return this.MarkedForDeletion && !this.CreatedByDesigner;
			}
			return true;
		}


		/// <summary>
		/// Performs post DDL SQL export actions, if any
		/// </summary>
		/// <returns>true if there was an export action pending on this element, false otherwise</returns>
		internal bool PerformPostDDLSQLExportActions()
		{
			bool exportActionNeeded = this.CheckIfDDLSQLExportActionIsRequired();
			if(exportActionNeeded)
			{
				// After the export the element counts as existing in the database, so its changes
				// and designer flag are cleared and the next check gives false until something
				// changes again.
				this._changeTracker.ResetChanges();
				this.CreatedByDesigner = false;
			}
			return exportActionNeeded;
		}


		/// <summary>
		/// Binds to the events of the field values.
		/// </summary>
		private void BindEvents()
		{
			// The guard keeps the handler from being attached twice, which would track each rename
			// twice.
			if(!_eventsBound)
			{
				this._name.ValueChanged += new EventHandler<MemberChangedEventArgs<DBSequenceChangeType, String>>(_sequenceName_ValueChanged);
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the events of the fields
		/// </summary>
		private void UnbindEvents()
		{
			if(_eventsBound)
			{
				this._name.ValueChanged -= new EventHandler<MemberChangedEventArgs<DBSequenceChangeType, String>>(_sequenceName_ValueChanged);
				_eventsBound = false;
			}
		}


		/// <summary>
		/// Eventhandler for the ValueChanged event of the sequence name property.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs&lt;SD.EldeRia.Pro.DBDriverCore.DBSequenceChangeType, System.String&gt;"/> instance containing the event data.</param>
		private void _sequenceName_ValueChanged(object sender, MemberChangedEventArgs<DBSequenceChangeType, String> e)
		{
			this.MarkElementAsChanged(e.TypeOfChange);
			// track the change in the change tracker

			this._changeTracker.TrackNameChange(e.NewValue, e.OriginalValue);		// OriginalValue is the oldValue
		}


		#region Properties
		#region Implementation of IDBRenameableElement
		bool IDBRenameableElement.IsRenamed
		{
			// Bit 0x1 of the tracked change flags marks a name change. The mask leaves only that
			// bit, so comparing with 1 is the same as testing it.
			get { return ((this._changeTracker.TrackedChangeFlags & 0x1) == 1); }
		}


		string IDBRenameableElement.OriginalName
		{
			// When there has been no rename, the current name is the original name.
			get { return ((IDBRenameableElement)this).IsRenamed ?  this._changeTracker.OriginalName : this.Name; }
		}


		string IDBRenameableElement.NewName
		{
			get { return this.Name; }
		}
		#endregion


		/// <summary>
		/// Gets or sets the name of the sequence.
		/// </summary>
		/// <value>The name.</value>
		public override string Name
		{
			get
			{
				return this._name.MemberValue;
			}
			set
			{
				this._name.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets the full name, consisting of both name and schema in a formatted way which is fit for use in displaying
		/// this object's name (e.g. treeview display)
		/// </summary>
		/// <value>The full name.</value>
		public override string FullName
		{
			get
			{
				// For example, schema owner "dbo" and name "Seq1" give "dbo.Seq1". Without a
				// schema only the name is returned.
				return this.ContainingSchema != null ? "{0}.{1}".AsFormatted(this.ContainingSchema.SchemaOwner, this.Name) : this.Name;
			}
		}


		/// <summary>
		/// Gets the full name with embedded catalog/schema/sequencename, a ':'-delimited combination, fit for use in xml
		/// </summary>
		/// <value>The full name for XML.</value>
		public override string FullNameForXml
		{
			get
			{
				// For example, "Cat1:dbo:Seq1". When a schema is set, its ParentCatalog must not
				// be null.
				return ((this.ContainingSchema != null) ? (string.Format("{0}:{1}:{2}", this.ContainingSchema.ParentCatalog.CatalogName, this.ContainingSchema.SchemaOwner, 
																this.Name)) : this.Name);
			}
		}


		/// <summary>
		/// Gets the full name with embedded catalog/schema/sequencename, a ':'-delimited combination, including the catalog, fit for use in xml
		/// </summary>
		/// <value>The full name for XML.</value>
		public override string FullNameForXmlWithCatalog
		{
			// FullNameForXml already includes the catalog.
			get { return this.FullNameForXml; }
		}


		/// <summary>
		/// Gets the type of the DB element.
		/// </summary>
		/// <value>The type of the DB element.</value>
		protected internal override ContainedElementType TypeOfDBElement
		{
			get { return ContainedElementType.Sequence; }
		}
		#endregion
	}
}
