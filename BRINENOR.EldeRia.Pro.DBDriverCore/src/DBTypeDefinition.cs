using System;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.Commands;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using BRINENOR.Tools.Algorithmia.UtilityClasses;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class which is used to define a single type definition of a field. Used in different kind of metadata objects like DBCommand, DBTableField, DBParameters etc.
	/// </summary>
	public class DBTypeDefinition : ISerializableToXml
	{
		/// <summary>
		/// Each piece of type information is a commandified member, so changes made outside
		/// deserialization go through the command queue and can be undone. Only members built with
		/// a change type other than None produce a change type worth reporting.
		/// </summary>
		private readonly CommandifiedMember<string, DBTypeDefinitionChangeType> _userDefinedTypeName;
		private readonly CommandifiedMember<string, DBTypeDefinitionChangeType> _userDefinedTypeOwner;
		private readonly CommandifiedMember<string, DBTypeDefinitionChangeType> _userDefinedTypeCatalog;
		private readonly CommandifiedMember<string, DBTypeDefinitionChangeType> _dbTypeAsString;
		private readonly CommandifiedMember<int, DBTypeDefinitionChangeType> _dbType;
		private readonly CommandifiedMember<int, DBTypeDefinitionChangeType> _length;
		private readonly CommandifiedMember<int, DBTypeDefinitionChangeType> _precision;
		private readonly CommandifiedMember<int, DBTypeDefinitionChangeType> _scale;
		/// <summary>
		/// Guards BindEvents and UnbindEvents so the shared handler is never attached twice or
		/// detached when it isn't attached.
		/// </summary>
		private bool _eventsBound;
		/// <summary>
		/// True only while DeserializeFromReader runs. PerformSetTypeInformation then sets initial
		/// values instead of commandified values, and MarkElementAsChanged stays silent.
		/// </summary>
		private bool _deserializing;
		private readonly CommandifiedMember<bool, DBTypeDefinitionChangeType> _requiresInsertValue;
		private readonly CommandifiedMember<bool, DBTypeDefinitionChangeType> _netTypeSetByUserDefinedType;
		private readonly CommandifiedMember<Type, DBTypeDefinitionChangeType> _dbTypeAsNETType;
		/// <summary>
		/// Holds the int instance of the generic handler as one delegate, so the -= calls in
		/// UnbindEvents remove the same delegate that BindEvents added.
		/// </summary>
		private readonly EventHandler<MemberChangedEventArgs<DBTypeDefinitionChangeType, int>> _sharedIntMemberValueChangedHandler;

		/// <summary>
		/// Occurs when the type definition is changed
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<DBTypeDefinitionChangeType, DBTypeDefinition>> TypeDefinitionChanged;
		
		/// <summary>
		/// CTor, initializes a DBTypeDefinition instance with default values.
		/// </summary>
		public DBTypeDefinition()
			: this(0, string.Empty, null, string.Empty, string.Empty, string.Empty, 0, 0, 0, false, false)
		{
		}
		
		/// <summary>
		/// CTor, initializes the definition with the values passed in.
		/// </summary>
		/// <param name="dbType">The type of field as a driver specific DB provider enum value</param>
		/// <param name="dbTypeAsString">The database provider type as string</param>
		/// <param name="dbTypeAsNETType">The net type as System.Type.</param>
		/// <param name="udtName">Type of the udt.</param>
		/// <param name="udtCatalog">The udt catalog.</param>
		/// <param name="udtOwner">The udt owner.</param>
		/// <param name="length">The length to use.</param>
		/// <param name="precision">The precision to use</param>
		/// <param name="scale">The scale to use</param>
		/// <param name="requiresInsertValue">if set to <c>true</c> [requires insert value].</param>
		/// <param name="netTypeSetByUdt">if set to <c>true</c> [NET type set by UDT].</param>
		public DBTypeDefinition(int dbType, string dbTypeAsString, Type dbTypeAsNETType, string udtName, string udtCatalog, string udtOwner, int length, int precision, int scale, bool requiresInsertValue, bool netTypeSetByUdt)
		{
			// The UDT, string, insert-value and UDT-flag members are created with change type
			// None, and BindEvents doesn't subscribe to them. Changing them on their own never
			// raises TypeDefinitionChanged.
			this._userDefinedTypeName = new CommandifiedMember<string, DBTypeDefinitionChangeType>(nameof(UserDefinedTypeName), DBTypeDefinitionChangeType.None, udtName);
			this._userDefinedTypeCatalog = new CommandifiedMember<string, DBTypeDefinitionChangeType>(nameof(UserDefinedTypeCatalog), DBTypeDefinitionChangeType.None, udtCatalog);
			this._userDefinedTypeOwner = new CommandifiedMember<string, DBTypeDefinitionChangeType>(nameof(UserDefinedTypeOwner), DBTypeDefinitionChangeType.None, udtOwner);
			this._dbTypeAsString = new CommandifiedMember<string, DBTypeDefinitionChangeType>(nameof(DBTypeAsString), DBTypeDefinitionChangeType.None, dbTypeAsString);
			this._dbType = new CommandifiedMember<int, DBTypeDefinitionChangeType>(nameof(DBType), DBTypeDefinitionChangeType.DBType, dbType);
			this._length = new CommandifiedMember<int, DBTypeDefinitionChangeType>(nameof(Length), DBTypeDefinitionChangeType.Length, length);
			this._precision = new CommandifiedMember<int, DBTypeDefinitionChangeType>(nameof(Precision), DBTypeDefinitionChangeType.Precision, precision);
			this._scale = new CommandifiedMember<int, DBTypeDefinitionChangeType>(nameof(Scale), DBTypeDefinitionChangeType.Scale, scale);
			this._requiresInsertValue = new CommandifiedMember<bool, DBTypeDefinitionChangeType>(nameof(RequiresInsertValue), DBTypeDefinitionChangeType.None, requiresInsertValue);
			this._netTypeSetByUserDefinedType = new CommandifiedMember<bool, DBTypeDefinitionChangeType>(nameof(NetTypeSetByUserDefinedType), DBTypeDefinitionChangeType.None, netTypeSetByUdt);
			this._dbTypeAsNETType = new CommandifiedMember<Type, DBTypeDefinitionChangeType>(nameof(DBTypeAsNETType), DBTypeDefinitionChangeType.NETType, dbTypeAsNETType);
			// Must be assigned before BindEvents. Otherwise the int members would subscribe a null
			// handler.
			this._sharedIntMemberValueChangedHandler = this._member_ValueChanged;
			this.BindEvents();
		}

		
		/// <summary>
		/// Creates a newly initialized instance of DBTypeDefinition with dbType as the type parameter
		/// </summary>
		/// <param name="dbType">The type of field</param>
		/// <param name="driverToUse">Driver to use to map the DBType</param>
		/// <param name="length">The length to use.</param>
		/// <param name="precision">The precision to use</param>
		/// <param name="scale">The scale to use</param>
		/// <returns>Initialized instance of DBTypeDefinition</returns>
		public static DBTypeDefinition Create(int dbType, DBDriverBase driverToUse, int length, int precision, int scale)
		{
			// The new instance is filled in while undo is off and events are muted, so creating it
			// adds nothing to the undo queue and notifies nobody.
			var toReturn = new DBTypeDefinition();
			// Keeps the caller's RaiseEvents setting so the finally block can put it back, even
			// when SetDBType throws.
			var raiseEvents = CommandQueueManagerSingleton.GetInstance().RaiseEvents;
			try
			{
				CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
				CommandQueueManagerSingleton.GetInstance().RaiseEvents = false;
				toReturn.SetDBType(dbType, driverToUse, length, precision, scale);
			}
			finally
			{
				CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
				CommandQueueManagerSingleton.GetInstance().RaiseEvents = raiseEvents;
			}
			return toReturn;
		}


		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			// Uses reference identity, although Equals compares by value. Two definitions that are
			// equal may still hash differently, so they shouldn't be used as keys in hashed
			// collections.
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
			if(!(obj is DBTypeDefinition typedObj))
			{
				return false;
			}
			// Only DBType, Length, Precision and Scale are compared. Two definitions with
			// different UDT names or .NET types but the same numbers count as equal.
			return ((this.DBType == typedObj.DBType) && (this.Length == typedObj.Length) && (this.Precision == typedObj.Precision) && (this.Scale == typedObj.Scale));
		}
		

		#region ISerializableToXml Members

		/// <summary>
		/// Serializes this instance to an XmlWriter
		/// </summary>
		/// <param name="serializer">Serializer to use</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteOptionalAttributeString("UdtCatalog", this.UserDefinedTypeCatalog);
			serializer.Writer.WriteOptionalAttributeString("UdtOwner", this.UserDefinedTypeOwner);
			serializer.Writer.WriteOptionalAttributeString("UdtName", this.UserDefinedTypeName);
			serializer.Writer.WriteAttributeString("DbType", XmlConvert.ToString(this.DBType));
			// Length, Precision and Scale are written only when they differ from the default, so a
			// value of 0 is left out. On reading, a missing attribute gives the reader's default,
			// which is expected to be 0.
			serializer.Writer.WriteOptionalAttributeString(nameof(Length), this.Length, XmlConvert.ToString(this.Length));
			serializer.Writer.WriteOptionalAttributeString(nameof(Precision), this.Precision, XmlConvert.ToString(this.Precision));
			serializer.Writer.WriteOptionalAttributeString(nameof(Scale), this.Scale, XmlConvert.ToString(this.Scale));
			
			// The .NET type is written only for a UDT whose type was set through the UDT.
			// Otherwise it is derived again from DbType when read back, so it doesn't need to be
			// stored.
			if(this.UDTName.Length > 0 && (this.DBTypeAsNETType != null) && this.NetTypeSetByUserDefinedType)
			{
				serializer.Writer.WriteOptionalAttributeString("DbTypeAsNetType", TypeExtensionMethods.GetFullTypeName(this.DBTypeAsNETType));
			}
		}


		/// <summary>
		/// Deserializes this instance from an XmlReader
		/// </summary>
		/// <param name="localReader">Reader to read from</param>
		/// <param name="driverInstance">Driver instance to use to map deserialized values.</param>
		public void DeserializeFromReader(System.Xml.XmlReader localReader, DBDriverBase driverInstance)
		{
			try
			{
				this._deserializing = true;
				// Events are unbound so that filling in values while reading raises no change
				// events. BindEvents is called again only on success. If reading throws, the
				// instance stays unbound, and only _deserializing is reset.
				this.UnbindEvents();
				var length = localReader.GetOptionalAttribute("Length", s => XmlConvert.ToInt32(s));
				var precision = localReader.GetOptionalAttribute("Precision", s => XmlConvert.ToInt32(s));
				var scale = localReader.GetOptionalAttribute("Scale", s => XmlConvert.ToInt32(s));
				var dbTypeAsNetTypeAttrValue = localReader.GetOptionalAttribute("DbTypeAsNetType", s => s, string.Empty);
				Type dbTypeAsNetType = null;
				if(dbTypeAsNetTypeAttrValue.Length > 0)
				{
					// Passing true for throwOnError makes an unknown type name stop loading with
					// an exception instead of leaving a null type.
					dbTypeAsNetType = Type.GetType(dbTypeAsNetTypeAttrValue, true);
				}
				this.PerformSetTypeInformation(XmlConvert.ToInt32(localReader.GetMandatoryAttribute("DbType")), 
					driverInstance,
					localReader.GetOptionalAttribute("UdtName", s => s, string.Empty),
					localReader.GetOptionalAttribute("UdtOwner", s => s, string.Empty),
					localReader.GetOptionalAttribute("UdtCatalog", s => s, string.Empty),
					dbTypeAsNetType, length, precision, scale);
				this.BindEvents();
			}
			finally
			{
				this._deserializing = false;
			}
		}

		#endregion


		/// <summary>
		/// Update the usage of UDTs. It will set the right type values for the driver specified and the UDTType name specified. Note: if you set the UDTname
		/// to NO empty value, you won't be able to change use the parameter as a parameter in a select statement, insert or update, as the DBType etc. is read-only.
		/// If you want to re-enable the use of the parameter as an normal parameter, call this method with a udt name of empty string.
		/// </summary>
		/// <param name="dbType">Type of the db.</param>
		/// <param name="driverToUse">Driver to use to map the db type</param>
		/// <param name="length">The length to use.</param>
		/// <param name="precision">The precision to use</param>
		/// <param name="scale">The scale to use</param>
		public void SetDBType(int dbType, DBDriverBase driverToUse, int length, int precision, int scale)
		{
			this.SetDBType(dbType, driverToUse, string.Empty, string.Empty, string.Empty, null, length, precision, scale);
		}

		/// <summary>
		/// Update the usage of UDTs. It will set the right type values for the driver specified and the UDTType name specified. Note: if you set the UDTname
		/// to NO empty value, you won't be able to change use the parameter as a parameter in a select statement, insert or update, as the DBType etc. is read-only.
		/// If you want to re-enable the use of the parameter as an normal parameter, call this method with a udt name of empty string.
		/// </summary>
		/// <param name="newDBType">New type of the db.</param>
		/// <param name="driverToUse">Driver to use to map the db type</param>
		/// <param name="udtCatalog">The udt catalog.</param>
		/// <param name="udtOwner">The udt owner.</param>
		/// <param name="udtName">New name of the UDT type.</param>
		/// <param name="udtNETType">Type of the UDT as .NET type.</param>
		/// <param name="length">The length to use.</param>
		/// <param name="precision">The precision to use</param>
		/// <param name="scale">The scale to use</param>
		public void SetDBType(int newDBType, DBDriverBase driverToUse, string udtCatalog, string udtOwner, string udtName, Type udtNETType, int length, int precision, int scale)
		{
			ArgumentVerifier.CantBeNull(driverToUse, nameof(driverToUse));
			// Goes through a command, so the whole change (type, length, precision, scale and UDT
			// data) is undone as one step.
			Command<int>.DoNow(() => { this.PerformSetTypeInformation(newDBType, driverToUse, udtName, udtOwner, udtCatalog, udtNETType, length, precision, scale); });
		}

		
		/// <summary>
		/// Binds to the change events exposed by this definition
		/// </summary>
		internal void BindEvents()
		{
			if(this._eventsBound)
			{
				return;
			}
			// The int members share one delegate. _dbTypeAsNETType has a different generic type
			// argument, so it gets its own instance of the handler.
			this._dbType.ValueChanged += this._sharedIntMemberValueChangedHandler;
			this._length.ValueChanged += this._sharedIntMemberValueChangedHandler;
			this._precision.ValueChanged += this._sharedIntMemberValueChangedHandler;
			this._dbTypeAsNETType.ValueChanged += this._member_ValueChanged;
			this._scale.ValueChanged += this._sharedIntMemberValueChangedHandler;
			this._eventsBound = true;
		}


		/// <summary>
		/// Unbinds from the change events exposed by this definition
		/// </summary>
		internal void UnbindEvents()
		{
			if(!this._eventsBound)
			{
				return;
			}
			// Has to detach exactly the handlers attached in BindEvents. Otherwise events would
			// keep firing after unbinding.
			this._dbType.ValueChanged -= this._sharedIntMemberValueChangedHandler;
			this._length.ValueChanged -= this._sharedIntMemberValueChangedHandler;
			this._precision.ValueChanged -= this._sharedIntMemberValueChangedHandler;
			this._dbTypeAsNETType.ValueChanged -= this._member_ValueChanged;
			this._scale.ValueChanged -= this._sharedIntMemberValueChangedHandler;
			this._eventsBound = false;
		}


		/// <summary>
		/// Marks the element as changed.
		/// </summary>
		/// <param name="typeOfChange">The type of change to mark the element as changed with.</param>
		private void MarkElementAsChanged(DBTypeDefinitionChangeType typeOfChange)
		{
			// A second guard, in case a handler is still attached while reading.
			if(this._deserializing)
			{
				return;
			}
			this.TypeDefinitionChanged.RaiseEvent(this, new ElementChangedEventArgs<DBTypeDefinitionChangeType, DBTypeDefinition>(typeOfChange, this));
		}
		
		
		/// <summary>
		/// Performs the  update the usage of UDTs. It will set the right type values for the driver specified and the UDTType name specified. Note: if you set the UDTname
		/// to NO empty value, you won't be able to change use the parameter as a parameter in a select statement, insert or update, as the DBType etc. is read-only.
		/// If you want to re-enable the use of the parameter as an normal parameter, call this method with a udtName of empty string.
		/// </summary>
		/// <param name="dbType">New type of the db.</param>
		/// <param name="driverToUse">Driver to use to map the db type</param>
		/// <param name="udtName">New name of the UDT type.</param>
		/// <param name="udtOwner">The udt owner.</param>
		/// <param name="udtCatalog">The udt catalog.</param>
		/// <param name="udtNETType">Type of the UDT as .NET type.</param>
		/// <param name="length">The length to use.</param>
		/// <param name="precision">The precision to use</param>
		/// <param name="scale">The scale to use</param>
		private void PerformSetTypeInformation(int dbType, DBDriverBase driverToUse, string udtName, string udtOwner, string udtCatalog, Type udtNETType, int length, int precision, int scale)
		{
			var localPrecision = precision;
			var localScale = scale;
			var localLength = length;

			// Numeric types keep precision and scale but drop length. Other types keep length, and
			// drop precision or scale when the driver says the type doesn't support them. For
			// example, a numeric type given (length 10, precision 18, scale 2) is stored as (0,
			// 18, 2).
			if(driverToUse.DBTypeIsNumeric(dbType))
			{
				// length isn't used for numeric values (digit counts).
				localLength = 0;
			}
			else
			{
				if(!driverToUse.DBTypeSupportsPrecision(dbType))
				{
					localPrecision = 0;
				}
				if(!driverToUse.DBTypeSupportsScale(dbType))
				{
					localScale = 0;
				}
			}
			
			// While reading, initial values are set directly, so nothing goes into the undo queue.
			// Outside reading, the commandified values are set, so each change can be undone.
			if(this._deserializing)
			{
				// Names of SQL Server CLR types stored as UDTs are mapped back to the driver's own
				// geometry and geography types. The UDT .NET type is dropped so that the type is
				// derived from the driver below.
				if(udtNETType?.Namespace == "Microsoft.SqlServer.Types")
				{
					// hack to deal with the deserialization of some SQL Server specific CLR classes (geometry, geography). These are typed as UDT
					// but contain a type value, which should be used instead of the DBType enum value for the driver, which is the catch all type
					// for UDT's.
					switch(udtNETType.Name)
					{
						case "SqlGeometry":
							udtNETType = null;
							dbType = driverToUse.ConvertStringToDBType("geometry");
							localLength = int.MaxValue;
							localPrecision = 0;
							localScale = 0;
							break;
						case "SqlGeography":
							udtNETType = null;
							dbType = driverToUse.ConvertStringToDBType("geography");
							localLength = int.MaxValue;
							localPrecision = 0;
							localScale = 0;
							break;
					}
				}
				
				this._length.SetInitialValue(localLength);
				// Clamps precision to 38 here too, because SetInitialValue skips the clamp in the
				// Precision setter. For example, 40 is stored as 38.
				this._precision.SetInitialValue(localPrecision > 38 ? 38 : localPrecision);		// there's a hardcoded limit of 38 for net.decimal
				this._scale.SetInitialValue(localScale);
				if(udtNETType == null)
				{
					this._userDefinedTypeName.SetInitialValue(string.Empty);
					this._userDefinedTypeCatalog.SetInitialValue(string.Empty);
					this._userDefinedTypeOwner.SetInitialValue(string.Empty);
					// Reads this.Precision and this.Scale, which were set just above, so they must
					// stay before this call.
					this._dbTypeAsNETType.SetInitialValue(driverToUse.ConvertDBTypeToNETType(dbType, this.Precision, this.Scale));			// has to be done after the setting of length, precision and scale for precise results.
					this._dbTypeAsString.SetInitialValue(driverToUse.ConvertDBTypeToString(dbType));
					this._netTypeSetByUserDefinedType.SetInitialValue(false);
				}
				else
				{
					this._userDefinedTypeName.SetInitialValue(udtName);
					this._userDefinedTypeCatalog.SetInitialValue(udtCatalog);
					this._userDefinedTypeOwner.SetInitialValue(udtOwner);
					this._dbTypeAsNETType.SetInitialValue(udtNETType);
					this._dbTypeAsString.SetInitialValue(udtNETType.FullName);
					this._netTypeSetByUserDefinedType.SetInitialValue(true);
				}
				this._requiresInsertValue.SetInitialValue(driverToUse.DBTypeRequiresInsertValue(dbType));
				// DBType is set last, so by the time its change is raised, all values it depends
				// on are already set.
				this._dbType.SetInitialValue(dbType);
			}
			else
			{
				// Precision and Scale go through their property setters, so outside reading a
				// precision over 38 is clamped as well.
				this._length.MemberValue = localLength;
				this.Precision = localPrecision;
				this.Scale = localScale;
				if(udtNETType == null)
				{
					this._userDefinedTypeName.MemberValue = string.Empty;
					this._userDefinedTypeCatalog.MemberValue = string.Empty;
					this._userDefinedTypeOwner.MemberValue = string.Empty;
					this._dbTypeAsNETType.MemberValue = driverToUse.ConvertDBTypeToNETType(dbType, this.Precision, this.Scale);			// has to be done after the setting of length, precision and scale for precise results.
					this._dbTypeAsString.MemberValue = driverToUse.ConvertDBTypeToString(dbType);
					this._netTypeSetByUserDefinedType.MemberValue = false;
				}
				else
				{
					this._userDefinedTypeName.MemberValue = udtName;
					this._userDefinedTypeCatalog.MemberValue = udtCatalog;
					this._userDefinedTypeOwner.MemberValue = udtOwner;
					this._dbTypeAsNETType.MemberValue = udtNETType;
					this._dbTypeAsString.MemberValue = udtNETType.FullName;
					this._netTypeSetByUserDefinedType.MemberValue = true;
				}
				this._requiresInsertValue.MemberValue = driverToUse.DBTypeRequiresInsertValue(dbType);
				// DBType is set last. That way, its ValueChanged event fires only after every
				// value it depends on is in place.
				this._dbType.MemberValue = dbType;
			}
		}
		

		#region Event handlers

		/// <summary>
		/// Generic, so one method can handle both int and Type members. It only passes on the
		/// member's change type.
		/// </summary>
		private void _member_ValueChanged<TValue>(object sender, MemberChangedEventArgs<DBTypeDefinitionChangeType, TValue> e)
		{
			this.MarkElementAsChanged(e.TypeOfChange);
		}

		#endregion




		/// <summary>
		/// Gets the corresponding .Net type for this DBType on this driver. If the .Net type depends on the size of the
		/// type being used then the size must be set, otherwise DbType.Object is returned.
		/// </summary>
		public Type DBTypeAsNETType => this._dbTypeAsNETType.MemberValue;


		/// <summary>
		/// Gets the DB type as string which can be used with the underlying provider.
		/// </summary>
		public string DBTypeAsString => this._dbTypeAsString.MemberValue;


		/// <summary>
		/// Gets the insert value of this type.
		/// </summary>
		public bool RequiresInsertValue => this._requiresInsertValue.MemberValue;


		/// <summary>
		/// Gets a value indicating whether this instance is of a user defined type.
		/// </summary>
		/// <value>
		/// 	<see langword="true"/> if this instance is of user defined type; otherwise, <see langword="false"/>.
		/// </value>
		public bool IsOfUserDefinedType => this.UserDefinedTypeName.Length > 0;


		/// <summary>
		/// Gets the name of the user defined type, if this type is a user defined type (<see cref="IsOfUserDefinedType"/> returns
		/// <see langword="true"/>.
		/// </summary>
		public string UserDefinedTypeName => this._userDefinedTypeName.MemberValue;


		/// <summary>
		/// Gets the owner owning the user defined type name.
		/// </summary>
		public string UserDefinedTypeOwner => this._userDefinedTypeOwner.MemberValue;


		/// <summary>
		/// Gets the catalog owning the owner of the user defined type name.
		/// </summary>
		public string UserDefinedTypeCatalog => this._userDefinedTypeCatalog.MemberValue;


		/// <summary>
		/// Gets the type of field as a driver specific DB provider enum value.
		/// </summary>
		public int DBType => this._dbType.MemberValue;


		/// <summary>
		/// Gets or sets the length of the type (total length, e.g. nchar(10) length=10). Ignored by some 
		/// types.
		/// </summary>
		public int Length
		{
			get { return this._length.MemberValue; } 
			set { this._length.MemberValue = value; }
		}


		/// <summary>
		/// Gets or sets the precision of this type. Ignored by some types. Max value is 38.
		/// </summary>
		public int Precision
		{
			get { return this._precision.MemberValue; }
			set 
			{
				// Clamps to 38. For example, setting 50 stores 38.
				var precisionToSet = value;
				if(precisionToSet > 38)
				{
					precisionToSet = 38;
				}
				this._precision.MemberValue = precisionToSet;
			}
		}


		/// <summary>
		/// Gets or sets the scale of the type. Ignored by some types
		/// </summary>
		public int Scale
		{
			get { return this._scale.MemberValue; } 
			set { this._scale.MemberValue = value; }
		}
		

		/// <summary>
		/// Gets the UDT name as a 3-part naming convention name (so 'catalog.owner.name'), or string.empty if this instance doesn't define a
		/// udt name.
		/// </summary>
		public string UDTName => this.UserDefinedTypeName.Length <= 0 ? string.Empty : $@"{this.UserDefinedTypeCatalog}.{this.UserDefinedTypeOwner}.{this.UserDefinedTypeName}";


		/// <summary>
		/// Gets a value indicating whether the net type of this instance has been set via a user defined type. If <see langword="true" />
		/// setting the UDT name to empty string will reset the net type to the default. If <see langword="false" />, setting the 
		/// uDt name to a value greater than 0 will reset the net type to the default of Object.
		/// </summary>
		public bool NetTypeSetByUserDefinedType => this._netTypeSetByUserDefinedType.MemberValue;
	}
}
