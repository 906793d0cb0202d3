using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base for DataScope implementations.
	/// </summary>
	public abstract class DataScope : IDisposable
	{
		#region Members
		private DataScopeContext _context;
		private Dictionary<string, IEntityFactoryCore> _factoryPerEntityName;
		private bool _boundToTransactionController, _suppressEvents, _isDisposed;
		private List<UnitOfWorkBlockType> _uowWorkOrder;
		private DataScopeRefetchStrategyType _refetchStrategy;
		#endregion

		#region Events
		/// <summary>
		/// Events which is raised when contained data inside a DataScope has been changed.
		/// </summary>
		public event EventHandler ContainedDataChanged;

		/// <summary>
		/// Event which is raised when an entity has been added to the scope.
		/// </summary>
		public event EventHandler EntityAdded;
		#endregion

		#region Ctors
		/// <summary>
		/// CTor
		/// </summary>
		protected DataScope() : this(DataScopeRefetchStrategyType.DoNothing)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="refetchStrategy">The refetch strategy.</param>
		protected DataScope(DataScopeRefetchStrategyType refetchStrategy)
		{
			// Unit-of-work blocks run in this list's order: inserts first, then updates, then the
			// direct update and direct delete calls, and entity deletes last. The cascade actions
			// from BuildDeleteWork land in the two direct blocks, so rows that point at a deleted
			// entity are cleared or removed before that entity's own DELETE runs.
			_uowWorkOrder = new List<UnitOfWorkBlockType>() { UnitOfWorkBlockType.Inserts, UnitOfWorkBlockType.Updates, UnitOfWorkBlockType.UpdatesPerformedDirectly, UnitOfWorkBlockType.DeletesPerformedDirectly, UnitOfWorkBlockType.Deletes };
			_refetchStrategy = refetchStrategy;
			// Reset creates the context, so it has to run after the work order and refetch
			// strategy are set. OnReset is virtual, so an override runs here before a derived
			// constructor body has run.
			Reset();
		}
		#endregion


		/// <summary>
		/// Fetches the data using the <i>fetchMethodParameters</i> to select in number of overload or the number of parameters to pass to the fetch method. Method blocks until data is fetched or an exception is thrown.
		/// </summary>
		/// <param name="fetchMethodParameters">The fetch method parameters.</param>
		/// <returns>
		/// true if the data was fetched successfully (atleast 1 row), otherwise false
		/// </returns>
		public bool FetchData(params object[] fetchMethodParameters)
		{
			OnBeforeFetchData();
			// Both the scope flag and the context flag are set, so that nothing loaded during the
			// fetch raises EntityAdded or ContainedDataChanged. Both flags are cleared and
			// OnAfterFetchData is called even if FetchDataImpl throws.
			_suppressEvents = true;
			_context.SuppressEvents = true;

			bool toReturn = false;
			try
			{
				toReturn = FetchDataImpl(fetchMethodParameters);
			}
			finally
			{
				_context.SuppressEvents = false;
				_suppressEvents = false;
				OnAfterFetchData();
			}
			return toReturn;
		}


		/// <summary>
		/// Commits the changes in all contained data to the persistent storage. Method blocks until the data is committed.
		/// </summary>
		/// <param name="commitUnitOfWorkFunc">The function to use to commit the unit of work to persist the changes.</param>
		/// <returns>
		/// true if the commit was succeeded, otherwise false
		/// </returns>
		/// <exception cref="System.ArgumentNullException">commitUnitOfWorkFunc</exception>
		public bool CommitChanges(Func<IUnitOfWorkCore, bool> commitUnitOfWorkFunc)
		{
			if(commitUnitOfWorkFunc == null)
			{
				throw new ArgumentNullException("commitUnitOfWorkFunc");
			}

			OnBeforeCommitChanges();
			// The unit of work is built from the context's current tracked state after
			// OnBeforeCommitChanges has run, so changes an override makes in that hook are
			// included.
			IUnitOfWorkCore uow = BuildWorkForCommit();

			bool toReturn = commitUnitOfWorkFunc(uow);
			
			// OnAfterCommitChanges runs whether toReturn is true or false. Post-commit actions run
			// only on success, so after a failed commit the tracked entities keep their pending
			// state.
			OnAfterCommitChanges();
			
			if(toReturn)
			{
				PerformPostCommitActions();
			}

			return toReturn;
		}


		/// <summary>
		/// Commits the changes in all contained data to the persistent storage asynchronously.
		/// </summary>
		/// <param name="commitUnitOfWorkFunc">The function to use to commit the unit of work to persist the changes.</param>
		/// <param name="cancellationToken">A cancellation token which can be used to cancel the async. operation.</param>
		/// <returns>true if the commit was succeeded, otherwise false</returns>
		/// <exception cref="System.ArgumentNullException">commitUnitOfWorkFunc</exception>
		public async Task<bool> CommitChangesAsync(Func<IUnitOfWorkCore, CancellationToken, Task<bool>> commitUnitOfWorkFunc, CancellationToken cancellationToken)
		{
			if(commitUnitOfWorkFunc == null)
			{
				throw new ArgumentNullException("commitUnitOfWorkFunc");
			}

			OnBeforeCommitChanges();
			IUnitOfWorkCore uow = BuildWorkForCommit();

			// ConfigureAwait(false) means OnAfterCommitChanges and the post-commit actions may run
			// on a thread-pool thread, not the caller's context.
			bool toReturn = await commitUnitOfWorkFunc(uow, cancellationToken).ConfigureAwait(false);

			OnAfterCommitChanges();
			
			if(toReturn)
			{
				PerformPostCommitActions();
			}
			return toReturn;
		}


		/// <summary>
		/// Commits the changes in all contained data to the persistent storage, using the specified transaction controller. This method doesn't wait until the controller has called commit but returns right after the call of commit on the transaction controller.
		/// </summary>
		/// <param name="controller">The transaction controller to use when performing a db action.</param>
		/// <returns>
		/// true if the commit was succeeded, otherwise false
		/// </returns>
		public bool CommitChanges(ITransactionController controller)
		{
			if(controller == null)
			{
				// A null controller returns false without calling any hook. This differs from the
				// Func overloads, which throw.
				return false;
			}

			OnBeforeCommitChanges();
			// create the uow as an action.
			IUnitOfWorkCore uow = BuildWorkForCommit();

			// The scope binds to the controller before Commit is called, so the
			// TransactionCommitted and TransactionRolledback handlers are in place when the
			// controller finishes. Post-commit actions run from the TransactionCommitted handler,
			// not here.
			BindToTransactionController(controller);
			// The result is true only when Commit reports more than zero. A commit with no work
			// therefore returns false, and the scope stays bound until the controller raises one
			// of its events.
			bool toReturn = ((uow.Commit(controller)) > 0);
			OnAfterCommitChanges();
			return toReturn;
		}


		/// <summary>
		/// Resets the DataScope's internal state which means all data contained in this scope is cleared first and all instances of 
		/// contained entities ae re-created. This method is a low-level method and shouldn't be used by outside code. Use Clear() instead.
		/// </summary>
		public void Reset()
		{
			// _context is null only on the first call, from the constructor. Later calls clear the
			// old context and unhook from it so that it raises no events into this scope.
			if(_context!=null)
			{
				_context.Clear();
				UnbindContextEvents();
			}
			// The factory cache is rebuilt here too, so no factory lookup carries over across a
			// reset.
			_context = new DataScopeContext();

			// re-bind a new context entity factory for each typed factory used
			_factoryPerEntityName = new Dictionary<string, IEntityFactoryCore>();

			BindContextEvents();
			OnReset();
		}


		/// <summary>
		/// Fetches the data using the <i>fetchMethodParameters</i> to select in number of overload or the number of parameters to pass to the fetch method. Non blocking method.
		/// </summary>
		/// <param name="fetchMethodParameters">The fetch method parameters.</param>
		/// <returns>
		/// true if the data was fetched successfully (atleast 1 row), otherwise false
		/// </returns>
		public Task<bool> FetchDataAsync(params object[] fetchMethodParameters)
		{
			return FetchDataAsync(CancellationToken.None, fetchMethodParameters);
		}


		/// <summary>
		/// Fetches the data using the <i>fetchMethodParameters</i> to select in number of overload or the number of parameters to pass to the fetch method. Non blocking method, passing a cancellation token to signal when to cancel the operation.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token, which can be used to cancel the async. operation.</param>
		/// <param name="fetchMethodParameters">The fetch method parameters.</param>
		/// <returns>
		/// true if the data was fetched successfully (atleast 1 row), otherwise false
		/// </returns>
		public async Task<bool> FetchDataAsync(CancellationToken cancellationToken, params object[] fetchMethodParameters)
		{
			OnBeforeFetchData();
			_suppressEvents = true;
			_context.SuppressEvents = true;

			bool toReturn = false;
			try
			{
				toReturn = await FetchDataAsyncImpl(cancellationToken, fetchMethodParameters).ConfigureAwait(false);
			}
			finally
			{
				_context.SuppressEvents = false;
				_suppressEvents = false;
				OnAfterFetchData();
			}
			return toReturn;
		}


		/// <summary>
		/// Commits the changes in all contained data to the persistent storage, using the specified transaction controller. This method doesn't wait until the controller has called commit but returns right after the call of commit on the transaction controller.  Non blocking method.
		/// </summary>
		/// <param name="controller">The controller.</param>
		/// <returns>
		/// true if the commit was succeeded, otherwise false
		/// </returns>
		public Task<bool> CommitChangesAsync(ITransactionController controller)
		{
			return CommitChangesAsync(controller, CancellationToken.None);
		}


		/// <summary>
		/// Commits the changes in all contained data to the persistent storage, using the specified transaction controller. This method doesn't wait until the controller has called commit but returns right after the call of commit on the transaction controller. Non blocking method, passing a cancellation token to signal when to cancel the operation.
		/// </summary>
		/// <param name="controller">The controller.</param>
		/// <param name="cancellationToken">The cancellation token, which can be used to cancel the async. operation.</param>
		/// <returns>
		/// true if the commit was succeeded, otherwise false
		/// </returns>
		public async Task<bool> CommitChangesAsync(ITransactionController controller, CancellationToken cancellationToken)
		{
			if(controller == null)
			{
				return false;
			}

			OnBeforeCommitChanges();
			// create the uow as an action.
			IUnitOfWorkCore uow = BuildWorkForCommit();

			BindToTransactionController(controller);
			// The controller is bound before the await, so the controller's events may fire before
			// this method resumes.
			bool toReturn = ((await uow.CommitAsync(controller, cancellationToken).ConfigureAwait(false)) > 0);
			OnAfterCommitChanges();
			return toReturn;
		}


		/// <summary>
		/// Adds the delete actions for the entities depending on the passed in entity to the given unit of work.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entity to delete.</typeparam>
		/// <param name="toDelete">The entity to delete.</param>
		/// <param name="uow">The uow to add the actions to.</param>
		/// <returns>A list with all the entities added to the uow.</returns>
		internal List<IEntityCore> AddDeleteActionsForDependingEntitiesToUoW<TEntity>(TEntity toDelete, IUnitOfWorkCore uow)
			where TEntity : class, IEntityCore
		{
			WorkDataCollector workData = new WorkDataCollector();
			// A derived scope fills workData with extra entities to delete and with relation edges
			// to cascade over. The default OnEntityDelete adds nothing.
			OnEntityDelete(toDelete, workData);
			return BuildDeleteWork(workData, toDelete, uow);
		}


		#region Protected methods
		protected virtual Task<bool> FetchDataAsyncImpl(CancellationToken cancellationToken, params object[] fetchMethodParameters)
		{
			return Task.FromResult(false);
		}
		
		
		/// <summary>
		/// Builds the work for the commit action.
		/// </summary>
		/// <returns>new unit of work object, filled with all work for this scope</returns>
		protected virtual IUnitOfWorkCore BuildWorkForCommit()
		{
			return _context.CreateFilledUnitOfWork(this, _uowWorkOrder, _refetchStrategy);
		}


		/// <summary>
		/// Overrides the default navigator aspects to use in the DataScope.
		/// </summary>
		/// <param name="defaultAspectsToUse">The default aspects to use.</param>
		protected void OverrideDefaultNavigatorAspects(NavigatorAspectType defaultAspectsToUse)
		{
			_context.SetDefaultNavigatorAspects(defaultAspectsToUse);
		}
		

		/// <summary>
		/// Sets the navigator aspects for the DataScope.
		/// </summary>
		/// <param name="navigatorName">Name of the navigator.</param>
		/// <param name="aspects">The aspects.</param>
		protected void SetNavigatorAspects<TEntity>(string navigatorName, NavigatorAspectType aspects)
			where TEntity : class, IEntityCore
		{
			_context.SetNavigatorAspects<TEntity>(navigatorName, aspects);
		}


		/// <summary>
		/// Attaches the passed in entity to the scope, i.e. registers it.
		/// </summary>
		/// <param name="toAttach">To attach.</param>
		protected void Attach(IEntityCore toAttach)
		{
			if(toAttach == null)
			{
				return;
			}

			this._context.Add(toAttach);
		}


		/// <summary>
		/// Attaches the passed in entity collection to the scope, i.e. registers it.
		/// </summary>
		/// <param name="toAttach">To attach.</param>
		protected void Attach(IEntityCollectionCore toAttach)
		{
			if(toAttach == null)
			{
				return;
			}

			// Mutual dependency: to allow ET and EC removal tracking, the EC has to drive the removal tracking. If they're not yet available, we have
			// to take care of the EC to not double that code. 
			this._context.Add(toAttach);
			// An existing tracker on the collection is kept. The context's tracker for the entity
			// type is assigned only when none is set.
			if(toAttach.RemovedEntitiesTracker == null)
			{
				toAttach.RemovedEntitiesTracker = this._context.GetRemovalTrackerForType(toAttach, toAttach.EntityFactoryToUse.ForEntityName);
			}
		}


		/// <summary>
		/// Marks the entity for deletion, so that when the next unit of work is committed, it will delete this entity within that work if it has a persistent storage position.
		/// </summary>
		/// <param name="toDelete">To delete.</param>
		/// <remarks>calling this method doesn't mean a DELETE statement will be issued. It'll mean the issuing of a DELETE statement in the next Commit() (effectively <see cref="CommitChanges(Func{IUnitOfWorkCore, bool})"/> 
		/// call on this DataScope instance.</remarks>
		protected void MarkForDeletion(IEntityCore toDelete)
		{
			if(toDelete == null)
			{
				return;
			}

			this._context.AddForDelete(toDelete);
		}


		/// <summary>
		/// Marks the entity collection for deletion, so that when the next unit of work is committed, it will delete the entities contained in the collection in the database table they're stored in. 
		/// </summary>
		/// <param name="toDelete">The collection whose entities should all be deleted in the next <see cref="CommitChanges(Func{IUnitOfWorkCore, bool})"/> call.</param>
		/// <remarks>calling this method doesn't mean a DELETE statement will be issued for each entity in the collection. It'll mean the issuing of a DELETE statement in the next Commit() (effectively <see cref="CommitChanges(Func{IUnitOfWorkCore, bool})"/> 
		/// call on this DataScope instance for each entity.</remarks>
		protected void MarkForDeletion(IEntityCollectionCore toDelete)
		{
			if(toDelete == null)
			{
				return;
			}
			this._context.AddForDelete(toDelete);
		}


		/// <summary>
		/// Tracks the query with this scope context, which means that if the query is executed with a custom fetch ( e.g. <see cref="DataAccessAdapterBase.FetchEntityCollection(IEntityCollection2, IRelationPredicateBucket, long)"/> with a <see cref="QueryFactory"/> instance or a user query class instance for it), the fetched entities are then added 
		/// to the scope.
		/// </summary>
		/// <typeparam name="TQuery">The type of the query.</typeparam>
		/// <param name="query">The query to track.</param>
		/// <returns>The passed in query instance</returns>
		/// <remarks>An alternative method of adding an entity to the scope is with the Attach* method calls.</remarks>
		protected TQuery TrackQuery<TQuery>(TQuery query)
			where TQuery : class
		{
			if(query != null)
			{
				// The query itself can be context aware. Otherwise, for a LINQ IQueryable, the
				// provider is checked. A query that is neither is returned unchanged and is not
				// tracked.
				IContextAwareElement qctx = (query as IContextAwareElement);
				if(qctx == null)
				{
					var baseQuery = query as IQueryable;
					if(baseQuery != null)
					{
						qctx = baseQuery.Provider as IContextAwareElement;
					}
				}

				if(qctx != null)
				{
					qctx.ContextToUse = this._context;
				}
			}

			return query;
		}
		#endregion


		#region Protected virtual methods
		protected virtual bool FetchDataImpl(params object[] fetchMethodParameters)
		{
			return false;
		}


		/// <summary>
		/// Called when an entity is about to be deleted as a result of a delete action performed on the entity (cascade delete)
		/// </summary>
		/// <param name="toDelete">The entity to delete.</param>
		/// <param name="workData">The additional data.</param>
		protected virtual void OnEntityDelete(IEntityCore toDelete, WorkDataCollector workData)
		{
		}


		/// <summary>
		/// Called when the DataScope object was resetted.
		/// </summary>
		protected virtual void OnReset()
		{
		}


		/// <summary>
		/// Called before the unit of work is committed.
		/// </summary>
		protected virtual void OnBeforeCommitChanges()
		{
		}


		/// <summary>
		/// Called when the changes have been committed, independent of successful committing or failure.
		/// </summary>
		protected virtual void OnAfterCommitChanges()
		{
		}


		/// <summary>
		/// Called right after data in the scope is fetched. So once the call to FetchData on this scope has returned.
		/// </summary>
		/// <remarks>Method is called even if an exception is thrown during the fetch.</remarks>
		protected virtual void OnAfterFetchData()
		{
		}


		/// <summary>
		/// Called right before a fetch action is performed on the scope.
		/// </summary>
		protected virtual void OnBeforeFetchData()
		{
		}
		#endregion


		#region private methods
		private void PerformPostCommitActions()
		{
			// Saved entities are marked as fetched only with the MarkSavedEntitiesAsFetched
			// strategy. With any other strategy the context gets false.
			_context.PerformPostCommitActions(_refetchStrategy == DataScopeRefetchStrategyType.MarkSavedEntitiesAsFetched);
		}


		private void BindToTransactionController(ITransactionController controller)
		{
			// Only one controller commit may be pending per scope. A second controller commit
			// before the first controller raises committed or rolled back throws.
			if(_boundToTransactionController)
			{
				throw new ORMGeneralOperationException("A previous transaction executed on this scope is still pending.");
			}

			controller.TransactionCommitted += new EventHandler(transactionController_TransactionCommitted);
			controller.TransactionRolledback += new EventHandler(transactionController_TransactionRolledback);
			_boundToTransactionController=true;
		}


		private void UnbindFromTransactionController(ITransactionController controller)
		{
			if(!_boundToTransactionController)
			{
				return;
			}

			// The handlers are removed by delegate equality, so these new delegates match the ones
			// added in BindToTransactionController.
			controller.TransactionCommitted -= new EventHandler(transactionController_TransactionCommitted);
			controller.TransactionRolledback -= new EventHandler(transactionController_TransactionRolledback);
			_boundToTransactionController=false;
		}


		private void transactionController_TransactionCommitted(object sender, EventArgs e)
		{
			PerformPostCommitActions();
			// The sender is cast with 'as'. If the sender is not an ITransactionController, the
			// unbind call receives null.
			UnbindFromTransactionController(sender as ITransactionController);
		}


		private void transactionController_TransactionRolledback(object sender, EventArgs e)
		{
			UnbindFromTransactionController(sender as ITransactionController);
		}

		[Obfuscation(Exclude = true)]
		private List<IEntityCore> BuildDeleteWork<TEntity>(WorkDataCollector workData, TEntity toDelete, IUnitOfWorkCore uow) where TEntity : class, IEntityCore
		{
			// Never delete related entities as these are autonomous, just delete the entities found in the collected WorkDataCollector instance, and then Toplogy
			// ordered entities which depend on this entity. Do the latter first.

			// collect all depending entities for our entity for deletion
			List<IEntityCore> entitiesAddedToUoW = AddDependingEntitiesToUoW(toDelete, uow);

			// Add the additional entities to delete as well as their depending entities.
			foreach(IEntityCore additionalEntityToDelete in workData.AdditionalEntitiesToDelete)
			{
				entitiesAddedToUoW.AddRange(AddDependingEntitiesToUoW(additionalEntityToDelete, uow));
				uow.AddForDelete(additionalEntityToDelete);
				entitiesAddedToUoW.Add(additionalEntityToDelete);
			}
			
			// build a dictionary for the entity names and their filters for update/delete actions.
			Dictionary<string, PredicateExpression> filtersPerEntityName = new Dictionary<string, PredicateExpression>();

			// produce filters for the edges to traverse.
			for(int i = 0; i < workData.EdgesToTraverse.Count; i++)
			{
				ValuePair<IEntityRelation, CascadeActionType> edge = workData.EdgesToTraverse[i];
				IEntityRelation relation = edge.Value1;
				CascadeActionType cascadeAction = edge.Value2;

				// Edges must go from pk side to fk side. A reversed edge throws and stops the
				// build.
				if(!relation.StartEntityIsPkSide)
				{
					throw new ArgumentException(string.Format("The relation '{0}' on index '{1}' doesn't have its start entity as the pk side. The start entity of the relation has to be the pk side.", relation, i));
				}
				IPredicate relationFilter = null;
				string pkSideEntityName = relation.GetPKEntityFieldCore(0).ActualContainingObjectName;
				string fkSideEntityName = relation.GetFKEntityFieldCore(0).ActualContainingObjectName;
				if(pkSideEntityName == toDelete.EldeRiaProEntityName)
				{
					// equal to code in 'GetDependingEntities' which collects all the depending entities to delete
					relationFilter = new PredicateExpression();
					// Each fk field is compared with the deleted entity's current value in the
					// matching pk field. For a two-field key, that gives fk1 = pk1 AND fk2 = pk2.
					for(int p = 0; p < relation.AmountFields; p++)
					{
						IEntityFieldCore pkPart = relation.GetPKEntityFieldCore(p);
						IEntityFieldCore fkPart = relation.GetFKEntityFieldCore(p);
						((PredicateExpression)relationFilter).Add(new FieldCompareValuePredicate(fkPart, fkPart as IFieldPersistenceInfo, ComparisonOperator.Equal, toDelete.GetCurrentFieldValue(pkPart.FieldIndex)));
					}
				}
				else
				{
					// start side is preceding side of the edge. Start side has to be pk side. Obtain the filter already build for the first step before the current step.
					PredicateExpression filterOnStartSide = null;
					// If no earlier edge recorded a filter for this pk side, filterOnStartSide
					// stays null and is passed on as null.
					filtersPerEntityName.TryGetValue(pkSideEntityName, out filterOnStartSide);
					relationFilter = PersistenceCore.CreateFilterForRelation(relation, null, filterOnStartSide, 0, null, string.Empty);
				}

				if(relationFilter == null)
				{
					continue;
				}

				#region Setup filtersPerEntityName for next step
				PredicateExpression setForEntityName = null;
				if(!filtersPerEntityName.TryGetValue(fkSideEntityName, out setForEntityName))
				{
					setForEntityName = new PredicateExpression();
					// Filters collect per fk-side entity name. When several edges reach the same
					// entity, their filters are added together in one expression, which later
					// edges starting from that entity use.
					filtersPerEntityName[fkSideEntityName] = setForEntityName;
				}
				setForEntityName.Add(relationFilter);
				#endregion
				// add the action to the uow based on the entity type.
				if(toDelete is IEntity)
				{
					AddActionToUnitOfWork((IEntity)toDelete, uow as UnitOfWork, relation, cascadeAction, fkSideEntityName, relationFilter);
				}
				else if(toDelete is IEntity2)
				{
					AddActionToUnitOfWork((IEntity2)toDelete, uow as UnitOfWork2, relation, cascadeAction, fkSideEntityName, relationFilter);
				}
			}

			return entitiesAddedToUoW;
		}
		

		private void AddActionToUnitOfWork(IEntity toDelete, UnitOfWork uow, IEntityRelation relation, CascadeActionType cascadeAction, string endEntityName, IPredicate filter)
		{
			if((toDelete == null) || (uow==null))
			{
				return;
			}

			IEntityFactoryCore endFactory = GetEntityFactory(endEntityName, toDelete.GetEntityFactory());
			if(endFactory == null)
			{
				throw new ORMGeneralOperationException(string.Format("Can't create entity instance for cascade action for entity name '{0}' as the factory is not found.", endEntityName));
			}
			
			// The empty collection only carries the target entity type for the delete or
			// update-multi call. Rows are selected by the filter.
			IEntityCollection eToDelete = (IEntityCollection)endFactory.CreateEntityCollection();
			// Only Delete and Update add an action. Any other cascade value adds nothing, but the
			// filter is still recorded for later edges.
			switch(cascadeAction)
			{
				case CascadeActionType.Delete:
					uow.AddDeleteMultiCall(eToDelete, filter);
					break;
				case CascadeActionType.Update:
					uow.AddUpdateMultiCall(eToDelete, CreateUpdateDirectlyEntity(relation, endEntityName, toDelete), filter);
					break;
			}
		}


		private void AddActionToUnitOfWork(IEntity2 toDelete, UnitOfWork2 uow, IEntityRelation relation, CascadeActionType cascadeAction, string endEntityName, IPredicate filter)
		{
			if((toDelete == null) || (uow==null))
			{
				return;
			}
			RelationPredicateBucket bucket = new RelationPredicateBucket(filter);
			switch(cascadeAction)
			{
				case CascadeActionType.Delete:
					uow.AddDeleteEntitiesDirectlyCall(endEntityName, bucket);
					break;
				case CascadeActionType.Update:
					uow.AddUpdateEntitiesDirectlyCall(CreateUpdateDirectlyEntity(relation, endEntityName, toDelete), bucket);
					break;
			}
		}


		private TEntity CreateUpdateDirectlyEntity<TEntity>(IEntityRelation relation, string endEntityName, TEntity toDelete)
			where TEntity : class, IEntityCore
		{
			// create prototype with fixed fk values based on fks of toDelete
			IEntityFactoryCore endFactory = GetEntityFactory(endEntityName, toDelete.GetEntityFactory());
			if(endFactory == null)
			{
				throw new ORMGeneralOperationException(string.Format("Can't create entity instance for direct update for entity name '{0}' as the factory is not found.", endEntityName));
			}
			
			TEntity toReturn = endFactory.Create() as TEntity;
			if(toReturn == null)
			{
				throw new ORMGeneralOperationException(string.Format("Can't create entity instance for direct update for entity name '{0}' as the factory's Create method returned null.", endEntityName));
			}

			for(int i = 0; i < relation.AmountFields; i++)
			{
				// the value of the FK side field.
				IEntityFieldCore fkSidefield = relation.GetFKEntityFieldCore(i);
				// Each fk field is set to null when it is nullable. Otherwise it is set to its
				// type's default value, for example 0 for an int.
				object valueToRemove = fkSidefield.IsNullable ? null : FieldUtilities.CreateDefaultValueForType(fkSidefield.DataType);
				// Fields are matched by name on the new entity. A field the entity lacks is
				// skipped.
				int fieldIndex = toReturn.Fields.GetFieldIndex(fkSidefield.Name);
				if(fieldIndex >= 0)
				{
					toReturn.Fields.SetCurrentValue(fieldIndex, valueToRemove);
					if(valueToRemove == null)
					{
						// The changed flag is forced on for null so that the direct update
						// includes the column. Setting null on a new entity might not count as a
						// change on its own.
						toReturn.Fields.SetIsChanged(fieldIndex, true);
					}
				}
			}
			return toReturn;
		}


		private IEntityFactoryCore GetEntityFactory(string entityName, IEntityFactoryCore knownFactory)
		{
			IEntityFactoryCore toReturn = null;
			// The factory's type name is built from the known factory's namespace plus entityName
			// plus "Factory" and looked up in the known factory's assembly. A factory in another
			// namespace or assembly is not found, and null is returned.
			if(!_factoryPerEntityName.TryGetValue(entityName, out toReturn))
			{
				// we need to find the name of the factory for this entity
				// we use a little hack for this: we create the FQN of the entity's factory based on the FQN of the known factory, example: known factory FQN: NorthwindLib.FactoryClasses.OrderFactory
				// the FQN of the needed factory is then: NorthwindLib.FactoryClasses.EmployeeFactory
				string factoryName = string.Format("{0}.{1}Factory", knownFactory.GetType().Namespace, entityName);
				Type factoryTypeForEntity = knownFactory.GetType().Assembly.GetType(factoryName, false);
				if(factoryTypeForEntity == null)
				{
					return null;
				}
				toReturn = Activator.CreateInstance(factoryTypeForEntity) as IEntityFactoryCore;
				if(toReturn != null)
				{
					// Only successful lookups are cached. Failed lookups are retried on every
					// call.
					_factoryPerEntityName[entityName] = toReturn;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Adds the depending entities of the toDelete param to the given uow for deletion.
		/// </summary>
		/// <param name="toDelete">The entity to delete.</param>
		/// <param name="uow">The uow to add the depending entities to.</param>
		/// <returns>A list with all the entities added to the uow.</returns>
		private List<IEntityCore> AddDependingEntitiesToUoW(IEntityCore toDelete, IUnitOfWorkCore uow)
		{
			// Never delete related entities as these are autonomous. Only delete the entities found through the dependency check code and then
			// Toplogy ordered entities which depend on this entity. Do the latter first.

			// collect all depending entities for our entity for deletion
			List<IEntityCore> collectedDependingEntities = new List<IEntityCore>();
			HashSet<Guid> examinedObjectIDs = new HashSet<Guid>();
			GetDependingEntities(toDelete, collectedDependingEntities, examinedObjectIDs);
			
			// all depending entities found. Now traverse the list by topology and add entities found in the list for deletion.
			List<Type> fallOutTypes;
			// The topological list is built from toDelete's object graph. Only entities after
			// toDelete in that order, and in the collected dependents, are deleted. Entities
			// ordered before toDelete are never deleted, even when they are in the collected set.
			List<IEntityCore> toplogyOrderedChainToSave = new ObjectGraphUtils().ProduceTopologyOrderedList<IEntityCore>(toDelete, out fallOutTypes);
			bool traversingStarted = false;
			HashSet<IEntityCore> collectedDependingEntitiesSet = new HashSet<IEntityCore>(collectedDependingEntities);
			List<IEntityCore> entitiesAddedToUoW = new List<IEntityCore>();
			foreach(IEntityCore entity in toplogyOrderedChainToSave)
			{
				if(traversingStarted)
				{
					if(collectedDependingEntitiesSet.Contains(entity))
					{
						uow.AddForDelete(entity);
						entitiesAddedToUoW.Add(entity);
					}
				}
				else
				{
					if(entity == toDelete)
					{
						// from now on we process the items to delete
						traversingStarted = true;
					}
				}
			}
			return entitiesAddedToUoW;
		}


		/// <summary>
		/// Method produces a list of all entities which are depending on the entity to examine.
		/// </summary>
		/// <param name="toExamine">The entity to examine.</param>
		/// <param name="collectedDependingEntities">The list with collected depending entities.</param>
		/// <param name="examinedObjectIDs">The object I ds of the objects already examined, to protect for infinite recursion.</param>
		private void GetDependingEntities(IEntityCore toExamine, List<IEntityCore> collectedDependingEntities, HashSet<Guid> examinedObjectIDs)
		{
			// Recursion is guarded by ObjectID, so cycles in the graph end. An entity still
			// appears in the collected list each time it is reached, but the later HashSet removes
			// the duplicates.
			if(examinedObjectIDs.Contains(toExamine.ObjectID))
			{
				return;
			}
			examinedObjectIDs.Add(toExamine.ObjectID);
			
			IEnumerable<IEntityCore> dependingEntities = toExamine.GetDependingRelatedEntities();
			IEnumerable<IEntityCollectionCore> dependingCollections = toExamine.GetMemberEntityCollections();

			// we first walk the depending entities for the next stop, then loop the collections for next stop, because if depending entities are 
			// processed as first, the root entity is always the last item in the list as the root entity is related to one of the first depending entities!
			foreach(IEntityCore dependingEntity in dependingEntities)
			{
				collectedDependingEntities.Add(dependingEntity);
				GetDependingEntities(dependingEntity, collectedDependingEntities, examinedObjectIDs);
			}
			
			foreach(IEntityCollectionCore dependingCollection in dependingCollections)
			{
				foreach(IEntityCore entityOfCollection in dependingCollection)
				{
					collectedDependingEntities.Add(entityOfCollection);
					GetDependingEntities(entityOfCollection, collectedDependingEntities, examinedObjectIDs);
				}
			}
		}


		/// <summary>
		/// Attaches the event handler to the context for the events.
		/// </summary>
		private void BindContextEvents()
		{
			// Context EntityAdded goes to this scope's EntityAdded, and TrackedElementChanged goes
			// to ContainedDataChanged. Both are silenced while _suppressEvents is set.
			_context.EntityAdded += new EventHandler(_context_ContextContentsChanged);
			_context.TrackedElementChanged += new EventHandler(_context_TrackedElementChanged);
		}


		/// <summary>
		/// Detaches the event handler from the context for the events.
		/// </summary>
		private void UnbindContextEvents()
		{
			_context.EntityAdded -= new EventHandler(_context_ContextContentsChanged);
			_context.TrackedElementChanged -= new EventHandler(_context_TrackedElementChanged);
		}


		private void _context_TrackedElementChanged(object sender, EventArgs e)
		{
			if((!_suppressEvents) && (ContainedDataChanged != null))
			{
				ContainedDataChanged(sender, e);
			}
		}


		private void _context_ContextContentsChanged(object sender, EventArgs e)
		{
			if((!_suppressEvents) && (EntityAdded != null))
			{
				EntityAdded(sender, e);
			}
		}
		#endregion


		#region IDisposable Members
		void IDisposable.Dispose()
		{
			Dispose(true);
			// Clearing and marking disposed happen only on the explicit Dispose path. A second
			// Dispose call does nothing.
			GC.SuppressFinalize(this);
		}


		protected virtual void Dispose(bool isDisposing)
		{
			if(!_isDisposed)
			{
				if(isDisposing)
				{
					_context.Clear();

					// Mark method Dispose as complete 
					_isDisposed = true;
				}
			}
		}
		#endregion


		#region Properties
		/// <summary>
		/// Gets or sets the refetch strategy.
		/// </summary>
		/// <value>The refetch strategy.</value>
		public DataScopeRefetchStrategyType RefetchStrategy
		{
			get { return _refetchStrategy; }
			set { _refetchStrategy = value; }
		}
		#endregion
	}
}
