using System;
using System.Collections.Generic;
using System.Data;
using System.EnterpriseServices;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of a COM+ (distributed) transaction: the transaction is the one of the COM+ context the component runs in, so the connection
	/// enlists in it by itself; Commit and Rollback vote in that context.
	/// </summary>
	public abstract class TransactionComPlusBase : ServicedComponent, ITransaction
	{
		#region Class Member Declarations
		private readonly List<ITransactionalElement> _participants = new List<ITransactionalElement>();
		private IDbConnection _connection;
		private IDbTransaction _physicalTransaction;
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the element specified to the transaction.
		/// </summary>
		/// <param name="participant">The element.</param>
		public void Add(ITransactionalElement participant)
		{
			if((participant == null) || _participants.Contains(participant))
			{
				return;
			}
			participant.Transaction = this;
			_participants.Add(participant);
		}


		/// <summary>
		/// Removes the element specified from the transaction.
		/// </summary>
		/// <param name="participant">The element.</param>
		public void Remove(ITransactionalElement participant)
		{
			if((participant != null) && _participants.Remove(participant))
			{
				participant.Transaction = null;
			}
		}


		/// <summary>
		/// Votes to commit the COM+ transaction and tells the elements.
		/// </summary>
		public void Commit()
		{
			ContextUtil.SetComplete();
			foreach(ITransactionalElement participant in _participants.ToArray())
			{
				participant.TransactionCommit();
				participant.Transaction = null;
			}
			_participants.Clear();
			CloseConnection();
		}


		/// <summary>
		/// Votes to abort the COM+ transaction and tells the elements.
		/// </summary>
		public void Rollback()
		{
			ContextUtil.SetAbort();
			foreach(ITransactionalElement participant in _participants.ToArray())
			{
				participant.TransactionRollback();
				participant.Transaction = null;
			}
			_participants.Clear();
			CloseConnection();
		}


		/// <summary>
		/// Closes the connection and releases the component.
		/// </summary>
		/// <param name="disposing">true when called from Dispose().</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				CloseConnection();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Creates the connection of the transaction.
		/// </summary>
		/// <returns>a new, closed connection</returns>
		protected abstract IDbConnection CreateConnection();


		/// <summary>
		/// Creates a connection with the connection string specified.
		/// </summary>
		/// <param name="connectionString">The connection string.</param>
		/// <returns>a new, closed connection</returns>
		protected abstract IDbConnection CreateConnection(string connectionString);


		/// <summary>
		/// Creates the physical transaction; null when the COM+ context holds the transaction.
		/// </summary>
		/// <returns>the physical transaction, or null</returns>
		protected abstract IDbTransaction CreatePhysicalTransaction();


		private void CloseConnection()
		{
			if(_connection != null)
			{
				_connection.Dispose();
				_connection = null;
			}
			_physicalTransaction = null;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the open connection of the transaction; opened on first use.
		/// </summary>
		public IDbConnection ConnectionToUse
		{
			get
			{
				if(_connection == null)
				{
					_connection = CreateConnection();
					_connection.Open();
					_physicalTransaction = CreatePhysicalTransaction();
				}
				return _connection;
			}
		}

		/// <summary>
		/// Gets the physical transaction, or null when the COM+ context holds the transaction.
		/// </summary>
		public IDbTransaction PhysicalTransaction
		{
			get
			{
				var connection = this.ConnectionToUse;
				return _physicalTransaction;
			}
		}

		/// <summary>
		/// Gets the isolation level of the transaction: the one of the COM+ context.
		/// </summary>
		public IsolationLevel TransactionIsolationLevel
		{
			get { return IsolationLevel.Unspecified; }
		}

		/// <summary>
		/// Gets the name of the transaction: the id of the COM+ transaction.
		/// </summary>
		public string Name
		{
			get { return ContextUtil.TransactionId.ToString(); }
		}
		#endregion
	}
}
