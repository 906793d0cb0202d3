using System.Data;
using System.Xml;
using System.Xml.Serialization;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Attributes;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using System;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class for modeling actual / in memory table fields.
	/// </summary>
	public class DBTableField : DBField, IProjectElementFieldMapTargetElement, IDBRenameableElement
	{
		#region Class member declarations

		private CommandifiedMember<bool, DBTableFieldChangeType> _isPrimaryKey;
		private CommandifiedMember<string, DBTableFieldChangeType> _defaultValue;
		private CommandifiedMember<bool, DBTableFieldChangeType> _hasDefaultValue;
		private bool _eventsBound;

		#endregion

		/// <summary>
		/// Default CTor, inits comparer and type.
		/// </summary>
		public DBTableField()
			: this(string.Empty, new DBTypeDefinition(), string.Empty, false, false, 0) {}

		/// <summary>
		/// CTor which allows to specify whether to attach propertychanged event handlers or not.
		/// </summary>
		/// <param name="bindEvents"></param>
		internal DBTableField(bool bindEvents)
			: this(string.Empty, new DBTypeDefinition(), string.Empty, false, false, 0, bindEvents) {}

		/// <summary>
		/// CTor with fieldname only
		/// </summary>
		/// <param name="fieldName">name of the field</param>
		public DBTableField(string fieldName)
			: this(fieldName, new DBTypeDefinition(), string.Empty, false, false, 0) {}

		/// <summary>
		/// CTor with field name and type
		/// </summary>
		/// <param name="fieldName">name of the field</param>
		/// <param name="typeDefinition">The type def.</param>
		public DBTableField(string fieldName, DBTypeDefinition typeDefinition)
			: this(fieldName, typeDefinition, string.Empty, false, false, 0) {}

		/// <summary>
		/// CTor with field name and type
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="typeDefinition">The type def.</param>
		/// <param name="description">The description.</param>
		public DBTableField(string fieldName, DBTypeDefinition typeDefinition, string description)
			: this(fieldName, typeDefinition, description, false, false, 0) {}

		/// <summary>
		/// CTor with some most important properties, including DBType and description.
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="typeDefinition"></param>
		/// <param name="description"></param>
		/// <param name="isNullable"></param>
		/// <param name="isPrimaryKey"></param>
		/// <param name="ordinalPosition"></param>
		/// <param name="bindEvents"></param>
		public DBTableField(string fieldName, DBTypeDefinition typeDefinition, string description, bool isNullable, bool isPrimaryKey, int ordinalPosition, bool bindEvents = true)
			: base(fieldName, typeDefinition, description, true, isNullable, ordinalPosition, bindEvents)
		{
			// Each commandified member carries its own change type, so changes to key and default
			// settings can be told apart in the tracker flags.
			_isPrimaryKey = new CommandifiedMember<bool, DBTableFieldChangeType>(nameof(IsPrimaryKey), DBTableFieldChangeType.IsPrimaryKey, isPrimaryKey);
			_defaultValue = new CommandifiedMember<string, DBTableFieldChangeType>(nameof(DefaultValue), DBTableFieldChangeType.DefaultValue, string.Empty);
			_hasDefaultValue = new CommandifiedMember<bool, DBTableFieldChangeType>(nameof(HasDefaultValue), DBTableFieldChangeType.HasDefaultValue, false);

			DefaultSequence = null;
			IsTemporalPeriodStart = false;
			IsTemporalPeriodEnd = false;

			// Without bound events, value changes on these members raise no ValueChanged handling
			// in this class.
			if (bindEvents)
			{
				BindEvents();
			}
		}
		
		/// <summary>
		/// Determines whether the specified change type flags are set.
		/// </summary>
		/// <param name="flags">The flags.</param>
		/// <returns></returns>
		public bool HasChangeFlagsSet(int flags)
		{
			// True when any of the given bits is set, not all of them. For example flags 0b0110
			// with tracked 0b0010 returns true.
			return ((ChangeTracker.TrackedChangeFlags & flags) > 0);
		}


		/// <summary>
		/// Determines whether any of the specified change type flags is set.
		/// </summary>
		/// <param name="flags">The flags.</param>
		/// <returns></returns>
		public bool HasChangeFlagsSet(DBTableFieldChangeType flags)
		{
			return this.HasChangeFlagsSet((int)flags);
		}


		/// <summary>
		/// Checks whether ddl is required to be generated for this field or not.
		/// </summary>
		/// <returns>true if required, false otherwise</returns>
		internal bool CheckIfDDLSQLExportActionIsRequired()
		{
			// DDL is needed when the field was created by the designer and isn't marked for deletion, or changed, or when it's marked for deletion and wasn't created by the designer
			return ((CreatedByDesigner && !MarkedForDeletion) || ChangeTracker.TrackedChangeFlags != (int)DBTableFieldChangeType.None) ? true : ((MarkedForDeletion && !CreatedByDesigner) ? true : false);
		}
		

		/// <summary>
		/// Performs the post DDL SQL export actions.
		/// </summary>
		/// <returns>true if ddl was generated for this field, false otherwise.</returns>
		internal bool PerformPostDDLSQLExportActions()
		{
			// Uses the same test as CheckIfDDLSQLExportActionIsRequired, so the reset below
			// happens only for fields whose DDL was actually emitted.
			var exportOccurred = this.CheckIfDDLSQLExportActionIsRequired();
			if(exportOccurred)
			{
				// DDL export occurred, mark this field stable again.
				ChangeTracker.ResetChanges();
				// After export the field exists in the database, so it must no longer count as
				// designer-created. Otherwise every later export would emit DDL for it again.
				CreatedByDesigner = false;
			}
			return exportOccurred;
		}


		/// <summary>
		/// Binds the events.
		/// </summary>
		private void BindEvents()
		{
			// The guard keeps the handlers from being attached twice, since a second attachment
			// would run _member_ValueChanged twice per change.
			if (!_eventsBound)
			{
				_isPrimaryKey.ValueChanged += _member_ValueChanged;
				_defaultValue.ValueChanged += _member_ValueChanged;
				_hasDefaultValue.ValueChanged += _member_ValueChanged;
				
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the events.
		/// </summary>
		private void UnbindEvents()
		{
			// Detaching only when bound keeps this call harmless when events were never attached.
			if (_eventsBound)
			{
				_isPrimaryKey.ValueChanged -= _member_ValueChanged;
				_defaultValue.ValueChanged -= _member_ValueChanged;
				_hasDefaultValue.ValueChanged -= _member_ValueChanged;
				
				_eventsBound = false;
			}
		}


		/// <summary>
		/// Serializes the additional attributes for this field to Xml
		/// </summary>
		/// <param name="serializer">serializer to use to deserialize</param>
		protected override void SerializeAdditionalAttributes(ISerializer serializer)
		{
			base.SerializeAdditionalAttributes(serializer);

			// A field without a sequence writes an empty name, and on load an empty name means no
			// lookup.
			string defaultSequenceFullName = DefaultSequence == null ? string.Empty : this.DefaultSequence.FullNameForXml;
			serializer.Writer.WriteOptionalAttributeString("IsComputed", this.IsComputed, XmlConvert.ToString(this.IsComputed));
			serializer.Writer.WriteOptionalAttributeString("IsPrimaryKey", this.IsPrimaryKey, XmlConvert.ToString(this.IsPrimaryKey));
			serializer.Writer.WriteOptionalAttributeString("IsRowGUID", this.IsRowGUID, XmlConvert.ToString(this.IsRowGUID));
			serializer.Writer.WriteOptionalAttributeString("HasDefaultValue", this.HasDefaultValue, XmlConvert.ToString(this.HasDefaultValue));
			// HasDefaultValue is written above as well as the value itself. On load either one
			// alone is enough to set the flag.
			serializer.Writer.WriteOptionalAttributeString("DefaultValue", this.DefaultValue);
			serializer.Writer.WriteOptionalAttributeString("CreatedByDesigner", this.CreatedByDesigner, XmlConvert.ToString(this.CreatedByDesigner));
			serializer.Writer.WriteOptionalAttributeString("DefaultSequence", defaultSequenceFullName);
			serializer.Writer.WriteOptionalAttributeString("IsTemporalPeriodStart", this.IsTemporalPeriodStart, XmlConvert.ToString(this.IsTemporalPeriodStart));
			serializer.Writer.WriteOptionalAttributeString("IsTemporalPeriodEnd", this.IsTemporalPeriodEnd, XmlConvert.ToString(this.IsTemporalPeriodEnd));			
		}

		/// <summary>
		/// Deserializes the additional attributes.
		/// </summary>
		/// <param name="localReader">Local reader.</param>
		/// <param name="containingSchema">The containing schema.</param>
		protected override void DeserializeAdditionalAttributes(XmlReader localReader, DBSchema containingSchema)
		{
			// The members are rebuilt below from the XML, so handlers must be detached first and
			// attached again at the end. Loaded values then start as new members and record no
			// changes in the tracker.
			UnbindEvents();

			base.DeserializeAdditionalAttributes(localReader, containingSchema);
			this.IsComputed = localReader.GetOptionalAttribute("IsComputed", s => XmlConvert.ToBoolean(s));
			this._isPrimaryKey = new CommandifiedMember<bool, DBTableFieldChangeType>(nameof(IsPrimaryKey), DBTableFieldChangeType.IsPrimaryKey, localReader.GetOptionalAttribute("IsPrimaryKey", s => XmlConvert.ToBoolean(s)));
			this.IsRowGUID = localReader.GetOptionalAttribute("IsRowGUID", s => XmlConvert.ToBoolean(s));
			this._defaultValue = new CommandifiedMember<string, DBTableFieldChangeType>(nameof(DefaultValue), DBTableFieldChangeType.DefaultValue, localReader.GetOptionalAttribute("DefaultValue", s => s, string.Empty));
			this.CreatedByDesigner = localReader.GetOptionalAttribute("CreatedByDesigner", s => XmlConvert.ToBoolean(s));
			
			// spawn defaultsequenceobject from raw name. 
			string rawDefaultSequence = localReader.GetOptionalAttribute("DefaultSequence", s => s, string.Empty);
			if(!string.IsNullOrEmpty(rawDefaultSequence))
			{
				// Only a non-empty name triggers a lookup. Otherwise DefaultSequence keeps its
				// value, which is null from the constructor.
				this.DefaultSequence = FindDefaultSequence(rawDefaultSequence, containingSchema);
			}
			
			this.IsTemporalPeriodEnd = localReader.GetOptionalAttribute("IsTemporalPeriodEnd", s => XmlConvert.ToBoolean(s));
			this.IsTemporalPeriodStart = localReader.GetOptionalAttribute("IsTemporalPeriodStart", s => XmlConvert.ToBoolean(s));

			// This attribute is only read here. SerializeAdditionalAttributes never writes it
			// back.
			this.OldProjectPkConstraintName = localReader.GetOptionalAttribute("PkConstraintName", s => s, string.Empty);
			
			// Default value will be not empty if it was already specified but not serialized, which can happen with old serialized
			// data. HasDefaultValue isn't serialized anymore so we can't know it's true or not. By using the != string.Empty approach
			// we can solve this problem in a backward compatible manner.
			var hasDefaultValueToSet = localReader.GetOptionalAttribute(nameof(HasDefaultValue), s => XmlConvert.ToBoolean(s));
			// HasDefaultValue is true if the attribute says so or a default value was loaded, so
			// files that stored only DefaultValue still come back with the flag set. For example
			// DefaultValue "0" with no HasDefaultValue attribute gives true.
			this._hasDefaultValue = new CommandifiedMember<bool, DBTableFieldChangeType>(nameof(HasDefaultValue), DBTableFieldChangeType.HasDefaultValue, hasDefaultValueToSet || !string.IsNullOrEmpty(DefaultValue));

			// Binds the handlers to the members created above. BindEvents checks _eventsBound, so
			// the earlier unbind is what makes this rebind happen.
			BindEvents();
		}

		/// <summary>
		/// Finds the default sequence which is targeted with defaultSequenceName
		/// </summary>
		/// <param name="defaultSequenceName">The default sequence result.</param>
		/// <param name="containingSchema">The containing schema.</param>
		/// <returns></returns>
		private static DBSequence FindDefaultSequence(string defaultSequenceName, DBSchema containingSchema)
		{
			if(string.IsNullOrEmpty(defaultSequenceName))
			{
				return null;
			}
			// A stored sequence name must have exactly three ':'-separated parts, with the schema
			// owner second and the sequence name third. Any other shape yields no sequence and is
			// not an error.
			var defaultSequenceSplitResult = defaultSequenceName.Split(':');
			if(defaultSequenceSplitResult.Length != 3)
			{
				return null;
			}

			// find the schema, which is in defaultSequenceSplitResult[1] ... use containingSchema if it's owned by that schema owner, otherwise look it up in the parent catalog.
			var schemaContainingDefaultSequence = containingSchema;
			// The owner comparison ignores case, so "DBO" and "dbo" both resolve to
			// containingSchema without a catalog lookup.
			if(containingSchema.SchemaOwner.ToLowerInvariant() != defaultSequenceSplitResult[1].ToLowerInvariant())
			{
				schemaContainingDefaultSequence = containingSchema.ParentCatalog.FindSchemaByName(defaultSequenceSplitResult[1], true);
			}
			// The lookup in the parent catalog can fail when the schema isn't in the catalog, and
			// that leaves DefaultSequence null.
			if(schemaContainingDefaultSequence == null)
			{
				return null;
			}
			return schemaContainingDefaultSequence.FindSequenceByName(defaultSequenceSplitResult[2], true);
		}


		
		#region IDBRenamable interface

		/// <summary>
		/// The field counts as renamed only when the RenameObject bit is set in the tracked flags.
		/// Other change bits don't affect this.
		/// </summary>
		bool IDBRenameableElement.IsRenamed => ((ChangeTracker.TrackedChangeFlags & (int)DBTableFieldChangeType.RenameObject) == (int)DBTableFieldChangeType.RenameObject);

		/// <summary>
		/// If the field was never renamed, the current name is also the original name.
		/// </summary>
		string IDBRenameableElement.OriginalName => (this as IDBRenameableElement).IsRenamed ? ChangeTracker.OriginalName : FieldName;

		string IDBRenameableElement.NewName => FieldName;

		#endregion

		#region IProjectElementFieldMapTargetElement Members

		string IProjectElementFieldMapTargetElement.DefaultValue => this.DefaultValue;

		bool IProjectElementFieldMapTargetElement.IsForeignKey => this.IsForeignKey;

		bool IProjectElementFieldMapTargetElement.IsPrimaryKey => this.IsPrimaryKey;

		bool IProjectElementFieldMapTargetElement.IsNullable => this.IsNullable;

		bool IProjectElementFieldMapTargetElement.IsTimeStamp => this.IsTimeStamp;

		bool IProjectElementFieldMapTargetElement.HasDefaultValue => this.HasDefaultValue;

		bool IProjectElementFieldMapTargetElement.IsComputed => this.IsComputed;

		bool IProjectElementFieldMapTargetElement.IsIdentity => this.IsIdentity;

		bool IProjectElementFieldMapTargetElement.IsRowGUID => this.IsRowGUID;

		IProjectElementMapTargetElement IProjectElementFieldMapTargetElement.Parent => this.ParentTable;

		string IProjectElementFieldMapTargetElement.DbTypeAsString => this.DbTypeAsString;

		string IProjectElementFieldMapTargetElement.NETTypeAsString => this.NETTypeAsString;

		int IProjectElementFieldMapTargetElement.Length => this.Length;

		int IProjectElementFieldMapTargetElement.Precision => this.Precision;

		int IProjectElementFieldMapTargetElement.Scale => this.Scale;

		string IProjectElementFieldMapTargetElement.UDTName => this.UDTName;

		string IProjectElementFieldMapTargetElement.FieldName => this.FieldName;

		/// <summary>
		/// Throws if ParentTable is null, like FullName.
		/// </summary>
		string IProjectElementFieldMapTargetElement.FullName => ParentTable.FullName + "." + FieldName;

		DBTypeDefinition IProjectElementFieldMapTargetElement.TypeDefinition => this.TypeDefinition;

		int IProjectElementFieldMapTargetElement.OrdinalPosition => this.OrdinalPosition;

		CustomProperties IProjectElementFieldMapTargetElement.CustomProperties => this.CustomProperties;

		/// <summary>
		/// Table fields are always reported as input-direction elements.
		/// </summary>
		ParameterDirection IProjectElementFieldMapTargetElement.Direction => ParameterDirection.Input;

		DBSequence IProjectElementFieldMapTargetElement.DefaultSequence => this.DefaultSequence;
		#endregion


		#region Class Property Declarations

		/// <summary>
		/// Gets/sets the default value
		/// </summary>
		[AllowInFilter(15)]
		public string DefaultValue
		{
			get { return this._defaultValue.MemberValue; }
			set
			{
				// Setting DefaultValue also drives HasDefaultValue. An empty or null value clears
				// the flag, and HasDefaultValue has no public setter.
				this._defaultValue.MemberValue = value;
				this.HasDefaultValue = !string.IsNullOrEmpty(value);
			}
		}

		/// <summary>
		/// Get / sets the boolean value indicating whether a default value has been assigned to this field
		/// </summary>
		[AllowInFilter(14)]
		public bool HasDefaultValue
		{
			get { return this._hasDefaultValue.MemberValue; }
			private set { this._hasDefaultValue.MemberValue = value; }
		}

		/// <summary>
		/// gets / sets the boolean value indicating whether the field is computed or not.
		/// </summary>
		[AllowInFilter(13)]
		public bool IsComputed { get; set; }

		/// <summary>
		/// Gets/sets boolean value if it's a foreign key field
		/// </summary>
		[AllowInFilter(11)]
		public bool IsForeignKey
		{
			get
			{
				// Computed on every read from the parent table's foreign keys rather than stored.
				// A field without a parent table is never a foreign key.
				return this.ParentTable != null ? this.ParentTable.ContainsValidForeignKeyWithFkField(this) : false;
			}
		}

		/// <summary>
		/// Gets/sets the boolean value indicating whether this field is part of the primary key
		/// </summary>
		[AllowInFilter(12)]
		public bool IsPrimaryKey
		{
			get { return this._isPrimaryKey.MemberValue; }
			set { this._isPrimaryKey.MemberValue = value; }
		}

		/// <summary>
		/// Gets/Sets if this field is a row-guid. Value can also be true w/o the source server reporting it.
		/// </summary>
		[AllowInFilter(16)]
		public bool IsRowGUID { get; set; }

		/// <summary>
		/// Gets/sets ParentTable of this field
		/// </summary>
        [AllowInFilter(10)]
        public DBTable ParentTable { get; set; }

		/// <summary>
		/// Gets/Sets the value whether this field is defined as the Period Start column for temporal table into which this field is included.
		/// </summary>
		public bool IsTemporalPeriodStart { get; set; }

		/// <summary>
		/// Gets/Sets the value whether this field is defined as the Period End column for temporal table into which this field is included.
		/// </summary>
		public bool IsTemporalPeriodEnd { get; set; }
		
		/// <summary>
		/// Gets the Full Name of this object, Schema.Name, eg. Users.Name. Overloaded.
		/// </summary>
		public override string FullName
		{
			// Requires ParentTable to be set, or a NullReferenceException is thrown.
			get { return this.ParentTable.FullName + "." + this.FieldName; }
		}

		/// <summary>
		/// Gets the Full Name of this object as string compatible for persisting in Xml files
		/// </summary>
		public override string FullNameForXml
		{
			// Uses ':' as the separator, matching the split in FindDefaultSequence for sequence
			// names stored the same way.
			get { return this.ParentTable.FullNameForXml + ":" + this.FieldName; }
		}

		/// <summary>
		/// Returns the ContainedElementType this DBElement is. Overwrite this in a derived class to enable fast retrieval
		/// of the instance type
		/// </summary>
		protected internal override ContainedElementType TypeOfDBElement => ContainedElementType.DBTableField;


		#endregion

        #region Class Marked for delete handling
        /// <summary>
        /// Set or clear the deletion request flag
        /// </summary>
        public override bool MarkedForDeletion
        {
            get
            {
                return base.MarkedForDeletion;
            }
            set
            {
                // If the table that contains this field is marked for deletion, our status doesn't change. Return
                if (this.ParentTable.MarkedForDeletion) return;

                // Continue with base behavior
                base.MarkedForDeletion = value;
            }
        }
		#endregion

		public DBSequence DefaultSequence { get; set; }

		internal string OldProjectPkConstraintName { get; set; }
	}
}
