using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// EldeRiaProProvider.
	/// </summary>
	public class EldeRiaProProvider : EldeRiaProProviderBase
	{
		#region Class Member Declarations
		private ITransaction _transactionToUse;
		private readonly Context _contextToUse;
		#endregion


		#region Properties
		/// <summary>
		/// Gets the TransactionToUse.
		/// </summary>
		/// <value>The transaction to use.</value>
		public ITransaction TransactionToUse
		{
			get { return _transactionToUse; }
			set { _transactionToUse = value; }
		}
		#endregion 
		

		#region Class Prototype Declarations
		/// <summary>CTor</summary>
		/// <param name="transactionToUse">The transaction to use.</param>
		/// <param name="creator">The creator.</param>
		/// <param name="customFunctionMappings">The custom function mappings to pass to the EldeRiaProProvider</param>
		/// <param name="contextToUse">the Context instance with which this projection will be registered</param>
		public EldeRiaProProvider(ITransaction transactionToUse, IElementCreatorCore creator, FunctionMappingStore customFunctionMappings, Context contextToUse) : base(creator, customFunctionMappings, true, contextToUse)
		{
			_transactionToUse = transactionToUse;
			_contextToUse = contextToUse;
		}


		/// <summary>Creates the template group specific creator.</summary>
		/// <returns></returns>
		protected override ITemplateGroupSpecificCreator CreateTemplateGroupCreator()
		{
			return new SelfServicingSpecificCreator();
		}


		/// <summary>
		/// Executes a single /multi entity projection
		/// </summary>
		/// <param name="toExecute">To execute.</param>
		/// <returns>the resultset of the query.</returns>
		protected override object ExecuteEntityProjection(QueryExpression toExecute)
		{
			EntityProjectionDefinition projDef = (EntityProjectionDefinition)toExecute.Projection;
			IEntityFactory factoryToUse = this.GetElementCreator().GetFactory(projDef.TypeOfEntity);
			IEntityCollection collectionToPopulate = factoryToUse.CreateEntityCollection();
			if(_contextToUse!=null)
			{
				_contextToUse.Add(collectionToPopulate);
			}

			if(this._transactionToUse!=null)
			{
				this._transactionToUse.Add((ITransactionalElement)collectionToPopulate);
			}

			// get relations and alias
			IRelationCollection relationsToPass = CreateRelationCollectionToPass(toExecute, projDef.Alias);

			// execute the query. With a prefetch path the DAO's fetch with a path is used; it has a limit but no offset.
			if((toExecute.PrefetchPathToUse != null) && (toExecute.PrefetchPathToUse.Count > 0))
			{
				if(toExecute.RowsToSkip > 0)
				{
					throw new ORMQueryConstructionException("A query with a prefetch path can't skip rows.");
				}
				((DaoBase)this.GetElementCreator().GetTypedListDao()).GetMulti(_transactionToUse, collectionToPopulate, toExecute.RowsToTake,
					toExecute.SorterToUse.IsEmpty() ? null : toExecute.SorterToUse, factoryToUse, toExecute.FilterToUse.IsEmpty() ? null : toExecute.FilterToUse,
					relationsToPass, (IPrefetchPath)toExecute.PrefetchPathToUse);
				return collectionToPopulate;
			}
			collectionToPopulate.PerformGetMultiAsync(CreateQueryParameters(toExecute, collectionToPopulate.EntityFactoryToUse.CreateFields().GetAsEntityFieldCoreArray(),
				toExecute.FilterToUse, relationsToPass), CancellationToken.None).GetAwaiter().GetResult();

			return collectionToPopulate;
		}


		/// <summary>Executes a single / multi entity projection, asynchronously.</summary>
		/// <param name="toExecute">To execute.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task with the resultset of the query.</returns>
		protected override async Task<object> ExecuteEntityProjectionAsync(QueryExpression toExecute, CancellationToken cancellationToken)
		{
			if((toExecute.PrefetchPathToUse != null) && (toExecute.PrefetchPathToUse.Count > 0))
			{
				// the DAO's fetch with a path has no asynchronous form.
				return await Task.Run(() => this.ExecuteEntityProjection(toExecute), cancellationToken).ConfigureAwait(false);
			}
			EntityProjectionDefinition projDef = (EntityProjectionDefinition)toExecute.Projection;
			IEntityCollection collectionToPopulate = this.GetElementCreator().GetFactory(projDef.TypeOfEntity).CreateEntityCollection();
			if(_contextToUse != null)
			{
				_contextToUse.Add(collectionToPopulate);
			}
			if(_transactionToUse != null)
			{
				_transactionToUse.Add((ITransactionalElement)collectionToPopulate);
			}
			await collectionToPopulate.PerformGetMultiAsync(CreateQueryParameters(toExecute, collectionToPopulate.EntityFactoryToUse.CreateFields().GetAsEntityFieldCoreArray(),
				toExecute.FilterToUse, CreateRelationCollectionToPass(toExecute, projDef.Alias)), cancellationToken).ConfigureAwait(false);
			return collectionToPopulate;
		}


		/// <summary>Executes a value list projection, asynchronously.</summary>
		/// <param name="toExecute">To execute.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task with the resultset of the query.</returns>
		protected override async Task<object> ExecuteValueListProjectionAsync(QueryExpression toExecute, CancellationToken cancellationToken)
		{
			if(((ValueListProjectionDefinition)toExecute.Projection).NestedQueries.Count > 0)
			{
				// the levels of a query with nested queries are fetched one after the other, as ExecuteValueListProjection does.
				return await Task.Run(() => this.ExecuteValueListProjection(toExecute), cancellationToken).ConfigureAwait(false);
			}
			ProjectionExecutionElements projectionParameters = this.SetupProjectionElementsForExecution(toExecute);
			await this.GetElementCreator().GetTypedListDao().GetAsProjectionAsync(projectionParameters.ValueProjectors, projectionParameters.Projector, _transactionToUse,
				CreateQueryParameters(toExecute, projectionParameters.Fields, toExecute.FilterToUse, projectionParameters.Relations), cancellationToken).ConfigureAwait(false);
			return projectionParameters.Results;
		}


		/// <summary>Creates the parameters of the fetch of the query specified: the fields, filter and relations specified, the query's sorter, group
		/// by, limits and duplicate handling.</summary>
		/// <param name="toExecute">The query.</param>
		/// <param name="fields">The fields to fetch.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="relations">The relations.</param>
		/// <returns>the query parameters</returns>
		private static QueryParameters CreateQueryParameters(QueryExpression toExecute, IEntityFieldCore[] fields, IPredicateExpression filter, IRelationCollection relations)
		{
			return new QueryParameters(fields, null)
			{
				FilterToUse = filter.IsEmpty() ? null : filter,
				RelationsToUse = relations,
				SorterToUse = toExecute.SorterToUse.IsEmpty() ? null : toExecute.SorterToUse,
				GroupByToUse = toExecute.GroupByToUse.IsEmpty() ? null : toExecute.GroupByToUse,
				RowsToTake = toExecute.RowsToTake,
				RowsToSkip = toExecute.RowsToSkip,
				AllowDuplicates = toExecute.AllowDuplicates
			};
		}


		/// <summary>
		/// Executes a value list projection
		/// </summary>
		/// <param name="toExecute">To execute.</param>
		/// <returns>
		/// the resultset of the query.
		/// </returns>
		protected override object ExecuteValueListProjection(QueryExpression toExecute)
		{
			// setup the ValueProjector instances from the DataValueProjector's
			ProjectionExecutionElements projectionParameters = this.SetupProjectionElementsForExecution(toExecute);

			if(((ValueListProjectionDefinition)toExecute.Projection).NestedQueries.Count > 0)
			{
				return this.ExecuteHierarchicalValueListProjection(toExecute, null, new SelfServicingSpecificCreator()).MaterializedObjects;
			}
			else
			{
				// Get an untyped DAO, as the query is untyped. The query is executed using the projectors in projectionParameters.ValueProjectors.
				// This means the resultset projection is executed by our code, not the code of the low-level projectdao. This means that which dao class
				// doesn't matter, we use the typed listdao for that. 
				IDao typedListDaoToUse = this.GetElementCreator().GetTypedListDao();
				// try to execute the query as a projection. Use a specialized DAO overload to do this.
				typedListDaoToUse.GetAsProjectionAsync(projectionParameters.ValueProjectors, projectionParameters.Projector, _transactionToUse, 
					CreateQueryParameters(toExecute, projectionParameters.Fields, toExecute.FilterToUse, projectionParameters.Relations), CancellationToken.None).GetAwaiter().GetResult();
				return projectionParameters.Results;
			}
		}


		/// <summary>
		/// Executes a value list projection with nested queries. It uses an untyped approach: declares the fields to fetch, cq calculates these fields, fetches
		/// the whole set into a single container class, and transforms that data to an list of object[]'s. This list is then used to merge child-collections 
		/// with parent arrays. Then, after all nested queries are transformed to HierarchyFetchResults instances (which means their materialized object are fetched),
		/// they're all merged into their parent HierarchyFetchResults instance. 
		/// This method is recursive: in the depth.
		/// </summary>
		/// <param name="toExecute">the query expression which is executed in this invocation.</param>
		/// <param name="additionalFilter">Additional filter expression which has to be added to the filter of the query. Used to isolate the results of the
		/// current level query to correlate with the parent query.</param>
		/// <param name="frameworkElementCreator">The framework specific creator.</param>
		/// <returns>the resultset of the query.</returns>
		private HierarchyFetchResults ExecuteHierarchicalValueListProjection(QueryExpression toExecute, IPredicate additionalFilter, ITemplateGroupSpecificCreator frameworkElementCreator)
		{
			ValueListProjectionDefinition projDef = (ValueListProjectionDefinition)toExecute.Projection;
			// setup the ValueProjector instances from the DataValueProjector's
			ProjectionExecutionElements projectionParameters = this.SetupProjectionElementsForExecution(toExecute);

			// add the additional filter to the filter in projectionParameters
			if(!additionalFilter.IsEmpty() && projectionParameters.Filter!=null)
			{
				// IsEmpty() counts a null filter as empty, so the top-level call, which passes null,
				// skips this block; the recursive calls pass a produced filter. When the level has
				// no filter of its own, the correlation filter is dropped and this level fetches
				// unrestricted rows.
				projectionParameters.Filter.AddWithAnd(additionalFilter);
			}

			// fetch the rows assigned to this nestedquery. We need all fields of this projection (the minus the ones set as prefetchfields, and transform it to 
			// a list of object[]. Construct the HierarchyFetchResults instance with that list as the fetched rows.
			IDao typedListDaoToUse = this.GetElementCreator().GetTypedListDao();

			// We prefetch all source fields, as they're used to merge the data into the parent list.
			// Setup the controller, use the current RawRowData, all source fields + ValueProjectors from _fieldsDeclared, materialized objects are ignored on this level.
			// Use the SQLStub instance in _fieldsDeclared.
			List<object[]> rowData = new List<object[]>();
			// One untyped projector per declared field, named and indexed by position (field 0
			// becomes "0" at index 0). Each fetched row is stored as a raw object[] in field
			// order, so correlation indices from the nested query specification address the same
			// positions.
			List<IDataValueProjector> vps = new List<IDataValueProjector>();
			for(int i = 0; i < projectionParameters.Fields.Length; i++)
			{
				vps.Add(new DataValueProjector(i.ToString(), i, typeof(object), false, null, null));
			}

			// execute the query
			typedListDaoToUse.GetAsProjectionAsync(vps, new DataProjectorToObjectRowList(rowData), this._transactionToUse,
				CreateQueryParameters(toExecute, projectionParameters.Fields, projectionParameters.Filter, projectionParameters.Relations), CancellationToken.None).GetAwaiter().GetResult();
			HierarchyFetchResults fetchResults = new HierarchyFetchResults();
			fetchResults.RawRowData = rowData;

			// If the projection is single value, the materialized object for this result set is set to the resultset of the nested query because it's a single
			// fetch. For multivalue projections, the materialized object is an IList of the projection. These are therefore not made from projections on the 
			// resultset of the projection but as a collection of elements which have to be further projected using the ActualProjector delegate.
			// generate it on this RawRowData.
			if(rowData.Count > 0)
			{
				// Nested queries run only when this level returned rows. With zero parent rows
				// there is nothing to correlate, and the children are never fetched.
				foreach(NestedQuerySpecification nestedQuery in projDef.NestedQueries)
				{
					// calculate the hashes on the rawrow data using the specified indices. These hash codes are used to select rows from the child 
					// collection 
					LinqUtils.CalculateRowHashesForSpecifiedValues(fetchResults, nestedQuery.GetFieldIndicesForCompleteCorrelationFilter(true));

					// produce the filter to use on the nested query to find the related data. 
					IPredicateExpression newFilter = ProduceNestedQueryAdditionalFilter(rowData, projectionParameters.Filter, projectionParameters.Relations, nestedQuery,
						DaoBase.ParameterisedPrefetchPathThreshold, frameworkElementCreator);

					HierarchyFetchResults results;
					// now prepare the query. Remove the requested max-nr of resultset rows because a range will only give results per parentdata object.
					// e.g. an entity with a limit of 5, could match 100 entities via a nested query, and those results are cut off by the 5 limit.
					// we therefore remove the limit as a range will take care of further limits.

					int originalMaxNOfRows = nestedQuery.NestedQuery.RowsToTake;
					// The nested query is shared state. Its row limit is zeroed so a parent-level
					// limit can't cut off child rows that belong to other parents. It is put back
					// after the fetch so later executions of the same query tree see the limit
					// again. An exception in between leaves it at zero, because there is no
					// try/finally.
					nestedQuery.NestedQuery.RowsToTake = 0;
					// Entity children are fetched as an entity collection and flattened to
					// object[] rows, so the merge step can correlate them the same way as
					// value-list rows.
					if(nestedQuery.NestedQuery.Projection.TypeOfProjection == ProjectionType.Entity)
					{
						// if the nested query is an entity projection, it means it's it's either a collection of entities or a single entity fetch. 
						// we'll therefore use a prefetchpath. We add the current filter expression. We'll add the fetched entity collection 
						// to the list. No projections are applied. 
						nestedQuery.NestedQuery.AddPredicateToFilter(newFilter);
						// This adds the correlation predicate to the nested query's own filter,
						// which permanently changes that query expression.
						IEntityCollection materializedObjects = (IEntityCollection)ExecuteEntityProjection(nestedQuery.NestedQuery);

						// create the HierarchyFetchResults instance for this nestedqyery
						results = new HierarchyFetchResults();
						results.RawRowData = new List<object[]>();

						// create a list of object[] elements, which are the field values of the fetched entitycollection so it can be processed by the merge
						// operation of a fetch result instance. Fetch all fields of the entity.
						int fieldCount = materializedObjects.EntityFactoryToUse.CreateFields().Count;
						for(int i = 0; i < materializedObjects.Count; i++)
						{
							object[] entityFields = new object[fieldCount];
							for(int j = 0; j < fieldCount; j++)
							{
								// This stores the field object from the entity's field collection,
								// not a separately extracted value.
								entityFields[j] = materializedObjects[i].Fields.GetCurrentValue(j);
							}
							results.RawRowData.Add(entityFields);
						}
						// store the resultset. We will merge the results later.
						results.MaterializedObjects = (IList)materializedObjects;
					}
					else
					{
						// execute the nested query and merge the results into the rawdata. 
						results = ExecuteHierarchicalValueListProjection(nestedQuery.NestedQuery, newFilter, frameworkElementCreator);
					}
					// revert back to the original number of rows.
					nestedQuery.NestedQuery.RowsToTake = originalMaxNOfRows;

					// merge the fetch container into the current one. The rows will be added to the rows of the current one. the fetched resultset pointed
					// to by the materializedobjects property will be added to the list kept in the materializedobjects property at the correct spot. 
					results.MergeChildrenWithParents(fetchResults, nestedQuery);
				}
			}

			// materialize the data of this level through the interactive process: per row, assign the fields to the valueprojectors and execute the runtimeprojector
			MaterializeCurrentLevelData(projectionParameters.ValueProjectors, projectionParameters.Projector, rowData);
			fetchResults.MaterializedObjects = projectionParameters.Results;
			// done, return hierarchy.
			return fetchResults;
		}

		
		/// <summary>
		/// Gets the DQE function mappings. This property is being used for reflectively invoking. If using GetFunctionMapping() the virtual member will be called
		/// even on this base class instance.
		/// </summary>
		/// <returns></returns>
		protected override FunctionMappingStore GetDQEFunctionMappings()
		{
			FunctionMappingStore toReturn = null;
			if(this.Creator!=null)
			{
				// Function mappings come from the typed list DAO. When no creator is set, null is
				// returned.
				toReturn = GetElementCreator().GetTypedListDao().FunctionMappings;
			}
			return toReturn;
		}


		/// <summary>
		/// Sets up the projection elements for excecution: it'll setup the fields to fetch, the valueprojectors, the projectors and the results container, all
		/// wrapped in a ProjectionExecutionElements object.
		/// </summary>
		/// <param name="toExecute">The query Expression instance</param>
		/// <returns></returns>
		private ProjectionExecutionElements SetupProjectionElementsForExecution(QueryExpression toExecute)
		{
			ProjectionExecutionElements toReturn = new ProjectionExecutionElements();
			
			ValueListProjectionDefinition projDef = (ValueListProjectionDefinition)toExecute.Projection;
			// Each query element is placed at its enumeration index. This index order is what the
			// index-based value projectors and the correlation indices rely on.
			toReturn.Fields = projDef.QueryElements.ToArray();
			toReturn.ValueProjectors = new List<IDataValueProjector>();
			
			foreach(DataValueProjector valueProjector in projDef.DataValueProjectors)
			{
				toReturn.ValueProjectors.Add(valueProjector);
			}

			// create runtime projector and results container, based on the w+toExecute type.
			if(projDef.IsSingleValueList && projDef.ProjectionInstantiatorLambda == null)
			{
				Type containerType = toExecute.Type;
				// could be a generic enumerable? This is the case if a groupby operator was used and a propertysource was applied to it.
				if(toExecute.Type.IsGenericType)
				{
					// For a generic result type, the first generic argument is used as the element
					// type. For example, an IEnumerable<int> result builds a value list of int.
					containerType = toExecute.Type.GetGenericArguments()[0];
				}
				// it's a single value list whose type is known. Create a single value projector and a container for valuetypes.
				toReturn.Results = CreateResultsContainer(containerType, null);
				toReturn.Projector = (IGeneralDataProjector)Activator.CreateInstance(typeof(DataProjectorToValueList<>).MakeGenericType(new Type[] { containerType }), toReturn.Results);
			}
			else
			{
				toReturn.Results = CreateResultsContainer(projDef.DestinationType, GetElementCreator());
				CheckProjection(projDef);
				toReturn.Projector = CreateMultiValueProjector(projDef.DestinationType, toReturn.Results, 
					GetCompiledProjectionInstantiatorLambda(((ValueListProjectionDefinition)toExecute.Projection).ProjectionInstantiatorLambda), projDef.ProjectionFuncIndices, projDef.PreProjectionDataBuckets);
			}

			// Get the relations and alias to use. Will be null if not specified
			toReturn.Relations = CreateRelationCollectionToPass(toExecute);

			// Get the filter to use. Will be null if not specified 
			toReturn.Filter = toExecute.FilterToUse;

			// A projection without fields (e.g. of constants only) gets a field of its entity from the query expression builder.

			return toReturn;
		}
		
		
		private IElementCreator GetElementCreator()
		{
			// This cast assumes the creator passed to the constructor implements IElementCreator;
			// any other creator throws InvalidCastException here.
			return (IElementCreator)Creator;
		}
		
		

		/// <summary>
		/// Creates a simple relation container from a query expression object. This variant is used when the projection source to use is unknown
		/// </summary>
		/// <param name="toExecute">To execute.</param>
		/// <returns></returns>
		private static IRelationCollection CreateRelationCollectionToPass(QueryExpression toExecute)
		{
			return CreateRelationCollectionToPass(toExecute, toExecute.Alias);
		}


		/// <summary>
		/// Creates a simple relation container from a query expression object.\
		/// </summary>
		/// <param name="toExecute">To execute.</param>
		/// <param name="aliasSuggestion">The suggestion matching with the projection we're executing for. Basically an alias of the projection</param>
		/// <returns></returns>
		private static IRelationCollection CreateRelationCollectionToPass(QueryExpression toExecute, SetAlias aliasSuggestion)
		{
			// get relations and alias
			IRelationCollection relationsToPass = null;
			// The query's own relation collection is reused, not copied, so setting the alias
			// below changes the query expression's relations.
			if(toExecute.RelationsToUse!=null)
			{
				relationsToPass = toExecute.RelationsToUse;
			}

			// Alias: The finetuning is already applied on the query so the setting in the query already has the finelevel setting applied. So all we do is 
			// trying to use it in the query to fetch the elements. 
			// Pick the alias from the selectlist alias of the projection. If it's empty, use the one set in the query expression.
			SetAlias aliasToUse = aliasSuggestion;
			// The alias suggestion takes precedence. The query alias is only a fallback when the
			// suggestion is empty.
			if(aliasToUse.IsEmpty)
			{
				aliasToUse = toExecute.Alias;
			}
			
			// Only use the alias if it's set. 
			if(!aliasToUse.IsEmpty)
			{
				if(relationsToPass == null)
				{
					// A relation collection is created only to carry the select-list alias.
					// Without an alias, null is returned when the query has no relations.
					relationsToPass = new RelationCollection();
				}
				relationsToPass.SelectListAlias = aliasToUse.AliasString;
			}
			
			return relationsToPass;
		}
		#endregion


		#region Nested type: ProjectionExecutionElements

		/// <summary>
		/// Structure containing elements used to execute a query
		/// </summary>
		private class ProjectionExecutionElements
		{
			internal IEntityFieldCore[] Fields { get; set; }
			internal List<IDataValueProjector> ValueProjectors { get; set; }
			internal IGeneralDataProjector Projector { get; set; }
			internal IList Results { get; set; }
			internal IRelationCollection Relations { get; set; }
			internal IPredicateExpression Filter { get; set; }
		}
		#endregion
	}
}
