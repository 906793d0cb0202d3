using System;
using System.Collections.Generic;
using System.Data.Common;
using BRINENOR.Tools.Algorithms.CollectionRelated;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Represents an action query to execute which can be comprised of one or more queue elements with their query.
	/// </summary>
	internal class PackedActionQuery : IDisposable
	{
		#region Class Member Declarations
		private bool _disposed;
		#endregion


		/// <summary>
		/// CTor.
		/// </summary>
		/// <param name="connection">Connection to create the command of the query to execute for.</param>
		/// <param name="commandCreatorFunc">Optional func to create the command with. If null, the connection creates the command.</param>
		internal PackedActionQuery(DbConnection connection, Func<DbConnection, DbCommand> commandCreatorFunc=null)
		{
			ArgumentVerifier.CantBeNull(connection, "connection");
			this.RepresentedQueueElementsWithQuery = new List<ValuePair<ActionQueueElement<IEntity2>, IActionQuery>>();
			// A null creator func falls back to connection.CreateCommand(); the engine's creator
			// is passed in when one is set.
			this.QueryToExecute = new ActionQuery(connection, commandCreatorFunc == null ? connection.CreateCommand() : commandCreatorFunc(connection));
		}


		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="toExecute">The query to execute. Contains all queue elements' queries stitched together in one query.</param>
		internal PackedActionQuery(IActionQuery toExecute)
		{
			ArgumentVerifier.CantBeNull(toExecute, "toExecute");
			this.RepresentedQueueElementsWithQuery = new List<ValuePair<ActionQueueElement<IEntity2>, IActionQuery>>();
			// The packed query takes over the query built by the factory func and disposes it.
			this.QueryToExecute = toExecute;
		}


		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="queueElement">Queue element the action query represents</param>
		/// <param name="onlyQueryRepresented">Action query in the queue element to execute.</param>
		internal PackedActionQuery(ActionQueueElement<IEntity2> queueElement, IActionQuery onlyQueryRepresented)
		{
			// Only the query is verified; the queue element isn't checked here.
			ArgumentVerifier.CantBeNull(onlyQueryRepresented, "onlyQueryRepresented");
			this.RepresentedQueueElementsWithQuery = new List<ValuePair<ActionQueueElement<IEntity2>, IActionQuery>>();
			this.AddRepresentedQueueElementWithQuery(new ValuePair<ActionQueueElement<IEntity2>, IActionQuery>(queueElement, onlyQueryRepresented));
			// Here the element's own query is executed, and disposing the packed query disposes
			// it. It is never collected, so nothing else disposes it.
			this.QueryToExecute = onlyQueryRepresented;
		}


		#region Methods

		/// <summary>
		/// Adds a queue element with query to the internal set of represented queue elements.
		/// </summary>
		/// <param name="pairToAdd">The pair to add.</param>
		internal void AddRepresentedQueueElementWithQuery(ValuePair<ActionQueueElement<IEntity2>, IActionQuery> pairToAdd)
		{
			// Post-save actions run over the elements in the order they are added here.
			RepresentedQueueElementsWithQuery.Add(pairToAdd);
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Represents all the queue elements with query which is represented in the query to execute
		/// </summary>
		internal List<ValuePair<ActionQueueElement<IEntity2>, IActionQuery>> RepresentedQueueElementsWithQuery { get; private set; }


		/// <summary>
		/// Query to execute
		/// </summary>
		internal IActionQuery QueryToExecute { get; private set; }
		#endregion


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
					// queue elements' queries are already disposed by the collector.
					this.QueryToExecute.Dispose();
					// Only explicit disposal marks the instance disposed.
					_disposed = true;
				}
			}
		}
		#endregion
	}
}
