using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ORMSupportClasses.Miscellaneous;
#if NETCORE
using BRINENOR.EldeRia.Pro.ORMSupportClasses.NetCore.Extensions;
#endif

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Helper class which stores a DbProviderFactory instance plus some helper code to be able to setup a DbParameter
	/// using DbProviderSpecific params. For example in MySql, the available params are defined in the MySqlDbType enumeration. This class
	/// has helper methods to be able to retrieve a particular enum value using an in parameter list of type string and to set the
	/// parameter value using a generic DbParameter instance and an in parameter of type int, e.g. using reflection.
	/// </summary>
	public class DbProviderFactoryInfo
	{
		#region Class Member Declarations
		private static readonly Dictionary<string, DbProviderFactory> _mergedDbProviderFactories = new Dictionary<string, DbProviderFactory>();
		private readonly Dictionary<string, Enum> _providerDbTypePerName = new Dictionary<string, Enum>();
		private DbProviderFactory _factoryToUse;
		private DbProviderFactory _factoryForReflection;
		private Setter _setterFunc;
		private Type _providerDbTypeEnumType;
		private string _dbProviderFactoryInvariantName;
		private string _dbProviderSpecificEnumTypeName;
		private string _dbProviderSpecificEnumTypePropertyName;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public DbProviderFactoryInfo()
		{
			// zero out some members
			_providerDbTypePerName = new Dictionary<string, Enum>();
			_dbProviderFactoryInvariantName = string.Empty;
			_dbProviderSpecificEnumTypePropertyName = string.Empty;
			_dbProviderSpecificEnumTypeName = string.Empty;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Merges the DbProviderFactory instances specified, keyed on invariant name, with the factories known to all instances: FactoryToUse
		/// looks there first before asking DbProviderFactories. A factory with an invariant name known already replaces the known one.
		/// </summary>
		/// <param name="factories">The factories to merge. Can be null.</param>
		public static void MergeDbProviderFactories(Dictionary<string, DbProviderFactory> factories)
		{
			if(factories == null)
			{
				return;
			}
			lock(_mergedDbProviderFactories)
			{
				foreach(var pair in factories)
				{
					_mergedDbProviderFactories[pair.Key] = pair.Value;
				}
			}
		}


		/// <summary>
		/// Sets the db provider factory parameters.
		/// </summary>
		/// <param name="dbProviderFactoryInvariantName">Name of the db provider factory invariant.</param>
		/// <param name="dbProviderSpecificEnumTypeName">Name of the db provider specific enum type.</param>
		/// <param name="dbProviderSpecificEnumTypePropertyName">Name of the db provider specific enum type property.</param>
		public void SetDbProviderFactoryParameterData(string dbProviderFactoryInvariantName, string dbProviderSpecificEnumTypeName, string dbProviderSpecificEnumTypePropertyName)
		{
			_factoryToUse = null;
			_factoryForReflection = null;
			_dbProviderFactoryInvariantName = dbProviderFactoryInvariantName;
			_dbProviderSpecificEnumTypeName = dbProviderSpecificEnumTypeName;
			_dbProviderSpecificEnumTypePropertyName = dbProviderSpecificEnumTypePropertyName;
			this.InitializeEnumTypeCache();
		}
		

		/// <summary>
		/// Sets the db provider factory parameters.
		/// </summary>
		/// <param name="dbProviderFactoryInvariantName">Name of the db provider factory invariant.</param>
		/// <param name="dbProviderSpecificEnumType">the type of the db provider specific enum to use</param>
		/// <param name="dbProviderSpecificEnumTypePropertyName">Name of the db provider specific enum type property.</param>
		public void SetDbProviderFactoryParameterData(string dbProviderFactoryInvariantName, Type dbProviderSpecificEnumType, string dbProviderSpecificEnumTypePropertyName)
		{
			_factoryToUse = null;
			_factoryForReflection = null;
			_dbProviderFactoryInvariantName = dbProviderFactoryInvariantName;
			_dbProviderSpecificEnumTypeName = string.Empty;
			_providerDbTypeEnumType = dbProviderSpecificEnumType;
			_dbProviderSpecificEnumTypePropertyName = dbProviderSpecificEnumTypePropertyName;
			this.InitializeEnumTypeCache();
		}
		

		/// <summary>
		/// Sets the type of the parameter. Uses the DbProviderSpecificEnum value with name parameterType. This method will do nothing if
		/// parameterType isn't found in the cached Enum values retrieved from the enum identifier by the provider info.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <param name="parameterType">Type of the parameter.</param>
		public void SetParameterType(DbParameter parameter, string parameterType)
		{
			Enum enumValue;
			if(_providerDbTypePerName.TryGetValue(parameterType, out enumValue))
			{
				_setterFunc(parameter, enumValue);
			}
		}


		/// <summary>
		/// Initializes the enum type cache.
		/// </summary>
		private void InitializeEnumTypeCache()
		{
			_providerDbTypePerName.Clear();

			DbProviderFactory factoryToUse = this.FactoryForReflection;
			Assembly assemblyToUse = factoryToUse.GetType().Assembly;
			if(_providerDbTypeEnumType == null)
			{
				if(!string.IsNullOrEmpty(_dbProviderSpecificEnumTypeName))
				{
					// init reflection helpers
					_providerDbTypeEnumType = assemblyToUse.GetType(_dbProviderSpecificEnumTypeName, true);
				}
				if(_providerDbTypeEnumType == null)
				{
					throw new ORMGeneralOperationException(string.Format("The Enum type name '{0}' is unknown in the assembly '{1}'", _dbProviderSpecificEnumTypeName, assemblyToUse.FullName));
				}
			}
			// cache all enum values.
			Array enumValues = Enum.GetValues(_providerDbTypeEnumType);
			foreach(int value in enumValues)
			{
				string enumValueName = Enum.GetName(_providerDbTypeEnumType, value);
				_providerDbTypePerName[enumValueName] = (Enum)Enum.ToObject(_providerDbTypeEnumType, value);
			}
			// cache property setter
			DbParameter tempParam = factoryToUse.CreateParameter();
			PropertyInfo typeProperty = tempParam.GetType().GetProperty(_dbProviderSpecificEnumTypePropertyName);
			if(typeProperty == null)
			{
				throw new ORMGeneralOperationException(string.Format("The property name '{0}' is unknown on the parameter class in the assembly '{1}'", _dbProviderSpecificEnumTypePropertyName, assemblyToUse.FullName));
			}
			_setterFunc = (Setter)DynamicMethodCompiler.CreateSetHandler<Setter>(tempParam.GetType(), typeProperty);
		}


		/// <summary>
		/// Unwraps the factory if it's a resilient provider factory. This is necessary for reflection.
		/// </summary>
		/// <param name="factory">The factory.</param>
		/// <returns></returns>
		private static DbProviderFactory UnwrapFactory(DbProviderFactory factory)
		{
			DbProviderFactory toReturn = factory;
			var factoryAsServiceProvider = factory as IServiceProvider;
			if(factoryAsServiceProvider != null)
			{
				// could be a resilient provider. As this interface's GetService method is invoked with a System.Type always, we do have to try a cast. 
				// The code is written in such a way that it always returns an option factory, but as we don't know what GetService can do, we have to 
				// try / catch this.
				try
				{
					var resilientFactory = factoryAsServiceProvider.GetService(factory.GetType()) as DbProviderFactory;
					toReturn = resilientFactory == null ? factory : UnwrapFactory(resilientFactory);
				}
				catch
				{
				}
			}
			return toReturn;
		}
		#endregion

		#region Class Property Declarations

		/// <summary>
		/// Gets the factory to use.
		/// </summary>
		public DbProviderFactory FactoryToUse
		{
			get
			{
				// fetch the factory from the invariant name set
				if(_factoryToUse == null)
				{
					if(string.IsNullOrEmpty(_dbProviderFactoryInvariantName))
					{
						throw new ORMGeneralOperationException("DbProviderFactoryInvariantName is set to an invalid provider factory name.");
					}
					lock(_mergedDbProviderFactories)
					{
						_mergedDbProviderFactories.TryGetValue(_dbProviderFactoryInvariantName, out _factoryToUse);
					}
					if(_factoryToUse == null)
					{
						_factoryToUse = DbProviderFactories.GetFactory(_dbProviderFactoryInvariantName);
					}
					this._factoryForReflection = UnwrapFactory(this._factoryToUse);
				}
				return _factoryToUse;
			}
		}

		/// <summary>
		/// Gets the factory for reflection. This is the factory object most suitable for reflection purposes. This will used unwrapping in case the FactoryToUse instance has
		/// been created by the micrsoft 'Entlib resilient provider factory', which is pointless for reflection. See code for more details.
		/// </summary>
		/// <value>
		/// The factory for reflection.
		/// </value>
		public DbProviderFactory FactoryForReflection
		{
			get
			{
				if(this._factoryForReflection == null)
				{
					// is done in the getter of FactoryToUse. 
					var temp = this.FactoryToUse;
				}
				return _factoryForReflection;
			}
		}
		#endregion
	}
}
