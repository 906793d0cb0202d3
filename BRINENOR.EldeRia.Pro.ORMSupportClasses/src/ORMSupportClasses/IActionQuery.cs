using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface which defines an action query, a query of type Delete, Insert or Update.
	/// </summary>
	public interface IActionQuery : IQuery, IDisposable
	{
		/// <summary>
		/// Adds a sequence query to the action query.
		/// </summary>
		/// <param name="sequenceRetrievalCommand">DbCommand to execute.</param>
		/// <param name="executeSequenceCommandFirst">If true, the supplied DbCommand will be executed before the Action query is ecuted, otherwise after the Action query is executed</param>
		/// <returns>the added sequence query</returns>
		ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst);
		
		/// <summary>
		/// Adds a sequence query to the action query. 
		/// </summary>
		/// <param name="sequenceRetrievalCommand">DbCommad to execute</param>
		/// <param name="executeSequenceCommandFirst">If true, the supplied DbCommand will be executed before the Action query is ecuted, otherwise after the Action query is executed</param>
		/// <param name="setParametersAsOutputParameters">Boolean indicating if the parameters for the DbCommand should be set to select data into into the action query (See remarks section)</param>
		/// <returns>the added sequence query</returns>
		/// <remarks>If setParametersAsOutputParameters is true and the User IntoField is to be used for the actual Insert value,
		/// the parameters of the command object are changed to OutputParameters. This assumes the call is a raw sql SELECT, and the query
		/// will read from the supplied DbCommand's parameters to aquire the values from the result set. The other value should be set to
		/// true as well. If the supplied parameters of the DbCommand are already set to select data into a parameter, leave this to false.</remarks>
		ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst, bool setParametersAsOutputParameters);

		/// <summary>
		/// Adds a sequence query to the action query, with explicit sequence retrieval parameters
		/// </summary>
		/// <param name="sequenceRetrievalCommand">DbCommand to execute.</param>
		/// <param name="executeSequenceCommandFirst">If true, the supplied DbCommand will be executed before the Action query is ecuted, otherwise after the Action query is executed</param>
		/// <param name="sequenceParameters">The sequence parameters.</param>
		/// <remarks>sequenceParameters will contain the parameters for the InsertQuery which return a value, if setParametersAsOutputParameters is true, for supplied sequenceRetrievalCommand. Used to define the values to return directly after the insert query
		/// is executed (like is used for ExecuteScalar for the normal return parameter value)</remarks>
		ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst, List<DbParameter> sequenceParameters);

		/// <summary>
		/// Adds a sequence query to the action query,  with explicit sequence retrieval parameters
		/// </summary>
		/// <param name="sequenceRetrievalCommand">DbCommand to execute.</param>
		/// <param name="executeSequenceCommandFirst">If true, the supplied DbCommand will be executed before the Action query is ecuted, otherwise after the Action query is executed</param>
		/// <param name="setParametersAsOutputParameters">Boolean indicating if the parameters for the DbCommand should be set to select data into into the action query (See remarks section)</param>
		/// <param name="sequenceParameters">The sequence parameters.</param>
		/// <remarks>If setParametersAsOutputParameters is true and the User IntoField is to be used for the actual Insert value,
		/// the parameters of the command object are changed to OutputParameters. This assumes the call is a raw sql SELECT, and the query
		/// will read from the supplied DbCommand's parameters to aquire the values from the result set. The other value should be set to
		/// true as well. If the supplied parameters of the DbCommand are already set to select data into a parameter, leave this to false.
		/// The sequenceParameters List contains the parameters for the InsertQuery which return a value, if setParametersAsOutputParameters is true, for supplied sequenceRetrievalCommand. Used to define the values to return directly after the insert query
		/// is executed (like is used for ExecuteScalar for the normal return parameter value)</remarks>
		ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst, bool setParametersAsOutputParameters, List<DbParameter> sequenceParameters);

		/// <summary>
		/// Executes the query and returns the number of rows updated, inserted or deleted
		/// </summary>
		int Execute();

		/// <summary>
		/// Executes the query asynchronously and returns the number of rows updated, inserted or deleted
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		Task<int> ExecuteAsync(CancellationToken cancellationToken);

		/// <summary>
		/// Merges the parameters of this query into the parameter list of the query passed in.
		/// </summary>
		/// <param name="query">Query object to merge into</param>
		void MergeInto(IActionQuery query);

		/// <summary>
		/// Adds the output parameter for the reader, whose value is reflected back to its related field after a read of the query's result.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		void AddOutputParameterForReader(DbParameter parameter);

		/// <summary>
		/// Gets a value indicating whether this query can be packed with other queries into one batch.
		/// </summary>
		bool CanBePacked { get; }

		/// <summary>
		/// Gets the output parameters for the reader, in the order in which their values appear in the result.
		/// </summary>
		List<DbParameter> OutputParametersForReader { get; }

		/// <summary>
		/// Gets or sets the forced return value of this query, which is returned by Execute instead of the number of affected rows if set.
		/// </summary>
		int ForcedReturnValue { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the query is executed through a DbDataReader instead of with ExecuteNonQuery.
		/// </summary>
		bool ExecuteThroughDbDataReader { get; set; }

		/// <summary>
		/// Gets or sets the return value parameter of the encapsulated DbCommand.
		/// </summary>
		DbParameter ReturnValueParameter { get; set; }

		/// <summary>
		/// Property. Returns a collection of SequenceRetrieval queries which need to be executed either before or after this action
		/// query.
		/// </summary>
		List<ISequenceRetrievalQuery> SequenceRetrievalQueries { get;}

		/// <summary>
		/// Property. Returns a collection of External Parameters to Query Parameters relations. Used to transfer the right values
		/// to the external parameters.
		/// </summary>
		List<ParameterParameterRelation> ParameterParameterRelations { get;}
	}
}
