using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Attributes;
using BRINENOR.EldeRia.Pro.Core.EventArguments;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using BRINENOR.Tools.BCLExtensions;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class implementing the schema meta data object for a database
	/// </summary>
	public class DBSchema : DBElementBase, ISerializableToXml, IExcludable, IDBRenameableElement, ISyncable, INotifyPropertyChanged
	{
		#region Members
		private CommandifiedMember<string, DBSchemaChangeType> _schemaOwner;
		private CommandifiedMember<SyncSourceType, DBSchemaChangeType> _syncSource;
		private CommandifiedMember<SyncSourceType?, DBSchemaChangeType> _localOverrideSyncSource;
		private readonly NotifyingKeyedCommandifiedList<DBTable, string, DBTableChangeType> _tables;
		private readonly NotifyingKeyedCommandifiedList<DBStoredProcedure, string, DBStoredProcedureChangeType> _storedProcedures;
		private readonly NotifyingKeyedCommandifiedList<DBTableValuedFunction, string, DBStoredProcedureChangeType> _tableValuedFunctions;
		private readonly NotifyingKeyedCommandifiedList<DBView, string, DBElementBaseChangeType> _views;
		private readonly NotifyingKeyedCommandifiedList<DBSequence, string, DBSequenceChangeType> _sequences;
		private DBCatalog _parentCatalog;
		private bool _eventsBound;
		private readonly MetaElementChangeTracker _changeTracker;
		#endregion


		#region Properties

		/// <summary>
		/// A flag and public interface of the SchemaConverterHelper; when true, no events are raised for change of the this instance
		/// </summary>
		internal bool SuppressEvents { get; set; }

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the schema owner (e.g. the schema name ('dbo' on mssql), the database owner or, for dbms'ses which have
		/// no schema concept, like e.g. mysql, the owner from the perspective of the driver).
		/// </summary>
		public string SchemaOwner
		{
			get {  return _schemaOwner.MemberValue;}
			// Colons are replaced because FullNameForXmlWithCatalog uses ':' to separate catalog
			// and schema, so a name containing one could not be split back reliably. For example,
			// "a:b" is stored as "a_b". Null is stored as an empty string, so SchemaOwner never
			// returns null through this setter.
			set {  _schemaOwner.MemberValue = value == null ? string.Empty : value.Replace(":", "_"); }
		}


		/// <summary>Gets or sets the SyncSourceType setting for this schema.</summary>
		[AllowInFilter((int)DBSchemaFilterableProperties.SyncSource)]
		public SyncSourceType SyncSource
		{
			get { return _syncSource.MemberValue; }
			set {  _syncSource.MemberValue=value;}
		}


		/// <summary>Gets or sets the LocalOverrideSyncSource setting for this schema. If set to a non-null value, it is used as the source of the model</summary>
		[AllowInFilter((int)DBSchemaFilterableProperties.LocalOverrideSyncSource)]
		public SyncSourceType? LocalOverrideSyncSource
		{
			get { return _localOverrideSyncSource.MemberValue; }
			set {  _localOverrideSyncSource.MemberValue=value;}
		}


		/// <summary>Gets or sets the SyncSourceType setting for this schema, taking LocalOverrideSyncSource into account. If LocalOverrideSyncSource is set to a non-null value, it will be returned as EffectiveSyncSource, otherwise SyncSource is returned.</summary>
		[AllowInFilter((int)DBSchemaFilterableProperties.EffectiveSyncSource)]
		public SyncSourceType EffectiveSyncSource
		{
			// A non-null override always wins. For example, SyncSource=Source with
			// LocalOverrideSyncSource=DontSync gives DontSync.
			get  { return this.LocalOverrideSyncSource ?? this.SyncSource; }
		}


		/// <summary>Gets or sets the date/time (UTC) of the last sync with the model</summary>
		[AllowInFilter((int)DBSchemaFilterableProperties.LastSyncWithModelUTC)]
		public DateTime? LastSyncWithModelUTC { get; set; }


		/// <summary>Gets or sets the date/time (UTC) of the last sync with the database</summary>
		[AllowInFilter((int)DBSchemaFilterableProperties.LastSyncWithDatabaseUTC)]
		public DateTime? LastSyncWithDatabaseUTC { get; set; }

		#endregion

		/// <summary>
		/// The full name of the schema, prefixed with the catalog name if the schema is part of a catalog
		/// </summary>
		[AllowInFilter((int)DBSchemaFilterableProperties.FullNameWithCatalog)]
		public string FullNameWithCatalog
		{
			get
			{
				string schemaOwner = this.SchemaOwner;
				if(this.ParentCatalog != null)
				{
					// This form is for display and filtering and uses '.', for example "Cat.dbo".
					// The XML form below uses ':' instead.
					schemaOwner = string.Format("{0}.{1}", this.ParentCatalog.CatalogName, this.SchemaOwner);
				}
				return schemaOwner;
			}
		}


		/// <summary>
		/// The full name of the schema for xml usage, prefixed with the catalog name and a ':' if the schema is part of a catalog
		/// </summary>
		public override string FullNameForXmlWithCatalog
		{
			get
			{
				if(this.ParentCatalog != null)
				{
					return string.Format("{0}:{1}", this.ParentCatalog.CatalogName, this.SchemaOwner);
				}
				return this.SchemaOwner;
			}
		}


		/// <summary>
		/// Gets a value indicating whether new elements are allowed to be added to this schema, based on the effective sync source.
		/// </summary>
		public bool AllowsNewElements
		{
			get
			{
				return this.EffectiveSyncSource == SyncSourceType.TargetWillBeAltered ||
					   this.EffectiveSyncSource == SyncSourceType.TargetWillBeAlteredDestructiveAllowed;
			}
		}


		/// <summary>
		/// Returns the stored procedures in the schema
		/// </summary>
		public IList<DBStoredProcedure> StoredProcedures
		{
			get { return _storedProcedures; }
		}


		/// <summary>
		/// Returns the table valued functions in the schema
		/// </summary>
		public IList<DBTableValuedFunction> TableValuedFunctions
		{
			get { return _tableValuedFunctions; }
		}


		/// <summary>
		/// returns the views in the schema
		/// </summary>
		public IList<DBView> Views
		{
			get { return _views; }
		}


		/// <summary>
		/// Returns the tables in the schema
		/// </summary>
		public IList<DBTable> Tables
		{
			get { return _tables;}
		}


		/// <summary>
		/// Returns the sequences in the schema (in the set of on DBSchema ancestors which support them)
		/// </summary>
		public IList<DBSequence> Sequences
		{
			get { return _sequences; }
		}


		/// <summary>
		/// returns the catalog this schema is contained in. May return null if the schema isn't part of a catalog
		/// </summary>
		public DBCatalog ParentCatalog
		{
			get { return _parentCatalog;}
		}


		/// <summary>Gets the type of this DBElement</summary>
		protected override internal ContainedElementType TypeOfDBElement
		{
			get { return ContainedElementType.Schema; }
		}


		/// <summary>
		/// Gets the change tracker
		/// </summary>
		internal MetaElementChangeTracker ChangeTracker
		{
			get { return _changeTracker; }
		}
		#endregion


		#region Class Interface IDBRenameableElement members

		bool IDBRenameableElement.IsRenamed
		{
			// A rename is recorded as bit value 1 of the tracked change flags. Resetting the
			// tracker therefore also clears IsRenamed.
			get { return (this._changeTracker.TrackedChangeFlags & 1) == 1; }
		}


		string IDBRenameableElement.OriginalName
		{
			// When there is no rename, the current name counts as the original, so callers always
			// get a non-empty pair of names.
			get { return ((IDBRenameableElement)this).IsRenamed ? this._changeTracker.OriginalName : this.SchemaOwner; }
		}


		string IDBRenameableElement.NewName
		{
			get { return this.SchemaOwner; }
		}
		#endregion


		#region Class Interface ISyncable members

		string ISyncable.Name 
		{
			get { return this.SchemaOwner; }
		}

		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		internal DBSchema(DBCatalog parentCatalog) : this(parentCatalog, string.Empty)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		public DBSchema(DBCatalog parentCatalog, string schemaOwner)
		{
			_storedProcedures = new NotifyingKeyedCommandifiedList<DBStoredProcedure, string, DBStoredProcedureChangeType>(sp => sp.Name, "Name");
			_tableValuedFunctions = new NotifyingKeyedCommandifiedList<DBTableValuedFunction, string, DBStoredProcedureChangeType>(tvf => tvf.Name, "Name");
			_tables = new NotifyingKeyedCommandifiedList<DBTable, string, DBTableChangeType>(t => t.Name, "Name");
			_views = new NotifyingKeyedCommandifiedList<DBView, string, DBElementBaseChangeType>(v => v.Name, "Name");
			_sequences = new NotifyingKeyedCommandifiedList<DBSequence, string, DBSequenceChangeType>(s => s.Name, "Name");
			_schemaOwner = new CommandifiedMember<string, DBSchemaChangeType>("SchemaOwner", DBSchemaChangeType.SchemaOwner, null, schemaOwner == null ? string.Empty : schemaOwner.Replace(":", "_"));
			_syncSource = new CommandifiedMember<SyncSourceType, DBSchemaChangeType>("SyncSource", DBSchemaChangeType.SyncSource, null,SyncSourceType.DontSync);
			_localOverrideSyncSource = new CommandifiedMember<SyncSourceType?, DBSchemaChangeType>("LocalOverrideSyncSource", DBSchemaChangeType.LocalOverrideSyncSource, null, null);
			_parentCatalog=parentCatalog;
			_changeTracker = new MetaElementChangeTracker(0, 1, true);
			BindEvents();
		}

		
		/// <summary>
		/// Moves the schema to a new owning catalog instance.
		/// </summary>
		/// <param name="toMoveTo">The catalog to move this schema instance to.</param>
		public void MoveToNewCatalog(DBCatalog toMoveTo)
		{
			// Moving to the current catalog is a no-op. Passing null detaches the schema from its
			// catalog.
			if(this.ParentCatalog == toMoveTo)
			{
				return;
			}
			if(_parentCatalog != null)
			{
				// The schema is removed from the old catalog while _parentCatalog still points to
				// it, so handlers raised by the removal still see the old parent.
				_parentCatalog.Schemas.Remove(this);
			}
			_parentCatalog = toMoveTo;
			// The Contains check keeps the schema from being added twice when the target catalog
			// already lists it.
			if((toMoveTo != null) && (!toMoveTo.Schemas.Contains(this)))
			{
				toMoveTo.Schemas.Add(this);
			}
		}


		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
		/// </returns>
		public override string ToString()
		{
			return this.FullNameWithCatalog;
		}


		/// <summary>
		/// Returns true if the schema contains the element of the type specified, otherwise false.
		/// </summary>
		/// <param name="typeOfElement">The type of element to search for.</param>
		/// <returns>
		/// true if any element of type <i>typeOfElement</i> is present, otherwise false
		/// </returns>		
		public bool ContainsAnyElementOfType(DBElementType typeOfElement)
		{
			switch (typeOfElement)
			{
				case DBElementType.Sequence:
					return _sequences.Count>0;
				case DBElementType.Table:
					return _tables.Count>0;
				case DBElementType.View:
					return _views.Count>0;
				case DBElementType.StoredProcedure:
					return _storedProcedures.Count>0;
				case DBElementType.TableValuedFunction:
					return _tableValuedFunctions.Count > 0;
				case DBElementType.TableField:
				case DBElementType.ForeignKeyConstraint:
				case DBElementType.UniqueConstraint:
				case DBElementType.PrimaryKeyConstraint:
					// Nested element types are answered by asking each table.
					return _tables.Any(t=> t.ContainsAnyElementOfType(typeOfElement));
				case DBElementType.StoredProcedureResultset:
					return _storedProcedures.Any(sp => sp.ContainsAnyElementOfType(typeOfElement));
				default:
					return false;
			}
		}


		/// <summary>
		/// Returns all mappable constraints in a flattened dblookup list. This list can be used when new mappings are created
		/// as a lookup list for the newly created mappings.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IProjectElementMapTargetElement> GetAllMappableTargets()
		{
			// Union drops duplicates. Only tables are filtered on MarkedForDeletion, and procedure
			// result sets are flattened into the same sequence.
			return this.Tables.Where(t => !t.MarkedForDeletion).Cast<IProjectElementMapTargetElement>()
								.Union(this.Views.Cast<IProjectElementMapTargetElement>())
								.Union(this.StoredProcedures.Cast<IProjectElementMapTargetElement>())
								.Union(this.StoredProcedures.Where(p => p.Resultsets.Count > 0).SelectMany(sp =>sp.Resultsets, (sp, rs) =>rs).Cast<IProjectElementMapTargetElement>())
								.Union(this.TableValuedFunctions.Select(tvf =>tvf).Cast<IProjectElementMapTargetElement>());
		}


		/// <summary>
		/// Finds and returns the first DBStored Procedure object which has the name given in the name parameter.
		/// </summary>
		/// <param name="storedProcedureName">Name of the stored procedure to look for.</param>
		/// <returns>The first DBStoredProcedure object found with the name specified, or null if none found</returns>
		/// <remarks>Use FindStoredProcedureByName(string name, bool caseInsensitiveComparison) if you want a case insensitive find operation</remarks>
		public DBStoredProcedure FindStoredProcedureByName(string storedProcedureName)
		{
			return this.FindStoredProcedureByName(storedProcedureName, false);
		}


		/// <summary>
		/// Finds and returns the first DBStored Procedure object which has the name given in the name parameter.
		/// </summary>
		/// <param name="storedProcedureName">Name of the stored procedure to look for.</param>
		/// <param name="caseInsensitiveComparison">When true, the stored procedure name will be matched case insensitive, otherwise it will be
		/// matched using a case sensitive comparison.</param>
		/// <returns>The first DBStoredProcedure object found with the name specified, or null if none found</returns>
		/// <remarks>Use the other overload of FindStoredProcedureByName if you don't want a case insensitive find operation</remarks>
		public DBStoredProcedure FindStoredProcedureByName(string storedProcedureName, bool caseInsensitiveComparison)
		{
			if(caseInsensitiveComparison)
			{
				// A null name throws here. The case-sensitive path below uses the keyed lookup
				// instead.
				string toCompareWith = storedProcedureName.ToLowerInvariant();
				return _storedProcedures.FirstOrDefault(sp => sp.Name.ToLowerInvariant() == toCompareWith);
			}
			else
			{
				return _storedProcedures.FindFirstByKey(storedProcedureName);
			}
		}


		/// <summary>
		/// Finds and returns the first DBTableValuedFunction object which has the name given in the name parameter.
		/// </summary>
		/// <param name="functionName">Name of the table valued function to look for.</param>
		/// <returns>The first DBTableValuedFunction object found with the name specified, or null if none found</returns>
		/// <remarks>Use FindTableValuedFunctionByName(string name, bool caseInsensitiveComparison) if you want a case insensitive find operation</remarks>
		public DBTableValuedFunction FindTableValuedFunctionByName(string functionName)
		{
			return this.FindTableValuedFunctionByName(functionName, false);
		}


		/// <summary>
		/// Finds and returns the first DBTableValuedFunction object which has the name given in the name parameter.
		/// </summary>
		/// <param name="functionName">Name of the table valued function to look for.</param>
		/// <param name="caseInsensitiveComparison">When true, the table valued function name will be matched case insensitive, otherwise it will be
		/// matched using a case sensitive comparison.</param>
		/// <returns>The first DBTableValuedFunction object found with the name specified, or null if none found</returns>
		/// <remarks>Use the other overload of FindTableValuedFunctionByName if you don't want a case insensitive find operation</remarks>
		public DBTableValuedFunction FindTableValuedFunctionByName(string functionName, bool caseInsensitiveComparison)
		{
			if(caseInsensitiveComparison)
			{
				string toCompareWith = functionName.ToLowerInvariant();
				return _tableValuedFunctions.FirstOrDefault(tvf => tvf.Name.ToLowerInvariant() == toCompareWith);
			}
			else
			{
				return _tableValuedFunctions.FindFirstByKey(functionName);
			}
		}


		/// <summary>
		/// Finds and returns the first DBTable object which has the name given in the name parameter.
		/// </summary>
		/// <param name="tableName">Name of the table to look for.</param>
		/// <returns>The first DBTable object found with the name specified, or null if none found</returns>
		/// <remarks>Use FindTableByName(string name, bool caseInsensitiveComparison) if you want a case insensitive find operation</remarks>
		public DBTable FindTableByName(string tableName)
		{
			return this.FindTableByName(tableName, false);
		}


		/// <summary>
		/// Finds and returns the first DBTable object which has the name given in the name parameter.
		/// </summary>
		/// <param name="tableName">Name of the table to look for.</param>
		/// <param name="caseInsensitiveComparison">When true, the table name will be matched case insensitive, otherwise it will be
		/// matched using a case sensitive comparison.</param>
		/// <returns>The first DBTable object found with the name specified, or null if none found</returns>
		/// <remarks>Use the other overload of FindTableByName if you don't want a case insensitive find operation</remarks>
		public DBTable FindTableByName(string tableName, bool caseInsensitiveComparison)
		{
			if(caseInsensitiveComparison)
			{
				string toCompareWith = tableName.ToLowerInvariant();
				return (_tables.FirstOrDefault(t => t.Name.ToLowerInvariant() == toCompareWith));
			}
			else
			{
				return _tables.FindFirstByKey(tableName);
			}
		}


		/// <summary>
		/// Finds and returns the first DBView object which has the name given in the name parameter.
		/// </summary>
		/// <param name="viewName">Name of the view to look for.</param>
		/// <returns>The first DBView object found with the name specified, or null if none found</returns>
		/// <remarks>Use FindViewByName(string name, bool caseInsensitiveComparison) if you want a case insensitive find operation</remarks>
		public DBView FindViewByName(string viewName)
		{
			return this.FindViewByName(viewName, false);
		}


		/// <summary>
		/// Finds and returns the first DBView object which has the name given in the name parameter.
		/// </summary>
		/// <param name="viewName">Name of the view to look for.</param>
		/// <param name="caseInsensitiveComparison">When true, the view name will be matched case insensitive, otherwise it will be
		/// matched using a case sensitive comparison.</param>
		/// <returns>The first DBView object found with the name specified, or null if none found</returns>
		/// <remarks>Use the other overload of FindViewByName if you don't want a case insensitive find operation</remarks>
		public DBView FindViewByName(string viewName, bool caseInsensitiveComparison)
		{
			if(caseInsensitiveComparison)
			{
				string toCompareWith = viewName.ToLowerInvariant();
				return _views.FirstOrDefault(v => v.Name.ToLowerInvariant() == toCompareWith);
			}
			else
			{
				return _views.FindFirstByKey(viewName);
			}
		}


		/// <summary>
		/// Finds and returns the first DBSequence object which has the name given in the name parameter.
		/// </summary>
		/// <param name="sequenceName">Name of the sequence to look for.</param>
		/// <returns>The first DBSequence object found with the name specified, or null if none found</returns>
		/// <remarks>The find operation is case sensitive.</remarks>
		public DBSequence FindSequenceByName(string sequenceName)
		{
			return this.FindSequenceByName(sequenceName, false);
		}
		
		
		/// <summary>
		/// Finds and returns the first DBSequence object which has the name given in the name parameter.
		/// </summary>
		/// <param name="sequenceName">Name of the sequence to look for.</param>
		/// <param name="caseInsensitiveComparison">When true, the view name will be matched case insensitive, otherwise it will be
		/// matched using a case sensitive comparison.</param>
		/// <returns>The first DBSequence object found with the name specified, or null if none found</returns>
		/// <remarks>Use the other overload of FindSequenceByName if you don't want a case insensitive find operation</remarks>
		public DBSequence FindSequenceByName(string sequenceName, bool caseInsensitiveComparison)
		{
			if(caseInsensitiveComparison)
			{
				string toCompareWith = sequenceName.ToLowerInvariant();
				return _sequences.FirstOrDefault(s => s.Name.ToLowerInvariant() == toCompareWith);
			}
			else
			{
				return _sequences.FindFirstByKey(sequenceName);
			}
		}


		/// <summary>
		/// Retrieves the table with the name specified, or, if it is not present yet, it creates it an initializes it with the name.
		/// If the table wasn't found and couldn't be created because of the sync settings or other conditions, null is returned.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <returns>Existing table, or new table or null</returns>
		public DBTable GetOrCreateTable(string tableName)
		{
			// The table lookup is case insensitive, so asking for "Orders" returns an existing
			// "ORDERS" instead of creating a duplicate. Null is returned when no table is found
			// and the effective sync source does not allow new elements.
			DBTable toReturn = this.FindTableByName(tableName, true);
			if(toReturn == null)
			{
				// verify if we allow adding new elements: if allow _all/desig, add. Otherwise don't.
				if(new[] { SyncSourceType.TargetWillBeAltered, SyncSourceType.TargetWillBeAlteredDestructiveAllowed }.Contains(this.EffectiveSyncSource))
				{
					toReturn = new DBTable(this, tableName) { CreatedByDesigner = true };
					this.Tables.Add(toReturn);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Retrieves the sequence with the name specified, or, if it is not present yet, it creates it an initializes it with the name.
		/// </summary>
		/// <param name="sequenceName">Name of the sequence.</param>
		/// <returns>Existing sequence, or new sequence or null if the schema doesn't support sequences</returns>
		public DBSequence GetOrCreateSequence(string sequenceName)
		{
			// Unlike tables, sequences are looked up case sensitively, so names that differ only
			// in casing give separate sequences.
			DBSequence toReturn = this.FindSequenceByName(sequenceName);
			if(toReturn == null)
			{
				// verify if we allow adding new elements: if allow _all/desig, add. Otherwise don't.
				if(this.AllowsNewElements)
				{
					toReturn = new DBSequence(this, sequenceName) {CreatedByDesigner = true};
					this.Sequences.Add(toReturn);
				}
			}
			return toReturn;
		}


		#region Serialization methods 

		/// <summary>
		/// Implemented as snippet function extension for SD.EldeRia.Pro.Core::ISerializableToXml.SerializeToWriter
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		/// <remarks>Generator based implementation.</remarks>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Schema");
			serializer.Writer.WriteAttributeString("Name", this.SchemaOwner);
			serializer.Writer.WriteOptionalAttributeString("CreatedByDesigner", this.CreatedByDesigner, XmlConvert.ToString(this.CreatedByDesigner));
			serializer.Writer.WriteOptionalAttributeString("SyncSource", this.SyncSource, XmlConvert.ToString((int)this.SyncSource));
			if(this.LastSyncWithDatabaseUTC.HasValue)
			{
				serializer.Writer.WriteAttributeString("LastSyncWithDatabase", XmlConvert.ToString(LastSyncWithDatabaseUTC.Value, XmlDateTimeSerializationMode.Utc));
			}
			if(LastSyncWithModelUTC.HasValue)
			{
				serializer.Writer.WriteAttributeString("LastSyncWithModel", XmlConvert.ToString(LastSyncWithModelUTC.Value, XmlDateTimeSerializationMode.Utc));
			}
			SerializeAdditionalAttributes(serializer);
			_changeTracker.SerializeToWriter(serializer.Writer, this.SchemaOwner);
			// Sequences are written first. When the file is read back in document order, they are
			// already present by the time the tables are read.
			SerializeSequences(serializer);
			SerializeTables(serializer);
			SerializeViews(serializer);
			SerializeStoredProcedures(serializer);
			SerializeTableValuedFunctions(serializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Implemented as snippet function extension for SD.EldeRia.Pro.Core::ISerializableToXml.DeserializeFromReader
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="driverInstance">The driver instance.</param>
		/// <remarks>Generator based implementation.</remarks>
		public void DeserializeFromReader(XmlReader reader, DBDriverBase driverInstance)
		{
			try
			{
				// The flag is reset in the finally block, so a failed read doesn't leave the
				// schema ignoring its events.
				this.Deserializing = true;	// prevent event handling of events raised through deserialization
				// Events are unbound before _schemaOwner and _syncSource are replaced with new
				// instances. This leaves no handlers on the old instances, and it lets BindEvents
				// attach to the new ones afterwards, since _eventsBound is false by then.
				this.UnbindEvents();
				using(XmlReader r = reader.GetSubtreeReader())
				{
					// The name is taken from the attribute as stored. A missing "Name" attribute
					// fails here because it is mandatory.
					_schemaOwner = new CommandifiedMember<string, DBSchemaChangeType>("SchemaOwner", DBSchemaChangeType.SchemaOwner, null, r.GetMandatoryAttribute("Name"));
					this.CreatedByDesigner = r.GetOptionalAttribute("CreatedByDesigner", s=>XmlConvert.ToBoolean(s));
					_syncSource = new CommandifiedMember<SyncSourceType, DBSchemaChangeType>("SyncSource", DBSchemaChangeType.SyncSource, null, r.GetOptionalAttribute("SyncSource", s=> (SyncSourceType)XmlConvert.ToInt32(s), SyncSourceType.DontSync));
					this.LastSyncWithDatabaseUTC = r.GetOptionalAttribute<DateTime?>("LastSyncWithDatabase", s=> XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.Utc), null);
					this.LastSyncWithModelUTC = r.GetOptionalAttribute<DateTime?>("LastSyncWithModel", s=> XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.Utc), null);
					this.DeserializeAdditionalAttributes(r);
					_changeTracker.DeserializeFromReader(r);
					// Child elements are dispatched by name, so their order in the file isn't
					// required by this reader. Unknown element names are skipped.
					while(r.ReadNext())
					{
						switch(r.LocalName)
						{
							case "Sequences":
								DeserializeSequences(r);
								break;
							case "Tables":
								DeserializeTables(r, driverInstance);
								break;
							case "Views":
								DeserializeViews(r, driverInstance);
								break;
							case "StoredProcedures":
								DeserializeStoredProcedures(r, driverInstance);
								break;
							case "TableValuedFunctions":
								DeserializeTableValuedFunctions(r, driverInstance);
								break;
						}
					}
				}
				this.BindEvents();
			}
			finally
			{
				this.Deserializing = false;
			}
		}
#endregion


		/// <summary>
		/// Obtains and inserts table constraint objects. They're inserted per schema to avoid issues with schemas which support cross-database
		/// references.
		/// </summary>
		/// <param name="fkConstraints">The fk constraints.</param>
		/// <param name="columnNameFkName">Name of the column name fk.</param>
		/// <param name="columnNameFkTable">Name of the column name fk table.</param>
		/// <param name="columnNamePkTable">Name of the column name pk table.</param>
		/// <param name="columnNameFkField">Name of the column name fk field.</param>
		/// <param name="columnNamePkField">Name of the column name pk field.</param>
		/// <param name="fkFieldsCanDifferInCasing">if set to <c>true</c> [fk fields can differ in casing].</param>
		/// <param name="updateRuleField">The update rule field.</param>
		/// <param name="deleteRuleField">The delete rule field.</param>
		/// <param name="actionRuleDetermineFunc">The action rule determine function.</param>
		public void ObtainAndInsertFkConstraintObjectsFromMetaData(DataTable fkConstraints, string columnNameFkName, 
				string columnNameFkTable, string columnNamePkTable, string columnNameFkField, string columnNamePkField, 
				bool fkFieldsCanDifferInCasing, string updateRuleField, string deleteRuleField, 
				Func<string, ForeignKeyRuleAction> actionRuleDetermineFunc)
		{
			// Each row is one column pair of a constraint. Rows are grouped by the trimmed
			// constraint name, so every group is one FK. For example, two rows named "FK_A " and
			// "FK_A" give one constraint with two field pairs. Rows are used in the DataTable's
			// order.
			var groupedFks = fkConstraints.AsEnumerable().GroupBy(row => row.Value<string>(columnNameFkName).Trim()).Select(g => g);
			Func<string, string> fieldNameCorrectorFunc = n => n;
			if(fkFieldsCanDifferInCasing)
			{
				// Lower-casing must be applied on both sides, to the dictionary keys and to the
				// looked-up names. If fields differ only in casing, for example "Id" and "ID",
				// ToDictionary throws an ArgumentException when this is on.
				fieldNameCorrectorFunc = n => n.ToLowerInvariant();
			}

			// rows are for 1 constraint
			foreach(var fkConstraintData in groupedFks)
			{
				DBForeignKeyConstraint toAdd = new DBForeignKeyConstraint(fkConstraintData.Key);
				bool proceed = true;
				DBTable pkSideTable = null, fkSideTable = null;
				Dictionary<string, DBTableField> fkFieldsPerName = new Dictionary<string, DBTableField>();
				Dictionary<string, DBTableField> pkFieldsPerName = new Dictionary<string, DBTableField>();
				foreach(var fkField in fkConstraintData)
				{
					// one constraint is over multiple tables
					if(fkSideTable == null)
					{
						// Both tables are resolved from the first row only, with a case-sensitive
						// lookup in this schema. An FK whose pk side lives in another schema or
						// catalog therefore finds no table and is skipped.
						fkSideTable = this.FindTableByName(fkField.Value<string>(columnNameFkTable).Trim());
						pkSideTable = this.FindTableByName(fkField.Value<string>(columnNamePkTable).Trim());
						if(fkSideTable != null)
						{
							fkFieldsPerName = fkSideTable.Fields.ToDictionary(f => fieldNameCorrectorFunc(f.FieldName));
						}
						if(pkSideTable != null)
						{
							pkFieldsPerName = pkSideTable.Fields.ToDictionary(f => fieldNameCorrectorFunc(f.FieldName));
						}
					}

					// One unresolved table drops the whole constraint. No partial FK is ever
					// added.
					if(fkSideTable == null || pkSideTable == null)
					{
						proceed = false;
						break;
					}
					var deleteRule = fkField.Value<string>(deleteRuleField) ?? string.Empty;
					var updateRule = fkField.Value<string>(updateRuleField) ?? string.Empty;
					// The rules are reassigned for every row, so the last row's values win. When
					// no function is passed, the rule actions keep whatever DBForeignKeyConstraint
					// defaults to.
					if(actionRuleDetermineFunc != null)
					{
						toAdd.UpdateRuleAction = actionRuleDetermineFunc(updateRule);
						toAdd.DeleteRuleAction = actionRuleDetermineFunc(deleteRule);
					}
					var fkSideField = fkFieldsPerName.GetValue(fieldNameCorrectorFunc(fkField.Value<string>(columnNameFkField).Trim()));
					var pkField = pkFieldsPerName.GetValue(fieldNameCorrectorFunc(fkField.Value<string>(columnNamePkField).Trim()));
					// A column that can't be matched on either side drops the entire constraint,
					// not just that column pair.
					if(fkSideField == null || pkField == null)
					{
						proceed = false;
						break;
					}
					// The pk and fk fields are added as a pair, so index i of PrimaryKeyFields
					// always matches index i of ForeignKeyFields. Adding only one side would break
					// that pairing.
					toAdd.PrimaryKeyFields.Add(pkField);
					toAdd.ForeignKeyFields.Add(fkSideField);
				}

				// The constraint is attached only after every row has resolved. AppliesToTable is
				// set before the add so it is in place when the collection raises its events.
				if(proceed && fkSideTable != null)
				{
					toAdd.AppliesToTable = fkSideTable;
					fkSideTable.ForeignKeyConstraints.Add(toAdd);
				}
			}
		}


		/// <summary>
		/// Obtains and inserts the unique constraint objects.
		/// </summary>
		/// <param name="ucFieldsPerUc">Per unique constraint, a grouping of all fields in the constraint</param>
		/// <param name="columnNameTable">Name of the column name for the table.</param>
		/// <param name="columnNameField">Name of the column name for the field.</param>
		public void ObtainAndInsertUniqueConstraintObjectsFromMetaData(IEnumerable<IGrouping<string, DataRow>> ucFieldsPerUc, string columnNameTable, string columnNameField)
		{
			foreach(var ucFields in ucFieldsPerUc)
			{
				DBTable table = null;
				bool proceed = true;
				DBUniqueConstraint toAdd = new DBUniqueConstraint(ucFields.Key);
				foreach(var fieldForUc in ucFields)
				{
					if(table == null)
					{
						// The table is resolved from the first row only, with a case-sensitive
						// lookup in this schema.
						table = this.FindTableByName(fieldForUc.Value<string>(columnNameTable).Trim());
						if(table == null)
						{
							proceed = false;
							break;
						}
					}
					var field = table.FindFieldByName(fieldForUc.Value<string>(columnNameField).Trim());
					if(field == null)
					{
						proceed = false;
						break;
					}
					// A field listed twice drops the whole unique constraint instead of adding the
					// field again.
					if(toAdd.Fields.Contains(field))
					{
						proceed = false;
						break;
					}
					toAdd.Fields.Add(field);
				}
				// A non-null table together with proceed means at least one row resolved
				// completely.
				if(proceed && table != null)
				{
					toAdd.AppliesToTable = table;
					table.UniqueConstraints.Add(toAdd);
				}
			}
		}


		#region Class Interface methods

		/// <summary>
		/// Exclude this object from any collection it's in. After the call succeeded, the object is in an undefined state and shouldn't be used anymore.
		/// </summary>
		public void Exclude()
		{
			// A schema without a catalog is left as is, and its children are not excluded either.
			if(this.ParentCatalog == null)
			{
				return;
			}
			// Each list is copied first because excluding a child can remove it from the very
			// collection being iterated.
			ExcludeElements(this.StoredProcedures.Cast<DBSchemaElement>().ToList());
			ExcludeElements(this.TableValuedFunctions.Cast<DBSchemaElement>().ToList());
			ExcludeElements(this.Views.Cast<DBSchemaElement>().ToList());
			ExcludeElements(this.Tables.Cast<DBSchemaElement>().ToList());
			ExcludeElements(this.Sequences.Cast<DBSchemaElement>().ToList());
			// The parent is told last, after all children have been excluded.
			this.ParentCatalog.ExcludeContainedElement(this);		// signal to parent to exclude this element.
		}
		
		
		/// <summary>
		/// Excludes the given element. If the element isn't a constraint directly contained in the schema, the default
		/// implementation marks the element for removal and informs the parent belonging to the element that the element has been removed.
		/// </summary>
		/// <param name="elementToExclude">The element to exclude.</param>
		internal void ExcludeContainedElement(DBSchemaElement elementToExclude)
		{
			switch(elementToExclude.TypeOfDBElement)
			{
				case ContainedElementType.Table:
					// Removing a table raises ElementRemoved, which has the catalog drop the FKs
					// that point to the table.
					this.Tables.Remove((DBTable)elementToExclude);
					break;
				case ContainedElementType.View:
					this.Views.Remove((DBView)elementToExclude);
					break;
				case ContainedElementType.StoredProcedure:
					this.StoredProcedures.Remove((DBStoredProcedure)elementToExclude);
					break;
				case ContainedElementType.TableValuedFunction:
					this.TableValuedFunctions.Remove((DBTableValuedFunction)elementToExclude);
					break;
				case ContainedElementType.Sequence:
					this.Sequences.Remove((DBSequence)elementToExclude);
					break;
			}
			// The element is always marked as removed, even for a type that isn't handled by the
			// switch above.
			elementToExclude.MarkElementAsRemoved();
		}


		/// <summary>
		/// Resets all change flags in all tables owned by this schema
		/// </summary>
		internal void ResetChangeTrackers()
		{
			
			foreach(DBTable t in this.Tables)
			{
				t.ResetChangeTrackers();
			}
		}


		/// <summary>
		/// Gets all element names of the elements of this schema which are in the set of elements to retrieve
		/// </summary>
		/// <returns></returns>
		internal DBSchemaElementNameContainer GetAllElementNames()
		{
			DBSchemaElementNameContainer toReturn = new DBSchemaElementNameContainer(this.SchemaOwner) {SchemaSyncSourceType = this.EffectiveSyncSource};
			// Tables are listed only for Source. Views, procedures and table valued functions are
			// also listed for TargetWillBeAltered. Any other sync source gives empty lists, but
			// the sync source is still recorded.
			if(this.EffectiveSyncSource == SyncSourceType.Source)
			{
				toReturn.TableNames.AddRange(this.Tables.Select(t =>new DBElementName(t.Name)));
			}
			if((this.EffectiveSyncSource == SyncSourceType.Source) || (this.EffectiveSyncSource == SyncSourceType.TargetWillBeAltered))
			{
				toReturn.ViewNames.AddRange(this.Views.Select(v => new DBElementName(v.Name)));
				// Procedures that already have result sets are flagged for post-processing.
				toReturn.StoredProcedureNames.AddRange(this.StoredProcedures.Select(sp =>new DBElementName(sp.Name) {PerformPostProcessing = sp.Resultsets.Any()}));
				toReturn.TableValuedFunctionNames.AddRange(this.TableValuedFunctions.Select(tvf => new DBElementName(tvf.Name)));
			}
			return toReturn;
		}


		/// <summary>
		/// Binds the events on all owned child elements of this instance
		/// </summary>
		internal void BindEvents()
		{
			// This guard keeps a repeated call from attaching every handler twice. UnbindEvents
			// has the matching guard.
			if(_eventsBound)
			{
				return;
			}
			_schemaOwner.ValueChanged += this._member_ValueChanged;
			_syncSource.ValueChanged += this._member_ValueChanged;
			_localOverrideSyncSource.ValueChanged += this._member_ValueChanged;
			_storedProcedures.ContainedElementChanged += this._memberCollection_ContainedElementChanged;
			_storedProcedures.ContainedElementAdded += this._memberCollection_ContainedElementAdded;
			_storedProcedures.ContainedElementRemoved += this._memberCollection_ContainedElementRemoved;
			_tableValuedFunctions.ContainedElementChanged += this._memberCollection_ContainedElementChanged;
			_tableValuedFunctions.ContainedElementAdded += this._memberCollection_ContainedElementAdded;
			_tableValuedFunctions.ContainedElementRemoved += this._memberCollection_ContainedElementRemoved;
			_tables.ContainedElementChanged += this._memberCollection_ContainedElementChanged;
			_tables.ContainedElementAdded += this._memberCollection_ContainedElementAdded;
			_tables.ContainedElementRemoved += this._memberCollection_ContainedElementRemoved;
			// Only tables get an ElementRemoved handler, because only table removal requires an FK
			// fixup.
			_tables.ElementRemoved += this._tables_ElementRemoved;
			_views.ContainedElementChanged += this._memberCollection_ContainedElementChanged;
			_views.ContainedElementAdded += this._memberCollection_ContainedElementAdded;
			_views.ContainedElementRemoved += this._memberCollection_ContainedElementRemoved;
			_sequences.ContainedElementChanged += this._memberCollection_ContainedElementChanged;
			_sequences.ContainedElementAdded += this._memberCollection_ContainedElementAdded;
			_sequences.ContainedElementRemoved += this._memberCollection_ContainedElementRemoved;
			_eventsBound = true;
		}
		

		/// <summary>
		/// Unbinds the events on all owned child elements of this instance
		/// </summary>
		internal void UnbindEvents()
		{
			if(!_eventsBound)
			{
				return;
			}
			_schemaOwner.ValueChanged -= this._member_ValueChanged;
			_syncSource.ValueChanged -= this._member_ValueChanged;
			_localOverrideSyncSource.ValueChanged -= this._member_ValueChanged;
			_storedProcedures.ContainedElementChanged -= this._memberCollection_ContainedElementChanged;
			_storedProcedures.ContainedElementAdded -= this._memberCollection_ContainedElementAdded;
			_storedProcedures.ContainedElementRemoved -= this._memberCollection_ContainedElementRemoved;
			_tableValuedFunctions.ContainedElementChanged -= this._memberCollection_ContainedElementChanged;
			_tableValuedFunctions.ContainedElementAdded -= this._memberCollection_ContainedElementAdded;
			_tableValuedFunctions.ContainedElementRemoved -= this._memberCollection_ContainedElementRemoved;
			_tables.ContainedElementChanged -= this._memberCollection_ContainedElementChanged;
			_tables.ContainedElementAdded -= this._memberCollection_ContainedElementAdded;
			_tables.ContainedElementRemoved -= this._memberCollection_ContainedElementRemoved;
			_tables.ElementRemoved -= this._tables_ElementRemoved;
			_views.ContainedElementChanged -= this._memberCollection_ContainedElementChanged;
			_views.ContainedElementAdded -= this._memberCollection_ContainedElementAdded;
			_views.ContainedElementRemoved -= this._memberCollection_ContainedElementRemoved;
			_sequences.ContainedElementChanged -= this._memberCollection_ContainedElementChanged;
			_sequences.ContainedElementAdded -= this._memberCollection_ContainedElementAdded;
			_sequences.ContainedElementRemoved -= this._memberCollection_ContainedElementRemoved;
			_eventsBound = false;
		}


		/// <summary>
		/// Calls the Validate method on the owned child objects of the schema.
		/// </summary>
		internal void VerifyElements()
		{
			foreach(DBTable t in this.Tables)
			{
				t.VerifyElements();
			}

			// table valued function are verified as well, but invalid tvf's are removed.
			List<DBTableValuedFunction> invalidFunctions = new List<DBTableValuedFunction>();
			// Invalid functions are collected first and removed in a second loop, so the
			// collection isn't modified while it is being enumerated.
			foreach(DBTableValuedFunction tvf in this.TableValuedFunctions)
			{
				string error = string.Empty;
				if(!tvf.Validate(out error))
				{
					this.LogError(new Exception("Bad Table Valued Function"), error, "DBCatalogRetriever");
					invalidFunctions.Add(tvf);
				}
			}
			foreach(DBTableValuedFunction tvf in invalidFunctions)
			{
				this.TableValuedFunctions.Remove(tvf);
			}
		}


		/// <summary>
		/// Gets all renamed elements of the type specified.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <returns></returns>
		internal HashSet<IDBRenameableElement> GetAllRenamedElements(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<IDBRenameableElement> toReturn = new HashSet<IDBRenameableElement>();
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.Sequence:
					toReturn.AddRange(this.Sequences.Cast<IDBRenameableElement>().Where(s => s.IsRenamed));
					break;
				case DBElementType.Table:
					toReturn.AddRange(this.Tables.Cast<IDBRenameableElement>().Where(t => t.IsRenamed));
					break;
				case DBElementType.TableField:
					// Fields of tables marked for deletion are skipped, but renamed tables and
					// sequences are returned even when they are marked.
					foreach(DBTable t in this.Tables.Where(t => !t.MarkedForDeletion))
					{
						toReturn.AddRange(t.GetAllRenamedElements(typeOfElementsToRetrieve));
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Determines if the ddl/sql export action is required for this object
		/// </summary>
		/// <param name="recurse">if set to <c>true</c> [recurse].</param>
		/// <returns></returns>
		internal bool CheckIfDDLSQLExportActionIsRequired(bool recurse)
		{
			// Any tracked flag or a designer-created schema means the schema itself needs DDL. The
			// recursive check adds tables and sequences but leaves out views and procedures.
			bool toReturn = this.ChangeTracker.TrackedChangeFlags != 0 || this.CreatedByDesigner;

			if(recurse)
			{
				toReturn |= (Tables.Any(t => t.CheckIfDDLSQLExportActionIsRequired(true)) ||
								this.Sequences.Any(s=>s.CheckIfDDLSQLExportActionIsRequired()));
			}
			return toReturn;
		}


		/// <summary>
		/// Checks if all meta data is new, e.g. is marked as created by designer or is new per child tables
		/// </summary>
		/// <returns></returns>
		internal bool CheckIfAllMetaDataIsNew()
		{
			// This is true only when the schema and every table were created by the designer. With
			// no tables, the schema's own flag decides.
			bool toReturn = this.CreatedByDesigner;
			foreach(DBTable t in this.Tables)
			{
				toReturn &= t.CreatedByDesigner;
			}
			return toReturn;
		}


		/// <summary>
		/// Performs the post DDL/SQL export actions
		/// </summary>
		internal bool PerformPostDDLSQLExportActions()
		{
			// Only schema-level changes are checked and reset here. Tables and sequences reset
			// themselves below.
			bool toReturn = this.CheckIfDDLSQLExportActionIsRequired(false);
			if(toReturn)
			{
				this.ChangeTracker.ResetChanges();
				this.CreatedByDesigner = false;
			}
			// Marked tables and sequences are removed before the post actions run, so removed
			// elements never get them. ToList prevents removal during enumeration.
			foreach(DBTable tableToDelete in this.Tables.Where(t =>t.MarkedForDeletion).ToList())
			{
				// Remove returns true when something was removed, which counts as a change
				// performed.
				toReturn |= this.Tables.Remove(tableToDelete);
			}
			foreach(DBSequence seqToDelete in this.Sequences.Where(s => s.MarkedForDeletion).ToList())
			{
				toReturn |= this.Sequences.Remove(seqToDelete);
			}
			foreach(DBTable t in this.Tables)
			{
				toReturn |= t.PerformPostDDLSQLExportActions();
			}
			foreach(DBSequence s in this.Sequences)
			{
				toReturn |= s.PerformPostDDLSQLExportActions();
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all changed elements of the type specified.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <returns></returns>
		internal HashSet<DBElementBase> GetAllChangedElements(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<DBElementBase> returnedCollection = new HashSet<DBElementBase>();
			// Only field and primary key changes are collected. Every other type returns an empty
			// set.
			if(typeOfElementsToRetrieve == DBElementType.TableField || typeOfElementsToRetrieve == DBElementType.PrimaryKeyConstraint)
			{
				foreach(DBTable t in this.Tables.Where(t => !t.MarkedForDeletion))
				{
					returnedCollection.AddRange(t.GetAllChangedElements(typeOfElementsToRetrieve));
				}
			}
			return returnedCollection;
		}


		/// <summary>
		/// Gets all _new_ elements (elements with the CreatedByDesigner flag set) of the type specified.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <returns></returns>
		internal HashSet<DBElementBase> GetAllNewElements(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<DBElementBase> returnedCollection = new HashSet<DBElementBase>();
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.Sequence:
					// New elements that were deleted again before export are left out, so nothing
					// is created and then dropped in the same script.
					returnedCollection.AddRange(this.Sequences.Where(s => !s.MarkedForDeletion && s.CreatedByDesigner).Cast<DBElementBase>());
					break;
				case DBElementType.Table:
					returnedCollection.AddRange(this.Tables.Where(t => !t.MarkedForDeletion && t.CreatedByDesigner).Cast<DBElementBase>());
					break;
				case DBElementType.TableField:
				case DBElementType.ForeignKeyConstraint:
				case DBElementType.UniqueConstraint:
				case DBElementType.PrimaryKeyConstraint:
				case DBElementType.DefaultConstraint:
					foreach(DBTable t in this.Tables.Where(t => !t.MarkedForDeletion))
					{
						returnedCollection.AddRange(t.GetAllNewElements(typeOfElementsToRetrieve));
					}
					break;
			}
			return returnedCollection;
		}


		/// <summary>
		/// Gets all constraints to drop for update because of a modification of a constraint. As some database systems don't support updating constraints,
		/// a Drop/New (D) construction is a given way to achieve such a change. This call is made recursively.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <returns></returns>
		internal HashSet<DBElementBase> GetAllConstraintsToDropForUpdate(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<DBElementBase> toReturn = new HashSet<DBElementBase>();
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.DefaultConstraint:
				case DBElementType.PrimaryKeyConstraint:
				case DBElementType.UniqueConstraint:
				case DBElementType.ForeignKeyConstraint:
					// Tables marked for deletion are included here, unlike in
					// GetAllChangedElements.
					foreach(DBTable t in this.Tables)
					{
						toReturn.AddRange(t.GetAllConstraintsToDropForUpdate(typeOfElementsToRetrieve));
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all elements marked for deletion of the type specified.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <returns></returns>
		internal HashSet<DBElementBase> GetAllElementsMarkedForDeletion(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<DBElementBase> toReturn = new HashSet<DBElementBase>();
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.Sequence:
					// Designer-created elements never existed in the database, so deleting them
					// needs no DROP. They are left out here.
					toReturn.AddRange(this.Sequences.Where(s => s.MarkedForDeletion && !s.CreatedByDesigner).Cast<DBElementBase>());
					break;
				case DBElementType.Table:
					toReturn.AddRange(this.Tables.Where(t => t.MarkedForDeletion && !t.CreatedByDesigner).Cast<DBElementBase>());
					break;
				case DBElementType.TableField:
				case DBElementType.ForeignKeyConstraint:
				case DBElementType.UniqueConstraint:
				case DBElementType.PrimaryKeyConstraint:
				case DBElementType.DefaultConstraint:
					foreach(DBTable t in this.Tables)
					{
						toReturn.AddRange(t.GetAllElementsMarkedForDeletion(typeOfElementsToRetrieve));
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all constraint names in this schema.
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<string> GetAllConstraintNames()
		{
			// Names are lower-cased, so "PK_Orders" and "pk_orders" count as one name. Empty
			// primary key names are skipped.
			HashSet<string> toReturn = new HashSet<string>();
			foreach(DBTable t in this.Tables)
			{
				// check all constraint names of the table
				if(!string.IsNullOrEmpty(t.PkConstraintName))
				{
					// pk constraint name
					toReturn.Add(t.PkConstraintName.ToLowerInvariant());
				}
				foreach(DBUniqueConstraint uc in t.UniqueConstraints)
				{
					// unique constraint names
					toReturn.Add(uc.ConstraintName.ToLowerInvariant());
				}
				foreach(DBForeignKeyConstraint fk in t.ForeignKeyConstraints)
				{
					// fk constraint names 
					toReturn.Add(fk.ConstraintName.ToLowerInvariant());
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Fixup FKs for table marked for deletion.
		/// </summary>
		/// <param name="table">The table.</param>
		internal void FixupFksForTableMarkedForDeletion(DBTable table)
		{
			// This does nothing unless the table is actually marked, so unmarking a table never
			// marks its FKs.
			if(!table.MarkedForDeletion)
			{
				return;
			}
			// The query is materialized before marking, so events raised by setting
			// MarkedForDeletion can't disturb the lazy enumeration over Tables.
			foreach(DBForeignKeyConstraint fk in DetermineFKsWithTableOnPkSide(table).ToList())
			{
				fk.MarkedForDeletion = true;
			}
		}


		/// <summary>
		/// Fixup FKs for table removed.
		/// </summary>
		/// <param name="table">The table.</param>
		internal void FixupFksForTableRemoved(DBTable table)
		{
			foreach(DBForeignKeyConstraint fk in DetermineFKsWithTableOnPkSide(table).ToList())
			{
				// The FK is removed from its own fk-side table. ToList is needed because this
				// removal changes a ForeignKeyConstraints collection that the query enumerates.
				fk.AppliesToTable.ForeignKeyConstraints.Remove(fk);
			}
		}
		#endregion


		/// <summary>
		/// determines the FKs which have a child fk end at table specified
		/// </summary>
		/// <param name="table">The table.</param>
		/// <returns></returns>
		private IEnumerable<DBForeignKeyConstraint> DetermineFKsWithTableOnPkSide(DBTable table)
		{
			// PKSide is compared by reference, and only the tables of this schema are scanned.
			return this.Tables.SelectMany(t=> t.ForeignKeyConstraints, (t, fk) => new{t, fk})
							  .Where(c => c.fk.PKSide == table)
							  .Select(c => c.fk);
		}


		#region Class Private Methods
		private void DeserializeStoredProcedures(XmlReader reader, DBDriverBase driverInstance)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					// Each child is created with this schema as its parent before it reads its own
					// subtree.
					DBStoredProcedure newHost = new DBStoredProcedure(this);
					newHost.DeserializeFromReader(subTreeReader, driverInstance);
					this.StoredProcedures.Add(newHost);
				}
			}
		}


		private void DeserializeTableValuedFunctions(XmlReader reader, DBDriverBase driverInstance)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					DBTableValuedFunction newHost = new DBTableValuedFunction(this);
					newHost.DeserializeFromReader(subTreeReader, driverInstance);
					this.TableValuedFunctions.Add(newHost);
				}
			}
		}


		private void DeserializeViews(XmlReader reader, DBDriverBase driverInstance)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					DBView newHost = new DBView(this);
					newHost.DeserializeFromReader(subTreeReader, driverInstance);
					this.Views.Add(newHost);
				}
			}
		}
		
		
		private void DeserializeTables(XmlReader reader, DBDriverBase driverInstance)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					DBTable newHost = new DBTable(this);
					newHost.DeserializeFromReader(subTreeReader, driverInstance);
					this.Tables.Add(newHost);
				}
			}
		}


		private void DeserializeSequences(XmlReader reader)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					DBSequence newHost = new DBSequence(this);
					newHost.DeserializeFromReader(subTreeReader);
					this.Sequences.Add(newHost);
				}
			}
		}


		private void SerializeStoredProcedures(ISerializer serializer)
		{
			// An empty collection writes no wrapper element. The reader accepts that, because it
			// only handles the elements that are present.
			if(this.StoredProcedures.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("StoredProcedures");
			// Children are sorted by name so that repeated saves of the same model produce the
			// same XML.
			foreach(DBStoredProcedure c in this.StoredProcedures.OrderBy(s => s.Name, serializer.GetNameOrderingComparer()))
			{
				c.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		private void SerializeTableValuedFunctions(ISerializer serializer)
		{
			if(this.TableValuedFunctions.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("TableValuedFunctions");
			foreach(DBTableValuedFunction c in this.TableValuedFunctions.OrderBy(s => s.Name, serializer.GetNameOrderingComparer()))
			{
				c.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		private void SerializeViews(ISerializer serializer)
		{
			if(this.Views.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("Views");
			foreach(DBView c in this.Views.OrderBy(s => s.Name))
			{
				c.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		private void SerializeTables(ISerializer serializer)
		{
			if(this.Tables.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("Tables");
			foreach(DBTable c in this.Tables.OrderBy(s => s.Name, serializer.GetNameOrderingComparer()))
			{
				c.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		private void SerializeSequences(ISerializer serializer)
		{
			if(this.Sequences.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("Sequences");
			foreach(DBSequence c in this.Sequences.OrderBy(s => s.Name, serializer.GetNameOrderingComparer()))
			{
				c.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		private static void ExcludeElements(List<DBSchemaElement> elementsToExclude)
		{
			foreach(DBSchemaElement column in elementsToExclude)
			{
				column.Exclude();
			}
		}
		#endregion


		#region Member/collection events
		/// <summary>
		/// Handles the ValueChanged event of the change tracked members
		/// </summary>
		/// <typeparam name="T">The type of the T property value.</typeparam>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="MemberChangedEventArgs{DBSchemaChangeType,T}"/> instance that contains the event data.</param>
		private void _member_ValueChanged<T>(object sender, MemberChangedEventArgs<DBSchemaChangeType, T> e)
		{
			if(this.SuppressEvents)
			{
				return;
			}
			// The element is marked as changed for every change type, including the ones skipped
			// by the switch below. Only tracking for DDL export is selective.
			this.MarkElementAsChanged(e.TypeOfChange);
			switch(e.TypeOfChange)
			{
				case DBSchemaChangeType.CreatedByDesigner:
				case DBSchemaChangeType.MarkedForDeletion:
				case DBSchemaChangeType.LocalOverrideSyncSource:
				case DBSchemaChangeType.EffectiveSyncSource:
					// no need to track these changes
					break;
				case DBSchemaChangeType.SchemaOwner:
					_changeTracker.TrackNameChange(e.NewValue as string, e.OriginalValue as string);
					break;
				default:
					// track this change
					_changeTracker.TrackChangeFlag((int)e.TypeOfChange);
					break;
			}
		}


		/// <summary>
		/// Handles the ContainedElementChanged event of the child elements
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void _memberCollection_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			this.OnContainedElementChanged(sender, e);
			// The event is always forwarded. The FK fixup needs a catalog, because FKs can cross
			// schemas.
			if(this.ParentCatalog == null)
			{
				return;
			}
			if(e.TypeOfContainedElement == ContainedElementType.Table)
			{
				// Table related handling
				var tableChanged = e.RelatedEventArgs as ElementChangedEventArgs<DBTableChangeType, DBTable>;
				if(tableChanged == null)
				{
					// not really interested in these events.
					return;
				}

				switch(tableChanged.TypeOfChange)
				{
					case DBTableChangeType.MarkedForDeletion:
						// This goes through the catalog because FKs in other schemas of the same
						// catalog may point to this table.
						this.ParentCatalog.FixupFksForTableMarkedForDeletion(tableChanged.InvolvedElement);
						break;
				}
			}
		}


		/// <summary>
		/// Handles the ContainedElementAdded event of the child elements
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void _memberCollection_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			this.OnContainedElementAdded(sender, e);
		}


		/// <summary>
		/// Handles the ContainedElementRemoved event of the child elements
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void _memberCollection_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			this.OnContainedElementRemoved(sender, e);
		}


		/// <summary>
		/// Handles the ElementRemoved event of the _tables member
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CollectionElementRemovedEventArgs{DBTable}"/> instance containing the event data.</param>
		private void _tables_ElementRemoved(object sender, CollectionElementRemovedEventArgs<DBTable> e)
		{
			if(this.ParentCatalog == null)
			{
				return;
			}
			// A removed table takes the FKs that reference it along with it, across the whole
			// catalog.
			this.ParentCatalog.FixupFksForTableRemoved(e.InvolvedElement);
		}
		#endregion
	}
}
