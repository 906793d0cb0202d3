using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data.Common;
using System;

namespace BRINENOR.EldeRia.Pro.DQE.SqlServer
{
	/// <summary>
	/// Configuration object to initialize the DynamicQueryEngine and FieldValidationInterceptor. Extends DQEConfigurationBase, so you can use
	/// the fluent interface out of the box. 
	/// </summary>
	public class SQLServerDQEConfiguration : DQEConfigurationBase
	{
		#region Members
		/// <summary>
		/// These are nullable so that a value never set stays null, which is distinct from an
		/// explicit false or level.
		/// </summary>
		private SqlServerCompatibilityLevel? _defaultCompatibilityLevel;
		private bool? _setArithAbortOn;
		private TraceLevel? _traceLevel;
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds a Catalog name overwrite - this name overwrites the name used for the catalog specified by fromName with toName. Overwrites added are made
		/// safe, so it's allowed to add the same name (by reference for example).
		/// </summary>
		/// <param name="fromName">From name.</param>
		/// <param name="toName">To name.</param>
		/// <returns>itself</returns>
        /// <exception cref="ORMConfigurationViolationException">When overwrite is attempted after runtime is initialized</exception>
        /// <exception cref="ArgumentNullException">fromName and/or fromValue is null</exception>
		public SQLServerDQEConfiguration AddCatalogNameOverwrite(string fromName, string toName)
		{
			// Returns this so the calls can be chained fluently.
			StoreCatalogNameOverwrite(fromName, toName);
			return this;
		}


		/// <summary>
		/// Adds a schema name overwrite - this name overwrites the name used for the schema specified by fromName with toName. Overwrites added are made
		/// safe, so it's allowed to add the same name (by reference for example).
		/// </summary>
		/// <param name="fromName">The name to overwrite.</param>
		/// <param name="toName">The new name to use.</param>
		/// <returns>itself</returns>
		/// <exception cref="ORMConfigurationViolationException">When overwrite is attempted after runtime is initialized</exception>
		/// <exception cref="ArgumentNullException">fromName and/or fromValue is null</exception>
		public SQLServerDQEConfiguration AddSchemaNameOverwrite(string fromName, string toName)
		{
			StoreSchemaNameOverwrite(fromName, toName);
			return this;

		}


		/// <summary>
		/// Sets the default compatibility level of the DQE to initialize with. Defaults to SQL Server 2005 if not 
		/// specified.
		/// </summary>
		/// <param name="compatibilityLevel">The compatibility level.</param>
		/// <returns>itself</returns>
		public SQLServerDQEConfiguration SetDefaultCompatibilityLevel(SqlServerCompatibilityLevel compatibilityLevel)
		{
			// Calling this again overwrites the earlier level; the last call wins.
			_defaultCompatibilityLevel = compatibilityLevel;
			return this;
		}


		/// <summary>
		/// Sets the arith abort on flag to the value specified. If true (default), for Sql Server (2005 and up), string truncation will raise an error. If false, 
		/// such errors are ignored. Defaults to true
		/// </summary>
		/// <param name="value">The value to use as the ArithAbortOn flag</param>
		/// <returns>itself</returns>
		public SQLServerDQEConfiguration SetArithAbortOnFlag(bool value)
		{
			// Null until called, so a false passed here stays distinct from not configured.
			_setArithAbortOn = value;
			return this;
		}


		/// <summary>
		/// Sets the trace level to use.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <returns>itself</returns>
		public SQLServerDQEConfiguration SetTraceLevel(TraceLevel level)
		{
			_traceLevel = level;
			return this;
		}


		/// <summary>
		/// Adds a DbProviderFactory registration to the limbo, which is used to register that factory when the actual configuration runs. 
		/// This is used, for example, to add custom db provider factory instances to EldeRia Pro which are assigned to connections.
		/// </summary>
		/// <param name="factoryType">The type of DbProviderFactory to construct and use for the stored invariant name. Has to have a public parameterless constructor.</param>
		/// <param name="invariantName">The invariant name for which the DbProviderFactory will be constructed. Note that the invariant name isn't used
		/// in EldeRia Pro to assign to entities, it's used to get a DbProviderFactory instance based on its invariant name. This is used, for example, to
		/// get a DbProviderFactory instance based on the configured ProviderFactoryName on a connection</param>
        /// <returns>itself</returns>
        /// <exception cref="ArgumentOutOfRangeException">When factoryType doesn't have a public parameterless constructor</exception>
        /// <exception cref="ArgumentNullException">When factoryType and/or invariantName is null</exception>
		public SQLServerDQEConfiguration AddDbProviderFactory(Type factoryType, string invariantName = "System.Data.SqlClient")
		{
			// The default invariant name equals
			// SqlServerSpecificCreator.ServerInvariantProviderName.
			StoreDbProviderFactoryRegistration(factoryType, invariantName);
			return this;
		}



		/// <summary>
		/// Configures the runtime environment
		/// </summary>
		protected override void Configure()
		{
			// Hands this whole object to the engine, which is why the getters below expose the
			// stored values internally.
			DynamicQueryEngine.Configure(this);
		}
		#endregion


		#region Properties
		/// <summary>
		/// Gets the default compatibility level.
		/// </summary>
		internal SqlServerCompatibilityLevel? DefaultCompatibilityLevel
		{
			// Null when SetDefaultCompatibilityLevel was never called.
			get { return _defaultCompatibilityLevel; }
		}

		/// <summary>
		/// Gets the ArithAbortOn flag.
		/// </summary>
		internal bool? ArithAbortOn
		{
			// Null when SetArithAbortOnFlag was never called.
			get { return _setArithAbortOn; }
		}


		/// <summary>
		/// Gets the trace level.
		/// </summary>
		internal TraceLevel? TraceLevel
		{
			// Null when SetTraceLevel was never called.
			get { return _traceLevel; }
		}


		/// <summary>
		/// Gets the catalog name overwrites.
		/// </summary>
		internal Dictionary<string, string> CatalogNameOverwrites
		{
			get { return this.CatalogNameOverwriteValues; }
		}


		/// <summary>
		/// Gets the schema name overwrites.
		/// </summary>
		internal Dictionary<string, string> SchemaNameOverwrites
		{
			get { return this.SchemaNameOverwriteValues; }
		}


		/// <summary>
		/// Gets the db provider factories to register
		/// </summary>
		internal Dictionary<string, DbProviderFactory> DbProviderFactories
		{
			// Keys are invariant names, as passed to AddDbProviderFactory.
			get { return this.DbProviderFactoryValues; }
		}
		#endregion
	}
}
