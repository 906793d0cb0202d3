/*
 * Runs the dynamic query engine's SQL against a real Firebird server. The fixture builds a
 * throwaway database and its tables once per test class, then drops it after the last test. Each
 * test builds fields through ExampleLayer, has the engine create a SELECT, INSERT, UPDATE or
 * DELETE, checks the generated text and runs it on the shared connection. Results are then checked
 * by raw provider queries through Scalar. Insert reads generated keys back into the field array,
 * and Fetch copies every row into arrays before the reader closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BRINENOR.EldeRia.Pro.DQE.Firebird;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace FirebirdDQE.Tests
{
	/// <summary>
	/// A database of the tests' own on the test Firebird server (next to the FBTEST_DATABASE file, so the driver tests' catalog stays as its
	/// script made it), with the example's tables, and the engine configured as the example configures it. Dropped afterwards.
	/// </summary>
	public sealed class EngineDatabaseFixture : IDisposable
	{
		/// <summary>
		/// Fails fast with a message naming every unset variable, before any connection is tried.
		/// </summary>
		public EngineDatabaseFixture()
		{
			var missing = new[] { "FBTEST_HOST", "FBTEST_PORT", "FBTEST_USER", "FBTEST_PASSWORD", "FBTEST_DATABASE" }
							.Where(v => string.IsNullOrEmpty(Environment.GetEnvironmentVariable(v))).ToList();
			if(missing.Count > 0)
			{
				throw new InvalidOperationException("The test Firebird server isn't running: " + string.Join(", ", missing) +
													" not set. Run the tests through scripts/test.sh, or 'source scripts/firebird.sh; fb_test_start' first.");
			}
			var builder = new FbConnectionStringBuilder
						  {
							  DataSource = Environment.GetEnvironmentVariable("FBTEST_HOST"),
							  Port = int.Parse(Environment.GetEnvironmentVariable("FBTEST_PORT")),
							  UserID = Environment.GetEnvironmentVariable("FBTEST_USER"),
							  Password = Environment.GetEnvironmentVariable("FBTEST_PASSWORD"),
							  Database = Path.Combine(Path.GetDirectoryName(Environment.GetEnvironmentVariable("FBTEST_DATABASE")), "dqetest-" + Guid.NewGuid().ToString("N") + ".fdb"),
							  Charset = "UTF8"
						  };
			this.ConnectionString = builder.ConnectionString;
			// Creates the database with an 8192-byte page size, forced writes on, and no overwrite
			// of an existing file.
			FbConnection.CreateDatabase(this.ConnectionString, 8192, true, false);
			// The engine is configured before any connection is opened or query created.
			ExampleLayer.ConfigureEngine();
			this.Connection = ExampleLayer.OpenConnection(this.ConnectionString);
			ExampleLayer.CreateTablesIfMissing(this.Connection);
		}

		public string ConnectionString { get; private set; }
		public DbConnection Connection { get; private set; }

		public void Dispose()
		{
			this.Connection.Dispose();
			// Pooled connections still attached to the database would make the drop fail, so the
			// pools are cleared first.
			FbConnection.ClearAllPools();
			FbConnection.DropDatabase(this.ConnectionString);
		}
	}


	/// <summary>
	/// The queries the Firebird engine creates, executed on Firebird. Each test works on rows of its own (a country name of its own). One
	/// class, so the test which sets the engine's static compatibility level doesn't run in parallel with the others.
	/// </summary>
	public class FirebirdEngineTests : IClassFixture<EngineDatabaseFixture>
	{
		private readonly DbConnection _connection;
		/// <summary>
		/// xUnit builds a new class instance per test, so each test gets its own engine. The
		/// fixture's connection is shared.
		/// </summary>
		private readonly DynamicQueryEngine _engine = new DynamicQueryEngine();

		public FirebirdEngineTests(EngineDatabaseFixture fixture)
		{
			_connection = fixture.Connection;
		}

		[Fact]
		public void Select_WithFilterJoinSortAndPaging_ReturnsTheRowsOfThePage()
		{
			// Only Alfa's purchases match the filter; Bravo is in another country and its 50 is
			// excluded.
			string country = NewCountry();
			int alfa = InsertCustomer("Alfa", country);
			int bravo = InsertCustomer("Bravo", NewCountry());
			foreach(decimal amount in new[] { 10m, 40m, 20m, 30m })
			{
				InsertPurchase(alfa, amount);
			}
			InsertPurchase(bravo, 50m);
			var relations = new RelationCollection();
			relations.Add(ExampleLayer.CustomerEntityUsingCustomerId, "P", "C", JoinHint.Inner);
			var parameters = new QueryParameters(new IEntityFieldCore[] { ExampleLayer.Customer(CustomerFieldIndex.Name, "C"), ExampleLayer.Purchase(PurchaseFieldIndex.Amount, "P") }, null)
			{
				FilterToUse = new FieldCompareValuePredicate(ExampleLayer.Customer(CustomerFieldIndex.Country, "C"), ComparisonOperator.Equal, country),
				RelationsToUse = relations,
				SorterToUse = new SortExpression(new SortClause(ExampleLayer.Purchase(PurchaseFieldIndex.Amount, "P"), SortOperator.Descending)),
				RowsToSkip = 1, RowsToTake = 2
			};

			string sql;
			// Alfa's amounts sorted descending are 40, 30, 20, 10. Skipping 1 and taking 2 leaves
			// 30 and 20.
			var page = Fetch(parameters, out sql);

			// The numbered parameter name is reduced to @p so the text compares the same on every
			// run.
			Assert.Equal("SELECT FIRST 2 SKIP 1  \"C\".\"NAME\" AS \"Name\", \"P\".\"AMOUNT\" AS \"Amount\" FROM \"SHOP_PURCHASE\" \"P\" INNER JOIN \"SHOP_CUSTOMER\" \"C\" " +
						 "ON \"C\".\"ID\"=\"P\".\"CUSTOMER_ID\" WHERE \"C\".\"COUNTRY\" = @p ORDER BY \"P\".\"AMOUNT\" DESC", Regex.Replace(sql, "@p[0-9]+", "@p"));
			Assert.Equal(new object[] { "Alfa", 30m, "Alfa", 20m }, page.SelectMany(r => r));

			// without rows to skip: only FIRST n
			parameters.RowsToSkip = 0;
			var firstRows = Fetch(parameters, out sql);
			Assert.StartsWith("SELECT FIRST 2 \"C\".\"NAME\"", sql);
			// With no skip, the first two are 40 and 30.
			Assert.Equal(new object[] { 40m, 30m }, firstRows.Select(r => r[1]));
		}

		[Fact]
		public void Insert_ReadsTheIdentityAndTheSequenceValueBackIntoTheFields()
		{
			string sql;
			int customerId = InsertCustomer("Charlie", NewCountry(), out sql);
			// The ID comes back through RETURNING and isn't in the column list, so the identity is
			// left to the database.
			Assert.EndsWith("RETURNING \"ID\"", sql);
			Assert.DoesNotContain("\"ID\",", sql);
			Assert.Equal("Charlie", Scalar("SELECT NAME FROM SHOP_CUSTOMER WHERE ID = @v0", customerId));

			int purchaseId = InsertPurchase(customerId, 12.5m, out sql);
			// The purchase ID is filled from its sequence inside the INSERT itself.
			Assert.Contains("VALUES (GEN_ID(\"SEQ_SHOP_PURCHASE\", 1), ", sql);
			// GEN_ID with step 0 reads the sequence's current value without advancing it.
			Assert.Equal(purchaseId, Convert.ToInt32(Scalar("SELECT GEN_ID(SEQ_SHOP_PURCHASE, 0) FROM RDB$DATABASE")));
			Assert.Equal(12.5m, Scalar("SELECT AMOUNT FROM SHOP_PURCHASE WHERE ID = @v0 AND CUSTOMER_ID = @v1", purchaseId, customerId));
		}

		[Fact]
		public void Firebird15Mode_InsertsTheSequenceValueOfASeparateQuery_AndRefusesRowCounts()
		{
			int customerId = InsertCustomer("Delta", NewCountry());
			try
			{
				// the form generated code uses to set the level
				DynamicQueryEngine.CompatibilityLevel = FirebirdCompatibilityLevel.Version1_5;
				string sql;
				int purchaseId = InsertPurchase(customerId, 7m, out sql);

				Assert.DoesNotContain("RETURNING", sql);
				Assert.DoesNotContain("GEN_ID", sql);
				// In this mode the sequence value is fetched by a separate query, yet it still
				// equals the key read back.
				Assert.Equal(purchaseId, Convert.ToInt32(Scalar("SELECT GEN_ID(SEQ_SHOP_PURCHASE, 0) FROM RDB$DATABASE")));
				Assert.Equal(7m, Scalar("SELECT AMOUNT FROM SHOP_PURCHASE WHERE ID = @v0", purchaseId));
				// Row-count queries are refused at this level.
				Assert.Throws<NotSupportedException>(() => _engine.CreateRowCountDQ(new QueryParameters(new IEntityFieldCore[] { ExampleLayer.Purchase(PurchaseFieldIndex.Id) }, null), _connection));
			}
			finally
			{
				DynamicQueryEngine.CompatibilityLevel = FirebirdCompatibilityLevel.Version20;
			}
		}

		[Fact]
		public void Update_WithFilter_SetsTheChangedFieldOfTheFilteredRowsOnly()
		{
			string country = NewCountry();
			int echo = InsertCustomer("Echo", country);
			int foxtrot = InsertCustomer("Foxtrot", country);
			var fields = ExampleLayer.CreateFields(ExampleLayer.CustomerEntity);
			// Only Country is changed, so the SET clause holds just COUNTRY.
			fields[(int)CustomerFieldIndex.Country].CurrentValue = "Norway";

			using(IActionQuery update = _engine.CreateUpdateDQ(fields, ExampleLayer.PersistenceInfos(fields),
															   new FieldCompareValuePredicate(ExampleLayer.Customer(CustomerFieldIndex.Id), ComparisonOperator.Equal, echo), null, _connection))
			{
				Assert.StartsWith("UPDATE \"SHOP_CUSTOMER\" SET \"COUNTRY\" = @p", update.Command.CommandText);
				Assert.Equal(1, update.Execute());
			}

			Assert.Equal("Norway|Echo", Scalar("SELECT COUNTRY || '|' || NAME FROM SHOP_CUSTOMER WHERE ID = @v0", echo));
			// Foxtrot, outside the filter, keeps its original country.
			Assert.Equal(country + "|Foxtrot", Scalar("SELECT COUNTRY || '|' || NAME FROM SHOP_CUSTOMER WHERE ID = @v0", foxtrot));
		}

		[Fact]
		public void Delete_WithFilter_DeletesTheFilteredRowsOnly()
		{
			int customerId = InsertCustomer("Golf", NewCountry());
			int first = InsertPurchase(customerId, 1m);
			int second = InsertPurchase(customerId, 2m);

			using(IActionQuery delete = _engine.CreateDeleteDQ(ExampleLayer.PersistenceInfos(ExampleLayer.CreateFields(ExampleLayer.PurchaseEntity)),
															   new FieldCompareValuePredicate(ExampleLayer.Purchase(PurchaseFieldIndex.Id), ComparisonOperator.Equal, first), null, _connection))
			{
				Assert.Equal(1, delete.Execute());
			}

			// LIST joins the remaining IDs into one value. Only one is left, so it converts to a
			// single int.
			Assert.Equal(second, Convert.ToInt32(Scalar("SELECT LIST(ID) FROM SHOP_PURCHASE WHERE CUSTOMER_ID = @v0", customerId)));
		}

		[Fact]
		public void Aggregate_WithGroupByOverTheRelation_ReturnsTheTotalsPerGroup()
		{
			// North has Hotel with 5 and India with 6 and 7, which gives 18 over 3 purchases.
			// South has 8 over 1 purchase. Sorting by total descending puts north first.
			string north = NewCountry(), south = NewCountry();
			InsertPurchase(InsertCustomer("Hotel", north), 5m);
			int india = InsertCustomer("India", north);
			InsertPurchase(india, 6m);
			InsertPurchase(india, 7m);
			InsertPurchase(InsertCustomer("Juliett", south), 8m);
			var total = ExampleLayer.Purchase(PurchaseFieldIndex.Amount, "P");
			total.AggregateFunctionToApply = AggregateFunction.Sum;
			var count = ExampleLayer.Purchase(PurchaseFieldIndex.Id, "P");
			count.Alias = "NumberOfPurchases";
			// CountBig comes back as a 64-bit value, hence 3L and 1L below.
			count.AggregateFunctionToApply = AggregateFunction.CountBig;
			var relations = new RelationCollection();
			relations.Add(ExampleLayer.CustomerEntityUsingCustomerId, "P", "C", JoinHint.Inner);
			var parameters = new QueryParameters(new IEntityFieldCore[] { ExampleLayer.Customer(CustomerFieldIndex.Country, "C"), total, count }, null)
			{
				FilterToUse = new PredicateExpression().Add(new FieldCompareValuePredicate(ExampleLayer.Customer(CustomerFieldIndex.Country, "C"), ComparisonOperator.Equal, north))
							  .AddWithOr(new FieldCompareValuePredicate(ExampleLayer.Customer(CustomerFieldIndex.Country, "C"), ComparisonOperator.Equal, south)),
				RelationsToUse = relations,
				GroupByToUse = new GroupByCollection(ExampleLayer.Customer(CustomerFieldIndex.Country, "C")),
				SorterToUse = new SortExpression(new SortClause(total, SortOperator.Descending))
			};

			string sql;
			var rows = Fetch(parameters, out sql);

			Assert.Contains("COUNT(\"P\".\"ID\") AS \"NumberOfPurchases\"", sql);
			Assert.Equal(new object[] { north, 18m, 3L, south, 8m, 1L }, rows.SelectMany(r => r));
		}

		[Fact]
		public void FunctionMappings_OfTheEngine_RunOnFirebirdInFieldExpressions()
		{
			string country = NewCountry();
			InsertCustomer("Kilo", country);
			var upperName = ExampleLayer.Customer(CustomerFieldIndex.Name);
			// Patterns come from the engine's own function mappings, so the SQL they yield runs on
			// Firebird.
			upperName.ExpressionToApply = new DbFunctionCall(_engine.FunctionMappings.GetFunctionMapping(typeof(string), "ToUpper", 0).Pattern,
															 new object[] { ExampleLayer.Customer(CustomerFieldIndex.Name) });
			var nameLength = ExampleLayer.Customer(CustomerFieldIndex.Name);
			nameLength.Alias = "NameLength";
			nameLength.ExpressionToApply = new DbFunctionCall(_engine.FunctionMappings.GetFunctionMapping(typeof(string), "get_Length", 0).Pattern,
															  new object[] { ExampleLayer.Customer(CustomerFieldIndex.Name) });
			var parameters = new QueryParameters(new IEntityFieldCore[] { upperName, nameLength }, null)
			{
				FilterToUse = new FieldCompareValuePredicate(ExampleLayer.Customer(CustomerFieldIndex.Country), ComparisonOperator.Equal, country)
			};

			string sql;
			var rows = Fetch(parameters, out sql);

			Assert.StartsWith("SELECT UPPER(\"SHOP_CUSTOMER\".\"NAME\") AS \"Name\", CHAR_LENGTH(\"SHOP_CUSTOMER\".\"NAME\") AS \"NameLength\"", sql);
			// "Kilo" upper-cased is "KILO", and its length is 4.
			Assert.Equal(new object[] { "KILO", 4 }, rows.Single());
		}

		[Fact]
		public void FunctionMapping_OfTheDateOfATimestamp_DropsTheTimeOfDay()
		{
			var fields = ExampleLayer.CreateFields(ExampleLayer.PurchaseEntity);
			fields[(int)PurchaseFieldIndex.CustomerId].CurrentValue = InsertCustomer("Lima", NewCountry());
			fields[(int)PurchaseFieldIndex.Amount].CurrentValue = 5m;
			// The time of day set here is dropped by the get_Date mapping, leaving midnight of the
			// same day.
			fields[(int)PurchaseFieldIndex.PlacedOn].CurrentValue = new DateTime(2026, 3, 1, 10, 30, 0);
			string sql;
			int purchaseId = Insert(fields, out sql);
			var placedOnDate = ExampleLayer.Purchase(PurchaseFieldIndex.PlacedOn);
			placedOnDate.ExpressionToApply = new DbFunctionCall(_engine.FunctionMappings.GetFunctionMapping(typeof(DateTime), "get_Date", 0).Pattern,
																new object[] { ExampleLayer.Purchase(PurchaseFieldIndex.PlacedOn) });
			var parameters = new QueryParameters(new IEntityFieldCore[] { placedOnDate }, null)
			{
				FilterToUse = new FieldCompareValuePredicate(ExampleLayer.Purchase(PurchaseFieldIndex.Id), ComparisonOperator.Equal, purchaseId)
			};

			Assert.Equal(new DateTime(2026, 3, 1), Fetch(parameters, out sql).Single().Single());
		}

		[Fact]
		public void Queries_OnAMissingTable_ThrowTheRuntimesExceptionWithTheFirebirdMessage()
		{
			// Maps an Id field onto a table that doesn't exist, so both the query and the insert
			// fail on the server.
			var field = new EntityField(new EntityFieldInfo("Id", "MissingEntity", typeof(int), true, false, false, false, 0, 0, 0, 10),
										new FieldPersistenceInfo("", "", "NO_SUCH_TABLE", "ID", false, "Integer", 0, 0, 10, false, "", null, typeof(int)));
			IRetrievalQuery select = _engine.CreateSelectDQ(new QueryParameters(new IEntityFieldCore[] { field }, null), _connection);

			// The provider's exception is wrapped, and the wrapper keeps the SQL, its parameters
			// and the provider's message.
			var ex = Assert.Throws<ORMQueryExecutionException>(() => select.Execute(CommandBehavior.Default));

			Assert.IsType<FbException>(ex.InnerException);
			Assert.Contains("Table unknown", ex.Message);
			Assert.Contains("NO_SUCH_TABLE", ex.Message);
			Assert.Equal(select.Command.CommandText, ex.QueryExecuted);
			Assert.Equal(ex.InnerException.Message, ex.DbSpecificExceptionInfo[ExceptionInfoElement.Message]);

			field.CurrentValue = 1;
			IActionQuery insert = _engine.CreateInsertDQ(new IEntityFieldCore[] { field }, new IFieldPersistenceInfo[] { field }, _connection);
			ex = Assert.Throws<ORMQueryExecutionException>(() => insert.Execute());
			Assert.Contains("NO_SUCH_TABLE", ex.Message);
			// The insert's single parameter is named in the failed query text.
			Assert.Equal("INSERT INTO \"NO_SUCH_TABLE\" (\"ID\") VALUES (" + ex.Parameters.Cast<DbParameter>().Single().ParameterName + ")", ex.QueryExecuted);
		}

		#region Helpers
		private static string NewCountry()
		{
			// "C" plus 12 hex digits of a new GUID gives each test a country value no other test
			// uses.
			return "C" + Guid.NewGuid().ToString("N").Substring(0, 12);
		}

		private int InsertCustomer(string name, string country)
		{
			string sql;
			return InsertCustomer(name, country, out sql);
		}

		private int InsertCustomer(string name, string country, out string sql)
		{
			var fields = ExampleLayer.CreateFields(ExampleLayer.CustomerEntity);
			fields[(int)CustomerFieldIndex.Name].CurrentValue = name;
			fields[(int)CustomerFieldIndex.Country].CurrentValue = country;
			return Insert(fields, out sql);
		}

		private int InsertPurchase(int customerId, decimal amount)
		{
			string sql;
			return InsertPurchase(customerId, amount, out sql);
		}

		private int InsertPurchase(int customerId, decimal amount, out string sql)
		{
			var fields = ExampleLayer.CreateFields(ExampleLayer.PurchaseEntity);
			fields[(int)PurchaseFieldIndex.CustomerId].CurrentValue = customerId;
			fields[(int)PurchaseFieldIndex.Amount].CurrentValue = amount;
			return Insert(fields, out sql);
		}

		/// <summary>Runs the engine's INSERT of the fields and returns the value read back into the primary key field.</summary>
		private int Insert(IEntityFieldCore[] fields, out string sql)
		{
			using(IActionQuery insert = _engine.CreateInsertDQ(fields, ExampleLayer.PersistenceInfos(fields), _connection))
			{
				sql = insert.Command.CommandText;
				Assert.Equal(1, insert.Execute());
				// Copies values the query returned, such as the identity or sequence value, into
				// the fields.
				insert.ReflectOutputValuesInRelatedFields();
				// Field 0 is taken as the primary key, as in both entities used here.
				return (int)fields[0].CurrentValue;
			}
		}

		/// <summary>Runs the engine's SELECT of the parameters and returns the rows.</summary>
		private List<object[]> Fetch(QueryParameters parameters, out string sql)
		{
			var toReturn = new List<object[]>();
			using(IRetrievalQuery query = _engine.CreateSelectDQ(parameters, _connection))
			{
				sql = query.Command.CommandText;
				using(IDataReader reader = query.Execute(CommandBehavior.Default))
				{
					while(reader.Read())
					{
						var row = new object[reader.FieldCount];
						// GetValues copies the row into the array before the next Read replaces
						// it.
						reader.GetValues(row);
						toReturn.Add(row);
					}
				}
			}
			return toReturn;
		}

		/// <summary>Reads a value straight through the provider, to check what the engine's queries did. The values are passed as @v0, @v1, ...</summary>
		private object Scalar(string sql, params object[] values)
		{
			using(DbCommand command = _connection.CreateCommand())
			{
				command.CommandText = sql;
				for(int i = 0; i < values.Length; i++)
				{
					DbParameter parameter = command.CreateParameter();
					// Parameters are named @v0, @v1, and so on in the order passed, matching the
					// placeholders in the SQL text.
					parameter.ParameterName = "@v" + i;
					parameter.Value = values[i];
					command.Parameters.Add(parameter);
				}
				return command.ExecuteScalar();
			}
		}
		#endregion
	}
}
