using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Knows the injectables (classes marked with DependencyInjectionInfoAttribute in the assemblies it was given) and produces the instances to
	/// inject into an object of a target type.
	/// </summary>
	internal class DependencyInjectionInfoProvider
	{
		#region Class Member Declarations
		private readonly object _semaphore = new object();
		private List<KeyValuePair<Type, DependencyInjectionInfoAttribute>> _injectables = new List<KeyValuePair<Type, DependencyInjectionInfoAttribute>>();
		private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
		private IServiceProvider _injectableProvider;
		private Action<IServiceProvider, IEntityCore>[] _injectingFuncs;
		private DependencyInjectionConfigInformation _discoveredFrom;
		#endregion

		#region Class Methods
		/// <summary>
		/// Discovers the injectables in the assemblies specified, in the namespaces which contain one of the fragments specified.
		/// </summary>
		/// <param name="assembliesWithInjectables">The assemblies.</param>
		/// <param name="namespaceFilterFragments">The namespace fragments; null or empty accepts every namespace.</param>
		internal void Init(IEnumerable<Assembly> assembliesWithInjectables, IEnumerable<string> namespaceFilterFragments)
		{
			List<string> fragments = namespaceFilterFragments == null ? new List<string>() : namespaceFilterFragments.ToList();
			var found = new List<KeyValuePair<Type, DependencyInjectionInfoAttribute>>();
			foreach(Assembly assembly in assembliesWithInjectables)
			{
				foreach(Type type in assembly.GetTypes())
				{
					if(!type.IsClass || type.IsAbstract || ((fragments.Count > 0) && !fragments.Any(f => (type.Namespace ?? string.Empty).Contains(f))))
					{
						continue;
					}
					foreach(DependencyInjectionInfoAttribute attribute in type.GetCustomAttributes(typeof(DependencyInjectionInfoAttribute), false))
					{
						found.Add(new KeyValuePair<Type, DependencyInjectionInfoAttribute>(type, attribute));
					}
				}
			}
			lock(_semaphore)
			{
				_injectables = found;
				_singletons.Clear();
				_discoveredFrom = null;
			}
		}


		/// <summary>
		/// Performs the automatic discovery (DependencyInjectionDiscoveryInformation) when it's switched on and hasn't run for its current
		/// configuration: the injectables of the entry assembly and of the configuration's additional assemblies, in the namespaces of its
		/// namespace filter fragments, are added to the known ones.
		/// </summary>
		private void DiscoverIfRequired()
		{
			DependencyInjectionConfigInformation configInformation = DependencyInjectionDiscoveryInformation.ConfigInformation;
			if(!DependencyInjectionDiscoveryInformation.PerformAutoDiscoveryDependencyInjectionInformation || (configInformation == null) ||
			   (configInformation == _discoveredFrom))
			{
				return;
			}
			List<Assembly> assemblies = new List<Assembly>(configInformation.AdditionalAssemblies);
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			if((entryAssembly != null) && !assemblies.Contains(entryAssembly))
			{
				assemblies.Add(entryAssembly);
			}
			List<KeyValuePair<Type, DependencyInjectionInfoAttribute>> known = _injectables;
			Init(assemblies, configInformation.NamespaceFilterFragments);
			lock(_semaphore)
			{
				_injectables.AddRange(known.Where(k => !_injectables.Contains(k)));
				_discoveredFrom = configInformation;
			}
		}


		/// <summary>
		/// Hands the entity specified to the injecting functions set with the service provider, which inject its services into it.
		/// </summary>
		/// <param name="entity">The entity.</param>
		internal void InjectThroughServiceProvider(IEntityCore entity)
		{
			IServiceProvider injectableProvider;
			Action<IServiceProvider, IEntityCore>[] injectingFuncs;
			lock(_semaphore)
			{
				injectableProvider = _injectableProvider;
				injectingFuncs = _injectingFuncs;
			}
			if((injectableProvider == null) || (injectingFuncs == null))
			{
				return;
			}
			foreach(Action<IServiceProvider, IEntityCore> injectingFunc in injectingFuncs)
			{
				injectingFunc(injectableProvider, entity);
			}
		}


		/// <summary>
		/// Sets the service provider and the functions which inject its services into an entity.
		/// </summary>
		/// <param name="injectableProvider">The service provider.</param>
		/// <param name="injectingFuncs">The injecting functions.</param>
		internal void Init(IServiceProvider injectableProvider, Action<IServiceProvider, IEntityCore>[] injectingFuncs)
		{
			lock(_semaphore)
			{
				_injectableProvider = injectableProvider;
				_injectingFuncs = injectingFuncs;
			}
		}


		/// <summary>
		/// Gets the instances to inject into an object of the type specified, per property name (after the automatic discovery, if switched on).
		/// </summary>
		/// <param name="targetType">The type of the object.</param>
		/// <returns>the instances per property name, or null if there's nothing to inject</returns>
		internal Dictionary<string, InjectionValue> GetInstancesToInject(Type targetType)
		{
			DiscoverIfRequired();
			Dictionary<string, InjectionValue> toReturn = null;
			lock(_semaphore)
			{
				foreach(var pair in _injectables)
				{
					DependencyInjectionInfoAttribute attribute = pair.Value;
					bool isTarget = (attribute.TargetType == targetType) ||
									((attribute.TargetKind == DependencyInjectionTargetKind.Hierarchy) && attribute.TargetType.IsAssignableFrom(targetType));
					PropertyInfo property = isTarget ? targetType.GetProperty(attribute.PropertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) : null;
					if(property == null)
					{
						continue;
					}
					object instance;
					if(attribute.ContextType == DependencyInjectionContextType.Singleton)
					{
						if(!_singletons.TryGetValue(pair.Key, out instance))
						{
							instance = Activator.CreateInstance(pair.Key);
							_singletons[pair.Key] = instance;
						}
					}
					else
					{
						instance = Activator.CreateInstance(pair.Key);
					}
					toReturn = toReturn ?? new Dictionary<string, InjectionValue>();
					toReturn[attribute.PropertyName] = new InjectionValue(property, instance);
				}
			}
			return toReturn;
		}
		#endregion

		#region Nested types
		/// <summary>
		/// An instance to inject and the property to set it in.
		/// </summary>
		internal class InjectionValue
		{
			/// <summary>CTor</summary>
			internal InjectionValue(PropertyInfo propertyToSet, object injectableObject)
			{
				this.PropertyToSet = propertyToSet;
				this.InjectableObject = injectableObject;
			}

			/// <summary>Gets the property to set.</summary>
			internal PropertyInfo PropertyToSet { get; private set; }
			/// <summary>Gets the instance to inject.</summary>
			internal object InjectableObject { get; private set; }
		}
		#endregion
	}
}
