using System;
using System.Linq;
using System.Text;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
    /// <summary>
    /// Enum to define different authentication type settings for the server.
    /// </summary>
    public enum ConnectionAuthenticationType
    {
        /// <summary>
        /// Use Windows authentication for the connection
        /// </summary>
        WindowsAuthentication,
        /// <summary>
        /// Use database Server specific authentication for the connection
        /// </summary>
        DatabaseSpecificAuthentication
    }


    /// <summary>
    /// Enum to define different connection settings for the server.
    /// </summary>
    public enum ConnectionElement
    {
        /// <summary>
        /// ServerName property
        /// </summary>
        ServerName,
        /// <summary>
        /// DatabaseName property
        /// </summary>
        CatalogName,
        /// <summary>
        /// Schema property
        /// </summary>
        SchemaName,
        /// <summary>
        /// Authentication property
        /// </summary>
        UseWindowsAuthentication,
        /// <summary>
        /// UserID property
        /// </summary>
        UserID,
        /// <summary>
        /// Password property
        /// </summary>
        Password,
        /// <summary>
        /// PortNumber property
        /// </summary>
        PortNumber,
        /// <summary>
        /// SqlLiteDatabaseFile property
        /// </summary>
        DatabaseFile,
        /// <summary>
        /// SqlLiteSecurityFile property
        /// </summary>
        SecurityFile,
        /// <summary>
        /// FB Charset property
        /// </summary>
        CharSet,
        /// <summary>
        /// DatabasePassword property
        /// </summary>
        DatabasePassword,
        /// <summary>
        /// Encoding property
        /// </summary>
        Encoding,
        /// <summary>
        /// SslMode property
        /// </summary>
        SslMode,
        /// <summary>
        /// Protocol property
        /// </summary>
        Protocol,
        /// <summary>
        /// UseEncryption property
        /// </summary>
        UseEncryption,
        /// <summary>
        /// UseTransientErrorRecovery property
        /// </summary>
        UseTransientErrorRecovery,
        /// <summary>
        /// GCP (ProjectID) property
        /// </summary>
        ProjectID,
        /// <summary>
        /// GCP's InstanceID property
        /// </summary>
        InstanceID,
        /// <summary>
        /// OracleCurrencyScale property
        /// </summary>
        CurrencyScale,
        /// <summary>
        /// UseAzureActiveDirectory property
        /// </summary>
        UseAzureActiveDirectory,
        /// <summary>
        /// the current config of a specific connection driver. ISerializable object.
        /// </summary>
        ConnectionDataConfigType,
        /// <summary>
        /// Database instance service name, used in Oracle for example
        /// </summary>
        ServiceName,
        /// <summary>
        /// Catalog filter, a semicolon separated list of filter expressions list of catalogs to fetch. Filter syntax is db driver specific
        /// </summary>
        CatalogFilter,
        /// <summary>
        /// Schema filter, a semicolon separated list of filter expressions list of schemas to fetch. Filter syntax is db driver specific
        /// </summary>
        SchemaFilter,
        /// <summary>
        /// UserDefined1 property
        /// </summary>
        UserDefined1,
        /// <summary>
        /// UserDefined2 property
        /// </summary>
        UserDefined2,
        /// <summary>
        /// UserDefined3 property
        /// </summary>
        UserDefined3,
        /// <summary>
        /// Custom Connection Fragments
        /// </summary>
        CustomFragments,
        /// <summary>
        /// Database password of an MS Access database file
        /// </summary>
        AccessDBPassword,
        // Other names used by the drivers for the elements above. Each pair of names one driver writes and reads for the same
        // element has one value.
        /// <summary>Alias of ServerName.</summary>
        Server = ServerName,
        /// <summary>Alias of ServerName.</summary>
        DataSource = ServerName,
        /// <summary>Alias of ServerName.</summary>
        ServerInstanceIdentifier = ServerName,
        /// <summary>Alias of PortNumber.</summary>
        Port = PortNumber,
        /// <summary>Alias of UserID.</summary>
        Username = UserID,
        /// <summary>Alias of UserID.</summary>
        UserName = UserID,
        /// <summary>Alias of UserID.</summary>
        Login = UserID,
        /// <summary>Alias of UserID.</summary>
        UserIDIdentifier = UserID,
        /// <summary>Alias of UserID (MS Access connection data).</summary>
        DatabaseUserName = UserID,
        /// <summary>Alias of Password.</summary>
        PasswordIdentifier = Password,
        /// <summary>Alias of CatalogName.</summary>
        DatabaseName = CatalogName,
        /// <summary>Alias of CatalogName.</summary>
        DatabaseIdentifier = CatalogName,
        /// <summary>Alias of DatabaseFile (MS Access connection data).</summary>
        DatabaseFilename = DatabaseFile,
        /// <summary>Alias of DatabaseFile: the database file the MS Access driver connects to.</summary>
        DatabaseOrDatabaseEquivalent = DatabaseFile,
        /// <summary>Alias of SecurityFile (MS Access connection data).</summary>
        SecurityFilename = SecurityFile,
        /// <summary>Alias of SecurityFile: the MS Access driver reads the security (system database) file under this name; the other drivers
        /// which use it write and read their database under it.</summary>
        Database = SecurityFile,
        /// <summary>Alias of AccessDBPassword: the MS Access driver reads the database password under this name.</summary>
        UseIntegratedSecurity = AccessDBPassword,
        /// <summary>Alias of SslMode.</summary>
        SslModePostgreSql = SslMode
    }


	/// <summary>
	/// Enum to define the different database element types
	/// </summary>
	public enum DBElementType
	{
		/// <summary>Use for lookup of catalog objects in collections.</summary>
		Catalog,
		/// <summary>Use for lookup of schema objects in collections.</summary>
		Schema,
		/// <summary>Use for lookup of table objects in collections.</summary>
		Table,
		/// <summary>Use for lookup of Tablefield objects in collections.</summary>
		TableField,
		/// <summary>Use for lookup sequence objects in collections.</summary>
		Sequence,
		/// <summary>Use for lookup of ForeignKeyConsturaint objects in collections.</summary>
		ForeignKeyConstraint,
		/// <summary>Use for lookup of UniqueConstraint objects in collections.</summary>
		UniqueConstraint,
		/// <summary>Use for lookup of PrimaryKeyConstraint objects in collections.</summary>
		PrimaryKeyConstraint,
		/// <summary>Use for lookup of StoredProcedure objects in collections.</summary>
		StoredProcedure,
		/// <summary>Use for lookup of a single StoredProcedureResultset object in a storedProcedure.</summary>
		StoredProcedureResultset,
        /// <summary>Use for lookup of View objects in collections.</summary>
        View,
        /// <summary>Use for lookup of TableValuedFunction objects in collections.</summary>
        TableValuedFunction,
        /// <summary>Use for lookup of DefaultConstraint objects in collections.</summary>
        DefaultConstraint
	}

	/// <summary>
	/// Defines different aspects of generic database functionality
	/// </summary>
	public enum RdbmsFunctionalityAspect
	{
		/// <summary>
		/// Support for auto generation of identity fields. No direct action is required by the driver.
		/// </summary>
		AutoGenerateIdentityFields,
		/// <summary>
		/// Indicates if the fields containing identity values use a sequence or not.
		/// </summary>
		UsesSequencesForIdentityFieldValues,
		/// <summary>
		/// Indicates a database supports the creation of multiple catalogs in a single database instance.
		/// </summary>
		SupportsMultipleCentralUnitsPerProject,
		/// <summary>
		/// Indicates the catalog is the central unit, when supports multiple central units is true.
		/// </summary>
		CentralUnitIsCatalog,
		/// <summary>
		/// Indicates the schema is the central unit, when supports multiple central units is true.
		/// </summary>
		CentralUnitIsSchema,
		/// <summary>
		/// Indicates the file is the central unit, when supports multiple central units is true.
		/// </summary>
		CentralUnitIsFile,
		/// <summary>
		/// Indicates a database supports the creation of multiple schemas per catalog.
		/// </summary>
		SupportsMultipleSchemasPerCentralUnit,
		/// <summary>
		/// Indicates a database supports the creation of relations between tables using foreign key constraints.
		/// </summary>
		SupportsForeignKeyConstraints,
		/// <summary>
		/// Indicates the driver is capable of using schema only fetches from a database (e.g. FOR BROWSE for SQL Server) to retrieve resultsets without executing an SP.
		/// </summary>
		SupportsSchemaOnlyResultsetRetrieval,
		/// <summary>
		/// Indicates the database has types which are character specific: e.g. NChar, NVarChar etc. This are considered regular characters: Char, Varchar etc.
		/// </summary>
		SupportsNaturalCharacterSpecificTypes,
		/// <summary>
		/// Indicates the database Stored procedures can return resultsets as output parameters.
		/// </summary>
		OutputParametersFormStoredProcedureResultset,
		/// <summary>
		/// Indicates the database supports ON UPDATE rules on FK constraints
		/// </summary>
		SupportsUpdateRules,
		/// <summary>
		/// Indicates the database supports ON DELETE rules on FK constraints.
		/// </summary>
		SupportsDeleteRules,
		/// <summary>
		/// Indicates the database supports the creation of Default Sequences
		/// </summary>
		SupportsDefaultSequences,
		/// <summary>Indicates the database has catalog related functionality.</summary>
		CatalogRelatedFunctionality,
		/// <summary>Indicates the database has schema related functionality.</summary>
		SchemaRelatedFunctionality,
		/// <summary>Indicates the sequences of the database have no schema, so they're referred to by their name only.</summary>
		SchemaLessSequences,
		/// <summary>Indicates the driver can retrieve the catalogs of the database.</summary>
		CatalogRetrieval,
		/// <summary>Indicates the driver can retrieve schema information.</summary>
		SchemaInformation,
		/// <summary>Indicates changes in a sequence are reflected in nested transactions.</summary>
		ChangesInSequenceAreReflectedInNestedTransactions,
		/// <summary>Indicates the database supports discrete parameters.</summary>
		DiscreteParameters,
		/// <summary>Indicates ExecuteNonQuery on a stored procedure creating resultsets throws a client side exception.</summary>
		ExecuteNonQueryWithStoredProcedureCreatingResultSetsThrowsClientSideException,
		/// <summary>Indicates the database supports inherited fetches.</summary>
		InheritedFetch,
		/// <summary>Indicates parameters in a SQL query have to be converted to parameter markers.</summary>
		MustConvertParametersInSqlQueryToParamMarker,
		/// <summary>Indicates padding occurs in equality comparisons with char fields.</summary>
		PaddingOccursInEqualityComparisonsWithCharFields,
		/// <summary>Indicates the database supports parameters.</summary>
		Parameters,
		/// <summary>Indicates the order of parameters doesn't matter.</summary>
		ParametersAreOrderIndependent,
		/// <summary>Indicates the SQL execution is aware of resultsets.</summary>
		ResultSetAwareSqlExecution,
		/// <summary>Indicates the database supports scalar results.</summary>
		ScalarResult,
		/// <summary>Indicates the fields of stored procedure resultsets are nullable.</summary>
		SpResultSetFieldIsNullable,
		/// <summary>Indicates stored procedures are supported per catalog.</summary>
		StoredProcCatalogSupport,
		/// <summary>Indicates the database supports stored procedures.</summary>
		StoredProcedures,
		/// <summary>Indicates the database supports parameters of a structured data type.</summary>
		StructuredDataTypeParameters,
		/// <summary>Indicates the database supports resultsets.</summary>
		SupportsResultsets,
		/// <summary>Indicates the database supports scalar complex types.</summary>
		SupportsScalarComplexTypes,
		/// <summary>Indicates the database supports table valued functions.</summary>
		TableValuedFunctions,
		/// <summary>Indicates an unsized varchar is larger than the maximum size per table.</summary>
		UnsizedVarcharIsLargerThanMaxSizePerTable,
		/// <summary>Indicates parameters use a prefix.</summary>
		UsesParameterPrefix,
		/// <summary>Indicates varchar fields with unlimited length aren't supported.</summary>
		VarcharFieldWithUnlimitedLengthNotSupported,
		/// <summary>Alias of AutoGenerateIdentityFields.</summary>
		AutoIncrementColumns = AutoGenerateIdentityFields,
		/// <summary>Alias of AutoGenerateIdentityFields.</summary>
		AutoIncrementing = AutoGenerateIdentityFields,
		/// <summary>Alias of OutputParametersFormStoredProcedureResultset.</summary>
		OutputParametersDefineResultsets = OutputParametersFormStoredProcedureResultset,
		/// <summary>Alias of SchemaLessSequences.</summary>
		SequencesHaveNoSchema = SchemaLessSequences
	}

	/// <summary>
	/// Enumeration definition which describes the type of the stored procedure check done by the dbdriver
	/// </summary>
	public enum ProcCheckType
	{
		/// <summary>
		/// Check for a stored procedure which only performs actions
		/// </summary>
		Action,
		/// <summary>
		/// Check for a stored procedure which performs retrievals
		/// </summary>
		Retrieval,
		/// <summary>
		/// Check for a stored procedure for both actions and retrievals
		/// </summary>
		All
	}


	/// <summary>
	/// Defines the type of element an IProjectElementMapTargetElement instance represents
	/// </summary>
	public enum ProjectElementMapTargetElementType
	{
		/// <summary>
		/// Unknown element type
		/// </summary>
		Unknown,
		/// <summary>
		/// Element is a table
		/// </summary>
		Table,
		/// <summary>
		/// Element is a view
		/// </summary>
		View,
		/// <summary>
		/// Element is a stored procedure resultset
		/// </summary>
		StoredProcedureResultset,
		/// <summary>
		/// Element is a stored procedure
		/// </summary>
		StoredProcedure,
		/// <summary>
		/// Element is a table valued function
		/// </summary>
		TableValuedFunction,
		/// <summary>
		/// Element is a table valued function resultset
		/// </summary>
		TableValuedFunctionResultset,
		// Other names used by callers for the values above.
		/// <summary>Alias of StoredProcedureResultset.</summary>
		DBStoredProcedureResultSet = StoredProcedureResultset,
		/// <summary>Alias of StoredProcedureResultset.</summary>
		StoreProcedure = StoredProcedureResultset,
		/// <summary>Alias of StoredProcedureResultset.</summary>
		SPResultset = StoredProcedureResultset,
		/// <summary>Alias of StoredProcedureResultset.</summary>
		ResultsetForStoredProcedure = StoredProcedureResultset,
		/// <summary>Alias of StoredProcedureResultset.</summary>
		TypedViewWithinResultset = StoredProcedureResultset,
		/// <summary>Alias of StoredProcedureResultset.</summary>
		FacadeTarget = StoredProcedureResultset,
		/// <summary>Alias of StoredProcedureResultset.</summary>
		StoredProcedureTableColumn = StoredProcedureResultset,
		/// <summary>Alias of StoredProcedure.</summary>
		SP = StoredProcedure,
		/// <summary>Alias of TableValuedFunction.</summary>
		TVF = TableValuedFunction,
		/// <summary>Alias of TableValuedFunctionResultset.</summary>
		TVFResultset = TableValuedFunctionResultset
	}


    /// <summary>
    /// Specifies what type of delay calculation method to use for recovery strategies.
    /// </summary>
    public enum RecoveryStrategyDelayType
    {
        /// <summary>
        /// Exponential Backoff
        /// </summary>
        Exponential,
        /// <summary>
        /// Linear Backoff
        /// </summary>
        Linear,
        /// <summary>
        /// Random Backoff
        /// </summary>
        Random,
        /// <summary>
        /// Custom
        /// </summary>
        Custom
    }


	/// <summary>
	/// Defines the type of a synonym
	/// </summary>
	public enum SynonymTargetType
	{
		/// <summary>
		/// No synonym target or target is unknown
		/// </summary>
		Unknown,
		/// <summary>
		/// Synonym target is a table (or in oracle: synonym target is a table itself or another synonym targeting a table)
		/// </summary>
		Table,
		/// <summary>
		/// Synonym target is a view (or in oracle: synonym target is a table itself or another synonym targeting a view)
		/// </summary>
		View
	}


	/// <summary>
	/// Defines which components of projectElementMapTargetElements are fetched for the given IDBDriver.GetSchema() call.
	/// </summary>
	[Flags]
	public enum SchemaFetchFlags
	{
		/// <summary>
		/// Nothing should be fetched
		/// </summary>
		None = 0,
		/// <summary>
		/// Schema query needs to return tables
		/// </summary>
		Tables = 0x00000001,

		/// <summary>
		/// Schema query needs to return views
		/// </summary>
		Views = 0x00000002,

		/// <summary>
		/// Schema query needs to return stored procedures + table valued functions
		/// </summary>
		StoredProcedures = 0x00000004,

		/// <summary>
		/// Driver must fetch custom properties where available.
		/// </summary>
		CustomProperties = 0x00000008
	}

	/// <summary>
	/// Indicates which type of change was performed on a DBCatalog object. 
	/// </summary>
	[Flags]
	public enum DBCatalogChangeType
	{
		/// <summary>
		/// No change, default.
		/// </summary>
		None = 0,
		/// <summary>
		/// Name change.
		/// </summary>
		CatalogName = 0x001,
		/// <summary>
		/// SyncSource change.
		/// </summary>
		SyncSource = 0x002,
		/// <summary>
		/// EffectiveSyncSource change.
		/// </summary>
		EffectiveSyncSource = 0x004
	}


	/// <summary>
	/// Indicates which type of change was performed on a DBForeignKeyConstraint object. 
	/// </summary>
	[Flags]
	public enum DBForeignKeyConstraintChangeType
	{
		/// <summary>
		/// No change, default.
		/// </summary>
		None = 0x00000000,
		/// <summary>
		/// Name change.
		/// </summary>
		ConstraintName = 0x00000001,
		/// <summary>
		/// MarkedForDeletion flag change.
		/// </summary>
		MarkedForDeletion = 0x00000002,
		/// <summary>
		/// Containted field change
		/// </summary>
		ContainedField = 0x00000004,
		/// <summary>
		/// The action for an update update rule has changed
		/// </summary>
		UpdateRuleAction = 0x00000008,
		/// <summary>
		/// The action for a delete rule has changed
		/// </summary>
		DeleteRuleAction = 0x00000010,
		/// <summary>
		/// The table the constraint applies to has been renamed.
		/// </summary>
		ImpactedTableName = 0x00000020,
		/// <summary>
		/// The table the constraint points to has been renamed.
		/// </summary>
		PointedToTableName = 0x00000040,
		/// <summary>
		/// Alias of None.
		/// </summary>
		NoChangesMade = None
	}

	/// <summary>
	/// Indicates which type of change was performed on a DBSchema object. 
	/// </summary>
	[Flags]
	public enum DBSchemaChangeType
	{
		/// <summary>
		/// No change, default.
		/// </summary>
		None = 0,
		/// <summary>
		/// Name change.
		/// </summary>
		SchemaOwner = 0x001,
		/// <summary>
		/// SyncSource change.
		/// </summary>
		SyncSource = 0x002,
		/// <summary>
		/// LocalOverrideSyncSource change.
		/// </summary>
		LocalOverrideSyncSource = 0x004,
		/// <summary>
		/// EffectiveSyncSource change.
		/// </summary>
		EffectiveSyncSource = 0x008,
		/// <summary>
		/// CreatedByDesigner flag change.
		/// </summary>
		CreatedByDesigner = 0x010,
		/// <summary>
		/// MarkedForDeletion flag change.
		/// </summary>
		MarkedForDeletion = 0x020
	}

    /// <summary>
    /// Indicates which type of change was performed on a DBSequence object. 
    /// </summary>
    [Flags]
    public enum DBSequenceChangeType
    {
        /// <summary>
        /// No change, default.
        /// </summary>
        None = 0,
        /// <summary>
        /// Name change.
        /// </summary>
        Name = 0x001,
        /// <summary>
        /// MarkedForDeletion flag change.
        /// </summary>
        MarkedForDeletion = 0x002
    }

	/// <summary>
	/// Indicates which type of change was performed on a DBStoredProcedure object. 
	/// </summary>
	public enum DBStoredProcedureChangeType
	{
		/// <summary>
		/// Number of resultsets change.
		/// </summary>
		NumberOfResultsets = 0
	}

	/// <summary>
	/// Indicates which type of change was performed on a DBTable object. 
	/// </summary>
	[Flags]
	public enum DBTableChangeType
	{
		/// <summary>
		/// No change, default.
		/// </summary>
		None = 0,
		/// <summary>
		/// Name change.
		/// </summary>
		Name = 0x001,
		/// <summary>
		/// MarkedForDeletion flag change.
		/// </summary>
		MarkedForDeletion = 0x002,
		/// <summary>
		/// PkConstraintname flag change.
		/// </summary>
		PkConstraintName = 0x004
	}

	/// <summary>
	/// Indicates which type of change was performed on a DBTableField object. 
	/// </summary>
	[Flags]
	public enum DBTableFieldChangeType
	{
		/// <summary>
		/// No change, default.
		/// </summary>
		None = 0,
        /// <summary>
        /// FieldName change.
        /// </summary>
        FieldName = 0x00000001,
        /// <summary>
        /// OrdinalPosition flag change.
        /// </summary>
        OrdinalPosition = 0x00000002,
		/// <summary>
		/// Nullable flag change.
		/// </summary>
		IsNullable = 0x00000004,
		/// <summary>
		/// IsIdentity flag change.
		/// </summary>
		IsIdentity = 0x00000008,
		/// <summary>
		/// IsTimestamp flag change.
		/// </summary>
		IsTimestamp = 0x00000010,
		/// <summary>
		/// Databasetype change.
		/// </summary>
		DBType = 0x00000020,
		/// <summary>
		/// Length change.
		/// </summary>
		Length = 0x00000040,
		/// <summary>
		/// Precision change.
		/// </summary>
		Precision = 0x00000080,
		/// <summary>
		/// Scale change.
		/// </summary>
		Scale = 0x00000100,
		/// <summary>
		/// IsPrimaryKey flag change.
		/// </summary>
		IsPrimaryKey = 0x00000200,
		/// <summary>
		/// DefaultSequence name change.
		/// </summary>
		DefaultSequence = 0x00000400,
		/// <summary>
		/// MarkedForDeletion flag change.
		/// </summary>
		MarkedForDeletion = 0x00000800,
        /// <summary>
        /// DefaultValue flag change.
        /// </summary>
        DefaultValue = 0x00001000,
        /// <summary>
        /// NetType flag change.
        /// </summary>
        NETType = 0x00002000,
        /// <summary>
        /// HasDefault flag change.
        /// </summary>
        HasDefaultValue = 0x00004000,
		/// <summary>
		/// The old default value of the field has been removed in an update script.
		/// </summary>
		OldDefaultValueRemovedOnUpdate = 0x00008000,
		/// <summary>
		/// The new default value of the field has been added in an update script.
		/// </summary>
		NewDefaultValueAddedOnUpdate = 0x00010000,
		/// <summary>
		/// The new default sequence of the field has been added in an update script.
		/// </summary>
		NewDefaultSequenceAddedOnUpdate = 0x00020000,
		/// <summary>
		/// Mask of the flags set for a field while an update script is produced: a field with only these flags set isn't a changed field.
		/// </summary>
		ChangesForUpdatedFieldOnly = OldDefaultValueRemovedOnUpdate | NewDefaultValueAddedOnUpdate | NewDefaultSequenceAddedOnUpdate,
		/// <summary>
		/// Alias of FieldName: the flag of a rename.
		/// </summary>
		RenameObject = FieldName,
		/// <summary>
		/// Alias of IsPrimaryKey: the flag of a change of the primary key membership.
		/// </summary>
		IsPartOfPK = IsPrimaryKey
	}


	/// <summary>
	/// Indicates which type of change was performed on a type definition. These type definition are part of DBTableField and DBStoredProcedureResultsetField objects. 
	/// </summary>
	[Flags]
	public enum DBTypeDefinitionChangeType
	{
		/// <summary>
		/// No change, default.
		/// </summary>
		None = 0,
		/// <summary>
		/// Databasetype change.
		/// </summary>
		DBType = 0x00000001,
		/// <summary>
		/// Length change.
		/// </summary>
		Length = 0x00000002,
		/// <summary>
		/// Precision change.
		/// </summary>
		Precision = 0x00000004,
		/// <summary>
		/// Scale change.
		/// </summary>
		Scale = 0x00000008,
        /// <summary>
        /// NetType change.
        /// </summary>
        NETType = 0x00000010
	}
	
	/// <summary>
	/// Indicates which type of change was performed on a DBUniqueConstraint object. 
	/// </summary>
	[Flags]
	public enum DBUniqueConstraintChangeType
	{
		/// <summary>
		/// No change, default.
		/// </summary>
		None = 0,
		/// <summary>
		/// Name change.
		/// </summary>
		ConstraintName = 0x001,
		/// <summary>
		/// MarkedForDeletion flag change.
		/// </summary>
		MarkedForDeletion = 0x002,
		/// <summary>
		/// Contained field change
		/// </summary>
		ContainedField = 0x004
	}

	/// <summary>
	/// Indicates which type was used in a relationship
	/// </summary>
	public enum DBRelationshipType
	{
		/// <summary>
		/// Undefined/unknown type
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// 1:1 relationship
		/// </summary>
		OneToOne = 1,
		/// <summary>
		/// Many:1 relationship, can also be a 1:1 relationship
		/// </summary>
		ManyToOne = 2,
		/// <summary>
		/// Many:Many relationship
		/// </summary>
		ManyToMany = 3
	}

	/// <summary>
	/// Indicates which type of change was performed on a DBElementBase object. 
	/// </summary>
	public enum DBElementBaseChangeType
	{
		/// <summary>
		/// MarkedForDeletion flag change.
		/// </summary>
		MarkedForDeletion
	}
}
