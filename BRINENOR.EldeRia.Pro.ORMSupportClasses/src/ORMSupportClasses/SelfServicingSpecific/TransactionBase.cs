using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of an ADO.NET transaction: the connection and the physical transaction come from the derived class, which knows the provider.
	/// The connection is opened and the transaction started on first use.
	/// </summary>
	public abstract class TransactionBase : ITransaction, ITransactionController
	{
		#region Class Member Declarations
		private readonly List<ITransactionalElement> _participants = new List<ITransactionalElement>();
		private readonly IsolationLevel _isolationLevel;
		private readonly string _name;
		private DbConnection _connection;
		private DbTransaction _physicalTransaction;
		private bool _isDisposed;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="isolationLevelToUse">The isolation level of the transaction.</param>
		/// <param name="name">The name of the transaction.</param>
		protected TransactionBase(IsolationLevel isolationLevelToUse, string name)
		{
			_isolationLevel = isolationLevelToUse;
			_name = name ?? string.Empty;
		}
		#endregion

		#region Events
		/// <summary>
		/// Raised when the transaction was committed.
		/// </summary>
		public event EventHandler TransactionCommitted;
		/// <summary>
		/// Raised when the transaction was rolled back.
		/// </summary>
		public event EventHandler TransactionRolledback;
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the element specified to the transaction.
		/// </summary>
		/// <param name="participant">The element.</param>
		public virtual void Add(ITransactionalElement participant)
		{
			if((participant == null) || _participants.Contains(participant))
			{
				return;
			}
			StartIfRequired();
			participant.Transaction = this;
			_participants.Add(participant);
		}


		/// <summary>
		/// Removes the element specified from the transaction.
		/// </summary>
		/// <param name="participant">The element.</param>
		public virtual void Remove(ITransactionalElement participant)
		{
			if((participant == null) || !_participants.Remove(participant))
			{
				return;
			}
			participant.Transaction = null;
		}


		/// <summary>
		/// Commits the physical transaction, tells the elements, closes the connection and raises TransactionCommitted.
		/// </summary>
		public virtual void Commit()
		{
			StartIfRequired();
			_physicalTransaction.Commit();
			foreach(ITransactionalElement participant in _participants.ToArray())
			{
				participant.TransactionCommit();
				participant.Transaction = null;
			}
			_participants.Clear();
			Dispose();
			if(this.TransactionCommitted != null)
			{
				this.TransactionCommitted(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Rolls the physical transaction back, tells the elements (which restore their state), closes the connection and raises TransactionRolledback.
		/// </summary>
		public virtual void Rollback()
		{
			StartIfRequired();
			_physicalTransaction.Rollback();
			foreach(ITransactionalElement participant in _participants.ToArray())
			{
				participant.TransactionRollback();
				participant.Transaction = null;
			}
			_participants.Clear();
			Dispose();
			if(this.TransactionRolledback != null)
			{
				this.TransactionRolledback(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Closes the connection. A transaction not committed is rolled back by the database.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// Closes the connection and disposes the physical transaction.
		/// </summary>
		/// <param name="isDisposing">true when called from Dispose().</param>
		protected virtual void Dispose(bool isDisposing)
		{
			if(_isDisposed || !isDisposing)
			{
				return;
			}
			if(_physicalTransaction != null)
			{
				_physicalTransaction.Dispose();
			}
			if(_connection != null)
			{
				_connection.Dispose();
			}
			_isDisposed = true;
		}


		/// <summary>
		/// Creates the connection of the transaction.
		/// </summary>
		/// <returns>a new, closed connection</returns>
		protected abstract DbConnection CreateConnection();


		/// <summary>
		/// Creates the physical transaction on the open connection: BeginTransaction with the isolation level of this transaction.
		/// </summary>
		/// <returns>the physical transaction</returns>
		protected virtual DbTransaction CreatePhysicalTransaction()
		{
			return _connection.BeginTransaction(_isolationLevel);
		}


		/// <summary>
		/// Opens the connection and starts the physical transaction, if that hasn't been done yet.
		/// </summary>
		/// <exception cref="ObjectDisposedException">when the transaction was committed, rolled back or disposed.</exception>
		private void StartIfRequired()
		{
			if(_isDisposed)
			{
				throw new ObjectDisposedException(_name, "The transaction was committed, rolled back or disposed.");
			}
			if(_physicalTransaction != null)
			{
				return;
			}
			_connection = CreateConnection();
			if(_connection.State != ConnectionState.Open)
			{
				_connection.Open();
			}
			_physicalTransaction = CreatePhysicalTransaction();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the open connection of the transaction.
		/// </summary>
		public DbConnection ConnectionToUse
		{
			get
			{
				StartIfRequired();
				return _connection;
			}
		}

		/// <summary>
		/// Gets the physical transaction.
		/// </summary>
		public DbTransaction PhysicalTransaction
		{
			get
			{
				StartIfRequired();
				return _physicalTransaction;
			}
		}

		/// <summary>
		/// Gets the isolation level of the transaction.
		/// </summary>
		public IsolationLevel TransactionIsolationLevel
		{
			get { return _isolationLevel; }
		}

		/// <summary>
		/// Gets the name of the transaction.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		IDbConnection ITransaction.ConnectionToUse
		{
			get { return this.ConnectionToUse; }
		}

		IDbTransaction ITransaction.PhysicalTransaction
		{
			get { return this.PhysicalTransaction; }
		}
		#endregion
	}
}
