using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Text;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// A SELECT query produced by the dynamic query engine: a command with its parameters, and the flags of the work that has to be done on the
	/// client (row limitation, distinct filtering, paging).
	/// </summary>
	public class RetrievalQuery : IRetrievalQuery
	{
		#region Class Member Declarations
		private readonly List<IParameterFieldRelation> _parameterFieldRelations = new List<IParameterFieldRelation>();
		private bool _disposed;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="connectionToUse">The connection to use. Can be null if the query isn't executed directly (e.g. a sub query).</param>
		/// <param name="commandToUse">The command to use.</param>
		public RetrievalQuery(DbConnection connectionToUse, DbCommand commandToUse)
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
		/// Executes the query and returns an open data reader on its resultset.
		/// </summary>
		/// <param name="behavior">The command behavior.</param>
		/// <returns>open data reader</returns>
		/// <exception cref="ORMQueryExecutionException">when the database reports an error</exception>
		public virtual IDataReader Execute(CommandBehavior behavior)
		{
			TraceHelper.WriteLineIf(TraceHelper.PersistenceExecutionSwitch.TraceInfo, this.ToString(), "RetrievalQuery.Execute");
			try
			{
				return this.Command.ExecuteReader(behavior);
			}
			catch(DbException ex)
			{
				throw CreateExecutionException(this.Command, ex);
			}
		}


		/// <summary>
		/// Executes the query and returns the first column of the first row of its resultset.
		/// </summary>
		/// <returns>the scalar value</returns>
		/// <exception cref="ORMQueryExecutionException">when the database reports an error</exception>
		public virtual object ExecuteScalar()
		{
			try
			{
				return this.Command.ExecuteScalar();
			}
			catch(DbException ex)
			{
				throw CreateExecutionException(this.Command, ex);
			}
		}


		/// <summary>
		/// Adds the parameter specified to the parameters of this query.
		/// </summary>
		/// <param name="parameterToAdd">The parameter to add.</param>
		public void AddParameter(DbParameter parameterToAdd)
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
		public void AddParameters(IList parametersToAdd)
		{
			AddParametersToCommand(this.Command, parametersToAdd);
		}


		/// <summary>
		/// Adds a relation between a field and the parameter created for it.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="typeConverterToUse">The type converter to use, or null.</param>
		/// <returns>the added relation</returns>
		public IParameterFieldRelation AddParameterFieldRelation(IEntityFieldCore field, DbParameter parameter, TypeConverter typeConverterToUse)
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
		public IParameterFieldRelation AddParameterFieldRelation(IEntityFieldCore field, DbParameter parameter, TypeConverter typeConverterToUse, bool parameterValueCanBeNull)
		{
			var toAdd = new ParameterFieldRelation(field, parameter, typeConverterToUse, parameterValueCanBeNull);
			_parameterFieldRelations.Add(toAdd);
			return toAdd;
		}


		/// <summary>
		/// Reflects the values of the output parameters back into the fields they're related to.
		/// </summary>
		public void ReflectOutputValuesInRelatedFields()
		{
			ReflectOutputValues(_parameterFieldRelations);
		}


		/// <summary>
		/// Sets the command text of the command of this query.
		/// </summary>
		/// <param name="commandText">The command text.</param>
		public void SetCommandText(string commandText)
		{
			this.Command.CommandText = commandText;
		}


		/// <summary>
		/// Sets the command timeout of the command of this query.
		/// </summary>
		/// <param name="timeoutInterval">The timeout interval, in seconds.</param>
		public void SetCommandTimeout(int timeoutInterval)
		{
			this.Command.CommandTimeout = timeoutInterval;
		}


		/// <summary>
		/// Wires the transaction specified to the command of this query.
		/// </summary>
		/// <param name="transactionToWire">The transaction to wire.</param>
		public void WireTransaction(DbTransaction transactionToWire)
		{
			this.Command.Transaction = transactionToWire;
		}


		/// <summary>
		/// Returns the command text and the parameters of this query, for tracing.
		/// </summary>
		/// <returns>description of the query</returns>
		public override string ToString()
		{
			return CreateQueryDescription(this.Command);
		}


		/// <summary>
		/// Disposes the command of this query. The connection isn't disposed.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// Disposes the command of this query.
		/// </summary>
		/// <param name="isDisposing">if set to <c>true</c> this is called from Dispose().</param>
		protected virtual void Dispose(bool isDisposing)
		{
			if(!_disposed && isDisposing)
			{
				this.Command.Dispose();
				_disposed = true;
			}
		}


		/// <summary>
		/// Adds the DbParameter elements of the list specified to the command specified.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="parametersToAdd">The parameters to add. Can be null.</param>
		internal static void AddParametersToCommand(DbCommand command, IList parametersToAdd)
		{
			if(parametersToAdd == null)
			{
				return;
			}
			foreach(object parameter in parametersToAdd)
			{
				DbParameter toAdd = parameter as DbParameter;
				if(toAdd != null)
				{
					command.Parameters.Add(toAdd);
				}
			}
		}


		/// <summary>
		/// Reflects the output values of the parameters of the relations specified into their fields. Input parameters are skipped.
		/// </summary>
		/// <param name="relations">The relations.</param>
		internal static void ReflectOutputValues(IEnumerable<IParameterFieldRelation> relations)
		{
			foreach(IParameterFieldRelation relation in relations)
			{
				if((relation.Parameter == null) || (relation.Parameter.Direction == ParameterDirection.Input))
				{
					continue;
				}
				relation.SyncFieldWithParameterValue();
			}
		}


		/// <summary>
		/// Creates the exception thrown when the database reports an error while the command specified runs: with the database's message, the
		/// query, its parameters and the database specific information of the error.
		/// </summary>
		/// <param name="command">The command executed.</param>
		/// <param name="dbException">The exception of the provider.</param>
		/// <returns>the exception to throw</returns>
		internal static ORMQueryExecutionException CreateExecutionException(DbCommand command, DbException dbException)
		{
			return new ORMQueryExecutionException("An exception was caught while executing the query: " + dbException.Message, command.CommandText, command.Parameters,
												  dbException, new ExceptionInfoRetriever().GetExceptionInfo(dbException));
		}


		/// <summary>
		/// Creates the description of the command specified: its text and its parameters.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>the description</returns>
		internal static string CreateQueryDescription(DbCommand command)
		{
			StringBuilder toReturn = new StringBuilder();
			toReturn.AppendFormat("\n\tQuery: {0}\n", command.CommandText);
			if(command.Parameters.Count > 0)
			{
				toReturn.Append("\tParameters:\n");
				foreach(DbParameter parameter in command.Parameters)
				{
					object value = parameter.Value;
					toReturn.AppendFormat("\tParameter: {0} : {1}. Length: {2}. Direction: {3}. Value: {4}.\n", parameter.ParameterName, parameter.DbType, parameter.Size,
										  parameter.Direction, (value == null) || (value == DBNull.Value) ? "<undefined value>" : "\"" + value + "\"");
				}
			}
			return toReturn.ToString();
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the connection to use for the execution of this query.
		/// </summary>
		public DbConnection Connection { get; set; }

		/// <summary>
		/// Gets or sets the command of this query.
		/// </summary>
		public DbCommand Command { get; set; }

		/// <summary>
		/// Gets the parameters of this query (the parameters of the command).
		/// </summary>
		public IList Parameters
		{
			get { return this.Command.Parameters; }
		}

		/// <summary>
		/// Gets the relations between parameters and fields.
		/// </summary>
		public List<IParameterFieldRelation> ParameterFieldRelations
		{
			get { return _parameterFieldRelations; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the number of rows to return has to be limited on the client.
		/// </summary>
		public bool RequiresClientSideLimitation { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether duplicate rows have to be filtered out on the client.
		/// </summary>
		public bool RequiresClientSideDistinctFiltering { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether paging has to be done on the client.
		/// </summary>
		public bool RequiresClientSidePaging { get; set; }

		/// <summary>
		/// Gets or sets the number of rows to skip on the client.
		/// </summary>
		public int ManualRowsToSkip { get; set; }

		/// <summary>
		/// Gets or sets the number of rows to take on the client.
		/// </summary>
		public int ManualRowsToTake { get; set; }

		/// <summary>
		/// Gets the page number for client side paging (1-based): ManualRowsToSkip / ManualRowsToTake + 1, or 0 if ManualRowsToTake isn't set.
		/// </summary>
		public int ManualPageNumber
		{
			get { return this.ManualRowsToTake <= 0 ? 0 : (this.ManualRowsToSkip / this.ManualRowsToTake) + 1; }
		}

		/// <summary>
		/// Gets the page size for client side paging, which is ManualRowsToTake.
		/// </summary>
		public int ManualPageSize
		{
			get { return this.ManualRowsToTake; }
		}

		/// <summary>
		/// Gets or sets the maximum number of items to return when the limitation is done on the client. 0 means no limit.
		/// </summary>
		public long MaxNumberOfItemsToReturnClientSide { get; set; }
		#endregion
	}
}
