namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	public static class DependencyInjectionInfoProviderSingleton
	{
		private static readonly DependencyInjectionInfoProvider _instance;
		
		
		/// <summary>
		/// The static constructor runs once, on first use of this class, so every caller shares one
		/// provider instance.
		/// </summary>
		static DependencyInjectionInfoProviderSingleton()
		{
			_instance = new DependencyInjectionInfoProvider();
		}


		/// <summary>
		/// Gets the default instance of the DependencyInjectionInfoProvider
		/// </summary>
		/// <returns>Instance of the DependencyInjectionInfoProvider</returns>
		internal static DependencyInjectionInfoProvider GetInstance()
		{
			return _instance;
		}


		/// <summary>
		/// Performs the actual dependency injection for the instance passed in.
		/// </summary>
		/// <param name="injectionTarget">The target to inject objects in</param>
		public static void PerformDependencyInjection(object injectionTarget)
		{
			// injectionTarget must not be null, because GetType would throw. A null result means
			// nothing is injected.
			var instancesToInject = GetInstance().GetInstancesToInject(injectionTarget.GetType());
			if(instancesToInject!=null)
			{
				// The switch is read once, so every injection in this call uses the same
				// verbosity.
				bool isVerbose = TraceHelper.GeneralSwitch.TraceVerbose;
				foreach(var pair in instancesToInject)
				{
					// The value is set before tracing, so a failing SetValue throws and leaves no
					// trace line.
					pair.Value.PropertyToSet.SetValue(injectionTarget, pair.Value.InjectableObject, null);
					if(isVerbose)
					{
						string injectedObjectTypeName = "<null>";
						if(pair.Value.InjectableObject != null)
						{
							injectedObjectTypeName = pair.Value.InjectableObject.GetType().FullName;
						}
						TraceHelper.WriteLineIf(isVerbose, 
													string.Format("Injected instance of type '{0}' into property '{1}' of instance of type '{2}'", 
													injectedObjectTypeName, pair.Key, injectionTarget.GetType().FullName));
					}
				}
			}
			// an entity is also handed to the injecting functions set with a service provider (RuntimeConfiguration.SetDependencyInjectionInfo).
			IEntityCore entity = injectionTarget as IEntityCore;
			if(entity != null)
			{
				GetInstance().InjectThroughServiceProvider(entity);
			}
		}
	}
}
