/*
 * Shows the per-entity services of the runtime on the Northwind order entities, each step fetching
 * or creating entities, wiring in a service and printing its effect. The service classes below are
 * a validator, an auditor, an authorizer, a concurrency predicate factory, an IServiceProvider
 * used for dependency injection and a DataScope unit of work; further steps cover XML round trips
 * and in-memory filtering. Run calls the steps in a fixed order against the database the runtime
 * is configured with, and the steps that save write rows which later fetches see. The dependency
 * injection step resets the global injection settings at its end so orders created afterwards
 * don't pick up the validator or auditor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.CollectionClasses;
using Northwind.EntityClasses;
using Northwind.HelperClasses;

namespace NorthwindExample
{
	/// <summary>
	/// The entity services of the runtime on the Northwind entities, one short step per service, printing what the service did.
	/// </summary>
	public static class EntityServices
	{
		/// <summary>
		/// Runs the steps, on the database the runtime is configured with.
		/// </summary>
		public static void Run()
		{
			// Each step prints its title through Step and works on its own entities; the
			// concurrency and unit of work steps change rows, and those changes are visible to
			// every fetch after them.
			ValidatorRejectsValues();
			AuditorRecordsSaves();
			AuthorizerDeniesSaves();
			ConcurrencyPredicateGuardsUpdates();
			DependencyInjection();
			XmlRoundTrip();
			InMemoryFiltering();
			UnitOfWorkScope();
		}


		private static void ValidatorRejectsValues()
		{
			Step("Validation: a validator rejects a negative freight on set and an empty ship city on save");
			// The validator is set on the fetched order 1 before any field changes, so both checks
			// below go through it.
			OrdersEntity order = new OrdersEntity(1) { Validator = new OrderValidator() };
			// ValidateFieldValue returns false for -5, so the value isn't stored: Freight still
			// shows the fetched value, and the IDataErrorInfo indexer reports the message set by
			// SetEntityFieldError.
			order.Freight = -5m;
			Console.WriteLine("  freight after setting -5: {0:0.00}, error of the field: '{1}'", order.Freight, ((IDataErrorInfo)order)["Freight"]);
			order.ShipCity = string.Empty;
			try
			{
				// Save calls ValidateEntityBeforeSave, which throws on the empty ship city before
				// anything is written; the exception is caught and printed.
				order.Save();
			}
			catch(ORMEntityValidationException ex)
			{
				Console.WriteLine("  save refused: {0}", ex.Message);
			}
		}


		private static void AuditorRecordsSaves()
		{
			Step("Auditing: an auditor records the saves of a new order");
			OrderAuditor auditor = new OrderAuditor();
			// The new order has no key, so the first Save inserts it, the second updates the
			// changed ship city and Delete removes the row again; the auditor gets three entries,
			// one per action.
			OrdersEntity order = new OrdersEntity { AuditorToUse = auditor, CustomerId = "RHEIN", ShipCity = "Bonn" };
			order.Save();
			order.ShipCity = "Koblenz";
			order.Save();
			order.Delete();
			Console.WriteLine("  audit trail: {0}", string.Join(", ", auditor.Entries));
		}


		private static void AuthorizerDeniesSaves()
		{
			Step("Authorization: an authorizer denies saving existing orders");
			// Order 2 is fetched and so isn't new; a Save of it asks CanSaveExistingEntity, which
			// always answers false.
			OrdersEntity order = new OrdersEntity(2) { AuthorizerToUse = new NoUpdatesAuthorizer() };
			order.ShipCity = "Bremen";
			// The printed Save result and a fresh fetch of order 2 show whether the new ship city
			// reached the database.
			Console.WriteLine("  save returned {0}; ship city in the database: {1}", order.Save(), new OrdersEntity(2).ShipCity);
		}


		private static void ConcurrencyPredicateGuardsUpdates()
		{
			Step("Concurrency: an order changed by another party after the fetch isn't overwritten");
			// The factory is set on this copy before the other party saves, and its filter uses
			// the freight as fetched here (DbValue), not the value in the database at save time.
			OrdersEntity order = new OrdersEntity(3) { ConcurrencyPredicateFactoryToUse = new FreightUnchangedFactory() };
			OrdersEntity otherParty = new OrdersEntity(3);
			otherParty.Freight = 9m;
			// After this save the row's freight is 9, so the update of order.Save, filtered on the
			// freight fetched before, matches no row and ORMConcurrencyException follows. Had
			// order 3's freight already been 9, the filter would still match and the update would
			// go through.
			otherParty.Save();
			order.ShipCity = "Grenoble";
			try
			{
				order.Save();
			}
			catch(ORMConcurrencyException ex)
			{
				Console.WriteLine("  save refused: {0}", ex.Message);
			}
		}


		private static void DependencyInjection()
		{
			Step("Dependency injection: new orders get the validator marked for them and the services of a service provider");
			// Scans the assembly of OrderValidator for classes in the namespace NorthwindExample
			// marked with DependencyInjectionInfo; OrderValidator is marked for the Validator
			// property of OrdersEntity.
			RuntimeConfiguration.SetDependencyInjectionInfo(new[] { typeof(OrderValidator).Assembly }, new[] { "NorthwindExample" });
			// When a new entity is set up, the delegate asks the provider for an IAuditor and sets
			// it as the entity's AuditorToUse; this provider serves the one OrderAuditor instance
			// to every entity.
			RuntimeConfiguration.SetDependencyInjectionInfo(new ServiceProvider(new OrderAuditor()),
															(provider, entity) => ((EntityBase)entity).AuditorToUse = (IAuditor)provider.GetService(typeof(IAuditor)));
			OrdersEntity order = new OrdersEntity();
			// Both services were injected at construction; neither is set by hand on this order.
			Console.WriteLine("  validator: {0}, auditor: {1}", order.Validator.GetType().Name, order.AuditorToUse.GetType().Name);
			// Both settings are reset: an empty assembly list, and a provider built with null,
			// whose GetService returns null for every type because IsInstanceOfType(null) is
			// false.
			RuntimeConfiguration.SetDependencyInjectionInfo(new System.Reflection.Assembly[0], null);
			RuntimeConfiguration.SetDependencyInjectionInfo(new ServiceProvider(null));
		}


		private static void XmlRoundTrip()
		{
			Step("XML: order 6 written in the compact format and read back into a new entity; the shippers in the verbose format");
			OrdersEntity order = new OrdersEntity(6);
			order.ShipCity = "Uppsala";
			string xml;
			// The ship city was changed just before, so the XML carries a changed field; dates are
			// written in the XML data type format.
			order.WriteXml(XmlFormatAspect.Compact25 | XmlFormatAspect.DatesInXmlDataType, out xml);
			Console.WriteLine("  {0}", xml);
			OrdersEntity read = new OrdersEntity();
			// The printed IsNew and IsDirty show which entity state the read restores from the
			// compact XML.
			read.ReadXml(xml);
			Console.WriteLine("  read back: order {0}, ordered {1:yyyy-MM-dd}, ship city {2}, new: {3}, changed: {4}", read.OrderId, read.OrderDate, read.ShipCity,
							  read.IsNew, read.IsDirty);
			ShippersCollection shippers = new ShippersCollection();
			// A null filter fetches every shipper; readShippers[0] below needs at least one to
			// exist.
			shippers.GetMulti(null);
			shippers.WriteXml(XmlFormatAspect.None, out xml);
			ShippersCollection readShippers = new ShippersCollection();
			readShippers.ReadXml(xml);
			Console.WriteLine("  {0} characters of XML; read back: {1} shippers, the first {2}", xml.Length, readShippers.Count, readShippers[0].CompanyName);
		}


		private static void InMemoryFiltering()
		{
			Step("In-memory filtering: the fetched orders to Sweden, or to Germany with a freight above 30 which are shipped");
			// The predicates are chained in the order added, each joined with the operator of its
			// Add call; Interpret evaluates the whole expression on an entity in memory rather
			// than in SQL.
			PredicateExpression filter = new PredicateExpression();
			filter.Add(new FieldCompareValuePredicate(OrdersFields.ShipCountry, ComparisonOperator.Equal, "Sweden"));
			filter.AddWithOr(new FieldCompareValuePredicate(OrdersFields.ShipCountry, ComparisonOperator.Equal, "Germany"));
			filter.AddWithAnd(new FieldCompareValuePredicate(OrdersFields.Freight, ComparisonOperator.GreaterThan, 30m));
			// The DelegatePredicate holds a C# test on the entity itself, true when a shipped date
			// is set, which Interpret calls for each order.
			filter.AddWithAnd(new DelegatePredicate<OrdersEntity>(o => o.ShippedDate != null));
			OrdersCollection orders = new OrdersCollection();
			// A null filter fetches all orders; the filtering happens in the loop below.
			orders.GetMulti(null);
			string matches = string.Empty;
			int matchCount = 0;
			foreach(OrdersEntity order in orders)
			{
				if(filter.Interpret(order))
				{
					matchCount++;
					// The separator is only prepended once matches isn't empty, so the list has no
					// leading comma.
					matches += string.Format("{0}{1} ({2}, {3:0.00})", (matches.Length > 0) ? ", " : string.Empty, order.OrderId, order.ShipCountry, order.Freight);
				}
			}
			Console.WriteLine("  {0} of {1} orders match: {2}", matchCount, orders.Count, matches);
		}


		private static void UnitOfWorkScope()
		{
			Step("Unit of work: a DataScope with the orders of BERGS commits a changed order, a new order with two lines and a removed order (with its lines) in one transaction");
			CustomerOrdersScope scope = new CustomerOrdersScope();
			// The customer id becomes fetchMethodParameters[0] in FetchDataImpl; the code below
			// indexes Orders[0] and Orders[1], so at least two orders must come back.
			scope.FetchData("BERGS");
			Console.WriteLine("  fetched orders: {0}; lines of order 1: {1}", scope.Orders.Count, LinesOfOrder(1));
			// The scope tracks changes to the attached entities and saves them at CommitChanges.
			scope.Orders[1].ShipCity = "Malmö";
			// Removing the first order from the attached collection makes the scope delete it at
			// commit; OnEntityDelete then adds the cascade so its lines are deleted before it.
			scope.Orders.Remove(scope.Orders[0]);
			OrdersEntity newOrder = new OrdersEntity { CustomerId = "BERGS", ShipCity = "Uppsala", OrderDate = new DateTime(2024, 4, 2) };
			// The first line joins the order through its OrderDetails collection, with the product
			// given as an entity rather than a ProductId.
			newOrder.OrderDetails.Add(new OrderDetailsEntity { Products = new ProductsEntity(3), UnitPrice = 7.25m, Quantity = 4 });
			OrderDetailsEntity secondLine = new OrderDetailsEntity { ProductId = 6, UnitPrice = 18.4m, Quantity = 2 };
			// The second line is linked from the other side, by setting its Orders reference to
			// the new order.
			secondLine.Orders = newOrder;
			scope.Orders.Add(newOrder);
			// All inserts, updates and deletes collected by the scope run in this one transaction;
			// the returned bool tells whether it committed.
			bool committed = scope.CommitChanges(new Transaction(IsolationLevel.ReadCommitted, "OrdersOfBergs"));
			OrdersCollection orders = new OrdersCollection();
			orders.GetMulti(new FieldCompareValuePredicate(OrdersFields.CustomerId, ComparisonOperator.Equal, "BERGS"));
			string shipCities = string.Empty;
			foreach(OrdersEntity order in orders)
			{
				shipCities += string.Format("{0}{1} {2}", (shipCities.Length > 0) ? ", " : string.Empty, order.OrderId, order.ShipCity);
			}
			Console.WriteLine("  committed: {0}; orders of BERGS now: {1}; lines of order 1: {2}", committed, shipCities, LinesOfOrder(1));
			OrderDetailsCollection lines = new OrderDetailsCollection();
			// newOrder.OrderId is read after the commit, so it holds the key the insert produced,
			// and the lines are looked up by that id.
			lines.GetMulti(new FieldCompareValuePredicate(OrderDetailsFields.OrderId, ComparisonOperator.Equal, newOrder.OrderId));
			string savedLines = string.Empty;
			foreach(OrderDetailsEntity line in lines)
			{
				savedLines += string.Format("{0}order {1}: {2} x product {3}", (savedLines.Length > 0) ? ", " : string.Empty, line.OrderId, line.Quantity, line.ProductId);
			}
			Console.WriteLine("  new order {0} got its lines with its new id: {1}", newOrder.OrderId, savedLines);
		}


		/// <summary>
		/// Counts the lines of the given order by fetching them with a filter on OrderId.
		/// </summary>
		private static int LinesOfOrder(int orderId)
		{
			OrderDetailsCollection lines = new OrderDetailsCollection();
			lines.GetMulti(new FieldCompareValuePredicate(OrderDetailsFields.OrderId, ComparisonOperator.Equal, orderId));
			return lines.Count;
		}


		private static void Step(string title)
		{
			Console.WriteLine();
			Console.WriteLine(title);
		}
	}


	/// <summary>
	/// Unit of work over the orders of a customer (FetchData(customerId)): changed and new orders are saved, removed orders deleted, each
	/// after its lines (a cascade over the relation with the order lines).
	/// </summary>
	public class CustomerOrdersScope : DataScope
	{
		/// <summary>Gets the orders fetched.</summary>
		public OrdersCollection Orders { get; private set; }

		/// <summary>Fetches the orders of the customer specified and attaches them.</summary>
		protected override bool FetchDataImpl(params object[] fetchMethodParameters)
		{
			// A new collection replaces the old one on each fetch; fetchMethodParameters[0] is
			// compared with CustomerId, so the first argument of FetchData is the customer id.
			this.Orders = new OrdersCollection();
			this.Orders.GetMulti(new FieldCompareValuePredicate(OrdersFields.CustomerId, ComparisonOperator.Equal, fetchMethodParameters[0]));
			// Attach makes the scope track the fetched orders, so changes and removals in Orders
			// are collected at commit time.
			Attach(this.Orders);
			return true;
		}

		/// <summary>An order's lines are deleted before the order.</summary>
		protected override void OnEntityDelete(IEntityCore toDelete, WorkDataCollector workData)
		{
			// Runs for each entity the scope deletes and adds a delete cascade over the relation
			// from an order to its lines, so the lines go before the order.
			workData.EdgesToTraverse.Add(new ValuePair<IEntityRelation, CascadeActionType>(OrdersEntity.Relations.OrderDetailsEntityUsingOrderId, CascadeActionType.Delete));
		}
	}


	/// <summary>
	/// Validator of the orders: a negative freight is rejected on set, an empty ship city before save. Injected into every new order when the
	/// dependency injection info is set (see the DependencyInjection step).
	/// </summary>
	[DependencyInjectionInfo(typeof(OrdersEntity), "Validator")]
	public class OrderValidator : ValidatorBase
	{
		/// <summary>Rejects a negative freight, reporting it as the field's error.</summary>
		public override bool ValidateFieldValue(IEntityCore involvedEntity, int fieldIndex, object value)
		{
			// The value arrives boxed; unboxing to decimal? lets a null pass, since null < 0m is
			// false. Other fields and non-negative freights return true and are stored.
			if((fieldIndex == (int)OrdersFieldIndex.Freight) && ((decimal?)value < 0m))
			{
				((EntityBase)involvedEntity).SetEntityFieldError("Freight", "the freight can't be negative", false);
				// Returning false keeps the field at its previous value; the error set above is
				// what IDataErrorInfo reports for Freight.
				return false;
			}
			return true;
		}

		/// <summary>Rejects an order without ship city.</summary>
		public override void ValidateEntityBeforeSave(IEntityCore involvedEntity)
		{
			// Both null and an empty string count as missing, and the throw stops the save.
			if(string.IsNullOrEmpty(((OrdersEntity)involvedEntity).ShipCity))
			{
				throw new ORMEntityValidationException("an order needs a ship city", involvedEntity);
			}
		}
	}


	/// <summary>Auditor which records the inserts, updates and deletes of orders.</summary>
	public class OrderAuditor : IAuditor
	{
		/// <summary>Gets the recorded entries.</summary>
		public List<string> Entries { get; } = new List<string>();

		/// <summary>No transaction is needed: the entries are kept in memory.</summary>
		public bool RequiresTransactionForAuditEntities(SingleStatementQueryAction actionToStart) { return false; }
		/// <summary>Not recorded.</summary>
		public void AuditEntityFieldGet(IEntityCore entity, int fieldIndex) { }
		/// <summary>Not recorded.</summary>
		public void AuditEntityFieldSet(IEntityCore entity, int fieldIndex, object originalValue) { }
		/// <summary>Not recorded.</summary>
		public void AuditDereferenceOfRelatedEntity(IEntityCore entity, IEntityCore relatedEntity, string mappedFieldName) { }
		/// <summary>Not recorded.</summary>
		public void AuditReferenceOfRelatedEntity(IEntityCore entity, IEntityCore relatedEntity, string mappedFieldName) { }
		/// <summary>Records the insert.</summary>
		public void AuditInsertOfNewEntity(IEntityCore entity) { this.Entries.Add("inserted order " + ((OrdersEntity)entity).OrderId); }
		/// <summary>Records the update.</summary>
		public void AuditUpdateOfExistingEntity(IEntityCore entity) { this.Entries.Add("updated order " + ((OrdersEntity)entity).OrderId); }
		/// <summary>Not recorded.</summary>
		public void AuditDirectUpdateOfEntities(IEntityCore entity, IPredicate filter, IRelationCollection relations, int numberOfEntitiesUpdated) { }
		/// <summary>Records the delete.</summary>
		public void AuditDeleteOfEntity(IEntityCore entity) { this.Entries.Add("deleted order " + ((OrdersEntity)entity).OrderId); }
		/// <summary>Not recorded.</summary>
		public void AuditLoadOfEntity(IEntityCore entity) { }
		/// <summary>Not recorded.</summary>
		public void AuditDirectDeleteOfEntities(Type typeOfEntity, IPredicate filter, IRelationCollection relations, int numberOfEntitiesDeleted) { }
		/// <summary>Not recorded.</summary>
		public void AuditDirectInsertOfEntities(Type typeOfEntity, BRINENOR.EldeRia.Pro.QuerySpec.DynamicQuery selectQuery, int numberOfEntitiesInserted) { }
	}


	/// <summary>Authorizer which allows everything but saving an existing entity.</summary>
	public class NoUpdatesAuthorizer : IAuthorizer
	{
		/// <summary>A denied load throws the entity away.</summary>
		public FetchNewAuthorizationFailureResultHint GetFetchNewAuthorizationFailureResultHint() { return FetchNewAuthorizationFailureResultHint.ThrowAway; }
		/// <summary>Allowed.</summary>
		public bool CanGetFieldValue(IEntityCore entity, int fieldIndex) { return true; }
		/// <summary>Allowed.</summary>
		public bool CanSetFieldValue(IEntityCore entity, int fieldIndex) { return true; }
		/// <summary>Allowed.</summary>
		public bool CanLoadEntity(IEntityCore entity) { return true; }
		/// <summary>Allowed.</summary>
		public bool CanSaveNewEntity(IEntityCore entity) { return true; }
		/// <summary>Denied.</summary>
		public bool CanSaveExistingEntity(IEntityCore entity) { return false; }
		/// <summary>Allowed.</summary>
		public bool CanBatchUpdateEntitiesDirectly(IEntityCore entity) { return true; }
		/// <summary>Allowed.</summary>
		public bool CanBatchDeleteEntitiesDirectly(Type typeOfEntity) { return true; }
		/// <summary>Allowed.</summary>
		public bool CanBatchInsertEntitiesDirectly(Type typeOfEntity) { return true; }
		/// <summary>Allowed.</summary>
		public bool CanDeleteEntity(IEntityCore entity) { return true; }
	}


	/// <summary>Concurrency predicate factory: an order is only updated or deleted while its freight in the database is the one fetched.</summary>
	public class FreightUnchangedFactory : IConcurrencyPredicateFactory
	{
		/// <summary>Creates the filter on the fetched freight.</summary>
		public IPredicateExpression CreatePredicate(ConcurrencyPredicateType predicateTypeToCreate, object containingEntity)
		{
			IPredicateExpression toReturn = new PredicateExpression();
			// DbValue is the freight as last read from the database, so the update or delete only
			// hits the row while that value is unchanged. The predicate type isn't looked at, so
			// the same filter serves both.
			toReturn.Add(new FieldCompareValuePredicate(OrdersFields.Freight, ComparisonOperator.Equal,
														((OrdersEntity)containingEntity).Fields[(int)OrdersFieldIndex.Freight].DbValue));
			return toReturn;
		}
	}


	/// <summary>Service provider which serves the one service it was given.</summary>
	public class ServiceProvider : IServiceProvider
	{
		/// <summary>
		/// The one service given to the constructor; it may be null.
		/// </summary>
		private readonly object _service;

		/// <summary>CTor</summary>
		public ServiceProvider(object service)
		{
			_service = service;
		}

		/// <summary>Gets the service if it's of the type specified.</summary>
		public object GetService(Type serviceType)
		{
			// Returns the service when it's an instance of the requested type, for example an
			// OrderAuditor for typeof(IAuditor); otherwise, and when the service is null, returns
			// null.
			return serviceType.IsInstanceOfType(_service) ? _service : null;
		}
	}
}
