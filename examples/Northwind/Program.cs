/*
 * Creates a fresh Northwind database file, configures the runtime for it and then runs steps
 * through the generated entity and collection classes: paged and related fetches, a DataTable
 * fetch, aggregates, primary key fetches, single and multi-row changes and transactions. Configure
 * has to run before Create, which opens its connection from the runtime's configuration and
 * deletes any existing file first. After its own steps Main hands over to the QuerySpec, entity
 * service and LINQ steps, which work on the same database and see the changes made before them.
 * Helper methods build comma-separated lists of fetched rows for printing.
 */
using System;
using System.Data;
using System.IO;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.CollectionClasses;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;

namespace NorthwindExample
{
	/// <summary>
	/// The example of the runtime library: creates a Northwind database file from Northwind.sql, configures the runtime and then does the jobs of
	/// the generated Northwind layer through its classes only, printing what each step returned.
	/// Usage: NorthwindExample.exe [database file]   (default: northwind-example.db in the temp folder)
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Runs the example.
		/// </summary>
		/// <param name="args">The database file to create (optional).</param>
		/// <returns>0</returns>
		public static int Main(string[] args)
		{
			// Without an argument the file goes to the temp folder; an existing file there is
			// deleted and recreated by Create.
			string databaseFile = (args.Length > 0) ? args[0] : Path.Combine(Path.GetTempPath(), "northwind-example.db");
			NorthwindDatabase.Configure(databaseFile);
			// The script is read from the folder of the running executable.
			NorthwindDatabase.Create(AppDomain.CurrentDomain.BaseDirectory);
			Console.WriteLine("Created the Northwind database {0}", databaseFile);

			FetchFilteredSortedPage();
			FetchOverRelations();
			FetchIntoDataTable();
			ComputeAggregateWithGroupBy();
			FetchByPrimaryKey();
			InsertUpdateAndDelete();
			UpdateAndDeleteMulti();
			CommitAndRollBack();
			// The async QuerySpec steps are waited on synchronously, so they finish before the
			// entity service steps start.
			QuerySpecSteps.RunAsync().GetAwaiter().GetResult();
			EntityServices.Run();
			LinqSteps.Run();
			return 0;
		}


		private static void FetchFilteredSortedPage()
		{
			Step("Orders shipped to Germany, newest first: page 2, 2 per page");
			OrdersCollection orders = new OrdersCollection();
			// Page 2 with 2 per page selects the third and fourth orders in date-descending order;
			// with fewer than 3 German orders the loop prints nothing.
			orders.GetMulti(new FieldCompareValuePredicate(OrdersFields.ShipCountry, ComparisonOperator.Equal, "Germany"), 0,
							new SortExpression(new SortClause(OrdersFields.OrderDate, SortOperator.Descending)), null, 2, 2);
			foreach(OrdersEntity order in orders)
			{
				Console.WriteLine("  order {0}  customer {1}  ordered {2:yyyy-MM-dd}  freight {3:0.00}", order.OrderId, order.CustomerId, order.OrderDate, order.Freight);
			}
		}


		private static void FetchOverRelations()
		{
			Step("m:1: the customer of order 4, and the orders of customer BERGS");
			OrdersEntity order = new OrdersEntity(4);
			// Reading order.Customers reaches the customer of order 4 through the relation on its
			// customer id.
			Console.WriteLine("  order 4 was placed by {0} ({1})", order.Customers.CompanyName, order.Customers.City);
			OrdersCollection orders = new OrdersCollection();
			orders.GetMultiManyToOne(new CustomersEntity("BERGS"), null, null);
			foreach(OrdersEntity customerOrder in orders)
			{
				Console.WriteLine("  BERGS: order {0} of {1:yyyy-MM-dd}", customerOrder.OrderId, customerOrder.OrderDate);
			}

			Step("m:n through the link table EmployeeTerritories: the territories of employee 2");
			EmployeesEntity employee = new EmployeesEntity(2);
			TerritoriesCollection territories = new TerritoriesCollection();
			territories.GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(employee);
			foreach(TerritoriesEntity territory in territories)
			{
				// territory.Region reaches each territory's region through its relation while
				// printing.
				Console.WriteLine("  {0} {1}: {2} (region {3})", employee.FirstName, employee.LastName, territory.TerritoryDescription, territory.Region.RegionDescription);
			}
		}


