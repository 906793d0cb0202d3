/*
 * Drives the entity-based persistence API of the generated layer against the test database:
 * fetching through collections with filters, relations, limits, paging and prefetch paths,
 * fetching single entities and scalars, saving, updating, deleting, transactions, value checks and
 * an injected validator. Every test constructs its own TestDatabase and checks the results either
 * on the returned entities or by reading the tables directly with TestDatabase.Execute. The paging
 * and validator tests change static settings of the engine and of the runtime configuration and
 * put them back in finally blocks. Running in the shared collection keeps those statics from being
 * changed while another test of that collection runs.
 */
using System;
using System.Data;
using System.Linq;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.CollectionClasses;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Xunit;

namespace Runtime.Tests
{
	/// <summary>
	/// The SelfServicing persistence through the generated Northwind layer (entities, collections, DAOs, transactions), the SQL Server engine
	/// and its SQLite stand-in, on a fresh database per test. In the engine tests' collection: both set the engine's statics.
	/// </summary>
	[Collection("SQL Server engine")]
	public sealed class SelfServicingTests : IDisposable
	{
		private readonly TestDatabase _database = new TestDatabase();

		public void Dispose()
		{
			_database.Dispose();
		}

		private static int[] Ids(OrdersCollection orders)
		{
			// Keeps collection order, so assertions on it also check the sort.
			return orders.Select(o => o.OrderId).ToArray();
		}

		private static SortExpression SortOn(IEntityField field, SortOperator direction = SortOperator.Ascending)
		{
			// Sorts on one field, ascending unless a direction is given.
			return new SortExpression(new SortClause(field, direction));
		}

		[Fact]
		public void GetMulti_FilteredSortedPaged_ReturnsThePageOfEntities()
		{
			var orders = new OrdersCollection();

			// Argument order: filter, limit (0 means none), sort, relations, page number, page
			// size. Freight above 15, sorted descending: page 2 of size 2 is orders 7 and 5.
			orders.GetMulti(new FieldCompareValuePredicate(OrdersFields.Freight, ComparisonOperator.GreaterThan, 15m), 0,
							SortOn(OrdersFields.Freight, SortOperator.Descending), null, 2, 2);

			Assert.Equal(new[] { 7, 5 }, Ids(orders));
			Assert.Equal("Hamburg", orders[0].ShipCity);
			Assert.Equal(33.1m, orders[0].Freight);
			Assert.False(orders[0].IsNew);
			Assert.False(orders[0].IsDirty);
		}

		[Theory]
		[InlineData(SqlServerCompatibilityLevel.SqlServer2005, 3, 0, 0, new[] { 1, 2, 3 })]	// limit: TOP
		[InlineData(SqlServerCompatibilityLevel.SqlServer2005, 1, 1, 2, new[] { 1, 2 })]	// a page size overrules the limit
		[InlineData(SqlServerCompatibilityLevel.SqlServer2005, 0, 4, 2, new[] { 7 })]		// last, partial page: ROW_NUMBER()
		[InlineData(SqlServerCompatibilityLevel.SqlServer2012, 0, 2, 2, new[] { 3, 4 })]	// OFFSET / FETCH
		[InlineData(SqlServerCompatibilityLevel.SqlServer2000, 0, 2, 2, new[] { 3, 4 })]	// TOP and paging on the client
		[InlineData(SqlServerCompatibilityLevel.SqlServer2005, 0, 0, 2, new[] { 1, 2, 3, 4, 5, 6, 7 })]	// page number 0: no paging
		public void GetMulti_LimitAndPaging_FollowTheRules(SqlServerCompatibilityLevel level, long limit, int pageNumber, int pageSize, int[] expectedIds)
		{
			var orders = new OrdersCollection();
			// The compatibility level is static and shared by every query of the engine, so it is
			// always restored, even when the fetch throws.
			var original = SqlServerDynamicQueryEngineBase.CompatibilityLevel;
			SqlServerDynamicQueryEngineBase.CompatibilityLevel = level;
			try
			{
				// Sorting by OrderId makes each page predictable. For example, page 4 of size 2
				// covers rows 7 and 8; only order 7 exists, so the page is partial.
				orders.GetMulti(null, limit, SortOn(OrdersFields.OrderId), null, pageNumber, pageSize);
			}
			finally
			{
				SqlServerDynamicQueryEngineBase.CompatibilityLevel = original;
			}

			Assert.Equal(expectedIds, Ids(orders));
		}

