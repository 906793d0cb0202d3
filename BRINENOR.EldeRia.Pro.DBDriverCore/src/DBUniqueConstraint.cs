using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Attributes;
using BRINENOR.EldeRia.Pro.Core.EventArguments;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class which models a single Unique Constraint meta-data object.
	/// </summary>
	public class DBUniqueConstraint : DBElementBase, ISerializableToXml, IDBRenameableElement
	{
		/// <summary>
		/// Not readonly, because DeserializeFromReader replaces it with a new member built from the
		/// stored name.
		/// </summary>
		private CommandifiedMember<string, DBUniqueConstraintChangeType> _constraintName;
		private readonly NotifyingKeyedCommandifiedList<DBTableField, string, DBTableFieldChangeType> _fields;
		private bool _eventsBound;
		private readonly MetaElementChangeTracker _changeTracker;

		/// <summary>
		/// CTor
		/// </summary>
		public DBUniqueConstraint() : this(string.Empty)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="constraintName">Name of the constraint.</param>
		public DBUniqueConstraint(string constraintName)
		{
			// The field list is keyed on FieldName, so renaming a contained field updates its key.
			this._fields = new NotifyingKeyedCommandifiedList<DBTableField, string, DBTableFieldChangeType>(f => f.FieldName, nameof(DBTableField.FieldName));
			this._constraintName = new CommandifiedMember<string, DBUniqueConstraintChangeType>(nameof(ConstraintName), DBUniqueConstraintChangeType.ConstraintName, constraintName);
			// The second argument, 1, is the flag that IDBRenameableElement.IsRenamed tests to
			// detect a rename.
			this._changeTracker = new MetaElementChangeTracker(0, 1, true);
			this.BindEvents();
		}


		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// Gives an empty string when there are no fields. Otherwise it reads AppliesToTable,
			// which must then be set.
			return this.Fields.Count <= 0 ? string.Empty : string.Format("{0}: {1} containing ({2})", this.ConstraintName, this.AppliesToTable.FullName, string.Join(", ", (from f in this.Fields select f.FullName).ToArray()));
		}
		
		
		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			if(!(obj is DBUniqueConstraint typedObj))
			{
				return false;
			}
			// they're considered equal if they contain the same fields.
			if(this._fields.Count != typedObj.Fields.Count)
			{
				return false;
			}
			var fieldsEqual = true;
			for(var i = 0; i < this._fields.Count; i++)
			{
				fieldsEqual&=this._fields.Contains(typedObj.Fields[i]);
			}
			return fieldsEqual;
		}


		/// <summary>
		/// Disposes the object.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// Clears the list after the base dispose, and the list's removal events still fire
			// through the handlers bound here.
			this.Fields.Clear();
		}


		/// <summary>
		/// Determines whether this instance is valid according to the rules defined.
		/// </summary>
		/// <returns>
		/// 	<see langword="true" /> if this instance is valid; otherwise, <see langword="false" />.
		/// </returns>
		public bool CheckIfIsValid()
		{
			// Uses the non-short-circuit &, so AppliesToTable is always read and must be set. A
			// constraint whose field set equals the primary key is invalid.
			return !this.MarkedForDeletion & !this.Fields.Any(f => f.MarkedForDeletion) &
				   !this.AppliesToTable.PrimaryKeyFields.SetEqual(this.Fields);
		}
		

		#region ISerializableToXml Members

		/// <summary>
		/// Serializes this instance to an XmlWriter
		/// </summary>
		/// <param name="serializer">Serializer to use</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("UniqueConstraint");
			serializer.Writer.WriteAttributeString("Name", this.ConstraintName);
			serializer.Writer.WriteOptionalAttributeString(nameof(CreatedByDesigner), CreatedByDesigner, XmlConvert.ToString(CreatedByDesigner));
			serializer.Writer.WriteOptionalAttributeString(nameof(MarkedForDeletion), MarkedForDeletion, XmlConvert.ToString(MarkedForDeletion));
			ChangeTracker.SerializeToWriter(serializer.Writer, ConstraintName);
			foreach(var field in this.Fields)
			{
				serializer.Writer.WriteStartElement("Field");
				serializer.Writer.WriteAttributeString("Name", field.FieldName);
				serializer.Writer.WriteEndElement();
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes a DBUniqueConstraint from an XmlReader using the containingTable object as the owner of the constraint use to deserialize into, not new columns.
		/// </summary>
		/// <param name="reader">Reader to read from.</param>
		/// <param name="containingTable">The containing table to search within.</param>
		public void DeserializeFromReader(XmlReader reader, DBTable containingTable)
		{
			try
			{
				base.Deserializing = true;
				// Unbound while reading so that adding fields raises no events. Events are bound
				// again only when reading succeeds.
				this.UnbindEvents();
				using(var localReader = reader.GetSubtreeReader())
				{
					// Replaces the member outright, so the rename tracking in
					// _constraintName_ValueChanged isn't triggered by the stored name. It also
					// runs while unbound, and BindEvents later attaches to the new member.
					this._constraintName = new CommandifiedMember<string, DBUniqueConstraintChangeType>(nameof(ConstraintName), DBUniqueConstraintChangeType.ConstraintName, localReader.GetMandatoryAttribute("Name"));
					CreatedByDesigner = localReader.GetOptionalAttribute("CreatedByDesigner", s => XmlConvert.ToBoolean(s));
					MarkedForDeletion = localReader.GetOptionalAttribute("MarkedForDeletion", s => XmlConvert.ToBoolean(s));
					this.ChangeTracker.DeserializeFromReader(localReader);
					// Each child element is taken as a Field reference. The field must already
					// exist in containingTable, so table fields have to be read before
					// constraints.
					while(localReader.ReadNext())
					{
						var fieldName = localReader.GetMandatoryAttribute("Name");
						var field = containingTable.FindFieldByName(fieldName);
						if(field == null)
						{
							var xsi = localReader.GetXmlSourceInfoForCurrentElement();
							throw new XmlException($@"Field '{fieldName}' not found in table '{containingTable.Name}' for Unique Constraint '{ConstraintName}'. Line {xsi.LineNumber}, Position {xsi.LinePosition}");
						}
						this.Fields.Add(field);
					}
				}
				this.BindEvents();
			}
			finally
			{
				base.Deserializing = false;
			}
		}

		#endregion


		/// <summary>
		/// Check if DDL change actions are required.
		/// </summary>
		/// <returns>True if DDL SQL export is required, false otherwise</returns>
		internal bool CheckIfDDLSQLExportActionIsRequired()
		{						
			// DDL work is required for a new constraint that isn't deleted, for any tracked change
			// such as a rename, or for deleting a constraint that already exists. A constraint
			// both created and deleted in the designer needs nothing.
			return (this.CreatedByDesigner && !this.MarkedForDeletion) || (this.ChangeTracker.TrackedChangeFlags != 0) || (this.MarkedForDeletion && !this.CreatedByDesigner);
		}
		
		
		/// <summary>
		/// Performs the post ddl SQL export actions: modify database structures so that they match the in-memory representation
		///  and reset all modification flags. Called after an export of a database structure.
		/// </summary>
		/// <returns>true if actions were performed, false otherwise</returns>
		internal bool PerformPostDDLSQLExportActions()
		{
			var toReturn = this.CheckIfDDLSQLExportActionIsRequired();
			if(toReturn)
			{
				// Clears CreatedByDesigner once exported, so the next check treats the constraint
				// as existing in the database.
				this.ChangeTracker.ResetChanges();
				CreatedByDesigner = false;
			}
			return toReturn;
		}


		/// <summary>
		/// Resets the change tracking for this instance, does not recursively resets changes in child objects.
		/// </summary>
		internal void ResetChangeTracker()
		{
			this.ChangeTracker.ResetChanges(0, string.Empty);
		}
		

		/// <summary>
		/// Binds to the change events exposed by this definition
		/// </summary>
		private void BindEvents()
		{
			if(this._eventsBound)
			{
				return;
			}
			this._constraintName.ValueChanged += this._constraintName_ValueChanged;
			this._fields.ContainedElementChanged += this._fields_ContainedElementChanged;
			this._fields.ContainedElementAdded += this._fields_ContainedElementAdded;
			this._fields.ContainedElementRemoved += this._fields_ContainedElementRemoved;
			this._eventsBound = true;
		}


		/// <summary>
		/// Unbinds from the change events exposed by this definition
		/// </summary>
		private void UnbindEvents()
		{
			if(!this._eventsBound)
			{
				return;
			}
			this._constraintName.ValueChanged -= this._constraintName_ValueChanged;
			this._fields.ContainedElementChanged -= this._fields_ContainedElementChanged;
			this._fields.ContainedElementAdded -= this._fields_ContainedElementAdded;
			this._fields.ContainedElementRemoved -= this._fields_ContainedElementRemoved;
			this._eventsBound = false;
		}



		#region Event handlers

		private void _fields_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			this.MarkElementAsChanged(DBUniqueConstraintChangeType.ContainedField);
			this.OnContainedElementChanged(sender, e);
		}

		private void _fields_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			this.OnContainedElementRemoved(sender, e);
		}

		private void _fields_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			this.OnContainedElementAdded(sender, e);
		}

		private void _constraintName_ValueChanged(object sender, MemberChangedEventArgs<DBUniqueConstraintChangeType, string> e)
		{
			this.MarkElementAsChanged(DBUniqueConstraintChangeType.ConstraintName);
			// Records the rename so that IDBRenameableElement can report the name from before the
			// change.
			this._changeTracker.TrackNameChange(e.NewValue, e.OriginalValue);
		}
		
		bool IDBRenameableElement.IsRenamed => this.ChangeTracker.HasTrackedChangesForFlag(1);
		string IDBRenameableElement.OriginalName => ((IDBRenameableElement)this).IsRenamed ? this.ChangeTracker.OriginalName : this.ConstraintName;
		string IDBRenameableElement.NewName => this.ConstraintName;

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets name of the constraint
		/// </summary>
		[AllowInFilter(0)]
		public string ConstraintName
		{
			get { return this._constraintName.MemberValue; }
			set { this._constraintName.MemberValue = value; }
		}


		/// <summary>
		/// Gets or sets table the constraint applies to.
		/// </summary>
		[AllowInFilter(1)]
		public DBTable AppliesToTable { get; set; }


		/// <summary>
		/// Gets the fields of the constraint.
		/// </summary>
		public IList<DBTableField> Fields => this._fields;


		/// <summary>
		/// Gets the element type definition, as defined by ContainedElementType
		/// </summary>
		protected internal override ContainedElementType TypeOfDBElement => ContainedElementType.UniqueConstraint;


		/// <summary>
		/// Gets the change tracker.
		/// </summary>
		internal MetaElementChangeTracker ChangeTracker => this._changeTracker;

		#endregion
	}
}
