#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.QuerySpec.Adapter;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.QuerySpec;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	#region Class HierarchicalFetcherAdapter


	/// <summary>
	/// Hierarchical fetcher which uses a DataAccessAdapter instance to perform queries
	/// </summary>
	internal class HierarchicalFetcherAdapter : HierarchicalFetcherBase
	{
		private IDataAccessAdapter _adapterToUse;

		/// <summary>
		/// Initializes a new instance of the <see cref="HierarchicalFetcherAdapter"/> class.
		/// </summary>
		/// <param name="adapterToUse">The adapter to use.</param>
		internal HierarchicalFetcherAdapter(IDataAccessAdapter adapterToUse)
		{
			// Rejecting null here lets every other member use _adapterToUse without a check.
			ArgumentVerifier.CantBeNull(adapterToUse, "adapterToUse");
			_adapterToUse = adapterToUse;
		}

		
		/// <summary>
		/// Fetches the root query. Will perform the root query, which results in raw data
		/// </summary>
		/// <param name="toExecute">To execute.</param>
        /// <param name="rawDataProjectors">The raw data projectors from the fields of the query.</param>
        /// <param name="currentLevelData">The data obtained from the query execution.</param>
        /// <param name="fields">The fields with the projection of the query</param>
		protected override void FetchRootQuery(DynamicQuery toExecute, List<IDataValueProjector> rawDataProjectors, List<object[]> currentLevelData, IEntityFieldsCore fields)
		{
            // The lambda casts each query to QuerySpec, so a query of any other type throws an
            // InvalidCastException. The second argument is true only when the result set type is
            // List<object[]>.
            var parameters = toExecute.GetQueryParameters(q => ((QuerySpec)q).GetProjectionAsEntityFields2(), toExecute.ResultsetType==typeof(List<object[]>));
            // Set after building the parameters so that the caller's projection replaces whatever
            // GetQueryParameters put there.
            parameters.FieldsForQuery = fields;
            // Rows are appended to the caller's currentLevelData list through the wrapper, and
            // nothing is returned.
            _adapterToUse.FetchProjection(rawDataProjectors, new DataProjectorToObjectRowList(currentLevelData), parameters);
		}


        /// <summary>
        /// Obtains the fields projection of the query.
        /// </summary>
        /// <param name="toExecute">To execute.</param>
        /// <returns></returns>
        protected override IEntityFieldsCore ObtainFieldsProjection(DynamicQuery toExecute)
        {
            return toExecute.GetProjectionAsEntityFields2();
        }


		/// <summary>
		/// Gets the function mapping store to use.
		/// </summary>
		/// <returns></returns>
		protected override FunctionMappingStore GetFunctionMappingStoreToUse()
		{
			// The mappings come from the adapter, so the adapter's own function mappings are used
			// here.
			return _adapterToUse.FunctionMappings;
		}
		

        /// <summary>
        /// Fetches the nested entity query. Will perform the query from within the other query operation, for example for an EntityQuery.
        /// </summary>
        /// <param name="nestedQueryAsEntityQuery">The nested query as entity query.</param>
		/// <param name="rootQuery">The root query, which owns the path carrying the nested query.</param>
		/// <returns>
		/// an <see cref="IEntityCollectionCore" /> instance with results
		/// </returns>
		protected override IEntityCollectionCore FetchNestedEntityQuery(IEntityQueryInternal nestedQueryAsEntityQuery, DynamicQuery rootQuery)
		{
            // The nested query runs on the same adapter instance as the root query.
            return _adapterToUse.FetchQuery(nestedQueryAsEntityQuery);
		}


        /// <summary>
        /// Fetches the root query. Will perform the root query, which results in raw data
        /// </summary>
        /// <param name="toExecute">To execute.</param>
        /// <param name="rawDataProjectors">The raw data projectors from the fields of the query.</param>
        /// <param name="currentLevelData">The data obtained from the query execution.</param>
        /// <param name="fields">The fields with the projection of the query</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        protected override async Task FetchRootQueryAsync(DynamicQuery toExecute, List<IDataValueProjector> rawDataProjectors, List<object[]> currentLevelData, IEntityFieldsCore fields, CancellationToken cancellationToken)
        {
            // Here the second argument is always false, whatever the result set type.
            var parameters = toExecute.GetQueryParameters(q => ((QuerySpec)q).GetProjectionAsEntityFields2(), false);
            parameters.FieldsForQuery = fields;
            // ConfigureAwait(false) is used because nothing after the await needs the captured
            // synchronization context.
            await _adapterToUse.FetchProjectionAsync(rawDataProjectors, new DataProjectorToObjectRowList(currentLevelData), parameters, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Fetches the nested entity query. Will perform the query from within the other query operation, for example for an EntityQuery.
        /// </summary>
        /// <param name="nestedQueryAsEntityQuery">The nested query as entity query.</param>
        /// <param name="rootQuery">The root query, which owns the path carrying the nested query.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// an <see cref="IEntityCollectionCore" /> instance with results
        /// </returns>
        protected override async Task<IEntityCollectionCore> FetchNestedEntityQueryAsync(IEntityQueryInternal nestedQueryAsEntityQuery, DynamicQuery rootQuery, CancellationToken cancellationToken)
        {
            return await _adapterToUse.FetchQueryAsync(nestedQueryAsEntityQuery, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Gets the parameterised prefetch path threshold to use when executing query
        /// </summary>
        protected override int ParameterisedPrefetchPathThresholdToUse
        {
            // This is read from the adapter on every access, so a change to the adapter's
            // threshold applies to later fetches.
            get { return _adapterToUse.ParameterisedPrefetchPathThreshold; }
        }
	}
	#endregion
}

#pragma warning restore 1591
