using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Diagnostics;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Entry object class for runtime configuration
	/// </summary>
	public static class RuntimeConfiguration
	{
		#region Class Member Declarations
		/// <summary>
		/// These instances are created once per process and the properties below return the same
		/// ones every time, so chained calls always change process-wide defaults.
		/// </summary>
		private static EntityConfigMethods _entityConfigMethods = new EntityConfigMethods();
		private static XmlConfigMethods _xmlConfigMethods = new XmlConfigMethods();
		/// <summary>
		/// The default string comparer is used, so keys are case-sensitive, and concurrent adds and
		/// reads need no locking.
		/// </summary>
		private static ConcurrentDictionary<string, string> _connectionStrings = new ConcurrentDictionary<string, string>();
		private static TracingConfigMethods _tracingConfigMethods = new TracingConfigMethods();
		private static PrefetchPathConfigMethods _prefetchPathConfigMethods = new PrefetchPathConfigMethods();
		#endregion
		
		/// <summary>
		/// Adds the Connection string. If it already exists, it will overwrite it.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="connectionString">The connection string.</param>
		public static void AddConnectionString(string key, string connectionString)
		{
			ArgumentVerifier.CantBeNullOrWhiteSpace(key, "key");
			ArgumentVerifier.CantBeNullOrWhiteSpace(connectionString, "connectionString");
			// Indexer assignment overwrites an existing key instead of failing, so the last call
			// for a key wins.
			_connectionStrings[key] = connectionString;
		}
		

		/// <summary>
		/// Gets the connection string for the key specified. If not found it returns String.Empty.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>the connection string or String.Empty if not found</returns>
		public static string GetConnectionString(string key)
		{
			// A missing key gives String.Empty, never null, so callers test for an empty string.
			return _connectionStrings.GetValue(key) ?? string.Empty;
		}
		

		/// <summary>
		/// Initializes the runtime dependency injection system, which will load assemblies to lookup types which can be injected into entities.
		/// </summary>
		/// <param name="assembliesWithInjectables">The assemblies with injectables.</param>
		/// <param name="namespaceFilterFragments">The namespace filter fragments. These are matched against the fully qualified namespace of the type with an injectable method. If no fragment matches, the type is rejected. It can be null, in which
		/// case all namespaces are accepted.</param>
		public static void SetDependencyInjectionInfo(IEnumerable<Assembly> assembliesWithInjectables, IEnumerable<string> namespaceFilterFragments)
		{
			// The namespace fragments are not checked, because null means every namespace is
			// accepted.
			ArgumentVerifier.CantBeNull(assembliesWithInjectables, "assembliesWithInjectables");
			DependencyInjectionInfoProviderSingleton.GetInstance().Init(assembliesWithInjectables, namespaceFilterFragments);
		}


		/// <summary>
		/// Initializes the runtime dependency injection system for use with dependency injection libraries like StructureMap. Different Injection Provider libraries can be created which implement
		/// the IServiceProvider interface to interact with the specified Dependency Injection library or alternatively, lambda methods can be passed in directly.
		/// </summary>
		/// <param name="injectableProvider">The IService Provider implementation.</param>
		/// <param name="injectingFuncs">The array of injecting functions.</param>
		public static void SetDependencyInjectionInfo(IServiceProvider injectableProvider, params Action<IServiceProvider, IEntityCore>[] injectingFuncs)
		{
			ArgumentVerifier.CantBeNull(injectableProvider, "injectableProvider");
			// Only a null array is rejected here; an empty params array passes and reaches Init.
			ArgumentVerifier.CantBeNull(injectingFuncs, "injectingFuncs");

			DependencyInjectionInfoProviderSingleton.GetInstance().Init(injectableProvider, injectingFuncs);
		}


		/// <summary>
		/// Configures a DQE. Creates an instance of the DQE configuration class specified, passes it to the configureFunc specified so the calling code
		/// can set it up, and then calls Configure() on that instance so it'll verify and apply the configuration.
		/// </summary>
		/// <param name="configureFunc">The configure func.</param>
		public static void ConfigureDQE<TDQEConfig>(Action<TDQEConfig> configureFunc) where TDQEConfig : DQEConfigurationBase
		{
			// The config type needs a public parameterless constructor, or CreateInstance throws
			// MissingMethodException.
			ArgumentVerifier.CantBeNull(configureFunc, "configureFunc");

			// create the config class of the desired type and pass this instance to the configureFunc.
			var config = Activator.CreateInstance<TDQEConfig>();
			// The caller's setup must run before Configure, so that Configure verifies and applies
			// the values set here. If configureFunc throws, Configure is never called.
			configureFunc(config);
			// now call the configure method on the object, so it'll verify and configure.
			config.Configure();
		}


		/// <summary>
		/// Gets the entity config methods.
		/// </summary>
		public static EntityConfigMethods Entity { get { return _entityConfigMethods; } }


		/// <summary>
		/// Gets the XML config methods.
		/// </summary>
		public static XmlConfigMethods Xml { get { return _xmlConfigMethods; } }


		/// <summary>
		/// Gets the tracing config methods.
		/// </summary>
		public static TracingConfigMethods Tracing { get { return _tracingConfigMethods; } }


		/// <summary>
		/// Gets the prefetch path config methods.
		/// </summary>
		public static PrefetchPathConfigMethods Prefetching { get { return _prefetchPathConfigMethods; } }


		/// <summary>
		/// Class for configuring prefetch path behavior
		/// </summary>
		public class PrefetchPathConfigMethods
		{
			/// <summary>
			/// The constructor is internal, so only the static fields above create instances
			/// outside this assembly.
			/// </summary>
			internal PrefetchPathConfigMethods()
			{ 
			}


			/// <summary>
			/// Set if the prefetch path Root MaxLimit &amp; Sorter should be used in prefetch path subqueries.
			/// </summary>
			/// <param name="value">if set to <c>true</c> [value].</param>
			/// <returns>Current configuration class instance for chaining method calls.</returns>
			public PrefetchPathConfigMethods SetUseRootMaxLimitAndSorterInPrefetchPathSubQueriesFlag(bool value)
			{
				// PrefetchPath2 and PrefetchPath each keep their own default, so both are set to
				// keep them in step.
				PrefetchPath2.UseRootMaxLimitAndSorterInPrefetchPathSubQueriesDefault = value;
				PrefetchPath.UseRootMaxLimitAndSorterInPrefetchPathSubQueriesDefault = value;
				return this;
			}
		}


		/// <summary>
		/// Class for configuring tracing behavior
		/// </summary>
		public class TracingConfigMethods
		{
			internal TracingConfigMethods()
			{ 
			}


			/// <summary>
			/// Sets the trace level of the trace switch specified.
			/// </summary>
			/// <param name="switchName">Name of the switch.</param>
			/// <param name="level">The level.</param>
			/// <returns>Current configuration class instance for chaining method calls.</returns>
			public TracingConfigMethods SetTraceLevel(string switchName, TraceLevel level)
			{
				// Returns this so that calls can be chained on RuntimeConfiguration.Tracing.
				TraceHelper.SetTraceLevel(switchName, level);
				return this;
			}
		}


		/// <summary>
		/// Class for configuring entity behavior
		/// </summary>
		public class EntityConfigMethods
		{
			internal EntityConfigMethods()
			{
			}


			/// <summary>
			/// Sets the Build In Validation Bypass mode
			/// </summary>
			/// <param name="mode">The mode.</param>
			/// <returns>Current configuration class instance for chaining method calls.</returns>
			public EntityConfigMethods SetBuildInValidationBypassMode(BuildInValidationBypass mode)
			{
				// The same member is set on both closed EntityCore types, so entities built on
				// either field-set interface get the same value. The setters below follow the same
				// rule.
				EntityCore<IEntityFields2>.BuildInValidationBypassMode = mode;
				EntityCore<IEntityFields>.BuildInValidationBypassMode = mode;
				return this;
			}


			/// <summary>
			/// Sets the scale overflow correction action to use.
			/// </summary>
			/// <param name="action">The action.</param>
			/// <returns>Current configuration class instance for chaining method calls.</returns>
			public EntityConfigMethods SetScaleOverflowCorrectionActionToUse(ScaleOverflowCorrectionAction action)
			{
				EntityCore<IEntityFields2>.ScaleOverflowCorrectionActionToUse = action;
				EntityCore<IEntityFields>.ScaleOverflowCorrectionActionToUse = action;
				return this;
			}


			/// <summary>
			/// Sets if saved entities should be marked as Fetched. This doesn't mean they're marked as present in the
			/// database, this setting only applies to the in memory state.
			/// </summary>
			/// <param name="value">if set to <c>true</c> [value].</param>
			/// <returns>Current configuration class instance for chaining method calls.</returns>
			public EntityConfigMethods SetMarkSavedEntitiesAsFetched(bool value)
			{
				EntityCore<IEntityFields2>.MarkSavedEntitiesAsFetched = value;
				EntityCore<IEntityFields>.MarkSavedEntitiesAsFetched = value;
				return this;
			}


			/// <summary>
			/// Sets if setting a field on an entity to null should be fatal if that field isn't nullable according to the field metadata.
			/// </summary>
			/// <param name="value">if set to <c>true</c> [value].</param>
			/// <returns>Current configuration class instance for chaining method calls.</returns>
			public EntityConfigMethods SetMakeSettingNonNullableFieldsToNullFatal(bool value)
			{
				EntityCore<IEntityFields2>.MakeSettingNonNullableFieldsToNullFatal = value;
				EntityCore<IEntityFields>.MakeSettingNonNullableFieldsToNullFatal = value;
				return this;
			}


			/// <summary>
			/// Sets if reads from deleted entities should be allowed.
			/// </summary>
			/// <param name="value">if set to <c>true</c> [value].</param>
			/// <returns>Current configuration class instance for chaining method calls.</returns>
			public EntityConfigMethods SetAllowReadsFromDeletedEntities(bool value)
			{
				EntityCore<IEntityFields2>.AllowReadsFromDeletedEntities = value;
				EntityCore<IEntityFields>.AllowReadsFromDeletedEntities = value;
				return this;
			}


			/// <summary>
			/// Sets the case sensitive string hash codes flag. If true, string field values are treated case sensitively when calculating the hash code. If false, string field value hash codes are case insensitive.
			/// </summary>
			/// <param name="value">if set to <c>true</c> [value].</param>
			/// <returns>Current configuration class instance for chaining method calls.</returns>
			public EntityConfigMethods SetCaseSensitiveStringHashCodes(bool value)
			{
				// EntityFieldCore is not generic, so one assignment is enough here.
				EntityFieldCore.CaseSensitiveStringHashCodes = value;
				return this;
			}
		}


		/// <summary>
		/// Class for configuring XML related behavior
		/// </summary>
		public class XmlConfigMethods
		{
			internal XmlConfigMethods()
			{
			}


			/// <summary>
			/// Sets the name of the culture name to use for Xml serializing / deserializing actions.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <returns>Current configuration class instance for chaining method calls.</returns>
			public XmlConfigMethods SetCultureNameForXmlValueConversion(string name)
			{
				// The name is stored as given, with no check at this point.
				XmlHelper.CultureNameForXmlValueConversion = name;
				return this;
			}
		}
	}
}
