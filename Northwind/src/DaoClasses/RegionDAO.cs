using System.Data;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Xml.Serialization;
using Northwind;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.CollectionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;


namespace Northwind.DaoClasses
{
	/// <summary>DAO class for entity: RegionEntity. </summary>
	public class RegionDAO : DaoBase
	{
		/// <summary>CTor. Uses a new RegionEntityFactory to create entity instances.</summary>
		public RegionDAO() : base(Northwind.HelperClasses.InheritanceInfoProviderSingleton.GetInstance(), new BRINENOR.EldeRia.Pro.DQE.SqlServer.DynamicQueryEngine(), InheritanceHierarchyType.None, "RegionEntity", new RegionEntityFactory())
		{
		}

		/// <summary>CTor. Used for hierarchy entities (at least one level down) and required for dependency injection of dqe/inheritanceinfo provider/entityname.</summary>
		/// <param name="inheritanceInfoProviderToUse">Inheritance info provider to use</param>
		/// <param name="dqeToUse">DQE to use</param>
		/// <param name="typeOfInheritance">the type of inheritance the entity is involved in</param>
		/// <param name="entityName">name of the entity related to this DAO</param>
		/// <param name="entityFactory">The entity factory to use in this DAO.</param>
		internal RegionDAO(BRINENOR.EldeRia.Pro.ORMSupportClasses.IInheritanceInfoProvider inheritanceInfoProviderToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.DynamicQueryEngineBase dqeToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.InheritanceHierarchyType typeOfInheritance, string entityName, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactory) : base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory)
		{
		}



			
		/// <summary>Gets all objects of the requested type and creates a datatable based on those objects. The datatable will
		/// contain all fields which have a field mapping to objects of the requested type.</summary>
		/// <param name="maxNumberOfItemsToReturn">Maximum amount of rows to return in the datatable.</param>
		/// <param name="sortClauses">Available sort specifications.</param>
		/// <param name="selectFilter">Filter to limit retrieved elements.</param>
		/// <param name="relations">Any related entities which need to be taken into account for filtering</param>
		/// <returns>The datatable with the requested rows</returns>
		public virtual DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize)
		{
			// Delegates to the base fetch. Page number and page size of 0 are what the collection
			// overloads pass for an unpaged result.
			return PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}
		
		/// <summary>Will determine the actual connection to use based on the transaction passed in. If a transaction is passed in, it will pass back the connection of that transaction.</summary>
		/// <param name="transactionToUse">The transaction to use for this query. Can be null if no transaction is specified.</param>
		/// <returns>the connection which should be used to perform a task</returns>
		protected override IDbConnection DetermineConnectionToUse(ITransaction transactionToUse)
		{
			// When a transaction is given, its connection is used. That way the query takes part
			// in the same transaction instead of opening a separate one.
			return DbUtils.DetermineConnectionToUse(transactionToUse);
		}
		
		/// <summary>Creates a new IDataAdapter instance and passes back the object</summary>
		/// <returns>an active Data Adapter</returns>
		protected override DbDataAdapter CreateDataAdapter()
		{
			// The adapter comes from DbUtils, the same helper that supplies connections, so
			// adapter and connection come from one place.
			return DbUtils.CreateDataAdapter();
		}
	}
}
