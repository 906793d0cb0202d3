using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.Tools.Algorithmia.UtilityClasses;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Cancellation token class. 
	/// Used as a token object for query execution against databases which uses the cancel active command direct execution model.
	/// </summary>
	public class QueryExecutionCancellationToken
	{
		#region Class Event Declarations
		/// <summary>
		/// Called when an abort was completed successfully
		/// </summary>
		public event EventHandler AbortCompleted;

		#endregion

		#region Class Property Declarations

		/// <summary>
		/// Gets or sets a value indicating whether the current active command was cancelled
		/// </summary>
		public bool Cancelled { get; set; }


		/// <summary>
		/// Gets or sets the active connection, which is the connection currently active in the ModelCommand object currently executing. 
		/// Used by QueryExecutionContextCollection to track down and kill an executing query.
		/// </summary>
		public DbConnection ActiveConnection { get; set; }


		/// <summary>
		/// Gets or sets the active command, which is the command currently executing. Used by QueryExecutionContextCollection to track down and kill an executing query.
		/// </summary>
		public DbCommand ActiveCommand { get; set; }


		/// <summary>
		/// Gets or sets the active reader, which is the reader currently executing. Used by QueryExecutionContextCollection to track down and kill an executing query.
		/// </summary>
		public DbDataReader ActiveReader { get; set; }
	
		#endregion

		/// <summary>
		/// Aborts the active command for the current ModelCommand object.
		/// </summary>
		public void AbortActiveCommand()
		{
			// launch a thread which will do the job.
			// We launch a thread so neither the current or GUI tread of the current AppDomain which executed the query will be blocked. 
			var abortThread = new Thread(AbortActiveCommandImp);
			// The thread is not marked background, so it can keep the process alive until the
			// abort finishes.
			abortThread.Start();
		}


		/// <summary>
		/// Starts the actual abort operation, which includes the closing the reader and the canceling of the command.
		/// </summary>
		private void AbortActiveCommandImp()
		{
			// With no connection nothing is closed and AbortCompleted is never raised, so callers
			// must not wait on that event in this case.
			if(this.ActiveConnection == null)
			{
				return;
			}
			try
			{
				// Close the reader, we can't cancel execution of the command if the reader is still open. Normally there will only be an open
				// reader if the query execution was a sink + rowset fetching.
				if(this.ActiveReader != null)
				{
					if(!this.ActiveReader.IsClosed)
					{
						// The reader has to be closed before Cancel, since the command cannot be
						// cancelled while its reader is still open.
						this.ActiveReader.Close();
						this.ActiveReader.Dispose();
						this.ActiveReader = null;
					}
				}
				if(this.ActiveCommand != null)
				{
					this.ActiveCommand.Cancel();
					if(this.ActiveCommand.Transaction != null)
					{
						// The transaction is rolled back after Cancel, once the connection is no longer
						// busy, so no partial work is committed; a failure here doesn't stop the cleanup.
						try
						{
							this.ActiveCommand.Transaction.Rollback();
							this.ActiveCommand.Transaction.Dispose();
						}
						catch
						{
							// swallow errors.
						}
					}
					// Also dispose the active command, it's unusable after a Cancel() call.
					this.ActiveCommand.Dispose();
				}
			}
			catch
			{
				// swallow errors. 
			}
			finally
			{
				// The finally block always runs, so the connection is torn down and AbortCompleted
				// fires even when the close, rollback or cancel threw.
				this.ActiveCommand = null;
				// break down the connection, it's unusable now.
				this.AbortCurrentConnection();
				// signal the abort was completed.
				this.AbortCompleted.RaiseEvent(this);
			}
		}


		/// <summary>
		/// Aborts (breaks down) the current connection of the command. 
		/// </summary>
		private void AbortCurrentConnection()
		{
			if(this.ActiveConnection == null)
			{
				return;
			}
			try
			{
				// break it down
				if(this.ActiveConnection.State != ConnectionState.Closed)
				{
					// Close is skipped on an already closed connection, but Dispose always runs.
					this.ActiveConnection.Close();
				}
				this.ActiveConnection.Dispose();
			}
			catch
			{
				// swallow errors.
			}
			finally
			{
				// Cleared even when Close or Dispose threw, so a second abort returns early
				// instead of retrying.
				this.ActiveConnection = null;
			}
		}
	}
}
