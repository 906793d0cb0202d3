/*
 * Tests of the query API over the Northwind layer, building every query with QueryFactory.
 * QuerySpecTests renders queries through a DynamicQueryEngine without a database and compares the
 * exact SQL text and parameter values, or walks them with a Textualizer and compares the text it
 * produces. QuerySpecFetchTests runs queries against a TestDatabase that each test instance
 * creates and disposes, and checks the rows that come back. The fetch tests reuse the static
 * helpers OrdersWithCustomers and NumberOfOrders, so changing either one affects both classes.
 * Both classes are in the same xUnit collection, so their tests do not run in parallel with each
 * other.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.QuerySpec;
using BRINENOR.EldeRia.Pro.QuerySpec.SelfServicing;
using Northwind.CollectionClasses;
using Northwind.DaoClasses;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Xunit;

namespace Runtime.Tests
{
	/// <summary>
	/// The query API (QuerySpec) over the Northwind layer: queries made by its query factory become the query objects the SQL Server engine
	/// renders, and text through the Textualizer. No database.
	/// </summary>
	[Collection("SQL Server engine")]
	public class QuerySpecTests
	{
		/// <summary>
		/// The rendered SQL qualifies tables with catalog and schema, so the expected strings are
		/// built from these full names.
		/// </summary>
		private const string Orders = "[Northwind].[dbo].[Orders]";
		private const string Shippers = "[Northwind].[dbo].[Shippers]";

		/// <summary>A row of the number of orders per customer.</summary>
		public sealed class CustomerOrders
		{
			public string CustomerId { get; set; }
			/// <summary>
			/// The alias set in NumberOfOrders() matches this property's name.
			/// </summary>
			public int NumberOfOrders { get; set; }
		}

		/// <summary>
		/// The From clause for queries that use customer fields alongside orders. A projection of a
		/// Customers field without it is rejected, as the last test in this class shows.
		/// </summary>
		internal static RelationCollection OrdersWithCustomers()
		{
			var toReturn = new RelationCollection();
			toReturn.Add(OrdersEntity.Relations.CustomersEntityUsingCustomerId);
			return toReturn;
		}

		/// <summary>
		/// Renders as COUNT([Orders].[OrderID]) AS [NumberOfOrders], which is the text asserted in
		/// the aggregate test.
		/// </summary>
		internal static EntityField NumberOfOrders()
		{
			var toReturn = OrdersFields.OrderId;
			toReturn.Alias = "NumberOfOrders";
			toReturn.AggregateFunctionToApply = AggregateFunction.Count;
			return toReturn;
		}

		/// <summary>
		/// The query is prepared with the engine's function mappings before its parameters are
		/// read, and that parameter set is what CreateSelectDQ turns into the command.
		/// </summary>
		private static IQuery Render(QuerySpec query)
		{
			var engine = new DynamicQueryEngine();
			query.PrepareForExecution(engine.FunctionMappings);
			return engine.CreateSelectDQ(query.GetQueryParameters(), null);
		}

		private static object ParameterValue(IQuery query, string name)
		{
			// Single throws when no parameter, or more than one, has the name, so a misnumbered
			// parameter fails the test here.
			return query.Command.Parameters.Cast<DbParameter>().Single(p => p.ParameterName == name).Value;
		}

		[Fact]
		public void EntityQuery_WithFilterJoinSortAndLimit_RendersTheEntitySelectWithParameters()
		{
			var ordersWithShippers = new RelationCollection();
			// A Shippers query that filters on Orders fields needs this join to the Orders table
			// through ShipVia.
			ordersWithShippers.Add(OrdersEntity.Relations.ShippersEntityUsingShipVia);
			var query = new QueryFactory().Shippers
							.From(ordersWithShippers)
							.Where(OrdersFields.Freight.GreaterThan(10m))
							.Where(OrdersFields.ShipCountry.Equal("Germany"))
							.OrderBy(new SortClause(ShippersFields.CompanyName, SortOperator.Descending))
							.Limit(5);

			var rendered = Render(query);

			// Both Where calls end up ANDed inside one parenthesised group, and their values
			// become @p1 and @p2 in the order they were added. The expected text also includes
			// DISTINCT even though the query never asks for it.
			Assert.Equal("SELECT DISTINCT TOP(5) " + Shippers + ".[ShipperID] AS [ShipperId], " + Shippers + ".[CompanyName] AS [CompanyName], "
						 + Shippers + ".[Phone] AS [Phone] FROM " + Orders + " INNER JOIN " + Shippers + " ON " + Shippers + ".[ShipperID]=" + Orders + ".[ShipVia] WHERE (" + Orders + ".[Freight] > @p1 "
						 + "AND " + Orders + ".[ShipCountry] = @p2) ORDER BY " + Shippers + ".[CompanyName] DESC", rendered.Command.CommandText);
			// Freight is compared with a decimal, so the parameter must hold 10m, not an int.
			Assert.Equal(10m, ParameterValue(rendered, "@p1"));
			Assert.Equal("Germany", ParameterValue(rendered, "@p2"));
		}

		[Fact]
		public void DynamicQuery_WithAggregateGroupByHavingAndFunction_RendersTheProjectionWithParameters()
		{
			// The same field object is used in both Select and Having, so the HAVING clause
			// repeats the COUNT expression rather than the alias.
			var numberOfOrders = NumberOfOrders();
			var query = new QueryFactory().Create()
							.Select<CustomerOrders>(OrdersFields.CustomerId, numberOfOrders)
							.Where(StringFunctions.Length(OrdersFields.ShipCity).GreaterEqual(5))
							.GroupBy(OrdersFields.CustomerId)
							.Having(numberOfOrders.GreaterThan(1))
							.OrderBy(new SortClause(OrdersFields.CustomerId, SortOperator.Ascending));

			var rendered = Render(query);

			Assert.Equal("SELECT " + Orders + ".[CustomerID] AS [CustomerId], COUNT(" + Orders + ".[OrderID]) AS [NumberOfOrders] FROM " + Orders + " WHERE "
						 + "(LEN(" + Orders + ".[ShipCity]) >= @p1) GROUP BY " + Orders + ".[CustomerID] HAVING (COUNT(" + Orders + ".[OrderID]) > @p2) ORDER BY "
						 + Orders + ".[CustomerID] ASC", rendered.Command.CommandText);
			Assert.Equal(5, ParameterValue(rendered, "@p1"));
			Assert.Equal(1, ParameterValue(rendered, "@p2"));
		}

		[Fact]
		public void MathFunction_Atan2_RendersBothOperands()
		{
			var query = new QueryFactory().Create()
							.Select(OrdersFields.OrderId)
							.Where(MathFunctions.Atan2(OrdersFields.Freight, OrdersFields.EmployeeId).GreaterThan(0));

			var rendered = Render(query);

			// Contains checks only the WHERE part, and it requires that the operands keep their
			// order, Freight first and then EmployeeID.
			Assert.Contains("WHERE (ATN2(" + Orders + ".[Freight], " + Orders + ".[EmployeeID]) > @p1)", rendered.Command.CommandText);
		}

		[Fact]
		public void Textualizer_OfAQuery_ListsItsProjectionSourceFilterAndLimit()
		{
			var query = new QueryFactory().Create()
							.Select(OrdersFields.OrderId, CustomersFields.CompanyName)
							.From(OrdersWithCustomers())
							.Where(Functions.In(OrdersFields.EmployeeId, 1, 2))
							.Limit(3);

			var textualizer = new Textualizer(0);
			textualizer.Traverse(query);

			// Each nesting level adds one tab, and lines end with "\n" rather than the platform
			// newline.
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
		public void Textualizer_OfALikePatternWithBraces_ListsThePattern()
		{
			var query = new QueryFactory().Create().Select(CustomersFields.CompanyName).Where(CustomersFields.CompanyName.Like("%{0}%"));

			var textualizer = new Textualizer(0);
			textualizer.Traverse(query);

			// The braces in the pattern must appear unchanged in the output.
			Assert.Contains("\t%{0}%\n", textualizer.Result);
		}

		[Fact]
		public void Projection_OfAnEntityNotInTheFromClause_IsAQueryConstructionError()
		{
			var query = new QueryFactory().Create().Select(OrdersFields.OrderId, CustomersFields.CompanyName);

			// Getting the parameters alone is enough to raise the error, and no engine is
			// involved.
			Assert.Throws<ORMQueryConstructionException>(() => query.GetQueryParameters());
		}
	}


	/// <summary>
	/// Fetches of queries of the query API through the Northwind collections and DAOs, on a fresh Northwind database per test.
	/// </summary>
	[Collection("SQL Server engine")]
	public sealed class QuerySpecFetchTests : IDisposable
	{
		/// <summary>
		/// xUnit makes one instance per test, so every test gets its own database and Dispose
		/// removes it afterwards.
		/// </summary>
		private readonly TestDatabase _database = new TestDatabase();

		public void Dispose()
		{
			_database.Dispose();
		}

		[Fact]
		public async Task EntityQuery_FetchedIntoACollection_ReturnsTheFilteredSortedLimitedEntities()
		{
			var orders = new OrdersCollection();
			var query = new QueryFactory().Orders
							.From(QuerySpecTests.OrdersWithCustomers())
							.Where(CustomersFields.Country.Equal("Germany"))
							.OrderBy(new SortClause(OrdersFields.Freight, SortOperator.Descending))
							.Limit(2);

			await orders.GetMultiAsync(query);

			// These order ids come from the Northwind script's data: German customers' orders with
			// the highest freight first, cut to two.
			Assert.Equal(new[] { 4, 2 }, orders.Select(o => o.OrderId).ToArray());
			// Fetched entities are not marked as new.
			Assert.False(orders[0].IsNew);
		}

		[Fact]
		public async Task DynamicQuery_FetchedThroughADao_ReturnsTypedRowsAndRawRows()
		{
			// One DAO serves both fetches.
			var dao = DAOFactory.CreateTypedListDAO();
			var factory = new QueryFactory();

			var rows = await dao.FetchQueryAsync(factory.Create().Select<QuerySpecTests.CustomerOrders>(OrdersFields.CustomerId, QuerySpecTests.NumberOfOrders())
												 .GroupBy(OrdersFields.CustomerId).OrderBy(new SortClause(OrdersFields.CustomerId, SortOperator.Ascending)));
			// An untyped projection yields each row as an object array, which is why it is
			// compared with an object[] of the two values.
			var rawRows = await dao.FetchQueryAsync(factory.Create().Select(OrdersFields.OrderId, CustomersFields.Country)
													.From(QuerySpecTests.OrdersWithCustomers()).Where(OrdersFields.OrderId.LesserThan(2)));

			// Rows are grouped and sorted by CustomerId, and each is written as "id:count".
			Assert.Equal(new[] { "BERGS:2", "CAFEM:1", "HANSE:3", "RHEIN:1" }, rows.Select(r => r.CustomerId + ":" + r.NumberOfOrders).ToArray());
			Assert.Equal(new object[] { 1, "Sweden" }, rawRows.Single());
		}

		/// <summary>A row of a plain SQL query.</summary>
		public sealed class OrderOfCustomer
		{
			public int OrderId { get; set; }
			public string CustomerId { get; set; }
		}

		[Fact]
		public async Task FromSql_WithParameters_FetchesTypedRowsOfThePlainSqlQuery()
		{
			// The test expects the anonymous object's values to fill {0} and {1} in the order they
			// are declared there, whatever their names. The third argument is null.
			var query = new QueryFactory().FromSql<OrderOfCustomer>("SELECT OrderID AS OrderId, CustomerID AS CustomerId FROM Orders WHERE Freight > {0} AND CustomerID = {1}",
																	 new { MinimumFreight = 20m, Customer = "HANSE" }, null);

			var rows = await DAOFactory.CreateTypedListDAO().FetchQueryAsync(query);

			// The SQL has no ORDER BY, so the rows are sorted here to keep the comparison
			// independent of the order they come back in.
			Assert.Equal(new[] { "2:HANSE", "4:HANSE", "7:HANSE" }, rows.Select(r => r.OrderId + ":" + r.CustomerId).OrderBy(r => r).ToArray());
		}

		[Fact]
		public async Task GetScalarAsync_OfAQueryWithoutRows_ReturnsTheDefaultValue()
		{
			var query = new QueryFactory().Create().Select(OrdersFields.OrderId).Where(OrdersFields.OrderId.Equal(-1));

			// No row matches id -1, so the scalar falls back to default(int), which is 0.
			Assert.Equal(0, await DAOFactory.CreateTypedListDAO().GetScalarAsync<int>(query));
		}

		[Fact]
		public async Task DynamicQuery_ProjectingNoTable_TakesItsFromClauseFromTheFilter()
		{
			// Nothing projected names a table, so the FROM comes from the Products field in the
			// filter. The expected 1 means the data has exactly one product with nothing in stock.
			var query = new QueryFactory().Create().Select(Functions.CountRow()).Where(ProductsFields.UnitsInStock.Equal(0));

			Assert.Equal(1, await DAOFactory.CreateTypedListDAO().GetScalarAsync<int>(query));
		}
	}
}
