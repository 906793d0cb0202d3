using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the database specific creators: produces the database specific SQL fragments (names, aliases, operators, aggregate calls)
	/// and the parameters, for the dynamic query engine and the query API objects. Parameter names are unique per creator instance, so queries
	/// produced with the same creator (e.g. a query and its sub queries, or the queries packed into one batch) never share a parameter name.
	/// </summary>
	[Serializable]
	public abstract class DbSpecificCreatorBase : IDbSpecificCreator
	{
		#region Class Member Declarations
		private int _parameterCounter;
		private bool _setTimeoutOnCommandCreate = true;
		#endregion


		#region Class Method Declarations
		/// <summary>
		/// Creates a parameter with the db type name specified (a name of the provider's db type enum, e.g. "NVarChar"), with a name unique for this
		/// creator.
		/// </summary>
		/// <param name="parameterType">Name of the provider specific db type.</param>
		/// <param name="size">The size. 0 leaves the size to the provider.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="isNullable">if set to <c>true</c> the parameter accepts null.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="value">The value. null is passed as DBNull.Value.</param>
		/// <returns>a new DbParameter</returns>
		public virtual DbParameter CreateParameter(string parameterType, int size, ParameterDirection direction, bool isNullable, byte precision, byte scale, object value)
		{
			DbParameter toReturn = this.FactoryToUse.CreateParameter();
			toReturn.ParameterName = CreateParameterName();
			if(!string.IsNullOrEmpty(parameterType))
			{
				SetParameterType(toReturn, parameterType);
			}
			if(size != 0)
			{
				toReturn.Size = size;
			}
			toReturn.Direction = direction;
			toReturn.IsNullable = isNullable;
			IDbDataParameter asDataParameter = toReturn;
			if(precision > 0)
			{
				asDataParameter.Precision = precision;
				asDataParameter.Scale = scale;
			}
			toReturn.Value = value ?? DBNull.Value;
			return toReturn;
		}


		/// <summary>
		/// Creates a parameter for the value specified, typed after the value.
		/// </summary>
		/// <param name="direction">The direction.</param>
		/// <param name="value">The value.</param>
		/// <returns>a new DbParameter</returns>
		public virtual DbParameter CreateParameter(ParameterDirection direction, object value)
		{
			object realValueToUse;
			string dbTypeName = DetermineDbTypeNameForValue(value, out realValueToUse);
			int size = 0;
			string valueAsString = realValueToUse as string;
			if(valueAsString != null)
			{
				size = valueAsString.Length;
			}
			byte[] valueAsBytes = realValueToUse as byte[];
			if(valueAsBytes != null)
			{
				size = valueAsBytes.Length;
			}
			return CreateParameter(dbTypeName, size, direction, true, 0, 0, realValueToUse);
		}


		/// <summary>
		/// Creates a parameter for the field specified, with the field's current value.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field.</param>
		/// <param name="direction">The direction.</param>
		/// <returns>a new DbParameter</returns>
		public virtual DbParameter CreateParameter(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, ParameterDirection direction)
		{
			return CreateParameter(field, persistenceInfo, direction, field == null ? null : field.CurrentValue);
		}


		/// <summary>
		/// Creates a parameter typed after the persistence info specified, with the value specified converted with the persistence info's type
		/// converter (if any). Without persistence info (or db type in it), the parameter is typed after the value.
		/// </summary>
		/// <param name="field">The field. Not used for the value.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Can be null.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="valueToSet">The value to set.</param>
		/// <returns>a new DbParameter</returns>
		public virtual DbParameter CreateParameter(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, ParameterDirection direction, object valueToSet)
		{
			object value = valueToSet;
			if(value == DBNull.Value)
			{
				value = null;
			}
			if((persistenceInfo == null) || string.IsNullOrEmpty(persistenceInfo.SourceColumnDbType))
			{
				return CreateParameter(direction, value);
			}
			if((value != null) && (persistenceInfo.TypeConverterToUse != null))
			{
				value = persistenceInfo.TypeConverterToUse.ConvertTo(value, persistenceInfo.ActualDotNetType ?? value.GetType());
			}
			return CreateParameter(persistenceInfo.SourceColumnDbType, persistenceInfo.SourceColumnMaxLength, direction, persistenceInfo.SourceColumnIsNullable,
								   persistenceInfo.SourceColumnPrecision, persistenceInfo.SourceColumnScale, value);
		}


		/// <summary>
		/// Creates a parameter for the pattern of a LIKE predicate with the db type specified.
		/// </summary>
		/// <param name="pattern">The pattern.</param>
		/// <param name="targetFieldDbType">Name of the db type of the target field.</param>
		/// <returns>a new DbParameter</returns>
		public virtual DbParameter CreateLikeParameter(string pattern, string targetFieldDbType)
		{
			return CreateParameter(targetFieldDbType, pattern == null ? 0 : pattern.Length, ParameterDirection.Input, false, 0, 0, pattern);
		}


		/// <summary>
		/// Creates a parameter for the pattern of a LIKE predicate, typed after the db type in the persistence info specified.
		/// </summary>
		/// <param name="pattern">The pattern.</param>
		/// <param name="targetFieldPersistenceInfo">The persistence info of the target field. If null, the pattern is typed from its value.</param>
		/// <returns>a new DbParameter</returns>
		public virtual DbParameter CreateLikeParameter(string pattern, IFieldPersistenceInfo targetFieldPersistenceInfo)
		{
			if((targetFieldPersistenceInfo == null) || string.IsNullOrEmpty(targetFieldPersistenceInfo.SourceColumnDbType))
			{
				return CreateParameter(ParameterDirection.Input, pattern);
			}
			return CreateLikeParameter(pattern, targetFieldPersistenceInfo.SourceColumnDbType);
		}


		/// <summary>
		/// Determines the name of the provider specific db type for the value specified.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="realValueToUse">The value to set as the parameter value.</param>
		/// <returns>name of the db type</returns>
		public abstract string DetermineDbTypeNameForValue(object value, out object realValueToUse);


		/// <summary>
		/// Creates the name of the field as it has to appear in a query: the expression applied to the field (if any), otherwise the column name
		/// prefixed with the object alias or, without alias, with the full object name; wrapped in the aggregate function if requested.
		/// </summary>
		/// <param name="fieldCore">The field. Can be null.</param>
		/// <param name="persistenceInfo">The persistence info. Can be null.</param>
		/// <param name="fieldName">Name of the field, used when no persistence info is specified.</param>
		/// <param name="objectAlias">The object alias.</param>
		/// <param name="applyAggregateFunction">if set to <c>true</c> the aggregate function set on the field is applied.</param>
		/// <param name="parametersCreated">the list to add the parameters of an expression on the field to. Can be null.</param>
		/// <returns>the field name</returns>
		public virtual string CreateFieldName(IEntityFieldCore fieldCore, IFieldPersistenceInfo persistenceInfo, string fieldName, string objectAlias, bool applyAggregateFunction, List<DbParameter> parametersCreated)
		{
			string toReturn;
			if((fieldCore != null) && (fieldCore.ExpressionToApply != null))
			{
				IExpression expression = fieldCore.ExpressionToApply;
				expression.DatabaseSpecificCreator = this;
				toReturn = expression.ToQueryText(applyAggregateFunction);
				if((parametersCreated != null) && (expression.Parameters != null))
				{
					parametersCreated.AddRange(expression.Parameters);
				}
			}
			else
			{
				toReturn = CreateFieldName(persistenceInfo, fieldName, objectAlias);
			}
			if(applyAggregateFunction && (fieldCore != null) && (fieldCore.AggregateFunctionToApply != AggregateFunction.None))
			{
				toReturn = ConstructCallToAggregateWithFieldAsParameter(fieldCore.AggregateFunctionToApply, toReturn);
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the name of the field: [objectAlias].[column] or, without an alias, the full object name followed by the column. Without
		/// persistence info, fieldName is the column and only the alias (if any) is prefixed.
		/// </summary>
		/// <param name="persistenceInfo">The persistence info. Can be null.</param>
		/// <param name="fieldName">Name of the field, used when no persistence info is specified.</param>
		/// <param name="objectAlias">The object alias.</param>
		/// <returns>the field name</returns>
		public virtual string CreateFieldName(IFieldPersistenceInfo persistenceInfo, string fieldName, string objectAlias)
		{
			string columnName = CreateFieldNameSimple(persistenceInfo, fieldName);
			if(!string.IsNullOrEmpty(objectAlias))
			{
				return CreateValidAlias(objectAlias) + "." + columnName;
			}
			if((persistenceInfo == null) || string.IsNullOrEmpty(persistenceInfo.SourceObjectName))
			{
				return columnName;
			}
			return CreateObjectName(persistenceInfo) + "." + columnName;
		}


		/// <summary>
		/// Creates the name of the field without object prefix.
		/// </summary>
		/// <param name="persistenceInfo">The persistence info. Can be null.</param>
		/// <param name="fieldName">Name of the field, used when no persistence info (or no column name in it) is specified.</param>
		/// <returns>the column name</returns>
		public virtual string CreateFieldNameSimple(IFieldPersistenceInfo persistenceInfo, string fieldName)
		{
			QueryFragments toFill = new QueryFragments(string.Empty, 1);
			AppendValidIdentifier(toFill, ((persistenceInfo == null) || string.IsNullOrEmpty(persistenceInfo.SourceColumnName)) ? fieldName : persistenceInfo.SourceColumnName);
			return toFill.ToString();
		}


		/// <summary>
		/// Creates the full name of the object the persistence info points to.
		/// </summary>
		/// <param name="persistenceInfo">The persistence info.</param>
		/// <returns>the object name</returns>
		public virtual string CreateObjectName(IFieldPersistenceInfo persistenceInfo)
		{
			if(persistenceInfo == null)
			{
				throw new ArgumentNullException("persistenceInfo");
			}
			return CreateObjectName(persistenceInfo.SourceCatalogName, persistenceInfo.SourceSchemaName, persistenceInfo.SourceObjectName);
		}


		/// <summary>
		/// Creates the full name of the object specified, with catalog and schema name overwrites applied.
		/// </summary>
		/// <param name="catalogName">Name of the catalog; null or empty if none.</param>
		/// <param name="schemaName">Name of the schema; null or empty if none.</param>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>the object name</returns>
		public abstract string CreateObjectName(string catalogName, string schemaName, string elementName);


		/// <summary>
		/// Creates a valid alias (quoted identifier) from the raw alias specified.
		/// </summary>
		/// <param name="rawAlias">The raw alias.</param>
		/// <returns>the alias</returns>
		public abstract string CreateValidAlias(string rawAlias);


		/// <summary>
		/// Appends a valid (quoted) identifier to the fragments specified.
		/// </summary>
		/// <param name="toAppendTo">The fragments to append to.</param>
		/// <param name="rawIdentifier">The raw identifier.</param>
		public abstract void AppendValidIdentifier(QueryFragments toAppendTo, string rawIdentifier);


		/// <summary>
		/// Strips the quote characters from the object name specified. The base returns the name as is.
		/// </summary>
		/// <param name="toStrip">The name to strip.</param>
		/// <returns>the name without quote characters</returns>
		public virtual string StripObjectNameChars(string toStrip)
		{
			return toStrip;
		}


		/// <summary>
		/// Converts the comparison operator specified to its SQL operator, surrounded by spaces.
		/// </summary>
		/// <param name="operatorToConvert">The operator to convert.</param>
		/// <returns>the operator text</returns>
		public virtual string ConvertComparisonOperator(ComparisonOperator operatorToConvert)
		{
			switch(operatorToConvert)
			{
				case ComparisonOperator.Equal:
					return " = ";
				case ComparisonOperator.LessEqual:
					return " <= ";
				case ComparisonOperator.LesserThan:
					return " < ";
				case ComparisonOperator.GreaterEqual:
					return " >= ";
				case ComparisonOperator.GreaterThan:
					return " > ";
				case ComparisonOperator.NotEqual:
					return " <> ";
				default:
					throw new ORMQueryConstructionException(string.Format("The comparison operator '{0}' can't be used in a query.", operatorToConvert));
			}
		}


		/// <summary>
		/// Creates a sub query from the query parameters specified, with a dynamic query engine which uses this creator, so the parameter names
		/// of the sub query are unique within the outer query.
		/// </summary>
		/// <param name="parameters">The parameters of the sub query.</param>
		/// <returns>the sub query</returns>
		public virtual IRetrievalQuery CreateSubQuery(QueryParameters parameters)
		{
			DynamicQueryEngineBase engine = CreateDynamicQueryEngine();
			engine.Creator = this;
			return engine.CreateSelectDQ(parameters, null);
		}


		/// <summary>
		/// Creates the temporal table predicate for an element in a FROM clause. The base doesn't support temporal predicates and returns an empty
		/// string.
		/// </summary>
		/// <param name="predicateType">Type of the predicate.</param>
		/// <param name="directive">The directive.</param>
		/// <param name="arguments">The arguments.</param>
		/// <param name="parameters">The parameters created; always null here.</param>
		/// <returns>the predicate text</returns>
		public virtual string CreateTemporalTablePredicate(TemporalTablePredicateType predicateType, string directive, List<DateTime> arguments, out List<DbParameter> parameters)
		{
			parameters = null;
			return string.Empty;
		}


		/// <summary>
		/// Produces the fragments for the FROM clause element directives specified. The base has no table hint syntax, so only the temporal
		/// predicate fragment (of the last temporal directive) is produced.
		/// </summary>
		/// <param name="fromClauseElementDirectives">The directives.</param>
		/// <param name="tableHintFragment">The table hint fragment; always empty here.</param>
		/// <param name="temporalPredicateFragment">The temporal predicate fragment.</param>
		/// <param name="temporalPredicateParameters">The parameters of the temporal predicate fragments, or null if none.</param>
		public virtual void ProduceFromClauseDirectiveFragments(IEnumerable<FromClauseElementDirective> fromClauseElementDirectives, out string tableHintFragment, out string temporalPredicateFragment, out List<DbParameter> temporalPredicateParameters)
		{
			tableHintFragment = string.Empty;
			temporalPredicateFragment = string.Empty;
			temporalPredicateParameters = null;
			if(fromClauseElementDirectives == null)
			{
				return;
			}
			foreach(FromClauseElementDirective directive in fromClauseElementDirectives)
			{
				if(directive.DirectiveType == FromClauseElementDirectiveType.IdentifierTableHint)
				{
					continue;
				}
				List<DbParameter> parameters;
				temporalPredicateFragment = directive.ToQueryText(this, out parameters);
				if(parameters != null)
				{
					if(temporalPredicateParameters == null)
					{
						temporalPredicateParameters = new List<DbParameter>();
					}
					temporalPredicateParameters.AddRange(parameters);
				}
			}
		}


		/// <summary>
		/// Creates a new command for the connection specified. If SetTimeoutOnCommandCreate is set, the command gets
		/// DynamicQueryEngineBase.CommandTimeOut as timeout.
		/// </summary>
		/// <param name="connectionToUse">The connection to use. Can be null.</param>
		/// <returns>a new DbCommand</returns>
		public virtual DbCommand CreateCommand(DbConnection connectionToUse)
		{
			DbCommand toReturn = this.FactoryToUse.CreateCommand();
			if(connectionToUse != null)
			{
				toReturn.Connection = connectionToUse;
			}
			if(this.SetTimeoutOnCommandCreate)
			{
				toReturn.CommandTimeout = DynamicQueryEngineBase.CommandTimeOut;
			}
			return toReturn;
		}


		/// <summary>
		/// Creates a new parameter name, unique for this creator: the parameter prefix followed by 'p' and a number, e.g. @p1.
		/// </summary>
		/// <returns>the parameter name</returns>
		protected virtual string CreateParameterName()
		{
			return this.ParameterPrefix + "p" + Interlocked.Increment(ref _parameterCounter).ToString();
		}


		/// <summary>
		/// Gets the catalog name to use for the catalog name specified according to the per call overwrites of this creator. A "*" overwrite
		/// applies to every name.
		/// </summary>
		/// <param name="currentName">The current name.</param>
		/// <param name="returnNullIfNoOverwrite">if set to <c>true</c> null is returned when no overwrite applies, otherwise currentName.</param>
		/// <returns>the name to use</returns>
		protected string GetNewPerCallCatalogName(string currentName, bool returnNullIfNoOverwrite)
		{
			return DynamicQueryEngineBase.GetNewName(this.PerCallCatalogNameOverwrites, currentName, returnNullIfNoOverwrite);
		}


		/// <summary>
		/// Gets the schema name to use for the schema name specified according to the per call overwrites of this creator. A "*" overwrite
		/// applies to every name.
		/// </summary>
		/// <param name="currentName">The current name.</param>
		/// <param name="returnNullIfNoOverwrite">if set to <c>true</c> null is returned when no overwrite applies, otherwise currentName.</param>
		/// <returns>the name to use</returns>
		protected string GetNewPerCallSchemaName(string currentName, bool returnNullIfNoOverwrite)
		{
			return DynamicQueryEngineBase.GetNewName(this.PerCallSchemaNameOverwrites, currentName, returnNullIfNoOverwrite);
		}


		/// <summary>
		/// Constructs the call to the aggregate function specified with the field name (or expression) specified as argument.
		/// </summary>
		/// <param name="function">The function.</param>
		/// <param name="fieldName">Name of the field or the expression text.</param>
		/// <returns>the aggregate call</returns>
		protected virtual string ConstructCallToAggregateWithFieldAsParameter(AggregateFunction function, string fieldName)
		{
			switch(function)
			{
				case AggregateFunction.None:
					return fieldName;
				case AggregateFunction.Count:
					return "COUNT(" + fieldName + ")";
				case AggregateFunction.CountDistinct:
					return "COUNT(DISTINCT " + fieldName + ")";
				case AggregateFunction.CountRow:
					return "COUNT(*)";
				case AggregateFunction.Avg:
					return "AVG(" + fieldName + ")";
				case AggregateFunction.AvgDistinct:
					return "AVG(DISTINCT " + fieldName + ")";
				case AggregateFunction.Max:
					return "MAX(" + fieldName + ")";
				case AggregateFunction.Min:
					return "MIN(" + fieldName + ")";
				case AggregateFunction.Sum:
					return "SUM(" + fieldName + ")";
				case AggregateFunction.SumDistinct:
					return "SUM(DISTINCT " + fieldName + ")";
				case AggregateFunction.StDev:
					return "STDEV(" + fieldName + ")";
				case AggregateFunction.StDevDistinct:
					return "STDEV(DISTINCT " + fieldName + ")";
				case AggregateFunction.Variance:
					return "VAR(" + fieldName + ")";
				case AggregateFunction.VarianceDistinct:
					return "VAR(DISTINCT " + fieldName + ")";
				case AggregateFunction.CountBig:
					return "COUNT_BIG(" + fieldName + ")";
				case AggregateFunction.CountBigDistinct:
					return "COUNT_BIG(DISTINCT " + fieldName + ")";
				case AggregateFunction.CountBigRow:
					return "COUNT_BIG(*)";
				default:
					throw new ORMQueryConstructionException(string.Format("The aggregate function '{0}' is unknown.", function));
			}
		}


		/// <summary>
		/// Creates the dynamic query engine this creator belongs to, e.g. for sub queries.
		/// </summary>
		/// <returns>a new dynamic query engine</returns>
		protected abstract DynamicQueryEngineBase CreateDynamicQueryEngine();


		/// <summary>
		/// Sets the provider specific db type of the parameter specified to the db type with the name specified.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <param name="parameterType">Name of the db type.</param>
		protected abstract void SetParameterType(DbParameter parameter, string parameterType);
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the factory to use to create connections, commands and parameters with.
		/// </summary>
		public abstract DbProviderFactory FactoryToUse { get; }

		/// <summary>
		/// Gets or sets the catalog name overwrites to apply for the calls made with this creator, before the global overwrites of the engine.
		/// Can be null.
		/// </summary>
		public Dictionary<string, string> PerCallCatalogNameOverwrites { get; set; }

		/// <summary>
		/// Gets or sets the schema name overwrites to apply for the calls made with this creator, before the global overwrites of the engine.
		/// Can be null.
		/// </summary>
		public Dictionary<string, string> PerCallSchemaNameOverwrites { get; set; }

		/// <summary>
		/// Gets the prefix of parameter names, e.g. '@'.
		/// </summary>
		protected abstract string ParameterPrefix { get; }

		/// <summary>
		/// Gets or sets a value indicating whether commands created with this creator get DynamicQueryEngineBase.CommandTimeOut as timeout.
		/// Default: true.
		/// </summary>
		protected bool SetTimeoutOnCommandCreate
		{
			get { return _setTimeoutOnCommandCreate; }
			set { _setTimeoutOnCommandCreate = value; }
		}
		#endregion
	}
}
