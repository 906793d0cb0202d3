using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The fetches of the query API (QuerySpec) through a SelfServicing DAO: projections, data readers and entity fetches from query parameters,
	/// with asynchronous database access.
	/// </summary>
	public abstract partial class DaoBase
	{
		#region Class Methods
		/// <summary>
		/// Fetches the entities of the query the parameters specified describe into the collection specified.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="collectionToFill">The collection to fill.</param>
		/// <param name="parameters">The query parameters, with the fields of the entity type.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task of the fetch</returns>
		public async Task GetMultiAsync(ITransaction containingTransaction, IEntityCollection collectionToFill, QueryParameters parameters, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(collectionToFill, "collectionToFill");
			ArgumentVerifier.CantBeNull(parameters, "parameters");
			IEntityFactory factory = this.EntityFactoryToUse ?? collectionToFill.EntityFactoryToUse;
			var fetched = new List<IEntity>();
			await ExecuteOnConnectionAsync(containingTransaction, async connection =>
			{
				IRetrievalQuery query = _dqe.CreateSelectDQ(parameters, connection);
				PrepareQuery(query, containingTransaction);
				await ReadRowsAsync(query, CommandBehavior.Default, row =>
				{
					IEntityFields entityFields = factory.CreateFields();
					FillFields(entityFields, row);
					IEntity entity = factory.Create(entityFields);
					entity.IsNew = false;
					fetched.Add(entity);
				}, cancellationToken).ConfigureAwait(false);
				return true;
			}, cancellationToken).ConfigureAwait(false);
			foreach(IEntity entity in fetched)
			{
				collectionToFill.Add(entity);
			}
		}


		/// <summary>
		/// Fetches the rows of the query the parameters specified describe and hands each to the projector specified.
		/// </summary>
		/// <param name="valueProjectors">The value projectors, one per value of a row.</param>
		/// <param name="projector">The projector which receives the rows.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="parameters">The query parameters. PostProcessDBNullValues makes DBNull values null.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task of the fetch</returns>
		public Task GetAsProjectionAsync(List<IDataValueProjector> valueProjectors, IGeneralDataProjector projector, ITransaction containingTransaction, QueryParameters parameters,
										 CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(parameters, "parameters");
			return GetAsProjectionAsync(valueProjectors, projector, containingTransaction, connection => _dqe.CreateSelectDQ(parameters, connection),
										parameters.PostProcessDBNullValues, cancellationToken, parameters.FieldsForQueryAsArray);
		}


		/// <summary>
		/// Fetches the rows of the query specified and hands each to the projector specified.
		/// </summary>
		/// <param name="valueProjectors">The value projectors, one per value of a row.</param>
		/// <param name="projector">The projector which receives the rows.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="source">The query to run; it's run on the connection of this DAO (or of the transaction).</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task of the fetch</returns>
		public Task GetAsProjectionAsync(List<IDataValueProjector> valueProjectors, IGeneralDataProjector projector, ITransaction containingTransaction, IRetrievalQuery source,
										 CancellationToken cancellationToken)
		{
			return GetAsProjectionAsync(valueProjectors, projector, containingTransaction, source, null, false, cancellationToken);
		}


		/// <summary>
		/// Fetches the rows of the query specified and hands each to the projector specified; the values of each field with a type converter are
		/// converted by it first.
		/// </summary>
		/// <param name="valueProjectors">The value projectors, one per value of a row.</param>
		/// <param name="projector">The projector which receives the rows.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="source">The query to run; it's run on the connection of this DAO (or of the transaction).</param>
		/// <param name="fieldsOfSource">The fields of the rows, in order. Can be null.</param>
		/// <param name="postProcessDBNullValues">if set to <c>true</c> DBNull values are made null.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task of the fetch</returns>
		public Task GetAsProjectionAsync(List<IDataValueProjector> valueProjectors, IGeneralDataProjector projector, ITransaction containingTransaction, IRetrievalQuery source,
										 IEntityFieldCore[] fieldsOfSource, bool postProcessDBNullValues, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(source, "source");
			return GetAsProjectionAsync(valueProjectors, projector, containingTransaction, connection =>
			{
				source.Command.Connection = connection;
				return source;
			}, postProcessDBNullValues, cancellationToken, fieldsOfSource);
		}


		/// <summary>
		/// Runs the query the parameters specified describe and returns an open data reader on its rows. Without a transaction, closing the reader
		/// closes the connection.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="behavior">The command behavior.</param>
		/// <param name="parameters">The query parameters.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the data reader</returns>
		public async Task<IDataReader> GetAsDataReaderAsync(ITransaction containingTransaction, CommandBehavior behavior, QueryParameters parameters, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(parameters, "parameters");
			DbConnection connection = (DbConnection)DetermineConnectionToUse(containingTransaction);
			try
			{
				if(connection.State != ConnectionState.Open)
				{
					await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
				}
				IRetrievalQuery query = _dqe.CreateSelectDQ(parameters, connection);
				PrepareQuery(query, containingTransaction);
				return await query.Command.ExecuteReaderAsync((containingTransaction == null) ? (behavior | CommandBehavior.CloseConnection) : behavior,
															  cancellationToken).ConfigureAwait(false);
			}
			catch(DbException ex)
			{
				if(containingTransaction == null)
				{
					connection.Dispose();
				}
				throw new ORMQueryExecutionException(ex.Message, string.Empty, null, ex, null);
			}
		}


		/// <summary>
		/// Runs the query the creator specified makes on the connection and hands each row, projected, to the projector.
		/// </summary>
		private Task GetAsProjectionAsync(List<IDataValueProjector> valueProjectors, IGeneralDataProjector projector, ITransaction containingTransaction,
										  Func<DbConnection, IRetrievalQuery> queryCreator, bool postProcessDBNullValues, CancellationToken cancellationToken,
										  IEntityFieldCore[] fieldsOfSource = null)
		{
			ArgumentVerifier.CantBeNull(valueProjectors, "valueProjectors");
			ArgumentVerifier.CantBeNull(projector, "projector");
			return ExecuteOnConnectionAsync(containingTransaction, async connection =>
			{
				IRetrievalQuery query = queryCreator(connection);
				PrepareQuery(query, containingTransaction);
				await ReadRowsAsync(query, CommandBehavior.Default, row =>
				{
					if((fieldsOfSource != null) && (row.Length > fieldsOfSource.Length))
					{
						// a paging query adds its row number column: the projectors get the values of the fields only.
						Array.Resize(ref row, fieldsOfSource.Length);
					}
					for(int i = 0; i < row.Length; i++)
					{
						if(row[i] == DBNull.Value)
						{
							row[i] = postProcessDBNullValues ? null : row[i];
							continue;
						}
						var field = ((fieldsOfSource != null) && (i < fieldsOfSource.Length)) ? fieldsOfSource[i] as IEntityField : null;
						if((field != null) && (field.TypeConverterToUse != null))
						{
							row[i] = field.TypeConverterToUse.ConvertFrom(row[i]);
						}
					}
					projector.AddProjectionResultToContainer(valueProjectors, row);
				}, cancellationToken).ConfigureAwait(false);
				return true;
			}, cancellationToken);
		}


		/// <summary>
		/// Runs the action specified on the connection of the transaction specified, or on a new connection of this DAO which is closed afterwards.
		/// Database errors become ORMQueryExecutionExceptions.
		/// </summary>
		private async Task<T> ExecuteOnConnectionAsync<T>(ITransaction containingTransaction, Func<DbConnection, Task<T>> action, CancellationToken cancellationToken)
		{
			DbConnection connection = (DbConnection)DetermineConnectionToUse(containingTransaction);
			bool ownsConnection = (containingTransaction == null);
			try
			{
				if(connection.State != ConnectionState.Open)
				{
					await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
				}
				return await action(connection).ConfigureAwait(false);
			}
			catch(DbException ex)
			{
				throw new ORMQueryExecutionException(ex.Message, string.Empty, null, ex, null);
			}
			finally
			{
				if(ownsConnection)
				{
					connection.Dispose();
				}
			}
		}


		/// <summary>
		/// Reads the rows of the query specified asynchronously and hands the values of each to the handler, doing the paging, limiting and distinct
		/// filtering the query leaves to the client (as ReadRows does).
		/// </summary>
		private static async Task ReadRowsAsync(IRetrievalQuery query, CommandBehavior behavior, Action<object[]> rowHandler, CancellationToken cancellationToken)
		{
			int toSkip = query.RequiresClientSidePaging ? query.ManualRowsToSkip : 0;
			long toTake = query.RequiresClientSidePaging ? query.ManualRowsToTake :
						 (query.RequiresClientSideLimitation ? query.MaxNumberOfItemsToReturnClientSide : 0);
			HashSet<string> seen = query.RequiresClientSideDistinctFiltering ? new HashSet<string>() : null;
			int taken = 0;
			TraceHelper.WriteLineIf(TraceHelper.PersistenceExecutionSwitch.TraceInfo, query.ToString(), "RetrievalQuery.Execute");
			using(DbDataReader reader = await query.Command.ExecuteReaderAsync(behavior, cancellationToken).ConfigureAwait(false))
			{
				while(await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
				{
					object[] values = new object[reader.FieldCount];
					reader.GetValues(values);
					if((seen != null) && !seen.Add(string.Join("\u0001", values.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))))
					{
						continue;
					}
					if(toSkip > 0)
					{
						toSkip--;
						continue;
					}
					rowHandler(values);
					taken++;
					if((toTake > 0) && (taken >= toTake))
					{
						break;
					}
				}
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the function mappings of the query engine of this DAO.
		/// </summary>
		public FunctionMappingStore FunctionMappings
		{
			get { return _dqe.FunctionMappings; }
		}
		#endregion
	}
}
