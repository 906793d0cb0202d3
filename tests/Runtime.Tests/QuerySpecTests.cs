using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.QuerySpec;
using BRINENOR.EldeRia.Pro.QuerySpec.SelfServicing;
using Xunit;

namespace Runtime.Tests
{
	/// <summary>
	/// The query API (QuerySpec): queries built through a query factory become the query objects the SQL Server engine renders, and text through the
	/// Textualizer.
	/// </summary>
	[Collection("SQL Server engine")]
	public class QuerySpecTests
	{
		private const string Orders = "[Northwind].[dbo].[Orders]";
		private const string Customers = "[Northwind].[dbo].[Customers]";

		/// <summary>The element creator a generated layer has, over the test entities.</summary>
		private sealed class TestElementCreator : IElementCreator
		{
			public IEntityFactoryCore GetFactory(int entityTypeValue) { return entityTypeValue == OrderEntity.TypeValue ? GetFactory(typeof(OrderEntity)) : GetFactory(typeof(CustomerEntity)); }
			IEntityFactoryCore IElementCreatorCore.GetFactory(Type typeOfEntity) { return GetFactory(typeOfEntity); }
			public IEntityFactory GetFactory(Type typeOfEntity)
			{
				if(typeOfEntity == typeof(OrderEntity))
				{
					return new TestEntityFactory<OrderEntity>("OrdersEntity");
				}
				return typeOfEntity == typeof(CustomerEntity) ? new TestEntityFactory<CustomerEntity>("CustomersEntity") : null;
			}
			public IDao GetTypedListDao() { return new TestDao(GetFactory(typeof(OrderEntity))); }
			public IDynamicRelation CreateDynamicRelation(DerivedTableDefinition leftOperand) { return new DynamicRelation(leftOperand); }
			public IDynamicRelation CreateDynamicRelation(PlainSQLQuerySpecification leftOperand) { throw new NotSupportedException(); }
		}

		internal sealed class TestQueryFactory : QueryFactoryCore
		{
			protected override IElementCreatorCore CreateElementCreator() { return new TestElementCreator(); }
			protected override Func<string, string, Type, IEntityFieldCore> GetFieldCreatorFunc() { return (name, alias, type) => new EntityField(name, null, type); }
		}

		public sealed class CustomerOrders
		{
			public string CustomerId { get; set; }
			public int NumberOfOrders { get; set; }
		}

		internal static RelationCollection OrdersWithCustomers()
		{
			var toReturn = new RelationCollection();
			toReturn.Add(NorthwindTestLayer.CustomersEntityUsingCustomerId);
			return toReturn;
		}

		private static IQuery Render(QuerySpec query)
		{
			var engine = new DynamicQueryEngine();
			query.PrepareForExecution(engine.FunctionMappings);
			return engine.CreateSelectDQ(query.GetQueryParameters(), null);
		}

		private static object ParameterValue(IQuery query, string name)
		{
			return query.Command.Parameters.Cast<DbParameter>().Single(p => p.ParameterName == name).Value;
		}

		[Fact]
		public void EntityQuery_WithFilterJoinSortAndLimit_RendersTheEntitySelectWithParameters()
		{
			var query = new TestQueryFactory().Create<OrderEntity>()
							.From(OrdersWithCustomers())
							.Where(NorthwindTestLayer.Create("CustomersEntity", 2).Equal("Germany"))
							.Where(NorthwindTestLayer.Create("OrdersEntity", 4).GreaterThan(10m))
							.OrderBy(new SortClause(NorthwindTestLayer.Create("OrdersEntity", 3), SortOperator.Descending))
							.Limit(5);

			var rendered = Render(query);

			Assert.Equal("SELECT TOP(5) " + Orders + ".[OrderID] AS [OrderId], " + Orders + ".[CustomerID] AS [CustomerId], " + Orders + ".[EmployeeID] AS [EmployeeId], " + Orders + ".[OrderDate] AS [OrderDate], "
						 + Orders + ".[Freight] AS [Freight], " + Orders + ".[ShipCity] AS [ShipCity] FROM " + Orders + " INNER JOIN " + Customers + " ON " + Customers + ".[CustomerID]=" + Orders + ".[CustomerID] WHERE (" + Customers + ".[Country] = @p1 AND "
						 + Orders + ".[Freight] > @p2) ORDER BY " + Orders + ".[OrderDate] DESC", rendered.Command.CommandText);
			Assert.Equal("Germany", ParameterValue(rendered, "@p1"));
			Assert.Equal(10m, ParameterValue(rendered, "@p2"));
		}

		[Fact]
		public void DynamicQuery_WithAggregateGroupByHavingAndFunction_RendersTheProjectionWithParameters()
		{
			var customerId = NorthwindTestLayer.Create("OrdersEntity", 1);
			var numberOfOrders = NorthwindTestLayer.Create("OrdersEntity", 0);
			numberOfOrders.Alias = "NumberOfOrders";
			numberOfOrders.AggregateFunctionToApply = AggregateFunction.Count;
			var query = new TestQueryFactory().Create()
							.Select<CustomerOrders>(customerId, numberOfOrders)
							.Where(StringFunctions.Length(NorthwindTestLayer.Create("OrdersEntity", 5)).GreaterEqual(3))
							.GroupBy(customerId)
							.Having(numberOfOrders.GreaterThan(1))
							.OrderBy(new SortClause(customerId, SortOperator.Ascending));

			var rendered = Render(query);

			Assert.Equal("SELECT " + Orders + ".[CustomerID] AS [CustomerId], COUNT(" + Orders + ".[OrderID]) AS [NumberOfOrders] FROM " + Orders + " WHERE (LEN(" + Orders + ".[ShipCity]) >= @p1) GROUP BY "
						 + Orders + ".[CustomerID] HAVING (COUNT(" + Orders + ".[OrderID]) > @p2) ORDER BY " + Orders + ".[CustomerID] ASC", rendered.Command.CommandText);
			Assert.Equal(3, ParameterValue(rendered, "@p1"));
			Assert.Equal(1, ParameterValue(rendered, "@p2"));
		}

