using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core;
using System.Xml.Serialization;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DateTimeRelated;
using BRINENOR.Tools.BCLExtensions.TypeRelated;
using BRINENOR.Tools.BCLExtensions.SystemRelated;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using BRINENOR.Tools.Algorithmia.UtilityClasses;
using BRINENOR.EldeRia.Pro.Core.EventArguments;
using Attributes = BRINENOR.EldeRia.Pro.Core.Attributes;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.EldeRia.Pro.Core.Exceptions;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using CoreUtils = BRINENOR.EldeRia.Pro.Core.CoreUtils;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class for the element type Table
	/// </summary>
	public class DBTable : DBSchemaElement,  ISerializableToXml, IProjectElementMapTargetElement, IDBRenameableElement
	{
		#region Member data and constructors
		private CommandifiedMember<string, DBTableChangeType> _name;
		private readonly NotifyingKeyedCommandifiedList<DBTableField, string, DBTableFieldChangeType> _fields;
		private readonly NotifyingKeyedCommandifiedList<DBForeignKeyConstraint, string, DBForeignKeyConstraintChangeType> _foreignKeyConstraints;
		private readonly NotifyingKeyedCommandifiedList<DBUniqueConstraint, string, DBUniqueConstraintChangeType> _uniqueConstraints;
		private bool _eventsBound;
		private readonly MetaElementChangeTracker _changeTracker;
		private readonly DBConstraintName _pkConstraintName;

		/// <summary>CTor</summary>
		public DBTable() : this(null, string.Empty)
		{
		}

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingSchema">schema </param>
		public DBTable(DBSchema containingSchema) : this(containingSchema, string.Empty)
		{
		}

		/// <summary>CTor</summary>
		/// <param name="containingSchema">schema</param>
		/// <param name="elementName">name of the table to create</param>
		public DBTable(DBSchema containingSchema, DBElementName elementName) : this(containingSchema, elementName==null ? string.Empty : elementName.Name)
		{
			if(elementName != null)
			{
				string description = elementName.Description; 
				// A description that is only whitespace is not stored as a custom property.
				if(!string.IsNullOrEmpty(description) && description.Trim().Length > 0)
				{
					this.CustomProperties.Add("Description", elementName.Description);
				}
			}
		}
		
		/// <summary>CTor</summary>
		/// <param name="containingSchema">schema</param>
		/// <param name="tableName">name of the table to create</param>
		public DBTable(DBSchema containingSchema, string tableName) : base (containingSchema)
		{
			//Initialize  field containers
			_fields = new NotifyingKeyedCommandifiedList<DBTableField, string, DBTableFieldChangeType>(f => f.FieldName, "FieldName");
			_foreignKeyConstraints = new NotifyingKeyedCommandifiedList<DBForeignKeyConstraint, string, DBForeignKeyConstraintChangeType>(fk => fk.ConstraintName, "ConstraintName");
			_uniqueConstraints = new NotifyingKeyedCommandifiedList<DBUniqueConstraint, string, DBUniqueConstraintChangeType>(uc => uc.ConstraintName, "ConstraintName");
			_name = new CommandifiedMember<string, DBTableChangeType>("Name", DBTableChangeType.Name, tableName);
			_changeTracker = new MetaElementChangeTracker(0, 1, true);
			_pkConstraintName = new DBConstraintName("PkConstraintName");

			//hook to events
			BindEvents();
		}


		#endregion


		/// <summary>
		/// Determines whether this element contains at least one element of the type passed in.
		/// </summary>
		/// <param name="typeOfElement">Type of element.</param>
		/// <returns>
		///     <see langword="true" /> if it contains elements of the specified type false otherwise.
		/// </returns>
		public bool ContainsAnyElementOfType(DBElementType typeOfElement)
		{
			bool toReturn = false;
			switch(typeOfElement)
			{
				case DBElementType.ForeignKeyConstraint:
					toReturn = this.ForeignKeyConstraints.Count > 0;
					break;
				case DBElementType.UniqueConstraint:
					toReturn = this.UniqueConstraints.Count > 0;
					break;
				case DBElementType.TableField:
					toReturn = this.Fields.Count > 0;
					break;
				case DBElementType.PrimaryKeyConstraint:
					// A table has a PK when at least one field is flagged IsPrimaryKey. Element
					// types not listed here give false.
					toReturn = this.Fields.Any(f => f.IsPrimaryKey);
					break;
			}

			return toReturn;
		}


		/// <summary>
		/// Removes all the duplicate unique constraints in the list. It does this by iterating over the collection, and removing all following UC's
		/// with the same fields.
		/// </summary>
		public void RemoveDuplicateUniqueConstraints()
		{
			// With zero or one UC there is nothing to compare.
			if(this.UniqueConstraints.Count <= 1)
			{
				return;
			}
			// Duplicates are collected first and removed afterwards, so the indexes used by the
			// loops stay valid. The first UC of each equal group is kept. Example: A, B, A2, B2,
			// where A2 equals A and B2 equals B, leaves A and B.
			List<DBUniqueConstraint> toRemove = new List<DBUniqueConstraint>();
			for(int i = 0; i < this.UniqueConstraints.Count; i++)
			{
				DBUniqueConstraint uc = this.UniqueConstraints[i];
				//check if any item after i equals item i, then mark it for removal.
				for(int j = i+1; j < this.UniqueConstraints.Count; j++)
				{
					if(uc.Equals(this.UniqueConstraints[j]) && !toRemove.Any(r => ReferenceEquals(r, this.UniqueConstraints[j])))
					{
						toRemove.Add(this.UniqueConstraints[j]);
					}
				}
			}
			foreach(DBUniqueConstraint ucToRemove in toRemove)
			{
				this.UniqueConstraints.RemoveAt(this.UniqueConstraints.ToList().FindIndex(c => ReferenceEquals(c, ucToRemove)));
				// Each removed UC is disposed and then logged on the containing schema, so
				// ContainingSchema must be set.
				ucToRemove.Dispose();
				this.ContainingSchema.LogError(new Exception("Duplicate Unique Constraint found."),string.Format("The unique constraint {0} has been removed because it contains exact the same fields as another UC.", ucToRemove.ConstraintName),"DBCatalogRetriever::RemoveDuplicateUniqueConstraints");
			}
		}


		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the Fields which are part of this table 
		/// </summary>
		public IList<DBTableField> Fields
		{
			get
			{
				return _fields;
			}
		}


		/// <summary>
		/// Gets or sets the ForeignKeyConstraints which are part of this table 
		/// </summary>
		public IList<DBForeignKeyConstraint> ForeignKeyConstraints
		{
			get
			{
				return _foreignKeyConstraints;
			}
		}


		/// <summary>
		/// Gets a list of fields which are part of the primary key, ordered by ordinal position of the fields.
		/// </summary>
		public IEnumerable<DBTableField> PrimaryKeyFields
		{
			get
			{
				// Evaluated lazily, in the order of Fields, every time it is read.
				return this.Fields.Where(f => f.IsPrimaryKey);
			}
		}


		/// <summary>
		/// Gets or sets the complete name of the table as xxx.yyy
		/// where xxx is the schema name and yyy the table name.
		/// </summary>
		[Attributes.AllowInFilter(AllowedFilterType.Generic)]
		public override string FullName
		{
			get
			{
				// Needs ContainingSchema; the parameterless constructor leaves it null. Example:
				// owner Sales and name Orders give "Sales.Orders".
				return string.Format("{0}.{1}", this.ContainingSchema.SchemaOwner, this.Name);
			}
		}


		/// <summary>
		/// Gets or sets the Name
		/// </summary>
		public override string Name
		{
			get
			{
				return _name.MemberValue;
			}
			set
			{
				_name.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets or sets the UniqueConstraints which are part of this table 
		/// </summary>
		public IList<DBUniqueConstraint> UniqueConstraints
		{
			get
			{
				return _uniqueConstraints;
			}
		}


		/// <summary>
		/// Gets or sets the name of the pk constraint as defined in the model. 
		/// Can be empty 
		/// </summary>
		public string PkConstraintName
		{
			get
			{
				return _pkConstraintName.CurrentValue;
			}
			set
			{
				_pkConstraintName.CurrentValue = value;
			}
		}


		/// <summary>
		///     Indicates if the table is a temporal table, i.e. has both a period start field and a period end field
		/// </summary>
		public bool IsTemporalTable
		{
			get
			{
				// Both a period start field and a period end field are required; either one alone
				// gives false.
				if (this.Fields.Any(f => f.IsTemporalPeriodStart))
				{
					return this.Fields.Any(f => f.IsTemporalPeriodEnd);
				}

				return false;
			}
		}


		/// <summary>
		/// !!!Returns the constraint name as it originated, DO NOT USE, will eventually be deleted!!!
		/// </summary>
		public string OriginalPkConstraintName
		{
			get
			{
				return _pkConstraintName.OriginalValue;
			}
		}



		#endregion

		#region Class overrides

		/// <summary>Property for storing the typeof information per instance of a DBSchemaElement derived class. </summary>
		protected internal override ContainedElementType TypeOfDBElement
		{
			get
			{
				return ContainedElementType.Table;
			}
		}
		#endregion

		#region Class Property and Method Definitions


		/// <summary>
		/// ITypeFromXmlDeserializable Interface. Method is used to serialize this type to xml.
		/// </summary>
		/// <param name="serializer">The serializer to which this instance has to serialize itself to using its writer</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Table");
			serializer.Writer.WriteAttributeString("Name", this.Name);
			serializer.Writer.WriteOptionalAttributeString("CreatedByDesigner", this.CreatedByDesigner, XmlConvert.ToString(this.CreatedByDesigner));
			this.SerializeAdditionalAttributes(serializer);

			// write change tracker for this table
			_changeTracker.SerializeToWriter(serializer.Writer, this.Name);

			// write pk constraint name if there is one. 
			if(!_pkConstraintName.IsEmpty)
			{
				// An empty pk constraint name is not written, and loading then leaves it at its
				// default.
				_pkConstraintName.SerializeToWriter(serializer);
			}

			// write fields
			this.SerializeFields(serializer);

			// write unique constraints
			this.SerializeUniqueConstraints(serializer);

			// write custom properties
			this.CustomProperties.SerializeToWriter(serializer);
			
			// finished. 
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// ITypeFromXmlDeserializable Interface. Method is used to deserialize this type from the xml serialized earlier. 
		/// </summary>
		/// <param name="reader">XmlReader object to read the data to deserialize from.</param>
		/// <param name="driverInstance">The driver instance to which the object-to-deserialize should be matched.</param>
		public void DeserializeFromReader(XmlReader reader, DBDriverBase driverInstance)
		{
			try
			{
				this.Deserializing = true;
				// Events are detached while loading so the fields, constraints and name read from
				// XML are not raised as model changes. _name is replaced further down, and
				// _eventsBound is cleared here, so BindEvents below hooks the new instance.
				this.UnbindEvents();
				// Source info is taken before the subtree reader moves on, so wrapped exceptions
				// point at this Table element. An XmlReadException is rethrown as is; any other
				// exception is wrapped once with this info.
				XmlSourceInfo sourceInfo = reader.GetXmlSourceInfoForCurrentElement();
				List<string> oldPkConstraintNames = new List<string>();
				using(XmlReader subReader = reader.GetSubtreeReader())
				{
					try
					{
						// read name attribute
                        _name = new CommandifiedMember<string, DBTableChangeType>("Name", DBTableChangeType.Name, subReader.GetMandatoryAttribute("Name"));
                        // The name member is rebuilt with the loaded value as its starting value,
                        // so loading it is not tracked as a rename.
                        this.CreatedByDesigner = subReader.GetOptionalAttribute<bool>("CreatedByDesigner", s => XmlConvert.ToBoolean(s));

                        // deserialize additional attributes
                        this.DeserializeAdditionalAttributes(subReader);
						// deserialize change tracker
						_changeTracker.DeserializeFromReader(subReader);
						// start with table content
						while(subReader.ReadNext())
						{
							// process element we're at.
							switch(subReader.LocalName)
							{
								case "PkConstraintName":
									_pkConstraintName.DeserializeFromReader(subReader);
									break;
								case "Fields":
									this.DeserializeFields(subReader, driverInstance, oldPkConstraintNames);
									break;
								case "UniqueConstraints":
									this.DeserializeUniqueConstraints(subReader);
									break;
								case "CustomProperties":
									this.CustomProperties.DeserializeFromReader(subReader);
									break;
							}
						}
					}
					catch(XmlReadException)
					{
						// rethrow
						throw;
					}
					catch(Exception ex)
					{
						// wrap
						throw new XmlReadException(ex, sourceInfo);
					}
				}
				// Events are rebound only on the success path. The pk constraint names below are
				// applied after this point, so that observers see them.
				this.BindEvents();
				// Each cached name is assigned in turn, and the last one read stays as
				// PkConstraintName. When the list is empty, the name read from the
				// PkConstraintName element, if any, is kept.
				foreach(string pkConstraintName in oldPkConstraintNames)
				{
					this.PkConstraintName = pkConstraintName;
				}
			}
			finally
			{
				// Runs on success and on failure, so the Deserializing flag is never left set.
				this.Deserializing = false;
			}
		}


		/// <summary>
		/// Finds a field by the name passed in. The search is done in case-sensitive way.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>the field with the name passed in or null if not found</returns>
		public DBTableField FindFieldByName(string fieldName)
		{
			return this.FindFieldByName(fieldName, false);
		}


		/// <summary>
		/// Finds the name of the field by.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="caseInsensitiveComparison">if set to <see langword="true" /> a case insensitive comparison is used.</param>
		/// <returns>
		/// the fieldname with the field name passed in or null if not found
		/// </returns>
		public DBTableField FindFieldByName(string fieldName, bool caseInsensitiveComparison)
		{
			if(caseInsensitiveComparison)
			{
				// The case-insensitive path scans every field and needs a non-null fieldName. The
				// case-sensitive path uses the key lookup on FieldName.
				string toCompareWith = fieldName.ToLowerInvariant();
				return this.Fields.FirstOrDefault(f => f.FieldName.ToLowerInvariant() == toCompareWith);
			}
			else
			{
				return _fields.FindFirstByKey(fieldName);
			}
		}


		/// <summary>
		/// Finds the FK constraint by the fk name passed in. 
		/// </summary>
		/// <param name="fkConstraintName">Name of the fk constraint.</param>
		/// <returns>
		/// FK constraint with the name passed in or null if not found
		/// </returns>
		public DBForeignKeyConstraint FindFKConstraintByName(string fkConstraintName)
		{
			return _foreignKeyConstraints.FindFirstByKey(fkConstraintName);
		}


		/// <summary>
		/// Finds the UC constraint by the uc name passed in
		/// </summary>
		/// <param name="ucConstraintName">Name of the uc constraint.</param>
		/// <returns>
		/// UC constraint with the name passed in or null if not found
		/// </returns>
		public DBUniqueConstraint FindUCConstraintByName(string ucConstraintName)
		{
			return _uniqueConstraints.FindFirstByKey(ucConstraintName);
		}


		/// <summary>
		/// Finds FK constraints on this table, which has as FK fields the fields passed in. If pkFields is set as well, only
		/// FK constraints are returned which are equal to both sets.
		/// </summary>
		/// <param name="fkFields">The FK fields to find. Can't be null.</param>
		/// <param name="pkFields">The pk fields to find. Can be null, if so, the set for pkFields isn't checked.</param>
		/// <returns></returns>
		public IEnumerable<DBForeignKeyConstraint> FindFKConstraintsByFieldSets(List<DBTableField> fkFields, List<DBTableField> pkFields)
		{
			ArgumentVerifier.CantBeNull(fkFields, "fkFields");

			// An empty fkFields list, or an empty non-null pkFields list, returns an empty result
			// before the fields are verified.
			if((fkFields.Count <= 0) || (pkFields != null && pkFields.Count <= 0))
			{
				return new List<DBForeignKeyConstraint>();
			}

			// Only the FK fields are checked for membership, because the PK fields belong to the
			// referenced table. The query below is lazy and reads ForeignKeyConstraints only when
			// enumerated, so callers that change the collection take a ToList first.
			this.VerifyThatFieldsArePartOfThisTable(fkFields);

			// get all fk constraints
			return from fk in this.ForeignKeyConstraints
				   where fk.ForeignKeyFields.SetEqual(fkFields) && ((pkFields == null) || fk.PrimaryKeyFields.SetEqual(pkFields))
				   select fk;
		}


		/// <summary>
		/// Finds FK constraints on this table, which has as FK fields the fields passed in. Because order is important, this method checks on the
		/// sequence of notNull and isNull checks done in the sense of if(isNull(x) || fieldcomparer(x))
		/// </summary>
		/// <param name="fkFields">The FK fields to find. Can't be null.</param>
		/// <returns></returns>
		public IEnumerable<DBForeignKeyConstraint> FindFKConstraintsByFkFields(List<DBTableField> fkFields)
		{
			return this.FindFKConstraintsByFieldSets(fkFields, null);
		}


		/// <summary>
		/// Finds all UC constraints on this table which have this set of fields.
		/// </summary>
		/// <param name="fields">The set of fields to find UC's for.</param>
		/// <returns>
		/// An enumerable set of UC's found on that table for that set of fields.
		/// </returns>
		public IEnumerable<DBUniqueConstraint> FindUCConstraintsByFieldSet(List<DBTableField> fields)
		{
			ArgumentVerifier.CantBeNull(fields, "fkFields");

			if(fields.Count <= 0)
			{
				return new List<DBUniqueConstraint>();
			}

			this.VerifyThatFieldsArePartOfThisTable(fields);

			// get all uc constraints
			return from uc in this.UniqueConstraints
				   where uc.Fields.SetEqual(fields)
				   select uc;
		}


		/// <summary>
		/// Sets the name of the pk constraint if this table doesn't have one yet, otherwise does nothing. 
		/// Name is guaranteed to be unique within the project, in case project.AutoUniqueNamePkConstraints is true
		/// </summary>
		/// <param name="pkConstraintName">Name of the pk constraint.</param>
		public void SetPkConstraintNameIfNecessary(string pkConstraintName)
		{
			string nameToSet = pkConstraintName;
			// The name is only set when none is present, whether it is null or empty. An existing
			// name is never overwritten.
			if(string.IsNullOrEmpty(this.PkConstraintName))
			{
				// The name is made unique only when a schema with a catalog is present; otherwise
				// pkConstraintName is used verbatim.
				if((this.ContainingSchema != null) && (this.ContainingSchema.ParentCatalog != null))
				{
					nameToSet = this.ContainingSchema.ParentCatalog.MakeConstraintNameUnique(pkConstraintName);
				}
				this.PkConstraintName = nameToSet;
			}
		}


		/// <summary>
		/// Sets the pk fields for this table, based on the fields passed in. Old fields flagged as isprimarykey=false, are set to false. New pk fields are
		/// set to isprimarykey=true. Returns true if one or more pk fields were set
		/// </summary>
		/// <param name="pkFields">The pk fields to set.</param>
		/// <returns></returns>
		public bool SetPkFields(List<DBTableField> pkFields)
		{
			// Pass one clears IsPrimaryKey on current PK fields that are not in pkFields; pass two
			// sets it on listed fields, skipping null entries. Example: current PK {A, B} with
			// pkFields {B, C} clears A, sets C, and returns true. pkFields itself must not be
			// null.
			bool pkFieldsSet = false;

			// unset pk fields
			foreach(DBTableField f in this.Fields.Where(f => f.IsPrimaryKey && !pkFields.Contains(f)).ToList())
			{
				f.IsPrimaryKey = false;
				pkFieldsSet = true;
			}

			// set new pk fields
			foreach(DBTableField f in pkFields.Where(f => f != null && !f.IsPrimaryKey))
			{
				f.IsPrimaryKey = true;
				pkFieldsSet = true;
			}

			return pkFieldsSet;
		}


		/// <summary>
		/// Sets the default values on fields used in the arguments, if it differs from the current default value. If a field's default is changed, a log node is
		/// created including the message and could include an exception. Returns a list of log nodes, if any were created, or null
		/// </summary>
		/// <param name="defaultValuePerField">The default value per field to set, as TypeShortcutDefaults structs</param>
		/// <returns>a list of log nodes, if any were created, or null</returns>
		public List<LogNode> SetDefaultValuesOnFields(List<Pair<IProjectElementFieldMapTargetElement, TypeShortcutDefaults>> defaultValuePerField)
		{
			List<LogNode> resultNodes = new List<LogNode>();
			// set the default value on the field. Use the value1=fieldname as the key and value2=defaultvalue to set it on field.
			// logging value if it differs for informational purposes
			if(defaultValuePerField != null && defaultValuePerField.Any())
			{
				foreach(Pair<IProjectElementFieldMapTargetElement, TypeShortcutDefaults> fieldDefault in defaultValuePerField)
				{
					DBTableField fieldToSet = fieldDefault.Value1 as DBTableField;
					// PK fields get an empty default unless the default is flagged AlsoOnPkFields.
					// Each Value1 must be a DBTableField, since the cast yields null for any other
					// type.
					string defaultValue = fieldToSet.IsPrimaryKey && !fieldDefault.Value2.AlsoOnPkFields ? string.Empty : fieldDefault.Value2.Value;

					if(fieldToSet.DefaultValue != defaultValue)
					{
						resultNodes.Add(new LogNode(string.Format("The default value of field '{0}' has been set to '{1}'", fieldToSet.FullName, defaultValue), LogNodeType.InformationalMessage));
					}
					// The value is always assigned; only the log entry depends on it being
					// different.
					fieldToSet.DefaultValue = defaultValue;
				}
			}
			// Callers get null, not an empty list, when no default changed or the input is null or
			// empty.
			return resultNodes.Any() ? resultNodes : null;
		}


		/// <summary>
		/// Creates a the new field with the specified data if no compatible type was found the method returns null
		/// </summary>
		/// <param name="driverToUse">The used driver driver.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="isNullable">if set to <see langword="true" /> [is nullable].</param>
		/// <param name="netType">Type of the net.</param>
		/// <param name="length">The length.</param>
		/// <param name="precision">The practice.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="isPk">if set to <see langword="true" /> [is pk].</param>
		/// <param name="preferredDbType">Type of the preferred database.</param>
		/// <param name="resultNode">The result node.</param>
		/// <returns></returns>
		public DBTableField CreateNewField(DBDriverBase driverToUse, string fieldName, Type netType, int length, int precision, int scale, bool isNullable, bool isPk, int preferredDbType, out LogNode resultNode)
		{
			Type targetNetType = netType;
			if(targetNetType == null)
			{
				resultNode = new LogNode(string.Format("Field creation of field '{0}' in table '{1}' failed: no .NET type specified.", fieldName, this.FullNameWithCatalog), LogNodeType.ErrorMessage);
				return null;
			}

			// get underlying type if required
			if(targetNetType.IsEnum)
			{
				// Enums are looked up by their underlying type; for example, an enum based on byte
				// is matched as System.Byte.
				targetNetType = Enum.GetUnderlyingType(targetNetType);
			}

			// find out the dbtype for the net type
			DBTypeDefinition typeDefinition = null;
			// A non-negative preferredDbType is used as given, without a compatibility check. A
			// negative value asks the driver for the types compatible with the .NET type, and the
			// first one is taken.
			if(preferredDbType >= 0)
			{
				typeDefinition = DBTypeDefinition.Create(preferredDbType, driverToUse, length, precision, scale);
			}
			else
			{
				typeDefinition = driverToUse.GetCompatibleDBTypeDefinitionsForNetType(targetNetType, precision, scale, length).FirstOrDefault();
			}
			
			if(typeDefinition == null)
			{
				resultNode = new LogNode(string.Format("Field creation of field '{0}' in table '{1}' failed: no compatible DB type found for type '{2}'.", fieldName, this.FullNameWithCatalog, targetNetType.FullName), LogNodeType.ErrorMessage);
				return null;
			}
			// On success resultNode is null. Both failure paths set an error node and return null.
			resultNode = null;
			return this.CreateNewField(typeDefinition, fieldName, isNullable, isPk);
		}


		/// <summary>
		/// Creates a new field which has as db type the dbtype passed in and the net type which can hold values represented by that db type. No compatiblity checks are
		/// done.
		/// </summary>
		/// <param name="driverToUse">The driver instance to use.</param>
		/// <param name="dbType">Type of the db.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="length">The length.</param>
		/// <param name="precision">The practice.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="isNullable">if set to <see langword="true" /> [is nullable].</param>
		/// <returns></returns>
		public DBTableField CreateNewField(DBDriverBase driverToUse, int dbType, string fieldName, int length, int precision, int scale, bool isNullable)
		{
			// The type definition built from dbType is used without any compatibility check.
			return this.CreateNewField(DBTypeDefinition.Create(dbType, driverToUse, length, precision, scale), fieldName, isNullable, false);
		}


		/// <summary>
		/// Creates a new FK contraint if one is necessary. Otherwise the already present FK constraint is flagged to be set. If a FK constraint is necessary, but a
		/// different one is already present between the tables, this constraints is flagged for removal and the new one added.
		/// </summary>
		/// <param name="fieldPairs">The field pairs to use as the basis for the FK constraint.</param>
		/// <param name="fkName">Name of the FK constraint if a new constraint is to be created.</param>
		/// <param name="messageReportingFunc">The message reporting function.</param>
		/// <param name="forModelOnlyRelationship">flag indicating if the FK constraint is for a model-only relationship. Used to inform changelog that inverse actions are necessary</param>
		/// <param name="created">if set to <see langword="true" /> [created]. This flag is used for indicating whether a new FK constraint should be added to the
		/// model. This could happen because the returned FK constraint already exists in the model. Inspect this value to determine whether the returned FK constraint
		/// is an existing one or a new one.</param>
		/// <returns>
		/// FK constraint, either the new one created or an already existing one.
		/// </returns>
		public DBForeignKeyConstraint CreateNewFkConstraintIfNecessary(List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> fieldPairs, string fkName, Action<string> messageReportingFunc, bool forModelOnlyRelationship, out bool created)
		{
			// created becomes true only when a new constraint is built and added. Every other
			// path, reuse included, leaves it false.
			created = false;
			if(fieldPairs.Count <= 0)
			{
				return null;
			}

			List<DBTableField> fkFields = new List<DBTableField>();
			List<DBTableField> pkFields = new List<DBTableField>();
			// After the split the two lists are index-aligned; the loop below pairs fkFields[i]
			// with pkFields[i].
			fieldPairs.SplitPairs(fkFields, pkFields);

			// make sure the fk and pk fields don't contain duplicate fields
			if(fkFields.Distinct().Count() != pkFields.Distinct().Count())
			{
				// The distinct counts of both sides must match. Example: FK side A, B against PK
				// side X, X gives 2 versus 1, and no constraint is made.
				return null;
			}

			DBForeignKeyConstraint toReturn = null;
			// we have a set of fk fields: mark all fk constraints already on the table with those fields as to be deleted.
			List<DBForeignKeyConstraint> existingFkConstraints = this.FindFKConstraintsByFieldSets(fkFields, pkFields).ToList();
			// The lookup matches on both field sets. An FK on the same FK fields that points to
			// other PK fields counts as not found here, and is marked for deletion below.
			if(existingFkConstraints.Count <= 0)
			{
				// For a model-only relationship nothing is created or marked, and null is
				// returned.
				if(!forModelOnlyRelationship)
				{
					// no re-use. Mark all other FK constraints using the FK fields as targeted for removal
					this.MarkExistingFkContraintsOnFkFieldsForDeletion(fkFields, messageReportingFunc);

					//create new one
					if((this.ContainingSchema != null) && (this.ContainingSchema.ParentCatalog != null))
					{
						// The name is made unique within the catalog only when the table is
						// attached to a schema that has a catalog; otherwise fkName is used as
						// given.
						fkName = this.ContainingSchema.ParentCatalog.MakeConstraintNameUnique(fkName);
					}
					DBForeignKeyConstraint fkConstraint = new DBForeignKeyConstraint(fkName) { CreatedByDesigner = true };
					// set the table first.
					fkConstraint.AppliesToTable = this;
					// set the fields
					for(int i = 0; i < fkFields.Count; i++)
					{
						DBTableField fkField = fkFields[i];
						fkConstraint.ForeignKeyFields.Add(fkField);
						fkConstraint.PrimaryKeyFields.Add(pkFields[i]);
					}
					this.ForeignKeyConstraints.Add(fkConstraint);
					if(messageReportingFunc != null)
					{
						messageReportingFunc.Invoke("Added new FK constraint '{0}'".AsFormatted(fkConstraint));
					}
					toReturn = fkConstraint;
					created = true;
				}
			}
			else
			{
				// constraint or constraints already found. Use the one found which is indicated to be kept. If none indicated to be kept, use the first one
				// and flag it to be kept. All others found are flagged as to be removed.
				DBForeignKeyConstraint existingConstraint = existingFkConstraints.FirstOrDefault(fk => !fk.MarkedForDeletion);
				// Every match is marked for deletion, so the first one is revived and returned.
				if(existingConstraint == null)
				{
					if(!forModelOnlyRelationship)
					{
						// no re-use. Mark all other FK constraints using one or more of the FK fields as targeted for removal
						this.MarkExistingFkContraintsOnFkFieldsForDeletion(fkFields, messageReportingFunc);
				
						// Un-marking must come after
						// MarkExistingFkContraintsOnFkFieldsForDeletion. That call also marks this
						// constraint, because it has the same FK field set; done the other way
						// round, the constraint would end up marked.
						existingFkConstraints[0].MarkedForDeletion = false;
						if(messageReportingFunc != null)
						{
							messageReportingFunc.Invoke("Un-marked FK constraint '{0}' for deletion".AsFormatted(existingFkConstraints[0]));
						}

						// mark all others for deletion
						for(int i = 1; i < existingFkConstraints.Count;i++)
						{
							if(!existingFkConstraints[i].MarkedForDeletion)
							{
								existingFkConstraints[i].MarkedForDeletion = true;
								if(messageReportingFunc != null)
								{
									messageReportingFunc.Invoke("Marked FK constraint '{0}' for deletion".AsFormatted(existingFkConstraints[i]));
								}
							}
						}

						toReturn = existingFkConstraints[0];
					}
				}
				else
				{
					// An unmarked match is returned whatever forModelOnlyRelationship says, and no
					// other constraint is touched.
					toReturn = existingConstraint;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Creates el new unique constraint if necessary for the field passed in.
		/// </summary>
		/// <param name="fields">The fields to use as the basis for the UC constraint.</param>
		/// <param name="ucName">Name of the UC constraint if a new constraint is to be created.</param>
		/// <param name="messageReportingFunc">The report to callback to if an UC is marked for deletion.</param>
		/// <param name="forModelOnlyRelationship">flag indicating if the FK constraint is for a model-only relationship. Used to inform changelog that inverse actions are necessary</param>
		/// <param name="created">if set to <see langword="true" /> [created]. This flag is used for indicating whether a new FK constraint should be added to the
		/// model. This could happen because the returned FK constraint already exists in the model. Inspect this value to determine whether the returned FK constraint
		/// is an existing one or a new one.</param>
		/// <returns></returns>
		public DBUniqueConstraint CreateNewUcConstraintIfNecessary(List<IProjectElementFieldMapTargetElement> fields, string ucName, Action<string> messageReportingFunc, bool forModelOnlyRelationship, out bool created)
		{
			created = false;
			// Every field must belong to this table by reference. The Cast calls below further
			// require every element to be a DBTableField.
			if(fields.Any(f => !ReferenceEquals(f.Parent, this)))
			{
				throw new ArgumentException(string.Format("One or more fields passed in isn't part of the table '{0}'", this.FullName));
			}

			DBUniqueConstraint toReturn = null;
			// A field set equal to the PK fields needs no UC, so null is returned with created
			// false.
			if(this.PrimaryKeyFields.SetEqual(fields.Cast<DBTableField>()))
			{
				// the uc fields are equal to the pk fields of this table; no uc necessary
				return toReturn;
			}

			List<DBUniqueConstraint> existingUcConstraints = this.FindUCConstraintsByFieldSet(fields.Cast<DBTableField>().ToList()).ToList();
			if(existingUcConstraints.Count <= 0)
			{
				// Unlike the FK variant, UCs on other or overlapping field sets are not marked for
				// deletion before a new one is added.
				if(!forModelOnlyRelationship)
				{
					//create new one
					if((this.ContainingSchema != null) && (this.ContainingSchema.ParentCatalog != null))
					{
						ucName = this.ContainingSchema.ParentCatalog.MakeConstraintNameUnique(ucName);
					}
					DBUniqueConstraint uc = new DBUniqueConstraint(ucName);
					uc.CreatedByDesigner = true;
					uc.AppliesToTable = this;
					foreach(DBTableField field in fields)
					{
						uc.Fields.Add(field);
					}
					this.UniqueConstraints.Add(uc);
					if(messageReportingFunc != null)
					{
						messageReportingFunc.Invoke("Added new UC constraint '{0}'".AsFormatted(uc));
					}
					toReturn = uc;
					created = true;
				}
			}
			else
			{
				// constraint or constraints already found. Use the one found which is indicated to be kept. If none indicated to be kept, use the first one
				// and flag it to be kept. All others found are flagged as to be removed.
				DBUniqueConstraint existingConstraint = existingUcConstraints.FirstOrDefault(uc => !uc.MarkedForDeletion);
				if(existingConstraint == null)
				{
					// For a model-only relationship where every match is marked for deletion, null
					// is returned and the marks stay.
					if(!forModelOnlyRelationship)
					{
						// no re-use. 
						existingUcConstraints[0].MarkedForDeletion = false;
						if(messageReportingFunc != null)
						{
							messageReportingFunc.Invoke("Un-marked UC constraint '{0}' for deletion".AsFormatted(existingUcConstraints[0]));
						}

						// mark all others for deletion
						for(int i = 1; i < existingUcConstraints.Count;i++)
						{
							if(!existingUcConstraints[i].MarkedForDeletion)
							{
								existingUcConstraints[i].MarkedForDeletion = true;
								if(messageReportingFunc != null)
								{
									messageReportingFunc.Invoke("Marked UC constraint '{0}' for deletion".AsFormatted(existingUcConstraints[i]));
								}
							}
						}
						toReturn = existingUcConstraints[0];
					}
				}
				else
				{
					// An unmarked match is returned as is, and the other matches keep their marks.
					toReturn = existingConstraint;
				}
			}
			return toReturn;
		}

		/// <summary>
		/// Returns all the FkConstraints which reference this table.
		/// </summary>
		/// <returns></returns>
		public List<DBForeignKeyConstraint> GetAllFkConstraintsReferencingThisTable()
		{
			DBSchema currentSchema = this.ContainingSchema;
			// A table detached from a schema or catalog is referenced by no FK, so an empty list
			// is returned.
			if(currentSchema == null)
			{
				return new List<DBForeignKeyConstraint>();
			}
			DBCatalog currentCatalog = currentSchema.ParentCatalog;
			if(currentCatalog == null)
			{
				return new List<DBForeignKeyConstraint>();
			}

			return currentCatalog.GetAllFkConstraintsReferencingTable(this);
		}

		/// <summary>
		/// Resets the change trackers for all columns in this table.
		/// </summary>
		internal void ResetChangeTrackers()
		{
			foreach(var field in this.Fields)
			{
				field.ResetChangeTracker();
			}
			foreach(var uc in this.UniqueConstraints)
			{
				uc.ResetChangeTracker();
			}
			foreach(var fk in this.ForeignKeyConstraints)
			{
				fk.ResetChangeTracker();
			}

			// Only the children and the pk constraint name are reset; the table's own change
			// tracker is left as is.
			_pkConstraintName.ResetChangeTracker();
		}

		/// <summary>
		/// Verifies all the substantial elements of the table: the fk/uc constraints
		/// </summary>
		internal void VerifyElements()
		{
			this.RemoveDuplicateUniqueConstraints();
			
			// Bad FKs are collected during the loop and removed after it, so the collection is not
			// changed while it is being enumerated. Duplicate UCs are dropped before this step.
			List<DBForeignKeyConstraint> badFks = new List<DBForeignKeyConstraint>();
			foreach(DBForeignKeyConstraint fk in this.ForeignKeyConstraints)
			{
				string reason;
				if(!fk.IsCorrect(out reason))
				{
					this.LogError(new Exception("Bad Foreign Key Constraint"), string.Format("FK constraint {0} has been removed because it is not a correct FK constraint. Reason: " + reason, fk.ConstraintName), "DBCatalogRetriever");
					badFks.Add(fk);
				}
			}

			foreach(DBForeignKeyConstraint fk in badFks)
			{
				this.ForeignKeyConstraints.Remove(fk);
			}
		}


		/// <summary>
		/// Determines whether this Table instance already contains a fk constraint with the set of fk and pk fields passed in.
		/// </summary>
		/// <param name="fkFields">The fk fields.</param>
		/// <param name="pkFields">The pk fields.</param>
		/// <returns>true if a fk constraint already exists with the set of fields passed in, false otherwise</returns>
		internal bool CheckIfFkConstraintAlreadyExists(List<DBTableField> fkFields, List<DBTableField> pkFields)
		{
			// Constraints marked for deletion still count as existing.
			return this.FindFKConstraintsByFieldSets(fkFields, pkFields).Count() > 0;
		}


		/// <summary>
		/// Determines whether this instance contains a valid, non marked as to be deleted, foreign key constraint which contains
		/// the fk field passed in.
		/// </summary>
		/// <param name="fkField">The fk field to check.</param>
		/// <returns></returns>
		internal bool ContainsValidForeignKeyWithFkField(DBTableField fkField)
		{
			// FK constraints marked for deletion are ignored here.
			return this.ForeignKeyConstraints.Any(fk => !fk.MarkedForDeletion && fk.ForeignKeyFields.Contains(fkField));
		}


		/// <summary>
		/// Given the data in this instance, is it necessary to perform actions when exporting to ddl-sql? 
		/// </summary>
		/// <param name="recurse">flag if recursion should be performed. If true, the substantial elements of the table are evaluated as well.</param>
		/// <returns>
		///     <see langword="true" /> if the export is necessary false otherwise
		/// </returns>
		internal bool CheckIfDDLSQLExportActionIsRequired(bool recurse)
		{
			// to speed up processing create a general flag. 
			bool checkResult = true;
			// Starts from true. Without tracked changes the result becomes true only for a
			// pre-existing table marked for deletion. Examples: designer-created and not marked
			// gives true (the table still has to be created); designer-created and marked gives
			// false (it never reached the database); pre-existing and unmarked gives false; any
			// tracked change keeps true.
			if((!this.CreatedByDesigner || this.MarkedForDeletion) && this.ChangeTracker.TrackedChangeFlags == 0)
			{
				// without tracked changes, only an existing table which is marked for deletion requires an action
				checkResult = this.MarkedForDeletion && !this.CreatedByDesigner;
			}
			if(recurse)
			{
				checkResult |= this.Fields.Any(f => f.CheckIfDDLSQLExportActionIsRequired());
				checkResult |= this.UniqueConstraints.Any(uc => uc.CheckIfDDLSQLExportActionIsRequired());
				checkResult |= this.ForeignKeyConstraints.Any(fk => fk.CheckIfDDLSQLExportActionIsRequired());
			}
			return checkResult;
		}


		/// <summary>
		/// Performs all the tasks needed after exporting this catalog to SQL for changes to the catalog. This method will reset the change trackers of 
		/// all the elements, recursively, will remove elements marked as to be deleted from the fields/fk/uc constraints collections and after that, their change
		/// trackers are reset. Elements marked for deletion are also disposed. 
		/// </summary>
		/// <returns>
		///     <see langword="true" /> if changes were performed, otherwise <see langword="false" />.
		/// </returns>
		internal bool PerformPostDDLSQLExportActions()
		{
			// Once the table's changes have been exported, its change log is cleared and it stops
			// counting as designer-created, since it now exists in the database.
			bool isChanged = this.CheckIfDDLSQLExportActionIsRequired(false);
			if(isChanged)
			{
				// changelog is now empty
				this.ChangeTracker.ResetChanges();
				this.CreatedByDesigner = false;
			}
			// The pk constraint name tracker is reset whether or not the table itself had changes.
			this._pkConstraintName.ResetChangeTracker();

			// get all elements marked for removal and process them
			foreach(var field in this.Fields.Where(f => f.MarkedForDeletion).ToList())
			{
				// Each loop works on a materialized list, because it removes items from the
				// collection it filters. Removed fields get MarkElementAsRemoved, and removed
				// constraints are disposed.
				isChanged |= this.Fields.Remove(field);
				field.MarkElementAsRemoved();
			}

			foreach(var uc in this.UniqueConstraints.Where(uc => uc.MarkedForDeletion).ToList())
			{
				isChanged |= this.UniqueConstraints.Remove(uc);
				uc.Dispose();
			}

			foreach(var fk in this.ForeignKeyConstraints.Where(fk=>fk.MarkedForDeletion).ToList())
			{
				isChanged |= this.ForeignKeyConstraints.Remove(fk);
				fk.Dispose();
			}
			// now, reset the change trackers for the other remaining elements
			foreach(var field in this.Fields)
			{
				// Only the elements that remain are reset here, so their trackers start clean for
				// the next export.
				isChanged |= field.PerformPostDDLSQLExportActions();
			}
			foreach(var fk in this.ForeignKeyConstraints)
			{
				isChanged |= fk.PerformPostDDLSQLExportActions();
			}
			foreach(var uc in this.UniqueConstraints)
			{
				isChanged |= uc.PerformPostDDLSQLExportActions();
			}
			return isChanged;
		}


		/// <summary>
		/// Gets the names of all new elements of the type passed in. Called e.g. by schema comparers to obtain all new elements which are in the model
		/// but not in the passed in schema.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of elements to retrieve.</param>
		/// <returns>a hashset with names of elements which are in the model but not in the passed in schema</returns>
		internal HashSet<DBElementBase> GetAllNewElements(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<DBElementBase> resultList = new HashSet<DBElementBase>();
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.ForeignKeyConstraint:
					resultList.AddRange(this.ForeignKeyConstraints.Where(fk=> !fk.MarkedForDeletion && fk.CreatedByDesigner).Cast<DBElementBase>());
					break;
				case DBElementType.TableField:
					// if the table wasn't created by the designer, all new fields are listed. If the table was created by the designer,
					// we can't discriminate between fields no in the schema and all other fields, so we don't emit those fields.
					if(!this.CreatedByDesigner)
					{
						// New fields are listed only for a pre-existing table. A designer-created
						// table is emitted whole, so listing its fields here would add them twice.
						resultList.AddRange(this.Fields.Where(f => !f.MarkedForDeletion && f.CreatedByDesigner).Cast<DBElementBase>());
					}
					break;
				case DBElementType.UniqueConstraint:
					resultList.AddRange(this.UniqueConstraints.Where(uc => !uc.MarkedForDeletion && uc.CreatedByDesigner).Cast<DBElementBase>());
					break;
				case DBElementType.PrimaryKeyConstraint:
					// A designer-created table always counts as having a new PK; see
					// PkConstraintIsNew.
					if (this.PkConstraintIsNew)
					{
						resultList.Add(this);
					}
					break;
				// A field is listed when its default value, or its default sequence, is present
				// and that exact member carries a change flag. Fields marked for deletion are
				// skipped.
				case DBElementType.DefaultConstraint:
					// for each field which has a default value or is a sequence and has the default flag set, and is configured... 
					resultList.AddRange(this.Fields.Where(f => !f.MarkedForDeletion && ((f.HasDefaultValue && f.HasChangeFlagsSet(DBTableFieldChangeType.DefaultValue)) || 
						((f.DefaultSequence != null) && f.HasChangeFlagsSet(DBTableFieldChangeType.DefaultSequence)))));
					break;
				// No sequences are reported at table level.
				case DBElementType.Sequence:
					break;
			}
			return resultList;
		}


		/// <summary>
		/// Gets the names of all renamed elements of the type passed in. Called e.g. by schema comparers to obtain all renamed elements which are different in the 
		/// model compared to the passed in schema.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of elements to retrieve.</param>
		/// <returns>a hashset with names of elements which are different in the model compared to the passed in schema</returns>
		internal HashSet<IDBRenameableElement> GetAllRenamedElements(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<IDBRenameableElement> resultList = new HashSet<IDBRenameableElement>();
			if(typeOfElementsToRetrieve == DBElementType.TableField)
			{
				resultList.AddRange(this.Fields.Cast<IDBRenameableElement>().Where(f => f.IsRenamed));
			}
			return resultList;
		}


		/// <summary>
		/// Gets the all elements which have been changed which are part of this schema and of the type passed in. Will only return existing elements, preexisting in the schema from which
		/// this catalog was retrieved. 
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of elements to retrieve.</param>
		/// <returns>Enumerable of changed elements</returns>
		internal IEnumerable<DBElementBase> GetAllChangedElements(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<DBElementBase> resultList = new HashSet<DBElementBase>();
			if(typeOfElementsToRetrieve == DBElementType.TableField)
			{
				// Only pre-existing, unmarked fields qualify. At least one flag must be set
				// outside ChangesForUpdatedFieldOnly, so a field whose only changes are in that
				// mask is not reported.
				var changedFields = this.Fields.Where(f => !f.CreatedByDesigner && !f.MarkedForDeletion && ((f.ChangeTracker.TrackedChangeFlags > 0) && ((f.ChangeTracker.TrackedChangeFlags & ~(int)DBTableFieldChangeType.ChangesForUpdatedFieldOnly) > 0)));
				resultList.AddRange(changedFields.Cast<DBElementBase>());
			}
			return resultList;
		}


		/// <summary>
		/// Gets all constraints which have to be dropped for an update, so they can be re-added afterwards
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of elements to retrieve.</param>
		/// <returns></returns>
		internal HashSet<DBElementBase> GetAllConstraintsToDropForUpdate(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<DBElementBase> resultList = new HashSet<DBElementBase>();
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.ForeignKeyConstraint:
					var fkConstraintsWithChangedFields = from fk in this.ForeignKeyConstraints
														where !fk.MarkedForDeletion && !fk.CreatedByDesigner && (
															// if the pk side of the fk constraint has been changed or removed, the fk has to be dropped and re-added
															fk.PKSide.PkConstraintHasBeenDeleted || fk.PKSide.PkConstraintHasChanged || 
															// changed fk fields require a drop and re-add of the fk
															fk.ForeignKeyFields.Any(f => f.ChangeTracker.TrackedChangeFlags != 0) || 
															// if the impacted table is renamed, we have to drop/readd
															fk.ChangeTracker.HasTrackedChangesForFlag(DBForeignKeyConstraintChangeType.ImpactedTableName) || 
															fk.ChangeTracker.HasTrackedChangesForFlag(DBForeignKeyConstraintChangeType.PointedToTableName) ||
															// if the fk constraint is renamed, it has to be dropped first
															((IDBRenameableElement)fk).IsRenamed)
														select fk;
					resultList.AddRange(fkConstraintsWithChangedFields.Cast<DBElementBase>());
					break;
				case DBElementType.UniqueConstraint:
					var changedUniqueConstraints = from uc in this.UniqueConstraints
												   where !uc.MarkedForDeletion && !uc.CreatedByDesigner
												   select uc;
					foreach(DBUniqueConstraint uniqueconstraint in changedUniqueConstraints)
					{
						// A UC whose fields changed and that was also renamed is added once, since
						// the result is a set.
						if(uniqueconstraint.Fields.Any(f => f.ChangeTracker.TrackedChangeFlags != 0))
						{
							resultList.Add(uniqueconstraint);
						}
						if(((IDBRenameableElement)uniqueconstraint).IsRenamed)
						{
							resultList.Add(uniqueconstraint);
						}
					}
					break;
				case DBElementType.PrimaryKeyConstraint:
					// The PK is dropped for re-adding whenever PkConstraintHasChanged is true.
					if(this.PkConstraintHasChanged)
					{
						resultList.Add(this);
					}
					break;
				// Fields whose default must be removed before the update: pre-existing, live,
				// having a default with the HasDefaultValue flag set, and not already flagged
				// OldDefaultValueRemovedOnUpdate.
				case DBElementType.DefaultConstraint:
					// add all fields which have to have their default removed first
					resultList.AddRange(this.Fields.Where(f => !f.MarkedForDeletion && !f.CreatedByDesigner && f.HasDefaultValue && 
							f.HasChangeFlagsSet(DBTableFieldChangeType.HasDefaultValue) && !f.HasChangeFlagsSet(DBTableFieldChangeType.OldDefaultValueRemovedOnUpdate)).Cast<DBElementBase>());
					break;
			}
			return resultList;
		}


		/// <summary>
		/// Gets the names of all the elements marked for deletion which are in this table.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of elements to retrieve.</param>
		/// <returns>a hashset with names of elements which are marked for deletion</returns>
		internal HashSet<DBElementBase> GetAllElementsMarkedForDeletion(DBElementType typeOfElementsToRetrieve)
		{
			HashSet<DBElementBase> resultList = new HashSet<DBElementBase>();
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.ForeignKeyConstraint:
					// Designer-created elements never existed in the database, so they have
					// nothing to drop even when marked.
					resultList.AddRange(this.ForeignKeyConstraints.Where(fk=> fk.MarkedForDeletion && !fk.CreatedByDesigner).Cast<DBElementBase>());
					break;
				case DBElementType.TableField:
					resultList.AddRange(this.Fields.Where(f => f.MarkedForDeletion && !f.CreatedByDesigner).Cast<DBElementBase>());
					break;
				case DBElementType.UniqueConstraint:
					resultList.AddRange(this.UniqueConstraints.Where(uc => uc.MarkedForDeletion && !uc.CreatedByDesigner).Cast<DBElementBase>());
					break;
				case DBElementType.PrimaryKeyConstraint:
					if(this.PkConstraintHasBeenDeleted)
					{
						resultList.Add(this);
					}
					break;
				// The sequence condition stands on its own. It is not subject to the marked or
				// designer-created filters of the first condition.
				case DBElementType.DefaultConstraint:
					// add all fields which have to have their created default removed
					resultList.AddRange(this.Fields.Where(f => (!f.MarkedForDeletion && !f.CreatedByDesigner &&
						!f.HasDefaultValue && f.HasChangeFlagsSet(DBTableFieldChangeType.NewDefaultValueAddedOnUpdate)) ||
						((f.DefaultSequence == null) && f.HasChangeFlagsSet(DBTableFieldChangeType.NewDefaultSequenceAddedOnUpdate))).Cast<DBElementBase>());
					break;
				case DBElementType.Sequence:
					break;
			}
			return resultList;
		}


		/// <summary>
		/// Marks all exising FK constraints in the table which use one of the fk fields in the list passed in, for deletion. 
		/// </summary>
		/// <param name="fkFields">The fk fields.</param>
		/// <param name="messageReportingFunc">The message reporting function.</param>
		internal void MarkExistingFkContraintsOnFkFieldsForDeletion(List<DBTableField> fkFields, Action<string> messageReportingFunc)
		{
			// An empty list marks nothing. Matching uses the exact FK field set, whatever PK
			// fields the constraint points to.
			if(fkFields.Count <= 0)
			{
				return;
			}
			// no re-use. Mark all other FK constraints using the FK fields as targeted for removal
			foreach(DBForeignKeyConstraint fkToMark in this.FindFKConstraintsByFkFields(fkFields).ToList())
			{
				fkToMark.MarkedForDeletion = true;
				if(messageReportingFunc != null)
				{
					messageReportingFunc.Invoke("Marked FK constraint '{0}' for deletion".AsFormatted(fkToMark));
				}
			}
		}
		
		#endregion

		#region Private methods
		/// <summary>
		/// Creates a new field of type given the type definition passed in. The Ordinal position and SortIndex of this field are set to the 
		/// next int value.
		/// </summary>
		/// <param name="typeDefinition">The type definition object which sets all the type attributes for the field</param>
		/// <param name="fieldName">The name of the field</param>
		/// <param name="isNullable">Determines whether the new field will be nullable or not</param>
		/// <param name="isPk">Determines whether the new field will be part of the primary key</param>
		/// <returns>the new field object</returns>
		private DBTableField CreateNewField(DBTypeDefinition typeDefinition, string fieldName, bool isNullable, bool isPk)
		{
			// The field name is made unique against the existing field names. The ordinal is one
			// past the highest ordinal, not the count: existing ordinals 1, 2 and 5 give 6, and an
			// empty table gives 1.
			DBTableField toReturn = new DBTableField(CoreUtils.MakeUniqueName(this.Fields.Select(f=> f.FieldName), fieldName, true), typeDefinition, string.Empty, isNullable, isPk, this.Fields.Count <= 0 ? 1 : this.Fields.Max(f => f.OrdinalPosition)+1, true);
			toReturn.CreatedByDesigner = true;
			toReturn.ParentTable = this;

			this.Fields.Add(toReturn);
			return toReturn;
		}


		/// <summary>
		/// Verifies if all the fields passed are part of this schema. If not, an exception is thrown.
		/// </summary>
		/// <param name="fkFields">The FK fields to check</param>
		private void VerifyThatFieldsArePartOfThisTable(List<DBTableField> fkFields)
		{
			foreach(DBTableField field in fkFields)
			{
				// Null entries are skipped. Membership is by reference, not by name.
				if(field != null)
				{
					if(field.ParentTable == null)
					{
						throw new ArgumentException(string.Format("The field '{0}' has no parent table set", field.FieldName));
					}
					else if(!ReferenceEquals(field.ParentTable, this))
					{
						throw new ArgumentException(string.Format("The field '{0}' has as parent table '{1}' though it was specified as a field of table '{2}'", field.FieldName, field.ParentTable.FullName, this.FullName));
					}
				}
			}
		}


		/// <summary>
		/// Writes the fields to the XmlWriter instance passed in.
		/// </summary>
		/// <param name="serializer">producer to serialize to</param>
		private void SerializeFields(ISerializer serializer)
		{
			// With no fields the Fields element is left out entirely, and loading then adds none.
			if(this.Fields.Count <= 0)
			{
				return;
			}

			// write fields
			serializer.Writer.WriteStartElement("Fields");

			// Written in ordinal order, which the renumbering on load relies on.
			foreach(DBTableField field in this.Fields.OrderBy(f => f.OrdinalPosition))
			{
				field.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}

	
		/// <summary>
		/// Writes the unique constraints to the XmlWriter instance passed in.
		/// </summary>
		/// <param name="serializer">producer to serialize to</param>
		private void SerializeUniqueConstraints(ISerializer serializer)
		{
			if(this.UniqueConstraints.Count <= 0)
			{
				return;
			}

			// write unique constraints
			serializer.Writer.WriteStartElement("UniqueConstraints");
			
			// Sorted by name with the serializer's comparer, so the output does not depend on
			// insertion order.
			foreach(DBUniqueConstraint uc in this.UniqueConstraints.OrderBy(uc => uc.ConstraintName, serializer.GetNameOrderingComparer()))
			{
				uc.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes the fields from the xml reader specified. Uses this instance which is located at the subnode of
		/// the node which contains the Fields Xml elements. This method ends right after the Fields element was deserialized
		/// </summary>
		/// <param name="reader">XmlReader to read from.</param>
		/// <param name="driverInstance">The driver instance to which the object-to-deserialize should be matched.</param>
		/// <param name="oldPkConstraintNames">the old PK constraint names</param>
		private void DeserializeFields(XmlReader reader, DBDriverBase driverInstance, List<string> oldPkConstraintNames)
		{
			using(XmlReader subReader = reader.GetSubtreeReader())
			{
				int expectedOrdinalPosition = 1;
				while(subReader.ReadNext())
				{
					DBTableField field = new DBTableField(false);
					field.DeserializeFromReader(subReader, driverInstance, this.ContainingSchema);
					// Ordinals are renumbered 1, 2, 3 in document order. A file holding ordinals
					// 1, 2, 4 loads as 1, 2, 3. SerializeFields writes fields ordered by ordinal,
					// so a save and load keeps their order.
					if(field.OrdinalPosition != expectedOrdinalPosition)
					{
						field.OrdinalPosition = expectedOrdinalPosition;
					}
					this.Fields.Add(field);
					field.ParentTable = this;
					// Backward compatibility, if old pk constraint names are found, cache them here and re-set them so observers would pick up the right pk constraint name for
					// processing.
					// If pk DDL is correct, these names will not be used.
					if(field.IsPrimaryKey && !string.IsNullOrEmpty(field.OldProjectPkConstraintName))
					{
						// The name is cached for DeserializeFromReader and cleared on the field,
						// so it is applied only once, at table level.
						oldPkConstraintNames.Add(field.OldProjectPkConstraintName);
						field.OldProjectPkConstraintName = string.Empty;
					}
					expectedOrdinalPosition++;
				}
			}
		}


		/// <summary>
		/// Deserializes the unique constraints from the xml reader specified. Uses this instance which is located at the subnode of
		/// the node which contains the UniqueConstraints Xml elements. This method ends right after the UniqueConstraints element was deserialized
		/// </summary>
		/// <param name="reader">XmlReader to read from.</param>
		private void DeserializeUniqueConstraints(XmlReader reader)
		{
			using(XmlReader subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					DBUniqueConstraint uc = new DBUniqueConstraint();
					uc.DeserializeFromReader(subReader, this);
					uc.AppliesToTable = this;
					this.UniqueConstraints.Add(uc);
				}
			}
		}


		/// <summary>
		/// Binds the events.
		/// </summary>
		private void BindEvents()
		{
			// The flag keeps a repeated call from subscribing the handlers twice.
			if(!_eventsBound)
			{
				_name.ValueChanged += new EventHandler<MemberChangedEventArgs<DBTableChangeType, string>>(this._tableName_ValueChanged);
				_foreignKeyConstraints.ContainedElementChanged += this._memberCollection_ContainedElementChanged;
				_foreignKeyConstraints.ContainedElementAdded += this._memberCollection_ContainedElementAdded;
				_foreignKeyConstraints.ContainedElementRemoved += this._memberCollection_ContainedElementRemoved;
				_uniqueConstraints.ContainedElementChanged += this._memberCollection_ContainedElementChanged;
				_uniqueConstraints.ContainedElementAdded += this._memberCollection_ContainedElementAdded;
				_uniqueConstraints.ContainedElementRemoved += this._memberCollection_ContainedElementRemoved;
				_fields.ContainedElementChanged += this._memberCollection_ContainedElementChanged;
				_fields.ContainedElementAdded += this._memberCollection_ContainedElementAdded;
				_fields.ContainedElementRemoved += this._memberCollection_ContainedElementRemoved;
				_pkConstraintName.HasBeenChanged += this._pkConstraintName_HasBeenChanged;
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the events.
		/// </summary>
		private void UnbindEvents()
		{
			if(_eventsBound)
			{
				_name.ValueChanged -= this._tableName_ValueChanged;
				_foreignKeyConstraints.ContainedElementChanged-= this._memberCollection_ContainedElementChanged;
				_foreignKeyConstraints.ContainedElementAdded-= this._memberCollection_ContainedElementAdded;
				_foreignKeyConstraints.ContainedElementRemoved -= this._memberCollection_ContainedElementRemoved;
				_uniqueConstraints.ContainedElementChanged-= this._memberCollection_ContainedElementChanged;
				_uniqueConstraints.ContainedElementAdded-= this._memberCollection_ContainedElementAdded;
				_uniqueConstraints.ContainedElementRemoved -= this._memberCollection_ContainedElementRemoved;
				_fields.ContainedElementChanged -= this._memberCollection_ContainedElementChanged;
				_fields.ContainedElementAdded -= this._memberCollection_ContainedElementAdded;
				_fields.ContainedElementRemoved-= this._memberCollection_ContainedElementRemoved;
				_pkConstraintName.HasBeenChanged -= this._pkConstraintName_HasBeenChanged;
				_eventsBound = false;
			}
		}


		/// <summary>
		/// Handles the ContainedElementChanged event of the _memberCollection control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void _memberCollection_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			// not our problem
			this.OnContainedElementChanged(sender, e);
		}
		private void _memberCollection_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			this.OnContainedElementAdded(sender, e);
		}

		private void _memberCollection_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			this.OnContainedElementRemoved(sender, e);
		}


		private void _tableName_ValueChanged(object sender, MemberChangedEventArgs<DBTableChangeType, string> e)
		{
			this.MarkElementAsChanged(e.TypeOfChange);
			if(e.TypeOfChange == DBTableChangeType.Name)
			{
				// A rename also changes FullNameWithCatalog, so bindings on that property are
				// notified too.
				this.OnPropertyChanged("FullNameWithCatalog");
			}
			// The original value is passed along so that IDBRenameableElement.OriginalName can
			// report the name from before the rename.
			_changeTracker.TrackNameChange(e.NewValue, e.OriginalValue);
		}


		private void _pkConstraintName_HasBeenChanged(object sender, EventArgs e)
		{
			// mark element as changed
			this.MarkElementAsChanged(DBTableChangeType.PkConstraintName);
			// raise event for other model parts.
			this.OnPropertyChanged("PkConstraintName");
			// track change.
			_changeTracker.TrackChangeFlag(MetaElementChangeTrackerFlagsEnum.PkConstraintNameHasChanged);
		}
		#endregion


		#region IDBRenameableElement Members
		/// <summary>
		/// Gets a value indicating whether this instance is renamed.
		/// </summary>
		bool IDBRenameableElement.IsRenamed
		{
			get
			{
				return (_changeTracker.TrackedChangeFlags & (int)MetaElementChangeTrackerFlagsEnum.NameHasChanged) == (int)MetaElementChangeTrackerFlagsEnum.NameHasChanged;
			}
		}


		/// <summary>
		/// Gets the original name of element, the name of the element before the rename operation.
		/// </summary>
		string IDBRenameableElement.OriginalName
		{
			get
			{
				// Without a tracked rename the current name is returned as the original.
				return ((IDBRenameableElement)this).IsRenamed ? _changeTracker.OriginalName : this.Name;
			}
		}


		/// <summary>
		/// Gets the new name of element, the name used in the rename operation.
		/// </summary>
		string IDBRenameableElement.NewName
		{
			get 
			{
				return this.Name;
			}
		}
		#endregion

		#region IProjectElementMapTargetElement Members
		IProjectElementFieldMapTargetElement IProjectElementMapTargetElement.FindFieldByName(string fieldName)
		{
			return this.FindFieldByName(fieldName);
		}

		IProjectElementFieldMapTargetElement IProjectElementMapTargetElement.FindFieldByName(string fieldName, bool caseInsensitiveComparison)
		{
			return this.FindFieldByName(fieldName, caseInsensitiveComparison);
		}


		string IProjectElementMapTargetElement.Name
		{
			get 
			{
				return this.Name;
			}
		}


		string IProjectElementMapTargetElement.FullName
		{
			get 
			{
				return this.FullName;
			}
		}


		string IProjectElementMapTargetElement.FullNameWithCatalog
		{
			get 
			{
				return this.FullNameWithCatalog;
			}
		}


		string IProjectElementMapTargetElement.FullNameForXml
		{
			get 
			{
				return this.FullNameForXml;
			}
		}


		DBSchema IProjectElementMapTargetElement.ContainingSchema
		{
			get 
			{
				return this.ContainingSchema;
			}
		}


		string IProjectElementMapTargetElement.DriverID
		{
			get 
			{
				// Requires a containing schema with a parent catalog.
				return this.ContainingSchema.ParentCatalog.UsedDriverID;
			}
		}


		IList IProjectElementMapTargetElement.Fields
		{
			get 
			{
				// Fields marked for deletion are left out, and a new list is built on every read.
				// The FK, UC and PK members below return every element, marked ones included.
				return this.Fields.Where(f => !f.MarkedForDeletion).ToList();
			}
		}


		IEnumerable<DBForeignKeyConstraint> IProjectElementMapTargetElement.ForeignKeyConstraints
		{
			get 
			{
				return this.ForeignKeyConstraints;
			}
		}


		IEnumerable<DBUniqueConstraint> IProjectElementMapTargetElement.UniqueConstraints
		{
			get 
			{
				return this.UniqueConstraints;
			}
		}


		IEnumerable<IProjectElementFieldMapTargetElement> IProjectElementMapTargetElement.PrimaryKeyFields
		{
			get 
			{
				return this.PrimaryKeyFields.Cast<IProjectElementFieldMapTargetElement>();
			}
		}


		CustomProperties IProjectElementMapTargetElement.CustomProperties
		{
			get 
			{
				return this.CustomProperties;
			}
		}


		ProjectElementMapTargetElementType IProjectElementMapTargetElement.ElementType
		{
			get { return ProjectElementMapTargetElementType.Table; }
		}
		#endregion

		#region Internal properties for project converters

		/// <summary>
		/// Gets the change tracker instance for this table. 
		/// </summary>
		internal MetaElementChangeTracker ChangeTracker
		{
			get
			{
				return _changeTracker;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the pk constraint is a new pk constraint and should be added.
		/// </summary>
		internal bool PkConstraintIsNew
		{
			get
			{
				// A designer-created table always gets a new PK. Otherwise all three must hold: at
				// least one live PK field; every PK field is live and carries the IsPartOfPK
				// change flag; and no pre-existing, live non-PK field carries that flag. Example:
				// PK fields A and B both newly flagged, with no other flagged field, gives true.
				return this.CreatedByDesigner || (this.PrimaryKeyFields.Any(f=>!f.MarkedForDeletion) && 
					   this.PrimaryKeyFields.All(f => !f.MarkedForDeletion && f.ChangeTracker.TrackedChangeFlags.HasFlag(DBTableFieldChangeType.IsPartOfPK)) && 
					   !this.Fields.Any(f => !f.MarkedForDeletion && !f.CreatedByDesigner && !f.IsPrimaryKey && f.ChangeTracker.TrackedChangeFlags.HasFlag(DBTableFieldChangeType.IsPartOfPK)));
			}
		}


		/// <summary>
		/// Gets a value indicating whether the pk constraint has changed and should be dropped/added again
		/// </summary>
		internal bool PkConstraintHasChanged
		{
			get
			{
				// Requires at least one live PK field. Then any one of these is enough: a PK field
				// is marked for deletion or has any tracked change; a pre-existing non-PK field
				// carries the IsPartOfPK flag; or the PK constraint name differs from the loaded
				// one.
				return this.PrimaryKeyFields.Any(f => !f.MarkedForDeletion) && 
					   (this.PrimaryKeyFields.Any(f => f.MarkedForDeletion || (!f.MarkedForDeletion && f.ChangeTracker.TrackedChangeFlags != 0)) ||
					   this.Fields.Any(f => !f.CreatedByDesigner && !f.IsPrimaryKey && f.ChangeTracker.TrackedChangeFlags.HasFlag(DBTableFieldChangeType.IsPartOfPK)) ||
					   (this.PkConstraintName != this.OriginalPkConstraintName));
			}
		}


		/// <summary>
		/// Gets a value indicating whether the pk constraint has been deleted and should be dropped.
		/// </summary>
		internal bool PkConstraintHasBeenDeleted
		{
			get
			{
				// The PK counts as deleted when a pre-existing non-PK field carries the IsPartOfPK
				// change flag and no PK field is marked for deletion. Otherwise it counts as
				// deleted only if there is at least one PK field and every PK field is marked.
				// Example: PK fields A and B, only A marked, gives false; both marked gives true.
				if(!this.Fields.Any(f=>!f.CreatedByDesigner && !f.IsPrimaryKey && f.ChangeTracker.TrackedChangeFlags.HasFlag(DBTableFieldChangeType.IsPartOfPK)) ||
				   this.PrimaryKeyFields.Any(f => f.MarkedForDeletion))
				{
					return this.PrimaryKeyFields.Any() && this.PrimaryKeyFields.All(f => f.MarkedForDeletion);
				}
				return true;
			}
		}
		#endregion
	}
}
