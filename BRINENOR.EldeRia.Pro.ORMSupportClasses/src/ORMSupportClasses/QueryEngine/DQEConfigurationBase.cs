using System;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the configuration classes of the dynamic query engines. The values stored here (catalog and schema name overwrites, extra
	/// DbProviderFactory instances) are applied by the engine when <see cref="Configure"/> is called, which RuntimeConfiguration.ConfigureDQE does
	/// after the calling code has set up the configuration.
	/// </summary>
	public abstract class DQEConfigurationBase
	{
		#region Class Member Declarations
		private readonly Dictionary<string, string> _catalogNameOverwriteValues = new Dictionary<string, string>();
		private readonly Dictionary<string, string> _schemaNameOverwriteValues = new Dictionary<string, string>();
		private readonly Dictionary<string, DbProviderFactory> _dbProviderFactoryValues = new Dictionary<string, DbProviderFactory>();
		#endregion


		#region Class Method Declarations
		/// <summary>
		/// Applies this configuration to the dynamic query engine it's for.
		/// </summary>
		protected internal abstract void Configure();


		/// <summary>
		/// Stores a catalog name overwrite: the catalog fromName is replaced with toName in queries. "*" as fromName overwrites every catalog name.
		/// Storing the same fromName again replaces the earlier overwrite.
		/// </summary>
		/// <param name="fromName">The name to overwrite.</param>
		/// <param name="toName">The name to use instead. An empty string removes the catalog from object names.</param>
		/// <exception cref="ArgumentNullException">fromName or toName is null</exception>
		protected void StoreCatalogNameOverwrite(string fromName, string toName)
		{
			StoreNameOverwrite(_catalogNameOverwriteValues, fromName, toName);
		}


		/// <summary>
		/// Stores a schema name overwrite: the schema fromName is replaced with toName in queries. "*" as fromName overwrites every schema name.
		/// Storing the same fromName again replaces the earlier overwrite.
		/// </summary>
		/// <param name="fromName">The name to overwrite.</param>
		/// <param name="toName">The name to use instead. An empty string removes the schema from object names.</param>
		/// <exception cref="ArgumentNullException">fromName or toName is null</exception>
		protected void StoreSchemaNameOverwrite(string fromName, string toName)
		{
			StoreNameOverwrite(_schemaNameOverwriteValues, fromName, toName);
		}


		/// <summary>
		/// Creates an instance of the DbProviderFactory type specified and stores it under the invariant name specified.
		/// </summary>
		/// <param name="factoryType">Type of the factory. Has to have a public parameterless constructor.</param>
		/// <param name="invariantName">The invariant name.</param>
		/// <exception cref="ArgumentNullException">factoryType or invariantName is null</exception>
		/// <exception cref="ArgumentOutOfRangeException">factoryType isn't a DbProviderFactory with a public parameterless constructor</exception>
		protected void StoreDbProviderFactoryRegistration(Type factoryType, string invariantName)
		{
			if(factoryType == null)
			{
				throw new ArgumentNullException("factoryType");
			}
			if(invariantName == null)
			{
				throw new ArgumentNullException("invariantName");
			}
			if(!typeof(DbProviderFactory).IsAssignableFrom(factoryType) || (factoryType.GetConstructor(Type.EmptyTypes) == null))
			{
				throw new ArgumentOutOfRangeException("factoryType", string.Format("The type '{0}' isn't a DbProviderFactory with a public parameterless constructor.", factoryType.FullName));
			}
			_dbProviderFactoryValues[invariantName] = (DbProviderFactory)Activator.CreateInstance(factoryType);
		}


		/// <summary>
		/// Stores the name overwrite specified in the dictionary specified.
		/// </summary>
		/// <param name="overwrites">The overwrites.</param>
		/// <param name="fromName">The name to overwrite.</param>
		/// <param name="toName">The name to use instead.</param>
		private static void StoreNameOverwrite(Dictionary<string, string> overwrites, string fromName, string toName)
		{
			if(fromName == null)
			{
				throw new ArgumentNullException("fromName");
			}
			if(toName == null)
			{
				throw new ArgumentNullException("toName");
			}
			overwrites[fromName] = toName;
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the catalog name overwrites stored, from name to new name.
		/// </summary>
		protected Dictionary<string, string> CatalogNameOverwriteValues
		{
			get { return _catalogNameOverwriteValues; }
		}


		/// <summary>
		/// Gets the schema name overwrites stored, from name to new name.
		/// </summary>
		protected Dictionary<string, string> SchemaNameOverwriteValues
		{
			get { return _schemaNameOverwriteValues; }
		}


		/// <summary>
		/// Gets the DbProviderFactory instances stored, per invariant name.
		/// </summary>
		protected Dictionary<string, DbProviderFactory> DbProviderFactoryValues
		{
			get { return _dbProviderFactoryValues; }
		}
		#endregion
	}
}
