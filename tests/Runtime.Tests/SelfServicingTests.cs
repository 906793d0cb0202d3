using System;
using System.Data;
using System.Linq;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Xunit;

namespace Runtime.Tests
{
	/// <summary>
	/// The SelfServicing persistence (entities, collections, DAOs, transactions) through the SQL Server engine and its SQLite stand-in, on a
	/// fresh database per test. In the engine tests' collection: both set the engine's statics.
	/// </summary>
	[Collection("SQL Server engine")]
	public sealed class SelfServicingTests : IDisposable
	{
		private readonly TestDatabase _database = new TestDatabase();

		public void Dispose()
		{
			_database.Dispose();
		}

		private static EntityField Field(string entityName, int index)
		{
			return NorthwindTestLayer.Create(entityName, index);
		}

		private static TestCollection<OrderEntity> Orders()
		{
			return new TestCollection<OrderEntity>(new TestEntityFactory<OrderEntity>("OrdersEntity"));
		}

		private static int[] Ids(TestCollection<OrderEntity> orders)
		{
			return orders.Select(o => o.OrderId).ToArray();
		}

		[Fact]
		public void GetMulti_FilteredSortedPaged_ReturnsThePageOfEntities()
		{
			var orders = Orders();
			var filter = new FieldCompareValuePredicate(Field("OrdersEntity", 4), ComparisonOperator.GreaterThan, 15m);

			orders.GetMulti(filter, 0, new SortExpression(new SortClause(Field("OrdersEntity", 4), SortOperator.Descending)), null, 2, 2);

			Assert.Equal(new[] { 3, 2 }, Ids(orders));
			Assert.Equal("Mannheim", orders[0].ShipCity);
			Assert.Equal(30m, orders[0].Freight);
			Assert.False(orders[0].IsNew);
			Assert.False(orders[0].IsDirty);
		}

		[Theory]
		[InlineData(3, 0, 0, new[] { 1, 2, 3 })]	// limit
		[InlineData(1, 1, 2, new[] { 1, 2 })]		// a page size overrules the limit
		[InlineData(0, 3, 2, new[] { 5 })]			// last, partial page
		[InlineData(0, 0, 2, new[] { 1, 2, 3, 4, 5 })]	// page number 0: no paging
		public void GetMulti_LimitAndPaging_FollowTheRules(long limit, int pageNumber, int pageSize, int[] expectedIds)
		{
			var orders = Orders();

			orders.GetMulti(null, limit, new SortExpression(new SortClause(Field("OrdersEntity", 0), SortOperator.Ascending)), null, pageNumber, pageSize);

			Assert.Equal(expectedIds, Ids(orders));
		}

		[Fact]
		public void GetMulti_FilterOnRelatedEntity_JoinsAndReturnsEachEntityOnce()
		{
			var orders = Orders();
			var relations = new RelationCollection();
			relations.Add(NorthwindTestLayer.CustomersEntityUsingCustomerId);

			orders.GetMulti(new FieldCompareValuePredicate(Field("CustomersEntity", 2), ComparisonOperator.Equal, "Germany"), 0,
							new SortExpression(new SortClause(Field("OrdersEntity", 0), SortOperator.Ascending)), relations, 0, 0);

			Assert.Equal(new[] { 1, 2, 3 }, Ids(orders));
		}

		[Fact]
		public void GetMultiAsDataTable_ReturnsAColumnPerField()
		{
			var dao = new TestDao(new TestEntityFactory<OrderEntity>("OrdersEntity"));

			DataTable table = dao.GetMultiAsDataTable(2, new SortExpression(new SortClause(Field("OrdersEntity", 4), SortOperator.Descending)), null, null, 0, 0);

			Assert.Equal(2, table.Rows.Count);
			Assert.Equal("OrderId", table.Columns[0].ColumnName);
			Assert.Equal("Buenos Aires", table.Rows[0]["ShipCity"]);
			Assert.Equal(5, Convert.ToInt32(table.Rows[0]["OrderId"]));
		}

		[Fact]
		public void GetScalar_AggregateWithFilterAndGroupBy()
		{
			var dao = new TestDao(new TestEntityFactory<OrderEntity>("OrdersEntity"));
			var freight = Field("OrdersEntity", 4);
			freight.AggregateFunctionToApply = AggregateFunction.Sum;
			var count = Field("OrdersEntity", 0);
			count.AggregateFunctionToApply = AggregateFunction.Count;
			var groupBy = new GroupByCollection(Field("OrdersEntity", 1));

			object total = dao.GetScalar(new EntityFields(new IEntityFieldCore[] { freight }, null), null, null, null, null);
			object perCustomer = dao.GetScalar(new EntityFields(new IEntityFieldCore[] { count }, null), null,
											   new FieldCompareValuePredicate(Field("OrdersEntity", 1), ComparisonOperator.Equal, "CACTU"), null, groupBy);

			Assert.Equal(150.75m, Convert.ToDecimal(total));
			Assert.Equal(2, Convert.ToInt32(perCustomer));
		}

		[Fact]
		public void FetchUsingPK_FillsTheEntity_AndAMissingKeyLeavesItNew()
		{
			var order = new OrderEntity();
			var missing = new OrderEntity();

			Assert.True(order.FetchUsingPK(4));
			Assert.False(missing.FetchUsingPK(999));

			Assert.Equal("CACTU", order.CustomerId);
			Assert.Equal(40m, order.Freight);
			Assert.False(order.IsNew);
			Assert.True(missing.IsNew);
			Assert.Null(missing.ShipCity);
		}

