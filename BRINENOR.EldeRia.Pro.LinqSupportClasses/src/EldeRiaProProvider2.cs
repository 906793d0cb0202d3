using System;
using System.Collections;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;


namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// EldeRiaProProvider2. 
	/// </summary>
	public class EldeRiaProProvider2 : EldeRiaProProviderBase
	{
		#region Class Member Declarations
		private IDataAccessAdapter _adapterToUse;
		private readonly Context _contextToUse;
		#endregion


		#region Properties
		/// <summary>
		/// Gets / sets the adapter to use
		/// </summary>
		public IDataAccessAdapter AdapterToUse
		{ 
			get { return _adapterToUse; }
			set { _adapterToUse = value; }
		}
		#endregion 
		

		#region Class Prototype Declarations
		/// <summary>CTor</summary>
		/// <param name="adapterToUse">The adapters to use.</param>
		/// <param name="creator">The creator.</param>
		/// <param name="customFunctionMappings">The custom function mappings to pass to the EldeRiaProProvider</param>
		/// <param name="contextToUse">the Context instance with which this projection will be registered</param>
		public EldeRiaProProvider2(IDataAccessAdapter adapterToUse, IElementCreatorCore creator, FunctionMappingStore customFunctionMappings, Context contextToUse) 
			: base(creator, customFunctionMappings, false)
		{
			_adapterToUse = adapterToUse;
			_contextToUse = contextToUse;
		}


		/// <summary>Creates the template group specific creator.</summary>
		/// <returns></returns>
		protected override ITemplateGroupSpecificCreator CreateTemplateGroupCreator()
		{
			return new AdapterSpecificCreator();
		}


		/// <summary>
		/// Executes a single /multi entity projection
		/// </summary>
		/// <param name="toExecute">To execute.</param>
		/// <returns>the resultset of the query.</returns>
		protected override object ExecuteEntityProjection(QueryExpression toExecute)
		{
			if(_adapterToUse==null)
			{
				// Both projection kinds need an adapter, so a missing one is reported before any
				// work is done.
				throw new ORMQueryExecutionException("No DataAccessAdapter instance set on EldeRiaProProvider2 instance. Can't execute query", string.Empty, null, null, null);
			}
			EntityProjectionDefinition projDef = (EntityProjectionDefinition)toExecute.Projection;
			IEntityFactory2 factoryToUse = this.GetElementCreator().GetFactory(projDef.TypeOfEntity);
			IEntityCollection2 collectionToPopulate = factoryToUse.CreateEntityCollection();
			if(_contextToUse!=null)
			{
				_contextToUse.Add(collectionToPopulate);
			}
			// This builds a new bucket holding the query filter and relations, so adding the alias
			// doesn't change the query's own relation collection.
			RelationPredicateBucket filter = CreateRelationPredicateBucketFromSetFilterElements(toExecute, projDef.Alias);
			
			// execute the query
			_adapterToUse.FetchEntityCollection(collectionToPopulate, filter, toExecute.MaxNumberOfElementsToReturn, toExecute.SorterToUse, 
				(IPrefetchPath2)toExecute.PrefetchPathToUse, toExecute.ExcludeIncludeFieldsListToUse, toExecute.PageNumber, toExecute.PageSize);

			return collectionToPopulate;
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
			if(_adapterToUse == null)
			{
				throw new ORMQueryExecutionException("No DataAccessAdapter instance set on EldeRiaProProvider2 instance. Can't execute query", string.Empty, null, null, null);
			}

			if(((ValueListProjectionDefinition)toExecute.Projection).NestedQueries.Count > 0)
			{
				// store the keepconnectionopen and intransaction flags so we can restore them after the nested query processing has been done. 
				bool kco = _adapterToUse.KeepConnectionOpen;
				bool pit = _adapterToUse.IsTransactionInProgress;
				try
				{
					_adapterToUse.KeepConnectionOpen = true;
					_adapterToUse.OpenConnection();
					return this.ExecuteHierarchicalValueListProjection(toExecute, null, new AdapterSpecificCreator()).MaterializedObjects;
				}
				finally
				{
					_adapterToUse.KeepConnectionOpen = kco;
					// The connection is closed only if the caller didn't ask to keep it open and
					// no transaction was running beforehand. An open connection that belongs to a
					// caller or a transaction is left as it was.
					if(!kco && !pit)
					{
						_adapterToUse.CloseConnection();
					}
				}
			}
			else
			{
				// setup the ValueProjector instances from the DataValueProjector's
				ProjectionExecutionElements projectionParameters = this.SetupProjectionElementsForExecution(toExecute);

				// try to execute the query as a projection. Use a specialized DAO overload to do this.
				_adapterToUse.FetchProjection(projectionParameters.ValueProjectors, projectionParameters.Projector, projectionParameters.Fields, projectionParameters.Filter, 
						toExecute.MaxNumberOfElementsToReturn, toExecute.SorterToUse, 	toExecute.GroupByToUse, toExecute.AllowDuplicates, toExecute.PageNumber, toExecute.PageSize);
				return projectionParameters.Results;
			}
		}


		/// <summary>
		/// Gets the DQE function mappings. This property is being used for reflectively invoking. If using GetFunctionMapping() the virtual member will be called
		/// even on this base class instance.
		/// </summary>
		/// <returns></returns>
		protected override FunctionMappingStore GetDQEFunctionMappings()
		{
			FunctionMappingStore toReturn = null;
			if(_adapterToUse!=null)
			{
				toReturn = _adapterToUse.FunctionMappings;
			}
			return toReturn;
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
		private HierarchyFetchResults ExecuteHierarchicalValueListProjection(QueryExpression toExecute, IRelationPredicateBucket additionalFilter, ITemplateGroupSpecificCreator frameworkElementCreator)
		{
			ValueListProjectionDefinition projDef = (ValueListProjectionDefinition)toExecute.Projection;
			// setup the ValueProjector instances from the DataValueProjector's
			ProjectionExecutionElements projectionParameters = this.SetupProjectionElementsForExecution(toExecute);

			// add the additional filter to the filter in projectionParameters
			if(additionalFilter!=null && projectionParameters.Filter!=null && !additionalFilter.PredicateExpression.IsEmpty())
			{
				projectionParameters.Filter.PredicateExpression.AddWithAnd(additionalFilter.PredicateExpression);
			}

			// fetch the rows assigned to this nestedquery. We need all fields of this projection (the minus the ones set as prefetchfields, and transform it to 
			// a list of object[]. Construct the HierarchyFetchResults instance with that list as the fetched rows.
			// We prefetch all source fields, as they're used to merge the data into the parent list.
			// Setup the controller, use the current RawRowData, all source fields + ValueProjectors from _fieldsDeclared, materialized objects are ignored on this level.
			// Use the SQLStub instance in _fieldsDeclared.
			List<object[]> rowData = new List<object[]>();
			// One untyped projector per declared field, named and indexed by position, so each row
			// arrives as an object[] in field order. The correlation indices depend on this order.
			List<IDataValueProjector> vps = new List<IDataValueProjector>();
			for(int i = 0; i < projectionParameters.Fields.Count; i++)
			{
				vps.Add(new DataValueProjector(i.ToString(), i, typeof(object), false, null, null));
			}

			// execute the query
			_adapterToUse.FetchProjection(vps, new DataProjectorToObjectRowList(rowData), projectionParameters.Fields, projectionParameters.Filter,
				toExecute.MaxNumberOfElementsToReturn, toExecute.SorterToUse, toExecute.GroupByToUse, toExecute.AllowDuplicates, toExecute.PageNumber, toExecute.PageSize);
			HierarchyFetchResults fetchResults = new HierarchyFetchResults();
			fetchResults.RawRowData = rowData;

			// If the projection is single value, the materialized object for this result set is set to the resultset of the nested query because it's a single
			// fetch. For multivalue projections, the materialized object is an IList of the projection. These are therefore not made from projections on the 
			// resultset of the projection but as a collection of elements which have to be further projected using the ActualProjector delegate.
			// generate it on this RawRowData.
			if(rowData.Count > 0)
			{
				// Nested queries are resolved only when parent rows exist. With zero parent rows,
				// no child query is executed.
				foreach(NestedQuerySpecification nestedQuery in projDef.NestedQueries)
				{
					// calculate the hashes on the rawrow data using the specified indices. These hash codes are used to select rows from the child 
					// collection 
					LinqUtils.CalculateRowHashesForSpecifiedValues(fetchResults, nestedQuery.GetFieldIndicesForCompleteCorrelationFilter(true));
					
					// produce the filter to use on the nested query to find the related data. 
					IRelationPredicateBucket newFilter = this.ProduceNestedQueryAdditionalFilter(rowData, projectionParameters.Filter, nestedQuery, frameworkElementCreator);

					HierarchyFetchResults results;
					// now prepare the query. Remove the requested max-nr of resultset rows because a range will only give results per parentdata object.
					// e.g. an entity with a limit of 5, could match 100 entities via a nested query, and those results are cut off by the 5 limit.
					// we therefore remove the limit as a range will take care of further limits.
					int originalMaxNOfRows = nestedQuery.NestedQuery.MaxNumberOfElementsToReturn;
					// The nested query's limit is zeroed temporarily so the parent-level limit
					// doesn't truncate child rows across all parents. It is restored after the
					// fetch, but not if an exception is thrown.
					nestedQuery.NestedQuery.MaxNumberOfElementsToReturn = 0;
					if(nestedQuery.NestedQuery.Projection.TypeOfProjection == ProjectionType.Entity)
					{
						// if the nested query is an entity projection, it means it's it's either a collection of entities or a single entity fetch. 
						// we'll therefore use a prefetchpath. We add the current filter expression. We'll add the fetched entity collection 
						// to the list. No projections are applied. 
						nestedQuery.NestedQuery.AddPredicateToFilter(newFilter.PredicateExpression);
						IEntityCollection2 materializedObjects = (IEntityCollection2)this.ExecuteEntityProjection(nestedQuery.NestedQuery);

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
								entityFields[j] = materializedObjects[i].Fields[j].CurrentValue;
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
					nestedQuery.NestedQuery.MaxNumberOfElementsToReturn = originalMaxNOfRows;

					// merge the fetch container into the current one. The rows will be added to the rows of the current one. the fetched resultset pointed
					// to by the materializedobjects property will be added to the list kept in the materializedobjects property at the correct spot. 
					results.MergeChildrenWithParents(fetchResults, nestedQuery);
				}
			}
			// materialize the data of this level through the interactive process: per row, assign the fields to the valueprojectors and execute the runtimeprojector
			EldeRiaProProviderBase.MaterializeCurrentLevelData(projectionParameters.ValueProjectors, projectionParameters.Projector, rowData);
			fetchResults.MaterializedObjects = projectionParameters.Results;
			// done, return hierarchy.
			return fetchResults;
		}
		
		
		/// <summary>
		/// Produces the filter expression to use for fetching the data related to the current level. It does so by constructing a new filter expression
		/// which will fetch the needed related data. 
		/// </summary>
		/// <param name="currentLevelData">The data of the current level as a list of object[] instances.</param>
		/// <param name="currentLevelFilter">The current level filter for the query itself.</param>
		/// <param name="nestedQuery">The nested query specification on which the correlation filter is based. It contains the fields from the current
		/// level needed to construct the filter, and it is used to produce the filter for the related, inner set, to select the right data.</param>
		/// <param name="frameworkSpecificCreator">The framework specific creator.</param>
		/// <returns></returns>
		private IRelationPredicateBucket ProduceNestedQueryAdditionalFilter(List<object[]> currentLevelData, IRelationPredicateBucket currentLevelFilter, NestedQuerySpecification nestedQuery, ITemplateGroupSpecificCreator frameworkSpecificCreator)
		{
			// With no filter at the current level, an empty bucket is used, so the shared builder
			// always gets a predicate and a relation collection.
			IRelationPredicateBucket bucketToUse = currentLevelFilter ?? new RelationPredicateBucket();
			IPredicateExpression filter = EldeRiaProProviderBase.ProduceNestedQueryAdditionalFilter(currentLevelData, 
				bucketToUse.PredicateExpression, bucketToUse.Relations, nestedQuery, _adapterToUse.ParameterisedPrefetchPathThreshold, frameworkSpecificCreator);
			// Only the predicate is wrapped into a new bucket. The current level's relations are
			// not carried into the child filter.
			return new RelationPredicateBucket(filter);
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
			// Query elements are placed at their enumeration positions, and the index-based value
			// projectors depend on that order.
			toReturn.Fields = GetElementCreator().CreateResultsetFields(projDef.QueryElements.Count);
			toReturn.ValueProjectors = new List<IDataValueProjector>();
			int fieldIndex=0;
			foreach(IEntityField2 fieldToUse in projDef.QueryElements)
			{
				toReturn.Fields.DefineField(fieldToUse, fieldIndex);
				fieldIndex++;
			}
			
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
					// A generic result type is replaced by its first generic argument. For
					// example, List<string> gives a value list of string.
					containerType = toExecute.Type.GetGenericArguments()[0];
				}
				// it's a single value list whose type is known. Create a single value projector and a container for valuetypes.
				toReturn.Results = EldeRiaProProviderBase.CreateResultsContainer(containerType, null);
				toReturn.Projector = (IGeneralDataProjector)Activator.CreateInstance(typeof(DataProjectorToValueList<>).MakeGenericType(new Type[] { containerType }), toReturn.Results);
			}
			else
			{
				toReturn.Results = EldeRiaProProviderBase.CreateResultsContainer(projDef.DestinationType, GetElementCreator());
				EldeRiaProProviderBase.CheckProjection(projDef);
				toReturn.Projector = EldeRiaProProviderBase.CreateMultiValueProjector(projDef.DestinationType, toReturn.Results, 
					(ProjectionValueProducerFunc)((ValueListProjectionDefinition)toExecute.Projection).ProjectionInstantiatorLambda.Compile(), projDef.ProjectionFuncIndices, projDef.PreProjectionDataBuckets);
			}

			// Get the filter to use, the relations to use and the selectlistalias to use. 
			toReturn.Filter = CreateRelationPredicateBucketFromSetFilterElements(toExecute);

			// If no results are found for the generated query, the meta-datasource will be empty. An empty meta-datasource results in no fields being selected,
			// therefore a query with zero fields selected will be created. This is an error. We check for this and if the case is detected, we add a field 
			// to at least one of the results so at least one field will be generated for the query. NOTE: this only works if the projection was always entity
			// based. If the queryable is a simple value query, e.g. Queryable.Select(c=> c.Name), we can't safely add a field of Customer because it's 
			// most probable the field name differs. This situation is so rare we accept that this scenario won't work for LS. We therefore check
			// the projection type. This will work for queries which results in an empty set from an grouping operation, because then the Selector will be 
			// wrapped with a PropertySourceMappingExpression.
			EldeRiaProProviderBase.FixupFieldIfNoSourceFound(toReturn.Fields, toReturn.Filter.Relations, toExecute.LastMergedSourceWithProjection, GetElementCreator());

			return toReturn;
		}


		/// <summary>
		/// Creates a new RelationPredicateBucket instance with default values set based on the set elements in the query expression for 
		/// the filter and relations, using the given alias as suggestion
		/// </summary>
		/// <param name="toExecute">The query expression to use</param>
		/// <returns></returns>
		private static RelationPredicateBucket CreateRelationPredicateBucketFromSetFilterElements(QueryExpression toExecute)
		{
			return CreateRelationPredicateBucketFromSetFilterElements(toExecute, toExecute.Alias);
		}


		/// <summary>
		/// Creates a new RelationPredicateBucket instance with default values set based on the set elements in the query expression for 
		/// the filter and relations, using the given alias as suggestion
		/// </summary>
		/// <param name="toExecute">The query expression to use</param>
		/// <param name="aliasSuggestion">the suggestion matching with the projection we're executing for. Basically an alias of the projection</param>
		/// <returns></returns>
		private static RelationPredicateBucket CreateRelationPredicateBucketFromSetFilterElements(QueryExpression toExecute, SetAlias aliasSuggestion)
		{
			// A new bucket is built on each call, so relations are copied in with AddRange and the
			// alias is set on the copy.
			RelationPredicateBucket toReturn = new RelationPredicateBucket();
			if(toExecute.FilterToUse!=null)
			{
				toReturn.PredicateExpression.Add(toExecute.FilterToUse);
			}
			if(toExecute.RelationsToUse !=null)
			{
				// This cast fails when RelationsToUse isn't a RelationCollection.
				toReturn.Relations.AddRange((RelationCollection)toExecute.RelationsToUse);
			}
			
			// Alias: The finetuning is already applied on the query so the setting in the query already has the finelevel setting applied. So all we do is 
			// trying to use it in the query to fetch the elements. 
			// Pick the alias from the selectlist alias of the projection. If it's empty, use the one set in the query expression.
			SetAlias aliasToUse = aliasSuggestion;
			// The alias suggestion wins. The query alias is used only when the suggestion is
			// empty, and no alias is set when both are empty.
			if(aliasToUse.IsEmpty)
			{
				aliasToUse = toExecute.Alias;
			}
			
			// Only use the alias if it's set. 
			if(!aliasToUse.IsEmpty)
			{
				toReturn.Relations.SelectListAlias = aliasToUse.AliasString;
			}
			
			return toReturn;
		}


		/// <summary>
		/// Gets the element creator.
		/// </summary>
		/// <returns></returns>
		private IElementCreator2 GetElementCreator()
		{
			// This cast assumes the creator implements IElementCreator2, or InvalidCastException
			// is thrown.
			return (IElementCreator2)Creator;
		}
		#endregion


		#region Nested type: ProjectionExecutionElements
		/// <summary>
		/// Structure containing elements used to execute a query
		/// </summary>
		private class ProjectionExecutionElements
		{
			internal IEntityFields2 Fields { get; set; }
			internal List<IDataValueProjector> ValueProjectors { get; set; }
			internal IGeneralDataProjector Projector { get; set; }
			internal IList Results { get; set; }
			internal RelationPredicateBucket Filter { get; set; }
		}
		#endregion
	}
}
