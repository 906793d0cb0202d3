using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Base class of every database driver. A driver knows the types of its database (the type tables and the conversions between
	/// DB types, .NET types and provider types), creates ADO.NET objects through the provider factory of its database, builds the
	/// connection string from the connection elements set by the host, lists the names of the elements in the database and
	/// retrieves the relational model of a catalog through its catalog retriever.
	/// </summary>
	/// <remarks>A host creates a driver instance, fills <see cref="ConnectionElements"/> (directly or through the object returned by
	/// <see cref="CreateConnectionDataCollector"/>), browses the names with the GetAll*Names methods and calls <see cref="RetrieveCatalog"/>
	/// per catalog.</remarks>
	public abstract class DBDriverBase
	{
		#region Class Member Declarations
		private readonly int _amountOfDbTypes;
		private readonly string _driverType;
		private readonly string _driverVendor;
		private readonly string _driverVersion;
		private readonly string _driverCopyright;
		private readonly string _driverID;
		private readonly string _catalogNameConnectionStringKey;
		private readonly string[] _dbTypesAsString;
		private readonly string[] _dbTypesAsProviderType;
		private readonly Type[] _dbTypesAsNETType;
		private readonly List<NETToDBTypeConversion> _netToDBTypeConversions;
		private readonly Dictionary<int, int> _sortOrderPerDBType;
		private readonly List<RdbmsFunctionalityAspect> _rdbmsFunctionalityAspects;
		private readonly Dictionary<ConnectionElement, string> _connectionElements;
		private HashSet<int> _fixedLengthTypes, _variableLengthTypes, _currencyTypes, _decimalTypes;
		private DbProviderFactory _providerFactory;
		private string _serverVersion;
		private int _majorServerVersionNumber, _minorServerVersionNumber;
		private bool _serverVersionNumbersDetermined;
		#endregion


		/// <summary>
		/// CTor. Derived classes call <see cref="InitDataStructures"/> in their own constructor, after this constructor has run.
		/// </summary>
		/// <param name="amountOfDbTypes">The number of DB types of the driver's DB type enum. Sizes the DBTypesAs* arrays.</param>
		/// <param name="driverType">The driver type description, e.g. "PostgreSql DBDriver".</param>
		/// <param name="driverVendor">The vendor of the driver.</param>
		/// <param name="driverVersion">The version of the driver.</param>
		/// <param name="driverCopyright">The copyright text of the driver.</param>
		/// <param name="driverID">The unique id (a GUID string) of the driver.</param>
		/// <param name="catalogNameConnectionStringKey">The connection string key which holds the catalog (database) to connect to, used by
		/// <see cref="SetCatalogNameAsDefault"/>. Empty if the database has no catalogs to switch between.</param>
		protected DBDriverBase(int amountOfDbTypes, string driverType, string driverVendor, string driverVersion, string driverCopyright, string driverID,
							   string catalogNameConnectionStringKey)
		{
			_amountOfDbTypes = amountOfDbTypes < 0 ? 0 : amountOfDbTypes;
			_driverType = driverType ?? string.Empty;
			_driverVendor = driverVendor ?? string.Empty;
			_driverVersion = driverVersion ?? string.Empty;
			_driverCopyright = driverCopyright ?? string.Empty;
			_driverID = driverID ?? string.Empty;
			_catalogNameConnectionStringKey = catalogNameConnectionStringKey ?? string.Empty;
			_dbTypesAsString = new string[_amountOfDbTypes];
			_dbTypesAsProviderType = new string[_amountOfDbTypes];
			_dbTypesAsNETType = new Type[_amountOfDbTypes];
			_netToDBTypeConversions = new List<NETToDBTypeConversion>();
			_sortOrderPerDBType = new Dictionary<int, int>();
			_rdbmsFunctionalityAspects = new List<RdbmsFunctionalityAspect>();
			_connectionElements = new Dictionary<ConnectionElement, string>();
			_fixedLengthTypes = new HashSet<int>();
			_variableLengthTypes = new HashSet<int>();
			_currencyTypes = new HashSet<int>();
			_decimalTypes = new HashSet<int>();
		}


		#region Initialization
		/// <summary>
		/// Initializes the data structures of the driver: fills the functionality aspects, the type arrays, the .NET to DB type conversion
		/// rules and the sort order per DB type through the Fill* methods, and reads the fixed length, variable length, currency and decimal
		/// type lists. Calling it again rebuilds everything from scratch.
		/// </summary>
		protected void InitDataStructures()
		{
			_rdbmsFunctionalityAspects.Clear();
			_netToDBTypeConversions.Clear();
			_sortOrderPerDBType.Clear();
			Array.Clear(_dbTypesAsString, 0, _dbTypesAsString.Length);
			Array.Clear(_dbTypesAsProviderType, 0, _dbTypesAsProviderType.Length);
			Array.Clear(_dbTypesAsNETType, 0, _dbTypesAsNETType.Length);

			this.FillRdbmsFunctionalityAspects();
			this.FillDbTypeConvertArrays();
			this.FillNETToDBTypeConversionsList();
			this.FillDBTypeSortOrderList();

			_fixedLengthTypes = new HashSet<int>(this.GetFixedLengthTypes() ?? new List<int>());
			_variableLengthTypes = new HashSet<int>(this.GetVariableLengthTypes() ?? new List<int>());
			_currencyTypes = new HashSet<int>(this.GetCurrencyTypes() ?? new List<int>());
			_decimalTypes = new HashSet<int>(this.GetDecimalTypes() ?? new List<int>());
		}


		/// <summary>
		/// Fills the RdbmsFunctionalityAspects list with the aspects the database supports. Called by InitDataStructures.
		/// </summary>
		protected abstract void FillRdbmsFunctionalityAspects();

		/// <summary>
		/// Fills the DBTypesAsString, DBTypesAsProviderType and DBTypesAsNETType arrays, indexed by DB type. Called by InitDataStructures.
		/// </summary>
		protected abstract void FillDbTypeConvertArrays();

		/// <summary>
		/// Fills the NETToDBTypeConversions list with the rules to convert a .NET type to a DB type. Called by InitDataStructures.
		/// </summary>
		protected abstract void FillNETToDBTypeConversionsList();

		/// <summary>
		/// Fills the SortOrderPerDBType dictionary: per DB type a value, lower is more preferred, within a category of types. Called by
		/// InitDataStructures.
		/// </summary>
		protected abstract void FillDBTypeSortOrderList();


		/// <summary>
		/// Gets the DB types which are of fixed length. The base returns the types whose type name is 'char' or 'nchar'.
		/// </summary>
		protected virtual List<int> GetFixedLengthTypes()
		{
			return this.GetDBTypesWithName("char", "nchar");
		}


		/// <summary>
		/// Gets the DB types which are of variable length. The base returns the types whose type name is 'varchar' or 'nvarchar'.
		/// </summary>
		protected virtual List<int> GetVariableLengthTypes()
		{
			return this.GetDBTypesWithName("varchar", "nvarchar");
		}


		/// <summary>
		/// Gets the DB types which are currency types. The base returns the types whose type name is 'money', 'smallmoney' or 'currency'.
		/// </summary>
		protected virtual List<int> GetCurrencyTypes()
		{
			return this.GetDBTypesWithName("money", "smallmoney", "currency");
		}


		/// <summary>
		/// Gets the DB types which are decimal types (with precision and scale). The base returns the types whose type name is 'decimal'
		/// or 'numeric'.
		/// </summary>
		protected virtual List<int> GetDecimalTypes()
		{
			return this.GetDBTypesWithName("decimal", "numeric");
		}
		#endregion


		#region Type conversions
		/// <summary>
		/// Gets the DB type as the name of the member of the driver's DB type enum. Used in code generation.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public abstract string GetDbTypeAsEnumStringValue(int dbType);


		/// <summary>
		/// Returns true if the DB type specified is a numeric type (digit counts instead of a length).
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public abstract bool DBTypeIsNumeric(int dbType);


		/// <summary>
		/// Converts the DB type to the .NET type values of that type have.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		/// <param name="precision">The precision of the type definition.</param>
		/// <param name="scale">The scale of the type definition.</param>
		/// <returns>the .NET type, or null if the DB type isn't a known type of this driver</returns>
		public virtual Type ConvertDBTypeToNETType(int dbType, int precision, int scale)
		{
			return this.IsValidDBType(dbType) ? _dbTypesAsNETType[dbType] : null;
		}


		/// <summary>
		/// Converts the DB type to its name in the database.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		/// <returns>the type name, or an empty string if the DB type isn't a known type of this driver</returns>
		public string ConvertDBTypeToString(int dbType)
		{
			return this.IsValidDBType(dbType) ? (_dbTypesAsString[dbType] ?? string.Empty) : string.Empty;
		}


		/// <summary>
		/// Converts a type name as found in the database to the DB type. The base looks the name up (case insensitive) in DBTypesAsString.
		/// </summary>
		/// <param name="dbTypeName">Name of the type.</param>
		/// <returns>the DB type, or -1 if the name isn't known</returns>
		public virtual int ConvertStringToDBType(string dbTypeName)
		{
			if(string.IsNullOrEmpty(dbTypeName))
			{
				return -1;
			}
			for(int i = 0; i < _dbTypesAsString.Length; i++)
			{
				if(string.Equals(_dbTypesAsString[i], dbTypeName, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}


		/// <summary>
		/// Converts the DB type to the name of the type of the ADO.NET provider.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		/// <returns>the provider type name, or an empty string if the DB type isn't a known type of this driver</returns>
		public string ConvertDBTypeToDBNETProviderType(int dbType)
		{
			return this.IsValidDBType(dbType) ? (_dbTypesAsProviderType[dbType] ?? string.Empty) : string.Empty;
		}


		/// <summary>
		/// Returns true if a type definition of the DB type specified has a precision: numeric, decimal and currency types.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public bool DBTypeSupportsPrecision(int dbType)
		{
			return this.DBTypeIsNumeric(dbType) || _decimalTypes.Contains(dbType) || _currencyTypes.Contains(dbType);
		}


		/// <summary>
		/// Returns true if a type definition of the DB type specified has a scale: decimal and currency types.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public bool DBTypeSupportsScale(int dbType)
		{
			return _decimalTypes.Contains(dbType) || _currencyTypes.Contains(dbType);
		}


		/// <summary>
		/// Returns true if a value of the DB type specified has to be given on insert, i.e. the database doesn't produce it itself. The base
		/// returns true for every known DB type of this driver.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public virtual bool DBTypeRequiresInsertValue(int dbType)
		{
			return this.IsValidDBType(dbType);
		}


		/// <summary>
		/// Returns true if the DB type is of fixed length (e.g. char).
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public bool DBTypeIsFixedLength(int dbType)
		{
			return _fixedLengthTypes.Contains(dbType);
		}


		/// <summary>
		/// Returns true if the DB type is of variable length (e.g. varchar).
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public bool DBTypeIsVariableLength(int dbType)
		{
			return _variableLengthTypes.Contains(dbType);
		}


		/// <summary>
		/// Gets the DB type definitions compatible with the .NET type and the length, precision and scale specified, using the rules in
		/// NETToDBTypeConversions. A rule applies if its .NET type is the type specified and its filters (if any) accept the values
		/// specified. Overrides of a rule which are 0 or more replace the value specified; negative overrides keep it. The definitions are
		/// ordered by SortOrderPerDBType (lower first; types without a sort order last), then by the order of the rules.
		/// </summary>
		/// <param name="netType">The .NET type.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="length">The length.</param>
		/// <returns>the compatible type definitions, most preferred first. Empty if no rule applies</returns>
		public IEnumerable<DBTypeDefinition> GetCompatibleDBTypeDefinitionsForNetType(Type netType, int precision, int scale, int length)
		{
			if(netType == null)
			{
				return new List<DBTypeDefinition>();
			}
			var applicableRules = _netToDBTypeConversions
										.Select((rule, index) => new { rule, index })
										.Where(r => (r.rule.NETType == netType) && this.IsValidDBType(r.rule.DBType) &&
													((r.rule.LengthFilter == null) || r.rule.LengthFilter(length)) &&
													((r.rule.PrecisionFilter == null) || r.rule.PrecisionFilter(precision)) &&
													((r.rule.ScaleFilter == null) || r.rule.ScaleFilter(scale)))
										.OrderBy(r => _sortOrderPerDBType.ContainsKey(r.rule.DBType) ? _sortOrderPerDBType[r.rule.DBType] : int.MaxValue)
										.ThenBy(r => r.index);
			var toReturn = new List<DBTypeDefinition>();
			foreach(var r in applicableRules)
			{
				var definition = DBTypeDefinition.Create(r.rule.DBType, this,
														 r.rule.LengthOverride >= 0 ? r.rule.LengthOverride : length,
														 r.rule.PrecisionOverride >= 0 ? r.rule.PrecisionOverride : precision,
														 r.rule.ScaleOverride >= 0 ? r.rule.ScaleOverride : scale);
				if(definition != null)
				{
					toReturn.Add(definition);
				}
			}
			return toReturn;
		}
		#endregion


		#region Connection and ADO.NET factory helpers
		/// <summary>
		/// Constructs the connection string for the database from the connection elements specified.
		/// </summary>
		/// <param name="connectionElementsToUse">The connection elements to use.</param>
		/// <returns>the connection string, ready for the ADO.NET provider of the driver</returns>
		public abstract string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse);


		/// <summary>
		/// Resets the driver for a new connection: clears the connection elements and the server version information read earlier.
		/// </summary>
		public virtual void Reset()
		{
			_connectionElements.Clear();
			_serverVersion = null;
			_majorServerVersionNumber = 0;
			_minorServerVersionNumber = 0;
			_serverVersionNumbersDetermined = false;
		}


		/// <summary>
		/// Creates a new connection for the database, with the connection string built from ConnectionElements. The connection isn't
		/// opened.
		/// </summary>
		/// <exception cref="InvalidOperationException">if no ADO.NET provider factory could be obtained for this driver.</exception>
		public DbConnection CreateConnection()
		{
			var toReturn = this.GetProviderFactory().CreateConnection();
			toReturn.ConnectionString = this.ConstructConnectionString(_connectionElements);
			return toReturn;
		}


		/// <summary>
		/// Creates a new command on the connection specified with the SQL specified as command text.
		/// </summary>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <param name="commandText">The command text.</param>
		public DbCommand CreateCommand(DbConnection connectionToUse, string commandText)
		{
			var toReturn = this.GetProviderFactory().CreateCommand();
			toReturn.Connection = connectionToUse;
			toReturn.CommandText = commandText;
			return toReturn;
		}


		/// <summary>
		/// Creates a data adapter for the SQL specified, on a new connection of its own.
		/// </summary>
		/// <param name="selectQuery">The select query.</param>
		public DbDataAdapter CreateDataAdapter(string selectQuery)
		{
			return this.CreateDataAdapter(this.CreateConnection(), selectQuery);
		}


		/// <summary>
		/// Creates a data adapter for the SQL specified, on the connection specified.
		/// </summary>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <param name="selectQuery">The select query.</param>
		public DbDataAdapter CreateDataAdapter(DbConnection connectionToUse, string selectQuery)
		{
			return this.CreateDataAdapter(this.CreateCommand(connectionToUse, selectQuery));
		}


		/// <summary>
		/// Creates a data adapter with the command specified as select command.
		/// </summary>
		/// <param name="selectCommand">The select command.</param>
		public DbDataAdapter CreateDataAdapter(DbCommand selectCommand)
		{
			var toReturn = this.GetProviderFactory().CreateDataAdapter();
			toReturn.SelectCommand = selectCommand;
			return toReturn;
		}


		/// <summary>
		/// Creates a parameter with the name specified (as given, so with the prefix the provider needs, if any) and adds it to the
		/// command specified.
		/// </summary>
		/// <param name="parentCommand">The command to add the parameter to.</param>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <param name="type">The DbType of the parameter.</param>
		/// <param name="size">The size of the parameter.</param>
		/// <returns>the parameter, already added to the command</returns>
		public DbParameter CreateParameter(DbCommand parentCommand, string parameterName, DbType type, int size)
		{
			ArgumentVerifier.CantBeNull(parentCommand, "parentCommand");
			var toReturn = parentCommand.CreateParameter();
			toReturn.ParameterName = parameterName;
			toReturn.DbType = type;
			toReturn.Size = size;
			parentCommand.Parameters.Add(toReturn);
			return toReturn;
		}


		/// <summary>
		/// Creates a parameter with the name and value specified and adds it to the command specified. A null value is passed as DBNull.
		/// </summary>
		/// <param name="parentCommand">The command to add the parameter to.</param>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <param name="type">The DbType of the parameter.</param>
		/// <param name="size">The size of the parameter.</param>
		/// <param name="value">The value of the parameter.</param>
		/// <returns>the parameter, already added to the command</returns>
		public DbParameter CreateParameter(DbCommand parentCommand, string parameterName, DbType type, int size, object value)
		{
			var toReturn = this.CreateParameter(parentCommand, parameterName, type, size);
			toReturn.Value = value ?? DBNull.Value;
			return toReturn;
		}


		/// <summary>
		/// Creates a parameter for the stored procedure parameter specified and adds it to the command specified. Name, direction, size,
		/// precision and scale are taken from the stored procedure parameter, the DbType from its .NET type. No value is set.
		/// </summary>
		/// <param name="parentCommand">The command to add the parameter to.</param>
		/// <param name="parameter">The stored procedure parameter.</param>
		/// <returns>the parameter, already added to the command</returns>
		public virtual DbParameter CreateParameter(DbCommand parentCommand, DBStoredProcedureParameter parameter)
		{
			ArgumentVerifier.CantBeNull(parentCommand, "parentCommand");
			ArgumentVerifier.CantBeNull(parameter, "parameter");
			var toReturn = parentCommand.CreateParameter();
			toReturn.ParameterName = parameter.ParameterName;
			toReturn.Direction = parameter.Direction;
			var typeDefinition = parameter.TypeDefinition;
			if(typeDefinition != null)
			{
				var dbType = ConvertNETTypeToDbType(typeDefinition.DBTypeAsNETType);
				if(dbType.HasValue)
				{
					toReturn.DbType = dbType.Value;
				}
				if(typeDefinition.Length > 0)
				{
					toReturn.Size = typeDefinition.Length;
				}
				toReturn.Precision = (byte)Math.Max(0, Math.Min(byte.MaxValue, typeDefinition.Precision));
				toReturn.Scale = (byte)Math.Max(0, Math.Min(byte.MaxValue, typeDefinition.Scale));
			}
			parentCommand.Parameters.Add(toReturn);
			return toReturn;
		}


		/// <summary>
		/// Makes the connection specified connect to the catalog specified, by setting the catalog name under the connection string key
		/// passed to the constructor. Does nothing if the driver has no such key or the catalog name is empty. The connection must not be
		/// open.
		/// </summary>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <param name="catalogName">Name of the catalog.</param>
		protected void SetCatalogNameAsDefault(DbConnection connectionToUse, string catalogName)
		{
			ArgumentVerifier.CantBeNull(connectionToUse, "connectionToUse");
			if(string.IsNullOrEmpty(_catalogNameConnectionStringKey) || string.IsNullOrEmpty(catalogName))
			{
				return;
			}
			var builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionToUse.ConnectionString;
			builder[_catalogNameConnectionStringKey] = catalogName;
			connectionToUse.ConnectionString = builder.ConnectionString;
		}


		/// <summary>
		/// Appends the custom connection string fragments (the CustomFragments connection element, e.g. "Timeout=30;Pooling=false") to
		/// the connection string being built.
		/// </summary>
		/// <param name="connectionString">The connection string being built.</param>
		/// <param name="connectionElementsToUse">The connection elements to use.</param>
		protected void AppendCustomFragmentsToConnectionString(StringBuilder connectionString, Dictionary<ConnectionElement, string> connectionElementsToUse)
		{
			if((connectionString == null) || (connectionElementsToUse == null))
			{
				return;
			}
			string fragments;
			if(!connectionElementsToUse.TryGetValue(ConnectionElement.CustomFragments, out fragments) || string.IsNullOrWhiteSpace(fragments))
			{
				return;
			}
			fragments = fragments.Trim().TrimStart(';');
			if(fragments.Length <= 0)
			{
				return;
			}
			if((connectionString.Length > 0) && (connectionString[connectionString.Length - 1] != ';'))
			{
				connectionString.Append(';');
			}
			connectionString.Append(fragments);
		}


		/// <summary>
		/// Gets the invariant names of the ADO.NET provider factories of the database, in order of preference, as registered in the
		/// DbProviderFactories section of the .config file. The base returns an empty list.
		/// </summary>
		protected virtual List<string> GetDbProviderFactoryInvariantNames()
		{
			return new List<string>();
		}


		/// <summary>
		/// Obtains the ADO.NET provider factory to use: the first factory registered under one of the names returned by
		/// GetDbProviderFactoryInvariantNames.
		/// </summary>
		/// <returns>the factory, or null if none of the names is registered</returns>
		protected virtual DbProviderFactory ObtainDbProviderFactoryInstance()
		{
			foreach(var invariantName in this.GetDbProviderFactoryInvariantNames() ?? new List<string>())
			{
				try
				{
					var factory = DbProviderFactories.GetFactory(invariantName);
					if(factory != null)
					{
						return factory;
					}
				}
				catch(Exception)
				{
					// not registered (ArgumentException) or registered but not loadable (configuration errors): try the next one
				}
			}
			return null;
		}


		/// <summary>
		/// Executes the action specified, through the transient error recovery strategy of the driver if the connection element
		/// UseTransientErrorRecovery is set to true and the driver has a strategy; otherwise directly.
		/// </summary>
		/// <param name="toExecute">The action to execute.</param>
		public void ExecuteWithActiveRecoveryStrategy(Action toExecute)
		{
			ArgumentVerifier.CantBeNull(toExecute, "toExecute");
			this.ExecuteWithActiveRecoveryStrategy<object>(() => { toExecute(); return null; });
		}


		/// <summary>
		/// Executes the function specified, through the transient error recovery strategy of the driver if the connection element
		/// UseTransientErrorRecovery is set to true and the driver has a strategy; otherwise directly.
		/// </summary>
		/// <typeparam name="T">The type of the result.</typeparam>
		/// <param name="toExecute">The function to execute.</param>
		/// <returns>the result of the function</returns>
		public T ExecuteWithActiveRecoveryStrategy<T>(Func<T> toExecute)
		{
			ArgumentVerifier.CantBeNull(toExecute, "toExecute");
			var strategy = this.UseTransientErrorRecovery ? this.CreateRecoveryStrategy() : null;
			if(strategy == null)
			{
				return toExecute();
			}
			return strategy.Execute(toExecute);
		}


		/// <summary>
		/// Creates the recovery strategy to use for transient errors of the database. The base returns null: no recovery strategy.
		/// </summary>
		protected virtual RecoveryStrategyBase CreateRecoveryStrategy()
		{
			return null;
		}
		#endregion


		#region Server version
		/// <summary>
		/// Produces the major and minor version numbers from ServerVersion. The base takes the first number and the number after the dot
		/// following it, e.g. "15.18 (Debian 15.18-0+deb12u1)" gives 15 and 18. Both are 0 if ServerVersion holds no number.
		/// </summary>
		/// <param name="majorVersion">The major version.</param>
		/// <param name="minorVersion">The minor version.</param>
		protected virtual void ProduceMajorAndMinorServerVersionNumber(out int majorVersion, out int minorVersion)
		{
			majorVersion = 0;
			minorVersion = 0;
			var match = Regex.Match(this.ServerVersion ?? string.Empty, @"(\d+)(?:\.(\d+))?");
			if(!match.Success)
			{
				return;
			}
			int.TryParse(match.Groups[1].Value, out majorVersion);
			if(match.Groups[2].Success)
			{
				int.TryParse(match.Groups[2].Value, out minorVersion);
			}
		}


		/// <summary>
		/// Reads the server version from the database: opens a connection and reads its ServerVersion.
		/// </summary>
		private string ReadServerVersion()
		{
			var connection = this.CreateConnection();
			try
			{
				connection.Open();
				return connection.ServerVersion ?? string.Empty;
			}
			finally
			{
				connection.Close();
				connection.Dispose();
			}
		}


		/// <summary>
		/// Makes sure the major and minor server version numbers are determined.
		/// </summary>
		private void EnsureServerVersionNumbers()
		{
			if(_serverVersionNumbersDetermined)
			{
				return;
			}
			int major, minor;
			this.ProduceMajorAndMinorServerVersionNumber(out major, out minor);
			_majorServerVersionNumber = major;
			_minorServerVersionNumber = minor;
			_serverVersionNumbersDetermined = true;
		}
		#endregion


		#region SQL query text helpers
		/// <summary>
		/// Produces the full name of the element specified for use in a command: the schema and the name, each wrapped with WrapIdentifier,
		/// or the wrapped name only if the element has no schema.
		/// </summary>
		/// <param name="element">The element.</param>
		protected internal virtual string ProduceFullNameForCommandExecution(DBSchemaElement element)
		{
			ArgumentVerifier.CantBeNull(element, "element");
			if((element.ContainingSchema == null) || string.IsNullOrEmpty(element.ContainingSchema.SchemaOwner))
			{
				return this.WrapIdentifier(element.Name);
			}
			return this.WrapIdentifier(element.ContainingSchema.SchemaOwner) + "." + this.WrapIdentifier(element.Name);
		}


		/// <summary>
		/// Converts the element specified to the full name to use in a SQL query. The base uses ProduceFullNameForCommandExecution for
		/// schema elements and the wrapped name for other elements.
		/// </summary>
		/// <param name="sourceElement">The source element.</param>
		protected virtual string ConvertSchemaElementToFullNameForSqlQuery(IProjectElementMapTargetElement sourceElement)
		{
			ArgumentVerifier.CantBeNull(sourceElement, "sourceElement");
			var asSchemaElement = sourceElement as DBSchemaElement;
			if(asSchemaElement != null)
			{
				return this.ProduceFullNameForCommandExecution(asSchemaElement);
			}
			return this.WrapIdentifier(sourceElement.Name);
		}


		/// <summary>
		/// Wraps an identifier with the quote characters of the database. The base uses double quotes (standard SQL); an identifier which
		/// is already wrapped is returned as is.
		/// </summary>
		/// <param name="toWrap">The identifier to wrap.</param>
		protected virtual string WrapIdentifier(string toWrap)
		{
			if(toWrap == null)
			{
				return "\"\"";
			}
			if((toWrap.Length > 1) && toWrap.StartsWith("\"") && toWrap.EndsWith("\""))
			{
				return toWrap;
			}
			return "\"" + toWrap + "\"";
		}


		/// <summary>
		/// Creates the query which selects all rows of the source element, with the fields of the field provider, e.g.
		/// SELECT "A", "B" FROM "schema"."table". The query always starts with "SELECT ".
		/// </summary>
		/// <param name="sourceElement">The element to select from.</param>
		/// <param name="fieldProvider">The element which provides the fields to select.</param>
		protected string CreateSelectAllQuery(IProjectElementMapTargetElement sourceElement, IProjectElementMapTargetElement fieldProvider)
		{
			ArgumentVerifier.CantBeNull(sourceElement, "sourceElement");
			var provider = fieldProvider ?? sourceElement;
			var fieldNames = (provider.Fields == null) ? new List<string>() :
								provider.Fields.OfType<IProjectElementFieldMapTargetElement>().Select(f => this.WrapIdentifier(f.FieldName)).ToList();
			var fieldList = fieldNames.Count > 0 ? string.Join(", ", fieldNames) : "*";
			return string.Format("SELECT {0} FROM {1}", fieldList, this.ConvertSchemaElementToFullNameForSqlQuery(sourceElement));
		}


		/// <summary>
		/// Creates the query which selects at most the first 100 rows of the source element. The base appends the standard SQL clause
		/// FETCH FIRST 100 ROWS ONLY to the select all query.
		/// </summary>
		/// <param name="sourceElement">The element to select from.</param>
		/// <param name="fieldProvider">The element which provides the fields to select.</param>
		protected virtual string CreateSelectTop100Query(IProjectElementMapTargetElement sourceElement, IProjectElementMapTargetElement fieldProvider)
		{
			return this.CreateSelectAllQuery(sourceElement, fieldProvider) + " FETCH FIRST 100 ROWS ONLY";
		}


		/// <summary>
		/// Gets the text of the query which selects the first 100 rows of the source element, suffixed for single command execution.
		/// </summary>
		/// <param name="sourceElement">The element to select from.</param>
		/// <param name="fieldProvider">The element which provides the fields to select.</param>
		public string GetSelectTop100QueryText(IProjectElementMapTargetElement sourceElement, IProjectElementMapTargetElement fieldProvider)
		{
			return this.SuffixSqlQueryForSingleCmdExecution(this.CreateSelectTop100Query(sourceElement, fieldProvider));
		}


		/// <summary>
		/// Gets the separator between SQL queries executed in one go. The base returns ';' followed by a newline.
		/// </summary>
		protected virtual string GetSqlQuerySeparator()
		{
			return ";" + Environment.NewLine;
		}


		/// <summary>
		/// Suffixes the query specified for execution as a single command. The base returns the query as is.
		/// </summary>
		/// <param name="toSuffix">The query to suffix.</param>
		protected virtual string SuffixSqlQueryForSingleCmdExecution(string toSuffix)
		{
			return toSuffix;
		}


		/// <summary>
		/// Splits the SQL specified into separate queries. The base splits on the trimmed query separator (GetSqlQuerySeparator) and
		/// drops empty queries.
		/// </summary>
		/// <param name="sqlToExecute">The SQL to split.</param>
		/// <returns>the separate queries; empty if the input is empty</returns>
		protected virtual List<string> SplitSqlString(string sqlToExecute)
		{
			if(string.IsNullOrWhiteSpace(sqlToExecute))
			{
				return new List<string>();
			}
			var separator = (this.GetSqlQuerySeparator() ?? string.Empty).Trim();
			if(separator.Length <= 0)
			{
				return new List<string>() { sqlToExecute.Trim() };
			}
			return sqlToExecute.Split(new[] { separator }, StringSplitOptions.None)
							   .Select(s => s.Trim())
							   .Where(s => s.Length > 0)
							   .ToList();
		}


		/// <summary>
		/// Splits the SQL specified into separate queries at every line which holds only the delimiter specified (case insensitive, e.g.
		/// "go"). Empty queries are dropped.
		/// </summary>
		/// <param name="sqlToExecute">The SQL to split.</param>
		/// <param name="lineDelimiter">The delimiter which is on a line of its own between queries.</param>
		/// <returns>the separate queries; empty if the input is empty</returns>
		protected List<string> SplitSqlStringWithLineDelimiter(string sqlToExecute, string lineDelimiter)
		{
			var toReturn = new List<string>();
			if(string.IsNullOrWhiteSpace(sqlToExecute))
			{
				return toReturn;
			}
			var delimiter = (lineDelimiter ?? string.Empty).Trim();
			var current = new StringBuilder();
			using(var reader = new StringReader(sqlToExecute))
			{
				string line;
				while((line = reader.ReadLine()) != null)
				{
					if((delimiter.Length > 0) && string.Equals(line.Trim(), delimiter, StringComparison.OrdinalIgnoreCase))
					{
						AddQueryIfNotEmpty(toReturn, current);
						continue;
					}
					current.AppendLine(line);
				}
			}
			AddQueryIfNotEmpty(toReturn, current);
			return toReturn;
		}
		#endregion


		#region Meta-data retrieval
		/// <summary>
		/// Creates the catalog retriever of this driver.
		/// </summary>
		public abstract DBCatalogRetriever CreateCatalogRetriever();


		/// <summary>
		/// Creates the connection data object of this driver, which fills ConnectionElements from the values a user enters.
		/// </summary>
		public abstract ConnectionDataBase CreateConnectionDataCollector();


		/// <summary>
		/// Gets one line of text describing what the driver connects to.
		/// </summary>
		public abstract string GetTargetDescription();


		/// <summary>
		/// Gets the system sequences (e.g. @@IDENTITY) of the database.
		/// </summary>
		public abstract List<DBSequence> GetAllSystemSequences();


		/// <summary>
		/// Gets the names of all catalogs in the database. The base returns one catalog: the CatalogName connection element, else the
		/// DatabaseName connection element, else the database of an opened connection (for a file, its name without folder and extension).
		/// </summary>
		public virtual List<string> GetAllCatalogNames()
		{
			var catalogName = _connectionElements.GetValueOrEmpty(ConnectionElement.CatalogName);
			if(catalogName.Length <= 0)
			{
				catalogName = _connectionElements.GetValueOrEmpty(ConnectionElement.DatabaseName);
			}
			if(catalogName.Length <= 0)
			{
				var connection = this.CreateConnection();
				try
				{
					connection.Open();
					catalogName = connection.Database ?? string.Empty;
				}
				finally
				{
					connection.Close();
					connection.Dispose();
				}
				if((catalogName.IndexOfAny(new[] { '/', '\\' }) >= 0) || Path.HasExtension(catalogName))
				{
					catalogName = Path.GetFileNameWithoutExtension(catalogName);
				}
			}
			return new List<string>() { catalogName };
		}


		/// <summary>
		/// Gets the names of all schemas in the catalog specified. The base returns one schema: GetDefaultSchemaName().
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		public virtual List<string> GetAllSchemaNames(string catalogName)
		{
			return new List<string>() { this.GetDefaultSchemaName() };
		}


		/// <summary>
		/// Gets the name of the default schema of the database. The base returns "Default", for databases without schemas.
		/// </summary>
		public virtual string GetDefaultSchemaName()
		{
			return "Default";
		}


		/// <summary>
		/// Gets the names of all tables in the schema specified. The base returns an empty list.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public virtual List<DBElementName> GetAllTableNames(string catalogName, string schemaName)
		{
			return new List<DBElementName>();
		}


		/// <summary>
		/// Gets the names of all views in the schema specified. The base returns an empty list.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public virtual List<DBElementName> GetAllViewNames(string catalogName, string schemaName)
		{
			return new List<DBElementName>();
		}


		/// <summary>
		/// Gets the names of all stored procedures in the schema specified. The base returns an empty list (no stored procedures).
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public virtual List<DBElementName> GetAllStoredProcedureNames(string catalogName, string schemaName)
		{
			return new List<DBElementName>();
		}


		/// <summary>
		/// Gets the names of all table valued functions in the schema specified. The base returns an empty list (no table valued functions).
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public virtual List<DBElementName> GetAllTableValuedFunctionNames(string catalogName, string schemaName)
		{
			return new List<DBElementName>();
		}


		/// <summary>
		/// Retrieves the relational model of the catalog specified: creates the catalog retriever of this driver and retrieves, per schema
		/// container specified, the elements named in it, then the catalog-wide data (foreign keys, unique constraints, ...).
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="elementsToRetrieve">Per schema the names of the elements to retrieve.</param>
		/// <param name="callBacks">The progress call backs (keys TaskProgressInit, TaskProgressTaskStart, TaskProgressTaskCompleted and the
		/// SubTask equivalents, values Action&lt;int&gt;, Action&lt;string&gt; and Action). Missing keys (or null) get call backs which do
		/// nothing.</param>
		/// <returns>the catalog retrieved, with its change trackers reset and its elements verified</returns>
		/// <exception cref="NotSupportedException">if the driver has no catalog retriever.</exception>
		public DBCatalog RetrieveCatalog(string catalogName, List<DBSchemaElementNameContainer> elementsToRetrieve, Dictionary<ProgressCallBack, object> callBacks)
		{
			ArgumentVerifier.CantBeNull(catalogName, "catalogName");
			ArgumentVerifier.CantBeNull(elementsToRetrieve, "elementsToRetrieve");
			var retriever = this.CreateCatalogRetriever();
			if(retriever == null)
			{
				throw new NotSupportedException(string.Format("The driver '{0}' doesn't support catalog retrieval.", _driverType));
			}
			var callBacksToUse = new Dictionary<ProgressCallBack, object>();
			if(callBacks != null)
			{
				foreach(var pair in callBacks)
				{
					callBacksToUse[pair.Key] = pair.Value;
				}
			}
			AddCallBackIfMissing(callBacksToUse, ProgressCallBack.TaskProgressInit, new Action<int>(i => { }));
			AddCallBackIfMissing(callBacksToUse, ProgressCallBack.TaskProgressTaskStart, new Action<string>(s => { }));
			AddCallBackIfMissing(callBacksToUse, ProgressCallBack.TaskProgressTaskCompleted, new Action(() => { }));
			AddCallBackIfMissing(callBacksToUse, ProgressCallBack.SubTaskProgressInit, new Action<int>(i => { }));
			AddCallBackIfMissing(callBacksToUse, ProgressCallBack.SubTaskProgressTaskStart, new Action<string>(s => { }));
			AddCallBackIfMissing(callBacksToUse, ProgressCallBack.SubTaskProgressTaskCompleted, new Action(() => { }));
			retriever.SetCallBacks(callBacksToUse);
			return retriever.RetrieveCatalog(catalogName, elementsToRetrieve);
		}
		#endregion


		#region Private helpers
		/// <summary>
		/// Gets the provider factory, obtaining it once.
		/// </summary>
		private DbProviderFactory GetProviderFactory()
		{
			if(_providerFactory == null)
			{
				_providerFactory = this.ObtainDbProviderFactoryInstance();
				if(_providerFactory == null)
				{
					throw new InvalidOperationException(string.Format("No ADO.NET provider factory is available for the driver '{0}'. Looked for: '{1}'. Register the provider in the DbProviderFactories section of the .config file.",
																	  _driverType, string.Join("', '", this.GetDbProviderFactoryInvariantNames() ?? new List<string>())));
				}
			}
			return _providerFactory;
		}


		/// <summary>
		/// Returns true if the DB type is an index into the type arrays.
		/// </summary>
		private bool IsValidDBType(int dbType)
		{
			return (dbType >= 0) && (dbType < _amountOfDbTypes);
		}


		/// <summary>
		/// Gets the DB types whose name in DBTypesAsString is one of the names specified (case insensitive).
		/// </summary>
		private List<int> GetDBTypesWithName(params string[] names)
		{
			var toReturn = new List<int>();
			for(int i = 0; i < _dbTypesAsString.Length; i++)
			{
				if((_dbTypesAsString[i] != null) && names.Any(n => string.Equals(n, _dbTypesAsString[i], StringComparison.OrdinalIgnoreCase)))
				{
					toReturn.Add(i);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Adds the query built so far to the list if it isn't empty, and clears the builder.
		/// </summary>
		private static void AddQueryIfNotEmpty(List<string> queries, StringBuilder current)
		{
			var query = current.ToString().Trim();
			if(query.Length > 0)
			{
				queries.Add(query);
			}
			current.Clear();
		}


		/// <summary>
		/// Adds the call back specified under the key specified, if the key isn't present or holds null.
		/// </summary>
		private static void AddCallBackIfMissing(Dictionary<ProgressCallBack, object> callBacks, ProgressCallBack key, object callBack)
		{
			object present;
			if(!callBacks.TryGetValue(key, out present) || (present == null))
			{
				callBacks[key] = callBack;
			}
		}


		/// <summary>
		/// Converts a .NET type to the ADO.NET DbType values of that type are passed with.
		/// </summary>
		/// <returns>the DbType, or null if there's no fitting DbType</returns>
		internal static DbType? ConvertNETTypeToDbType(Type netType)
		{
			if(netType == null)
			{
				return null;
			}
			var typeToCheck = Nullable.GetUnderlyingType(netType) ?? netType;
			if(typeToCheck.IsEnum)
			{
				typeToCheck = Enum.GetUnderlyingType(typeToCheck);
			}
			switch(Type.GetTypeCode(typeToCheck))
			{
				case TypeCode.Boolean:
					return DbType.Boolean;
				case TypeCode.Byte:
					return DbType.Byte;
				case TypeCode.SByte:
					return DbType.SByte;
				case TypeCode.Int16:
					return DbType.Int16;
				case TypeCode.UInt16:
					return DbType.UInt16;
				case TypeCode.Int32:
					return DbType.Int32;
				case TypeCode.UInt32:
					return DbType.UInt32;
				case TypeCode.Int64:
					return DbType.Int64;
				case TypeCode.UInt64:
					return DbType.UInt64;
				case TypeCode.Single:
					return DbType.Single;
				case TypeCode.Double:
					return DbType.Double;
				case TypeCode.Decimal:
					return DbType.Decimal;
				case TypeCode.DateTime:
					return DbType.DateTime;
				case TypeCode.String:
				case TypeCode.Char:
					return DbType.String;
			}
			if(typeToCheck == typeof(Guid))
			{
				return DbType.Guid;
			}
			if(typeToCheck == typeof(byte[]))
			{
				return DbType.Binary;
			}
			if(typeToCheck == typeof(DateTimeOffset))
			{
				return DbType.DateTimeOffset;
			}
			if(typeToCheck == typeof(TimeSpan))
			{
				return DbType.Time;
			}
			return null;
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the DB type names, indexed by DB type.
		/// </summary>
		public string[] DBTypesAsString
		{
			get { return _dbTypesAsString; }
		}


		/// <summary>
		/// Gets the type names of the ADO.NET provider, indexed by DB type.
		/// </summary>
		public string[] DBTypesAsProviderType
		{
			get { return _dbTypesAsProviderType; }
		}


		/// <summary>
		/// Gets the .NET types, indexed by DB type.
		/// </summary>
		public Type[] DBTypesAsNETType
		{
			get { return _dbTypesAsNETType; }
		}


		/// <summary>
		/// Gets the rules to convert .NET types to DB types.
		/// </summary>
		public List<NETToDBTypeConversion> NETToDBTypeConversions
		{
			get { return _netToDBTypeConversions; }
		}


		/// <summary>
		/// Gets the sort order per DB type: lower values are preferred over higher values within a category of types.
		/// </summary>
		public Dictionary<int, int> SortOrderPerDBType
		{
			get { return _sortOrderPerDBType; }
		}


		/// <summary>
		/// Gets the functionality aspects the database supports.
		/// </summary>
		public List<RdbmsFunctionalityAspect> RdbmsFunctionalityAspects
		{
			get { return _rdbmsFunctionalityAspects; }
		}


		/// <summary>
		/// Gets the connection elements the connection string is built from.
		/// </summary>
		public Dictionary<ConnectionElement, string> ConnectionElements
		{
			get { return _connectionElements; }
		}


		/// <summary>
		/// Gets the number of DB types of this driver.
		/// </summary>
		public int AmountOfDBTypes
		{
			get { return _amountOfDbTypes; }
		}


		/// <summary>
		/// Gets the driver type description.
		/// </summary>
		public string DBDriverType
		{
			get { return _driverType; }
		}


		/// <summary>
		/// Gets the vendor of the driver.
		/// </summary>
		public string DBDriverVendor
		{
			get { return _driverVendor; }
		}


		/// <summary>
		/// Gets the version of the driver.
		/// </summary>
		public string DBDriverVersion
		{
			get { return _driverVersion; }
		}


		/// <summary>
		/// Gets the copyright text of the driver.
		/// </summary>
		public string DBDriverCopyright
		{
			get { return _driverCopyright; }
		}


		/// <summary>
		/// Gets the full name of the driver (its type name), e.g. for the code generator's per-driver output.
		/// </summary>
		public string FullName
		{
			get { return this.DBDriverType; }
		}


		/// <summary>
		/// Gets the unique id of the driver.
		/// </summary>
		public string DBDriverID
		{
			get { return _driverID; }
		}


		/// <summary>
		/// Gets the version string of the database server. Read from the database (by opening a connection) on first use after
		/// construction or Reset.
		/// </summary>
		public string ServerVersion
		{
			get
			{
				if(_serverVersion == null)
				{
					_serverVersion = this.ReadServerVersion();
				}
				return _serverVersion;
			}
		}


		/// <summary>
		/// Gets the major version number of the database server, produced from ServerVersion.
		/// </summary>
		public int MajorServerVersionNumber
		{
			get
			{
				this.EnsureServerVersionNumbers();
				return _majorServerVersionNumber;
			}
		}


		/// <summary>
		/// Gets the minor version number of the database server, produced from ServerVersion.
		/// </summary>
		public int MinorServerVersionNumber
		{
			get
			{
				this.EnsureServerVersionNumbers();
				return _minorServerVersionNumber;
			}
		}


		/// <summary>
		/// Gets whether the connection element UseTransientErrorRecovery is set to true.
		/// </summary>
		public bool UseTransientErrorRecovery
		{
			get
			{
				bool toReturn;
				return bool.TryParse(_connectionElements.GetValueOrEmpty(ConnectionElement.UseTransientErrorRecovery), out toReturn) && toReturn;
			}
		}
		#endregion
	}


	/// <summary>
	/// Helper for reading connection elements.
	/// </summary>
	internal static class ConnectionElementDictionaryExtensions
	{
		/// <summary>
		/// Gets the value under the key specified, or an empty string if the key isn't present or its value is null.
		/// </summary>
		internal static string GetValueOrEmpty(this Dictionary<ConnectionElement, string> elements, ConnectionElement key)
		{
			string toReturn;
			if((elements == null) || !elements.TryGetValue(key, out toReturn) || (toReturn == null))
			{
				return string.Empty;
			}
			return toReturn;
		}
	}
}