		private static void FetchIntoDataTable()
		{
			Step("Products still sold, by name, into a DataTable");
			// Each row of the DataTable is a product, with columns named after the fields, as read
			// by row["ProductName"] below.
			DataTable products = ProductsCollection.GetMultiAsDataTable(new FieldCompareValuePredicate(ProductsFields.Discontinued, ComparisonOperator.Equal, false), 0,
																		new SortExpression(new SortClause(ProductsFields.ProductName, SortOperator.Ascending)));
			Console.WriteLine("  {0} rows, {1} columns", products.Rows.Count, products.Columns.Count);
			foreach(DataRow row in products.Rows)
			{
				Console.WriteLine("  {0,-16} {1,8:0.00} {2,4} in stock", row["ProductName"], row["UnitPrice"], row["UnitsInStock"]);
			}
		}


		private static void ComputeAggregateWithGroupBy()
		{
			Step("Aggregates with a group by: the freight of the orders shipped to Germany, and the orders of the customer with more than 2 orders");
			// The filter leaves only German orders and the group by has one group, so the scalar
			// is their total freight.
			object freight = new OrdersCollection().GetScalar(OrdersFieldIndex.Freight, null, AggregateFunction.Sum,
															   new FieldCompareValuePredicate(OrdersFields.ShipCountry, ComparisonOperator.Equal, "Germany"),
															   new GroupByCollection(OrdersFields.ShipCountry));
			Console.WriteLine("  SUM(Freight) WHERE ShipCountry = 'Germany' GROUP BY ShipCountry: {0:0.00}", freight);
			IEntityField orderCount = EntityFieldFactory.Create(OrdersFieldIndex.OrderId);
			orderCount.AggregateFunctionToApply = AggregateFunction.Count;
			GroupByCollection groupBy = new GroupByCollection(OrdersFields.CustomerId);
			groupBy.HavingClause = new PredicateExpression();
			// The having clause compares COUNT(OrderId) per customer with 2, so only customers
			// with 3 or more orders form groups.
			groupBy.HavingClause.Add(new FieldCompareValuePredicate(orderCount, ComparisonOperator.GreaterThan, 2));
			object count = new OrdersCollection().GetScalar(OrdersFieldIndex.OrderId, null, AggregateFunction.Count, null, groupBy);
			Console.WriteLine("  COUNT(OrderId) GROUP BY CustomerId HAVING COUNT(OrderId) > 2: {0}", count);
		}


		private static void FetchByPrimaryKey()
		{
			Step("By primary key: customer HANSE, and customer NOONE, which doesn't exist");
			CustomersEntity customer = new CustomersEntity("HANSE");
			Console.WriteLine("  HANSE: {0}, {1} {2}, contact {3}, Bool {4}", customer.CompanyName, customer.City, customer.Country, customer.ContactName, customer.Bool);
			CustomersEntity missing = new CustomersEntity();
			Console.WriteLine("  NOONE found: {0}", missing.FetchUsingPK("NOONE"));
		}


		private static void InsertUpdateAndDelete()
		{
			Step("Insert a shipper, update it, delete it");
			ShippersEntity shipper = new ShippersEntity();
			shipper.CompanyName = "Night Owl Couriers";
			shipper.Phone = "555-0404";
			// The first Save on a new entity inserts it and reads the generated ShipperId back
			// into it; the second Save updates the changed phone.
			shipper.Save();
			Console.WriteLine("  inserted: new identity ShipperId = {0}", shipper.ShipperId);
			shipper.Phone = "555-0505";
			shipper.Save();
			Console.WriteLine("  updated: phone read back = {0}", new ShippersEntity(shipper.ShipperId).Phone);
			// The id is copied before Delete so it can be printed and looked up afterwards.
			int shipperId = shipper.ShipperId;
			shipper.Delete();
			Console.WriteLine("  deleted: shipper {0} still found = {1}", shipperId, new ShippersEntity().FetchUsingPK(shipperId));
		}