		[Fact]
		public void GetMulti_FilterOnRelatedEntity_JoinsAndReturnsEachEntityOnce()
		{
			var orders = new OrdersCollection();
			var relations = new RelationCollection();
			// Adding the relation joins Customers into the query, so the predicate on a Customers
			// field has a table to read from.
			relations.Add(OrdersEntity.Relations.CustomersEntityUsingCustomerId);

			orders.GetMulti(new FieldCompareValuePredicate(CustomersFields.Country, ComparisonOperator.Equal, "Germany"), 0, SortOn(OrdersFields.OrderId), relations, 0, 0);

			Assert.Equal(new[] { 2, 4, 5, 7 }, Ids(orders));
		}

		[Fact]
		public void GetMultiManyToOne_AndTheManyToOneNavigator_FetchTheRelatedEntities()
		{
			var orders = new OrdersCollection();

			// The customer needs only its key set; the orders are selected by their foreign key to
			// it.
			orders.GetMultiManyToOne(new CustomersEntity("BERGS"), null, null);

			Assert.Equal(new[] { 1, 6 }, Ids(orders).OrderBy(i => i).ToArray());
			// Constructing with a key fetches order 4, and reading Customers then loads the
			// related customer.
			Assert.Equal("Hanse Grocers", new OrdersEntity(4).Customers.CompanyName);
			// A new order has no customer id, so there is nothing to load and the navigator stays
			// null.
			Assert.Null(new OrdersEntity().Customers);
		}

		[Fact]
		public void GetMultiManyToMany_ThroughTheLinkTable_FetchesTheRelatedEntities()
		{
			var territories = new TerritoriesCollection();
			var employees = new EmployeesCollection();

			// Both directions go through the EmployeeTerritories link table; the sort makes the
			// territory order fixed.
			territories.GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(new EmployeesEntity(3), 0, SortOn(TerritoriesFields.TerritoryId));
			employees.GetMultiManyToManyUsingTerritoriesCollectionViaEmployeeTerritories(new TerritoriesEntity("10010"));

			Assert.Equal(new[] { "20010", "20020" }, territories.Select(t => t.TerritoryId).ToArray());
			Assert.Equal(new[] { "Okafor" }, employees.Select(e => e.LastName).ToArray());
		}

		[Fact]
		public void GetMultiAsDataTable_ReturnsAColumnPerField()
		{
			// Limit 2 with the sort by freight descending: the first row is order 4, the one with
			// the highest freight.
			DataTable table = OrdersCollection.GetMultiAsDataTable(null, 2, SortOn(OrdersFields.Freight, SortOperator.Descending));

			Assert.Equal(2, table.Rows.Count);
			// One column per entity field, named after the field and not after the table column.
			Assert.Equal((int)OrdersFieldIndex.AmountOfFields, table.Columns.Count);
			Assert.Equal("OrderId", table.Columns[0].ColumnName);
			Assert.Equal("Hamburg", table.Rows[0]["ShipCity"]);
			Assert.Equal(4, Convert.ToInt32(table.Rows[0]["OrderId"]));
		}

		[Fact]
		public void GetScalar_AggregateWithFilterGroupByAndHaving()
		{
			var orders = new OrdersCollection();
			IEntityField freightSum = EntityFieldFactory.Create(OrdersFieldIndex.Freight);
			// The Sum aggregate on this field is what the having clause compares, not a single
			// row's freight.
			freightSum.AggregateFunctionToApply = AggregateFunction.Sum;
			var byCustomer = new GroupByCollection(OrdersFields.CustomerId);
			byCustomer.HavingClause = new PredicateExpression();
			byCustomer.HavingClause.Add(new FieldCompareValuePredicate(freightSum, ComparisonOperator.GreaterThan, 100m));

			object total = orders.GetScalar(OrdersFieldIndex.Freight, AggregateFunction.Sum);
			// Count over HANSE's rows, grouped by customer: one group with 3 orders.
			object perCustomer = orders.GetScalar(OrdersFieldIndex.OrderId, null, AggregateFunction.Count,
												  new FieldCompareValuePredicate(OrdersFields.CustomerId, ComparisonOperator.Equal, "HANSE"), new GroupByCollection(OrdersFields.CustomerId));
			// a decimal value is compared as a number with the sum (only HANSE's 128.30 is above it).
			object aboveHundred = orders.GetScalar(OrdersFieldIndex.Freight, null, AggregateFunction.Sum, null, byCustomer);

			// the values come in the types SQL Server gives them.
			Assert.Equal(186.85m, total);
			Assert.Equal(3, perCustomer);
			Assert.Equal(128.30m, aboveHundred);
			Assert.Equal(new DateTime(2024, 3, 27), orders.GetScalar(OrdersFieldIndex.OrderDate, AggregateFunction.Max));
		}

