using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.LinqSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec.SelfServicing
{
	/// <summary>
	/// Fetcher of a projection with nested queries through a SelfServicing DAO: the root query's rows, with the rows of each nested query merged into
	/// their parent rows. The projection of this API takes fields and expressions only, so no query has nested queries yet: a nested query is refused.
	/// </summary>
	internal class HierarchicalFetcherSelfServicing
	{
		#region Class Member Declarations
		private readonly IDao _dao;
		private readonly ITransaction _transaction;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="dao">The DAO to fetch with.</param>
		/// <param name="transaction">The transaction to fetch in. Can be null.</param>
		internal HierarchicalFetcherSelfServicing(IDao dao, ITransaction transaction)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			_dao = dao;
			_transaction = transaction;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Fetches the rows of the query specified: object[] rows, or instances of T for a DynamicQuery&lt;T&gt;.
		/// </summary>
		/// <param name="query">The root query.</param>
		/// <param name="parent">The parent rows of the query; null for the root query.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the result with the materialized rows</returns>
		/// <exception cref="ORMQueryConstructionException">if the query has nested queries</exception>
		internal async Task<HierarchicalFetchResult> ExecuteHierarchicalValueListProjectionAsync(DynamicQuery query, IList parent, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(query, "query");
			if(query.NestedQueries.Count > 0)
			{
				throw new ORMQueryConstructionException("Queries nested in a projection can't be fetched: the projection has to hold fields and expressions only.");
			}
			var parameters = query.GetQueryParameters();
			parameters.FieldsForQuery = query.GetProjectionAsEntityFields();
			IList rows;
			IGeneralDataProjector projector;
			if(query.ResultsetType == typeof(object[]))
			{
				var objectRows = new List<object[]>();
				projector = new DataProjectorToObjectRowList(objectRows);
				parameters.PostProcessDBNullValues = true;
				rows = objectRows;
			}
			else
			{
				// DynamicQuery<T>: the projector of the typed query
				Type listType = typeof(List<>).MakeGenericType(query.ResultsetType);
				rows = (IList)Activator.CreateInstance(listType);
				Type projectorType = typeof(DataProjectorToObjectList<>).MakeGenericType(query.ResultsetType);
				object projectorFunc = query.GetType().GetProperty("ProjectorFunc").GetValue(query, null);
				projector = (IGeneralDataProjector)Activator.CreateInstance(projectorType, rows, projectorFunc, query.GetProjectionNameToIndexMap());
			}
			await _dao.GetAsProjectionAsync(query.GetProjectionAsProjectorsList(), projector, _transaction, parameters, cancellationToken).ConfigureAwait(false);
			return new HierarchicalFetchResult(rows);
		}
		#endregion
	}


	/// <summary>
	/// Result of a hierarchical fetch: the rows of the root query.
	/// </summary>
	internal class HierarchicalFetchResult
	{
		/// <summary>CTor</summary>
		/// <param name="materializedObjects">The rows.</param>
		internal HierarchicalFetchResult(IList materializedObjects)
		{
			this.MaterializedObjects = materializedObjects;
		}

		/// <summary>Gets the rows of the root query.</summary>
		internal IList MaterializedObjects { get; private set; }
	}
}
