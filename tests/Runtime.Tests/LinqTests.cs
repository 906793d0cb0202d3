/*
 * Runs LINQ queries against the test database and checks both the rows that come back and the SQL
 * the runtime sends. Each test starts from the LinqMetaData root, materializes one or more
 * queries, and reads their SQL from the nested QueryListener, trimmed by QueryText. xUnit creates
 * a new instance for every test, so each test has its own TestDatabase, listener and metadata, and
 * Dispose releases them. The listener records retrieval queries in the order they run, so an index
 * into Executed is the position of that query in the test. A query that throws while it is being
 * built adds no entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.LinqSupportClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.CollectionClasses;
using Northwind.EntityClasses;
using Northwind.Linq;
using Xunit;

namespace Runtime.Tests
{
	/// <summary>
	/// The LINQ provider over the generated Northwind layer: each kind of query becomes the SQL the tests read from the query trace, and returns
	/// the rows of the test database. In the engine tests' collection: the database setup sets the engine's statics.
	/// </summary>
	[Collection("SQL Server engine")]
	public sealed class LinqTests : IDisposable
	{
		/// <summary>
		/// Built per test instance; Dispose releases it after the listener.
		/// </summary>
		private readonly TestDatabase _database = new TestDatabase();
		/// <summary>
		/// Constructed before any query runs, so it catches every retrieval the test makes.
		/// </summary>
		private readonly QueryListener _queries = new QueryListener();
		/// <summary>
		/// Root of all queries here; the queries run when they are materialized by ToList, Single,
		/// Count and the like, not when they are composed.
		/// </summary>
		private readonly LinqMetaData _metaData = new LinqMetaData();

		public void Dispose()
		{
			// Dispose removes the listener from the global Trace.Listeners. Without that, later
			// tests would keep adding their queries to this instance.
			_queries.Dispose();
			_database.Dispose();
		}

		/// <summary>Collects the queries the runtime traces when it executes them.</summary>
		private sealed class QueryListener : TraceListener
		{
			internal readonly List<string> Executed = new List<string>();

			internal QueryListener()
			{
				// Raises the trace switch to Info so the runtime writes its executed queries to
				// Trace; Dispose sets it back to Off.
				TraceHelper.SetTraceLevel("ORMPersistenceExecution", TraceLevel.Info);
				Trace.Listeners.Add(this);
			}

			/// <summary>
			/// Output without a category is discarded; only categorized lines can be retrieval
			/// queries.
			/// </summary>
			public override void Write(string message)
			{
			}

			public override void WriteLine(string message)
			{
			}

			public override void WriteLine(string message, string category)
			{
				// Only messages in this category are kept, so other trace output from the runtime
				// never shifts the indexes the tests read.
				if(category == "RetrievalQuery.Execute")
				{
					this.Executed.Add(message);
				}
			}

			protected override void Dispose(bool disposing)
			{
				// Undoes both steps of the constructor, so a later test starts without this
				// listener and with tracing off.
				Trace.Listeners.Remove(this);
				TraceHelper.SetTraceLevel("ORMPersistenceExecution", TraceLevel.Off);
				base.Dispose(disposing);
			}

			internal string Single()
			{
				// Enumerable.Single throws unless exactly one query ran, so tests that call this
				// also assert the query count.
				return this.Executed.Single();
			}
		}

		[Fact]
		public void Entities_FilteredSortedPaged_BecomeOnePagedQueryWithParameters()
		{
			// Skip(1).Take(2) over the ordering by freight descending keeps rows 2 and 3 of that
			// ordering. The SQL bound checks this: row number > 1 and <= 3.
			var orders = _metaData.Orders.Where(o => o.ShipCountry == "Germany" && o.Freight > 20m).OrderByDescending(o => o.Freight).ThenBy(o => o.OrderId)
									 .Skip(1).Take(2).ToList();

			Assert.Equal(new[] { 2, 7 }, orders.Select(o => o.OrderId).ToArray());
			string sql = _queries.Single();
			Assert.Contains("WHERE (([Orders].[ShipCountry] = @p1 AND [Orders].[Freight] > @p2))", sql);
			Assert.Contains("ROW_NUMBER() OVER(ORDER BY [Orders].[Freight] DESC, [Orders].[OrderID] ASC)", sql);
			Assert.Contains("[__rowcnt] > 1 AND [_tmpSet].[__rowcnt] <= 3", sql);
			// Constants are sent as parameters; their values show up only in the part of the trace
			// after the query text.
			Assert.Contains("Value: \"Germany\"", sql);
		}

		[Fact]
		public void Projection_AnonymousTypeOverNavigator_JoinsTheRelatedEntity()
		{
			// The filter and the projection both go through the Customers navigator, and the SQL
			// below needs only one INNER JOIN for both.
			var rows = _metaData.Orders.Where(o => o.Customers.Country == "Sweden").OrderBy(o => o.OrderId)
								   .Select(o => new { o.OrderId, Customer = o.Customers.CompanyName, Doubled = o.Freight * 2 }).ToList();

			Assert.Equal(new[] { 1, 6 }, rows.Select(r => r.OrderId).ToArray());
			Assert.Equal("Bergstrom Deli", rows[0].Customer);
			// The SQL selects plain Freight, so the doubling runs on the client: order 1 has
			// freight 12.5 and the query returns 25.
			Assert.Equal(25m, rows[0].Doubled);
			// Projecting the whole related entity materializes it as a fetched entity, which is
			// why IsNew is false.
			var withEntity = _metaData.Orders.Where(o => o.OrderId == 3).Select(o => new { o.OrderId, o.Customers }).Single();
			Assert.Equal("Cafe Mondial", withEntity.Customers.CompanyName);
			Assert.False(withEntity.Customers.IsNew);
			// Only Executed[0], the first projection, is checked. The entity projection that
			// follows adds its own entries after it.
			Assert.Equal("SELECT [Orders].[OrderID] AS [OrderId], [Customers].[CompanyName] AS [CompanyName], [Orders].[Freight] AS [Freight] FROM [Orders] " +
						 "INNER JOIN [Customers] ON [Customers].[CustomerID]=[Orders].[CustomerID] WHERE ([Customers].[Country] = @p1) ORDER BY [Orders].[OrderID] ASC",
						 QueryText(_queries.Executed[0]));
		}

		[Fact]
		public void ScalarResults_AggregatesAndFirst_FetchOneRow()
		{
			// Each call below runs one query, in order: Count=0, filtered Count=1, Any=2, All=3,
			// Max=4, First=5, FirstOrDefault=6, CountColumn=7, TakePage=8, Min=9, string Max=10.
			Assert.Equal(7, _metaData.Orders.Count());
			Assert.Equal(3, _metaData.Orders.Count(o => o.CustomerId == "HANSE"));
			Assert.True(_metaData.Customers.Any(c => c.Country == "France"));
			// All is checked as a count of rows that fail the predicate (index 3 below: NOT
			// (Freight > @p1)).
			Assert.False(_metaData.Orders.All(o => o.Freight > 10m));
			Assert.Equal(55.2m, _metaData.Orders.Max(o => o.Freight));
			Assert.Equal("HANSE", _metaData.Orders.Where(o => o.OrderId == 2).Select(o => o.CustomerId).First());
			Assert.Null(_metaData.Customers.FirstOrDefault(c => c.Country == "Spain"));
			// The true argument counts distinct values: the 7 orders have 4 distinct customer ids.
			Assert.Equal(4, _metaData.Orders.CountColumn(o => o.CustomerId, true));
			// TakePage(2, 2) is page 2 with pages of 2 rows over ids ordered 1..7, so rows 3 and
			// 4.
			Assert.Equal(new[] { 3, 4 }, _metaData.Orders.OrderBy(o => o.OrderId).TakePage(2, 2).Select(o => o.OrderId).ToArray());
			Assert.Equal(new DateTime(2024, 1, 8), _metaData.Orders.Min(o => o.OrderDate));
			Assert.Equal("Salted Butter", _metaData.Products.Max(p => p.ProductName));

			Assert.Equal("SELECT TOP(1) COUNT(*) AS [LPAV_1] FROM [Orders] WHERE ([Orders].[CustomerID] = @p1)", QueryText(_queries.Executed[1]));
			Assert.Equal("SELECT TOP(1) COUNT(*) AS [LPAV_1] FROM [Orders] WHERE (NOT ([Orders].[Freight] > @p1))", QueryText(_queries.Executed[3]));
			Assert.Equal("SELECT TOP(1) MAX([Orders].[Freight]) AS [LPAV_1] FROM [Orders]", QueryText(_queries.Executed[4]));
			Assert.Equal("SELECT TOP(1) COUNT(DISTINCT [Orders].[CustomerID]) AS [LPAV_1] FROM [Orders]", QueryText(_queries.Executed[7]));
		}

		[Fact]
		public void SelfReferencingNavigator_ReadsTheRelatedEntityThroughAnAliasOfItsOwn()
		{
			// The join back into Employees gets the alias [ReportsToEmployee], so the filter and
			// the manager's name read from the joined copy and not from the employee's own row.
			var rows = _metaData.Employees.Where(e => e.ReportsToEmployee.FirstName == "Helen").OrderBy(e => e.EmployeeId)
								   .Select(e => new { e.LastName, Manager = e.ReportsToEmployee.LastName }).ToList();

			Assert.Equal(new[] { "Okafor:Marsh", "Brandt:Marsh" }, rows.Select(r => r.LastName + ":" + r.Manager).ToArray());
			Assert.Equal("Marsh", _metaData.Employees.Where(e => e.EmployeeId == 3).Select(e => e.ReportsToEmployee).Single().LastName);
			// Both projected columns carry the alias [LastName]; the anonymous type is filled by
			// position, so LastName and Manager still differ.
			Assert.Equal("SELECT [Employees].[LastName] AS [LastName], [ReportsToEmployee].[LastName] AS [LastName] FROM [Employees] INNER JOIN [Employees] " +
						 "[ReportsToEmployee] ON [ReportsToEmployee].[EmployeeID]=[Employees].[ReportsTo] WHERE ([ReportsToEmployee].[FirstName] = @p1) " +
						 "ORDER BY [Employees].[EmployeeID] ASC", QueryText(_queries.Executed[0]));
		}

		[Fact]
		public void MappedMethod_BecomesTheDatabaseFunction()
		{
			// string.ToUpper is translated to the UPPER function in the WHERE clause, as the
			// asserted SQL shows, and is not run on the client.
			var ids = _metaData.Customers.Where(c => c.CompanyName.ToUpper() == "CAFE MONDIAL").Select(c => c.CustomerId).ToList();

			Assert.Equal(new[] { "CAFEM" }, ids);
			Assert.Equal("SELECT [Customers].[CustomerID] AS [CustomerId] FROM [Customers] WHERE (UPPER([Customers].[CompanyName]) = @p1)", QueryText(_queries.Single()));
		}

		[Fact]
		public void ArithmeticAndCoalesce_InAFilter_BecomeExpressionsOfTheQuery()
		{
			// Every constant becomes its own parameter (@p1..@p4), including the 2 that appears
			// twice. Only order 4 has both ShipVia above 2 and freight above 40.
			var ids = _metaData.Orders.Where(o => o.ShipVia * 2 > 4 && o.Freight * 2 > 80m).OrderBy(o => o.OrderId).Select(o => o.OrderId).ToList();
			// The ?? operator becomes COALESCE. All 7 orders pass, so every ShipRegion is null or
			// "none".
			int withoutRegion = _metaData.Orders.Count(o => (o.ShipRegion ?? "none") == "none");

			Assert.Equal(new[] { 4 }, ids);
			Assert.Equal(7, withoutRegion);
			Assert.Equal("SELECT [Orders].[OrderID] AS [OrderId] FROM [Orders] WHERE ((([Orders].[ShipVia] * @p1) > @p2 AND ([Orders].[Freight] * @p3) > @p4)) " +
						 "ORDER BY [Orders].[OrderID] ASC",
						 QueryText(_queries.Executed[0]));
			Assert.Equal("SELECT TOP(1) COUNT(*) AS [LPAV_1] FROM [Orders] WHERE (COALESCE([Orders].[ShipRegion], @p1) = @p2)", QueryText(_queries.Executed[1]));
		}

		[Fact]
		public void ExceptAndIntersect_WithAListOfEntities_FilterOnTheirPrimaryKeys()
		{
			// Executed[0]; Except is [1], the Intersect count is [2]. The Except over a query
			// throws while it is built and adds nothing, so the scalar Except is [3].
			var ofHanse = _metaData.Orders.Where(o => o.CustomerId == "HANSE").ToList();

			// Passing a list of entities becomes a NOT IN over their primary keys. The 3 HANSE
			// orders give @p1..@p3.
			Assert.Equal(new[] { 1, 3, 5, 6 }, _metaData.Orders.Except(ofHanse).OrderBy(o => o.OrderId).Select(o => o.OrderId).ToArray());
			Assert.Equal(3, _metaData.Orders.Intersect(ofHanse).Count());
			Assert.Equal("SELECT [Orders].[OrderID] AS [OrderId] FROM [Orders] WHERE (NOT ([Orders].[OrderID] IN (@p1, @p2, @p3))) ORDER BY [Orders].[OrderID] ASC",
						 QueryText(_queries.Executed[1]));
			// Except with another query as its argument is rejected with a query-construction
			// exception.
			Assert.Throws<ORMQueryConstructionException>(() => _metaData.Orders.Except(_metaData.Orders.Where(o => o.ShipVia == 1)).ToList());
			// Except over a scalar projection wraps the projection in a derived table and adds
			// DISTINCT, as the SQL at index 3 shows.
			Assert.Equal(new[] { "BERGS", "RHEIN" }, _metaData.Orders.Select(o => o.CustomerId).Except(new[] { "HANSE", "CAFEM" }).OrderBy(k => k).ToArray());
			Assert.Equal("SELECT DISTINCT [LPA_L2].[CustomerId] AS [CustomerId] FROM (SELECT [Orders].[CustomerID] AS [CustomerId] FROM [Orders]) [LPA_L2] " +
						 "WHERE (NOT ([LPA_L2].[CustomerId] IN (@p1, @p2))) ORDER BY [LPA_L2].[CustomerId] ASC", QueryText(_queries.Executed[3]));
		}

		[Fact]
		public void ContainsOnASet_BecomesAnExistsOverItAsADerivedTable()
		{
			var german = _metaData.Customers.Where(c => c.Country == "Germany").Select(c => c.CustomerId);
			// The Contains over the uncomposed query becomes a correlated EXISTS: the inner query
			// sits in a derived table and is matched against [Orders].[CustomerID].
			var ids = _metaData.Orders.Where(o => german.Contains(o.CustomerId)).OrderBy(o => o.OrderId).Select(o => o.OrderId).ToList();

			Assert.Equal(new[] { 2, 4, 5, 7 }, ids);
			Assert.Equal("SELECT [Orders].[OrderID] AS [OrderId] FROM [Orders] WHERE (EXISTS (SELECT [LPA_L2].[CustomerId] AS [CustomerId] FROM (SELECT " +
						 "[Customers].[CustomerID] AS [CustomerId] FROM [Customers] WHERE ([Customers].[Country] = @p1)) [LPA_L2] WHERE ([LPA_L2].[CustomerId] = " +
						 "[Orders].[CustomerID]))) ORDER BY [Orders].[OrderID] ASC", QueryText(_queries.Single()));
		}

		[Fact]
		public void Single_WithMoreThanOneRow_Throws()
		{
			// HANSE has 3 orders, so Single cannot pick one. The provider reports this as
			// NotSupportedException, not InvalidOperationException.
			Assert.Throws<NotSupportedException>(() => _metaData.Orders.Single(o => o.CustomerId == "HANSE"));
		}

		[Fact]
		public void GroupBy_WithCountAndSum_BecomesAGroupByQuery()
		{
			// g.Count() and g.Sum() become aggregates of a single GROUP BY query. The OrderBy on
			// the projected key sorts on the grouped column itself.
			var rows = _metaData.Orders.GroupBy(o => o.CustomerId).Select(g => new { Customer = g.Key, Count = g.Count(), Total = g.Sum(o => o.Freight) })
								   .OrderBy(r => r.Customer).ToList();

			Assert.Equal(new[] { "BERGS", "CAFEM", "HANSE", "RHEIN" }, rows.Select(r => r.Customer).ToArray());
			Assert.Equal(3, rows[2].Count);
			// rows[2] is HANSE in the sorted keys: 3 orders with freights summing to 128.3.
			Assert.Equal(128.3m, rows[2].Total);
			Assert.Equal("SELECT [Orders].[CustomerID] AS [CustomerId], COUNT(*) AS [LPAV_1], SUM([Orders].[Freight]) AS [LPAV_2] FROM [Orders] " +
						 "GROUP BY [Orders].[CustomerID] ORDER BY [Orders].[CustomerID] ASC", QueryText(_queries.Executed[0]));
			// A Where on the group after GroupBy becomes HAVING and not WHERE.
			Assert.Equal(new[] { "BERGS", "HANSE" }, _metaData.Orders.GroupBy(o => o.CustomerId).Where(g => g.Count() > 1).Select(g => g.Key).OrderBy(k => k).ToArray());
			Assert.Equal("SELECT [Orders].[CustomerID] AS [CustomerId] FROM [Orders] GROUP BY [Orders].[CustomerID] HAVING (COUNT(*) > @p1) ORDER BY [Orders].[CustomerID] ASC",
						 QueryText(_queries.Executed[1]));
		}

		[Fact]
		public void AggregateOverALimitedOrGroupedSet_AggregatesItAsADerivedTable()
		{
			// The two largest freights are summed: 55.2 plus 40.0 gives 95.2.
			Assert.Equal(95.2m, _metaData.Orders.OrderByDescending(o => o.Freight).Take(2).Sum(o => o.Freight));
			// Max over per-customer sums: the grouped query becomes a derived table and MAX reads
			// its column. HANSE's 128.3 is the largest.
			Assert.Equal(128.3m, _metaData.Orders.GroupBy(o => o.CustomerId).Select(g => g.Sum(o => o.Freight)).Max());
			Assert.Equal("SELECT TOP(1) MAX([LPA_L2].[LPAV_1]) AS [LPAV_] FROM (SELECT SUM([Orders].[Freight]) AS [LPAV_1] FROM [Orders] " +
						 "GROUP BY [Orders].[CustomerID]) [LPA_L2]", QueryText(_queries.Executed[1]));
		}

		[Fact]
		public void NestedCollection_ContainsOnAList_FetchesTheChildrenOfTheParentsInASecondQuery()
		{
			var ids = new List<string> { "BERGS", "CAFEM", "HANSE" };
			// The local list becomes an IN with three parameters. The != then drops HANSE, so only
			// BERGS and CAFEM are parents.
			var rows = _metaData.Customers.Where(c => ids.Contains(c.CustomerId) && c.CustomerId != "HANSE").OrderBy(c => c.CustomerId)
								   .Select(c => new { c.CustomerId, Orders = c.Orders.Where(o => o.Freight > 10m).Select(o => o.OrderId).ToList() }).ToList();

			Assert.Equal(new[] { "BERGS", "CAFEM" }, rows.Select(r => r.CustomerId).ToArray());
			// The child query checks order 1 and order 6 for BERGS. CAFEM's orders all have a
			// freight of 10 or less, so its list is empty, not null.
			Assert.Equal(new[] { 1, 6 }, rows[0].Orders.OrderBy(i => i).ToArray());
			Assert.Empty(rows[1].Orders);
			Assert.Equal(2, _queries.Executed.Count);
			Assert.Contains("[Customers].[CustomerID] IN (@p1, @p2, @p3)", _queries.Executed[0]);
			// The second query filters the children by the keys of the parents actually fetched
			// (two, @p2 and @p3). It also selects CustomerID so each order can be matched to its
			// parent.
			Assert.Equal("SELECT [Orders].[OrderID] AS [OrderId], [Orders].[CustomerID] AS [CustomerId] FROM [Orders] " +
						 "WHERE ([Orders].[Freight] > @p1 AND ([Orders].[CustomerID] IN (@p2, @p3)))", QueryText(_queries.Executed[1]));

			// Any over the navigator becomes an IN subquery over Orders.CustomerID. Projecting
			// c.Orders adds further queries after index 2.
			var withOrders = _metaData.Customers.Where(c => c.Orders.Any(o => o.ShipVia == 3)).Select(c => new { c.CustomerId, c.Orders }).ToList();
			Assert.Equal("HANSE", withOrders.Single().CustomerId);
			Assert.Equal(new[] { 2, 4, 7 }, withOrders[0].Orders.Select(o => o.OrderId).OrderBy(i => i).ToArray());
			Assert.Contains("WHERE ([Customers].[CustomerID] IN (SELECT [Orders].[CustomerID]", _queries.Executed[2]);
		}

		[Fact]
		public void Join_OnKeys_BecomesAnInnerJoin()
		{
			// The join condition ShipVia equals ShipperId becomes the ON clause of an INNER JOIN.
			// The where on the joined set filters the shipper's columns.
			var rows = (from o in _metaData.Orders
						join s in _metaData.Shippers on o.ShipVia equals s.ShipperId
						where s.CompanyName == "Rail Express"
						orderby o.OrderId
						select new { o.OrderId, Shipper = s.CompanyName }).ToList();

			Assert.Equal(new[] { 4, 7 }, rows.Select(r => r.OrderId).ToArray());
			Assert.Equal("Rail Express", rows[0].Shipper);
			// A second from over the navigator joins along the relation, so no join condition is
			// written in the query.
			var overNavigator = (from c in _metaData.Customers
								 from o in c.Orders
								 where c.Country == "Sweden"
								 select new { c.CustomerId, o.OrderId }).ToList();
			Assert.Equal(new[] { 1, 6 }, overNavigator.Select(r => r.OrderId).OrderBy(i => i).ToArray());
			Assert.Contains("FROM [Customers] INNER JOIN [Orders] ON [Customers].[CustomerID]=[Orders].[CustomerID]", _queries.Executed[1]);
			Assert.Equal("SELECT [Orders].[OrderID] AS [OrderId], [Shippers].[CompanyName] AS [CompanyName] FROM [Orders] INNER JOIN [Shippers] " +
						 "ON [Orders].[ShipVia]=[Shippers].[ShipperID] WHERE ([Shippers].[CompanyName] = @p1) ORDER BY [Orders].[OrderID] ASC",
						 QueryText(_queries.Executed[0]));
		}

		[Fact]
		public async Task WithPath_AndAsyncExecution_FetchTheEntitiesWithTheirRelatedEntities()
		{
			// Arguments in order: the collection the children go into, the relation, parent and
			// child entity types, a limit of 0, no sorter, filter or relations, the property name,
			// and the relation type.
			var ordersOfCustomers = new PrefetchPathElement(new OrdersCollection(), CustomersEntity.Relations.OrdersEntityUsingCustomerId, (int)EntityType.CustomersEntity,
															(int)EntityType.OrdersEntity, 0, null, null, null, "Orders", RelationType.OneToMany);
			var path = new PrefetchPath((int)EntityType.CustomersEntity);
			path.Add(ordersOfCustomers);
			var query = _metaData.Customers.Where(c => c.Country == "Germany").OrderBy(c => c.CustomerId).WithPath(path);

			// Casting to IEldeRiaProQuery gives access to ExecuteAsync, which fills the given
			// collection type together with the path.
			var customers = await ((IEldeRiaProQuery)query).ExecuteAsync<CustomersCollection>();
			var sweden = await ((IEldeRiaProQuery)_metaData.Customers.Where(c => c.Country == "Sweden")
										.WithPath(new PathEdge<OrdersEntity>(ordersOfCustomers, o => o.Freight > 15m))).ExecuteAsync<CustomersCollection>();
			// The orders are deleted after both fetches, so the assertions below can only pass if
			// the orders were loaded with their parents and are not lazily fetched now.
			TestDatabase.Execute("DELETE FROM [Order Details]; DELETE FROM Orders");

			Assert.Equal(new[] { "HANSE", "RHEIN" }, customers.Select(c => c.CustomerId).ToArray());
			Assert.Equal(new[] { 2, 4, 7 }, customers[0].Orders.Select(o => o.OrderId).OrderBy(i => i).ToArray());
			Assert.Equal(new[] { 6 }, sweden.Single().Orders.Select(o => o.OrderId).ToArray());
			var names = await ((IEldeRiaProQuery)_metaData.Customers.Where(c => c.Country == "Germany").OrderBy(c => c.CompanyName).Select(c => c.CompanyName))
							.ExecuteAsync<List<string>>();
			Assert.Equal(new[] { "Hanse Grocers", "Rhein Markt" }, names);
		}

		[Fact]
		public void UntranslatableMethod_ThrowsBeforeAnyQueryRuns()
		{
			// GetHashCode has no database mapping; the exception message names the method.
			var ex = Assert.Throws<ORMQueryConstructionException>(() => _metaData.Customers.Where(c => c.CompanyName.GetHashCode() == 3).ToList());

			Assert.Contains("GetHashCode()", ex.Message);
			// These throw as well, though Sum over an ordered Take and Max over a grouped
			// projection translate above.
			Assert.Throws<ORMQueryConstructionException>(() => _metaData.Orders.Take(3).Count());
			Assert.Throws<ORMQueryConstructionException>(() => _metaData.Orders.Take(3).GroupBy(o => o.CustomerId).Select(g => g.Count()).ToList());
			// None of the three failed queries reached the database.
			Assert.Empty(_queries.Executed);
		}

		/// <summary>The SQL of a traced query, without its parameters.</summary>
		private static string QueryText(string traced)
		{
			// For example, "Query: SELECT ... Parameters: ..." becomes "SELECT ...". The cut at
			// "Parameters:" happens before the prefix is removed, and text without either marker
			// is returned trimmed.
			string text = traced.Trim();
			int parameters = text.IndexOf("Parameters:", StringComparison.Ordinal);
			if(parameters >= 0)
			{
				text = text.Substring(0, parameters).Trim();
			}
			// 7 is the length of "Query: ".
			return text.StartsWith("Query: ") ? text.Substring(7) : text;
		}
	}
}
