using System;
using System.Data;
using System.Data.Common;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.DQE.Firebird
{
	/// <summary>
	/// Class which creates Firebird specific objects (names, aliases, parameters) for the DbProviderFactory of the Firebird ADO.NET provider.
	/// Firebird has no catalogs or schemas: object names are the element names only. Names are quoted ("Orders") unless the engine is set to
	/// case insensitive names, in which case they're emitted as is and Firebird resolves them in upper case.
	/// </summary>
	[Serializable()]
	public class FirebirdSpecificCreator : DbSpecificCreatorBase
	{
		#region Class variables and properties
		/// <summary>
		/// The invariant provider name to retrieve the FirebirdSql.Data.FirebirdClient.FirebirdClientFactory instance with.
		/// </summary>
		public const string InvariantProviderName = "FirebirdSql.Data.FirebirdClient";
		/// <summary>
		/// The data provider factory info used by all instances, set by SetDbProviderFactoryParameterData.
		/// </summary>
		private static DbProviderFactoryInfo _dbProviderFactoryInfo = new DbProviderFactoryInfo();
		#endregion


		#region Class Methods
		/// <summary>
		/// CTor
		/// </summary>
		public FirebirdSpecificCreator()
		{
		}


		/// <summary>
		/// Sets the DbProviderFactory to use (by invariant name) and the provider's db type enum and the parameter property of that type, with
		/// which parameters are typed by name (e.g. "VarChar" of FbDbType). Affects all instances.
		/// </summary>
		/// <param name="dbProviderFactoryInvariantName">Invariant name of the db provider factory.</param>
		/// <param name="dbProviderSpecificEnumTypeName">Full name of the db provider specific db type enum.</param>
		/// <param name="dbProviderSpecificEnumTypePropertyName">Name of the parameter property of the db provider specific enum type.</param>
		/// <exception cref="ORMGeneralOperationException">when the enum type or the property isn't known to the provider.</exception>
		public static void SetDbProviderFactoryParameterData(string dbProviderFactoryInvariantName, string dbProviderSpecificEnumTypeName, string dbProviderSpecificEnumTypePropertyName)
		{
			// a new instance, so a factory merged in by the configuration is picked up instead of the one resolved earlier.
			var newInfo = new DbProviderFactoryInfo();
			newInfo.SetDbProviderFactoryParameterData(dbProviderFactoryInvariantName, dbProviderSpecificEnumTypeName, dbProviderSpecificEnumTypePropertyName);
			_dbProviderFactoryInfo = newInfo;
		}


		/// <summary>
		/// Determines the db type name (a name of FbDbType) for the value passed in.
		/// </summary>
		/// <param name="value">The value for which to determine the matching dbtype name.</param>
		/// <param name="realValueToUse">this out parameter will contain the real value to use for the parameter</param>
		/// <returns>the name of the FbDbType value to use for the value.</returns>
		public override string DetermineDbTypeNameForValue(object value, out object realValueToUse)
		{
			realValueToUse = value;
			string dataType = "VarChar";
			if(value != null)
			{
				switch(value.GetType().UnderlyingSystemType.FullName)
				{
					case "System.String":
						// VARCHAR holds at most 32765 bytes; longer texts go as BLOB SUB_TYPE TEXT.
						dataType = ((string)value).Length <= 8191 ? "VarChar" : "Text";
						break;
					case "System.Byte":
					case "System.Int16":
						dataType = "SmallInt";
						break;
					case "System.Int32":
						dataType = "Integer";
						break;
					case "System.Int64":
						dataType = "BigInt";
						break;
					case "System.DateTime":
						dataType = "TimeStamp";
						break;
					case "System.Decimal":
						dataType = "Decimal";
						break;
					case "System.Double":
						dataType = "Double";
						break;
					case "System.Single":
						dataType = "Float";
						break;
					case "System.Boolean":
						// booleans are stored as 1/0, as the function mappings of the engine expect.
						dataType = "SmallInt";
						realValueToUse = (bool)value ? (short)1 : (short)0;
						break;
					case "System.Byte[]":
						dataType = "Binary";
						break;
					case "System.Guid":
						dataType = "Guid";
						break;
					default:
						dataType = "VarChar";
						realValueToUse = value == DBNull.Value ? value : value.ToString();
						break;
				}
			}
			return dataType;
		}


		/// <summary>
		/// Creates a new parameter for the pattern of a LIKE predicate on a field with the db type specified: a VarChar parameter, unless the field
		/// is a CHAR field.
		/// </summary>
		/// <param name="pattern">The pattern.</param>
		/// <param name="targetFieldDbType">The db type of the target field.</param>
		/// <returns>DbParameter instance</returns>
		public override DbParameter CreateLikeParameter(string pattern, string targetFieldDbType)
		{
			string targetFieldDataType = targetFieldDbType == "Char" ? "Char" : "VarChar";
			return CreateParameter(targetFieldDataType, pattern == null ? 0 : pattern.Length, ParameterDirection.Input, false, 0, 0, pattern);
		}


		/// <summary>
		/// Creates a valid alias from the rawAlias passed in: the alias in double quotes, e.g. "abc".
		/// </summary>
		/// <param name="rawAlias">The raw alias.</param>
		/// <returns>Valid alias for Firebird</returns>
		public override string CreateValidAlias(string rawAlias)
		{
			if(string.IsNullOrEmpty(rawAlias) || (rawAlias[0] == '"'))
			{
				return rawAlias;
			}
			return "\"" + rawAlias + "\"";
		}


		/// <summary>
		/// Appends a valid identifier to the fragments passed in, with the raw identifier specified: quoted, unless the engine uses case
		/// insensitive names or the identifier is quoted already.
		/// </summary>
		/// <param name="toAppendTo">To append to.</param>
		/// <param name="rawIdentifier">The raw identifier.</param>
		public override void AppendValidIdentifier(QueryFragments toAppendTo, string rawIdentifier)
		{
			if(string.IsNullOrEmpty(rawIdentifier))
			{
				return;
			}
			if(DynamicQueryEngine.CaseInsensitiveNames || (rawIdentifier[0] == '"'))
			{
				toAppendTo.AddFragment(rawIdentifier);
				return;
			}
			toAppendTo.AddStringFragmentsAsSingleUnit("\"", rawIdentifier, "\"");
		}


		/// <summary>
		/// Creates the object name to use in the query. Firebird has no catalogs and schemas, so only the element name is used.
		/// </summary>
		/// <param name="catalogName">Name of the catalog. Ignored.</param>
		/// <param name="schemaName">Name of the schema. Ignored.</param>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>Valid object name in Firebird format</returns>
		public override string CreateObjectName(string catalogName, string schemaName, string elementName)
		{
			var toFill = new QueryFragments(string.Empty, 1);
			AppendValidIdentifier(toFill, elementName);
			return toFill.ToString();
		}


		/// <summary>
		/// Method to create a QueryExecutionEngine, which is specific for the database the application is using
		/// </summary>
		/// <returns>Instantiated QueryExecutionEngine.</returns>
		protected override DynamicQueryEngineBase CreateDynamicQueryEngine()
		{
			return new DynamicQueryEngine();
		}


		/// <summary>
		/// Sets the type of the parameter to the FbDbType value with the name specified.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <param name="parameterType">Type of the parameter, a name of FbDbType.</param>
		protected override void SetParameterType(DbParameter parameter, string parameterType)
		{
			_dbProviderFactoryInfo.SetParameterType(parameter, parameterType);
		}


		/// <summary>
		/// Constructs the call to the aggregate function with the field name specified as its argument. Firebird has no COUNT_BIG: the COUNT
		/// variants are used instead (COUNT returns a BIGINT on Firebird 3).
		/// </summary>
		/// <param name="function">The function.</param>
		/// <param name="fieldName">Name of the field (or an expression).</param>
		/// <returns>Function call with the fieldName specified as the argument to aggregate on</returns>
		protected override string ConstructCallToAggregateWithFieldAsParameter(AggregateFunction function, string fieldName)
		{
			AggregateFunction functionToUse = function;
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
			return base.ConstructCallToAggregateWithFieldAsParameter(functionToUse, fieldName);
		}
		#endregion


		#region Properties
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
			get { return "@"; }
		}
		#endregion
	}
}
