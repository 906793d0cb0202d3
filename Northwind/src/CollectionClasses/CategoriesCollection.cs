using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;

using Northwind;
using Northwind.FactoryClasses;
using Northwind.CollectionClasses;
using Northwind.DaoClasses;
using Northwind.HelperClasses;
using Northwind.EntityClasses;
using Northwind.RelationClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;

namespace Northwind.CollectionClasses
{
	// __ELDERIAPRO_USER_CODE_REGION_START AdditionalNamespaces
	// __ELDERIAPRO_USER_CODE_REGION_END
	/// <summary>Collection class for storing and retrieving 
	/// <see cref="CategoriesEntity"/> objects.</summary>
	[Serializable]
	public class CategoriesCollection : EntityCollectionBase<CategoriesEntity>
	{ 
		/// <summary>Initializes a new instance of the <see cref="CategoriesCollection"/> class.</summary>
		public CategoriesCollection()
			: base(new CategoriesEntityFactory())
		{
			// __ELDERIAPRO_USER_CODE_REGION_START DefaultConstructor
			// __ELDERIAPRO_USER_CODE_REGION_END
		}


		/// <summary>Initializes a new instance of the <see cref="CategoriesCollection"/> class.</summary>
		/// <param name="initialContents">Initial ilist of contents of this collection.</param>
		public CategoriesCollection(IList<Northwind.EntityClasses.CategoriesEntity> initialContents)
			: base(new CategoriesEntityFactory())
		{
			this.AddRange(initialContents);
		}


		/// <summary>Initializes a new instance of the <see cref="CategoriesCollection"/> class.</summary>
		/// <param name="entityFactoryToUse">The factory to use when generating new Entity objects inside the collection.</param>
		public CategoriesCollection(IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
			// __ELDERIAPRO_USER_CODE_REGION_START CollectionConstructor
			// __ELDERIAPRO_USER_CODE_REGION_END
		}

#if !CF
		/// <summary>CTor</summary>
		/// <param name="info">Serialization Info for current serialization action</param>
		/// <param name="context">Context for the current serialization</param>
		protected CategoriesCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// __ELDERIAPRO_USER_CODE_REGION_START DeserializationConstructor
			// __ELDERIAPRO_USER_CODE_REGION_END
		}
#endif


		/// <summary>Gets via an n:m relation a set of related entities of the type 'Suppliers' using the relations found in this collection
		/// which is a related collection of 'Categories'. Using this method will result in an extra database action to be performed.</summary>
		/// <remarks><b>Do not use this method in conjunction with entity persistence actions like save or fetch.</b></remarks>
		public bool GetMultiManyToManyUsingSuppliersCollectionViaProducts(IEntity suppliersInstance)
		{
			return GetMultiManyToManyUsingSuppliersCollectionViaProducts(suppliersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0);
		}						
		
