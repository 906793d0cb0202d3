using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.FactoryClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Singleton which holds the single field info provider instance used by the generated code.</summary>
	internal sealed class FieldInfoProviderSingleton
	{
		private static readonly IFieldInfoProvider _providerInstance;

		/// <summary>
		/// Private so that no second instance can be created.
		/// </summary>
		private FieldInfoProviderSingleton()
		{
		}

		static FieldInfoProviderSingleton()
		{ 
			// The static constructor runs once per AppDomain before first use, so every caller
			// shares this one provider instance.
			_providerInstance = new FieldInfoProviderCore();
			// __ELDERIAPRO_USER_CODE_REGION_START FieldInfoProviderSingleton_InitCode
			// __ELDERIAPRO_USER_CODE_REGION_END
		}
        
		/// <summary>
		/// Always returns the same instance; the static constructor has already set it before this
		/// runs.
		/// </summary>
		public static IFieldInfoProvider GetInstance()
		{ 
			return _providerInstance;
		}
		
		// __ELDERIAPRO_USER_CODE_REGION_START CustomMethods
		// __ELDERIAPRO_USER_CODE_REGION_END
	}
}
