namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Data;
	using System.Xml;

	using BRINENOR.EldeRia.Pro.Core;
	using BRINENOR.EldeRia.Pro.Core.Attributes;
	using BRINENOR.EldeRia.Pro.Core.EventArguments;
	using BRINENOR.EldeRia.Pro.Core.Xml;

	using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
	using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
	using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
	using BRINENOR.Tools.BCLExtensions.DataRelated;

	/// <summary>
	/// Class which represents a catalog in a databsae. It contains a list of schema's. Schema's are used by the sql adapter project
	/// as well as the dbconnection-based ORMSupportClasses C# project and the Linq C# project.
	/// </summary>
	public class DBCatalog : DBElementBase, ISerializableToXml, IExcludable, IDBRenameableElement, ISyncable
	{
		#region Private Members
		readonly NotifyingKeyedCommandifiedList<DBSchema, string, DBSchemaChangeType> _schemas;
		private CommandifiedMember<string, DBCatalogChangeType> _catalogName;
		private CommandifiedMember<SyncSourceType, DBCatalogChangeType> _syncSource;
		private bool _eventsBound;
		private readonly MetaElementChangeTracker _changeTracker;
		#endregion

		#region Class Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="DBCatalog"/> class.
		/// </summary>
		/// <param name="usedDriverID">The used driver ID.</param>
		public DBCatalog(string usedDriverID) : this(usedDriverID, string.Empty)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="DBCatalog"/> class.
		/// </summary>
		/// <param name="usedDriverID">The used driver ID.</param>
		/// <param name="catalogName">Name of the catalog.</param>
		public DBCatalog(string usedDriverID, string catalogName)
		{
			_schemas = new NotifyingKeyedCommandifiedList<DBSchema, string, DBSchemaChangeType>(s => s.SchemaOwner, "SchemaOwner");
			// Colons are replaced by underscores here and in the setter, so a catalog name never
			// holds ':'; null becomes an empty string.
			_catalogName = new CommandifiedMember<string, DBCatalogChangeType>("CatalogName", DBCatalogChangeType.CatalogName, null, catalogName==null ? string.Empty  : catalogName.Replace(":", "_"));
			_syncSource = new CommandifiedMember<SyncSourceType, DBCatalogChangeType>("SyncSource", DBCatalogChangeType.SyncSource, null, SyncSourceType.Inherited);
			// Change flag value 1 is the rename flag, read back by IDBRenameableElement.IsRenamed.
			_changeTracker = new MetaElementChangeTracker(0, 1, true);
			
			this.UsedDriverID = usedDriverID;
			BindEvents();
		}
		#endregion

		#region Not UI bindable Properties

		/// <summary>
		/// Gets the Schemas.
		/// </summary>
		public IList<DBSchema> Schemas { get { return _schemas; } }


		#endregion
		#region UI Bindable Properties

		#region CatalogName

		/// <summary>
		/// Gets or sets the name of the catalog described by this object. 
		/// </summary>
		[AllowInFilter(0)]
		public string CatalogName
		{
			get { return _catalogName.MemberValue; }
			set { _catalogName.MemberValue = value==null ? string.Empty  : value.Replace(":", "_"); }
		}
		#endregion

		#region UsedDriverID
		/// <summary>
		/// Gets the used driver ID.
		/// </summary>
		[AllowInFilter(1)]
		public string UsedDriverID { get; private set; }
		#endregion

		#region SyncSource

		/// <summary>
		/// Gets or sets the source of the synchronization with the model.
		/// </summary>
		[AllowInFilter(2)]
		public SyncSourceType SyncSource
		{
			get
			{
				// An explicit DefinedUsingModel, or an empty catalog, returns the stored value;
				// otherwise the value is implied from the schemas, falling back to Inherited when
				// they don't agree on one.
				if((_syncSource.MemberValue == SyncSourceType.DefinedUsingModel) || !Schemas.Any())
				{
					return _syncSource.MemberValue;
				}
				else
				{
					return CoreUtils.DetermineImpliedSyncSourceValue(Schemas, s => s.SyncSource, false) ?? SyncSourceType.Inherited;
				}
			}
			set
			{
				// DefinedUsingModel is only stored on the catalog and isn't pushed down to the
				// schemas; any other value overwrites every schema's SyncSource before the catalog
				// value is set.
				if(value != SyncSourceType.DefinedUsingModel)
				{
					foreach(var schema in Schemas)
					{
						schema.SyncSource = value;
					}
				}
				_syncSource.MemberValue = value;
			}
		}
		#endregion

		#region LocalOverrideSyncSource

		/// <summary>
		/// Gets or sets the local override syncronization source.
		/// </summary>
		[AllowInFilter(5)]
		public SyncSourceType? LocalOverrideSyncSource
		{
			get
			{
				if(!Schemas.Any())
				{
					return null;
				}
				// With schemas present, this returns null when the schemas don't share one
				// override value (the 'true' argument is passed for this nullable case).
				return CoreUtils.DetermineImpliedSyncSourceValue(this.Schemas, s => s.LocalOverrideSyncSource, true);
			}
			set
			{
				// Events are suppressed per schema so setting the override doesn't raise a change
				// per schema; the single catalog-level EffectiveSyncSource change below is raised
				// instead.
				foreach(var schema in this.Schemas)
				{
					schema.SuppressEvents = true;
					schema.LocalOverrideSyncSource = value;
					schema.SuppressEvents = false;
				}
				MarkElementAsChanged(DBCatalogChangeType.EffectiveSyncSource);
			}
		}
		#endregion

		#region EffectiveSyncSource

		/// <summary>
		/// Gets the effective sync source for this element.
		/// </summary>
		[AllowInFilter(6)]
		public SyncSourceType EffectiveSyncSource
		{
			get
			{
				if(!Schemas.Any())
				{
					// An empty catalog has no schemas to derive the effective value from, so it
					// falls back to this catalog's own SyncSource.
					return this.SyncSource;
				}
				return CoreUtils.DetermineImpliedSyncSourceValue(this.Schemas, s => s.EffectiveSyncSource, false) ?? SyncSourceType.Inherited;
			}
		}
		#endregion

		#region LastSyncWithModelUTC
		/// <summary>
		/// Gets the last sync with model time in UTC, if any of the schemas's LastSyncWithModel is set.
		/// </summary>
		[AllowInFilter(3)]
		public DateTime? LastSyncWithModelUTC
		{
			get
			{
				// Max over an empty sequence of DateTime? returns null, so the result is null when
				// no schema has a value.
				return (from v in from s in this.Schemas 
				                  select s.LastSyncWithModelUTC
				        where v.HasValue
				        select v).Max();
			}
		}

		#endregion

		#region LastSyncWithDatabaseUTC

		/// <summary>
		/// Gets the last sync with database time in UTC, if any of the schemas's LastSyncWithModel is set.
		/// </summary>
		[AllowInFilter(4)]
		public DateTime? LastSyncWithDatabaseUTC
		{
			get
			{
				return (from v in from s in this.Schemas 
				                  select s.LastSyncWithDatabaseUTC
				        where v.HasValue
				        select v).Max();
			}
		}

		#endregion
		#endregion

		#region Class Public Methods

		/// <summary>
		/// Gets the all schemas filtered by sync source. Used internally to determine if the schema should be changed.
		/// </summary>
		/// <param name="toFilterOn">Hashset with sync sources to filter on.</param>
		/// <returns></returns>
		public IEnumerable<DBSchema> GetAllSchemasFilteredBySyncSource(HashSet<SyncSourceType> toFilterOn)
		{
			return this.Schemas.Where(s => toFilterOn.Contains(s.EffectiveSyncSource));
		}



		/// <summary>
		/// Determines whether an element of the specified type is in the catalog.
		/// </summary>
		/// <param name="typeOfElement">The type of element.</param>
		/// <returns></returns>
		public bool ContainsAnyElementOfType(DBElementType typeOfElement)
		{
			if(typeOfElement == DBElementType.Schema)
			{
				return this._schemas.Count > 0;
			}
			else
			{
				return this._schemas.Any(s => s.ContainsAnyElementOfType(typeOfElement));
			}
		}
		
		
		
		/// <summary>
		/// Gets all the mappable targets contained in this catalog.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IProjectElementMapTargetElement> GetAllMappableTargets()
		{
			return this.Schemas.SelectMany(s => s.GetAllMappableTargets(), (s, t) => t);
		}
		
		

		/// <summary>
		/// Gets all tables, across schemas, in this catalog instance.
		/// </summary>
		/// <returns></returns>
		public List<DBTable> GetAllTables()
		{
			return this.Schemas.SelectMany(s => s.Tables).ToList();
		}


		/// <summary>
		/// Excludes all element contained in the catalog.
		/// </summary>
		public void Exclude()
		{
			// The list is copied first because excluding a schema removes it from Schemas through
			// ExcludeContainedElement, which would break a live enumeration.
			foreach(var schema in this.Schemas.ToList())
			{
				schema.Exclude();
			}
		}
		
		

		/// <summary>
		/// Creates a graph with all relationship
		/// </summary>
		/// <returns></returns>
		public CatalogModelGraph RetrieveRelationshipModel()
		{
			var toReturn = new CatalogModelGraph();
			foreach(var schema in Schemas)
			{
				// go over all the tables in the schema
				foreach(var table in schema.Tables)
				{
					// go over all file fk constraints
					foreach(var fkConstraint in table.ForeignKeyConstraints.Where(fk => fk.CheckIfIsValid()))
					{
						var relType = fkConstraint.DetermineRelationshipType();

						var newEdge = new NormalDBRelationshipEdge(fkConstraint, relType);
						toReturn.Add(newEdge);
					}
				}
			}

			return toReturn;
		}
		
		

		/// <summary>
		/// Finds the schema by its name, given param. The comparison is case-sensitive.
		/// </summary>
		/// <param name="schemaName">Name of the schema.</param>
		/// <returns></returns>
		public DBSchema FindSchemaByName(string schemaName)
		{
			return FindSchemaByName(schemaName, false);
		}




		/// <summary>
		/// Finds the schema by its name, given param
		/// </summary>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="caseInsensitiveComparison">if set to true the comparison will be case insensitive; otherwise case-sensitive.</param>
		/// <returns></returns>
		public DBSchema FindSchemaByName(string schemaName, bool caseInsensitiveComparison)
		{
			if(caseInsensitiveComparison)
			{
				// Both sides are lower-cased invariantly; if two schemas differ only by case, the
				// first in list order wins.
				var toCompareWith = schemaName.ToLowerInvariant();
				return this._schemas.FirstOrDefault(s => s.SchemaOwner.ToLowerInvariant() == toCompareWith);
			}
			else
			{
				// The case-sensitive path uses the list's key lookup on SchemaOwner, the key
				// selector given in the constructor.
				return this._schemas.FindFirstByKey(schemaName);
			}
		}
		
		
		
		/// <summary>
		/// Gets or creates a schema for a new sub element. The passed in schema owner will be either be the first or
		/// last schema in its name namespace if no schema was already found. The schema will be inserted at the appropriate point
		/// in the catalog.
		/// </summary>
		/// <param name="schemaOwner">The schema owner.</param>
		/// <returns></returns>
		public DBSchema GetOrCreateSchemaForNewSubElement(string schemaOwner)
		{
			// Returns null, not a schema, when this catalog or the found schema doesn't allow new
			// elements, so callers must handle null.
			if(!AllowsNewElements)
			{
				return null;
			}

			// check if the schema is already there
			var toReturn = this.FindSchemaByName(schemaOwner, true);
			if(toReturn != null)
			{
				if(!toReturn.AllowsNewElements)
				{
					return null;
				}
				return toReturn;
			}
			// Adding through Schemas raises ContainedElementAdded, so the new schema is reported
			// to the catalog's listeners.
			toReturn = new DBSchema(this, schemaOwner) { CreatedByDesigner = true, SyncSource = SyncSourceType.NewUsingModel };
			this.Schemas.Add(toReturn);
			
			return toReturn;
		}
		#endregion

		#region ISerializableToXml Members

		/// <summary>
		/// Serializes this instance to the writer specified, including the start-element tag.
		/// </summary>
		/// <param name="serializer">The serializer which is responsible to serialize this instance.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			var writer = serializer.Writer;			// for convenience.
			writer.WriteStartElement("Catalog");
			writer.WriteAttributeString("Name", this.CatalogName);
			// WriteOptionalAttributeString takes the raw value and its text form; the first
			// argument decides if the attribute is written, so default values can be left out of
			// the file.
			writer.WriteOptionalAttributeString("CreatedByDesigner", this.CreatedByDesigner, XmlConvert.ToString(this.CreatedByDesigner));
			// The stored member value, not the SyncSource property, is written, because the
			// property may return a value implied from the schemas; it is written as its int value
			// and read back the same way.
			writer.WriteOptionalAttributeString("SyncSource", this._syncSource.MemberValue, XmlConvert.ToString((int)this._syncSource.MemberValue));
			SerializeAdditionalAttributes(serializer);

			// The change tracker has to be written before the child elements, as it writes into
			// the Catalog start tag and attributes can't follow child elements.
			this._changeTracker.SerializeToWriter(serializer.Writer, this.CatalogName);
			SerializeSchemas(serializer);
			// Foreign keys are written after all schemas so that, on load, every table an fk
			// refers to already exists.
			SerializeForeignKeys(serializer);
			writer.WriteEndElement();
		}


		
		/// <summary>
		/// Saves local syncsource overrides to the writer specified.
		/// </summary>
		/// <param name="writer">Writer to save the overrides to.</param>
		public void SaveLocalSyncSourceOverrides(XmlWriter writer)
		{
			if(!this.ContainsLocalSyncOverrides())
			{
				return;
			}

			writer.WriteStartElement("Catalog");
			writer.WriteAttributeString("Name", this.CatalogName);
			foreach(var schema in this.Schemas.Where(s=>s.LocalOverrideSyncSource.HasValue).OrderBy(s=>s.SchemaOwner))
			{
				writer.WriteStartElement("Schema");
				writer.WriteAttributeString("Name", schema.SchemaOwner);
				writer.WriteAttributeString("LocalOverrideSyncSource", XmlConvert.ToString((int)schema.LocalOverrideSyncSource.GetValueOrDefault()));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}



		/// <summary>
		/// Loads local syncsource overrides from the reader specified.
		/// </summary>
		/// <param name="reader">Reader to read the overrides from.</param>
		public void LoadLocalSyncSourceOverrides(XmlReader reader)
		{
			if(!Schemas.Any())
			{
				return;
			}

			try
			{
				// Overrides are first cleared on all schemas, so a schema absent from the XML ends
				// up with no override rather than a stale one.
				this.Deserializing = true;	// use a deserializing flag to prevent each single schema from working out what to do. We reset it for every object.

				foreach(var s in this.Schemas)
				{
					s.SuppressEvents = true;
					s.LocalOverrideSyncSource = null;
					s.SuppressEvents = false;
				}

				using(var subReader = reader.GetSubtreeReader())
				{
					while(subReader.ReadNext())
					{
						if(subReader.LocalName == "Schema")
						{
							var schemaOwner = subReader.GetMandatoryAttribute("Name");
							// The lookup is case-sensitive, matching how
							// SaveLocalSyncSourceOverrides writes the names; schemas not in the
							// catalog are silently skipped.
							var schema = this.FindSchemaByName(schemaOwner);
							if(schema != null)
							{
								schema.SuppressEvents = true;
								schema.LocalOverrideSyncSource = subReader.GetOptionalAttribute<SyncSourceType>("LocalOverrideSyncSource", s => (SyncSourceType)(XmlConvert.ToInt32(s)));
								schema.SuppressEvents = false;
							}
						}
					}
				}
			}
			finally
			{
				this.Deserializing = false;
			}
		}


		/// <summary>
		/// Deserializes from the reader specified, which contains the start-element tag. 
		/// </summary>
		/// <param name="reader">The reader which contains the xml to deserialize.</param>
		/// <param name="driverInstance">The driver instance.</param>
		public void DeserializeFromReader(XmlReader reader, DBDriverBase driverInstance)
		{
			try
			{
				this.Deserializing = true;	// use a deserializing flag to prevent each single schema from working out what to do. We reset it for every object.
				// Events are unbound while the members are replaced, because the handlers are
				// attached to the old CommandifiedMember instances; BindEvents below attaches them
				// to the new ones.
				UnbindEvents();

				using(var subReader = reader.GetSubtreeReader())
				{
					// Unlike the constructor and setter, the loaded name isn't passed through the
					// ':' to '_' replacement.
					this._catalogName = new CommandifiedMember<string, DBCatalogChangeType>("CatalogName", DBCatalogChangeType.CatalogName, null, subReader.GetMandatoryAttribute("Name"));
					this._syncSource = new CommandifiedMember<SyncSourceType, DBCatalogChangeType>("SyncSource", DBCatalogChangeType.SyncSource, null, subReader.GetOptionalAttribute<SyncSourceType>("SyncSource", s => (SyncSourceType)(XmlConvert.ToInt32(s)), SyncSourceType.Inherited));
					// The change tracker and attributes are read before ReadNext moves the reader
					// off the Catalog start element.
					this._changeTracker.DeserializeFromReader(subReader);
					this.CreatedByDesigner = subReader.GetOptionalAttribute<bool>("CreatedByDesigner", s => XmlConvert.ToBoolean(s));

					DeserializeAdditionalAttributes(reader);

					while(subReader.ReadNext())
					{
						switch(subReader.LocalName)
						{
							case "Schemas":
								DeserializeSchemas(subReader, driverInstance);
								break;
							// Fk constraints are read after the "Schemas" section when the file
							// follows the order SerializeToWriter writes, so the tables they refer
							// to exist.
							case "ForeignKeyConstraints":		// xml doc section
								DeserializeForeignKeyConstraints(subReader);
								break;
						}
					}
				}
				// BindEvents is only reached on success; if reading throws, events stay unbound
				// while Deserializing is still reset.
				BindEvents();
			}
			finally
			{
				this.Deserializing = false;
			}
		}

		#endregion

		#region Metadata/DDL defs into this catalog methods

		/// <summary>
		/// Obtains and inserts FK constraint objects from the meta data definition records passed in. The meta data records are then used to obtain the ordered definitions of the FK
		/// constraints, plus the referenced tables/fields, per foreign key constraint.
		/// The obtained FK constraint objects are then added to catalog, given the Schema structure specified
		/// in the catalog. This routine is the convergence point for the DDL approach and the DB ORM driver meta data
		/// approach (e.g. information_schema) and does FK constraint object adding based on an ordered list 
		/// of FK constraint fields pointing to tables contained in schemas. It is assumed that tables are in the right
		/// schema's or else an exception is raised.
		/// </summary>
		/// <param name="fkConstraints">The record set with fk constraints to insert into the catalog</param>
		/// <param name="columnNameFkName">Name of the column name fk name.</param>
		/// <param name="columnNameFkSchema">Name of the column name fk schema.</param>
		/// <param name="columnNamePkSchema">Name of the column name pk schema.</param>
		/// <param name="columnNameFkTable">Name of the column name fk table.</param>
		/// <param name="columnNamePkTable">Name of the column name pk table.</param>
		/// <param name="columnNameFkField">Name of the column name fk field.</param>
		/// <param name="columnNamePkField">Name of the column name pk field.</param>
		/// <param name="updateRuleField">The update rule field.</param>
		/// <param name="deleteRuleField">The delete rule field.</param>
		/// <param name="actionRuleDetermineFunc">The action rule determine func.</param>
		public void ObtainAndInsertFkConstraintObjectsFromMetaData(
				DataTable fkConstraints, 
				string columnNameFkName, string columnNameFkSchema, string columnNamePkSchema, string columnNameFkTable, string columnNamePkTable, 
				string columnNameFkField, string columnNamePkField, string updateRuleField, string deleteRuleField,
				Func<string, ForeignKeyRuleAction> actionRuleDetermineFunc)
		{
			string previousConstraintName = string.Empty;
			var fkConstraintObject = new DBForeignKeyConstraint();
			DBTable fkTable = null;
			DBTable pkTable = null;
			bool constraintCanBeAdded = false;
			// Rows must arrive grouped per constraint and ordered by field position: a new
			// constraint object starts whenever the "schema.constraint" key differs from the
			// previous row's key, so rows of one constraint split by another would produce two
			// constraint objects with the same name.
			foreach(DataRow field in fkConstraints.AsEnumerable())
			{
				var previousName = previousConstraintName;
				var fkSchemaName = ((field.Value<string>(columnNameFkSchema) ?? string.Empty).Trim());
				var constraintName = field.Value<string>(columnNameFkName).Trim();
				// The key combines schema and constraint name because constraint names are only
				// unique per schema; two schemas each holding an "FK_A" would otherwise be merged
				// into one constraint.
				previousConstraintName = string.Format("{0}.{1}", fkSchemaName, constraintName);
				// compare schema and constraint names with previous row. If new constraint, create new constraint object.
				// Also guard against new lines or return keys
				if(previousName != previousConstraintName)
				{
					constraintCanBeAdded = true;
					fkConstraintObject = new DBForeignKeyConstraint();
					var fkSchema = FindSchemaByName(fkSchemaName);
					if(fkSchema == null)
					{
						// schema filtered out, continue.
						constraintCanBeAdded = false;
						// Skipping here leaves constraintCanBeAdded false, so every following row
						// with the same key is ignored too, until the key changes.
						continue;
					}
					fkTable = fkSchema.FindTableByName(field.Value<string>(columnNameFkTable).Trim());
					
					var pkSchema = FindSchemaByName((field.Value<string>(columnNamePkSchema) ?? string.Empty).Trim());
					if(pkSchema == null)
					{
						// schema filtered out, continue.
						constraintCanBeAdded = false;
						continue;
					}

					pkTable = pkSchema.FindTableByName(field.Value<string>(columnNamePkTable).Trim());
					if(fkTable == null || pkTable == null)
					{
						// unmapped table, continue
						constraintCanBeAdded = false;
						continue;
					}
					// add to the fktable
					fkTable.ForeignKeyConstraints.Add(fkConstraintObject);
				}
				// Once set to false, it stays false for the remaining rows of this constraint, so
				// a constraint losing one field pair is dropped as a whole rather than kept with a
				// partial field list.
				if(constraintCanBeAdded)
				{
					// set the rest of the fields in the constraint object.
					fkConstraintObject.AppliesToTable = fkTable;
					fkConstraintObject.ConstraintName = constraintName;
					var deleteRule = field.Value<string>(deleteRuleField) ?? string.Empty;
					var updateRule = field.Value<string>(updateRuleField) ?? string.Empty;
					// Without a rule function the update and delete actions keep whatever
					// DBForeignKeyConstraint initializes them to.
					if(actionRuleDetermineFunc != null)
					{
						fkConstraintObject.UpdateRuleAction = actionRuleDetermineFunc(updateRule);
						fkConstraintObject.DeleteRuleAction = actionRuleDetermineFunc(deleteRule);
					}
					var fkField = fkTable.FindFieldByName(field.Value<string>(columnNameFkField).Trim());
					var pkField = pkTable.FindFieldByName(field.Value<string>(columnNamePkField).Trim());
					if(fkField == null || pkField == null)
					{
						// one of the fields is likely filtered out, constraint is no longer valid, remove from fk table
						constraintCanBeAdded = false;
						// Removing it from the table undoes the add done on the constraint's first
						// row; the rows already added to the field lists stay on the detached
						// object.
						fkConstraintObject.AppliesToTable.ForeignKeyConstraints.Remove(fkConstraintObject);
					}
					else
					{
						// still valid
						fkConstraintObject.PrimaryKeyFields.Add(pkField);
						fkConstraintObject.ForeignKeyFields.Add(fkField);
					}
				}
			}
		}


		/// <summary>
		/// Obtains unique constraints and adds it to the catalog schema's, in the table's unique constraints list, 
		/// based on the input data set. It expects a fully loaded dataset 
		/// with OUTER JOIN information.
		/// </summary>
		/// <param name="uniqueConstraints">The unique constraints.</param>
		/// <param name="columNameSchema">The colum name schema.</param>
		/// <param name="columNameTable">The colum name table.</param>
		/// <param name="columnNameField">Name of the column name field.</param>
		/// <param name="columNameConstraint">The colum name constraint.</param>
		public void ObtainAndInsertUniqueConstraintObjectsFromMetaData(
				DataTable uniqueConstraints, 
				string columNameSchema, string columNameTable, string columnNameField, string columNameConstraint)
		{
			// This indexes the first schema, so the catalog must hold at least one schema when
			// this is called; it is replaced on the first row, because schemaName starts empty and
			// the first row's schema name will differ unless it is empty too.
			var schema = this.Schemas[0];
			string schemaName = string.Empty;
			foreach(DataRow field in uniqueConstraints.AsEnumerable())
			{
				string previousName = schemaName;
				schemaName = (field.Value<string>(columNameSchema) ?? string.Empty).Trim();
				// Rows are expected sorted by schema; the schema lookup only runs when the schema
				// name changes. If the lookup returns null, every row of that schema is skipped
				// until the name changes.
				if(previousName != schemaName)
				{
					// pick up another schema
					schema = FindSchemaByName(schemaName);
				}
				// we have a schema. If null, it was filtered away, continue with the next field.
				if(schema != null)
				{
					var tableName = field.Value<string>(columNameTable).Trim();
					var table = schema.FindTableByName(tableName);
					if(table != null)
					{
						string constraintName = field.Value<string>(columNameConstraint).Trim();
						string fieldName = field.Value<string>(columnNameField).Trim();
						var tableField = table.FindFieldByName(fieldName);
						// A row whose field can't be found is skipped and only logged, so the
						// constraint is still created or kept, with fewer fields than the database
						// defines.
						if(tableField == null)
						{
							// This error should never occur however empty data was sent back ,e.g. spaces
							this.LogWarning(string.Format("Catalog '{0}'. The schema meta data of the unique constraint '{1}' of table '{3}.{4}' refers to field '{2}' to be part of the unique constraint, but the field isn't part of the table '{3}.{4}'. This might be because of casing issues or spaces. The unique constraint therefore won't be complete.",
								this.CatalogName, constraintName, fieldName, schemaName, table.Name), "RetrieveNormalUniqueConstraints");
							continue;
						}
						// Fields of one unique constraint arrive in separate rows: the first row
						// creates the constraint, later rows with the same name append their
						// field, so the field order follows the row order.
						var constraint = table.FindUCConstraintByName(constraintName);
						if(constraint == null)
						{
							var ucConstraint = new DBUniqueConstraint(constraintName);
							ucConstraint.Fields.Add(tableField);
							ucConstraint.AppliesToTable = table;
							table.UniqueConstraints.Add(ucConstraint);
						}
						else
						{
							constraint.Fields.Add(tableField);
						}
					}
				}
			}
		}


		/// <summary>
		/// Marks the invalid fk and unique constraints for deletion. This is done on model extraction to detect those constraints to delete which may have changed after a re-extraction
		/// based on a changed mapping. Every fk and unique constraint which falls under the new model has to have its fk and pk sides be part of one of the targets of the filter.
		/// </summary>
		/// <param name="targetTablesOfMappingForDatabase">The target tables of mapping for database.</param>
		/// <param name="modelBasedForeignKeyConstraints">The model based foreign key constraints.</param>
		/// <param name="modelBasedUniqueConstraints">The model based unique constraints.</param>
		public void MarkInvalidFkAndUniqueConstraintsForDeletion(HashSet<IProjectElementMapTargetElement> targetTablesOfMappingForDatabase, HashSet<DBForeignKeyConstraint> modelBasedForeignKeyConstraints, HashSet<DBUniqueConstraint> modelBasedUniqueConstraints)
		{
			// first the fks. We select all tables which are mapped and haven't been implicitly included as a targettable. For these tables, all fks are gathered. 
			// The fk constraints 
			// should be marked for deletion if the pk and fk side of the constraint is described by the target tables (of the mapping list) and the 
			// constraint isn't part of the model anymore.
			// retrieve all fkconstraints which will have to be deleted by the model. We use a list as we'll edit the fk constraints in the enumerator. 
			// the fetch might cost a bit more memory temporarily, but editing the fk's by definition works on the same objects as retrieved in the select
			foreach(var fk in this.Schemas
					.Where(s => s.EffectiveSyncSource != SyncSourceType.TakenFromModel)		// all tables in these schemas are already taken directly from the model.
					.SelectMany(s => s.Tables.Where(t => targetTablesOfMappingForDatabase.Contains(t)), (s, t) => new { s = s, t = t })
					.SelectMany(c => c.t.ForeignKeyConstraints, (c, fk) => new { c = c, fk = fk })
					.Where(c => targetTablesOfMappingForDatabase.Contains(c.fk.AppliesToTable) && targetTablesOfMappingForDatabase.Contains(c.fk.PKSide)
							&& !modelBasedForeignKeyConstraints.Contains(c.fk))
					.Select(c => c.fk)
					// plus all fks not yet marked for deletion which refer to a table which is marked for deletion
					.Union(from s in this.Schemas
						   where s.EffectiveSyncSource != SyncSourceType.TakenFromModel
						   from t in s.Tables
						   from fk in t.ForeignKeyConstraints
						   where !fk.MarkedForDeletion && (fk.PKSide.MarkedForDeletion || fk.AppliesToTable.MarkedForDeletion)
						   select fk)
					.ToList())
			{
				fk.MarkedForDeletion = true;
			}
			
			// the unique constraints.
			// first the unique constraints. We select all tables which are mapped and haven't been implicitly included as a targettable. For these tables, all unique constraints are gathered. 
			// The unique constraint should be marked for deletion if the table (of the unique constraint) is described by the target tables (of the mapping list) and the 
			// constraint isn't part of the model anymore.
			var tablesOfInterest = from s in this.Schemas
							where s.EffectiveSyncSource != SyncSourceType.TakenFromModel		// all tables in these schemas are already taken directly from the model.
							from t in s.Tables where targetTablesOfMappingForDatabase.Contains(t)		// table of interest
							from uc in t.UniqueConstraints		// get all fktables which belong to the pktable's fk constraints
							where targetTablesOfMappingForDatabase.Contains(uc.AppliesToTable)
								&& !modelBasedUniqueConstraints.Contains(uc)
							select uc;
			var listOfUCsToDelete = tablesOfInterest.ToList();
			foreach(var uc in listOfUCsToDelete)
			{
				uc.MarkedForDeletion = true;
			}
		}



		/// <summary>
		/// Collects all renamed elements, of the verbosity specified using <see paramref="typeOfElementsToRetrieve"/>, 
		/// which have been renamed.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="schemaFilter">if left empty all schema's are included. If filled only schema's with the exact same name are taken into account.</param>
		/// <returns>
		/// HashSet with references to all elements which have been marked new.
		/// </returns>
		public HashSet<IDBRenameableElement> GetAllRenamedElements(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			var toReturn = new HashSet<IDBRenameableElement>();

			// iterate over all schemas belonging to theis catalog and collect the schema which are new plus do the same for the child objects
			foreach(var schema in GetSchemasBasedOnFilter(schemaFilter))
			{
				if(typeOfElementsToRetrieve == DBElementType.Schema)
				{
					if(((IDBRenameableElement)schema).IsRenamed)
					{
						toReturn.Add(schema);
					}
				}
				else
				{
					toReturn.AddRange(schema.GetAllRenamedElements(typeOfElementsToRetrieve));
				}
			}
			return toReturn;
		}



		/// <summary>
		/// Collects all changed elements, of the verbosity specified using <see paramref="typeOfElementsToRetrieve"/>, 
		/// which have been marked changed.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="schemaFilter">if left empty all schema's are included. If filled only schema's with the exact same name are taken into account.</param>
		/// <returns>
		/// HashSet with references to all elements which have been marked changed. Doesn't include renamed and marked for deletion elements.
		/// </returns>
		public HashSet<DBElementBase> GetAllChangedElements(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			var toReturn = new HashSet<DBElementBase>();
			var schemasToProcess = GetSchemasBasedOnFilter(schemaFilter);

			// iterate over all schemas belonging to theis catalog and collect the changed elements
			if(typeOfElementsToRetrieve != DBElementType.Schema)
			{
				foreach(var schema in schemasToProcess)
				{
					toReturn.AddRange(schema.GetAllChangedElements(typeOfElementsToRetrieve));
				}
			}
			return toReturn;
		}



		/// <summary>
		/// Collects all new elements, of the verbosity specified using <see paramref="typeOfElementsToRetrieve"/>, 
		/// which have been created by the designer.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="schemaFilter">if left empty all schema's are included. If filled only schema's with the exact same name are taken into account.</param>
		/// <returns>
		/// HashSet with references to all elements which have been marked new.
		/// </returns>
		public HashSet<DBElementBase> GetAllNewElements(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			var toReturn = new HashSet<DBElementBase>();

			// iterate over all schemas belonging to theis catalog and collect the schema which are new plus do the same for the child objects
			foreach(var schema in GetSchemasBasedOnFilter(schemaFilter))
			{
				if(typeOfElementsToRetrieve == DBElementType.Schema)
				{
					if(schema.CreatedByDesigner)
					{
						toReturn.Add(schema);
					}
				}
				else
				{
					toReturn.AddRange(schema.GetAllNewElements(typeOfElementsToRetrieve));
				}
			}
			return toReturn;
		}



		/// <summary>
		/// Collects all constraints (keys) which have to be dropped before other elements are updated for an update script.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="schemaFilter">The schema filter.</param>
		/// <returns>
		/// HashSet with references to all constraints which have to be dropped before other elements are updated.
		/// </returns>
		public HashSet<DBElementBase> GetAllConstraintsToDropForUpdate(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			// no check if e.g. UCs are allowed, because this is already checked by all places which call this method.
			var toReturn = new HashSet<DBElementBase>();

			foreach(var schema in GetSchemasBasedOnFilter(schemaFilter))
			{
				toReturn.AddRange(schema.GetAllConstraintsToDropForUpdate(typeOfElementsToRetrieve));
			}
			return toReturn;
		}



		/// <summary>
		/// Collects all elements of the verbosity specified using <see paramref="typeOfElementsToRetrieve" />,
		/// which have been marked for deletion.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="schemaFilter">if left empty all schema's are included. If filled only schema's with the exact same name are taken into account.</param>
		/// <returns>
		/// HashSet with references to all elements which have been marked for deletion.
		/// </returns>
		public HashSet<DBElementBase> GetAllElementsMarkedForDeletion(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			var toReturn = new HashSet<DBElementBase>();

			// iterate over all schemas belonging to theis catalog and collect the schema which are new plus do the same for the child objects
			var schemasToProcess = GetSchemasBasedOnFilter(schemaFilter);
			if(typeOfElementsToRetrieve != DBElementType.Schema)
			{
				foreach(var schema in schemasToProcess)
				{
					toReturn.AddRange(schema.GetAllElementsMarkedForDeletion(typeOfElementsToRetrieve));
				}
			}
			return toReturn;
		}
		

		/// <summary>
		/// Gets all element names in this catalog.
		/// </summary>
		/// <returns></returns>
		public List<DBSchemaElementNameContainer> GetAllElementNames()
		{
			return Schemas.Select(schema => schema.GetAllElementNames()).ToList();
		}


		/// <summary>
		/// Checks whether the catalog instance contains meta-data (either new or updated) which has to be exported to DDL definitions in a .SQL file.
		/// </summary>
		/// <returns>
		/// 	<br />
		/// </returns>
		public bool CheckIfDDLSQLExportActionIsRequired(bool recurse)
		{
			// Any tracked change flag, including a rename, or a designer-created catalog means DDL
			// has to be generated.
			bool toReturn = (this.ChangeTracker.TrackedChangeFlags != 0) || this.CreatedByDesigner;
			if(recurse)
			{
				toReturn |= this.Schemas.Any(s => s.CheckIfDDLSQLExportActionIsRequired(true));
			}
			return toReturn;
		}

		
		/// <summary>
		/// Checks if all metadata in this catalog was created by the designer/isn't present yet in the database. Used to
		/// determine if extra meta-data has to be included.
		/// </summary>
		/// <returns></returns>
		public bool CheckIfAllMetaDataIsNew()
		{
			bool toReturn = this.CreatedByDesigner;
			foreach(var schema in this.Schemas)
			{
				// Starts from the catalog's own flag and ANDs in every schema, so one schema with
				// existing metadata makes the result false; an empty catalog returns just
				// CreatedByDesigner.
				toReturn &= schema.CheckIfAllMetaDataIsNew();
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all used constraint names across all schemas.
		/// </summary>
		/// <returns></returns>
		public HashSet<string> GetAllUsedConstraintNames()
		{
			var toReturn = new HashSet<string>();
			foreach(var schema in Schemas)
			{
				toReturn.AddRange(schema.GetAllConstraintNames());
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all the fk constraints in this catalog which are referencing the table specified, using
		/// PKSide
		/// </summary>
		/// <param name="pkSide">The table to search references for.</param>
		/// <returns></returns>
		public List<DBForeignKeyConstraint> GetAllFkConstraintsReferencingTable(DBTable pkSide)
		{
			return (from c in (from s in Schemas
			                   from t in s.Tables
			                   select new {s, t})
			        from fk in c.t.ForeignKeyConstraints
			        where fk.PKSide == pkSide
			        select fk).ToList();
		}


		/// <summary>
		/// Called after a DDL SQL action is taken. Performs various updates depending
		/// on the used driver for example CREATEDBYDESIGNER flags. It performs this action
		/// on the catalog itself as well on all subcomponents.
		/// </summary>
		/// <returns>
		/// 	<br />
		/// </returns>
		public bool PerformPostDDLSQLExportActions()
		{
			// first call the routine, which returns what was changed.
			bool toReturn = CheckIfDDLSQLExportActionIsRequired(false);
			
			// Check if stuff was added to this catalog or marked as updated
			if(toReturn)
			{
				// Everything in this catalog was exported, so all changes should be saved. This will lead to stand-still of ChangeType TYpe values
				// and similar removed fields. This is done because the domodeldiff routine isn't implemented yet to detect the delta between the meta
				// model stored in the database and the one in the model as a delta. To do this we now have to export all model changes after
				// succesfully synchronizing the database with the model.
				this.ChangeTracker.ResetChanges();

				// Reset the meta-data flag. 
				this.CreatedByDesigner = false;
			}

			// now the child schema's
			foreach(var schema in this.Schemas)
			{
				// Schemas are always processed, even when the catalog itself had nothing to
				// export, and any schema change makes the result true.
				toReturn |= schema.PerformPostDDLSQLExportActions();
			}
			return toReturn;
		}


		/// <summary>
		/// Sets the datetime on model synced schemas to now.
		/// </summary>
		public void SetDateTimeOnModelSyncedSchemas()
		{
			// The list is copied before setting the timestamps, so changes raised by the setter
			// can't alter the sequence being enumerated.
			foreach(var schema in _schemas.Where(s=>s.AllowsNewElements).ToList())
			{
				schema.LastSyncWithModelUTC = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Determines whether this catalog contains any schema with a local sync source override.
		/// </summary>
		public bool ContainsLocalSyncOverrides()
		{
			return this.Schemas.Any(c=>c.LocalOverrideSyncSource.HasValue);
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the type of the this instance.
		/// </summary>
		/// <value></value>
		protected internal override ContainedElementType TypeOfDBElement
		{
			get { return ContainedElementType.Catalog; }
		}


		/// <summary>
		/// Gets the change tracker for this element.
		/// </summary>
		internal MetaElementChangeTracker ChangeTracker
		{
			get { return this._changeTracker; }
		}
		
        /// <summary>
        /// Returns true if this this syncsource-wise, not directly, allows the addition of new elements. This means
        /// it can be totally up to the designer to provide the meta-data elements, or it can and will be used as the
        /// source of meta-data for the model.
        /// </summary>
        public bool AllowsNewElements
        {
        	// Only NewUsingModel and DefinedUsingModel count, based on the effective value, which
        	// may be implied from the schemas.
        	get { return (this.EffectiveSyncSource==SyncSourceType.NewUsingModel) || (this.EffectiveSyncSource==SyncSourceType.DefinedUsingModel); }
        }
        


		#endregion
		#region Class Private Methods


		/// <summary>
		/// Internal only: Excludes the contained element specified. Called by it after the user
		/// triggered the exclude of the element. This removes from this catalog.
		/// </summary>
		/// <param name="elementToExclude">The element to exclude.</param>
		internal void ExcludeContainedElement(DBSchema elementToExclude)
		{
			if(elementToExclude == null)
			{
				return;
			}
			// The schema is removed from the list before it is marked removed; the removal raises
			// ContainedElementRemoved through the bound handler.
			this.Schemas.Remove(elementToExclude);
			elementToExclude.MarkElementAsRemoved();
		}


		/// <summary>
		/// Resets the change flags of this instance and all child instances.
		/// </summary>
		internal void ResetChangeTrackers()
		{
			foreach(var schema in this.Schemas)
			{
				schema.ResetChangeTrackers();
			}
		}


		/// <summary>
		/// Binds all local events
		/// </summary>
		internal void BindEvents()
		{
			// The flag makes binding idempotent, so calling BindEvents twice never attaches the
			// handlers twice.
			if(!this._eventsBound)
			{
				this._catalogName.ValueChanged += this._member_ValueChanged;
				this._syncSource.ValueChanged += this._member_ValueChanged;

				this._schemas.ContainedElementChanged += this._schemas_ContainedElementChanged;
				this._schemas.ContainedElementAdded += this._schemas_ContainedElementAdded;
				this._schemas.ContainedElementRemoved += this._schemas_ContainedElementRemoved;
				this._eventsBound = true;
			}
		}
		
		
		
		/// <summary>
		/// Unbinds all local events
		/// </summary>
		internal void UnbindEvents()
		{
			if(this._eventsBound)
			{
				this._catalogName.ValueChanged -= this._member_ValueChanged;
				this._syncSource.ValueChanged -= this._member_ValueChanged;

				this._schemas.ContainedElementChanged -= this._schemas_ContainedElementChanged;
				this._schemas.ContainedElementAdded -= this._schemas_ContainedElementAdded;
				this._schemas.ContainedElementRemoved -= this._schemas_ContainedElementRemoved;
				this._eventsBound = false;
			}
		}



		/// <summary>
		/// Makes the constraint name unique by applying a post-post fix.
		/// </summary>
		/// <param name="constraintName">Name of the constraint.</param>
		/// <returns></returns>
		internal string MakeConstraintNameUnique(string constraintName)
		{
			// Uniqueness is checked against constraint names across all schemas of the catalog,
			// not only the owning schema.
			return CoreUtils.MakeUniqueName(this.GetAllUsedConstraintNames(), constraintName, true);
		}
		
		
		/// <summary>
		/// Fixups foreign key definitions based on the table specified. Based on settings in the change tracker of the table
		/// fks are deleted or will be deleted. Based on this the fk's are deleted from the pk side or marked for deletion respectively.
		/// It doesn't fixup anything if the table is new.
		/// </summary>
		/// <param name="table">The table.</param>
		internal void FixupFksForTableMarkedForDeletion(DBTable table)
		{
			// below concerns deleted elements. This can only happen if the table is removed or has been marked for deletion.
			if(!table.MarkedForDeletion)
			{
				return;
			}
			
			// look at all of the schema's in the catalog and fix up the fks
			foreach(var schema in this.Schemas)
			{
				schema.FixupFksForTableMarkedForDeletion(table);
			}
		}





		/// <summary>
		/// Fixups foreign key definitions based on the table specified by deleting all fks from the fk side and removing it from the pk side.
		/// This is done after a table was removed from the model and when it gets synced. 
		/// </summary>
		/// <param name="table">The table.</param>
		internal void FixupFksForTableRemoved(DBTable table)
		{
			foreach(var schema in this.Schemas)
			{
				schema.FixupFksForTableRemoved(table);
			}
		}
		
		
		
		/// <summary>
		/// Verifies the elements of the catalog. 
		/// </summary>
		internal void VerifyElements()
		{
			foreach(var schema in this.Schemas)
			{
				schema.VerifyElements();
			}
		}
		
		
		
		/// <summary>
		/// Implements performing additional work for the method <see cref="DBElementBase.OnContainedElementChanged"/> when the element is called.
		/// </summary>
		/// <param name="e">The <see cref="SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs"/> instance containing the event data.</param>
		protected override void PerformAdditionalContainedElementChangedWork(ContainedElementActionEventArgs e)
		{
			base.PerformAdditionalContainedElementChangedWork(e);
			switch(e.TypeOfContainedElement)
			{
				case ContainedElementType.Schema:
					// Only schema SyncSource and EffectiveSyncSource changes are raised again at
					// catalog level; other schema changes stop here.
					if(e.RelatedEventArgs is ElementChangedEventArgs<DBSchemaChangeType, DBSchema>)
					{
						var args = (ElementChangedEventArgs<DBSchemaChangeType, DBSchema>)(e.RelatedEventArgs);
						switch(args.TypeOfChange)
						{
							case DBSchemaChangeType.SyncSource:
								this.MarkElementAsChanged(DBCatalogChangeType.SyncSource);
								break;
							case DBSchemaChangeType.EffectiveSyncSource:
								this.MarkElementAsChanged(DBCatalogChangeType.EffectiveSyncSource);
								break;
							default:
								// ignored
								break;
						}
					}
					break;
			default:
					break;
			}
		}


		/// <summary>
		/// Deserializes the foreign key constraint definitions, part of the additional xml section.
		/// </summary>
		/// <param name="reader">The reader.</param>
		private void DeserializeForeignKeyConstraints(XmlReader reader)
		{
			// sub element FK constraints
			using(var fkReader = reader.GetSubtreeReader())
			{
				while(fkReader.ReadNext())
				{
					// Each child element is expected to carry a "Name" attribute; the constraint
					// attaches itself to its table while deserializing, as it isn't added to any
					// list here.
					var fkConstraint = new DBForeignKeyConstraint(fkReader.GetMandatoryAttribute("Name"));
					fkConstraint.DeserializeFromReader(fkReader, this);
				}
			}
		}


		/// <summary>
		/// Deserializes a set of schemas from the reader specified. Assumes the reader is positioned before the 'Schemas' element
		/// </summary>
		/// <param name="reader">Reader to read from</param>
		/// <param name="driverInstance">The driver instance.</param>
		private void DeserializeSchemas(XmlReader reader, DBDriverBase driverInstance)
		{
			// walk all child elements: schemas
			using(var schemaReader = reader.GetSubtreeReader())
			{
				while(schemaReader.ReadNext())
				{
					var newSchema = new DBSchema(this);
					newSchema.DeserializeFromReader(schemaReader, driverInstance);
					this._schemas.Add(newSchema);
				}
			}
		}
		


		/// <summary>
		/// Serializes the foreign keys to the serializer specified.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void SerializeForeignKeys(ISerializer serializer)
		{
			// first find out what needs to be actually serialized, set of upper schema'd tables with fk constraints. Schema's and tables are sorted
			// on their name.
			var toSerialize = (from s in this.Schemas.OrderBy(s => s.SchemaOwner, serializer.GetNameOrderingComparer())
			                   from t in s.Tables.OrderBy(t => t.Name, serializer.GetNameOrderingComparer())
			                   from fk in t.ForeignKeyConstraints.OrderBy(d => d.ConstraintName, serializer.GetNameOrderingComparer())
			                   select fk).ToList();
			// No "ForeignKeyConstraints" element is written when there are no fks, and
			// DeserializeFromReader treats a missing section as none.
			if((toSerialize.Count <= 0))
			{
				return;
			}
			var writer = serializer.Writer;			// for convenience
			writer.WriteStartElement("ForeignKeyConstraints");

			foreach(var fkConstraint in toSerialize)
			{
				fkConstraint.SerializeToWriter(serializer);
			}
			writer.WriteEndElement();
		}



		/// <summary>
		/// Serializes the schemas contained by this instance to the serializer specified.
		/// </summary>
		/// <param name="serializer">The serializer which is responsible to serialize this instance.</param>
		private void SerializeSchemas(ISerializer serializer)
		{
			if(this.Schemas.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("Schemas");
			foreach(var schema in this.Schemas.OrderBy(s => s.SchemaOwner, serializer.GetNameOrderingComparer()))
			{
				schema.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Gets all the schemas based on the schemaFilter (which can be empty). If filled, all schema's are returned
		/// which have to match the schemaFilter.
		/// </summary>
		/// <param name="schemaFilter">The schema filter.</param>
		/// <returns></returns>
		private IEnumerable<DBSchema> GetSchemasBasedOnFilter(string schemaFilter)
		{
			// A null or empty filter includes all schemas; otherwise the match is exact and
			// case-sensitive.
			return this.Schemas.Where(s => (string.IsNullOrEmpty(schemaFilter) || (s.SchemaOwner == schemaFilter)));
		}
		#endregion

		#region Class Event handlers

		private void _member_ValueChanged<T>(object sender, MemberChangedEventArgs<DBCatalogChangeType, T> e)
		{
			this.MarkElementAsChanged(e.TypeOfChange);
			switch(e.TypeOfChange)
			{
				case DBCatalogChangeType.CatalogName:
					if(this.AllowsNewElements)
					{
						// Renames are tracked only when the catalog allows new elements, so
						// renames of database-sourced catalogs never set the rename flag.
						_changeTracker.TrackNameChange(e.NewValue as string, e.OriginalValue as string);
					}
					break;
				case DBCatalogChangeType.SyncSource:
					// Changing SyncSource can change the effective value too, so both changes are
					// raised.
					this.MarkElementAsChanged(DBCatalogChangeType.EffectiveSyncSource);
					break;
			}
		}
		
		
		private void _schemas_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			OnContainedElementChanged(sender, e);
		}


		private void _schemas_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			OnContainedElementAdded(sender, e);
		}
		

		private void _schemas_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			OnContainedElementRemoved(sender, e);
		}
		#endregion

		#region Interface mapping

		/// <summary>
		/// Bit 1 of the tracked flags marks a rename.
		/// </summary>
		bool IDBRenameableElement.IsRenamed { get { return (_changeTracker.TrackedChangeFlags & 1) == 1; } }
		/// <summary>
		/// Without a rename the original name is the current name.
		/// </summary>
		string IDBRenameableElement.OriginalName { get { return ((IDBRenameableElement)this).IsRenamed ? _changeTracker.OriginalName : this.CatalogName; } }
		string IDBRenameableElement.NewName { get { return this.CatalogName; } }

		string ISyncable.Name => this.CatalogName;
		#endregion
	}
}