		[Fact]
		public void Save_NewEntity_InsertsAndReadsBackTheIdentity()
		{
			var order = new OrderEntity { CustomerId = "BLAUS", Freight = 5m, ShipCity = "Mannheim" };

			Assert.True(order.Save());

			Assert.Equal(6, order.OrderId);
			Assert.False(order.IsNew);
			Assert.Equal("Mannheim", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 6"));
			Assert.Equal(DBNull.Value, TestDatabase.Execute("SELECT EmployeeID FROM Orders WHERE OrderID = 6"));
		}

		[Fact]
		public void Save_ExistingEntity_UpdatesOnlyTheChangedFields()
		{
			var order = new OrderEntity();
			order.FetchUsingPK(1);
			TestDatabase.Execute("UPDATE Orders SET Freight = 99 WHERE OrderID = 1");

			order.ShipCity = "Hamburg";
			Assert.True(order.Save());

			Assert.Equal("Hamburg", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 1"));
			Assert.Equal(99m, Convert.ToDecimal(TestDatabase.Execute("SELECT Freight FROM Orders WHERE OrderID = 1")));
			// out of sync after the save: the next read refetches.
			Assert.Equal(99m, order.Freight);
		}

		[Fact]
		public void Delete_RemovesTheRow()
		{
			var order = new OrderEntity();
			order.FetchUsingPK(2);

			Assert.True(order.Delete());

			Assert.Equal(0L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders WHERE OrderID = 2"));
		}

		[Fact]
		public void UpdateMultiAndDeleteMulti_ActOnTheRowsOfTheFilter()
		{
			var orders = Orders();
			var newValues = new OrderEntity { ShipCity = "Rosario" };

			int updated = orders.UpdateMulti(newValues, new FieldCompareValuePredicate(Field("OrdersEntity", 1), ComparisonOperator.Equal, "CACTU"));
			int deleted = orders.DeleteMulti(new FieldCompareValuePredicate(Field("OrdersEntity", 4), ComparisonOperator.LesserThan, 25m));

			Assert.Equal(2, updated);
			Assert.Equal(2, deleted);
			Assert.Equal(2L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders WHERE ShipCity = 'Rosario'"));
			Assert.Equal(3L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders"));
			Assert.Equal(3L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders WHERE CustomerID IS NOT NULL AND EmployeeID IS NOT NULL"));
		}

		[Fact]
		public void Transaction_CommitKeepsTheChanges_RollbackLeavesTheRowsAndEntitiesUnchanged()
		{
			var committed = new OrderEntity();
			committed.FetchUsingPK(1);
			var rolledBack = new OrderEntity();
			rolledBack.FetchUsingPK(3);

			var commit = new TestTransaction(IsolationLevel.ReadCommitted, "commit");
			commit.Add(committed);
			committed.ShipCity = "Hamburg";
			committed.Save();
			commit.Commit();
			var rollback = new TestTransaction(IsolationLevel.ReadCommitted, "rollback");
			rollback.Add(rolledBack);
			rolledBack.ShipCity = "Bremen";
			rolledBack.Save();
			var inserted = new OrderEntity { CustomerId = "ALFKI", ShipCity = "Bremen" };
			rollback.Add(inserted);
			inserted.Save();
			rollback.Rollback();

			Assert.Equal("Hamburg", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 1"));
			Assert.Equal("Mannheim", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 3"));
			Assert.Equal(5L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders"));
			// the entities are back in the state they had when they joined the transaction.
			Assert.Equal("Mannheim", rolledBack.ShipCity);
			Assert.False(rolledBack.IsDirty);
			Assert.True(inserted.IsNew);
		}

		[Fact]
		public void SetValue_InvalidValue_IsRejectedAndNothingIsSaved()
		{
			var customer = new CustomerEntity { CustomerId = "WOLZA" };

			Assert.Throws<ArgumentOutOfRangeException>(() => customer.CompanyName = new string('x', 41));
			Assert.Throws<ArgumentOutOfRangeException>(() => customer.CustomerId = "TOOLONG");
			Assert.Throws<ORMQueryExecutionException>(() => customer.Save());

			Assert.Equal(0L, TestDatabase.Execute("SELECT COUNT(*) FROM Customers WHERE CustomerID = 'WOLZA'"));
		}

		[Fact]
		public void GetMulti_WithPrefetchPath_FetchesTheRelatedEntitiesIntoTheirParents()
		{
			var customers = new TestCollection<CustomerEntity>(new TestEntityFactory<CustomerEntity>("CustomersEntity"));
			var path = new PrefetchPath(CustomerEntity.TypeValue);
			path.Add(new PrefetchPathElement(Orders(), NorthwindTestLayer.OrdersEntityUsingCustomerId, CustomerEntity.TypeValue, OrderEntity.TypeValue, 0,
											 null, null, null, "Orders", RelationType.OneToMany));

			customers.GetMulti(new FieldCompareValuePredicate(Field("CustomersEntity", 2), ComparisonOperator.Equal, "Germany"), path);

			Assert.Equal(new[] { "ALFKI", "BLAUS" }, customers.Select(c => c.CustomerId).OrderBy(c => c).ToArray());
			Assert.Equal(new[] { 1, 2 }, customers.Single(c => c.CustomerId == "ALFKI").Orders.Select(o => o.OrderId).OrderBy(i => i).ToArray());
			Assert.Equal(new[] { 3 }, customers.Single(c => c.CustomerId == "BLAUS").Orders.Select(o => o.OrderId).ToArray());
		}
	}
}
