using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data.Common;
using System;

namespace BRINENOR.EldeRia.Pro.DQE.Firebird
{
	/// <summary>
	/// Configuration object to initialize the Firebird DynamicQueryEngine. Extends DQEConfigurationBase, so you can use the fluent interface out
	/// of the box. Settings which aren't set leave the engine's values (defaults or appSettings) as they are.
	/// </summary>
	public class FirebirdDQEConfiguration : DQEConfigurationBase
	{
		#region Members
		private FirebirdCompatibilityLevel? _defaultCompatibilityLevel;
		private bool? _caseInsensitiveNames;
		private bool? _triggerSequences;
		private TraceLevel? _traceLevel;
		#endregion

		#region Class Methods
		/// <summary>
		/// Sets the default compatibility level of the DQE to initialize with. Defaults to Version20 (Firebird 2.0 and up) if not specified.
		/// </summary>
		/// <param name="compatibilityLevel">The compatibility level.</param>
		/// <returns>itself</returns>
		public FirebirdDQEConfiguration SetDefaultCompatibilityLevel(FirebirdCompatibilityLevel compatibilityLevel)
		{
			_defaultCompatibilityLevel = compatibilityLevel;
			return this;
		}


		/// <summary>
		/// Sets whether names of tables and columns are emitted unquoted, so Firebird resolves them case-insensitively. Default: false (quoted).
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>itself</returns>
		public FirebirdDQEConfiguration SetCaseInsensitiveNames(bool value)
		{
			_caseInsensitiveNames = value;
			return this;
		}


		/// <summary>
		/// Sets whether sequenced fields get their value from a trigger (NULL is inserted and the value is read back) instead of from GEN_ID in
		/// the INSERT query. Default: false.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>itself</returns>
		public FirebirdDQEConfiguration SetTriggerSequences(bool value)
		{
			_triggerSequences = value;
			return this;
		}


		/// <summary>
		/// Sets the trace level to use.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <returns>itself</returns>
		public FirebirdDQEConfiguration SetTraceLevel(TraceLevel level)
		{
			_traceLevel = level;
			return this;
		}


		/// <summary>
		/// Adds a DbProviderFactory registration to the limbo, which is used to register that factory when the actual configuration runs.
		/// </summary>
		/// <param name="factoryType">The type of DbProviderFactory to construct and use for the stored invariant name. Has to have a public parameterless constructor.</param>
		/// <param name="invariantName">The invariant name for which the DbProviderFactory will be constructed.</param>
		/// <returns>itself</returns>
		/// <exception cref="ArgumentOutOfRangeException">When factoryType doesn't have a public parameterless constructor</exception>
		/// <exception cref="ArgumentNullException">When factoryType and/or invariantName is null</exception>
		public FirebirdDQEConfiguration AddDbProviderFactory(Type factoryType, string invariantName = FirebirdSpecificCreator.InvariantProviderName)
		{
			StoreDbProviderFactoryRegistration(factoryType, invariantName);
			return this;
		}


		/// <summary>
		/// Configures the runtime environment
		/// </summary>
		protected override void Configure()
		{
			DynamicQueryEngine.Configure(this);
		}
		#endregion


		#region Properties
		/// <summary>
		/// Gets the default compatibility level, null if not set.
		/// </summary>
		internal FirebirdCompatibilityLevel? DefaultCompatibilityLevel
		{
			get { return _defaultCompatibilityLevel; }
		}

		/// <summary>
		/// Gets the case insensitive names flag, null if not set.
		/// </summary>
		internal bool? CaseInsensitiveNames
		{
			get { return _caseInsensitiveNames; }
		}

		/// <summary>
		/// Gets the trigger sequences flag, null if not set.
		/// </summary>
		internal bool? TriggerSequences
		{
			get { return _triggerSequences; }
		}

		/// <summary>
		/// Gets the trace level, null if not set.
		/// </summary>
		internal TraceLevel? TraceLevel
		{
			get { return _traceLevel; }
		}

		/// <summary>
		/// Gets the db provider factories to register, per invariant name.
		/// </summary>
		internal Dictionary<string, DbProviderFactory> DbProviderFactories
		{
			get { return this.DbProviderFactoryValues; }
		}
		#endregion
	}
}
