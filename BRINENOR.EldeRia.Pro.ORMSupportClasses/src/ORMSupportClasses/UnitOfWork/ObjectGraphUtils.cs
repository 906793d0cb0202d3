using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The action-queue half of ObjectGraphUtils: the order of the inserts and updates a save of an entity graph runs (an entity after the
	/// entities it depends on), and the topology ordered list with the types the sort couldn't place.
	/// </summary>
	public partial class ObjectGraphUtils
	{
		#region Public Methods
		/// <summary>
		/// Produces the entities of the graph of the entity specified, each after the entities it depends on. Entities in a cycle of dependencies
		/// can't be ordered that way: their types are returned in fallOutTypes.
		/// </summary>
		/// <typeparam name="TEntity">The entity type.</typeparam>
		/// <param name="entityToExamine">The entity whose graph to order.</param>
		/// <param name="fallOutTypes">The types of the entities in a cycle of dependencies.</param>
		/// <returns>the ordered entities</returns>
		public List<TEntity> ProduceTopologyOrderedList<TEntity>(TEntity entityToExamine, out List<Type> fallOutTypes)
			where TEntity : class, IEntityCore
		{
			Dictionary<Guid, Dictionary<Guid, TEntity>> adjacencyLists = new Dictionary<Guid, Dictionary<Guid, TEntity>>();
			Dictionary<Guid, TEntity> recursed = new Dictionary<Guid, TEntity>();
			this.ProduceAdjacencyLists<TEntity>(entityToExamine, adjacencyLists, recursed);
			fallOutTypes = new List<Type>();
			HashSet<Guid> onStack = new HashSet<Guid>();
			HashSet<Guid> visited = new HashSet<Guid>();
			List<TEntity> toReturn = new List<TEntity>();
			foreach(TEntity entity in recursed.Values)
			{
				if(!visited.Contains(entity.ObjectID))
				{
					SortAndFindCycles(entity, adjacencyLists, visited, onStack, toReturn, fallOutTypes);
				}
			}
			return toReturn;
		}
		#endregion

		#region Private internal Methods
		/// <summary>
		/// Determines the inserts and updates of the graph of the entity specified, in topology order: a new entity goes into the insert queue, a
		/// changed one into the update queue (the entity specified with the update restriction); entities already queued are skipped.
		/// </summary>
		/// <typeparam name="TEntity">The entity type.</typeparam>
		/// <param name="entityToSave">The entity whose graph to save.</param>
		/// <param name="updateRestriction">The update restriction of the entity specified. Can be null.</param>
		/// <param name="insertQueue">The insert queue.</param>
		/// <param name="updateQueue">The update queue.</param>
		/// <param name="inQueue">The entities queued so far, per object id.</param>
		/// <param name="refetchAfterAction">Not used: a saved SelfServicing entity refetches itself when read.</param>
		/// <param name="entitiesInGraph">The entities of the graph, per object id.</param>
		internal void DetermineActionQueues<TEntity>(TEntity entityToSave, IPredicate updateRestriction, ref List<ActionQueueElement<TEntity>> insertQueue,
													 ref List<ActionQueueElement<TEntity>> updateQueue, ref Dictionary<Guid, TEntity> inQueue, bool refetchAfterAction,
													 out Dictionary<Guid, object> entitiesInGraph)
			where TEntity : class, IEntityCore
		{
			entitiesInGraph = new Dictionary<Guid, object>();
			foreach(TEntity entity in this.ProduceTopologyOrderedList<TEntity>(entityToSave))
			{
				entitiesInGraph[entity.ObjectID] = entity;
				if(inQueue.ContainsKey(entity.ObjectID))
				{
					continue;
				}
				if(entity.IsNew)
				{
					insertQueue.Add(new ActionQueueElement<TEntity>(entity, null));
					inQueue.Add(entity.ObjectID, entity);
				}
				else if(entity.IsDirty)
				{
					updateQueue.Add(new ActionQueueElement<TEntity>(entity, (entity == entityToSave) ? updateRestriction : null));
					inQueue.Add(entity.ObjectID, entity);
				}
			}
		}


		/// <summary>
		/// Depth-first topology sort which records the types of the entities met again while their own dependencies are still being visited.
		/// </summary>
		private static void SortAndFindCycles<TEntity>(TEntity toSort, Dictionary<Guid, Dictionary<Guid, TEntity>> adjacencyLists, HashSet<Guid> visited,
													   HashSet<Guid> onStack, List<TEntity> orderedList, List<Type> fallOutTypes)
			where TEntity : class, IEntityCore
		{
			visited.Add(toSort.ObjectID);
			onStack.Add(toSort.ObjectID);
			foreach(TEntity dependency in adjacencyLists[toSort.ObjectID].Values)
			{
				if(onStack.Contains(dependency.ObjectID))
				{
					if(!fallOutTypes.Contains(dependency.GetType()))
					{
						fallOutTypes.Add(dependency.GetType());
					}
				}
				else if(!visited.Contains(dependency.ObjectID))
				{
					SortAndFindCycles(dependency, adjacencyLists, visited, onStack, orderedList, fallOutTypes);
				}
			}
			onStack.Remove(toSort.ObjectID);
			orderedList.Add(toSort);
		}
		#endregion
	}
}
