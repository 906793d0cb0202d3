using System;
using System.Data.SqlTypes;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Attributes;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.UtilityClasses;
using System.Diagnostics.CodeAnalysis; 
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>Abstract base class for database table fields. Contains source database agnostic concepts for field definition</summary>
	public abstract class DBField : DBElementBase, ISerializableToXml
	{
		#region Private members
		private CommandifiedMember<string, DBTableFieldChangeType> _fieldName;
	    private CommandifiedMember<int, DBTableFieldChangeType> _ordinalPosition;
		private readonly DBTypeDefinition _typeDefinition;
	    private CommandifiedMember<bool, DBTableFieldChangeType> _isNullable;
	    private CommandifiedMember<bool, DBTableFieldChangeType> _isIdentity;
	    private CommandifiedMember<bool, DBTableFieldChangeType> _isTimeStamp;

        private readonly ErrorContainer _loggedErrors = new ErrorContainer("This field has some invalid properties");

	    private bool _eventsBound;
		private readonly MetaElementChangeTracker _changeTracker;
		private readonly EventHandler<BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<DBTableFieldChangeType, bool>> _sharedBoolMemberValueChangedHandler;

	    #endregion

		/// <summary>Constructor</summary>
		/// <param name="fieldName">name of the field as it is defined inside the constructor defining table</param>
		/// <param name="typeDefinition">The type definition instance to use for this field.</param>
		/// <param name="description">Description for the field</param>
		/// <param name="enableChangeTracking">flag for enabling / disabling change tracking on this field</param>
		/// <param name="isNullable">state of field nullability</param>
		/// <param name="ordinalPosition">The ordinal position.</param>
		/// <param name="bindEvents">if set to true (default), the change events will be bound and changes inside the field propagate upwards
		/// to the containing dataobjects. Set this to false to disable change propagation.</param>
		protected DBField(string fieldName, DBTypeDefinition typeDefinition, string description, bool enableChangeTracking, 
						  bool isNullable, int ordinalPosition, bool bindEvents=true)
		{
		    ArgumentVerifier.CantBeNull(typeDefinition, "typeDefinition");

			_typeDefinition = typeDefinition;
			// This subscription is made once and is never removed by UnbindEvents. Type definition
			// changes therefore keep reaching HandleTypeDefinitionChanged even while the member
			// events are unbound.
			_typeDefinition.TypeDefinitionChanged += _typeDefinition_TypeDefinitionChanged;

			_fieldName = new CommandifiedMember<string, DBTableFieldChangeType>("FieldName", DBTableFieldChangeType.FieldName, _loggedErrors, fieldName);
		    _ordinalPosition = new CommandifiedMember<int, DBTableFieldChangeType>("OrdinalPosition", DBTableFieldChangeType.OrdinalPosition, _loggedErrors, ordinalPosition);
		    _isNullable = new CommandifiedMember<bool, DBTableFieldChangeType>("IsNullable", DBTableFieldChangeType.IsNullable, _loggedErrors, isNullable);
		    _isIdentity = new CommandifiedMember<bool, DBTableFieldChangeType>("IsIdentity", DBTableFieldChangeType.IsIdentity, _loggedErrors);
		    _isTimeStamp = new CommandifiedMember<bool, DBTableFieldChangeType>("IsTimestamp", DBTableFieldChangeType.IsTimestamp, _loggedErrors);
            if (!string.IsNullOrEmpty(description))
            {
                // Only a non-empty description is stored, so a null or empty value leaves the
                // Description custom property unset.
                CustomProperties["Description"] =description;
            }

		    // The change tracker is created after the members. Any values given here are initial
		    // values and do not count as changes.
		    _changeTracker = new MetaElementChangeTracker(0, 1, enableChangeTracking);
			// One delegate instance is kept for the three bool members so that UnbindEvents
			// removes exactly the instance BindEvents added.
			_sharedBoolMemberValueChangedHandler = _member_ValueChanged;

			// When bindEvents is false, edits to the members and the type definition do not reach
			// the change tracker through the member handlers. The type definition event subscribed
			// above stays active either way.
			if(bindEvents)
			{
				BindEvents();
			}
		}


        /// <summary>Returns the FieldName value as a string. Used for debugging purposes.</summary>
        /// <returns>A <see cref="T:System.String"/> containing the value of this instance.</returns>
        public override string ToString()
        {
            // This returns null when the field has no name.
            return FieldName;
        }

        #region Serialization code
        /// <summary>
        /// Serializes the field to the serializer specified.
        /// </summary>
        /// <param name="serializer">Serializer to serialize object to</param>
        public void SerializeToWriter(ISerializer serializer)
        {
            serializer.Writer.WriteStartElement("Field");
            serializer.Writer.WriteAttributeString("Name", FieldName);
            serializer.Writer.WriteAttributeString("Ordinal", XmlConvert.ToString(OrdinalPosition));
            // PropertyOptimization: Only those properties which have non-default values are serialized.
            serializer.Writer.WriteOptionalAttributeString("IsOptional", IsNullable, XmlConvert.ToString(IsNullable));
            serializer.Writer.WriteOptionalAttributeString("IsIdentity", IsIdentity, XmlConvert.ToString(IsIdentity));
            serializer.Writer.WriteOptionalAttributeString("IsTimestamp", IsTimeStamp, XmlConvert.ToString(IsTimeStamp));
            // The change tracker writes its own data into this element, keyed by the current field
            // name.
            _changeTracker.SerializeToWriter(serializer.Writer, FieldName);
            SerializeAdditionalAttributes(serializer);
            // Order below is important!
            TypeDefinition.SerializeToWriter(serializer);
            CustomProperties.SerializeToWriter(serializer);

            serializer.Writer.WriteEndElement();
        }

        

        /// <summary>
        /// Deserializes the field from the xml reader specified.
        /// </summary>
        /// <param name="reader">Reader with the xml to read the primitive's data from</param>
        /// <param name="driverInstance">The driver instance used for this database.</param>
        /// <param name="containingSchema">The containing schema of the relation implementing this instance</param>
        public void DeserializeFromReader(XmlReader reader, DBDriverBase driverInstance, DBSchema containingSchema)
        {
            try
            {
                Deserializing = true;
                // Events are unbound before the members are replaced below. The handlers stay
                // attached to the old member instances, so the fresh members must be rebound
                // afterwards by BindEvents. Reading while bound would also mark the field as
                // changed.
                UnbindEvents();
                using(XmlReader localReader = reader.GetSubtreeReader())
                {
                    // Each member is rebuilt rather than assigned, so loaded values become initial
                    // values and are never tracked as edits. A missing IsOptional, IsIdentity or
                    // IsTimestamp attribute yields the default false, which matches what
                    // SerializeToWriter leaves out.
                    _fieldName = new CommandifiedMember<string, DBTableFieldChangeType>("FieldName", DBTableFieldChangeType.FieldName, _loggedErrors, localReader.GetMandatoryAttribute("Name"));
                    _ordinalPosition = new CommandifiedMember<int, DBTableFieldChangeType>("OrdinalPosition", DBTableFieldChangeType.OrdinalPosition, _loggedErrors, XmlConvert.ToInt32(localReader.GetMandatoryAttribute("Ordinal")));
                    _isNullable = new CommandifiedMember<bool, DBTableFieldChangeType>("IsNullable", DBTableFieldChangeType.IsNullable, _loggedErrors, localReader.GetOptionalAttribute<bool>("IsOptional", s => XmlConvert.ToBoolean(s)));
                    _isIdentity = new CommandifiedMember<bool, DBTableFieldChangeType>("IsIdentity", DBTableFieldChangeType.IsIdentity, _loggedErrors, localReader.GetOptionalAttribute<bool>("IsIdentity", s => XmlConvert.ToBoolean(s)));
		            _isTimeStamp = new CommandifiedMember<bool, DBTableFieldChangeType>("IsTimestamp", DBTableFieldChangeType.IsTimestamp, _loggedErrors, localReader.GetOptionalAttribute<bool>("IsTimestamp", s => XmlConvert.ToBoolean(s)));
                    _changeTracker.DeserializeFromReader(localReader);
                    DeserializeAdditionalAttributes(localReader, containingSchema);
                    // Order below is important!
                    TypeDefinition.DeserializeFromReader(localReader, driverInstance);
                    while(localReader.ReadNext())
                    {
                        if(localReader.LocalName == "CustomProperties")
                        {
                            CustomProperties.DeserializeFromReader(localReader);
                        }
                    }
                }
                // BindEvents only runs if reading succeeded. If an exception escapes, the finally
                // block still clears Deserializing, but events stay unbound and later edits are
                // not tracked or propagated.
                BindEvents();
            }
            finally
            {
                Deserializing = false;
            }
        }
        #endregion

		#region methods

        /// <summary>
        /// Forces the ordinal write. This method sets the ordinal without marking the value as a changed value.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <remarks>Ordinals aren't passed from the nested types changed events and as such can't be set privately, but they're required to set when reverse engineering.</remarks>
        public void ForceOrdinalWrite(int newValue)
	    {
            // Negative ordinals are ignored silently and the current value is kept.
            if (newValue < 0)
            {
                return;
            }
            // set via initial values. They're marked as being read from db since we're directly writing to the prim.
	        _ordinalPosition.SetInitialValue(newValue);
	    }

        /// <summary>
        /// Resets the change tracker.
        /// </summary>
        public void ResetChangeTracker()
        {
            // This resets the tracker to the None state with an empty name.
            ChangeTracker.ResetChanges((int)DBTableFieldChangeType.None, string.Empty);
        }


        /// <summary>
        /// Deserializes the Field specific attributes from the local xml reader specified. This method is called
        /// before the type definition of this instance is deserialized.
        /// </summary>
        /// <param name="localReader">Local xml reader containing the data to deserialize from</param>
        /// <param name="containingSchema">The containing schema of the relation implementing this instance</param>
        protected virtual void DeserializeAdditionalAttributes(XmlReader localReader, DBSchema containingSchema)
        {
            base.DeserializeAdditionalAttributes(localReader);
        }

		#endregion

		#region private methods

		/// <summary>
		/// Binds the events
		/// </summary>
		private void BindEvents()
		{
			// This guard makes repeated calls harmless, so handlers are never subscribed twice.
			if(_eventsBound)
			{
				return;
			}
			_fieldName.ValueChanged += _member_ValueChanged;
		    _ordinalPosition.ValueChanged += _member_ValueChanged;
		    _isNullable.ValueChanged += _sharedBoolMemberValueChangedHandler;
		    _isIdentity.ValueChanged += _sharedBoolMemberValueChangedHandler;
		    _isTimeStamp.ValueChanged += _sharedBoolMemberValueChangedHandler;
			TypeDefinition.BindEvents();
			_eventsBound = true;
		}
		
		
		/// <summary>
		/// Unbinds the events
		/// </summary>
		private void UnbindEvents()
		{
			// This returns early when nothing is bound, so calling it twice never detaches
			// handlers that were not attached.
			if(!_eventsBound)
			{
				return;
			}
			// The type definition is unbound first, mirroring BindEvents in reverse order.
			TypeDefinition.UnbindEvents();
			_fieldName.ValueChanged -= _member_ValueChanged;
		    _ordinalPosition.ValueChanged -= _member_ValueChanged;
		    _isNullable.ValueChanged -= _sharedBoolMemberValueChangedHandler;
		    _isIdentity.ValueChanged -= _sharedBoolMemberValueChangedHandler;
		    _isTimeStamp.ValueChanged -= _sharedBoolMemberValueChangedHandler;
			_eventsBound = false;
		}

		
		/// <summary>
		/// Called if a storage member's value changed.
		/// </summary>
		protected virtual void _member_ValueChanged<TValue>(object sender, BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<DBTableFieldChangeType, TValue> e)
		{
			MarkElementAsChanged(e.TypeOfChange);

			// track change
			if(e.TypeOfChange == DBTableFieldChangeType.FieldName)
			{
				// The as casts produce null for non-string values. Only the FieldName member sends
				// this change type, so the values here are strings.
				_changeTracker.TrackNameChange((e.NewValue as string), (e.OriginalValue as string));
			    return;
			}
			_changeTracker.TrackChangeFlag((int)e.TypeOfChange);
		}


		/// <summary>
		/// Handles the TypeDefinition changed notification. Only to make it simple for ourselves.
		/// </summary>
		/// <param name="typeOfChange">The type of change.</param>
		private void HandleTypeDefinitionChanged(DBTypeDefinitionChangeType typeOfChange)
		{
			bool performChange = false;
			DBTableFieldChangeType type = DBTableFieldChangeType.None;
			// Only these five type definition changes are mapped to field change types. Any other
			// DBTypeDefinitionChangeType is ignored and does not mark the field as changed.
			switch(typeOfChange)
			{
				case DBTypeDefinitionChangeType.DBType:
					type = DBTableFieldChangeType.DBType;
					performChange = true;
					break;
				case DBTypeDefinitionChangeType.Length:
					type = DBTableFieldChangeType.Length;
					performChange = true;
					break;
				case DBTypeDefinitionChangeType.Scale:
					type = DBTableFieldChangeType.Scale;
					performChange = true;
					break;
				case DBTypeDefinitionChangeType.Precision:
					type = DBTableFieldChangeType.Precision;
					performChange = true;
					break;
                case DBTypeDefinitionChangeType.NETType:
                    type = DBTableFieldChangeType.NETType;
                    performChange = true;
                    break;
			}
			if(performChange)
			{
				MarkElementAsChanged(type);
				_changeTracker.TrackChangeFlag((int)type);
			}
		}

		#endregion

		#region EvenHandlers
		/// <summary>
		/// Called if the TypeDefinition definition objet changed.
		/// </summary>
		private void _typeDefinition_TypeDefinitionChanged(object sender, BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<DBTypeDefinitionChangeType, DBTypeDefinition> e)
		{
			HandleTypeDefinitionChanged(e.TypeOfChange);
		}
		#endregion

		#region properties
        /// <summary>
        /// Gets the type definition. This object controls all type information for the field. 
        /// </summary>
        public DBTypeDefinition TypeDefinition
        {
	        get { return _typeDefinition; }
        }
		
        /// <summary>
        /// Gets/Sets the nullability.
        /// </summary>
		[AllowInFilter((int)DBFieldDescriptors.IsNullable)]
		public bool IsNullable
		{ 
			get { return _isNullable.MemberValue; }
			set { _isNullable.MemberValue = value; }
		}

        /// <summary>
        /// Gets/Sets the TimeStamp state of the field
        /// </summary>
        [AllowInFilter((int)DBFieldDescriptors.TimeStamp)]
        public bool IsTimeStamp
        {
            get { return _isTimeStamp.MemberValue; }
            set { _isTimeStamp.MemberValue = value; }
        }

        /// <summary>
        /// Gets/Sets ifthe fiels is an identity
        /// </summary>
        [AllowInFilter((int)DBFieldDescriptors.IsIdentity)]
        public bool IsIdentity
        {
            get { return _isIdentity.MemberValue; }
            set { _isIdentity.MemberValue = value; }
        }

        /// <summary>
        /// Gets the DB type as string.
        /// </summary>
        [AllowInFilter((int)DBFieldDescriptors.TypeName)]
        public string DbTypeAsString
        {
            get
            {
                return TypeDefinition.DBTypeAsString;
            }
        }


        /// <summary>
        /// Gets the NET type as string.
        /// </summary>
        [AllowInFilter((int)DBFieldDescriptors.NETType)]
        public string NETTypeAsString
        {
            get
            {
                // This throws a NullReferenceException if the type definition has no .NET type
                // mapped.
                return TypeDefinition.DBTypeAsNETType.FullName;
            }
        }


        /// <summary>
        /// Gets the length of the types.
        /// </summary>
		[AllowInFilter((int)DBFieldDescriptors.Length)]
		public int Length
		{
			get { return TypeDefinition.Length; }
		}

        /// <summary>
        /// Gets the precision of the types.
        /// </summary>
		[AllowInFilter((int)DBFieldDescriptors.Precision)]
		public int Precision
		{
			get { return TypeDefinition.Precision; }
		}

        /// <summary>
        /// Gets the scale of the types.
        /// </summary>
		[AllowInFilter((int)DBFieldDescriptors.Scale)]
		public int Scale
		{
			get { return TypeDefinition.Scale; }
		}
		
		
        /// <summary>
        /// Gets/Sets the ordinal position.
        /// </summary>
        [AllowInFilter((int)DBFieldDescriptors.OrdinalPosition)]
		public int OrdinalPosition
		{
			get { return _ordinalPosition.MemberValue; }
			set { _ordinalPosition.MemberValue = value; }
		}

        /// <summary>
        /// Gets the name of the UDT.
        /// </summary>
        [AllowInFilter((int)DBFieldDescriptors.UDTName)]
        public string UDTName
        {
            get { return TypeDefinition.UDTName; }
		}


        /// <summary>
        /// Gets/sets the field name.
        /// </summary>
        [AllowInFilter((int)DBFieldDescriptors.FieldName)]
        public string FieldName
        {
            get { return _fieldName.MemberValue; }
            set { _fieldName.MemberValue = value; }
        }


        /// <summary>
        /// Gets the database Type (numeric version) of the field. This method should convert the value to a DBType element and it should be driver
        /// agnostic. In the case the original type was not a numeric type (e.g. a string definition type), the conversion should be done as well, 
        /// using a default setting or via an extra translation table if conversion is ambigious.
        /// </summary>
        public int DBType
        {
	        get { return TypeDefinition.DBType; }
        }

		/// <summary>Gets the change tracker.</summary>
		internal MetaElementChangeTracker ChangeTracker
		{
			get { return _changeTracker; }
		}
        #endregion
    }
}
