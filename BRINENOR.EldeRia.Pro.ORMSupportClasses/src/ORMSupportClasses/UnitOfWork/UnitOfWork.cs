using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The SelfServicing unit of work: entities to save and to delete and UpdateMulti / DeleteMulti calls, collected first and then run in one
	/// transaction, block by block in the order of the work order: the entities to save are inserted and updated in the order ObjectGraphUtils
	/// determines (an entity after the entities it depends on).
	/// </summary>
	public class UnitOfWork : IUnitOfWorkCore
	{
		#region Class Member Declarations
		private readonly List<UnitOfWorkBlockType> _workOrder;
		private readonly List<IEntity> _entitiesToSave = new List<IEntity>();
		private readonly List<IEntity> _entitiesToDelete = new List<IEntity>();
		private readonly List<ValuePair<IEntityCollection, ValuePair<IEntity, IPredicate>>> _updateMultiCalls = new List<ValuePair<IEntityCollection, ValuePair<IEntity, IPredicate>>>();
		private readonly List<ValuePair<IEntityCollection, IPredicate>> _deleteMultiCalls = new List<ValuePair<IEntityCollection, IPredicate>>();
		private readonly List<IEntity> _savedEntities = new List<IEntity>();
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor: the blocks run in the order specified.
		/// </summary>
		/// <param name="workOrder">The order of the blocks.</param>
		public UnitOfWork(List<UnitOfWorkBlockType> workOrder)
		{
			ArgumentVerifier.CantBeNull(workOrder, "workOrder");
			_workOrder = workOrder;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the entity specified to the entities to save (insert when new, update when changed).
		/// </summary>
		/// <param name="toSave">The entity.</param>
		public void AddForSave(IEntity toSave)
		{
			if((toSave != null) && !_entitiesToSave.Contains(toSave))
			{
				_entitiesToSave.Add(toSave);
			}
		}


		/// <summary>
		/// Adds the entity specified to the entities to delete.
		/// </summary>
		/// <param name="toDelete">The entity.</param>
		public void AddForDelete(IEntityCore toDelete)
		{
			IEntity entity = toDelete as IEntity;
			if((entity != null) && !_entitiesToDelete.Contains(entity))
			{
				_entitiesToDelete.Add(entity);
			}
		}


		/// <summary>
		/// Adds a DeleteMulti call: the rows of the collection's entity type matching the filter are deleted.
		/// </summary>
		/// <param name="collection">The collection of the entity type.</param>
		/// <param name="filter">The filter.</param>
		public void AddDeleteMultiCall(IEntityCollection collection, IPredicate filter)
		{
			_deleteMultiCalls.Add(new ValuePair<IEntityCollection, IPredicate>(collection, filter));
		}


		/// <summary>
		/// Adds an UpdateMulti call: the changed fields of the entity specified are set in the rows of the collection's entity type matching the
		/// filter.
		/// </summary>
		/// <param name="collection">The collection of the entity type.</param>
		/// <param name="entityWithNewValues">The entity with the new values.</param>
		/// <param name="filter">The filter.</param>
		public void AddUpdateMultiCall(IEntityCollection collection, IEntity entityWithNewValues, IPredicate filter)
		{
			_updateMultiCalls.Add(new ValuePair<IEntityCollection, ValuePair<IEntity, IPredicate>>(collection, new ValuePair<IEntity, IPredicate>(entityWithNewValues, filter)));
		}


		/// <summary>
		/// Runs the work in the transaction specified (an ITransaction), block by block in the work order, and commits it. When an action fails,
		/// the transaction is rolled back and the exception passed on. Without work the transaction is left alone.
		/// </summary>
		/// <param name="controller">The transaction.</param>
		/// <returns>the number of actions run</returns>
		public int Commit(ITransactionController controller)
		{
			ITransaction transaction = controller as ITransaction;
			if(transaction == null)
			{
				throw new ORMGeneralOperationException("The SelfServicing unit of work runs in an ITransaction.");
			}
			_savedEntities.Clear();
			if((_entitiesToSave.Count + _entitiesToDelete.Count + _updateMultiCalls.Count + _deleteMultiCalls.Count) == 0)
			{
				return 0;
			}
			List<ActionQueueElement<IEntityCore>> insertQueue = new List<ActionQueueElement<IEntityCore>>();
			List<ActionQueueElement<IEntityCore>> updateQueue = new List<ActionQueueElement<IEntityCore>>();
			Dictionary<Guid, IEntityCore> inQueue = new Dictionary<Guid, IEntityCore>();
			Dictionary<Guid, object> entitiesInGraph;
			ObjectGraphUtils graphUtils = new ObjectGraphUtils();
			foreach(IEntity entity in _entitiesToSave)
			{
				graphUtils.DetermineActionQueues<IEntityCore>(entity, null, ref insertQueue, ref updateQueue, ref inQueue, out entitiesInGraph);
			}
			int actionsRun = 0;
			try
			{
				foreach(UnitOfWorkBlockType block in _workOrder)
				{
					switch(block)
					{
						case UnitOfWorkBlockType.Inserts:
							actionsRun += SaveEntities(transaction, insertQueue);
							break;
						case UnitOfWorkBlockType.Updates:
							actionsRun += SaveEntities(transaction, updateQueue);
							break;
						case UnitOfWorkBlockType.UpdatesPerformedDirectly:
							foreach(var call in _updateMultiCalls)
							{
								transaction.Add(call.Value1);
								call.Value1.UpdateMulti(call.Value2.Value1, call.Value2.Value2);
								actionsRun++;
							}
							break;
						case UnitOfWorkBlockType.DeletesPerformedDirectly:
							foreach(var call in _deleteMultiCalls)
							{
								transaction.Add(call.Value1);
								call.Value1.DeleteMulti(call.Value2);
								actionsRun++;
							}
							break;
						case UnitOfWorkBlockType.Deletes:
							foreach(IEntity entity in _entitiesToDelete)
							{
								transaction.Add(entity);
								((EntityBase)entity).Delete();
								actionsRun++;
							}
							break;
					}
				}
			}
			catch
			{
				transaction.Rollback();
				throw;
			}
			transaction.Commit();
			return actionsRun;
		}


		/// <summary>
		/// Runs Commit on the thread pool.
		/// </summary>
		/// <param name="controller">The transaction.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the number of actions run</returns>
		public Task<int> CommitAsync(ITransactionController controller, CancellationToken cancellationToken)
		{
			return Task.Run(() => Commit(controller), cancellationToken);
		}


		/// <summary>
		/// Saves the entities of the queue specified in the transaction specified, in queue order.
		/// </summary>
		private int SaveEntities(ITransaction transaction, List<ActionQueueElement<IEntityCore>> queue)
		{
			foreach(ActionQueueElement<IEntityCore> element in queue)
			{
				EntityBase entity = (EntityBase)element.Entity;
				transaction.Add(entity);
				if(!entity.Save(element.UpdateRestriction))
				{
					throw new ORMGeneralOperationException(string.Format("The unit of work couldn't save the entity '{0}'.", entity.GetType().Name));
				}
				_savedEntities.Add(entity);
			}
			return queue.Count;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the entities saved by the last commit.
		/// </summary>
		public List<IEntity> SavedEntities
		{
			get { return _savedEntities; }
		}
		#endregion
	}
}
