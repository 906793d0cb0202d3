using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BRINENOR.Tools.BCLExtensions.CollectionRelated;
using BRINENOR.Tools.Algorithms.CollectionRelated;
namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Controller for action queries. Provides logic to determine what queries will group with what other queries based on what can be grouped into
	/// one query etc.
	/// </summary>
	internal class ActionQueryController : IDisposable
	{
		#region Class Member Declarations
		private List<ValuePair<ActionQueueElement<IEntity2>, IActionQuery>> _actionQueueElementsWithQuery;
		private int _batchSize;
		private int _queueSize;
		private DbConnection _activeConnection;
		private bool _insertActions, _disposed;
		/// <summary>
		/// Shared result for "nothing executed": success with zero rows saved.
		/// </summary>
		private static ValueStruct<bool, int> _nopResultPair = new ValueStruct<bool, int>(true, 0);
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="insertActions">Bool indicating if the actions are insert actions, this is necessary to avoid that element states are changed from 'New'
		/// to 'Fetched' without apparent reason.</param>
		/// <param name="batchSize">Size of the batch of queries to group together, <see cref="IPersistenceInfoProvider"/></param>
		/// <param name="queueSize">Actual size of the queue from which the queries will be batched, <see cref="IPersistenceInfoProvider"/></param>
		/// <param name="activeConnection">Active connection to use for packed queries</param>
		internal ActionQueryController(bool insertActions, int batchSize, int queueSize, DbConnection activeConnection)
		{
			_batchSize = batchSize;
			_insertActions = insertActions;
			_queueSize = queueSize;
			// Capacity matches the batch size because the temp batch is flushed once it holds that
			// many elements.
			_actionQueueElementsWithQuery = new List<ValuePair<ActionQueueElement<IEntity2>, IActionQuery>>(batchSize);
			_activeConnection = activeConnection;
		}

		#region Class Property Declarations
		/// <summary>
		/// Func which executes an IActionQuery - not async.
		/// </summary>
		internal Func<IActionQuery, int> ExecuteActionQueryFunc { get; set; }


		/// <summary>
		/// Func which executes an IActionQuery in an async way.
		/// </summary>
		internal Func<IActionQuery, CancellationToken, Task<int>> ExecuteActionQueryAsyncFunc { get; set; }


		/// <summary>
		/// Delegate which performs OnSaveComplete for the entity, represented by parameter 2, for the query represented by parameter 1.
		/// </summary>
		internal Action<IActionQuery, EntityBase2> OnSaveEntityCompletePerQueryFunc { get; set; }


		/// <summary>
		/// Delegate which performs post-save actions for an entity, parameter 3, and its queue element, parameter 2. Parameter 1 indicates whether the actions
		/// are insert actions. Parameter 4 indicates whether the query has fetched a row. This delegate returns false if an exception occurred keeping
		/// all processing while persisting on hold.
		/// </summary>
		internal Func<bool, ActionQueueElement<IEntity2>, EntityBase2, bool, bool> PerformPostEntitySaveActionsFunc { get; set; }


		/// <summary>
		/// Used DynamicQueryEngine instance.
		/// </summary>
		internal DynamicQueryEngineBase DQEUsed { get; set; }


		/// <summary>
		/// Func which creates an IActionQuery for a packed query instance
		/// </summary>
		public Func<List<DbCommand>, DbTransaction, IActionQuery> ActionQueryForPackedQueryFactoryFunc { get; set; }
		

		/// <summary>
		/// Transaction which is in use by the DAO instance the persistence information provider is in use for, if a transaction is active.
		/// </summary>
		public DbTransaction ActiveTransaction { get; set; }
		#endregion

	

		#region Class Method Declarations
		/// <summary>
		/// Executes the given element's query, possibly together with other elements' queries.
		/// </summary>
		/// <param name="actionQueueElement">Action queue element.</param>
		/// <param name="query">Query to execute.</param>
		/// <param name="typeOfNextElement">Type of next element to process.</param>
		/// <returns>
		/// Pair of values: first value is a bool indicating whether the save operation(s) succeeded or not, second value is the number of rows saved in
		/// total.
		/// </returns>
		internal ValueStruct<bool, int> Execute(ActionQueueElement<IEntity2> actionQueueElement, IActionQuery query, Type typeOfNextElement)
		{
			// A null result means the element was held back in the temp batch or had no command
			// text. Nothing runs now and success with zero rows is reported.
			var elementsToRun = ProduceElementsToRun(actionQueueElement, query, typeOfNextElement);
			if(elementsToRun==null)
			{
				return _nopResultPair;
			}
			return ExecuteElements(elementsToRun);
		}


		/// <summary>
		/// Executes any packed query left in the _actionQueueElementsWithQuery, if any.
		/// </summary>
		/// <returns>
		/// Pair of values: first value is a bool indicating whether the save operation(s) succeeded or not, second value is the number of rows saved in
		/// total.
		/// </returns>
		internal ValueStruct<bool, int> ExecutePending()
		{
			// An empty temp batch must not reach CreatePackedQueryFromCollectedElements, which
			// returns null for it.
			if(_actionQueueElementsWithQuery.Count <= 0)
			{
				return _nopResultPair;
			}

			return ExecuteElements(new List<PackedActionQuery>() {CreatePackedQueryFromCollectedElements()});
		}


		/// <summary>
		/// Async Version
		/// Executes the given element's query, possibly together with other elements' queries.
		/// </summary>
		/// <param name="actionQueueElement">Action queue element.</param>
		/// <param name="query">Query to execute.</param>
		/// <param name="typeOfNextElement">Type of next element to process.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		/// Pair of values: first value is a bool indicating whether the save operation(s) succeeded or not, second value is the number of rows saved in
		/// total.
		/// </returns>
		internal async Task<ValueStruct<bool, int>> ExecuteAsync(ActionQueueElement<IEntity2> actionQueueElement, IActionQuery query, 
															Type typeOfNextElement, CancellationToken cancellationToken)
		{
			var elementsToRun = ProduceElementsToRun(actionQueueElement, query, typeOfNextElement);
			if(elementsToRun==null)
			{
				// The task is already completed, so this await finishes synchronously.
				return await Task.FromResult(_nopResultPair);
			}

			return await ExecuteElementsAsync(elementsToRun, cancellationToken).ConfigureAwait(false);
		}


		/// <summary>
		/// Async Version
		/// Executes any packed query left in the _actionQueueElementsWithQuery, if any.
		/// </summary>
		/// <returns>
		/// Pair of values: first value is a bool indicating whether the save operation(s) succeeded or not, second value is the number of rows saved in
		/// total.
		/// </returns>
		internal async Task<ValueStruct<bool, int>> ExecutePendingAsync(CancellationToken cancellationToken)
		{
			if(_actionQueueElementsWithQuery.Count <= 0)
			{
				return await Task.FromResult(_nopResultPair);
			}

			return await ExecuteElementsAsync(new List<PackedActionQuery>() {CreatePackedQueryFromCollectedElements()}, cancellationToken).ConfigureAwait(false);
		}


		/// <summary>
		/// Executes the elements to run. 
		/// </summary>
		/// <param name="elementsToRun">Elements which should be executed </param>
		/// <returns>
		/// Pair of values: first value is a bool indicating whether the save operation(s) succeeded or not, second value is the number of rows saved in
		/// total.
		/// </returns>
		private ValueStruct<bool, int> ExecuteElements(List<PackedActionQuery> elementsToRun)
		{
			int amountSaved = 0;
			bool allSucceeded = true;
			
			foreach(var packedQuery in elementsToRun)
			{
				// Packed queries run in list order. A flushed earlier batch always comes before
				// the element that caused the flush.
				int result = ExecuteActionQueryFunc(packedQuery.QueryToExecute);
				// Post-save work must happen before Dispose, because it reads output values from
				// QueryToExecute.
				result = PerformPostActionQueryWork(result, packedQuery);
				// A negative result marks failure but isn't subtracted. Remaining packed queries
				// don't run after a failure.
				amountSaved += result > 0 ? result : 0;
				allSucceeded &= (result >= 0);
				DisposePackedQuery(packedQuery);
				if(result < 0)
				{
					foreach(var notRun in elementsToRun.Skip(elementsToRun.IndexOf(packedQuery) + 1))
					{
						DisposePackedQuery(notRun);
					}
					break;
				}
			}
			
			return new ValueStruct<bool, int>(allSucceeded, amountSaved);
		}


		/// <summary>
		/// Async Version
		/// Executes the elements to run. 
		/// </summary>
		/// <param name="elementsToRun">Elements which should be executed </param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		/// Pair of values: first value is a bool indicating whether the save operation(s) succeeded or not, second value is the number of rows saved in
		/// total.
		/// </returns>
		private async Task<ValueStruct<bool, int>> ExecuteElementsAsync(List<PackedActionQuery> elementsToRun, CancellationToken cancellationToken)
		{
			int amountSaved = 0;
			bool allSucceeded = true;
	
			foreach(var packedQuery in elementsToRun)
			{
				int result = await ExecuteActionQueryAsyncFunc(packedQuery.QueryToExecute, cancellationToken).ConfigureAwait(false);
				result = PerformPostActionQueryWork(result, packedQuery);
				amountSaved += result > 0 ? result : 0;
				allSucceeded &= (result >= 0);
				DisposePackedQuery(packedQuery);
				if(result < 0)
				{
					foreach(var notRun in elementsToRun.Skip(elementsToRun.IndexOf(packedQuery) + 1))
					{
						DisposePackedQuery(notRun);
					}
					break;
				}
			}

			return new ValueStruct<bool, int>(allSucceeded, amountSaved);
		}


		/// <summary>
		/// Performs the post action query work.
		/// </summary>
		/// <param name="resultActionQuery">The result of the action query.</param>
		/// <param name="packedQuery">The packed query.</param>
		/// <returns>the number of rows to report as affected, or negative number if processing has to end with negative number to return</returns>
		private int PerformPostActionQueryWork(int resultActionQuery, PackedActionQuery packedQuery)
		{
			// The driver's own row count only decides whether entities count as having fetched a
			// row. The value returned is the number of represented elements, or -1.
			int toReturn = -1;
			// a negative result for insert actions is replaced by the number of represented queue elements.
			if(_insertActions && resultActionQuery < 0)
			{
				// For inserts, a negative driver result is treated as all elements saved. Example:
				// 3 packed inserts returning -1 become 3, so post-save actions see rows as
				// fetched. Negative update results pass through and count as no row fetched.
				resultActionQuery = packedQuery.RepresentedQueueElementsWithQuery.Count;
			}

			// Perform post save work for the elements. 
			bool saveDidNotFailWithException = PerformPostPersistenceQueryExecuted(packedQuery, resultActionQuery);
			if(saveDidNotFailWithException)
			{
				// iff the result of the action query was a succesful save, we have to count the number of actually saved elements manually, as the result count
				// could be influenced by the fact that exceptions were intercepted and that the result count could be bogus because of that. 
				toReturn = packedQuery.RepresentedQueueElementsWithQuery.Count;
			}

			if(!saveDidNotFailWithException)
			{
				// persisting should halt, set result we'll return to negative already.
				return -1;
			}

			return toReturn;
		}

		/// <summary>
		/// Produces the packed queries to run. Examines the queue element and the query to produce the elements to run. Possibly some elements are kept on hold
		/// for later packing. 
		/// </summary>
		/// <param name="actionQueueElement">Action queue element.</param>
		/// <param name="query">The query to examine.</param>
		/// <param name="typeOfNextElement">Type of next element to process.</param>
		/// <returns>the packed queries to run now, or null if there's nothing to run yet</returns>
		private List<PackedActionQuery> ProduceElementsToRun(ActionQueueElement<IEntity2> actionQueueElement, IActionQuery query, Type typeOfNextElement)
		{
			// a packable query without command text has nothing to run.
			if(query.CanBePacked)
			{
				// Only packable queries are checked here. A non-packable query without text still
				// runs.
				if(string.IsNullOrWhiteSpace(query.Command?.CommandText))
				{
					return null;
				}
			}

			var toRun = new List<PackedActionQuery>(4);
			// With a batch size or queue size of 1 or less, every query runs on its own and
			// nothing is ever held back.
			if(_batchSize > 1 && _queueSize > 1)
			{
				// elements of entities which have a relationship directly with themselves aren't packed.
				var elementHasRelationsWithSelf = (actionQueueElement.Entity as IEntityCoreInternal)?.HasRelationshipDirectlyWithSelf ?? false;
				if(query.CanBePacked && !elementHasRelationsWithSelf)
				{
					// This query can be packed into a temporary batch, but only if it has the same entity as currently collected elements. Proceed as
					// follows:
					// First check if the query can be packed with the temp batch, when e.g. the entity is different. If not, 
					// pack current temp batch, if not empty. Then add the query to the temp batch.
					// Then check to execute: if the batch has reached the batch size, run it. If the query has params with related fields, run it as well,
					// because the result parameter feedback works only when we don't knot multiple queries up into a batch. 
					if(!CheckIfQueryCanBePackedWithCurrentTempBatch(actionQueueElement, query))
					{
						// This is only reached with a non-empty temp batch, because an empty batch
						// always accepts a packable query. The new element then starts a fresh
						// batch.
						toRun.Add(CreatePackedQueryFromCollectedElements());
					}
					_actionQueueElementsWithQuery.Add(new ValuePair<ActionQueueElement<IEntity2>, IActionQuery>(actionQueueElement, query));
					// Example: with a batch size of 3, the third collected element triggers the
					// run. A query with parameter relations runs as soon as the next element is of
					// a different entity type, so output values can be fed back before that
					// element.
					if((_actionQueueElementsWithQuery.Count >= _batchSize) ||
						((query.ParameterFieldRelations?.Count > 0) && (actionQueueElement.Entity.GetType() != typeOfNextElement)))
					{
						// batch was reached, or query has related fields mapped onto parameters and we're leaving the entity. Create new packed query
						toRun.Add(CreatePackedQueryFromCollectedElements());
					}
					else
					{
						// wait till we execute the pending temp batch.
						if(toRun.Count > 0)
						{
							// The previous batch runs now; the just-added element stays on hold.
							return toRun;
						}
						return null;
					}
				}
				else
				{
					// not packable, so first pack what we have, then add the query to run as a single
					// element query.
					if(_actionQueueElementsWithQuery.Count > 0)
					{
						// Collected elements are flushed first so the single query runs after
						// them, keeping queue order.
						toRun.Add(CreatePackedQueryFromCollectedElements());
					}
					toRun.Add(new PackedActionQuery(actionQueueElement, query));
				}
			}
			else
			{
				toRun.Add(new PackedActionQuery(actionQueueElement, query));
			}
			return toRun;
		}
		

		/// <summary>
		/// Checks if the action query stored together with actionQueueElement can grouped with the existing action queries already collected in the
		/// batch. This is only possible when both type as catalog targets and when the collected element(s) are of the same type as the
		/// element with this query, as a query can contain only 1 statement regarding a single target entity.
		/// </summary>
		/// <param name="actionQueueElement">Action queue element.</param>
		/// <param name="query">Persistence query to examine</param>
		/// <returns>true if packed is allowed with the current temp batch, false otherwise</returns>
		private bool CheckIfQueryCanBePackedWithCurrentTempBatch(ActionQueueElement<IEntity2> actionQueueElement, IActionQuery query)
		{
			if(!query.CanBePacked)
			{
				return false;
			}
			if(_actionQueueElementsWithQuery.Count <= 0)
			{
				return true;
			}
			
			bool currentParamQueryHasRelationsToOtherElements = (query.ParameterFieldRelations?.Count > 0);
			// Only the first collected query is checked. Mixing queries with and without parameter
			// relations is refused, so the batch is uniform on this.
			bool tempBatchQueriesHaveRelationsToOtherElements = (_actionQueueElementsWithQuery[0].Value2.ParameterFieldRelations?.Count > 0);

			if(currentParamQueryHasRelationsToOtherElements)
			{
				// Queries with parameter relations only join a batch of the same entity type whose
				// queries also have relations.
				return tempBatchQueriesHaveRelationsToOtherElements && (actionQueueElement.Entity.GetType()==_actionQueueElementsWithQuery[0].Value1.Entity.GetType());
			}
			
			// When neither side has parameter relations, entity types aren't compared.
			if(!tempBatchQueriesHaveRelationsToOtherElements)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Performs the post persistence work after the packed query has been executed.
		/// </summary>
		/// <param name="packedQuery">The packed query.</param>
		/// <param name="amountSaved">The amount saved.</param>
		/// <returns>
		/// false if an error occurred (which should have been logged),
		/// true otherwise
		/// </returns>
		private bool PerformPostPersistenceQueryExecuted(PackedActionQuery packedQuery, int amountSaved)
		{
			bool toReturn = true;
			// reflect the results upwards. we do this one for all queries, the caller takes notice of the amountsaved parameter value.
			packedQuery.QueryToExecute.ReflectOutputValuesInRelatedFields();
			foreach(var pair in packedQuery.RepresentedQueueElementsWithQuery)
			{
				OnSaveEntityCompletePerQueryFunc(pair.Value2, pair.Value1.Entity as EntityBase2);
				// perform post-save actions, which are also dependent on whether the query fetched a row. 
				toReturn &= PerformPostEntitySaveActionsFunc(_insertActions, pair.Value1, pair.Value1.Entity as EntityBase2, amountSaved > 0);
			}
			return toReturn;
		}

		/// <summary>
		/// Creates the packed query from the collected temporary queries in _actionQueueElementsWithQuery. If no ActionQueryForPackedQueryFactoryFunc is set, command text is stitched
		/// together in a string builder instance, otherwise that func creates the query from the collected commands.
		/// </summary>
		/// <returns>the packed query</returns>
		private PackedActionQuery CreatePackedQueryFromCollectedElements()
		{
			// Callers check for a non-empty temp batch before calling; null only comes back when
			// nothing is collected.
			if(_actionQueueElementsWithQuery.Count <= 0)
			{
				return null;
			}

			PackedActionQuery packedQuery = null;
			if(ActionQueryForPackedQueryFactoryFunc == null)
			{
				// Without a query engine, the connection itself creates the command.
				packedQuery = new PackedActionQuery(_activeConnection, (DQEUsed == null) ? (Func<DbConnection, DbCommand>)null : (c => DQEUsed.CreateCommand(c)));
				CreatePackedQueryFromCollectedElementsUsingStringAppend(packedQuery);
			}
			else
			{
				packedQuery = new PackedActionQuery(ActionQueryForPackedQueryFactoryFunc(_actionQueueElementsWithQuery.Select(p => UnwrapCommand(p.Value2.Command)).ToList(), ActiveTransaction));
				// add the represented queue elements to the created packed query. 
				foreach(var queueElementWithQuery in _actionQueueElementsWithQuery)
				{
					packedQuery.RepresentedQueueElementsWithQuery.Add(queueElementWithQuery);
				}
			}
			// Collected queries are disposed after the packed query has run, see DisposePackedQuery.
			// PackedActionQuery.Dispose disposes only its own query.
			// The temp batch must be empty afterwards so the next element starts a new batch.
			_actionQueueElementsWithQuery.Clear();
			return packedQuery;
		}


		/// <summary>
		/// Creates the packed query from the collected temporary queries in _actionQueueElementsWithQuery. The stitching of commands and joining of parameters is done on strings
		/// and List of DbParameter instances, and does not use any command to create a fresh packed query. Should be used when no DbCommand creation support is required.
		/// </summary>
		/// <param name="toPackInto">The instance to pack the result into</param>
		private void CreatePackedQueryFromCollectedElementsUsingStringAppend(PackedActionQuery toPackInto)
		{
			// Initial capacity assumes about 512 characters per statement, e.g. 10 statements
			// reserve 5120.
			StringBuilder byteCounter = StringBuilderCache.Acquire(_actionQueueElementsWithQuery.Count * 512);
			// With a single statement, no delimiter is appended.
			bool appendDelimiter = (_actionQueueElementsWithQuery.Count>1);
			bool foundBeginEnd = false;
			// Batch-update fragments are only used for more than one non-insert statement, and
			// only when a query engine is set.
			bool useBeginEnd = !_insertActions && (_actionQueueElementsWithQuery.Count > 1) && (DQEUsed!=null);
			if(useBeginEnd)
			{
				DQEUsed.PrepareQueryForBatchUpdates(toPackInto.QueryToExecute, byteCounter);
			}
			
			for(int i = 0; i < _actionQueueElementsWithQuery.Count; i++)
			{
				var pair = _actionQueueElementsWithQuery[i];
				toPackInto.AddRepresentedQueueElementWithQuery(pair);
				string commandText = pair.Value2.Command.CommandText;
				if(commandText.StartsWith("BEGIN "))
				{
					foundBeginEnd = true;
					// Queries which start with a BEGIN would make the batching fail, as all queries after this one would be seen as part of the
					// BEGIN-END block as well. We'll remove the begin/end statements here.
					// The content is stitched together with ";", so we don't have to put them between begin..END parts again. The trailing ';' should be there as well.
					int beginStart = ("BEGIN ").Length;
					int endReverseStart = commandText.Length - 1;
					if(commandText.EndsWith("END;"))
					{
						endReverseStart -= 4;
					}
					else
					{
						if(commandText.EndsWith("END"))
						{
							endReverseStart -= 3;
						}
					}
					// commandText is now a substring of the real commandText in that it has BEGIN(length 6) and ;END/END (length 4/3) removed. 
					int originalSubStringLength = commandText.Length - (commandText.Length - endReverseStart) - beginStart;
					// Example: "BEGIN x;END;" has length 12 and endReverseStart 7, giving a length
					// of 1. Substring(6, 2) yields "x;", which keeps the statement's own
					// terminator.
					commandText = commandText.Substring(beginStart, originalSubStringLength + 1);
				}

				if(i < _actionQueueElementsWithQuery.Count - 1)
				{
					// A delimiter is only added when the statement doesn't already end with ';'.
					appendDelimiter = (commandText[commandText.Length - 1] != ';');
				}
				byteCounter.Append(commandText);
				if(appendDelimiter)
				{
					byteCounter.Append(";");
				}
				// add the postfix, it's not positional aware so we're safe for that.
				if(useBeginEnd)
				{
					// Appended after every statement when batch-update fragments are in use.
					DQEUsed.AppendPostUpdateQueryInBatchFragments(byteCounter);
				}

				// add parameters to the list of parameters to the packedQuery instance
				toPackInto.QueryToExecute.MergeInto(pair.Value2);
			}

			string commandTextToRun = StringBuilderCache.GetStringAndRelease(byteCounter);
			if(DQEUsed != null)
			{
				// The engine decides on wrapping from whether any statement had a BEGIN-END block
				// and from the statement count.
				commandTextToRun = DQEUsed.WrapQueryInBeginEndIfNecessary(commandTextToRun, foundBeginEnd, _actionQueueElementsWithQuery.Count);
			}
			toPackInto.QueryToExecute.SetCommandText(commandTextToRun);
		}


		/// <summary>
		/// Unwraps the command. This is used to gather the DbCommand instances located inside the IActionQuery instances collected to pack. If the command
		/// is a wrapper with a non-public WrappedCommand property, the wrapped command is returned instead.
		/// </summary>
		/// <param name="toUnwrap">To unwrap.</param>
		/// <returns>the wrapped command, or toUnwrap itself if it's not a wrapper</returns>
		private DbCommand UnwrapCommand(DbCommand toUnwrap)
		{
			if(toUnwrap == null)
			{
				return null;
			}
			// Only a non-public instance property named WrappedCommand counts. If its value isn't
			// a DbCommand, null is passed on.
			var wrappedCommandPropInfo = toUnwrap.GetType().GetProperty("WrappedCommand", BindingFlags.NonPublic | BindingFlags.Instance);
			if(wrappedCommandPropInfo == null)
			{
				return toUnwrap;
			}
			return wrappedCommandPropInfo.GetValue(toUnwrap) as DbCommand;
		}


		/// <summary>
		/// Disposes the packed query and the represented queries it doesn't own itself.
		/// </summary>
		/// <param name="packedQuery">The packed query.</param>
		private void DisposePackedQuery(PackedActionQuery packedQuery)
		{
			foreach(var pair in packedQuery.RepresentedQueueElementsWithQuery)
			{
				if(!ReferenceEquals(pair.Value2, packedQuery.QueryToExecute))
				{
					pair.Value2.Dispose();
				}
			}
			packedQuery.Dispose();
		}


		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		protected virtual void Dispose(bool isDisposing)
		{
			if(!_disposed)
			{
				if(isDisposing)
				{
					// Release disposable objects used by this instance here.
					foreach(var pair in _actionQueueElementsWithQuery)
					{
						pair.Value2.Dispose();
					}
					_actionQueueElementsWithQuery.Clear();
					// The flag is only set when disposing explicitly, so a call with false leaves
					// the collected queries in place.
					_disposed = true;
				}
			}
		}
		#endregion
		#endregion
	}
}
