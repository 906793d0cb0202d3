using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The context of a DataScope: tracks the entities and collections attached to the scope or fetched into it, the entities marked for
	/// deletion and the entities removed from tracked collections, and fills the unit of work of a commit with them.
	/// </summary>
	public class DataScopeContext : Context
	{
		#region Class Member Declarations
		private readonly Dictionary<Guid, IEntityCore> _trackedEntities = new Dictionary<Guid, IEntityCore>();
		private readonly List<IEntityCollectionCore> _trackedCollections = new List<IEntityCollectionCore>();
		private readonly Dictionary<Guid, IEntityCore> _entitiesToDelete = new Dictionary<Guid, IEntityCore>();
		private readonly Dictionary<string, IEntityCollectionCore> _removalTrackers = new Dictionary<string, IEntityCollectionCore>();
		private readonly Dictionary<string, NavigatorAspectType> _navigatorAspects = new Dictionary<string, NavigatorAspectType>();
		private NavigatorAspectType _defaultNavigatorAspects;
		private UnitOfWork _lastUnitOfWork;
		private List<IEntityCore> _lastDeletedEntities = new List<IEntityCore>();
		#endregion

		#region Events
		/// <summary>Raised when an entity is added to the context (unless SuppressEvents is set).</summary>
		public event EventHandler EntityAdded;
		/// <summary>Raised when a property of a tracked entity changed (unless SuppressEvents is set); the sender is the entity.</summary>
		public event EventHandler TrackedElementChanged;
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the entity specified to the tracked entities.
		/// </summary>
		/// <param name="toAdd">The entity.</param>
		public override void Add(IEntityCore toAdd)
		{
			if((toAdd == null) || _trackedEntities.ContainsKey(toAdd.ObjectID))
			{
				return;
			}
			base.Add(toAdd);
			_trackedEntities.Add(toAdd.ObjectID, toAdd);
			INotifyPropertyChanged notifier = toAdd as INotifyPropertyChanged;
			if(notifier != null)
			{
				notifier.PropertyChanged += TrackedEntity_PropertyChanged;
			}
			if(!this.SuppressEvents && (this.EntityAdded != null))
			{
				this.EntityAdded(toAdd, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Adds the collection specified to the tracked collections: its entities, now and at commit time, are tracked.
		/// </summary>
		/// <param name="toAdd">The collection.</param>
		public void Add(IEntityCollectionCore toAdd)
		{
			if((toAdd == null) || _trackedCollections.Contains(toAdd))
			{
				return;
			}
			_trackedCollections.Add(toAdd);
			foreach(IEntityCore entity in toAdd)
			{
				Add(entity);
			}
		}


		/// <summary>
		/// Marks the entity specified for deletion.
		/// </summary>
		/// <param name="toDelete">The entity.</param>
		public void AddForDelete(IEntityCore toDelete)
		{
			if(toDelete != null)
			{
				_entitiesToDelete[toDelete.ObjectID] = toDelete;
			}
		}


		/// <summary>
		/// Marks the entities of the collection specified for deletion.
		/// </summary>
		/// <param name="toDelete">The collection.</param>
		public void AddForDelete(IEntityCollectionCore toDelete)
		{
			foreach(IEntityCore entity in toDelete)
			{
				AddForDelete(entity);
			}
		}


		/// <summary>
		/// Gets the collection which receives the entities removed from tracked collections of the entity specified (by name); they are deleted
		/// at commit time.
		/// </summary>
		/// <param name="collection">A collection of the entity type, whose factory makes the tracker.</param>
		/// <param name="entityName">The name of the entity.</param>
		/// <returns>the tracker</returns>
		public IEntityCollectionCore GetRemovalTrackerForType(IEntityCollectionCore collection, string entityName)
		{
			IEntityCollectionCore toReturn;
			if(!_removalTrackers.TryGetValue(entityName, out toReturn))
			{
				toReturn = collection.EntityFactoryToUse.CreateEntityCollection();
				_removalTrackers.Add(entityName, toReturn);
			}
			return toReturn;
		}


		/// <summary>
		/// Sets the aspects of all navigators which have none set of their own.
		/// </summary>
		/// <param name="aspects">The aspects.</param>
		public void SetDefaultNavigatorAspects(NavigatorAspectType aspects)
		{
			_defaultNavigatorAspects = aspects;
		}


		/// <summary>
		/// Sets the aspects of the navigator specified of the entity type specified.
		/// </summary>
		/// <typeparam name="TEntity">The entity type.</typeparam>
		/// <param name="navigatorName">The navigator.</param>
		/// <param name="aspects">The aspects.</param>
		public void SetNavigatorAspects<TEntity>(string navigatorName, NavigatorAspectType aspects)
			where TEntity : class, IEntityCore
		{
			_navigatorAspects[typeof(TEntity).FullName + "." + navigatorName] = aspects;
		}


		/// <summary>
		/// Creates the unit of work of a commit: the tracked entities (also those in tracked collections) which are new or changed are saved,
		/// the entities marked for deletion and those removed from tracked collections are deleted, each after the deletes the scope's
		/// OnEntityDelete adds for it.
		/// </summary>
		/// <param name="scope">The scope.</param>
		/// <param name="workOrder">The order of the blocks of work.</param>
		/// <param name="refetchStrategy">The refetch strategy of the scope; applied after the commit (PerformPostCommitActions).</param>
		/// <returns>the unit of work</returns>
		public IUnitOfWorkCore CreateFilledUnitOfWork(DataScope scope, List<UnitOfWorkBlockType> workOrder, DataScopeRefetchStrategyType refetchStrategy)
		{
			foreach(IEntityCollectionCore collection in _trackedCollections)
			{
				foreach(IEntityCore entity in collection)
				{
					Add(entity);
				}
			}
			List<IEntityCore> entitiesToDelete = new List<IEntityCore>(_entitiesToDelete.Values);
			foreach(IEntityCollectionCore tracker in _removalTrackers.Values)
			{
				foreach(IEntityCore entity in tracker)
				{
					if(!_entitiesToDelete.ContainsKey(entity.ObjectID))
					{
						entitiesToDelete.Add(entity);
					}
				}
			}
			UnitOfWork toReturn = new UnitOfWork(workOrder);
			foreach(IEntityCore entity in _trackedEntities.Values)
			{
				if(!_entitiesToDelete.ContainsKey(entity.ObjectID) && (entity.IsNew || entity.IsDirty))
				{
					toReturn.AddForSave((IEntity)entity);
				}
			}
			_lastDeletedEntities = new List<IEntityCore>();
			foreach(IEntityCore entity in entitiesToDelete)
			{
				if(entity.IsNew)
				{
					continue;
				}
				_lastDeletedEntities.AddRange(scope.AddDeleteActionsForDependingEntitiesToUoW(entity, toReturn));
				toReturn.AddForDelete(entity);
				_lastDeletedEntities.Add(entity);
			}
			_lastUnitOfWork = toReturn;
			return toReturn;
		}


		/// <summary>
		/// Called after a successful commit: the deleted entities are no longer tracked (and leave the tracked collections), the marks and the
		/// removal trackers are cleared, and the saved entities are marked as fetched if specified.
		/// </summary>
		/// <param name="markSavedEntitiesAsFetched">if set to <c>true</c> the saved entities are marked as fetched.</param>
		public void PerformPostCommitActions(bool markSavedEntitiesAsFetched)
		{
			if(markSavedEntitiesAsFetched && (_lastUnitOfWork != null))
			{
				foreach(IEntity saved in _lastUnitOfWork.SavedEntities)
				{
					saved.Fields.State = EntityState.Fetched;
				}
			}
			foreach(IEntityCore deleted in _lastDeletedEntities)
			{
				Untrack(deleted);
				foreach(IEntityCollectionCore collection in _trackedCollections)
				{
					IList list = collection as IList;
					if((list != null) && list.Contains(deleted))
					{
						list.Remove(deleted);
					}
				}
			}
			_entitiesToDelete.Clear();
			foreach(IEntityCollectionCore tracker in _removalTrackers.Values)
			{
				((IList)tracker).Clear();
			}
			_lastDeletedEntities = new List<IEntityCore>();
			_lastUnitOfWork = null;
		}


		/// <summary>
		/// Stops tracking everything.
		/// </summary>
		public void Clear()
		{
			foreach(IEntityCore entity in new List<IEntityCore>(_trackedEntities.Values))
			{
				Untrack(entity);
			}
			_trackedCollections.Clear();
			_entitiesToDelete.Clear();
			_removalTrackers.Clear();
			_lastDeletedEntities = new List<IEntityCore>();
			_lastUnitOfWork = null;
		}


		/// <summary>
		/// Stops tracking the entity specified.
		/// </summary>
		private void Untrack(IEntityCore entity)
		{
			if(!_trackedEntities.Remove(entity.ObjectID))
			{
				return;
			}
			base.Remove(entity);
			INotifyPropertyChanged notifier = entity as INotifyPropertyChanged;
			if(notifier != null)
			{
				notifier.PropertyChanged -= TrackedEntity_PropertyChanged;
			}
		}


		/// <summary>
		/// Passes a change of a tracked entity on as TrackedElementChanged.
		/// </summary>
		private void TrackedEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(!this.SuppressEvents && (this.TrackedElementChanged != null))
			{
				this.TrackedElementChanged(sender, EventArgs.Empty);
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets a value indicating whether the context raises no events (set while the scope fetches).
		/// </summary>
		public bool SuppressEvents { get; set; }
		#endregion
	}
}
