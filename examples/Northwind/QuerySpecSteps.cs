/*
 * Runs four example queries against the Northwind data in turn and prints each result to the
 * console. One QueryFactory builds every query. The entity query fills an OrdersCollection. The
 * grouped dynamic query is projected into CustomerFreight rows through the typed-list DAO. That
 * same query object is then handed to a Textualizer to print its structure. Step writes a blank
 * line and a heading before each part.
 */
using System;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.QuerySpec;
using BRINENOR.EldeRia.Pro.QuerySpec.SelfServicing;
using Northwind.CollectionClasses;
using Northwind.DaoClasses;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;

namespace NorthwindExample
{
	/// <summary>
	/// The steps of the example through the query API: queries made by the layer's QueryFactory, fetched through the async fetch methods.
	/// </summary>
	public static class QuerySpecSteps
	{
		/// <summary>
		/// A row of the freight per customer.
		/// </summary>
		public sealed class CustomerFreight
		{
			/// <summary>Gets or sets the customer.</summary>
			public string CustomerId { get; set; }
			/// <summary>Gets or sets the number of orders.</summary>
			public int NumberOfOrders { get; set; }
			/// <summary>Gets or sets the total freight.</summary>
			public decimal TotalFreight { get; set; }
		}


		/// <summary>
		/// Runs the steps.
		/// </summary>
		/// <returns>the task of the steps</returns>
		public static async Task RunAsync()
		{
			var queryFactory = new QueryFactory();

			Step("Query API: orders of German customers, highest freight first, at most 3 (entity query with a join)");
			var ordersWithCustomers = new RelationCollection();
			// The relation joins each order to its customer, so the Where can filter on the
			// customer's Country while the query still fetches orders.
			ordersWithCustomers.Add(OrdersEntity.Relations.CustomersEntityUsingCustomerId);
			// Limit(3) comes after the descending sort, so the three orders with the highest
			// freight are the ones kept.
			var ordersQuery = queryFactory.Orders
								.From(ordersWithCustomers)
								.Where(CustomersFields.Country.Equal("Germany"))
								.OrderBy(new SortClause(OrdersFields.Freight, SortOperator.Descending))
								.Limit(3);
			var orders = new OrdersCollection();
			await orders.GetMultiAsync(ordersQuery);
			foreach(OrdersEntity order in orders)
			{
				Console.WriteLine("  order {0}  customer {1}  freight {2:0.00}", order.OrderId, order.CustomerId, order.Freight);
			}

			Step("Query API: number of orders and total freight per customer with more than one order (dynamic query, typed rows)");
			var numberOfOrders = OrdersFields.OrderId;
			// The aliases equal the CustomerFreight property names NumberOfOrders and
			// TotalFreight.
			numberOfOrders.Alias = "NumberOfOrders";
			numberOfOrders.AggregateFunctionToApply = AggregateFunction.Count;
			var totalFreight = OrdersFields.Freight;
			totalFreight.Alias = "TotalFreight";
			totalFreight.AggregateFunctionToApply = AggregateFunction.Sum;
			// Having reuses the counted field, so it filters on orders per customer: a customer
			// with one order is dropped and one with two is kept.
			var freightQuery = queryFactory.Create()
								.Select<CustomerFreight>(OrdersFields.CustomerId, numberOfOrders, totalFreight)
								.GroupBy(OrdersFields.CustomerId)
								.Having(numberOfOrders.GreaterThan(1))
								.OrderBy(new SortClause(OrdersFields.CustomerId, SortOperator.Ascending));
			foreach(CustomerFreight row in await DAOFactory.CreateTypedListDAO().FetchQueryAsync(freightQuery))
			{
				Console.WriteLine("  {0}: {1} orders, freight {2:0.00}", row.CustomerId, row.NumberOfOrders, row.TotalFreight);
			}

			Step("Query API: the dynamic query above, as the Textualizer prints it");
			var textualizer = new Textualizer(1);
			// Traverse must run before Result is read, since Result is only read after the
			// traversal.
			textualizer.Traverse(freightQuery);
			Console.Write(textualizer.Result);

			Step("Query API: the first customer in Sweden (awaited GetFirstAsync)");
			CustomersEntity customer = await queryFactory.Customers.Where(CustomersFields.Country.Equal("Sweden")).GetFirstAsync();
			Console.WriteLine("  {0}: {1}, {2}", customer.CustomerId, customer.CompanyName, customer.City);
		}


		private static void Step(string title)
		{
			Console.WriteLine();
			Console.WriteLine(title);
		}
	}
}
