/*
 * Runs a console walkthrough of the Firebird dynamic query engine against the database whose
 * connection string is the single argument. Main sets the invariant culture, configures the engine
 * through ExampleLayer, opens the connection, creates the two tables when they are missing and
 * hands the open connection to Run. Run drives one DynamicQueryEngine through inserts, an update,
 * three selects, a delete and a row count. The inserts go through Insert, which reads the
 * generated key back, and the selects go through Fetch, which prints the SQL and each returned
 * row. The later steps use the customer and purchase ids returned by the earlier inserts, so the
 * order of the steps matters.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using BRINENOR.EldeRia.Pro.DQE.Firebird;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace FirebirdDQE
{
	/// <summary>
	/// The short example of the Firebird query engine: against the database given on the command line it creates the example's two tables if
	/// missing, then inserts, updates, fetches (filter, join over the relation, sort, paging), aggregates and deletes through the queries the
	/// engine creates, and prints what Firebird returned.
	/// </summary>
	public static class Program
	{
		/// <summary>Runs the example.</summary>
		/// <param name="args">One argument: the connection string of the Firebird database.</param>
		/// <returns>0 on success, 1 on a usage error, 2 when a query failed.</returns>
		public static int Main(string[] args)
		{
			// Exactly one argument is accepted; with none or several, the usage text goes to
			// standard error and 1 is returned before anything is configured or opened.
			if(args.Length != 1)
			{
				Console.Error.WriteLine("Usage: FirebirdDQE.exe \"DataSource=HOST;Port=PORT;User=USER;Password=PASSWORD;Database=DATABASEFILE\"");
				return 1;
			}
			// Both the default for new threads and the current thread use the invariant culture,
			// so decimals and dates print the same on any machine, for example 120.50 rather than
			// 120,50.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			// The engine is configured before any connection or query is created from it.
			ExampleLayer.ConfigureEngine();
			try
			{
				using(DbConnection connection = ExampleLayer.OpenConnection(args[0]))
				{
					// The returned list names the tables created in this run; it is empty when
					// both already existed.
					var created = ExampleLayer.CreateTablesIfMissing(connection);
					Console.WriteLine("Tables: " + (created.Count == 0 ? "present already" : "created " + string.Join(", ", created)));
					Run(connection);
				}
			}
			catch(ORMQueryExecutionException ex)
			{
				// Only query execution failures are caught here: they print the message and the
				// SQL that ran and return 2, while any other exception leaves Main uncaught.
				Console.Error.WriteLine(ex.Message);
				Console.Error.WriteLine("Query: " + ex.QueryExecuted);
				return 2;
			}
			return 0;
		}


		/// <summary>Runs the steps of the example on the connection specified.</summary>
		private static void Run(DbConnection connection)
		{
			var engine = new DynamicQueryEngine();

			Console.WriteLine("\n1. Insert customers (identity values read back through RETURNING):");
			// The ids come back in insert order, so customerIds[1] is the second customer, which
			// steps 3 and 5 rely on.
			int[] customerIds = new[] { InsertCustomer(engine, connection, "Alfa Trading", "Germany"), InsertCustomer(engine, connection, "Bravo Goods", "France"),
										InsertCustomer(engine, connection, "Charlie Supplies", "Germany") };

			Console.WriteLine("\n2. Insert purchases (sequence values of SEQ_SHOP_PURCHASE read back):");
			var placedOn = new DateTime(2026, 3, 1, 10, 30, 0);
			decimal[] amounts = { 120.50m, 35.00m, 410.25m, 18.75m, 99.90m };
			// Purchase i goes to customer i % 3 and is placed i days after placedOn: amounts 0..4
			// go to customers 0, 1, 2, 0, 1, so the first customer gets 120.50 and 18.75, the
			// second 35.00 and 99.90, the third 410.25.
			int[] purchaseIds = amounts.Select((a, i) => InsertPurchase(engine, connection, customerIds[i % customerIds.Length], a, placedOn.AddDays(i))).ToArray();

			Console.WriteLine("\n3. Update: customer {0} moves to the Netherlands (filter on the primary key):", customerIds[1]);
			var customerFields = ExampleLayer.CreateFields(ExampleLayer.CustomerEntity);
			// Only the Country field gets a value; the filter below restricts the UPDATE to the
			// row whose Id equals the second customer's id.
			customerFields[(int)CustomerFieldIndex.Country].CurrentValue = "Netherlands";
			using(IActionQuery update = engine.CreateUpdateDQ(customerFields, ExampleLayer.PersistenceInfos(customerFields),
															  new FieldCompareValuePredicate(ExampleLayer.Customer(CustomerFieldIndex.Id), ComparisonOperator.Equal, customerIds[1]), null, connection))
			{
				Console.WriteLine("   " + update.Command.CommandText);
				Console.WriteLine("   rows updated: " + update.Execute());
			}

			Console.WriteLine("\n4. Fetch the customers in Germany, sorted by name:");
			var germany = new QueryParameters(new IEntityFieldCore[] { ExampleLayer.Customer(CustomerFieldIndex.Id), ExampleLayer.Customer(CustomerFieldIndex.Name),
																	   ExampleLayer.Customer(CustomerFieldIndex.Country) }, null)
			{
				FilterToUse = new FieldCompareValuePredicate(ExampleLayer.Customer(CustomerFieldIndex.Country), ComparisonOperator.Equal, "Germany"),
				SorterToUse = new SortExpression(new SortClause(ExampleLayer.Customer(CustomerFieldIndex.Name), SortOperator.Ascending))
			};
			// On a fresh database this returns the first and third customers, as the second one
			// moved to the Netherlands in step 3.
			Fetch(engine.CreateSelectDQ(germany, connection));

			Console.WriteLine("\n5. Fetch purchases over 30 with their customer (join over the relation), by amount descending, page 2 of 2 rows:");
			var relations = new RelationCollection();
			// The aliases "P" and "C" name the purchase and customer sides of the join, and every
			// field of this query passes the same alias for its side.
			relations.Add(ExampleLayer.CustomerEntityUsingCustomerId, "P", "C", JoinHint.Inner);
			var page = new QueryParameters(new IEntityFieldCore[] { ExampleLayer.Purchase(PurchaseFieldIndex.Id, "P"), ExampleLayer.Customer(CustomerFieldIndex.Name, "C"),
																	ExampleLayer.Purchase(PurchaseFieldIndex.Amount, "P") }, null)
			{
				FilterToUse = new FieldCompareValuePredicate(ExampleLayer.Purchase(PurchaseFieldIndex.Amount, "P"), ComparisonOperator.GreaterThan, 30m),
				RelationsToUse = relations,
				SorterToUse = new SortExpression(new SortClause(ExampleLayer.Purchase(PurchaseFieldIndex.Amount, "P"), SortOperator.Descending)),
				RowsToSkip = 2, RowsToTake = 2
			};
			// On a fresh database the amounts over 30, sorted descending, are 410.25, 120.50,
			// 99.90 and 35.00; skipping 2 and taking 2 leaves 99.90 and 35.00. Rows left from
			// earlier runs shift this page.
			Fetch(engine.CreateSelectDQ(page, connection));

			Console.WriteLine("\n6. Total and number of purchases per country (aggregates with a group by, over the relation):");
			var country = ExampleLayer.Customer(CustomerFieldIndex.Country, "C");
			var total = ExampleLayer.Purchase(PurchaseFieldIndex.Amount, "P");
			// The alias names the result column of the aggregate in the printed rows.
			total.Alias = "Total";
			total.AggregateFunctionToApply = AggregateFunction.Sum;
			var count = ExampleLayer.Purchase(PurchaseFieldIndex.Id, "P");
			count.Alias = "NumberOfPurchases";
			count.AggregateFunctionToApply = AggregateFunction.Count;
			var groupRelations = new RelationCollection();
			groupRelations.Add(ExampleLayer.CustomerEntityUsingCustomerId, "P", "C", JoinHint.Inner);
			// Country has no aggregate, so it is the group by column. Traced on a fresh database:
			// the first and third customers (Germany) give 549.50 over 3 purchases, the second
			// (Netherlands after step 3) 134.90 over 2.
			var perCountry = new QueryParameters(new IEntityFieldCore[] { country, total, count }, null)
			{
				RelationsToUse = groupRelations,
				GroupByToUse = new GroupByCollection(ExampleLayer.Customer(CustomerFieldIndex.Country, "C")),
				SorterToUse = new SortExpression(new SortClause(ExampleLayer.Customer(CustomerFieldIndex.Country, "C"), SortOperator.Ascending))
			};
			Fetch(engine.CreateSelectDQ(perCountry, connection));

			// purchaseIds[3] is the fourth purchase, the 18.75 one of the first customer.
			Console.WriteLine("\n7. Delete purchase {0}, then count the purchases:", purchaseIds[3]);
			// The DELETE only needs the persistence info of the purchase fields; their values stay
			// unset.
			var purchaseFields = ExampleLayer.CreateFields(ExampleLayer.PurchaseEntity);
			using(IActionQuery delete = engine.CreateDeleteDQ(ExampleLayer.PersistenceInfos(purchaseFields),
															  new FieldCompareValuePredicate(ExampleLayer.Purchase(PurchaseFieldIndex.Id), ComparisonOperator.Equal, purchaseIds[3]), null, connection))
			{
				Console.WriteLine("   " + delete.Command.CommandText);
				Console.WriteLine("   rows deleted: " + delete.Execute());
			}
			// The count query has no filter, so it counts every purchase row; on a fresh database
			// 4 remain after the delete.
			using(IRetrievalQuery rowCount = engine.CreateRowCountDQ(new QueryParameters(new IEntityFieldCore[] { ExampleLayer.Purchase(PurchaseFieldIndex.Id) }, null), connection))
			{
				Console.WriteLine("   " + rowCount.Command.CommandText);
				Console.WriteLine("   purchases: " + rowCount.ExecuteScalar());
			}
		}


		/// <summary>Inserts a customer and returns the identity value Firebird gave it.</summary>
		private static int InsertCustomer(DynamicQueryEngine engine, DbConnection connection, string name, string country)
		{
			// The primary key field is left unset; its value comes from Firebird and is read back
			// in Insert.
			var fields = ExampleLayer.CreateFields(ExampleLayer.CustomerEntity);
			fields[(int)CustomerFieldIndex.Name].CurrentValue = name;
			fields[(int)CustomerFieldIndex.Country].CurrentValue = country;
			return Insert(engine, connection, fields, string.Format("'{0}' ({1})", name, country));
		}


		/// <summary>Inserts a purchase and returns the sequence value it got.</summary>
		private static int InsertPurchase(DynamicQueryEngine engine, DbConnection connection, int customerId, decimal amount, DateTime placedOn)
		{
			var fields = ExampleLayer.CreateFields(ExampleLayer.PurchaseEntity);
			fields[(int)PurchaseFieldIndex.CustomerId].CurrentValue = customerId;
			fields[(int)PurchaseFieldIndex.Amount].CurrentValue = amount;
			fields[(int)PurchaseFieldIndex.PlacedOn].CurrentValue = placedOn;
			return Insert(engine, connection, fields, string.Format("{0} for customer {1}", amount, customerId));
		}


		/// <summary>Runs the INSERT query of the fields specified and returns the value read back into the first (primary key) field.</summary>
		private static int Insert(DynamicQueryEngine engine, DbConnection connection, IEntityFieldCore[] fields, string description)
		{
			using(IActionQuery insert = engine.CreateInsertDQ(fields, ExampleLayer.PersistenceInfos(fields), connection))
			{
				// ReflectOutputValuesInRelatedFields copies the values returned by the INSERT into
				// the fields, so it runs after Execute and before fields[0] is read; the cast to
				// int expects the first field to be the primary key holding an int.
				insert.Execute();
				insert.ReflectOutputValuesInRelatedFields();
				Console.WriteLine("   {0}: ID = {1}   [{2}]", description, fields[0].CurrentValue, insert.Command.CommandText);
				return (int)fields[0].CurrentValue;
			}
		}


		/// <summary>Executes the select query specified and prints its SQL and the rows Firebird returned.</summary>
		private static void Fetch(IRetrievalQuery query)
		{
			// The query is disposed here, so the caller hands it over and can't reuse it.
			using(query)
			{
				Console.WriteLine("   " + query.Command.CommandText);
				using(IDataReader reader = query.Execute(CommandBehavior.Default))
				{
					while(reader.Read())
					{
						// Each row prints as column name = value pairs separated by bars, in the
						// column order of the SELECT.
						Console.WriteLine("   | " + string.Join(" | ", Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetName(i) + " = " + reader.GetValue(i))));
					}
				}
			}
		}
	}
}
