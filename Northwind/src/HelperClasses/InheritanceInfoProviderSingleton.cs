using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.FactoryClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Singleton which holds the single inheritance info provider instance used by the generated code.</summary>
	internal sealed class InheritanceInfoProviderSingleton
	{
		private static readonly IInheritanceInfoProvider _providerInstance;

		/// <summary>
		/// Private so that no second instance can be created.
		/// </summary>
		private InheritanceInfoProviderSingleton()
		{
		}

		static InheritanceInfoProviderSingleton()
		{ 
			// The static constructor runs once per AppDomain before first use, so every caller
			// shares this one provider instance.
			_providerInstance = new InheritanceInfoProviderCore();
			// __ELDERIAPRO_USER_CODE_REGION_START InheritanceInfoProviderSingleton_InitCode
			// __ELDERIAPRO_USER_CODE_REGION_END
		}
        
		/// <summary>
		/// Always returns the same instance; the static constructor has already set it before this
		/// runs.
		/// </summary>
		public static IInheritanceInfoProvider GetInstance()
		{ 
			return _providerInstance;
		}
		
		// __ELDERIAPRO_USER_CODE_REGION_START CustomMethods
		// __ELDERIAPRO_USER_CODE_REGION_END
	}
}
