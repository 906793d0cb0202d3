using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Graph utility object which is responsible for producing ordered lists out of an object graph.</summary>
	/// <remarks>This class is one instance class, create an instance and call the methods. Methods are instance method
	/// and not static as some of them are recursive.</remarks>
	public partial class ObjectGraphUtils
	{
		#region Class Member Declarations
		#endregion

		#region Public Methods

		/// <summary>
		/// Produces a collection of collections (references) out of the given entity collection, by decomposing
		/// the graph. All entity collections returned are references which can be manipulated, e.g. to save
		/// the graph using one of the produced topological order lists.
		/// </summary>
		/// <typeparam name="TCollection">type of collection to produce</typeparam>
		/// <param name="collection">the collection to decompose</param>
		/// <returns>a dictionary with 1 collection per entity type in the graph including the graph itself, all as references / live objects, not copied instances.</returns>
		public Dictionary<Type, TCollection> ProduceCollectionsPerTypeFromGraph<TCollection>(TCollection collection)
				where TCollection : IEntityCollectionCore
		{
			// A single collection is wrapped in a one-element array so both overloads share the
			// same decomposition.
			return this.ProduceCollectionsPerTypeFromGraph<TCollection>(new TCollection[1] { collection });
		}


		/// <summary>
		/// Produces a collection of collections (references) out of the given entity collections, by decomposing
		/// the graph. All entity collections returned are references which can be manipulated, e.g. to save
		/// the graph using one of the produced topological order lists.
		/// </summary>
		/// <typeparam name="TCollection">type of collection to produce</typeparam>
		/// <param name="collections">the collections to decompose</param>
		/// <returns>a dictionary with 1 collection per entity type in the graph(s), all as references / live objects, not copied instances.</returns>
		public Dictionary<Type, TCollection> ProduceCollectionsPerTypeFromGraph<TCollection>(TCollection[] collections)
			where TCollection : IEntityCollectionCore
		{
			Dictionary<Type, TCollection> toReturn = new Dictionary<Type, TCollection>();
			Dictionary<Guid, Dictionary<Guid, IEntityCore>> adjacencyLists = new Dictionary<Guid, Dictionary<Guid, IEntityCore>>();
			Dictionary<Guid, IEntityCore> recursed = new Dictionary<Guid, IEntityCore>();
			IEntityCollectionCore col;
			foreach(TCollection rootCollection in collections)
			{
				col = rootCollection;
				// An entity already reached through an earlier root, or through another entity in
				// the same collection, is skipped. Its whole sub-graph was explored then.
				foreach(IEntityCore entity in col)
				{
					// only start working on entities which weren't already worked on, which has the side-effect
					// that each sub-graph only is explored once.
					if(!recursed.ContainsKey(entity.ObjectID))
					{
						// fires recursion
						this.ProduceAdjacencyLists<IEntityCore>(entity, adjacencyLists, recursed);
					}
				}
			}

			// decompose the recursed dictionary into collections per type. As we already have all entities in particular
			// collections, we can simply iterate over the key value pairs in recursed and per entity, determine if the
			// collection for the entity's type is already created. if so, add the entity to the collection, if not,
			// create the collection first and then add the entity to the collection.
			TCollection col4Type;
			// Each entity appears in exactly one collection, because recursed holds every instance
			// once.
			foreach(KeyValuePair<Guid, IEntityCore> entityKVP in recursed)
			{
				// Grouping uses the runtime type, so each subtype in an inheritance hierarchy gets
				// its own collection, separate from its supertype.
				if(!toReturn.TryGetValue(entityKVP.Value.GetType(), out col4Type))
				{
					// The cast throws InvalidCastException if the factory's collection type is not
					// TCollection. Entities within a collection follow dictionary enumeration
					// order, which is not graph order.
					col4Type = (TCollection)entityKVP.Value.GetEntityFactory().CreateEntityCollection();
					toReturn.Add(entityKVP.Value.GetType(), col4Type);
				}
				col4Type.Add(entityKVP.Value);
			}
			return toReturn;
		}


		/// <summary>
		/// Produces a topology ordered list out of the given entity. This list can be used to save the full
		/// object graph containing the entityToExamine object. Cyclic relations are not taken into account. 
		/// </summary>
		/// <typeparam name="TEntity">type of the entity to examine</typeparam>
		/// <param name="entityToExamine">the entity to examine</param>
		/// <returns>returns a topology ordered list, each entity after the entities it depends on, which can be used
		/// to save the full-graph including the entity parameter to the database without violating or
		/// dependencies. The list might contain double entries so implement correct checks in the save
		/// routine to prevent wasting of time and bandwidth.</returns>
		public List<TEntity> ProduceTopologyOrderedList<TEntity>(TEntity entityToExamine)
			where TEntity:class, IEntityCore
		{
			// create an adjacency list for every visited vertex (= entity) in the graph
			// we store the adjacency list per vertex in another dictionary and thus need a lookup structure, which is
			// created when the vertex recursion routine is called (thus before the first vertex is examined). An 
			// adjacency list is stored in a dictionary as we don't want double entries in the list.
			Dictionary<Guid, Dictionary<Guid, TEntity>> adjacencyLists = new Dictionary<Guid, Dictionary<Guid, TEntity>>();
			// Both dictionaries are keyed on ObjectID, so the same instance reached along several
			// paths is stored only once, and an entity's dependencies follow from ObjectIDs, not
			// from field values.
			Dictionary<Guid, TEntity> recursed = new Dictionary<Guid, TEntity>();

			// produce the lists
			this.ProduceAdjacencyLists<TEntity>(entityToExamine, adjacencyLists, recursed);
			
			// create a topology sorted list from the set of adjacency lists. Keep track of the entities which already are put on the list
			Dictionary<Guid, TEntity> visited = new Dictionary<Guid, TEntity>();
			List<TEntity> toReturn = new List<TEntity>();
			// Starting a sort from every recursed entity, not only from entityToExamine, puts
			// entities on the list that no adjacency list leads to, such as the root of the graph
			// when nothing points at it.
			foreach(TEntity key in recursed.Values)
			{
				// start at the vertex, do only if not already visited: key is value as we only stored vertices in the dictionary so we can easily check 
				// for visited state.
				if(!visited.ContainsKey(key.ObjectID))
				{
					// fire recursive sort routine
					this.PerformTopologySort<TEntity>(key, adjacencyLists, visited, toReturn);
				}
			}
			// Post-order output: for an owner O, every entity in O's adjacency list is added
			// before O, so the first element has no unsaved dependency. In a cyclic graph the
			// visited check ends the recursion, but one edge of each cycle is then not honoured.
			return toReturn;
		}


		/// <summary>
		/// Recursive routine to sort vertices in the adjacency lists topologically
		/// </summary>
		/// <typeparam name="TEntity">type of the entity to recurse</typeparam>
		/// <param name="toSort">To sort.</param>
		/// <param name="adjacencyLists">The adjacency lists.</param>
		/// <param name="visited">The visited.</param>
		/// <param name="orderedList">The ordered list.</param>
		/// <remarks>implementation based on the algorithm in 'Introduction to Algorithms'.</remarks>
		public void PerformTopologySort<TEntity>(TEntity toSort, Dictionary<Guid, Dictionary<Guid, TEntity>> adjacencyLists, 
													Dictionary<Guid, TEntity> visited, List<TEntity> orderedList)
			where TEntity:class, IEntityCore
		{
			// mark this vertex as visited
			visited.Add(toSort.ObjectID, default(TEntity));

			// visit all vertices of the adjacency list
			Dictionary<Guid, TEntity> al = adjacencyLists[toSort.ObjectID];
			// The recursion depth equals the longest unvisited chain, so a very long chain of
			// linked entities gives a deep call stack. Nothing here modifies adjacencyLists, so
			// enumerating al during recursion is allowed.
			foreach(TEntity dependency in al.Values)
			{
				// visit it if not yet visited
				if(!visited.ContainsKey(dependency.ObjectID))
				{
					// fire recursion
					this.PerformTopologySort<TEntity>(dependency, adjacencyLists, visited, orderedList);
				}
			}

			// finished with vertex, put it on the ordered list
			orderedList.Add(toSort);
		}


		/// <summary>
		/// Produces the adjacency lists, based on the entity to examine. The routine is recursive and should
		/// not be called by the user. Always work with an empty list and dictionary.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <param name="entityToExamine">The entity to examine.</param>
		/// <param name="adjacencyLists">The adjacency lists.</param>
		/// <param name="recursed">The recursed.</param>
		public void ProduceAdjacencyLists<TEntity>(TEntity entityToExamine, Dictionary<Guid, Dictionary<Guid, TEntity>> adjacencyLists, 
													Dictionary<Guid, TEntity> recursed)
			where TEntity:class, IEntityCore
		{
			// obtain the related entities and the member entity collections of the entity to examine.
			IEnumerable<IEntityCore> entitiesDependingOnThis = entityToExamine.GetDependingRelatedEntities();
			IEnumerable<IEntityCore> entitiesDependedOn = entityToExamine.GetDependentRelatedEntities();
			IEnumerable<IEntityCollectionCore> entityCollectionsDependingOn = entityToExamine.GetMemberEntityCollections();
			
			// add this entity to the recursed
			recursed.Add(entityToExamine.ObjectID, entityToExamine);

			// initialize this entity to have a basic adjacency list, that is, an empty list
			GetOrCreateAdjacencyList(entityToExamine.ObjectID, adjacencyLists);

			// entities the current entity depends on		
			List<TEntity> relatedEntitiesToExamine = new List<TEntity>();
			TEntity entity;
			foreach(IEntityCore eo in entitiesDependedOn)
			{
				// The direct cast throws InvalidCastException if a related entity is not a
				// TEntity. Callers using IEntityCore as TEntity never hit this.
				entity = (TEntity)eo;
				relatedEntitiesToExamine.Add(entity);
				// Edge direction: the related entity goes into the current entity's list, so the
				// sort places it before the current entity.
				this.AddToAdjacencyList(entity, entityToExamine, adjacencyLists);
			}

			// entities which are depending on the current entity
			TEntity dependingEntity;
			foreach(IEntityCore eo in entitiesDependingOnThis)
			{
				dependingEntity = (TEntity)eo;
				relatedEntitiesToExamine.Add(dependingEntity);
				// Reverse direction: the current entity goes into the list of the entity which
				// depends on it.
				this.AddToAdjacencyList(entityToExamine, dependingEntity, adjacencyLists);
			}

			// related entities (members) to which the current entity is the parent of, e.g. orderdetails is the member
			// of orders.
			foreach(IEntityCollectionCore dependent in entityCollectionsDependingOn)
			{
				foreach(TEntity relatedEntity in dependent)
				{
					relatedEntitiesToExamine.Add(relatedEntity);
					// Same direction as the loop above: the current entity (the parent) goes into
					// each member's list, so the parent is ordered before its members, e.g. an
					// order before its order details.
					this.AddToAdjacencyList(entityToExamine, relatedEntity, adjacencyLists);
				}
			}

			// and call recursively the set
			foreach(TEntity currentRelatedEntity in relatedEntitiesToExamine)
			{
				// verify: a -[mem]- b -[mem]- a, would lead to infinite recursion as each object has the other in its member, so we're missing break points.
				if(!recursed.ContainsKey(currentRelatedEntity.ObjectID))
				{
					// Neighbours are collected first and recursed afterwards, so all three edge
					// kinds of this entity are recorded before any deeper entity is examined.
					this.ProduceAdjacencyLists<TEntity>(currentRelatedEntity, adjacencyLists, recursed);
				}
			}
		}


		/// <summary>
		/// Sets the action queues associated with the entity and the graph reachable from the entity. There are two action queue lists, one list
		/// will contain all insert actions per topological order and the other will do the same, but then for updates. Series of insert actions or
		/// update actions can be aggregated into bulk operations for better performance.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <param name="entityToSave">The entity to save.</param>
		/// <param name="insertQueue">The insert queue.</param>
		/// <param name="updateQueue">The update queue.</param>
		public void DetermineActionQueues<TEntity>(TEntity entityToSave, ref List<ActionQueueElement<TEntity>> insertQueue, 
													ref List<ActionQueueElement<TEntity>> updateQueue)
			where TEntity:class, IEntityCore
		{
			this.DetermineActionQueues<TEntity>(entityToSave, ref insertQueue, ref updateQueue, false);
		}


		/// <summary>
		/// Sets the action queues associated with the entity and the graph reachable from the entity. There are two action queue lists, one list
		/// will contain all insert actions per topological order and the other will do the same, but then for updates. Series of insert actions or
		/// update actions can be aggregated into bulk operations for better performance.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <param name="entityToSave">The entity to save.</param>
		/// <param name="insertQueue">The insert queue.</param>
		/// <param name="updateQueue">The update queue.</param>
		/// <param name="refetchAfterAction">if set to <c>true</c>, the action will refetch the entity after the action.</param>
		public void DetermineActionQueues<TEntity>(TEntity entityToSave, ref List<ActionQueueElement<TEntity>> insertQueue, 
													ref List<ActionQueueElement<TEntity>> updateQueue, bool refetchAfterAction)
			where TEntity:class, IEntityCore
		{
			// The null is cast to IPredicate to pick the overload with an update restriction,
			// which here means no restriction.
			this.DetermineActionQueues(entityToSave, (IPredicate)null, ref insertQueue, ref updateQueue, refetchAfterAction);
		}


		/// <summary>
		/// Sets the action queues associated with the entity and the graph reachable from the entity. There are two action queue lists, one list
		/// will contain all insert actions per topological order and the other will do the same, but then for updates. Series of insert actions or
		/// update actions can be aggregated into bulk operations for better performance.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <param name="entityToSave">The entity to save.</param>
		/// <param name="updateRestriction">restriction which has to be met for update operations. if null, the fk fields of all entities which have to be saved are computed. If not null, that
		/// value is supplied for an update query.</param>
		/// <param name="insertQueue">The insert queue.</param>
		/// <param name="updateQueue">The update queue.</param>
		public void DetermineActionQueues<TEntity>(TEntity entityToSave, IPredicate updateRestriction, 
													ref List<ActionQueueElement<TEntity>> insertQueue, ref List<ActionQueueElement<TEntity>> updateQueue)
			where TEntity:class, IEntityCore
		{
			this.DetermineActionQueues(entityToSave, updateRestriction, ref insertQueue, ref updateQueue, false);
		}


		/// <summary>
		/// Sets the action queues associated with the entity and the graph reachable from the entity. There are two action queue lists, one list
		/// will contain all insert actions per topological order and the other will do the same, but then for updates. Series of insert actions or
		/// update actions can be aggregated into bulk operations for better performance.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <param name="entityToSave">The entity to save.</param>
		/// <param name="updateRestriction">restriction which has to be met for update operations. if null, the fk fields of all entities which have to be saved are computed. If not null, that
		/// value is supplied for an update query.</param>
		/// <param name="insertQueue">The insert queue.</param>
		/// <param name="updateQueue">The update queue.</param>
		/// <param name="refetchAfterAction">if set to true, the action will refetch the fields after it is ready</param>
		public void DetermineActionQueues<TEntity>(TEntity entityToSave, IPredicate updateRestriction, 
													ref List<ActionQueueElement<TEntity>> insertQueue, ref List<ActionQueueElement<TEntity>> updateQueue, 
															bool refetchAfterAction)
			where TEntity:class, IEntityCore
		{
			// the list with all processed entity instances in the graph.
			Dictionary<Guid, TEntity> inQueue = new Dictionary<Guid, TEntity>(512);

			// not used, but no overload.
			Dictionary<Guid, object> entitiesInGraph;
			// A fresh inQueue is passed, so nothing is shared with other calls. entitiesInGraph is
			// required by the signature only and is discarded.
			this.DetermineActionQueues(entityToSave, updateRestriction, ref insertQueue, ref updateQueue, 
						ref inQueue, refetchAfterAction, out entitiesInGraph);
		}

		
		/// <summary>
		/// Sets the action queues associated with the entities in the collection and the graph reachable from the entities. 
		/// There are two action queue lists, one list will contain all insert actions per topological order and the other will do the same, but then for updates. 
		/// Series of insert actions or update actions can be aggregated into bulk operations for better performance.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <typeparam name="TCollection">collection type to operate on</typeparam>
		/// <param name="entityCollectionToSave">The entity collection to save.</param>
		/// <param name="insertQueue">The insert queue.</param>
		/// <param name="updateQueue">The update queue.</param>
		public void DetermineActionQueues<TEntity, TCollection>(TCollection entityCollectionToSave, ref List<ActionQueueElement<TEntity>> insertQueue, 
													ref List<ActionQueueElement<TEntity>> updateQueue)
				where TEntity:class, IEntityCore
				where TCollection:class, IEntityCollectionCore
		{
			this.DetermineActionQueues<TEntity, TCollection>(entityCollectionToSave, ref insertQueue, ref updateQueue, false);
		}


		/// <summary>
		/// Sets the action queues associated with the entities in the collection and the graph reachable from the entities. 
		/// There are two action queue lists, one list will contain all insert actions per topological order and the other will do the same, but then for updates. 
		/// Series of insert actions or update actions can be aggregated into bulk operations for better performance.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <typeparam name="TCollection">collection type to operate on</typeparam>
		/// <param name="entityCollectionToSave">The entity collection to save.</param>
		/// <param name="insertQueue">The insert queue.</param>
		/// <param name="updateQueue">The update queue.</param>
		/// <param name="refetchAfterAction">if set to <c>true</c>, the action will refetch the entity after the action.</param>
		public void DetermineActionQueues<TEntity, TCollection>(TCollection entityCollectionToSave, ref List<ActionQueueElement<TEntity>> insertQueue, 
													ref List<ActionQueueElement<TEntity>> updateQueue, bool refetchAfterAction)
				where TEntity:class, IEntityCore
				where TCollection:class, IEntityCollectionCore
		{
			// The enter and exit trace lines bracket the whole queue build. An exception thrown
			// inside produces no exit line.
			TraceHelper.WriteLineIf(TraceHelper.PersistenceExecutionSwitch.TraceInfo, "ObjectGraphUtils.DetermineActionQueues(4)", "Method Enter");
			TraceHelper.WriteIf(TraceHelper.PersistenceExecutionSwitch.TraceVerbose, ((ICollectionMaintenance)entityCollectionToSave).GetEntityCollectionDescription(TraceHelper.PersistenceExecutionSwitch.TraceVerbose), "Active Entity Collection Description");
			
			// the list with all processed entity instances in the graph.
			Dictionary<Guid, TEntity> inQueue = new Dictionary<Guid, TEntity>(512);
			// The initial capacity of 512 only presizes the dictionary; larger graphs grow it as
			// needed.
			MergeableDictionary<Guid, object> dicToReturn = new MergeableDictionary<Guid, object>(512);
			
			Dictionary<Guid, object> entitiesInGraph;
			foreach(TEntity entityToSave in entityCollectionToSave)
			{
				// An entity already included in an earlier entity's graph is skipped, because its
				// actions were queued when that graph was processed.
				if(!dicToReturn.ContainsKey(entityToSave.ObjectID))
				{
					// inQueue is shared across all iterations, so entities already queued while
					// processing an earlier graph are known to each later call.
					this.DetermineActionQueues(entityToSave, (IPredicate)null, ref insertQueue, ref updateQueue, ref inQueue, refetchAfterAction, out entitiesInGraph);
					// The merged set accumulates every entity seen so far, and the check above
					// reads it.
					dicToReturn.MergeDictionary(entitiesInGraph);
				}
			}
			TraceHelper.WriteLineIf(TraceHelper.PersistenceExecutionSwitch.TraceInfo, "ObjectGraphUtils.DetermineActionQueues(4)", "Method Exit");
		}
		#endregion

		#region Private internal Methods

		/// <summary>
		/// Sets the action queues associated with the entity and the graph reachable from the entity. There are two action queue lists, one list
		/// will contain all insert actions per topological order and the other will do the same, but then for updates. Series of insert actions or
		/// update actions can be aggregated into bulk operations for better performance. This method can be used to save a collection of graphs,
		/// reusing the inQueue dictionary to avoid building a graph multiple times.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <param name="entityToSave">The entity to save.</param>
		/// <param name="updateRestriction">updateRestriction restriction which has to be met for update operations. if null, the fk fields of all entities which have to be saved are computed. If not null, that
		/// value is supplied for an update query.</param>
		/// <param name="insertQueue">The insert queue.</param>
		/// <param name="updateQueue">The update queue.</param>
		/// <param name="inQueue">The entities already in the queue.</param>
		/// <param name="entitiesInGraph">All entities in the graph, subtract the entities already in the queue to get all entities in the graph, without the entities in the queue.</param>
		internal void DetermineActionQueues<TEntity>(TEntity entityToSave, IPredicate updateRestriction, 
													ref List<ActionQueueElement<TEntity>> insertQueue, ref List<ActionQueueElement<TEntity>> updateQueue,
													ref Dictionary<Guid, TEntity> inQueue, out Dictionary<Guid, object> entitiesInGraph)
			where TEntity:class, IEntityCore
		{
			// Same as the overload with refetchAfterAction, with refetching off.
			this.DetermineActionQueues(entityToSave, updateRestriction, ref insertQueue, ref updateQueue, ref inQueue, false, out entitiesInGraph);
		}


		/// <summary>
		/// Adds the given entity to the given hashtable with adjacency lists, using the adjacencyListOwner entity as the key.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		/// <param name="toAdd">To add.</param>
		/// <param name="adjacencyListOwner">The adjacency list owner.</param>
		/// <param name="adjacencyLists">The adjacency lists.</param>
		private void AddToAdjacencyList<TEntity>(TEntity toAdd, TEntity adjacencyListOwner, Dictionary<Guid, Dictionary<Guid, TEntity>> adjacencyLists)
			where TEntity:class, IEntityCore
		{
			Dictionary<Guid, TEntity> al = GetOrCreateAdjacencyList(adjacencyListOwner.ObjectID, adjacencyLists);

			// Duplicate edges between the same pair are ignored, so one neighbour reached through
			// several relations appears once.
			if(!al.ContainsKey(toAdd.ObjectID))
			{
				al.Add(toAdd.ObjectID, toAdd);
			}
		}


		/// <summary>
		/// Will return the adjacency list associated with the objectId. If none stored for the given ID, a new list will be created.
		/// </summary>
		/// <param name="objectId">The object id.</param>
		/// <param name="adjacencyLists">The adjacency lists.</param>
		/// <returns>adjacency list, either an existing one or a new one created for the given objectId</returns>
		private static Dictionary<Guid, T> GetOrCreateAdjacencyList<T>(Guid objectId, Dictionary<Guid, Dictionary<Guid, T>> adjacencyLists)
		{
			// if nothing found, an empty list is created. 
			Dictionary<Guid, T> al = null;
			// TryGetValue leaves al null when the key is missing, which the following check relies
			// on to create and store a new list.
			adjacencyLists.TryGetValue(objectId, out al);
			if(al == null)
			{
				al = new Dictionary<Guid, T>();
				adjacencyLists.Add(objectId, al);
			}
			return al;
		}
		#endregion
	}
}