		[Fact]
		public void FetchUsingPK_FillsTheEntity_AndAMissingKeyLeavesItNew()
		{
			var order = new OrdersEntity(4);
			var missing = new OrdersEntity();
			// A composite key: order id and product id.
			var orderLine = new OrderDetailsEntity(2, 2);

			// A key with no row returns false and leaves the entity new with its fields unset.
			Assert.False(missing.FetchUsingPK(999));

			Assert.Equal("HANSE", order.CustomerId);
			Assert.Equal(55.2m, order.Freight);
			Assert.False(order.IsNew);
			Assert.Equal(24, orderLine.Quantity);
			Assert.Equal(0.1f, orderLine.Discount);
			Assert.True(missing.IsNew);
			Assert.Null(missing.ShipCity);
		}

		[Fact]
		public void Save_NewEntity_InsertsAndReadsBackTheIdentity()
		{
			var order = new OrdersEntity { CustomerId = "RHEIN", Freight = 5m, ShipCity = "Cologne" };

			// Seven orders already exist, so the identity read back after the insert is 8.
			Assert.True(order.Save());

			Assert.Equal(8, order.OrderId);
			Assert.False(order.IsNew);
			Assert.Equal("Cologne", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 8"));
			// A field that was never set is written as NULL.
			Assert.Equal(DBNull.Value, TestDatabase.Execute("SELECT EmployeeID FROM Orders WHERE OrderID = 8"));
		}

		[Fact]
		public void Save_ExistingEntity_UpdatesOnlyTheChangedFields()
		{
			var order = new OrdersEntity(1);
			// Changes the row behind the fetched entity's back.
			TestDatabase.Execute("UPDATE Orders SET Freight = 99 WHERE OrderID = 1");

			order.ShipCity = "Uppsala";
			// Only the changed ShipCity goes into the UPDATE, so the freight of 99 written above
			// survives.
			Assert.True(order.Save());

			Assert.Equal("Uppsala", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 1"));
			Assert.Equal(99m, Convert.ToDecimal(TestDatabase.Execute("SELECT Freight FROM Orders WHERE OrderID = 1")));
			// out of sync after the save: the next read refetches.
			Assert.Equal(99m, order.Freight);
		}

		[Fact]
		public void Delete_RemovesTheRow()
		{
			// Composite key (order 3, product 1); afterwards order 3 has no lines left, so this
			// was its only line.
			var orderLine = new OrderDetailsEntity(3, 1);

			Assert.True(orderLine.Delete());

			Assert.Equal(0L, TestDatabase.Execute("SELECT COUNT(*) FROM [Order Details] WHERE OrderID = 3"));
		}

		[Fact]
		public void UpdateMultiAndDeleteMulti_ActOnTheRowsOfTheFilter()
		{
			var orders = new OrdersCollection();
			var orderLines = new OrderDetailsCollection();

			int updated = orders.UpdateMulti(new OrdersEntity { ShipCity = "Altona" }, new FieldCompareValuePredicate(OrdersFields.CustomerId, ComparisonOperator.Equal, "HANSE"));
			// The value is a short to match the Quantity field's type. Three lines are below 6,
			// which leaves 10 of 13.
			int deleted = orderLines.DeleteMulti(new FieldCompareValuePredicate(OrderDetailsFields.Quantity, ComparisonOperator.LesserThan, (short)6));

			Assert.Equal(3, updated);
			Assert.Equal(3, deleted);
			Assert.Equal(3L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders WHERE ShipCity = 'Altona' AND EmployeeID IS NOT NULL AND Freight IS NOT NULL"));
			Assert.Equal(10L, TestDatabase.Execute("SELECT COUNT(*) FROM [Order Details]"));
		}

		[Fact]
		public void Transaction_CommitKeepsTheChanges_RollbackLeavesTheRowsAndEntitiesUnchanged()
		{
			var committed = new OrdersEntity(1);
			var rolledBack = new OrdersEntity(3);

			var commit = new Transaction(IsolationLevel.ReadCommitted, "commit");
			// The entity is added before it is changed and saved, so its save runs inside this
			// transaction.
			commit.Add(committed);
			committed.ShipCity = "Uppsala";
			committed.Save();
			commit.Commit();
			var rollback = new Transaction(IsolationLevel.ReadCommitted, "rollback");
			rollback.Add(rolledBack);
			rolledBack.ShipCity = "Villeurbanne";
			rolledBack.Save();
			var inserted = new OrdersEntity { CustomerId = "BERGS", ShipCity = "Malmo" };
			// The insert joins the rollback transaction too; rolling back removes the row and
			// turns the entity back into a new one.
			rollback.Add(inserted);
			inserted.Save();
			rollback.Rollback();

			Assert.Equal("Uppsala", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 1"));
			Assert.Equal("Lyon", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 3"));
			// Still 7 orders: the rolled-back insert left no row behind.
			Assert.Equal(7L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders"));
			// the entities are back in the state they had when they joined the transaction.
			Assert.Equal("Lyon", rolledBack.ShipCity);
			Assert.False(rolledBack.IsDirty);
			Assert.True(inserted.IsNew);
		}

		[Fact]
		public void SetValue_InvalidValue_IsRejectedAndNothingIsSaved()
		{
			var customer = new CustomersEntity { CustomerId = "WOLZA" };

			// CompanyName accepts at most 40 characters, and CustomerId rejects the 7-character
			// "TOOLONG". Each rejected value is not set.
			Assert.Throws<ArgumentOutOfRangeException>(() => customer.CompanyName = new string('x', 41));
			Assert.Throws<ArgumentOutOfRangeException>(() => customer.CustomerId = "TOOLONG");
			Assert.Throws<ORMQueryExecutionException>(() => customer.Save());

			Assert.Equal(0L, TestDatabase.Execute("SELECT COUNT(*) FROM Customers WHERE CustomerID = 'WOLZA'"));
		}

		[Fact]
		public void GetMulti_WithPrefetchPath_FetchesTheRelatedEntitiesIntoTheirParents()
		{
			var customers = new CustomersCollection();
			var path = new PrefetchPath((int)EntityType.CustomersEntity);
			path.Add(new PrefetchPathElement(new OrdersCollection(), CustomersEntity.Relations.OrdersEntityUsingCustomerId, (int)EntityType.CustomersEntity,
											 (int)EntityType.OrdersEntity, 0, null, null, null, "Orders", RelationType.OneToMany));

			customers.GetMulti(new FieldCompareValuePredicate(CustomersFields.Country, ComparisonOperator.Equal, "Germany"), path);
			// Deleting all orders after the fetch shows the orders were loaded by the path with
			// their parents; a lazy load now would find none.
			TestDatabase.Execute("DELETE FROM [Order Details]; DELETE FROM Orders");

			Assert.Equal(new[] { "HANSE", "RHEIN" }, customers.Select(c => c.CustomerId).OrderBy(c => c).ToArray());
			Assert.Equal(new[] { 2, 4, 7 }, customers.Single(c => c.CustomerId == "HANSE").Orders.Select(o => o.OrderId).OrderBy(i => i).ToArray());
			Assert.Equal(new[] { 5 }, customers.Single(c => c.CustomerId == "RHEIN").Orders.Select(o => o.OrderId).ToArray());
		}

		[Fact]
		public void GetMulti_PrefetchPathReusedWithFilterAndLimit_HandsEachParentOnlyWhatThisFetchGotForIt()
		{
			// Order 8 for RHEIN has freight 60, above the element's filter of 30; RHEIN's other
			// order, 5, is not.
			TestDatabase.Execute("INSERT INTO Orders (OrderID, CustomerID, Freight) VALUES (8, 'RHEIN', 60)");
			var ordersOfCustomers = new PrefetchPathElement(new OrdersCollection(), CustomersEntity.Relations.OrdersEntityUsingCustomerId, (int)EntityType.CustomersEntity,
															(int)EntityType.OrdersEntity, 0, SortOn(OrdersFields.Freight, SortOperator.Descending),
															new PredicateExpression(new FieldCompareValuePredicate(OrdersFields.Freight, ComparisonOperator.GreaterThan, 30m)),
															null, "Orders", RelationType.OneToMany);
			((PrefetchPath)ordersOfCustomers.SubPath).Add(new PrefetchPathElement(new OrderDetailsCollection(), OrdersEntity.Relations.OrderDetailsEntityUsingOrderId,
															(int)EntityType.OrdersEntity, (int)EntityType.OrderDetailsEntity, 1,
															SortOn(OrderDetailsFields.ProductId, SortOperator.Descending), null, null, "OrderDetails", RelationType.OneToMany));
			// The same path and the same collection are used for both fetches below. The second
			// result must not contain what the first fetch added.
			var path = new PrefetchPath((int)EntityType.CustomersEntity);
			path.Add(ordersOfCustomers);
			var customers = new CustomersCollection();

			customers.GetMulti(null, path);
			customers.GetMulti(null, path);
			// Inserted after both fetches, so if order 8 showed this line, it would have been
			// loaded lazily.
			TestDatabase.Execute("INSERT INTO [Order Details] (OrderID, ProductID, UnitPrice, Quantity, Discount) VALUES (8, 1, 9.5, 1, 0)");

			// per customer its orders of a freight above 30 (none for two), each with its line of the highest product id (none for order 8),
			// as the second fetch got them, without lazy loads.
			Assert.Equal(new[] { "BERGS:", "CAFEM:", "HANSE:4[6],2[6],7[5]", "RHEIN:8[]" },
						 customers.OrderBy(c => c.CustomerId).Select(c => c.CustomerId + ":" +
							string.Join(",", c.Orders.Select(o => o.OrderId + "[" + string.Join(",", o.OrderDetails.Select(d => d.ProductId)) + "]")))
						 .ToArray());
		}

		[Fact]
		public void Mapping_EveryEntityOfTheLayer_FetchesFromTheTablesOfTheScript()
		{
			// Walks every value of EntityType, so an entity type added to the enum is checked
			// without changing the test.
			foreach(EntityType entityType in Enum.GetValues(typeof(EntityType)))
			{
				IEntityCollection collection = GeneralEntityCollectionFactory.Create(entityType);

				// The entity type's name is the failure message, so a failing mapping names its
				// entity.
				Assert.True(collection.GetMulti(null, 0, null, null, 0, 0), entityType.ToString());
				Assert.True(collection.Count > 0, entityType.ToString());
			}
		}

		[Fact]
		public void Save_WithAnInjectedValidatorRejectingTheEntity_SavesNothing()
		{
			// Scans this assembly for types in the Runtime.Tests namespace that have
			// DependencyInjectionInfo, which injects FreightValidator into every new OrdersEntity.
			RuntimeConfiguration.SetDependencyInjectionInfo(new[] { typeof(FreightValidator).Assembly }, new[] { "Runtime.Tests" });
			try
			{
				var order = new OrdersEntity { CustomerId = "BERGS", Freight = -1m };

				// The validator was set when the entity was created, which only works because
				// injection was configured before it.
				Assert.IsType<FreightValidator>(order.Validator);
				Assert.Throws<ORMEntityValidationException>(() => order.Save());
				Assert.Equal(7L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders"));
			}
			finally
			{
				// Clearing the injection settings keeps later tests from getting the validator.
				RuntimeConfiguration.SetDependencyInjectionInfo(new System.Reflection.Assembly[0], null);
			}
		}
	}


	/// <summary>Validator injected into the orders: a negative freight can't be saved.</summary>
	[DependencyInjectionInfo(typeof(OrdersEntity), "Validator")]
	public class FreightValidator : ValidatorBase
	{
		/// <summary>
		/// Called before the save, with the entity being saved. Throwing stops the save, so nothing
		/// is written.
		/// </summary>
		public override void ValidateEntityBeforeSave(IEntityCore involvedEntity)
		{
			// The cast holds because the attribute injects this validator only into OrdersEntity.
			// A freight of exactly 0 is allowed.
			if(((OrdersEntity)involvedEntity).Freight < 0m)
			{
				throw new ORMEntityValidationException("The freight can't be negative.", involvedEntity);
			}
		}
	}
}
