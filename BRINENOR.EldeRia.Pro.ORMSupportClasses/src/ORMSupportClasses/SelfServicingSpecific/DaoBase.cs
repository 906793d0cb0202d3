using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the SelfServicing data access objects: runs the queries of one entity type through the query engine the DAO was given,
	/// on the connection (and transaction) the generated DAO determines.
	/// </summary>
	[Serializable]
	public abstract partial class DaoBase : IDao
	{
		#region Class Member Declarations
		private readonly DynamicQueryEngineBase _dqe;
		private readonly string _entityName;
		private IEntityFactory _entityFactoryToUse;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider of the generated layer (the generated DAOs pass it; nothing reads it).</param>
		/// <param name="dqeToUse">The query engine to create the queries with.</param>
		/// <param name="typeOfInheritance">The type of the inheritance hierarchy of the entity type (the generated DAOs pass it; nothing reads it).</param>
		/// <param name="entityName">The name of the entity type, e.g. OrdersEntity.</param>
		/// <param name="entityFactory">The factory of the entity type.</param>
		protected DaoBase(IInheritanceInfoProvider inheritanceInfoProviderToUse, DynamicQueryEngineBase dqeToUse, InheritanceHierarchyType typeOfInheritance,
						  string entityName, IEntityFactory entityFactory)
		{
			ArgumentVerifier.CantBeNull(dqeToUse, "dqeToUse");
			_dqe = dqeToUse;
			_entityName = entityName ?? string.Empty;
			_entityFactoryToUse = entityFactory;
		}
		#endregion

		#region Fetch methods
		/// <summary>
		/// Fetches the entities matching the filter specified into the collection specified.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="collectionToFill">The collection to fill.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of entities; 0 means all.</param>
		/// <param name="sortClauses">The sort clauses. Can be null.</param>
		/// <param name="entityFactoryToUse">The factory of the entities.</param>
		/// <param name="selectFilter">The filter. Can be null.</param>
		/// <param name="relations">The relations the filter uses. Can be null.</param>
		/// <param name="pageNumber">The page number (1-based); 0 means no paging.</param>
		/// <param name="pageSize">The page size; 0 means no paging. A page size above 0 overrules the maximum number of entities.</param>
		/// <returns>true if the fetch succeeded</returns>
		public bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses,
							 IEntityFactory entityFactoryToUse, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize)
		{
			this.EntityFactoryToUse = entityFactoryToUse;
			return PerformGetMultiAction(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, null, null, pageNumber, pageSize);
		}


		/// <summary>
		/// Fetches the entities matching the filter specified into the collection specified, with the related entities of the prefetch path.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="collectionToFill">The collection to fill.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of entities; 0 means all.</param>
		/// <param name="sortClauses">The sort clauses. Can be null.</param>
		/// <param name="entityFactoryToUse">The factory of the entities.</param>
		/// <param name="selectFilter">The filter. Can be null.</param>
		/// <param name="relations">The relations the filter uses. Can be null.</param>
		/// <param name="prefetchPathToUse">The prefetch path. Can be null.</param>
		/// <returns>true if the fetch succeeded</returns>
		public bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses,
							 IEntityFactory entityFactoryToUse, IPredicate selectFilter, IRelationCollection relations, IPrefetchPath prefetchPathToUse)
		{
			this.EntityFactoryToUse = entityFactoryToUse;
			return PerformGetMultiAction(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, prefetchPathToUse, null, 0, 0);
		}


		/// <summary>
		/// Fetches the entities matching the filter specified into the collection specified: one entity per row, created by the entity factory
		/// of this DAO (or of the collection). With relations, duplicate rows are filtered out.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="collectionToFill">The collection to fill.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of entities; 0 means all.</param>
		/// <param name="sortClauses">The sort clauses. Can be null.</param>
		/// <param name="selectFilter">The filter. Can be null.</param>
		/// <param name="relations">The relations the filter uses. Can be null.</param>
		/// <param name="prefetchPathToUse">The prefetch path. Can be null.</param>
		/// <param name="contextToUse">The context to add the entities to. Can be null.</param>
		/// <param name="pageNumber">The page number (1-based); 0 means no paging.</param>
		/// <param name="pageSize">The page size; 0 means no paging. A page size above 0 overrules the maximum number of entities.</param>
		/// <returns>true if the fetch succeeded</returns>
		protected bool PerformGetMultiAction(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn,
											 ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations, IPrefetchPath prefetchPathToUse,
											 Context contextToUse, int pageNumber, int pageSize)
		{
			ArgumentVerifier.CantBeNull(collectionToFill, "collectionToFill");
			IEntityFactory factory = this.EntityFactoryToUse ?? collectionToFill.EntityFactoryToUse;
			IEntityFields fields = factory.CreateFields();
			QueryParameters parameters = CreateQueryParameters(fields, selectFilter, relations, sortClauses, null, maxNumberOfItemsToReturn, pageNumber, pageSize);
			List<IEntity> fetched = new List<IEntity>();
			ExecuteOnConnection(containingTransaction, connection =>
			{
				IRetrievalQuery query = _dqe.CreateSelectDQ(parameters, connection);
				PrepareQuery(query, containingTransaction);
				foreach(object[] row in ReadRows(query))
				{
					IEntityFields entityFields = factory.CreateFields();
					FillFields(entityFields, row);
					IEntity entity = factory.Create(entityFields);
					entity.IsNew = false;
					IEntityCoreInternal entityInternal = entity as IEntityCoreInternal;
					if((entityInternal != null) && !entityInternal.CallOnCanLoadEntity())
					{
						// a denied load: the entity is thrown away or returned without its data, as its authorizer hints.
						if(entityInternal.CallOnGetFetchNewAuthorizationFailureResultHint() == FetchNewAuthorizationFailureResultHint.ThrowAway)
						{
							continue;
						}
						entity.Fields = factory.CreateFields();
					}
					if(contextToUse != null)
					{
						entity.ActiveContext = contextToUse;
					}
					fetched.Add(entity);
				}
				return true;
			});
			foreach(IEntity entity in fetched)
			{
				collectionToFill.Add(entity);
			}
			if((prefetchPathToUse != null) && (fetched.Count > 0))
			{
				FetchPrefetchPath(containingTransaction, fetched, prefetchPathToUse);
			}
			return true;
		}


		/// <summary>
		/// Fetches the rows matching the filter specified into a DataTable, with a column per field of the entity type.
		/// </summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of rows; 0 means all.</param>
		/// <param name="sortClauses">The sort clauses. Can be null.</param>
		/// <param name="selectFilter">The filter. Can be null.</param>
		/// <param name="relations">The relations the filter uses. Can be null.</param>
		/// <param name="pageNumber">The page number (1-based); 0 means no paging.</param>
		/// <param name="pageSize">The page size; 0 means no paging. A page size above 0 overrules the maximum number of rows.</param>
		/// <returns>the rows</returns>
		protected DataTable PerformGetMultiAsDataTableAction(long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations,
															 int pageNumber, int pageSize)
		{
			IEntityFields fields = this.EntityFactoryToUse.CreateFields();
			QueryParameters parameters = CreateQueryParameters(fields, selectFilter, relations, sortClauses, null, maxNumberOfItemsToReturn, pageNumber, pageSize);
			DataTable toReturn = new DataTable(_entityName);
			ExecuteOnConnection(null, connection =>
			{
				IRetrievalQuery query = _dqe.CreateSelectDQ(parameters, connection);
				PrepareQuery(query, null);
				DbDataAdapter adapter = CreateDataAdapter();
				adapter.SelectCommand = query.Command;
				if(query.RequiresClientSidePaging)
				{
					adapter.Fill(query.ManualRowsToSkip, query.ManualRowsToTake <= 0 ? int.MaxValue : query.ManualRowsToTake, toReturn);
				}
				else if(query.RequiresClientSideLimitation && (query.MaxNumberOfItemsToReturnClientSide > 0))
				{
					adapter.Fill(0, (int)query.MaxNumberOfItemsToReturnClientSide, toReturn);
				}
				else
				{
					adapter.Fill(toReturn);
				}
				return true;
			});
			return toReturn;
		}


		/// <summary>
		/// Gets the scalar value of the single field specified (an aggregate and/or expression on it) over the rows matching the filter. With a
		/// group by clause, the value of the first group is returned.
		/// </summary>
		/// <param name="fields">The fields; only the first one is used.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="filter">The filter. Can be null.</param>
		/// <param name="relations">The relations the filter uses. Can be null.</param>
		/// <param name="groupByClause">The group by clause. Can be null.</param>
		/// <returns>the value, or DBNull.Value / null if there's no row</returns>
		public object GetScalar(IEntityFields fields, ITransaction containingTransaction, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			ArgumentVerifier.CantBeNull(fields, "fields");
			IEntityField field = fields[0];
			QueryParameters parameters = new QueryParameters(new IEntityFieldCore[] { field }, new IFieldPersistenceInfo[] { field })
			{
				FilterToUse = filter,
				RelationsToUse = relations,
				GroupByToUse = groupByClause,
				AllowDuplicates = true,
				RowsToTake = 1
			};
			return ExecuteOnConnection(containingTransaction, connection =>
			{
				IRetrievalQuery query = _dqe.CreateSelectDQ(parameters, connection);
				PrepareQuery(query, containingTransaction);
				return query.ExecuteScalar();
			});
		}


		/// <summary>
		/// Fetches the row of the primary key values the entity specified holds into that entity.
		/// </summary>
		/// <param name="entityToFetch">The entity, with its primary key values set.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="prefetchPathToUse">The prefetch path. Can be null.</param>
		/// <returns>true if the row was found</returns>
		public bool FetchExisting(IEntity entityToFetch, ITransaction containingTransaction, IPrefetchPath prefetchPathToUse)
		{
			ArgumentVerifier.CantBeNull(entityToFetch, "entityToFetch");
			IEntityFields fields = entityToFetch.Fields;
			QueryParameters parameters = CreateQueryParameters(fields, CreatePrimaryKeyFilter(fields, false), null, null, null, 0, 0, 0);
			bool found = ExecuteOnConnection(containingTransaction, connection =>
			{
				IRetrievalQuery query = _dqe.CreateSelectDQ(parameters, connection);
				PrepareQuery(query, containingTransaction);
				object[] row = ReadRows(query).FirstOrDefault();
				if(row == null)
				{
					return false;
				}
				FillFields(fields, row);
				return true;
			});
			if(found)
			{
				entityToFetch.IsNew = false;
				if(prefetchPathToUse != null)
				{
					FetchPrefetchPath(containingTransaction, new List<IEntity> { entityToFetch }, prefetchPathToUse);
				}
			}
			return found;
		}
		#endregion

		#region Save and delete methods
		/// <summary>
		/// Inserts the fields specified as a new row; the identity value is read back into its field.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <returns>true if a row was inserted</returns>
		public bool AddNew(IEntityFields fields, ITransaction containingTransaction)
		{
			ArgumentVerifier.CantBeNull(fields, "fields");
			return ExecuteOnConnection(containingTransaction, connection =>
			{
				IActionQuery query = _dqe.CreateInsertDQ(fields.GetAsEntityFieldCoreArray(), GetPersistenceInfos(fields), connection);
				PrepareQuery(query, containingTransaction);
				int rowsAffected = query.Execute();
				query.ReflectOutputValuesInRelatedFields();
				return rowsAffected > 0;
			});
		}


		/// <summary>
		/// Updates the changed fields specified in the row of their primary key (the db values of the primary key fields, so a changed primary
		/// key is updated as well).
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="updateRestriction">An extra filter (e.g. a concurrency predicate). Can be null.</param>
		/// <returns>true if the row was updated or no field was changed</returns>
		public bool UpdateExisting(IEntityFields fields, ITransaction containingTransaction, IPredicate updateRestriction)
		{
			ArgumentVerifier.CantBeNull(fields, "fields");
			IPredicateExpression filter = CreatePrimaryKeyFilter(fields, true);
			if(updateRestriction != null)
			{
				filter.AddWithAnd(updateRestriction);
			}
			return ExecuteOnConnection(containingTransaction, connection =>
			{
				IActionQuery query = _dqe.CreateUpdateDQ(fields.GetAsEntityFieldCoreArray(), GetPersistenceInfos(fields), filter, null, connection);
				if(query == null)
				{
					// no field changed: nothing to do.
					return true;
				}
				PrepareQuery(query, containingTransaction);
				return query.Execute() > 0;
			});
		}


		/// <summary>
		/// Deletes the row of the primary key the fields specified hold.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="deleteRestriction">An extra filter (e.g. a concurrency predicate). Can be null.</param>
		/// <returns>true if the row was deleted</returns>
		public bool DeleteExisting(IEntityFields fields, ITransaction containingTransaction, IPredicate deleteRestriction)
		{
			ArgumentVerifier.CantBeNull(fields, "fields");
			IPredicateExpression filter = CreatePrimaryKeyFilter(fields, true);
			if(deleteRestriction != null)
			{
				filter.AddWithAnd(deleteRestriction);
			}
			return ExecuteOnConnection(containingTransaction, connection =>
			{
				IActionQuery query = _dqe.CreateDeleteDQ(GetPersistenceInfos(fields), filter, null, connection);
				PrepareQuery(query, containingTransaction);
				return query.Execute() > 0;
			});
		}


		/// <summary>
		/// Deletes the rows of the entity type matching the filter specified, without loading them.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="deleteFilter">The filter. Can be null or empty (all rows).</param>
		/// <returns>the number of deleted rows</returns>
		public int DeleteMulti(ITransaction containingTransaction, IPredicate deleteFilter)
		{
			IEntityFields fields = this.EntityFactoryToUse.CreateFields();
			return ExecuteOnConnection(containingTransaction, connection =>
			{
				IActionQuery query = _dqe.CreateDeleteDQ(GetPersistenceInfos(fields), deleteFilter, null, connection);
				PrepareQuery(query, containingTransaction);
				return query.Execute();
			});
		}


		/// <summary>
		/// Sets the changed fields of the entity specified in the rows of the entity type matching the filter specified, without loading them.
		/// </summary>
		/// <param name="entityWithNewValues">The entity with the new values; only its changed fields are set.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="updateFilter">The filter. Can be null or empty (all rows).</param>
		/// <returns>the number of updated rows</returns>
		public int UpdateMulti(IEntity entityWithNewValues, ITransaction containingTransaction, IPredicate updateFilter)
		{
			ArgumentVerifier.CantBeNull(entityWithNewValues, "entityWithNewValues");
			IEntityFields fields = entityWithNewValues.Fields;
			return ExecuteOnConnection(containingTransaction, connection =>
			{
				IActionQuery query = _dqe.CreateUpdateDQ(fields.GetAsEntityFieldCoreArray(), GetPersistenceInfos(fields), updateFilter, null, connection);
				if(query == null)
				{
					return 0;
				}
				PrepareQuery(query, containingTransaction);
				return query.Execute();
			});
		}
		#endregion

		#region Prefetch path methods
		/// <summary>
		/// Fetches the related entities of each element of the prefetch path specified for the entities specified (one query per element: the
		/// related rows whose relation fields match the values of the entities), and hands each related entity to the entities it belongs to
		/// through their navigator (SetRelatedEntityProperty). The sub paths are fetched for the related entities likewise.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="rootEntities">The entities to fetch the related entities of.</param>
		/// <param name="prefetchPathToUse">The prefetch path.</param>
		protected virtual void FetchPrefetchPath(ITransaction containingTransaction, List<IEntity> rootEntities, IPrefetchPath prefetchPathToUse)
		{
			foreach(IPrefetchPathElement element in prefetchPathToUse)
			{
				IEntityRelation relation = element.Relation;
				IEntityCollection relatedCollection = element.RetrievalCollection;
				if((relation == null) || (relatedCollection == null) || (relation.AmountFields <= 0))
				{
					continue;
				}
				// each parent's navigator is marked fetched (empty), also when no related entity is handed to it.
				foreach(IEntity root in rootEntities)
				{
					root.SetRelatedEntityProperty(element.PropertyName, null);
				}
				// the collection keeps the entities of earlier fetches with this path: only the ones fetched now are handed out.
				int firstNew = relatedCollection.Count;
				if(element.TypeOfRelation == RelationType.ManyToMany)
				{
					FetchManyToManyPrefetchPathElement(rootEntities, element);
					FetchSubPath(containingTransaction, element, relatedCollection.Cast<IEntity>().Skip(firstNew).ToList());
					continue;
				}
				// the side of the relation the root entities are on: the PK side (1:n) or the FK side (m:1, 1:1 from the FK side).
				bool rootIsOnPkSide = (element.TypeOfRelation == RelationType.OneToMany) ||
									  ((element.TypeOfRelation == RelationType.OneToOne) && relation.StartEntityIsPkSide);
				List<string> rootFieldNames = new List<string>();
				List<IEntityField> relatedFields = new List<IEntityField>();
				for(int i = 0; i < relation.AmountFields; i++)
				{
					IEntityFieldCore pkField = relation.GetPKEntityFieldCore(i);
					IEntityFieldCore fkField = relation.GetFKEntityFieldCore(i);
					rootFieldNames.Add(rootIsOnPkSide ? pkField.Name : fkField.Name);
					relatedFields.Add((IEntityField)(rootIsOnPkSide ? fkField : pkField));
				}
				IPredicateExpression filter = new PredicateExpression();
				for(int i = 0; i < relatedFields.Count; i++)
				{
					object[] values = rootEntities.Select(e => e.Fields[rootFieldNames[i]].CurrentValue).Where(v => v != null).Distinct().ToArray();
					if(values.Length <= 0)
					{
						break;
					}
					filter.AddWithAnd(new FieldCompareRangePredicate(relatedFields[i], values));
				}
				if(filter.Count <= 0)
				{
					continue;
				}
				if(element.Filter != null)
				{
					filter.AddWithAnd(element.Filter);
				}
				bool suppressClear = relatedCollection.SuppressClearInGetMulti;
				relatedCollection.SuppressClearInGetMulti = true;
				try
				{
					// the limit is per parent: applied below, when the entities are handed out in the sorter's order.
					relatedCollection.GetMulti(filter, 0, element.Sorter, element.FilterRelations, 0, 0);
				}
				finally
				{
					relatedCollection.SuppressClearInGetMulti = suppressClear;
				}
				List<IEntity> relatedEntities = relatedCollection.Cast<IEntity>().Skip(firstNew).ToList();
				foreach(IEntity root in rootEntities)
				{
					int handedOut = 0;
					foreach(IEntity related in relatedEntities)
					{
						bool matches = true;
						for(int i = 0; (i < relatedFields.Count) && matches; i++)
						{
							matches = object.Equals(root.Fields[rootFieldNames[i]].CurrentValue, related.Fields[relatedFields[i].Name].CurrentValue);
						}
						if(matches && ((element.MaxAmountOfItemsToReturn <= 0) || (handedOut++ < element.MaxAmountOfItemsToReturn)))
						{
							root.SetRelatedEntityProperty(element.PropertyName, related);
						}
					}
				}
				FetchSubPath(containingTransaction, element, relatedEntities);
			}
		}


		/// <summary>
		/// Fetches the sub path of the element specified for the related entities specified.
		/// </summary>
		private void FetchSubPath(ITransaction containingTransaction, IPrefetchPathElement element, List<IEntity> relatedEntities)
		{
			IPrefetchPath subPath = element.SubPath as IPrefetchPath;
			if((subPath != null) && (subPath.Count > 0) && (relatedEntities.Count > 0))
			{
				FetchPrefetchPath(containingTransaction, relatedEntities, subPath);
			}
		}


		/// <summary>
		/// Fetches the related entities of the m:n prefetch path element specified, per entity: the related entities joined through the
		/// intermediate entity (the element's filter relations) whose intermediate rows point to the entity. The element's relation is the one
		/// from the entity (PK side) to the intermediate entity, with the intermediate entity's alias as its end alias.
		/// </summary>
		/// <param name="rootEntities">The entities to fetch the related entities of.</param>
		/// <param name="element">The m:n element.</param>
		private static void FetchManyToManyPrefetchPathElement(List<IEntity> rootEntities, IPrefetchPathElement element)
		{
			IEntityRelation relation = element.Relation;
			IEntityCollection relatedCollection = element.RetrievalCollection;
			bool suppressClear = relatedCollection.SuppressClearInGetMulti;
			relatedCollection.SuppressClearInGetMulti = true;
			try
			{
				foreach(IEntity root in rootEntities)
				{
					IPredicateExpression filter = new PredicateExpression();
					for(int i = 0; i < relation.AmountFields; i++)
					{
						IEntityField intermediateField = (IEntityField)relation.GetFKEntityFieldCore(i).Clone();
						intermediateField.ObjectAlias = relation.AliasEndEntity;
						filter.AddWithAnd(new FieldCompareValuePredicate(intermediateField, ComparisonOperator.Equal,
																		 root.Fields[relation.GetPKEntityFieldCore(i).Name].CurrentValue));
					}
					if(element.Filter != null)
					{
						filter.AddWithAnd(element.Filter);
					}
					int firstNew = relatedCollection.Count;
					relatedCollection.GetMulti(filter, element.MaxAmountOfItemsToReturn, element.Sorter, element.FilterRelations, 0, 0);
					for(int i = firstNew; i < relatedCollection.Count; i++)
					{
						root.SetRelatedEntityProperty(element.PropertyName, relatedCollection[i]);
					}
				}
			}
			finally
			{
				relatedCollection.SuppressClearInGetMulti = suppressClear;
			}
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Determines the connection to use: the connection of the transaction specified, or a new connection.
		/// </summary>
		/// <param name="transactionToUse">The transaction. Can be null.</param>
		/// <returns>the connection</returns>
		protected abstract IDbConnection DetermineConnectionToUse(ITransaction transactionToUse);


		/// <summary>
		/// Creates a data adapter of the provider the generated layer uses.
		/// </summary>
		/// <returns>a new data adapter</returns>
		protected abstract DbDataAdapter CreateDataAdapter();


		/// <summary>
		/// Runs the action specified on the connection to use: the transaction's connection, or a new connection which is opened before the
		/// action and closed after it.
		/// </summary>
		/// <typeparam name="T">The type of the result.</typeparam>
		/// <param name="containingTransaction">The transaction. Can be null.</param>
		/// <param name="action">The action.</param>
		/// <returns>the result of the action</returns>
		private T ExecuteOnConnection<T>(ITransaction containingTransaction, Func<DbConnection, T> action)
		{
			DbConnection connection = (DbConnection)DetermineConnectionToUse(containingTransaction);
			bool ownsConnection = (containingTransaction == null);
			try
			{
				if(connection.State != ConnectionState.Open)
				{
					connection.Open();
				}
				return action(connection);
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
		/// Wires the physical transaction of the transaction specified and the command timeout into the query specified.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="containingTransaction">The transaction. Can be null.</param>
		private static void PrepareQuery(IQuery query, ITransaction containingTransaction)
		{
			if(containingTransaction != null)
			{
				query.WireTransaction((DbTransaction)containingTransaction.PhysicalTransaction);
			}
			query.SetCommandTimeout(DynamicQueryEngineBase.CommandTimeOut);
		}


		/// <summary>
		/// Creates the parameters of a SELECT of the fields specified. Page number and page size above 0 select a page (the page size then
		/// overrules the maximum number of rows); otherwise at most maxNumberOfItemsToReturn rows are read (0: all). With relations, duplicate
		/// rows are filtered out.
		/// </summary>
		private static QueryParameters CreateQueryParameters(IEntityFields fields, IPredicate filter, IRelationCollection relations, ISortExpression sorter,
															 IGroupByCollection groupBy, long maxNumberOfItemsToReturn, int pageNumber, int pageSize)
		{
			QueryParameters toReturn = new QueryParameters(fields.GetAsEntityFieldCoreArray(), GetPersistenceInfos(fields))
			{
				FilterToUse = filter,
				RelationsToUse = relations,
				SorterToUse = sorter,
				GroupByToUse = groupBy,
				AllowDuplicates = (relations == null) || (relations.Count <= 0)
			};
			if((pageNumber > 0) && (pageSize > 0))
			{
				toReturn.RowsToSkip = (pageNumber - 1) * pageSize;
				toReturn.RowsToTake = pageSize;
			}
			else
			{
				toReturn.RowsToTake = (int)Math.Min(Math.Max(maxNumberOfItemsToReturn, 0), int.MaxValue);
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the filter on the primary key fields of the fields specified.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="useDbValues">if set to <c>true</c> the db values of the fields are used where the fields have one, else the current values.</param>
		/// <returns>the filter</returns>
		/// <exception cref="ORMGeneralOperationException">when the fields have no primary key field.</exception>
		private static IPredicateExpression CreatePrimaryKeyFilter(IEntityFields fields, bool useDbValues)
		{
			IPredicateExpression toReturn = new PredicateExpression();
			foreach(IEntityField field in fields)
			{
				if((field == null) || !field.IsPrimaryKey)
				{
					continue;
				}
				object value = (useDbValues && (field.DbValue != null)) ? field.DbValue : field.CurrentValue;
				toReturn.AddWithAnd(new FieldCompareValuePredicate(field, ComparisonOperator.Equal, value));
			}
			if(toReturn.Count <= 0)
			{
				throw new ORMGeneralOperationException("The entity has no primary key fields, so a single row can't be addressed.");
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the persistence infos of the fields specified (a SelfServicing field carries its own).
		/// </summary>
		private static IFieldPersistenceInfo[] GetPersistenceInfos(IEntityFields fields)
		{
			IFieldPersistenceInfo[] toReturn = new IFieldPersistenceInfo[fields.Count];
			for(int i = 0; i < toReturn.Length; i++)
			{
				toReturn[i] = fields[i];
			}
			return toReturn;
		}


		/// <summary>
		/// Reads the rows of the query specified, applying the paging, row limit and duplicate filtering the query asks to do on the client.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns>the values per row</returns>
		private static IEnumerable<object[]> ReadRows(IRetrievalQuery query)
		{
			int toSkip = query.RequiresClientSidePaging ? query.ManualRowsToSkip : 0;
			long toTake = query.RequiresClientSidePaging ? query.ManualRowsToTake :
						 (query.RequiresClientSideLimitation ? query.MaxNumberOfItemsToReturnClientSide : 0);
			HashSet<string> seen = query.RequiresClientSideDistinctFiltering ? new HashSet<string>() : null;
			int taken = 0;
			using(IDataReader reader = query.Execute(CommandBehavior.Default))
			{
				while(reader.Read())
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
					yield return values;
					taken++;
					if((toTake > 0) && (taken >= toTake))
					{
						break;
					}
				}
			}
		}


		/// <summary>
		/// Writes the row values specified into the fields specified as fetched values (current and db value, not changed).
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="row">The values, one per field.</param>
		private static void FillFields(IEntityFields fields, object[] row)
		{
			for(int i = 0; (i < fields.Count) && (i < row.Length); i++)
			{
				IEntityField field = fields[i];
				if(field == null)
				{
					continue;
				}
				object value = row[i] == DBNull.Value ? null : row[i];
				if((value != null) && (field.TypeConverterToUse != null))
				{
					value = field.TypeConverterToUse.ConvertFrom(value);
				}
				field.ForcedCurrentValueWrite(value, value);
				field.IsChanged = false;
			}
			fields.IsDirty = false;
			fields.State = EntityState.Fetched;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the factory of the entities this DAO creates.
		/// </summary>
		public IEntityFactory EntityFactoryToUse
		{
			get { return _entityFactoryToUse; }
			set { _entityFactoryToUse = value; }
		}
		#endregion
	}
}
