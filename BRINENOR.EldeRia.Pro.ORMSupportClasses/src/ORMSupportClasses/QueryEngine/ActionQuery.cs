using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// An INSERT, UPDATE or DELETE query produced by the dynamic query engine: a command with its parameters, the relations between parameters and
	/// fields (to write output values such as identity values back), and optional sequence retrieval queries run before or after it.
	/// </summary>
	public class ActionQuery : ActionQueryCore
	{
		#region Class Member Declarations
		private readonly List<IParameterFieldRelation> _parameterFieldRelations = new List<IParameterFieldRelation>();
		private readonly List<ISequenceRetrievalQuery> _sequenceRetrievalQueries = new List<ISequenceRetrievalQuery>();
		private readonly List<DbParameter> _outputParametersForReader = new List<DbParameter>();
		private bool _disposed;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="connectionToUse">The connection to use. Can be null if the query is only packed into another query.</param>
		/// <param name="commandToUse">The command to use.</param>
		public ActionQuery(DbConnection connectionToUse, DbCommand commandToUse)
		{
			if(commandToUse == null)
			{
				throw new ArgumentNullException("commandToUse");
			}
			this.Connection = connectionToUse;
			this.Command = commandToUse;
			if(connectionToUse != null)
			{
				commandToUse.Connection = connectionToUse;
			}
		}


		#region Class Method Declarations
		/// <summary>
		/// Executes the query: the sequence queries to run first, the command itself and then the other sequence queries. The output values aren't
		/// reflected into the fields here: call ReflectOutputValuesInRelatedFields afterwards.
		/// </summary>
		/// <returns>the number of rows affected, or ForcedReturnValue if that's set</returns>
		/// <exception cref="ORMQueryExecutionException">when the database reports an error</exception>
		public override int Execute()
		{
			int rowsAffected;
			try
			{
				ExecuteSequenceRetrievalQueries(true);
				if(this.ExecuteThroughDbDataReader)
				{
					using(DbDataReader reader = this.Command.ExecuteReader())
					{
						ReadOutputParameterValues(reader);
						rowsAffected = reader.RecordsAffected;
					}
				}
				else
				{
					rowsAffected = this.Command.ExecuteNonQuery();
				}
				ExecuteSequenceRetrievalQueries(false);
			}
			catch(DbException ex)
			{
				throw RetrievalQuery.CreateExecutionException(this.Command, ex);
			}
			return this.ForcedReturnValue != 0 ? this.ForcedReturnValue : rowsAffected;
		}


		/// <summary>
		/// Executes the query asynchronously; see <see cref="Execute"/>.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the number of rows affected, or ForcedReturnValue if that's set</returns>
		public override async Task<int> ExecuteAsync(CancellationToken cancellationToken)
		{
			int rowsAffected;
			try
			{
				ExecuteSequenceRetrievalQueries(true);
				if(this.ExecuteThroughDbDataReader)
				{
					using(DbDataReader reader = await this.Command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
					{
						ReadOutputParameterValues(reader);
						rowsAffected = reader.RecordsAffected;
					}
				}
				else
				{
					rowsAffected = await this.Command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
				}
				ExecuteSequenceRetrievalQueries(false);
			}
			catch(DbException ex)
			{
				throw RetrievalQuery.CreateExecutionException(this.Command, ex);
			}
			return this.ForcedReturnValue != 0 ? this.ForcedReturnValue : rowsAffected;
		}


		/// <summary>
		/// Adds the parameter specified to the parameters of this query.
		/// </summary>
		/// <param name="parameterToAdd">The parameter to add.</param>
		public override void AddParameter(DbParameter parameterToAdd)
		{
			if(parameterToAdd != null)
			{
				this.Command.Parameters.Add(parameterToAdd);
			}
		}


		/// <summary>
		/// Adds all DbParameter elements in the list specified to the parameters of this query.
		/// </summary>
		/// <param name="parametersToAdd">The parameters to add. Can be null.</param>
		public override void AddParameters(IList parametersToAdd)
		{
			RetrievalQuery.AddParametersToCommand(this.Command, parametersToAdd);
		}


		/// <summary>
		/// Adds a relation between a field and the parameter created for it.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="typeConverterToUse">The type converter to use, or null.</param>
		/// <returns>the added relation</returns>
		public override IParameterFieldRelation AddParameterFieldRelation(IEntityFieldCore field, DbParameter parameter, TypeConverter typeConverterToUse)
		{
			return AddParameterFieldRelation(field, parameter, typeConverterToUse, true);
		}


		/// <summary>
		/// Adds a relation between a field and the parameter created for it.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="typeConverterToUse">The type converter to use, or null.</param>
		/// <param name="parameterValueCanBeNull">if set to <c>true</c> a null (DBNull) parameter value is written into the field too.</param>
		/// <returns>the added relation</returns>
		public override IParameterFieldRelation AddParameterFieldRelation(IEntityFieldCore field, DbParameter parameter, TypeConverter typeConverterToUse, bool parameterValueCanBeNull)
		{
			var toAdd = new ParameterFieldRelation(field, parameter, typeConverterToUse, parameterValueCanBeNull);
			_parameterFieldRelations.Add(toAdd);
			return toAdd;
		}


		/// <summary>
		/// Reflects the values of the output parameters back into the fields they're related to.
		/// </summary>
		public override void ReflectOutputValuesInRelatedFields()
		{
			RetrievalQuery.ReflectOutputValues(_parameterFieldRelations);
		}


		/// <summary>
		/// Sets the command text of the command of this query.
		/// </summary>
		/// <param name="commandText">The command text.</param>
		public override void SetCommandText(string commandText)
		{
			this.Command.CommandText = commandText;
		}


		/// <summary>
		/// Sets the command timeout of the command of this query and of its sequence queries.
		/// </summary>
		/// <param name="timeoutInterval">The timeout interval, in seconds.</param>
		public override void SetCommandTimeout(int timeoutInterval)
		{
			this.Command.CommandTimeout = timeoutInterval;
			foreach(ISequenceRetrievalQuery sequenceQuery in _sequenceRetrievalQueries)
			{
				sequenceQuery.SequenceRetrievalCommand.CommandTimeout = timeoutInterval;
			}
		}


		/// <summary>
		/// Wires the transaction specified to the command of this query and of its sequence queries.
		/// </summary>
		/// <param name="transactionToWire">The transaction to wire.</param>
		public override void WireTransaction(DbTransaction transactionToWire)
		{
			this.Command.Transaction = transactionToWire;
			foreach(ISequenceRetrievalQuery sequenceQuery in _sequenceRetrievalQueries)
			{
				sequenceQuery.SequenceRetrievalCommand.Transaction = transactionToWire;
			}
		}


		/// <summary>
		/// Adds a query which retrieves a sequence value, executed before or after this query on the same connection.
		/// </summary>
		/// <param name="sequenceRetrievalCommand">The command which retrieves the sequence value.</param>
		/// <param name="executeSequenceCommandFirst">if set to <c>true</c> the command is executed before this query.</param>
		/// <returns>the added sequence query</returns>
		public override ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst)
		{
			return AddSequenceRetrievalQuery(sequenceRetrievalCommand, executeSequenceCommandFirst, false, null);
		}


		/// <summary>
		/// Adds a query which retrieves a sequence value, with the parameters which receive it.
		/// </summary>
		/// <param name="sequenceRetrievalCommand">The command which retrieves the sequence value.</param>
		/// <param name="executeSequenceCommandFirst">if set to <c>true</c> the command is executed before this query.</param>
		/// <param name="sequenceParameters">The parameters which receive the sequence value.</param>
		/// <returns>the added sequence query</returns>
		public override ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst, List<DbParameter> sequenceParameters)
		{
			return AddSequenceRetrievalQuery(sequenceRetrievalCommand, executeSequenceCommandFirst, false, sequenceParameters);
		}


		/// <summary>
		/// Adds a query which retrieves a sequence value.
		/// </summary>
		/// <param name="sequenceRetrievalCommand">The command which retrieves the sequence value.</param>
		/// <param name="executeSequenceCommandFirst">if set to <c>true</c> the command is executed before this query.</param>
		/// <param name="setParametersAsOutputParameters">if set to <c>true</c> the parameters of the sequence command are made output parameters.</param>
		/// <returns>the added sequence query</returns>
		public override ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst, bool setParametersAsOutputParameters)
		{
			return AddSequenceRetrievalQuery(sequenceRetrievalCommand, executeSequenceCommandFirst, setParametersAsOutputParameters, null);
		}


		/// <summary>
		/// Adds a query which retrieves a sequence value, with the parameters which receive it.
		/// </summary>
		/// <param name="sequenceRetrievalCommand">The command which retrieves the sequence value.</param>
		/// <param name="executeSequenceCommandFirst">if set to <c>true</c> the command is executed before this query.</param>
		/// <param name="setParametersAsOutputParameters">if set to <c>true</c> the parameters of the sequence command are made output parameters.</param>
		/// <param name="sequenceParameters">The parameters which receive the sequence value. Can be null.</param>
		/// <returns>the added sequence query</returns>
		public override ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst, bool setParametersAsOutputParameters, List<DbParameter> sequenceParameters)
		{
			if(setParametersAsOutputParameters)
			{
				foreach(DbParameter parameter in sequenceRetrievalCommand.Parameters)
				{
					parameter.Direction = ParameterDirection.Output;
				}
			}
			var toAdd = new SequenceRetrievalQuery(sequenceRetrievalCommand, executeSequenceCommandFirst);
			if(sequenceParameters != null)
			{
				foreach(DbParameter parameter in sequenceParameters)
				{
					toAdd.AddSequenceParameter(parameter);
				}
			}
			_sequenceRetrievalQueries.Add(toAdd);
			return toAdd;
		}


		/// <summary>
		/// Merges the parameters and parameter-field relations of the query specified into this query, e.g. when the query is packed into this query
		/// in a batch. The parameters are moved: they're removed from the command of the query specified.
		/// </summary>
		/// <param name="query">The query to merge into this query.</param>
		public override void MergeInto(IActionQuery query)
		{
			if((query == null) || (query.Command == null))
			{
				return;
			}
			List<DbParameter> toMove = new List<DbParameter>();
			foreach(DbParameter parameter in query.Command.Parameters)
			{
				toMove.Add(parameter);
			}
			query.Command.Parameters.Clear();
			foreach(DbParameter parameter in toMove)
			{
				this.Command.Parameters.Add(parameter);
			}
			if(query.ParameterFieldRelations != null)
			{
				_parameterFieldRelations.AddRange(query.ParameterFieldRelations);
			}
		}


		/// <summary>
		/// Adds an output parameter which receives its value from the first row read when the query is executed through a data reader, in the order
		/// the parameters are added.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		public override void AddOutputParameterForReader(DbParameter parameter)
		{
			if(parameter != null)
			{
				_outputParametersForReader.Add(parameter);
			}
		}


		/// <summary>
		/// Returns the command text and the parameters of this query, for tracing.
		/// </summary>
		/// <returns>description of the query</returns>
		public override string ToString()
		{
			return RetrievalQuery.CreateQueryDescription(this.Command);
		}


		/// <summary>
		/// Disposes the commands of this query and its sequence queries. The connection isn't disposed.
		/// </summary>
		public override void Dispose()
		{
			if(_disposed)
			{
				return;
			}
			foreach(ISequenceRetrievalQuery sequenceQuery in _sequenceRetrievalQueries)
			{
				sequenceQuery.SequenceRetrievalCommand.Dispose();
			}
			this.Command.Dispose();
			_disposed = true;
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// Executes the sequence queries which have to run before (first is true) or after (first is false) the query, on the connection and
		/// transaction of the query.
		/// </summary>
		/// <param name="first">if set to <c>true</c> the queries to run first are executed, otherwise the ones to run after the query.</param>
		private void ExecuteSequenceRetrievalQueries(bool first)
		{
			foreach(ISequenceRetrievalQuery sequenceQuery in _sequenceRetrievalQueries)
			{
				if(sequenceQuery.ExecuteSequenceCommandFirst != first)
				{
					continue;
				}
				sequenceQuery.SequenceRetrievalCommand.Connection = this.Command.Connection;
				sequenceQuery.SequenceRetrievalCommand.Transaction = this.Command.Transaction;
				sequenceQuery.Execute();
			}
		}


		/// <summary>
		/// Reads the first row of the reader specified into the output parameters for the reader, by ordinal.
		/// </summary>
		/// <param name="reader">The reader.</param>
		private void ReadOutputParameterValues(DbDataReader reader)
		{
			if((_outputParametersForReader.Count <= 0) || !reader.Read())
			{
				return;
			}
			for(int i = 0; (i < _outputParametersForReader.Count) && (i < reader.FieldCount); i++)
			{
				_outputParametersForReader[i].Value = reader.GetValue(i);
			}
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets a value indicating whether this query can be packed with other queries into one batch: only queries without sequence queries
		/// which don't execute through a data reader can.
		/// </summary>
		public override bool CanBePacked
		{
			get { return (_sequenceRetrievalQueries.Count == 0) && !this.ExecuteThroughDbDataReader; }
		}

		/// <summary>
		/// Gets the parameters of this query (the parameters of the command).
		/// </summary>
		public override IList Parameters
		{
			get { return this.Command.Parameters; }
		}

		/// <summary>
		/// Gets the relations between parameters and fields.
		/// </summary>
		public override List<IParameterFieldRelation> ParameterFieldRelations
		{
			get { return _parameterFieldRelations; }
		}

		/// <summary>
		/// Gets the sequence queries of this query.
		/// </summary>
		public override List<ISequenceRetrievalQuery> SequenceRetrievalQueries
		{
			get { return _sequenceRetrievalQueries; }
		}

		/// <summary>
		/// Gets the output parameters which receive their value from the first row read through a data reader.
		/// </summary>
		public override List<DbParameter> OutputParametersForReader
		{
			get { return _outputParametersForReader; }
		}
		#endregion
	}
}
