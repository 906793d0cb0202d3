using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Data.SqlTypes;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.DQE.SqlServer
{
	/// <summary>
	/// Class which creates SqlServer specific objects for the currently selected DbProviderFactory
	/// </summary>
	[Serializable()]
	public class SqlServerSpecificCreator : DbSpecificCreatorBase
	{
		#region Class variables and properties
		/// <summary>
		/// The invariant provider name to retrieve the System.Data.SqlClient.SqlClientfactory instance for use with Sql Server 2000 or later
		/// </summary>
		public const string ServerInvariantProviderName = "System.Data.SqlClient";
		/// <summary>
		/// The invariant provider name to retrieve the System.Data.SqlServerCe.SqlCeProviderFactory instance v 3.5 for use with SqlServerCE 3.5 (Sql CE SP1/SP2)
		/// </summary>
		public const string Ce35InvariantProviderName = "System.Data.SqlServerCe.3.5";
		/// <summary>
		/// The invariant provider name to retrieve the System.Data.SqlServerCe.SqlCeProviderFactory instance v 4.0 for use with SqlServerCE 4.0 
		/// </summary>
		public const string Ce40InvariantProviderName = "System.Data.SqlServerCe.4.0";
		/// <summary>
		/// The default data provider factory info instance to use. This is updated when a DQE is created which uses a different DbProvider
		/// </summary>
		static private DbProviderFactoryInfo _defaultDbProviderFactoryInfo = new DbProviderFactoryInfo();
		/// <summary>
		/// The provider factory info cache. Keyed on the compatibility level type
		/// </summary>
		private static ConcurrentDictionary<SqlServerCompatibilityLevel, DbProviderFactoryInfo> _providerFactoryInfoCache = new ConcurrentDictionary<SqlServerCompatibilityLevel, DbProviderFactoryInfo>();

		/// <summary>
		/// The cache of concatenated object names used by CreateObjectName
		/// </summary>
		private static readonly StringFragmentsCache _stringFragmentsCache = new StringFragmentsCache();

		/// <summary>
		/// Own instance of DynamicQueryEngine for resolving catalog and schema name overwrites
		/// </summary>
		private static DynamicQueryEngineBase _cachedDQE = new DynamicQueryEngine();

		/// <summary>
		/// Defaults to false, so no NOLOCK hint is emitted unless it is switched on per instance.
		/// </summary>
		private bool _useNoLockHintsForObjectNames;
		private DbProviderFactoryInfo _dbProviderFactoryInfo;
		private SqlServerCompatibilityLevel _activeCompatibilityLevel;

		/// <summary>
		/// Static ctor. Initializes static info based on the registered db provider factories. 
		/// </summary>
		static SqlServerSpecificCreator()
		{
			// Runs once, before first use of the type. Levels whose provider isn't registered get
			// no cache entry, so ObtainDbProviderFactoryInfo throws for them later.
			var allFactoryClasses = System.Data.Common.DbProviderFactories.GetFactoryClasses();

			// add all known factories to the cache
			foreach(SqlServerCompatibilityLevel platformType in Enum.GetValues(typeof(SqlServerCompatibilityLevel)))
			{
				// The three server levels share one invariant name, yet each level gets its own
				// cache entry.
				var providerInvariantName=DetermineProviderInvariantName(platformType);
				if(allFactoryClasses.Rows.Find(providerInvariantName) != null)
				{
					// it's available if we can resolve its name
					AddProviderInfoToCache(providerInvariantName, platformType);
				}
			}
		}


		/// <summary>
		/// Registers the db provider factories to use by Sql Server DQE: the invariant names will be added to the cache of known DbProviderFactory
		/// instances by invariant name, so they can easily be retrieved when instantiating the providers first time. 
		/// </summary>
		/// <param name="factories">The factories.</param>
		internal static void RegisterDbProviderFactoryInvariantNames(Dictionary<string, DbProviderFactory> factories)
		{
			// A null dictionary leaves the entries added by the static constructor untouched.
			if(factories==null)
			{
				return;
			}
			// add all known factories to the cache
			foreach(SqlServerCompatibilityLevel platformType in Enum.GetValues(typeof(SqlServerCompatibilityLevel)))
			{
				var providerInvariantName=DetermineProviderInvariantName(platformType);
				// Only levels whose invariant name has a factory in the dictionary are re-added.
				// Entries for other levels stay as they were.
				if(factories.GetValue(providerInvariantName) != null)
				{
					// it's available if we can resolve its name
					AddProviderInfoToCache(providerInvariantName, platformType);
				}
			}
		}
		#endregion


		#region Class Methods
		/// <summary>
		/// CTor
		/// </summary>
		public SqlServerSpecificCreator()
		{
			// The reference is copied at construction. A later
			// SetDefaultDbProviderFactoryParameterData call affects only instances created after
			// it.
			_dbProviderFactoryInfo = _defaultDbProviderFactoryInfo;
		}


		/// <summary>
		/// Creates a new dbparameter instance using the values passed in and based on the generic type parameterType.
		/// </summary>
		/// <param name="parameterType">System generic type used for the parameter.</param>
		/// <param name="size">Size of the parameter. On string type parameters, for APSs it indicates the max. length of the string.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="isNullable">If this parameter is a table parameter (exists in a parameter collection associated with a direct table action)
		/// this flag will indicate if the parameter is nullable or not. Some databases don't support the setting of a non-nullable parameter</param>
		/// <param name="precision">The precision of the numeral</param>
		/// <param name="scale">The scale of the numeral</param>
		/// <param name="value">The value of the parameter.</param>
		/// <returns>DbParameter instance</returns>
		public override DbParameter CreateParameter(string parameterType, int size, System.Data.ParameterDirection direction, bool isNullable, byte precision, byte scale, object value)
		{
			string adjustedParameterType = parameterType;
			object adjustedValue = value;
			int adjustedSize = size;

			// Sizes of 0 or larger than 8192/4096 are passed as -1 (max).
			switch(parameterType)
			{
				case "Udt":
					// Special case to handle UdtParameters in addition to Basic parameters.
					adjustedParameterType = "NVarChar";
					// A null Udt value is sent as an empty string, not as DBNull.
					adjustedValue = value == null ? string.Empty : value.ToString();
					break;
				case "NVarChar":
					// NVarChar uses a 4096 limit, the other types 8192. For example, size 5000
					// becomes -1 for NVarChar but stays 5000 for VarChar.
					if((size == 0) || (size > 4096))
					{
						adjustedSize = -1;
					}
					break;
				case "VarChar":
				case "VarBinary":
				case "Xml":
					// Size 0 also means max here, so an unknown length never truncates.
					if((size == 0) || (size > 8192))
					{
						adjustedSize = -1;
					}
					break;
				default:
					break;
			}

			return base.CreateParameter(adjustedParameterType, adjustedSize, direction, isNullable, precision, scale, adjustedValue);
		}


		/// <summary>
		/// Determines the db type name for the value passed in.
		/// </summary>
		/// <param name="value">The value for which to determine the matching dbtype name.</param>
		/// <param name="realValueToUse">this out parameter will contain the real value to use for the parameter, as a value has to be passed and it can't be of type object</param>
		/// <returns>The same output as used by GetNameForType(Type) except for string and byte arrays. value parameter is used to determine more granular
		/// db type</returns>
		public override string DetermineDbTypeNameForValue(object value, out object realValueToUse)
		{
			realValueToUse = value;
			// A null value yields VarChar, with realValueToUse left null.
			string dataType = "VarChar";
			if(value!=null)
			{
				var valueType = value.GetType();
				// A boxed nullable carries its underlying type, so an int? value maps to Int just
				// like int.
				switch(valueType.UnderlyingSystemType.FullName)
				{
					case "System.String":
						// Strings under 8000 characters give NVarChar, and 8000 or more give NText.
						// For example, 5000 characters give NVarChar.
						dataType = ((string)value).Length < 8000 ? "NVarChar" : "NText";
						break;
					case "System.Byte":
						dataType = "TinyInt";
						break;
					case "System.Int32":
						dataType = "Int";
						break;
					case "System.Int16":
						dataType = "SmallInt";
						break;
					case "System.Int64":
						dataType = "BigInt";
						break;
					case "System.DateTime":
						dataType = "DateTime";
						break;
					case "System.Decimal":
						dataType = "Decimal";
						break;
					case "System.Double":
						dataType = "Float";
						break;
					case "System.Single":
						dataType = "Real";
						break;
					case "System.Boolean":
						dataType = "Bit";
						break;
					case "System.Byte[]":
						// determine if this is a Blob type.
						dataType = ((byte[])value).Length < 8000 ? "VarBinary" : "Image";
						break;
					case "System.DateTimeOffset":
						dataType = "DateTimeOffset";
						break;
					case "System.Guid":
						dataType = "UniqueIdentifier";
						break;
					default:
						dataType = "NVarChar";
						// Unlisted types are sent as their ToString() text. DBNull is kept as is
						// so it still reaches the database as NULL.
						realValueToUse = value == DBNull.Value ? value : value.ToString();
						break;
				}
			}
			return dataType;
		}


		/// <summary>
		/// Creates a new parameter of the right type to use for the 'PATTERN' part of the LIKE operator for the target field (targetFieldDbType)
		/// </summary>
		/// <param name="pattern">The pattern.</param>
		/// <param name="targetFieldDbType">Type of the target field db.</param>
		/// <returns>DbParameter instance with the preset type gathered from inspecting the targetFieldDbType, or a NVarChar type if the 
		/// result is ambiguous.</returns>
		public override DbParameter CreateLikeParameter(string pattern, string targetFieldDbType)
		{
			// Text LOB types map to their variable-length counterparts, and anything non-textual
			// falls back to NVarChar.
			string targetFieldDataType = targetFieldDbType;
			switch(targetFieldDataType)
			{
				case "NText":
					targetFieldDataType = "NVarChar";
					break;
				case "Text":
					targetFieldDataType = "VarChar";
					break;
				case "Char":
				case "NChar":
				case "NVarChar":
				case "VarChar":
					// acceptable
					break;
				default:
					targetFieldDataType = "NVarChar";
					break;
			}
			// This is a virtual call, so the size rules apply (an empty pattern gets size 0, which
			// becomes -1) and a subclass's type conversion applies too.
			return CreateParameter(targetFieldDataType, pattern.Length, System.Data.ParameterDirection.Input, false, 0, 0, pattern);
		}


		/// <summary>
		/// Creates a valid alias from the rawAlias passed in. 
		/// </summary>
		/// <param name="rawAlias">The raw alias.</param>
		/// <returns>
		/// Valid alias for SQL Server, e.g.: [abc]
		/// </returns>
		public override string CreateValidAlias(string rawAlias)
		{
			// Null and empty are returned unchanged rather than quoted as "[]".
			if(string.IsNullOrEmpty(rawAlias))
			{
				return rawAlias;
			}
			// Only the first character is checked to detect an already bracketed name.
			if(rawAlias[0]== '[')
			{
				return rawAlias;
			}
			return "[" + rawAlias + "]";
		}


		/// <summary>
		/// Appends a valid identifier to the fragments passed in, with the raw identifier specified. 
		/// </summary>
		/// <param name="toAppendTo">To append to.</param>
		/// <param name="rawIdentifier">The raw identifier.</param>
		/// <remarks>If the identifier already has been surrounded by brackts, it is appended as is. the rawIdentifier value should
		/// be in its raw format though, e.g. no quoting</remarks>
		public override void AppendValidIdentifier(QueryFragments toAppendTo, string rawIdentifier)
		{
			// Null or empty parts add nothing, which is how CreateObjectName drops an absent
			// catalog or schema.
			if(string.IsNullOrEmpty(rawIdentifier))
			{
				return;
			}
			if(rawIdentifier[0]=='[')
			{
				toAppendTo.AddFragment(rawIdentifier);
				return;
			}
			// Added as one unit so the caller's separator is never placed between a bracket and
			// the name.
			toAppendTo.AddStringFragmentsAsSingleUnit("[", rawIdentifier, "]"); 
		}


		/// <summary>
		/// Creates the object name to use in the query.
		/// </summary>
		/// <param name="catalogName">Name of the catalog in which the Element is residing, or null if no catalog name is required</param>
		/// <param name="schemaName">Name of the schema name in which the element is residing, or null if no schema name is required</param>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>
		/// Valid object name in sql server format
		/// </returns>
		public override string CreateObjectName(string catalogName, string schemaName, string elementName)
		{
			string catalogNameToUse = catalogName;
			if(!string.IsNullOrEmpty(catalogNameToUse))
			{
				// The per-call overwrite is applied first, and its result is then passed through
				// the global catalog overwrites.
				catalogNameToUse = _cachedDQE.GetNewCatalogName(GetNewPerCallCatalogName(catalogNameToUse, false));
			}
			
			string schemaNameToUse = schemaName;
			if(!string.IsNullOrEmpty(schemaNameToUse))
			{
				schemaNameToUse = _cachedDQE.GetNewSchemaName(GetNewPerCallSchemaName(schemaName, false));
			}

			// Look up an existing fragment of the fully qualified name.
			LightweightStringFragmentCacheKey cacheKey = new LightweightStringFragmentCacheKey(catalogNameToUse, schemaNameToUse, elementName);
			string objectName = _stringFragmentsCache.GetConcatenatedResult(cacheKey);
			if(objectName == null)
			{
				// Joined with '.', for example catalog Sales, schema dbo and element Orders give
				// [Sales].[dbo].[Orders].
				var toFill = new QueryFragments(".", 16);
				AppendValidIdentifier(toFill, catalogNameToUse);
				AppendValidIdentifier(toFill, schemaNameToUse);
				AppendValidIdentifier(toFill, elementName);
				objectName = toFill.ToString();
				_stringFragmentsCache.Add(cacheKey, objectName);
			}
			return objectName;
		}


		/// <summary>
		/// Creates the temporal table predicate to append in the DML statement in the FromClause fragments, e.g. PointInTime. The query parameters can be used
		/// to add arguments to the predicate which have to be passed in an array onwards. Example created predicate: x IN PointInTime(startdate, enddate). If the
		/// state of the query parameters requires no timewindow/pointintime predicate (e.g. no QueryParameters instance specified with LimitationType set to PointInTime), the method should return an empty string.
		/// </summary>
		/// <param name="predicateType">Type of the predicate to create.</param>
		/// <param name="directive">The directive given by the caller. Should already contain argument placeholders where required.</param>
		/// <param name="arguments">List of arguments which are passed by the caller. Callee can use this to convert to query parameters or for other purposes</param>
		/// <param name="parameters">The parameters created and to include in the query. They will end up in the DbCommand's parameter collection.</param>
		/// <returns>
		/// 	<see cref="String.Empty"/> if no predicate has to be inserted, otherwise a valid query construct
		/// </returns>
		/// <remarks>As this method can decide whether or not to created predicate specific query parameters, the out parameter parameters are added to the query object's parameter collection.
		/// These can't be created with the callee as the method doesn't have access to the query itself.</remarks>
		public override string CreateTemporalTablePredicate(TemporalTablePredicateType predicateType, string directive, List<DateTime> arguments, out List<DbParameter> parameters)
		{
			string toReturn = String.Empty;
			parameters = null;

			// With no directive the result is empty and parameters stays null.
			if(string.IsNullOrEmpty(directive))
			{
				return toReturn;
			}
			
			// the placeholders in the directive are filled with the names of parameters created from the caller's argument list.
			var predicate = "";
			// PointInTime throws. Any other type leaves the predicate keyword empty.
			switch(predicateType)
			{
				case TemporalTablePredicateType.PointInTime:
					// Not supported by SqlServer
					throw new ORMQueryConstructionException("SQL SERVER doesn't support Business Time predicates on temporal tables. Did you mean System Time?");
				case TemporalTablePredicateType.SystemTime:
					predicate = "SYSTEM_TIME";
					break;
			}
			var filledDirective = directive; 
			// The dates become parameters instead of literals. Placeholder {n} in the directive
			// receives the name of the parameter for argument n. A placeholder index beyond the
			// argument count makes string.Format throw.
			if((arguments != null) && arguments.Any())
			{
				// we need parameters so we can pass these in instead of the actual arguments. 
				parameters = new List<DbParameter>();
				foreach(var argument in arguments)
				{
					parameters.Add(CreateParameter(ParameterDirection.Input, argument));
				}
				filledDirective = string.Format(directive, parameters.Select(p => p.ParameterName).Cast<object>().ToArray());
			}

			// Without arguments the directive is used verbatim, for example "FOR SYSTEM_TIME ALL".
			toReturn = "FOR " + predicate + " " + filledDirective;
			return toReturn;
		}


		/// <summary>
		/// Produces the FromClauseDirective fragments to include in the query. The fragments are returned separately: one table hint fragment and one temporal predicate fragment. 
		/// </summary>
		/// <param name="fromClauseElementDirectives">The FromClauseElementDirectives to produce the QueryFragments objects for.</param>
		/// <param name="tableHintFragment">The identifier table hint fragment</param>
		/// <param name="temporalPredicateFragment">The temporal predicate fragment</param>
		/// <param name="temporalPredicateParameters">All the parameters created to use in temporalPredicateFragment</param>
		public override void ProduceFromClauseDirectiveFragments(IEnumerable<FromClauseElementDirective> fromClauseElementDirectives, out string tableHintFragment, out string temporalPredicateFragment, out List<DbParameter> temporalPredicateParameters)
		{
			// collection of table hints to emit in a WITH() clause
			var tableHints = new QueryFragments(", ") { Prefix = "WITH(", Suffix = ")" };

			// All outputs start empty or null, so a caller gets defined values even when nothing
			// is produced.
			temporalPredicateParameters = null;
			temporalPredicateFragment = string.Empty;
			tableHintFragment = string.Empty;

			// NOLOCK is added only when there are no directives. Any directive, even a temporal
			// one alone, suppresses it.
			if((fromClauseElementDirectives == null) || (!fromClauseElementDirectives.Any()))
			{
				// no directives: add NOLOCK if configured.
				if(_useNoLockHintsForObjectNames)
				{
					tableHints.AddFragment("NOLOCK");
				}
			}
			else
			{
				// there are directives specified to the entity or relation objects in the FROM CLAUSE. Process each object and produce the right fragment to append.
				foreach(var directive in fromClauseElementDirectives)
				{
					List<DbParameter> creatorParameters = null;
					// Each directive renders its own text through this creator and may return
					// parameters for it.
					string fragment = directive.ToQueryText(this, out creatorParameters);
					switch(directive.DirectiveType)
					{
						case FromClauseElementDirectiveType.IdentifierTableHint:
							tableHints.AddFragment(fragment);
							break;
						case FromClauseElementDirectiveType.TemporalTablePredicate:
						case FromClauseElementDirectiveType.TemporalTablePredicateCurrent:
							// Only the last temporal fragment is kept, while the parameters of
							// every temporal directive are accumulated.
							temporalPredicateFragment = fragment;
							if(creatorParameters != null)
							{
								if(temporalPredicateParameters == null)
								{
									temporalPredicateParameters = new List<DbParameter>();
								}
								temporalPredicateParameters.AddRange(creatorParameters);
							}
							break;
					}
				}
			}

			// An empty hint list yields an empty string instead of "WITH()".
			if(tableHints.Count > 0)
			{
				tableHintFragment = tableHints.ToString();
			}
		}


		/// <summary>
		/// Creates a a sub query from the queryParameters passed in.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <returns>IRetrievalQuery instance ready to use as a subquery in an outer query.</returns>
		/// <remarks>SQL Server doesn't allow ORDER BY clauses in subqueries so if we want them to be supported, we have to remove the sorter for subqueries. The only
		/// subquery case where this is allowed is when you produce a TOP x/n percent subquery. So in generic code external to the DQE we set the RowsToTake parameter property
		/// to 0 and we'll therefore not remove the sorter in this instance.</remarks>
		public override IRetrievalQuery CreateSubQuery(QueryParameters parameters)
		{
			// The sorter is only removed while the subquery is built and is put back afterwards,
			// so the caller's parameters look unchanged.
			var oldSorter = parameters.SorterToUse;
			if(parameters.RowsToTake == 0)
			{
				parameters.SorterToUse = null;
			}
			var toReturn = base.CreateSubQuery(parameters);
			parameters.SorterToUse=oldSorter;
			return toReturn;
		}


		/// <summary>
		/// Strips characters from an object name which can't be inluded in a valid identifier. Leaves the normal characters.
		/// </summary>
		/// <param name="toStrip">To strip.</param>
		/// <remarks>This will also strip the '[' ']' from the object name passed in, as we have to be able to store at least a subset of quoted identifiers for
		/// reverse engineering.</remarks>
		public override string StripObjectNameChars(string toStrip)
		{
			// [ and ] are stripped here by removing the first and last character of a bracketed name.
			string toReturn = toStrip;
			// Only names starting with '[' are changed, and the last character is assumed to be
			// ']'. For example, "[Order Details]" becomes "Order Details".
			if(toStrip.StartsWith("["))
			{
				toReturn = toStrip.Substring(1, toStrip.Length - 2);
			}
			return toReturn;
		}


		/// <summary>
		/// Sets the default / active db provider factory based on the compatibility level passed in. 
		/// </summary>
		/// <param name="compatibilityLevel">The targeted compatibility level, which is required to determine the required DbProviderFactory to use.</param>
		/// <exception cref="ORMGeneralOperationException">when the dbprovider factory can't be activated for the compatibility level specified.</exception>
		internal static void SetDefaultDbProviderFactoryParameterData(SqlServerCompatibilityLevel compatibilityLevel)
		{
			// Affects only creators constructed after this call.
			_defaultDbProviderFactoryInfo = ObtainDbProviderFactoryInfo(compatibilityLevel);
		}


		/// <summary>
		/// Sets the right DbProviderFactory instance for the sql server compatibiltyLevel specified.
		/// </summary>
		/// <param name="compatibilityLevel">The compatibility level.</param>
		/// <exception cref="ORMGeneralOperationException">when the dbprovider factory can't be activated for the compatibility level specified.</exception>
		internal void SetDbProviderFactoryParameterData(SqlServerCompatibilityLevel compatibilityLevel)
		{
			// Affects only this instance.
			_dbProviderFactoryInfo = ObtainDbProviderFactoryInfo(compatibilityLevel);
		}


		/// <summary>
		/// Method to create a QueryExecutionEngine, which is specific for the database the application is using
		/// </summary>
		/// <returns>
		/// Instantiated QueryExecutionEngine.
		/// </returns>
		protected override DynamicQueryEngineBase CreateDynamicQueryEngine()
		{
			// The engine inherits this creator's active level so its SQL matches the same target.
			return new DynamicQueryEngine() {CompatibilityLevel = _activeCompatibilityLevel};
		}


		/// <summary>
		/// Method for setting the type of the parameter. Implementations should implement this to accodomate database specific handling of parameter types and 
		/// dbtypes. The ParameterType passed in is a string value which should match the literal field value as defined in the database's dbtype enum.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <param name="parameterType">Type of the parameter.</param>
		protected override void SetParameterType(DbParameter parameter, string parameterType)
		{
			// The type name is resolved against the SqlDbType enum through the factory info chosen
			// for the level.
			_dbProviderFactoryInfo.SetParameterType(parameter, parameterType);
		}


		/// <summary>
		/// Constructs the call to aggregate with the fieldname specified as a parameter. Override to create a database specific version. The fieldname can be an
		/// expression for example in which case fieldName contains the expression.
		/// </summary>
		/// <param name="function">The function.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>
		/// Function call with the fieldName specified as the argument to aggregate on
		/// </returns>
		protected override string ConstructCallToAggregateWithFieldAsParameter(AggregateFunction function, string fieldName)
		{
			AggregateFunction functionToUse = function;
			// Other levels pass the function through unchanged, and non-count functions are never
			// altered.
			switch(_activeCompatibilityLevel)
			{
				case SqlServerCompatibilityLevel.SqlServer2000:
				case SqlServerCompatibilityLevel.SqlServerCE35:
				case SqlServerCompatibilityLevel.SqlServerCE40:
					// these versions have no COUNT_BIG, so the regular COUNT variants are used
					switch(function)
					{
						case AggregateFunction.CountBig:
							functionToUse = AggregateFunction.Count;
							break;
						case AggregateFunction.CountBigDistinct:
							functionToUse = AggregateFunction.CountDistinct;
							break;
						case AggregateFunction.CountBigRow:
							functionToUse = AggregateFunction.CountRow;
							break;
					}
					break;
			}
			return base.ConstructCallToAggregateWithFieldAsParameter(functionToUse, fieldName);
		}
		#endregion


		#region Class Property Definitions
		/// <summary>
		/// Determines the name of the provider from the compatibility level 
		/// </summary>
		/// <param name="compatibilityLevel">The compatibility level.</param>
		/// <returns>the name of the dbprovider invariant name to use for the database server specified</returns>
		private static string DetermineProviderInvariantName(SqlServerCompatibilityLevel compatibilityLevel)
		{
			// The server levels share SqlClient; an unlisted level also falls back to SqlClient.
			switch(compatibilityLevel)
			{
				case SqlServerCompatibilityLevel.SqlServer2000:
				case SqlServerCompatibilityLevel.SqlServer2005:
				case SqlServerCompatibilityLevel.SqlServer2012:
					return ServerInvariantProviderName;
				case SqlServerCompatibilityLevel.SqlServerCE35:
					return Ce35InvariantProviderName;
				case SqlServerCompatibilityLevel.SqlServerCE40:
					return Ce40InvariantProviderName;
			}
			return ServerInvariantProviderName;
		}


		/// <summary>
		/// Obtains the db provider factory info used by this class.
		/// </summary>
		/// <param name="compatibilityLevel">The compatibility level.</param>
		/// <exception cref="ORMGeneralOperationException">when the dbprovider factory can't be activated for the compatibility level specified.</exception>
		private static DbProviderFactoryInfo ObtainDbProviderFactoryInfo(SqlServerCompatibilityLevel compatibilityLevel)
		{
			// A missing entry means the level's provider was registered neither at static
			// initialization nor through RegisterDbProviderFactoryInvariantNames.
			if(!_providerFactoryInfoCache.TryGetValue(compatibilityLevel, out var toReturn))
			{
				string extraInfo = string.Empty;
				throw new ORMGeneralOperationException(string.Format("DbProviderFactory information for compatibilitylevel {0} wasn't properly initialized.{1}", compatibilityLevel, extraInfo));
			}
			return toReturn;
		}


		/// <summary>
		/// Adds the provider info to cache.
		/// </summary>
		/// <param name="providerInvariantName">Name of the provider invariant.</param>
		/// <param name="compatibilityLevel">The compatibility level.</param>
		private static void AddProviderInfoToCache(string providerInvariantName, SqlServerCompatibilityLevel compatibilityLevel)
		{
			DbProviderFactoryInfo newInfo = new DbProviderFactoryInfo();

			// all known case, we know the DbType Enum which can be set using reflection.
			newInfo.SetDbProviderFactoryParameterData(providerInvariantName, "System.Data.SqlDbType", "SqlDbType");
			// The indexer replaces an existing entry, so registering again swaps the info for that
			// level.
			_providerFactoryInfoCache[compatibilityLevel] = newInfo;
		}
		#endregion


		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether to use no lock hints for query objects.
		/// </summary>
		public bool UseNoLockHintsForObjectNames
		{
			get { return _useNoLockHintsForObjectNames; }
			set { _useNoLockHintsForObjectNames = value; }
		}


		/// <summary>
		/// Gets the factory to use to create DbConnections, DbCommands, DbParameters etc. with.
		/// </summary>
		public override DbProviderFactory FactoryToUse
		{
			get { return _dbProviderFactoryInfo.FactoryToUse; }
		}


		/// <summary>
		/// Gets the parameter prefix used by this database connection type.
		/// </summary>
		protected override string ParameterPrefix
		{
			// Parameter names created by the base are prefixed with '@', as SqlClient expects.
			get { return "@"; }
		}


		/// <summary>
		/// Sets the active compatibility level.
		/// </summary>
		/// <value>
		/// The active compatibility level.
		/// </value>
		internal SqlServerCompatibilityLevel ActiveCompatibilityLevel
		{
			set 
			{
				_activeCompatibilityLevel = value;
				// Re-derived whenever the level is set: CE levels don't set a command timeout at
				// creation.
				this.SetTimeoutOnCommandCreate = !DynamicQueryEngine.IsCe(_activeCompatibilityLevel);
			}
		}
		#endregion
	}
}
