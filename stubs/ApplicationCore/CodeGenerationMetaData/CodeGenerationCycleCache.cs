// Stand-in of the designer's application core (not among the sources): values kept over the whole code generation cycle
// (the run queue caches per group, the project files created).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// The cache of a code generation cycle.
	/// </summary>
	public class CodeGenerationCycleCache
	{
		#region Class Member Declarations
		private readonly Dictionary<string, Dictionary<string, object>> _runQueueCaches = new Dictionary<string, Dictionary<string, object>>();
		private readonly Dictionary<int, List<VsNetProjectReference>> _projectReferencesPerId = new Dictionary<int, List<VsNetProjectReference>>();
		#endregion


		/// <summary>
		/// Stores a copy of the run queue cache of a run (the generator clears and reuses its own dictionary per group).
		/// </summary>
		/// <param name="name">The name of the group (or project) the run was for.</param>
		/// <param name="cache">The run queue cache.</param>
		public void AddRunQueueCache(string name, Dictionary<string, object> cache)
		{
			_runQueueCaches[name ?? string.Empty] = new Dictionary<string, object>(cache);
		}


		/// <summary>
		/// Gets a value from the run queue cache stored under the name given.
		/// </summary>
		/// <param name="runqueueCacheKey">The name the run queue cache was stored under.</param>
		/// <param name="key">The key of the value.</param>
		/// <returns>the value, or null if not there</returns>
		public object GetValueFromCache(string runqueueCacheKey, string key)
		{
			Dictionary<string, object> cache;
			object toReturn;
			if(_runQueueCaches.TryGetValue(runqueueCacheKey ?? string.Empty, out cache) && cache.TryGetValue(key, out toReturn))
			{
				return toReturn;
			}
			return null;
		}


		/// <summary>
		/// Stores a project file created, under an ID other project files refer to it by.
		/// </summary>
		/// <param name="id">The ID.</param>
		/// <param name="toCache">The project file.</param>
		public void CacheVsNetProjectReferenceForId(int id, VsNetProjectReference toCache)
		{
			List<VsNetProjectReference> references;
			if(!_projectReferencesPerId.TryGetValue(id, out references))
			{
				references = new List<VsNetProjectReference>();
				_projectReferencesPerId.Add(id, references);
			}
			references.Add(toCache);
		}


		/// <summary>
		/// Gets the project files stored under the ID given.
		/// </summary>
		/// <param name="id">The ID.</param>
		/// <returns>the project files (empty if none)</returns>
		public List<VsNetProjectReference> GetCachedVsNetProjectReferencesForId(int id)
		{
			List<VsNetProjectReference> references;
			return _projectReferencesPerId.TryGetValue(id, out references) ? references : new List<VsNetProjectReference>();
		}
	}
}