		/// <summary>Gets via an n:m relation a set of related entities of the type 'Suppliers' using the relations found in this collection
		/// which is a related collection of 'Categories'. Using this method will result in an extra database action to be performed.</summary>
		/// <remarks><b>Do not use this method in conjunction with entity persistence actions like save or fetch.</b></remarks>
		public bool GetMultiManyToManyUsingSuppliersCollectionViaProducts(IEntity suppliersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			return GetMultiManyToManyUsingSuppliersCollectionViaProducts(suppliersInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}

		/// <summary>Gets via an n:m relation a set of related entities of the type 'Suppliers' using the relations found in this collection
		/// which is a related collection of 'Categories'. Using this method will result in an extra database action to be performed.</summary>
		/// <remarks><b>Do not use this method in conjunction with entity persistence actions like save or fetch.</b></remarks>
		public virtual bool GetMultiManyToManyUsingSuppliersCollectionViaProducts(IEntity suppliersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// __ELDERIAPRO_USER_CODE_REGION_START GetMultiManyToManyUsingSuppliersCollectionViaProducts
			if (!SuppressClearInGetMulti)
			{
				this.Clear();
			}
			CategoriesDAO dao = DAOFactory.CreateCategoriesDAO();
			return dao.GetMultiUsingSuppliersCollectionViaProducts(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, suppliersInstance, pageNumber, pageSize);
			// __ELDERIAPRO_USER_CODE_REGION_END
		}			
		
		/// <summary>Gets via an n:m relation a set of related entities of the type 'Suppliers' using the relations found in this collection
		/// which is a related collection of 'Categories'. Using this method will result in an extra database action to be performed.</summary>
		/// <remarks><b>Do not use this method in conjunction with entity persistence actions like save or fetch.</b></remarks>
		public bool GetMultiManyToManyUsingSuppliersCollectionViaProducts(IEntity suppliersInstance, IPrefetchPath prefetchPathToUse)
		{
			return GetMultiManyToManyUsingSuppliersCollectionViaProducts(suppliersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse);
		}
		
		/// <summary>Gets via an n:m relation a set of related entities of the type 'Suppliers' using the relations found 
		/// in this <see cref="CategoriesCollection"/> instance, using the specified prefetch path. 
		/// Using this method will result in an extra database action to be performed.</summary>
		/// <remarks><b>Do not use this method in conjunction with entity persistence actions like save or fetch.</b></remarks>
		public bool GetMultiManyToManyUsingSuppliersCollectionViaProducts(IEntity suppliersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			if (!SuppressClearInGetMulti)
			{
				this.Clear();
			}
			CategoriesDAO dao = DAOFactory.CreateCategoriesDAO();
			return dao.GetMultiUsingSuppliersCollectionViaProducts(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, suppliersInstance, prefetchPathToUse);
		}


		/// <summary>Retrieves the rows of entities of type 'Categories' which match the specified filter into a DataTable.</summary>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}

		/// <summary>Retrieves the rows of entities of type 'Categories' which match the specified filter, using the specified relations, into a DataTable.</summary>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}

		/// <summary>Retrieves the rows of entities of type 'Categories' which match the specified filter, using the specified relations, into a DataTable.</summary>
		/// <remarks>Uses paging.</remarks>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			CategoriesDAO dao = DAOFactory.CreateCategoriesDAO();
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Performs an aggregate query on the persistent storage represented by the type of the entities in this collection (or a subtype).</summary>
		/// <remarks>This is a very convenient method to perform groupless aggregate queries directly into this collection. When this method is called it won't perform a GetMulti action, but executes
		/// an aggregate query directly on the persistent storage. It simply returns the scalar result that was returned by the persistent storage.<br/><br/>
		/// When the type of this collection has a inheritance filter active, this filter will be used in the query.</remarks>
		/// <param name="fieldIndex">Index of the field on which the aggregate function has to work</param>
		/// <param name="aggregateToApply">the aggregate function to apply</param>
		/// <returns>the scalar result of the query.</returns>
		public object GetScalar(CategoriesFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			return GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}

		/// <summary>Performs an aggregate query on the persistent storage represented by the type of the entities in this collection (or a subtype).</summary>
		/// <remarks>This is a very convenient method to perform groupless aggregate queries directly into this collection. When this method is called it won't perform a GetMulti action, but executes
		/// an aggregate query directly on the persistent storage. It simply returns the scalar result that was returned by the persistent storage.<br/><br/>
		/// When the type of this collection has a inheritance filter active, this filter will be used in the query.</remarks>
		/// <param name="fieldIndex">Index of the field on which the aggregate function has to work</param>
		/// <param name="expressionToExecute">Expression to execute, e.g. a function on the field specified.</param>
		/// <param name="aggregateToApply">the aggregate function to apply</param>
		/// <returns>the scalar result of the query.</returns>
		public object GetScalar(CategoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}

		/// <summary>Performs an aggregate query on the persistent storage represented by the type of the entities in this collection (or a subtype).</summary>
		/// <remarks>This is a very convenient method to perform groupless aggregate queries directly into this collection. When this method is called it won't perform a GetMulti action, but executes
		/// an aggregate query directly on the persistent storage. It simply returns the scalar result that was returned by the persistent storage.<br/><br/>
		/// When the type of this collection has a inheritance filter active, this filter will be used in the query.</remarks>
		/// <param name="fieldIndex">Index of the field on which the aggregate function has to work</param>
		/// <param name="expressionToExecute">Expression to execute, e.g. a function on the field specified.</param>
		/// <param name="aggregateToApply">the aggregate function to apply</param>
		/// <param name="filter">Extra filter to limit the resultset of the aggregate query.</param>
		/// <returns>the scalar result of the query.</returns>
		public object GetScalar(CategoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null);
		}

		/// <summary>Performs an aggregate query on the persistent storage represented by the type of the entities in this collection (or a subtype).</summary>
		/// <remarks>This is a very convenient method to perform groupless aggregate queries directly into this collection. When this method is called it won't perform a GetMulti action, but executes
		/// an aggregate query directly on the persistent storage. It simply returns the scalar result that was returned by the persistent storage.<br/><br/>
		/// When the type of this collection has a inheritance filter active, this filter will be used in the query.</remarks>
		/// <param name="fieldIndex">Index of the field on which the aggregate function has to work</param>
		/// <param name="expressionToExecute">Expression to execute, e.g. a function on the field specified.</param>
		/// <param name="aggregateToApply">the aggregate function to apply</param>
		/// <param name="filter">Extra filter to limit the resultset of the aggregate query.</param>
		/// <param name="groupByClause">Extra group by clause to group the specified set. </param>
		/// <returns>the scalar result of the query.</returns>
		public object GetScalar(CategoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause);
		}

		/// <remarks>When the type of this collection has a inheritance filter active, this filter will be used in the query.</remarks>
		public virtual object GetScalar(CategoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			// __ELDERIAPRO_USER_CODE_REGION_START GetScalar
			var entityFields = new EntityFields(1);
			entityFields[0] = EntityFieldFactory.Create(fieldIndex);
			if(entityFields[0].ExpressionToApply == null || expressionToExecute != null)
			{
				entityFields[0].ExpressionToApply = expressionToExecute;
			}
			if(entityFields[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				entityFields[0].AggregateFunctionToApply = aggregateToApply;
			}
			CategoriesDAO dao = DAOFactory.CreateCategoriesDAO();
			return dao.GetScalar(entityFields, this.Transaction, filter, relations, groupByClause);
			// __ELDERIAPRO_USER_CODE_REGION_END
		}






		/// <summary>Creates a new DAO instance so code which is in the base class can still use the proper DAO object.</summary>
		protected override IDao CreateDAOInstance() { return DAOFactory.CreateCategoriesDAO(); }

		/// <summary>Creates a new transaction object</summary>
		/// <param name="levelOfIsolation">The level of isolation.</param>
		/// <param name="name">The name.</param>
		protected override ITransaction CreateTransaction(System.Data.IsolationLevel levelOfIsolation, string name) { return new Transaction(levelOfIsolation, name); }
		// __ELDERIAPRO_USER_CODE_REGION_START CustomCollectionMethods
		// __ELDERIAPRO_USER_CODE_REGION_END

	}
}