		[Fact]
		public void Textualizer_OfAQuery_ListsItsProjectionSourceFilterAndLimit()
		{
			var query = new TestQueryFactory().Create()
							.Select(NorthwindTestLayer.Create("OrdersEntity", 0), NorthwindTestLayer.Create("CustomersEntity", 1))
							.From(OrdersWithCustomers())
							.Where(Functions.In(NorthwindTestLayer.Create("OrdersEntity", 2), 1, 2))
							.Limit(3);

			var textualizer = new Textualizer(0);
			textualizer.Traverse(query);

			Assert.Equal("Nested query:\n" +
						"\tDynamicQuery\n" +
						"\t\tProjection:\n" +
						"\t\t\tField: OrdersEntity.OrderId\n" +
						"\t\t\tField: CustomersEntity.CompanyName\n" +
						"\t\tFrom:\n" +
						"\t\t\tRelationCollection:\n" +
						"\t\t\t\tEntityRelation:\n" +
						"\t\t\t\t\tOrdersEntity.CustomerId - CustomersEntity.CustomerId (ManyToOne)\n" +
						"\t\tWhere:\n" +
						"\t\t\tPredicateExpression:\n" +
						"\t\t\t\tPredicate:\n" +
						"\t\t\t\t\tFieldCompareRangePredicate:\n" +
						"\t\t\t\t\t\tField:\n" +
						"\t\t\t\t\t\t\tField: OrdersEntity.EmployeeId\n" +
						"\t\t\t\t\t\tIN\n" +
						"\t\t\t\t\t\t\t(1, 2)\n" +
						"\t\tLimit: 3\n", textualizer.Result);
		}

		[Fact]
		public void Projection_OfAnEntityNotInTheFromClause_IsAQueryConstructionError()
		{
			var query = new TestQueryFactory().Create()
							.Select(NorthwindTestLayer.Create("OrdersEntity", 0), NorthwindTestLayer.Create("CustomersEntity", 1));

			Assert.Throws<ORMQueryConstructionException>(() => query.GetQueryParameters());
		}
	}


	/// <summary>
	/// Fetches of queries of the query API through the SelfServicing collections and DAOs, on a fresh database per test.
	/// </summary>
	[Collection("SQL Server engine")]
	public sealed class QuerySpecFetchTests : IDisposable
	{
		private readonly TestDatabase _database = new TestDatabase();

		public void Dispose()
		{
			_database.Dispose();
		}

		[Fact]
		public async Task EntityQuery_FetchedIntoACollection_ReturnsTheFilteredSortedLimitedEntities()
		{
			var orders = new TestCollection<OrderEntity>(new TestEntityFactory<OrderEntity>("OrdersEntity"));
			var query = new QuerySpecTests.TestQueryFactory().Create<OrderEntity>()
							.From(QuerySpecTests.OrdersWithCustomers())
							.Where(NorthwindTestLayer.Create("CustomersEntity", 2).Equal("Germany"))
							.OrderBy(new SortClause(NorthwindTestLayer.Create("OrdersEntity", 4), SortOperator.Descending))
							.Limit(2);

			await orders.GetMultiAsync(query);

			Assert.Equal(new[] { 3, 2 }, orders.Select(o => o.OrderId).ToArray());
			Assert.False(orders[0].IsNew);
		}

		[Fact]
		public async Task DynamicQuery_FetchedThroughADao_ReturnsTypedRowsAndRawRows()
		{
			var dao = new TestDao(new TestEntityFactory<OrderEntity>("OrdersEntity"));
			var customerId = NorthwindTestLayer.Create("OrdersEntity", 1);
			var numberOfOrders = NorthwindTestLayer.Create("OrdersEntity", 0);
			numberOfOrders.Alias = "NumberOfOrders";
			numberOfOrders.AggregateFunctionToApply = AggregateFunction.Count;
			var factory = new QuerySpecTests.TestQueryFactory();

			var rows = await dao.FetchQueryAsync(factory.Create().Select<QuerySpecTests.CustomerOrders>(customerId, numberOfOrders).GroupBy(customerId)
												 .OrderBy(new SortClause(customerId, SortOperator.Ascending)));
			var rawRows = await dao.FetchQueryAsync(factory.Create().Select(NorthwindTestLayer.Create("OrdersEntity", 0), NorthwindTestLayer.Create("CustomersEntity", 2))
													.From(QuerySpecTests.OrdersWithCustomers()).Where(NorthwindTestLayer.Create("OrdersEntity", 0).LesserThan(2)));

			Assert.Equal(new[] { "ALFKI:2", "BLAUS:1", "CACTU:2" }, rows.Select(r => r.CustomerId + ":" + r.NumberOfOrders).ToArray());
			Assert.Equal(new object[] { 1, "Germany" }, rawRows.Single());
		}
	}
}