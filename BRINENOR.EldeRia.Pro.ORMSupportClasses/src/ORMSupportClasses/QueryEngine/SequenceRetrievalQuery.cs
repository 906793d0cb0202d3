using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Query which retrieves a sequence value for an action query. The value returned by its command is set as the value of each of its
	/// sequence parameters.
	/// </summary>
	public class SequenceRetrievalQuery : ISequenceRetrievalQuery
	{
		#region Class Member Declarations
		private readonly DbCommand _sequenceRetrievalCommand;
		private readonly bool _executeSequenceCommandFirst;
		private readonly List<DbParameter> _sequenceParameters;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="sequenceRetrievalCommand">The command which retrieves the sequence value.</param>
		/// <param name="executeSequenceCommandFirst">if set to <c>true</c> the command is executed before the action query.</param>
		public SequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst)
		{
			if(sequenceRetrievalCommand == null)
			{
				throw new ArgumentNullException("sequenceRetrievalCommand");
			}
			_sequenceRetrievalCommand = sequenceRetrievalCommand;
			_executeSequenceCommandFirst = executeSequenceCommandFirst;
			_sequenceParameters = new List<DbParameter>();
		}


		/// <summary>
		/// Adds a parameter which receives the sequence value.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <returns>this instance, so calls can be chained</returns>
		public ISequenceRetrievalQuery AddSequenceParameter(DbParameter parameter)
		{
			if(parameter != null)
			{
				_sequenceParameters.Add(parameter);
			}
			return this;
		}


		/// <summary>
		/// Executes the sequence command on the connection and transaction it's wired to, and sets its value into the sequence parameters.
		/// </summary>
		public void Execute()
		{
			object value = _sequenceRetrievalCommand.ExecuteScalar();
			foreach(DbParameter parameter in _sequenceParameters)
			{
				parameter.Value = value ?? DBNull.Value;
			}
		}


		/// <summary>
		/// Gets the command which retrieves the sequence value.
		/// </summary>
		public DbCommand SequenceRetrievalCommand
		{
			get { return _sequenceRetrievalCommand; }
		}


		/// <summary>
		/// Gets a value indicating whether the sequence command has to be executed before the action query.
		/// </summary>
		public bool ExecuteSequenceCommandFirst
		{
			get { return _executeSequenceCommandFirst; }
		}


		/// <summary>
		/// Gets the parameters which receive the sequence value.
		/// </summary>
		public List<DbParameter> SequenceParameters
		{
			get { return _sequenceParameters; }
		}
	}
}
