/*
 * Checks the Firebird driver against a live test database. TestDatabaseFixture reads the server's
 * connection values from environment variables, connects through the driver's connection-data
 * collector and retrieves the catalog. FirebirdCatalogTests compares that catalog line by line
 * with an expected list built by Describe, in a fixed order, with Fields and Names formatting the
 * field lists. A second test runs the catalog command with an unknown database file to check the
 * error path, and FirebirdDBDriverTests checks the driver's type choices without a server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.DBDrivers.Firebird;
using DesignerHost;
using Xunit;

namespace Firebird.Tests
{
	/// <summary>
	/// Connects to the test database (TestDatabase.sql, created by scripts/firebird.sh) through the Firebird driver's connection-data
	/// collector and retrieves its catalog once, the way DesignerHost does.
	/// </summary>
	public class TestDatabaseFixture
	{
		/// <summary>
		/// xUnit builds this fixture once for all tests of FirebirdCatalogTests, so the catalog is
		/// retrieved a single time and shared.
		/// </summary>
		public TestDatabaseFixture()
		{
			// Every unset or empty variable is gathered first, so the message names all of them at
			// once instead of stopping at the first.
			var missing = new[] { "FBTEST_HOST", "FBTEST_PORT", "FBTEST_USER", "FBTEST_PASSWORD", "FBTEST_DATABASE" }
							.Where(v => string.IsNullOrEmpty(Environment.GetEnvironmentVariable(v))).ToList();
			if(missing.Count > 0)
			{
				throw new InvalidOperationException("The test Firebird server isn't running: " + string.Join(", ", missing) +
													" not set. Run the tests through scripts/test.sh, or 'source scripts/firebird.sh; fb_test_start' first.");
			}
			// The keys are the collector's property names, the same ones the second test passes to
			// the catalog command as key=value arguments.
			this.ConnectionData = new Dictionary<string, string>
								  {
									  { "DataSource", Environment.GetEnvironmentVariable("FBTEST_HOST") },
									  { "Port", Environment.GetEnvironmentVariable("FBTEST_PORT") },
									  { "UserName", Environment.GetEnvironmentVariable("FBTEST_USER") },
									  { "Password", Environment.GetEnvironmentVariable("FBTEST_PASSWORD") },
									  { "DatabaseFile", Environment.GetEnvironmentVariable("FBTEST_DATABASE") }
								  };
			this.Driver = DriverLocator.CreateDriver("Firebird");
			CatalogCommand.ApplyConnectionData(this.Driver, this.ConnectionData);
			this.Catalog = CatalogCommand.RetrieveCatalog(this.Driver, null, null, TextWriter.Null);
		}

		/// <summary>Gets the connection data given to the driver's collector, per property name.</summary>
		public Dictionary<string, string> ConnectionData { get; private set; }
		/// <summary>Gets the connected driver.</summary>
		public DBDriverBase Driver { get; private set; }
		/// <summary>Gets the catalog retrieved.</summary>
		public DBCatalog Catalog { get; private set; }
	}


	public class FirebirdCatalogTests : IClassFixture<TestDatabaseFixture>
	{
		private readonly TestDatabaseFixture _fixture;

		public FirebirdCatalogTests(TestDatabaseFixture fixture)
		{
			this._fixture = fixture;
		}


		[Fact]
		public void CatalogHoldsExactlyWhatTheScriptCreated()
		{
			// The lines follow Describe's order and format. For example, CUSTOMER.CREDIT_LIMIT
			// Decimal(0,12,2) null is length 0, precision 12, scale 2, nullable. FK lines end in
			// the update rule, then the delete rule, and CUSTOMER_COUNT has no resultsets.
			var expected = new List<string>
						   {
							   "CUSTOMER.ID Integer(0,0,0)",
							   "CUSTOMER.CODE Char(5,0,0)",
							   "CUSTOMER.NAME VarChar(100,0,0)",
							   "CUSTOMER.CREDIT_LIMIT Decimal(0,12,2) null",
							   "CUSTOMER.RATING Double precision(0,0,0) null",
							   "CUSTOMER.IS_ACTIVE Boolean(0,0,0) default TRUE",
							   "CUSTOMER.CREATED_ON TimeStamp(0,0,0) null",
							   "CUSTOMER.NOTES Text/Clob(2147483647,0,0) null",
							   "CUSTOMER PK PK_CUSTOMER(ID)",
							   "CUSTOMER UC UC_CUSTOMER_CODE(CODE)",
							   "ORDERS.ORDER_ID BigInt(0,0,0) identity",
							   "ORDERS.CUSTOMER_ID Integer(0,0,0)",
							   "ORDERS.ORDER_DATE Date(0,0,0)",
							   "ORDERS.SHIP_TIME Time(0,0,0) null",
							   "ORDERS.AMOUNT Decimal(0,18,4) null",
							   "ORDERS.WEIGHT Float(0,0,0) null",
							   "ORDERS.EXTERNAL_ID Guid(16,0,0) null",
							   "ORDERS PK PK_ORDERS(ORDER_ID)",
							   $"ORDERS FK FK_ORDERS_CUSTOMER(CUSTOMER_ID) -> CUSTOMER(ID) {ForeignKeyRuleAction.Restrict}/{ForeignKeyRuleAction.Cascade}",
							   "ORDER_LINE.ORDER_ID BigInt(0,0,0)",
							   "ORDER_LINE.LINE_NO Smallint(0,0,0)",
							   "ORDER_LINE.PRODUCT VarChar(40,0,0)",
							   "ORDER_LINE.PHOTO Blob(2147483647,0,0) null",
							   "ORDER_LINE PK PK_ORDER_LINE(ORDER_ID,LINE_NO)",
							   $"ORDER_LINE FK FK_ORDER_LINE_ORDERS(ORDER_ID) -> ORDERS(ORDER_ID) {ForeignKeyRuleAction.Restrict}/{ForeignKeyRuleAction.Restrict}",
							   "ACTIVE_CUSTOMER view: ID Integer(0,0,0), NAME VarChar(100,0,0)",
							   "CUSTOMER_COUNT procedure(TOTAL Integer Output) resultsets: ",
							   "ORDERS_OF_CUSTOMER procedure(CUSTOMER_ID Integer Input) resultsets: [ORDER_ID BigInt(0,0,0), AMOUNT Decimal(0,18,4)]",
							   "sequences: GEN_CUSTOMER_ID"
						   };
			Assert.Equal("catalogtest", this._fixture.Catalog.CatalogName);
			Assert.Equal(new[] { "Default" }, this._fixture.Catalog.Schemas.Select(s => s.SchemaOwner));
			Assert.Equal(expected, Describe(this._fixture.Catalog.Schemas[0]));
			Assert.Empty(this._fixture.Catalog.Schemas[0].ErrorLog);
		}


		[Fact]
		public void UnknownDatabaseFileGivesTheServersMessageNotACrash()
		{
			var arguments = new List<string> { "Firebird" };
			// The arguments are the driver name followed by key=value pairs, with only
			// DatabaseFile swapped for a path that cannot exist.
			arguments.AddRange(this._fixture.ConnectionData.Select(p => p.Key + "=" + (p.Key == "DatabaseFile" ? "/nonexistent/unknown.fdb" : p.Value)));
			var output = new StringWriter();
			var error = new StringWriter();

			var exitCode = new CatalogCommand(output, error).Run(arguments);

			// Exit code 1, the path in the error text and no Catalog ' line in the output mean
			// that Run reported the failure and returned instead of throwing.
			Assert.Equal(1, exitCode);
			Assert.Contains("/nonexistent/unknown.fdb", error.ToString());
			Assert.DoesNotContain("Catalog '", output.ToString());
		}


		/// <summary>
		/// Describes the schema specified as one line per field, primary key, foreign key and unique constraint of each table, one per view and
		/// procedure, and one with the sequences.
		/// </summary>
		private static List<string> Describe(DBSchema schema)
		{
			var lines = new List<string>();
			// Ordinal ordering keeps the lines independent of the current culture, so the expected
			// list stays fixed.
			foreach(var table in schema.Tables.OrderBy(t => t.Name, StringComparer.Ordinal))
			{
				lines.AddRange(table.Fields.OrderBy(f => f.OrdinalPosition)
										   .Select(f => string.Format("{0}.{1} {2}({3},{4},{5}){6}{7}{8}", table.Name, f.FieldName, f.DbTypeAsString, f.Length, f.Precision, f.Scale,
																	  f.IsNullable ? " null" : "", f.IsIdentity ? " identity" : "", f.HasDefaultValue ? " default " + f.DefaultValue : "")));
				// A PK line is written for every table; a table with no key fields would give
				// empty parentheses.
				lines.Add(string.Format("{0} PK {1}({2})", table.Name, table.PkConstraintName, Names(table.PrimaryKeyFields)));
				lines.AddRange(table.ForeignKeyConstraints.OrderBy(fk => fk.ConstraintName, StringComparer.Ordinal)
															.Select(fk => string.Format("{0} FK {1}({2}) -> {3}({4}) {5}/{6}", table.Name, fk.ConstraintName, Names(fk.ForeignKeyFields),
																						fk.PKSide.Name, Names(fk.PrimaryKeyFields), fk.UpdateRuleAction, fk.DeleteRuleAction)));
				// Unique constraints and views keep the order the catalog holds them in, unlike
				// tables, foreign keys, procedures and sequences.
				lines.AddRange(table.UniqueConstraints.Select(uc => string.Format("{0} UC {1}({2})", table.Name, uc.ConstraintName, Names(uc.Fields))));
			}
			lines.AddRange(schema.Views.Select(v => string.Format("{0} view: {1}", v.Name, Fields(v.Fields))));
			// Parameters are listed by their key. Each resultset is bracketed and the resultsets
			// are joined by spaces, so a procedure with none ends with resultsets: and nothing
			// after.
			lines.AddRange(schema.StoredProcedures.OrderBy(p => p.Name, StringComparer.Ordinal).Select(p => string.Format("{0} procedure({1}) resultsets: {2}", p.Name,
																			  string.Join(", ", p.Parameters.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value.ParameterName + " " + kvp.Value.DbTypeAsString + " " + kvp.Value.Direction)),
																			  string.Join(" ", p.Resultsets.Select(r => "[" + Fields(r.Fields) + "]")))));
			lines.Add("sequences: " + string.Join(", ", schema.Sequences.Select(s => s.Name).OrderBy(n => n, StringComparer.Ordinal)));
			return lines;
		}


		private static string Fields(IEnumerable<DBViewField> fields)
		{
			return string.Join(", ", fields.OrderBy(f => f.OrdinalPosition).Select(f => string.Format("{0} {1}({2},{3},{4})", f.FieldName, f.DbTypeAsString, f.Length, f.Precision, f.Scale)));
		}


		private static string Names(IEnumerable<DBField> fields)
		{
			return string.Join(",", fields.Select(f => f.FieldName));
		}
	}


	/// <summary>
	/// The driver's type rules; no database needed.
	/// </summary>
	public class FirebirdDBDriverTests
	{
		[Fact]
		public void StringsUpTo32767CharactersMayBeChar()
		{
			var driver = new FirebirdDBDriver();

			// 32767 is the largest length tested to offer VarChar and then Char; one more leaves
			// only Text.
			var forLength32767 = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 32767).Select(d => d.DBType).ToList();
			var forLength32768 = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 32768).Select(d => d.DBType).ToList();

			Assert.Equal(new List<int> { (int)FirebirdDbTypes.VarChar, (int)FirebirdDbTypes.Char }, forLength32767);
			Assert.Equal(new List<int> { (int)FirebirdDbTypes.Text }, forLength32768);
			// a DateTime field gets a column that keeps the time of day
			Assert.Equal((int)FirebirdDbTypes.TimeStamp, driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(DateTime), 0, 0, 0).First().DBType);
		}
	}
}