		private static void UpdateAndDeleteMulti()
		{
			Step("UpdateMulti: reorder level 15 for all products of supplier 2; DeleteMulti: the order lines of order 7");
			ProductsEntity newValues = new ProductsEntity();
			newValues.ReorderLevel = 15;
			ProductsCollection products = new ProductsCollection();
			// Only ReorderLevel has a value in newValues, and it is written to every product of
			// supplier 2; the return is the number of rows changed.
			int updated = products.UpdateMultiManyToOne(newValues, null, new SuppliersEntity(2));
			Console.WriteLine("  products updated: {0}; their reorder levels now: {1}", updated, ReorderLevelsOfSupplier(2));
			OrderDetailsCollection orderDetails = new OrderDetailsCollection();
			int deleted = orderDetails.DeleteMultiManyToOne(new OrdersEntity(7), null);
			// The same collection is refilled from the database to show how many lines order 7
			// still has, 0 after the delete.
			orderDetails.GetMultiManyToOne(new OrdersEntity(7), null);
			Console.WriteLine("  order lines deleted: {0}; order 7 has {1} lines left", deleted, orderDetails.Count);
		}


		private static void CommitAndRollBack()
		{
			Step("Transactions: add region 3 and commit; add region 4 and rename region 1, then roll back");
			Transaction committed = new Transaction(IsolationLevel.ReadCommitted, "AddEast");
			RegionEntity east = new RegionEntity();
			east.RegionId = 3;
			east.RegionDescription = "East";
			// The entity joins the transaction before Save, so the insert runs inside it and
			// becomes permanent at Commit.
			committed.Add(east);
			east.Save();
			committed.Commit();
			Console.WriteLine("  after commit: {0}", RegionNames());

			Transaction rolledBack = new Transaction(IsolationLevel.ReadCommitted, "AddWest");
			RegionEntity west = new RegionEntity();
			west.RegionId = 4;
			west.RegionDescription = "West";
			rolledBack.Add(west);
			west.Save();
			RegionEntity north = new RegionEntity();
			rolledBack.Add(north);
			// north joins the transaction before its fetch, so both the fetch and the rename of
			// region 1 run in it.
			north.FetchUsingPK(1);
			north.RegionDescription = "Far North";
			north.Save();
			// Rollback undoes the insert of region 4 and the rename of region 1, so RegionNames
			// shows the regions as they were after the commit, region 3 included.
			rolledBack.Rollback();
			Console.WriteLine("  after rollback: {0}", RegionNames());
		}


		private static string ReorderLevelsOfSupplier(int supplierId)
		{
			ProductsCollection products = new ProductsCollection();
			products.GetMultiManyToOne(null, new SuppliersEntity(supplierId));
			string toReturn = string.Empty;
			foreach(ProductsEntity product in products)
			{
				// A comma is put before every entry but the first.
				toReturn += string.Format("{0}{1} {2}", (toReturn.Length > 0) ? ", " : string.Empty, product.ProductName, product.ReorderLevel);
			}
			return toReturn;
		}


		private static string RegionNames()
		{
			RegionCollection regions = new RegionCollection();
			// Sorting on RegionId prints the regions in key order.
			regions.GetMulti(null, 0, new SortExpression(new SortClause(RegionFields.RegionId, SortOperator.Ascending)), null, 0, 0);
			string toReturn = string.Empty;
			foreach(RegionEntity region in regions)
			{
				toReturn += string.Format("{0}{1} {2}", (toReturn.Length > 0) ? ", " : string.Empty, region.RegionId, region.RegionDescription);
			}
			return toReturn;
		}


		private static void Step(string title)
		{
			Console.WriteLine();
			Console.WriteLine(title);
		}
	}
}
