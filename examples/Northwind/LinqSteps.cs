/*
 * Runs LINQ queries through the layer's LinqMetaData, each printed under a title from Step: a
 * filtered, sorted page of orders, a projection over the order-to-customer navigator, a group by
 * with a count and a sum, a nested collection in a projection, and three scalar queries. The
 * queries run when their foreach enumerates them, the scalar calls at once.
 */
using System;
using System.Linq;
using Northwind.EntityClasses;
using Northwind.Linq;

namespace NorthwindExample
{
	/// <summary>
	/// The steps of the example through the LINQ provider: queries started from the layer's LinqMetaData.
	/// </summary>
	public static class LinqSteps
	{
		/// <summary>
		/// Runs the steps.
		/// </summary>
		public static void Run()
		{
			var metaData = new LinqMetaData();

			Step("LINQ: orders shipped to Germany with freight above 20, highest freight first: skip 1, take 2");
			// Skip(1).Take(2) after the descending sort yields the second and third highest
			// freights over 20 among the German orders.
			var orders = metaData.Orders.Where(o => o.ShipCountry == "Germany" && o.Freight > 20m).OrderByDescending(o => o.Freight).Skip(1).Take(2);
			foreach(OrdersEntity order in orders)
			{
				Console.WriteLine("  order {0}  customer {1}  freight {2:0.00}", order.OrderId, order.CustomerId, order.Freight);
			}

			Step("LINQ: orders with the name and country of their customer (anonymous type over a navigator)");
			// o.Customers in the projection reaches each order's customer through the navigator,
			// so its name and country come back with each of the first 4 orders by id.
			var withCustomers = metaData.Orders.OrderBy(o => o.OrderId).Select(o => new { o.OrderId, Customer = o.Customers.CompanyName, o.Customers.Country }).Take(4);
			foreach(var row in withCustomers)
			{
				Console.WriteLine("  order {0}  {1} ({2})", row.OrderId, row.Customer, row.Country);
			}

			Step("LINQ: number of orders and total freight per customer (group by with a count and a sum)");
			// The rows are sorted on the computed total freight, highest first.
			var perCustomer = metaData.Orders.GroupBy(o => o.CustomerId)
								.Select(g => new { Customer = g.Key, NumberOfOrders = g.Count(), TotalFreight = g.Sum(o => o.Freight) })
								.OrderByDescending(r => r.TotalFreight);
			foreach(var row in perCustomer)
			{
				Console.WriteLine("  {0}: {1} orders, freight {2:0.00}", row.Customer, row.NumberOfOrders, row.TotalFreight);
			}

			Step("LINQ: customers in Germany with their orders (a nested collection in the projection)");
			// The ToList inside the projection gives each German customer's orders as a list on
			// its row.
			var customersWithOrders = metaData.Customers.Where(c => c.Country == "Germany").OrderBy(c => c.CustomerId)
										.Select(c => new { c.CompanyName, Orders = c.Orders.Select(o => new { o.OrderId, o.OrderDate }).ToList() });
			foreach(var customer in customersWithOrders)
			{
				Console.WriteLine("  {0}: {1}", customer.CompanyName,
								  string.Join(", ", customer.Orders.Select(o => string.Format("{0} ({1:yyyy-MM-dd})", o.OrderId, o.OrderDate))));
			}

			Step("LINQ: number of orders of Hanse Grocers, the highest freight, any customer in France?");
			// Count, Max and Any each run their own query immediately and return a single value.
			Console.WriteLine("  {0} orders, highest freight {1:0.00}, customer in France: {2}", metaData.Orders.Count(o => o.CustomerId == "HANSE"),
							  metaData.Orders.Max(o => o.Freight), metaData.Customers.Any(c => c.Country == "France"));
		}


		private static void Step(string title)
		{
			Console.WriteLine();
			Console.WriteLine(title);
		}
	}
}
