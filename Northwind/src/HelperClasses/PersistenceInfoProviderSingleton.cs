using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.FactoryClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Singleton which holds the single persistence info provider instance used by the generated code.</summary>
	internal sealed class PersistenceInfoProviderSingleton
	{
		private static readonly IPersistenceInfoProvider _providerInstance;

		/// <summary>
		/// Private so that no second instance can be created.
		/// </summary>
		private PersistenceInfoProviderSingleton()
		{
		}

		static PersistenceInfoProviderSingleton()
		{ 
			// The static constructor runs once per AppDomain before first use, so every caller
			// shares this one provider instance.
			_providerInstance = new PersistenceInfoProviderCore();
			// __ELDERIAPRO_USER_CODE_REGION_START PersistenceInfoProviderSingleton_InitCode
			// __ELDERIAPRO_USER_CODE_REGION_END
		}
        
		/// <summary>
		/// Always returns the same instance; the static constructor has already set it before this
		/// runs.
		/// </summary>
		public static IPersistenceInfoProvider GetInstance()
		{ 
			return _providerInstance;
		}
		
		// __ELDERIAPRO_USER_CODE_REGION_START CustomMethods
		// __ELDERIAPRO_USER_CODE_REGION_END
	}
}
