/*
 * Tests the entity services of the generated Northwind layer against a SQL Server test database
 * that each test instance creates through the _database field and disposes in Dispose. The classes
 * after the test class are the services being plugged in: a validator, a recording auditor, an
 * authorizer, a concurrency predicate factory and a one-service provider for dependency injection.
 * There is also a data scope over a customer's orders, and two graph entities whose reported
 * dependencies drive ObjectGraphUtils. Dependency injection settings are static runtime state, so
 * Dispose resets them after every test. The collection attribute keeps these tests from running in
 * parallel with the other tests of that collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.CollectionClasses;
using Northwind.EntityClasses;
using Northwind.HelperClasses;
using Runtime.Tests.Injectables;
using Xunit;

namespace Runtime.Tests
{
	/// <summary>
	/// The entity services (validation, auditing, authorization, concurrency, dependency injection, XML, unit of work, in-memory filtering)
	/// through the generated Northwind layer on a fresh database per test.
	/// </summary>
	[Collection("SQL Server engine")]
	public sealed class EntityServicesTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new class instance for each test, so every test gets its own
		/// TestDatabase.
		/// </summary>
		private readonly TestDatabase _database = new TestDatabase();

		/// <summary>
		/// Undoes any injection a test set up. Discovery is given an empty assembly list, and the
		/// provider holds a null service, whose GetService returns null for every type. Later
		/// entities therefore get no injected authorizer or concurrency factory.
		/// </summary>
		public void Dispose()
		{
			RuntimeConfiguration.SetDependencyInjectionInfo(new System.Reflection.Assembly[0], null);
			RuntimeConfiguration.SetDependencyInjectionInfo(new TestServiceProvider(null));
			_database.Dispose();
		}

		[Fact]
		public void Validator_RejectsFieldValueBeforeSaveAndBeforeDelete()
		{
			// The validator is set after the constructor has run, so only the sets, saves and
			// deletes below are checked by it.
			var order = new OrdersEntity(1) { Validator = new OrderRules() };

			// ValidateFieldValue returns false for a negative freight, so the value is refused and
			// Freight keeps 12.5. The message stays readable through IDataErrorInfo.
			order.Freight = -5m;
			Assert.Equal(12.5m, order.Freight);
			Assert.Equal("freight can't be negative", ((IDataErrorInfo)order)["Freight"]);

			order.ShipCity = "";
			// An empty ship city passes the field check but fails ValidateEntityBeforeSave, which
			// throws. The query confirms the row still holds its old city.
			Assert.Throws<ORMEntityValidationException>(() => order.Save());
			Assert.Equal("Stockholm", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 1"));

			// OrderRules refuses every delete, so the table keeps all seven orders.
			Assert.Throws<ORMEntityValidationException>(() => order.Delete());
			Assert.Equal(7L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders"));
		}

		[Fact]
		public void Auditor_RecordsLoadInsertUpdateAndDelete()
		{
			// One auditor is shared by every entity below, so Entries records the actions of all
			// of them in call order.
			var auditor = new RecordingAuditor();
			var order = new OrdersEntity { AuditorToUse = auditor, CustomerId = "HANSE", ShipCity = "Kiel" };
			order.Save();
			order.ShipCity = "Lübeck";
			order.Save();
			order.Delete();
			var fetched = new OrdersEntity { AuditorToUse = auditor };
			fetched.FetchUsingPK(2);
			// The batch update is audited once, with the number of rows it changed (the three
			// remaining HANSE orders), not per entity.
			new OrdersCollection().UpdateMulti(new OrdersEntity { AuditorToUse = auditor, ShipCity = "Bremen" },
											   new FieldCompareValuePredicate(OrdersFields.CustomerId, ComparisonOperator.Equal, "HANSE"));

			// the saved order is refetched (audited as a load) when it is read again.
			Assert.Equal(new[] { "insert 8", "load 8", "update 8", "delete 8", "load 2", "direct update of 3" }, auditor.Entries);
		}

		[Fact]
		public void Auditor_AskingForATransaction_GetsItsSaveAndDeleteRunInOne()
		{
			// Because RequiresTransactionForAuditEntities returns true, each insert, update and
			// delete is audited while the entity carries a transaction, which Record shows as ' in
			// transaction'. The refetch after the insert is audited without one.
			var auditor = new RecordingAuditor { RequiresTransaction = true };
			var order = new OrdersEntity { AuditorToUse = auditor, CustomerId = "HANSE", ShipCity = "Kiel" };
			order.Save();
			order.ShipCity = "Lübeck";
			order.Save();
			order.Delete();

			Assert.Equal(new[] { "insert 8 in transaction", "load 8", "update 8 in transaction", "delete 8 in transaction" }, auditor.Entries);
			Assert.Null(order.Transaction);
		}

		[Fact]
		public void Authorizer_DeniedSaveChangesNothing_DeniedLoadFollowsTheHint()
		{
			// DenyLoad is left off, so CanLoadEntity allows the fetch of order 1 and the hint
			// isn't used by this test.
			var order = new OrdersEntity(1) { AuthorizerToUse = new ReadOnlyOrders(FetchNewAuthorizationFailureResultHint.ThrowAway) };
			order.ShipCity = "Paris";

			// A denied save returns false rather than throwing, and the database row keeps its old
			// city.
			Assert.False(order.Save());
			Assert.Equal("Stockholm", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 1"));
			Assert.False(order.Delete());
			Assert.Equal(7L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders"));
			// With a null filter the update would cover every row. CanBatchUpdateEntitiesDirectly
			// returns false, so the update reports 0 rows and changes none.
			Assert.Equal(0, new OrdersCollection().UpdateMulti(new OrdersEntity { AuthorizerToUse = order.AuthorizerToUse, ShipCity = "Paris" }, null));
			Assert.Equal(0L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders WHERE ShipCity = 'Paris'"));
		}

		[Theory]
		[InlineData(FetchNewAuthorizationFailureResultHint.ThrowAway, 0, null)]
		[InlineData(FetchNewAuthorizationFailureResultHint.ClearData, 7, null)]
		public void Authorizer_DeniedLoadInCollection_ThrowsAwayOrClears(FetchNewAuthorizationFailureResultHint hint, int expectedCount, string expectedCity)
		{
			// The injection callback gives every new entity the authorizer, including the orders
			// the collection creates while fetching. Loading is denied, so ThrowAway drops each
			// fetched order (count 0). ClearData keeps all seven with their data cleared, so
			// ShipCity is null.
			RuntimeConfiguration.SetDependencyInjectionInfo(new TestServiceProvider(new ReadOnlyOrders(hint) { DenyLoad = true }),
															 (provider, entity) => ((EntityBase)entity).AuthorizerToUse = (IAuthorizer)provider.GetService(typeof(IAuthorizer)));
			var orders = new OrdersCollection();
			orders.GetMulti(null);

			Assert.Equal(expectedCount, orders.Count);
			Assert.All(orders, o => Assert.Equal(expectedCity, o.ShipCity));
		}

		[Fact]
		public void ConcurrencyPredicate_RowChangedByAnotherParty_GivesConcurrencyException()
		{
			// Both orders are fetched before the other party's change, so their predicates are
			// built from the freight values read then.
			var order = new OrdersEntity(3) { ConcurrencyPredicateFactoryToUse = new FreightUnchanged() };
			var other = new OrdersEntity(4) { ConcurrencyPredicateFactoryToUse = new FreightUnchanged() };
			// Acts as the other party. The freight in the database no longer equals the fetched
			// value, so the update and delete filters match no row.
			TestDatabase.Execute("UPDATE Orders SET Freight = 1 WHERE OrderID IN (3, 4)");
			order.ShipCity = "Elsewhere";

			// The exception names the entity whose save matched no row.
			var exception = Assert.Throws<ORMConcurrencyException>(() => order.Save());
			Assert.Same(order, exception.EntityWhichFailed);
			Assert.Throws<ORMConcurrencyException>(() => other.Delete());
			Assert.Equal(7L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders"));
			// a restriction given by the caller isn't a concurrency check: the save just reports that nothing was updated.
			Assert.False(order.Save(new FieldCompareValuePredicate(OrdersFields.ShipCity, ComparisonOperator.Equal, "Nowhere")));
		}

		[Fact]
		public void DependencyInjection_DiscoveredInjectablesAndServiceProviderFunctions_AreInjectedIntoNewEntities()
		{
			// Discovery scans the test assembly, but only namespaces matching 'Injectables', where
			// InjectedAuditor lives. Its attribute targets CustomersEntity, so orders get no
			// auditor.
			DependencyInjectionDiscoveryInformation.ConfigInformation = new DependencyInjectionConfigInformation();
			DependencyInjectionDiscoveryInformation.ConfigInformation.AddAssembly(typeof(InjectedAuditor).Assembly);
			DependencyInjectionDiscoveryInformation.ConfigInformation.AddNamespaceFilterFragment("Injectables");
			DependencyInjectionDiscoveryInformation.PerformAutoDiscoveryDependencyInjectionInformation = true;
			try
			{
				// Alongside discovery, the service-provider callback sets the concurrency factory
				// on each new entity.
				RuntimeConfiguration.SetDependencyInjectionInfo(new TestServiceProvider(new FreightUnchanged()),
																(provider, entity) => ((EntityBase)entity).ConcurrencyPredicateFactoryToUse =
																					  (IConcurrencyPredicateFactory)provider.GetService(typeof(IConcurrencyPredicateFactory)));
				var customer = new CustomersEntity();
				var order = new OrdersEntity();

				Assert.IsType<InjectedAuditor>(customer.AuditorToUse);
				Assert.Null(order.AuditorToUse);
				Assert.IsType<FreightUnchanged>(order.ConcurrencyPredicateFactoryToUse);
			}
			finally
			{
				// Dispose doesn't touch these static discovery settings, so they are reset here,
				// even when an assertion fails.
				DependencyInjectionDiscoveryInformation.PerformAutoDiscoveryDependencyInjectionInformation = false;
				DependencyInjectionDiscoveryInformation.ConfigInformation = null;
			}
		}

		[Theory]
		[InlineData(XmlFormatAspect.None)]
		[InlineData(XmlFormatAspect.Compact25 | XmlFormatAspect.MLTextInCDataBlocks | XmlFormatAspect.DatesInXmlDataType)]
		[InlineData(XmlFormatAspect.Compact25)]
		public void Xml_EntityAndCollectionRoundTrip_KeepValuesAndState(XmlFormatAspect aspects)
		{
			// Order 5 is fetched and its ShipCity changed, so the XML carries an existing, changed
			// entity. The angle brackets must survive every format's escaping or CDATA.
			var order = new OrdersEntity(5);
			order.ShipCity = "Köln <am Rhein>";
			string xml;
			order.WriteXml(aspects, out xml);
			var read = new OrdersEntity();
			read.ReadXml(xml);

			// The entity must read back as existing and changed, so Save updates row 5 rather than
			// inserting a new row.
			Assert.False(read.IsNew);
			Assert.True(read.IsDirty);
			Assert.Equal(new DateTime(2024, 3, 4), read.OrderDate);
			// A null date must stay null through every format rather than becoming a default
			// value.
			Assert.Null(read.ShippedDate);
			Assert.Equal(21m, read.Freight);
			Assert.True(read.Save());
			Assert.Equal("Köln <am Rhein>", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 5"));

			var orders = new OrdersCollection();
			orders.GetMulti(new FieldCompareValuePredicate(OrdersFields.CustomerId, ComparisonOperator.Equal, "HANSE"));
			orders.WriteXml(aspects, out xml);
			var readOrders = new OrdersCollection();
			readOrders.ReadXml(xml);
			// Compares order and values by joining each entity's id and ship name.
			Assert.Equal(orders.Select(o => o.OrderId + o.ShipName), readOrders.Select(o => o.OrderId + o.ShipName));
			// Fetched orders that were never changed must read back as neither new nor dirty.
			Assert.All(readOrders, o => Assert.False(o.IsNew || o.IsDirty));
		}

		[Fact]
		public void Predicates_InterpretedOnFetchedEntities_MatchAsTheDatabaseDoes()
		{
			// The same expression is run once as SQL and once through Interpret on fetched
			// entities. Both must select orders 1, 2, 4, 6 and 7.
			var filter = new PredicateExpression();
			filter.Add(new FieldCompareValuePredicate(OrdersFields.ShipCountry, ComparisonOperator.Equal, "Sweden"));
			filter.AddWithOr(new FieldCompareValuePredicate(OrdersFields.ShipCountry, ComparisonOperator.Equal, "Germany"));
			filter.AddWithAnd(new FieldCompareValuePredicate(OrdersFields.Freight, ComparisonOperator.GreaterThan, 30));
			var fromDatabase = new OrdersCollection();
			fromDatabase.GetMulti(filter);
			var all = new OrdersCollection();
			all.GetMulti(null);

			Assert.Equal(new[] { 1, 2, 4, 6, 7 }, fromDatabase.Select(o => o.OrderId).OrderBy(i => i));
			Assert.Equal(new[] { 1, 2, 4, 6, 7 }, all.Where(o => filter.Interpret(o)).Select(o => o.OrderId));
			// A delegate predicate is only interpreted in memory. Requiring a null ShippedDate
			// drops order 7.
			filter.AddWithAnd(new DelegatePredicate<OrdersEntity>(o => o.ShippedDate == null, true));
			Assert.Equal(new[] { 1, 2, 4, 6 }, all.Where(o => filter.Interpret(o)).Select(o => o.OrderId));
			// Negate inverts the whole expression. Of the seven orders, the complement of 1, 2, 4
			// and 6 is 3, 5 and 7.
			filter.Negate = true;
			Assert.Equal(new[] { 3, 5, 7 }, all.Where(o => filter.Interpret(o)).Select(o => o.OrderId));
		}

		[Fact]
		public void TypeConverter_NamedByThePersistenceInfo_ConvertsTheValueTheEngineWrites()
		{
			// An int field is mapped to a Money column through Int32DecimalConverter. The insert
			// parameter must carry the converted decimal 42m, not the int 42.
			var field = new EntityField(new EntityFieldInfo("RoundedFreight", "OrdersEntity", typeof(int), false, false, false, true, 0, 0, 0, 10),
										new FieldPersistenceInfo("Northwind", "dbo", "Orders", "Freight", true, "Money", 0, 4, 19, false, "", new Int32DecimalConverter(), typeof(decimal)));
			field.CurrentValue = 42;

			// The insert query is only built, not executed, so no database is involved.
			var query = new DynamicQueryEngine().CreateInsertDQ(new IEntityFieldCore[] { field }, new IFieldPersistenceInfo[] { field }, null);

			Assert.Equal(42m, query.Command.Parameters.Cast<DbParameter>().Single().Value);
		}

		[Fact]
		public void DataScope_CommitsChangedNewAndRemovedEntitiesInOneTransaction()
		{
			// FetchData loads the customer's orders and attaches them, so the changes below are
			// tracked for CommitChanges and raise ContainedDataChanged.
			var scope = new CustomerOrdersScope();
			scope.FetchData("HANSE");
			int changes = 0;
			scope.ContainedDataChanged += (sender, e) => changes++;
			scope.Orders.Single(o => o.OrderId == 4).ShipCity = "Altona";
			scope.Orders.Remove(scope.Orders.Single(o => o.OrderId == 2));
			scope.Orders.Add(new OrdersEntity { CustomerId = "HANSE", ShipCity = "Lübeck" });

			// One commit updates order 4, inserts the new order and deletes order 2, all in the
			// transaction it is given.
			Assert.True(scope.CommitChanges(new Transaction(IsolationLevel.ReadCommitted, "Scope")));
			Assert.True(changes > 0);
			Assert.Equal("Altona", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 4"));
			Assert.Equal(1L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders WHERE ShipCity = 'Lübeck'"));
			Assert.Equal(0L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders WHERE OrderID = 2"));
			// the lines of the removed order went first, through the cascade its OnEntityDelete asks for.
			Assert.Equal(0L, TestDatabase.Execute("SELECT COUNT(*) FROM [Order Details] WHERE OrderID = 2"));
			// With no changes left, a second commit returns false.
			Assert.False(scope.CommitChanges(new Transaction(IsolationLevel.ReadCommitted, "Nothing")));
		}

		[Fact]
		public void DataScope_FailingSave_RollsTheWholeCommitBack()
		{
			var scope = new CustomerOrdersScope();
			scope.FetchData("HANSE");
			scope.Orders.Single(o => o.OrderId == 4).ShipCity = "Altona";
			// The new order has no ship city, so OrderRules throws while it is saved. The earlier
			// change to order 4 in the same commit is rolled back with it.
			scope.Orders.Add(new OrdersEntity { CustomerId = "HANSE", Validator = new OrderRules() });

			Assert.Throws<ORMEntityValidationException>(() => scope.CommitChanges(new Transaction(IsolationLevel.ReadCommitted, "Scope")));
			Assert.Equal("Hamburg", TestDatabase.Execute("SELECT ShipCity FROM Orders WHERE OrderID = 4"));
			Assert.Equal(7L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders"));
		}

		[Fact]
		public void DataScope_FailedFetch_StillReportsChangesToTheDataFetchedBefore()
		{
			var scope = new CustomerOrdersScope();
			scope.FetchData("HANSE");
			// The collection is captured before the failing fetch, because FetchDataImpl replaces
			// Orders with a new collection before it reads the missing parameter.
			var orders = scope.Orders;
			// no customer id given: the fetch fails.
			Assert.Throws<IndexOutOfRangeException>(() => scope.FetchData());
			int changes = 0;
			scope.ContainedDataChanged += (sender, e) => changes++;
			orders.Single(o => o.OrderId == 4).ShipCity = "Altona";

			// Changes to the collection attached by the earlier fetch still raise
			// ContainedDataChanged.
			Assert.True(changes > 0);
		}

		[Fact]
		public void DataScope_CommitsANewOrderBeforeItsLinesWhichGetItsNewId_OrRollsAllBack()
		{
			var scope = new CustomerOrdersScope();
			scope.FetchData("HANSE");
			// The new order gets one line through its collection and one by setting the line's
			// Orders property. Both lines must be saved after the order and take its new id, 8,
			// which follows the seven seeded orders.
			var order = new OrdersEntity { CustomerId = "HANSE", ShipCity = "Kiel" };
			order.OrderDetails.Add(new OrderDetailsEntity { Products = new ProductsEntity(1), Quantity = 3 });
			var second = new OrderDetailsEntity { ProductId = 2, Quantity = 5 };
			second.Orders = order;
			scope.Orders.Add(order);

			Assert.True(scope.CommitChanges(new Transaction(IsolationLevel.ReadCommitted, "NewOrder")));
			Assert.Equal(8, order.OrderId);
			Assert.Equal(8, second.OrderId);
			Assert.Equal(2L, TestDatabase.Execute("SELECT COUNT(*) FROM [Order Details] WHERE OrderID = 8"));
			// The quantities 3 and 5 add up to 8.
			Assert.Equal(8L, TestDatabase.Execute("SELECT SUM(Quantity) FROM [Order Details] WHERE OrderID = 8"));

			// a line of an unknown product fails after the order was inserted: nothing of the new order stays.
			var failing = new OrdersEntity { CustomerId = "HANSE", ShipCity = "Bremen" };
			// Product 99 doesn't exist, so inserting this line fails after the order row was
			// already written in the same transaction.
			failing.OrderDetails.Add(new OrderDetailsEntity { ProductId = 99, Quantity = 1 });
			scope.Orders.Add(failing);
			Assert.Throws<ORMQueryExecutionException>(() => scope.CommitChanges(new Transaction(IsolationLevel.ReadCommitted, "Failing")));
			Assert.Equal(0L, TestDatabase.Execute("SELECT COUNT(*) FROM Orders WHERE ShipCity = 'Bremen'"));
			Assert.Equal(0L, TestDatabase.Execute("SELECT COUNT(*) FROM [Order Details] WHERE ProductID = 99"));
		}

		[Fact]
		public void ObjectGraphUtils_QueuesAnEntityAfterTheEntitiesItDependsOn_AndReportsTypesInACycle()
		{
			var order = new GraphOrder();
			var line = new GraphLine { Order = order };
			order.Lines.Add(line);
			// DetermineActionQueues fills these lists through its ref parameters.
			var inserts = new List<ActionQueueElement<IEntityCore>>();
			var updates = new List<ActionQueueElement<IEntityCore>>();
			// Starting from the line, the order is found as the entity it depends on and is queued
			// first. Both are new, so nothing is queued as an update.
			new ObjectGraphUtils().DetermineActionQueues<IEntityCore>(line, ref inserts, ref updates);
			List<Type> fallOutTypes;
			new ObjectGraphUtils().ProduceTopologyOrderedList<IEntityCore>(order, out fallOutTypes);

			Assert.Equal(new IEntityCore[] { order, line }, inserts.Select(e => e.Entity));
			Assert.Empty(updates);
			Assert.Empty(fallOutTypes);
			// Now the order and the line depend on each other. The topological sort can't order
			// such a cycle and reports the types involved as fall-out.
			order.DependsOnLines = true;
			new ObjectGraphUtils().ProduceTopologyOrderedList<IEntityCore>(order, out fallOutTypes);
			Assert.NotEmpty(fallOutTypes);
		}
	}


	/// <summary>An order which reports its lines as the entities depending on it (and, if set, itself as depending on them).</summary>
	internal sealed class GraphOrder : OrdersEntity
	{
		internal OrderDetailsCollection Lines { get; } = new OrderDetailsCollection();
		internal bool DependsOnLines { get; set; }

		/// <summary>
		/// Returning Lines as a member collection lets graph traversal reach the lines from the
		/// order.
		/// </summary>
		protected override IEnumerable<IEntityCollectionCore> GetMemberEntityCollectionCoreInstances()
		{
			return new[] { this.Lines };
		}

		protected override IEnumerable<IEntityCore> GetDependentRelatedEntityCoreInstances()
		{
			// Returns the lines as dependencies only when DependsOnLines is set, which closes the
			// cycle; otherwise the order depends on nothing.
			return this.DependsOnLines ? this.Lines.Cast<IEntityCore>().ToList() : new List<IEntityCore>();
		}
	}


	/// <summary>An order line which reports its order as the entity it depends on.</summary>
	internal sealed class GraphLine : OrderDetailsEntity
	{
		internal GraphOrder Order { get; set; }

		protected override IEnumerable<IEntityCore> GetDependentRelatedEntityCoreInstances()
		{
			// Makes the line depend on its order, so the order is queued before it.
			return new IEntityCore[] { this.Order };
		}
	}


	/// <summary>The orders of a customer; an order's lines are deleted with it.</summary>
	internal sealed class CustomerOrdersScope : DataScope
	{
		internal OrdersCollection Orders { get; private set; }

		/// <summary>
		/// Parameter 0 is the customer id. Called with no parameters, the indexing throws
		/// IndexOutOfRangeException after Orders has already been replaced. Attach lets the scope
		/// track the fetched collection.
		/// </summary>
		protected override bool FetchDataImpl(params object[] fetchMethodParameters)
		{
			this.Orders = new OrdersCollection();
			this.Orders.GetMulti(new FieldCompareValuePredicate(OrdersFields.CustomerId, ComparisonOperator.Equal, fetchMethodParameters[0]));
			Attach(this.Orders);
			return true;
		}

		protected override void OnEntityDelete(IEntityCore toDelete, WorkDataCollector workData)
		{
			// Every delete the scope performs follows the orders-to-details relation with a Delete
			// action, so an order's lines are removed along with it.
			workData.EdgesToTraverse.Add(new ValuePair<IEntityRelation, CascadeActionType>(OrdersEntity.Relations.OrderDetailsEntityUsingOrderId, CascadeActionType.Delete));
		}
	}


	/// <summary>Rejects a negative freight on set, an empty ship city before save and any delete.</summary>
	internal sealed class OrderRules : ValidatorBase
	{
		public override bool ValidateFieldValue(IEntityCore involvedEntity, int fieldIndex, object value)
		{
			// A null freight turns the comparison into null, which is false, so null passes and
			// only negative values are rejected. The message is stored as the field error before
			// the set is refused.
			if((fieldIndex == (int)OrdersFieldIndex.Freight) && ((decimal?)value < 0m))
			{
				((EntityBase)involvedEntity).SetEntityFieldError("Freight", "freight can't be negative", false);
				return false;
			}
			return true;
		}

		public override void ValidateEntityBeforeSave(IEntityCore involvedEntity)
		{
			// Both null and empty ship cities fail.
			if(string.IsNullOrEmpty(((OrdersEntity)involvedEntity).ShipCity))
			{
				throw new ORMEntityValidationException("An order needs a ship city.", involvedEntity);
			}
		}

		public override void ValidateEntityBeforeDelete(IEntityCore involvedEntity)
		{
			// Every delete is refused.
			throw new ORMEntityValidationException("Orders are kept.", involvedEntity);
		}
	}


	/// <summary>Records the loads, inserts, updates and deletes of orders.</summary>
	internal sealed class RecordingAuditor : IAuditor
	{
		internal List<string> Entries { get; } = new List<string>();

		private void Record(string action, IEntityCore entity)
		{
			// Each entry is the action, the OrderId at audit time, and ' in transaction' if the
			// entity holds a transaction. For example, an insert of order 8 inside one gives
			// 'insert 8 in transaction'.
			this.Entries.Add(action + " " + ((OrdersEntity)entity).OrderId + (((OrdersEntity)entity).Transaction != null ? " in transaction" : string.Empty));
		}

		internal bool RequiresTransaction { get; set; }

		/// <summary>
		/// Follows RequiresTransaction, which defaults to false.
		/// </summary>
		public bool RequiresTransactionForAuditEntities(SingleStatementQueryAction actionToStart) { return this.RequiresTransaction; }
		public void AuditEntityFieldGet(IEntityCore entity, int fieldIndex) { }
		public void AuditEntityFieldSet(IEntityCore entity, int fieldIndex, object originalValue) { }
		public void AuditDereferenceOfRelatedEntity(IEntityCore entity, IEntityCore relatedEntity, string mappedFieldName) { }
		public void AuditReferenceOfRelatedEntity(IEntityCore entity, IEntityCore relatedEntity, string mappedFieldName) { }
		public void AuditInsertOfNewEntity(IEntityCore entity) { Record("insert", entity); }
		public void AuditUpdateOfExistingEntity(IEntityCore entity) { Record("update", entity); }
		/// <summary>
		/// Records only the number of rows changed, for example 'direct update of 3'.
		/// </summary>
		public void AuditDirectUpdateOfEntities(IEntityCore entity, IPredicate filter, IRelationCollection relations, int numberOfEntitiesUpdated) { this.Entries.Add("direct update of " + numberOfEntitiesUpdated); }
		public void AuditDeleteOfEntity(IEntityCore entity) { Record("delete", entity); }
		public void AuditLoadOfEntity(IEntityCore entity) { Record("load", entity); }
		public void AuditDirectDeleteOfEntities(Type typeOfEntity, IPredicate filter, IRelationCollection relations, int numberOfEntitiesDeleted) { }
		public void AuditDirectInsertOfEntities(Type typeOfEntity, BRINENOR.EldeRia.Pro.QuerySpec.DynamicQuery selectQuery, int numberOfEntitiesInserted) { }
	}


	/// <summary>Allows reading orders only; loading too is denied when DenyLoad is set.</summary>
	internal sealed class ReadOnlyOrders : IAuthorizer
	{
		/// <summary>
		/// GetFetchNewAuthorizationFailureResultHint returns this as it was given.
		/// </summary>
		private readonly FetchNewAuthorizationFailureResultHint _hint;

		internal ReadOnlyOrders(FetchNewAuthorizationFailureResultHint hint)
		{
			_hint = hint;
		}

		internal bool DenyLoad { get; set; }

		public FetchNewAuthorizationFailureResultHint GetFetchNewAuthorizationFailureResultHint() { return _hint; }
		public bool CanGetFieldValue(IEntityCore entity, int fieldIndex) { return true; }
		public bool CanSetFieldValue(IEntityCore entity, int fieldIndex) { return true; }
		/// <summary>
		/// Loading is the only setting that varies: it is allowed unless DenyLoad is set. Field
		/// reads and writes are always allowed, and every save, delete and batch action is refused.
		/// </summary>
		public bool CanLoadEntity(IEntityCore entity) { return !this.DenyLoad; }
		public bool CanSaveNewEntity(IEntityCore entity) { return false; }
		public bool CanSaveExistingEntity(IEntityCore entity) { return false; }
		public bool CanBatchUpdateEntitiesDirectly(IEntityCore entity) { return false; }
		public bool CanBatchDeleteEntitiesDirectly(Type typeOfEntity) { return false; }
		public bool CanBatchInsertEntitiesDirectly(Type typeOfEntity) { return false; }
		public bool CanDeleteEntity(IEntityCore entity) { return false; }
	}


	/// <summary>An order is only updated or deleted while its freight in the database is still the one fetched.</summary>
	internal sealed class FreightUnchanged : IConcurrencyPredicateFactory
	{
		public IPredicateExpression CreatePredicate(ConcurrencyPredicateType predicateTypeToCreate, object containingEntity)
		{
			// Uses the field's DbValue rather than its current value, so the predicate holds only
			// while the row still has the freight that was read.
			object fetchedFreight = ((OrdersEntity)containingEntity).Fields[(int)OrdersFieldIndex.Freight].DbValue;
			var toReturn = new PredicateExpression();
			toReturn.Add(new FieldCompareValuePredicate(OrdersFields.Freight, ComparisonOperator.Equal, fetchedFreight));
			return toReturn;
		}
	}


	/// <summary>Serves the one service it was given.</summary>
	internal sealed class TestServiceProvider : IServiceProvider
	{
		private readonly object _service;

		internal TestServiceProvider(object service)
		{
			_service = service;
		}

		public object GetService(Type serviceType)
		{
			// Returns the service for any type it is an instance of. A null service is an instance
			// of no type, so every request then gets null.
			return serviceType.IsInstanceOfType(_service) ? _service : null;
		}
	}
}


namespace Runtime.Tests.Injectables
{
	/// <summary>Auditor injected into every new customer.</summary>
	[DependencyInjectionInfo(typeof(CustomersEntity), "AuditorToUse")]
	public class InjectedAuditor : IAuditor
	{
		/// <summary>
		/// Does nothing and asks for no transaction; the tests only check that new customers get an
		/// instance of this type.
		/// </summary>
		public bool RequiresTransactionForAuditEntities(SingleStatementQueryAction actionToStart) { return false; }
		public void AuditEntityFieldGet(IEntityCore entity, int fieldIndex) { }
		public void AuditEntityFieldSet(IEntityCore entity, int fieldIndex, object originalValue) { }
		public void AuditDereferenceOfRelatedEntity(IEntityCore entity, IEntityCore relatedEntity, string mappedFieldName) { }
		public void AuditReferenceOfRelatedEntity(IEntityCore entity, IEntityCore relatedEntity, string mappedFieldName) { }
		public void AuditInsertOfNewEntity(IEntityCore entity) { }
		public void AuditUpdateOfExistingEntity(IEntityCore entity) { }
		public void AuditDirectUpdateOfEntities(IEntityCore entity, IPredicate filter, IRelationCollection relations, int numberOfEntitiesUpdated) { }
		public void AuditDeleteOfEntity(IEntityCore entity) { }
		public void AuditLoadOfEntity(IEntityCore entity) { }
		public void AuditDirectDeleteOfEntities(Type typeOfEntity, IPredicate filter, IRelationCollection relations, int numberOfEntitiesDeleted) { }
		public void AuditDirectInsertOfEntities(Type typeOfEntity, BRINENOR.EldeRia.Pro.QuerySpec.DynamicQuery selectQuery, int numberOfEntitiesInserted) { }
	}
}
