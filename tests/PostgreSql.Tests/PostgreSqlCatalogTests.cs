/*
 * Checks how the PostgreSQL driver reads a catalog, against a live test database whose connection
 * comes from PGTEST_ environment variables. TestDatabaseFixture connects and reads the hr and
 * sales schemas once, and xUnit shares that fixture with every test of PostgreSqlCatalogTests
 * through IClassFixture. Describe flattens a catalog into ordered text lines. That lets a whole
 * catalog be compared with an expected list, and with itself after an XML save and load, with a
 * readable diff on failure. The wrong-password test does not use the fixture's driver; it goes
 * through CatalogCommand.Run with command-line style arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using DesignerHost;
using Xunit;

namespace PostgreSql.Tests
{
	/// <summary>
	/// Connects to the test database (TestDatabase.sql, started by scripts/postgres.sh) through the PostgreSQL driver's connection-data
	/// collector and retrieves its catalog once, the way DesignerHost does.
	/// </summary>
	public class TestDatabaseFixture
	{
		/// <summary>
		/// Runs once for the test class. An exception here fails every test of the class, so all
		/// missing variables are collected and named together in one message.
		/// </summary>
		public TestDatabaseFixture()
		{
			// A variable counts as missing when it is unset or empty. For example, if only
			// PGTEST_PASSWORD is unset, the message names just that one.
			var missing = new[] { "PGTEST_HOST", "PGTEST_PORT", "PGTEST_USER", "PGTEST_PASSWORD", "PGTEST_DATABASE" }
							.Where(v => string.IsNullOrEmpty(Environment.GetEnvironmentVariable(v))).ToList();
			if(missing.Count > 0)
			{
				throw new InvalidOperationException("The test PostgreSQL isn't running: " + string.Join(", ", missing) +
													" not set. Run the tests through scripts/test.sh, or 'source scripts/postgres.sh; pg_test_start' first.");
			}
			// The keys are the collector's property names. ApplyConnectionData hands them to the
			// driver, and the wrong-password test rebuilds its arguments from this dictionary.
			this.ConnectionData = new Dictionary<string, string>
								  {
									  { "ServerName", Environment.GetEnvironmentVariable("PGTEST_HOST") },
									  { "Port", Environment.GetEnvironmentVariable("PGTEST_PORT") },
									  { "UserName", Environment.GetEnvironmentVariable("PGTEST_USER") },
									  { "Password", Environment.GetEnvironmentVariable("PGTEST_PASSWORD") },
									  { "DatabaseName", Environment.GetEnvironmentVariable("PGTEST_DATABASE") }
								  };
			this.Driver = DriverLocator.CreateDriver("PostgreSql");
			CatalogCommand.ApplyConnectionData(this.Driver, this.ConnectionData);
			// Only the hr and sales schemas are read. Progress output goes to TextWriter.Null, so
			// nothing is printed during the fixture setup.
			this.Catalog = CatalogCommand.RetrieveCatalog(this.Driver, null, new[] { "hr", "sales" }, TextWriter.Null);
		}

		/// <summary>Gets the connection data given to the driver's collector, per property name.</summary>
		public Dictionary<string, string> ConnectionData { get; private set; }
		/// <summary>Gets the connected driver.</summary>
		public DBDriverBase Driver { get; private set; }
		/// <summary>Gets the catalog retrieved (schemas hr and sales).</summary>
		public DBCatalog Catalog { get; private set; }
	}


	/// <summary>
	/// The tests only read the shared catalog; the XML test writes to a temp file of its own, so no
	/// test changes what the others see.
	/// </summary>
	public class PostgreSqlCatalogTests : IClassFixture<TestDatabaseFixture>
	{
		private readonly TestDatabaseFixture _fixture;

		public PostgreSqlCatalogTests(TestDatabaseFixture fixture)
		{
			this._fixture = fixture;
		}


		[Fact]
		public void CatalogHoldsExactlyWhatTheScriptCreated()
		{
			// Each entry follows Describe's format. Fields appear as name
			// type(length,precision,scale) with optional null, identity and sequence suffixes,
			// followed by the PK, the FKs sorted by name with their update/delete rules, and the
			// UCs. The rule actions are formatted from the enum so they match how Describe formats
			// the same values.
			var expected = new List<string>
						   {
							   "hr.department.region char(2,0,0)",
							   "hr.department.dept_no int2(0,5,0)",
							   "hr.department.title varchar(50,0,0)",
							   "hr.department PK pk_department(region,dept_no)",
							   "hr.employee.employee_id int8(0,20,0)",
							   "hr.employee.first_name varchar(40,0,0)",
							   "hr.employee.last_name varchar(40,0,0)",
							   "hr.employee.region char(2,0,0)",
							   "hr.employee.dept_no int2(0,5,0)",
							   "hr.employee.customer_id int4(0,10,0) null",
							   "hr.employee PK pk_employee(employee_id)",
							   $"hr.employee FK fk_employee_customer(customer_id) -> sales.customer(id) {ForeignKeyRuleAction.NoAction}/{ForeignKeyRuleAction.SetNull}",
							   $"hr.employee FK fk_employee_department(region,dept_no) -> hr.department(region,dept_no) {ForeignKeyRuleAction.Cascade}/{ForeignKeyRuleAction.NoAction}",
							   "hr.employee UC uc_employee_name(last_name,first_name)",
							   "sales.customer.id int4(0,10,0) identity customer_id_seq",
							   "sales.customer.code char(8,0,0)",
							   "sales.customer.name varchar(100,0,0)",
							   "sales.customer.notes text(10485760,0,0) null",
							   "sales.customer.credit_limit numeric(0,12,2) null",
							   "sales.customer PK pk_customer(id)",
							   "sales.customer UC uc_customer_code(code)",
							   "sales.orders.order_id int4(0,10,0) identity",
							   "sales.orders.customer_id int4(0,10,0)",
							   "sales.orders.weight float4(0,24,0) null",
							   "sales.orders.ratio float8(0,38,0) null",
							   "sales.orders.ordered_on date(0,0,0)",
							   "sales.orders PK pk_orders(order_id)",
							   $"sales.orders FK fk_orders_customer(customer_id) -> sales.customer(id) {ForeignKeyRuleAction.NoAction}/{ForeignKeyRuleAction.Cascade}",
							   "sales.customer_orders view: name varchar, order_id int4, ordered_on date",
							   "sales.orders_of_customer procedure(p_customer_id int4 Input) resultsets: [order_id int4, ordered_on date]",
							   "sales.orders_of_customer function(p_customer_id int4 Input) resultsets: [order_id int4, ordered_on date]",
							   "sales sequences: customer_id_seq, invoice_no_seq, orders_order_id_seq"
						   };
			// Schema owners are sorted ordinally before comparing, so the order in which the
			// catalog lists its schemas doesn't matter.
			Assert.Equal(new[] { "hr", "sales" }, this._fixture.Catalog.Schemas.Select(s => s.SchemaOwner).OrderBy(s => s, StringComparer.Ordinal));
			// Assert.Equal compares the two sequences element by element in order, so an extra,
			// missing, changed or reordered line fails the test.
			Assert.Equal(expected, Describe(this._fixture.Catalog));
			// Every schema's ErrorLog must be empty, so a read problem that was only logged, not
			// thrown, still fails the test.
			Assert.Empty(this._fixture.Catalog.Schemas.SelectMany(s => s.ErrorLog));
			// a freshly read catalog starts without pending changes
			Assert.False(this._fixture.Catalog.CheckIfDDLSQLExportActionIsRequired(true));
		}


		[Fact]
		public void CatalogSurvivesXmlSaveAndLoad()
		{
			// The GUID in the name keeps repeated or parallel runs from writing to the same temp
			// file.
			var fileName = Path.Combine(Path.GetTempPath(), "PostgreSqlCatalog_" + Guid.NewGuid().ToString("N") + ".xml");
			try
			{
				CatalogCommand.SaveCatalogAsXml(this._fixture.Catalog, fileName);
				// The loaded catalog is bound to the same driver the original was read with.
				var loaded = CatalogCommand.LoadCatalogFromXml(fileName, this._fixture.Driver);
				Assert.Equal(this._fixture.Catalog.CatalogName, loaded.CatalogName);
				Assert.Equal(Describe(this._fixture.Catalog), Describe(loaded));
			}
			finally
			{
				// Runs even when an assertion fails. File.Delete doesn't throw if the save never
				// created the file.
				File.Delete(fileName);
			}
		}


		[Fact]
		public void WrongPasswordGivesTheServersMessageNotACrash()
		{
			// The arguments are the driver name followed by key=value pairs. Only Password is
			// replaced, so the server is still reached and rejects the login itself.
			var arguments = new List<string> { "PostgreSql" };
			arguments.AddRange(this._fixture.ConnectionData.Select(p => p.Key + "=" + (p.Key == "Password" ? "wrong" : p.Value)));
			var output = new StringWriter();
			var error = new StringWriter();

			var exitCode = new CatalogCommand(output, error).Run(arguments);

			// Exit code 1 together with the server's message on the error writer shows the failure
			// was caught and reported. No 'Catalog '' text on the output shows nothing was printed
			// as if the retrieval had succeeded.
			Assert.Equal(1, exitCode);
			Assert.Contains("password authentication failed for user", error.ToString());
			Assert.DoesNotContain("Catalog '", output.ToString());
		}


		/// <summary>
		/// Describes the catalog specified as one line per field, primary key, foreign key and unique constraint of each table, one per view,
		/// procedure and function, and one with the sequences of each schema that has any.
		/// </summary>
		private static List<string> Describe(DBCatalog catalog)
		{
			// Schemas and tables are sorted ordinally and fields by ordinal position, so their
			// lines don't depend on collection order. Unique constraints, views, procedures and
			// functions keep the order in which the catalog holds them.
			var lines = new List<string>();
			foreach(var schema in catalog.Schemas.OrderBy(s => s.SchemaOwner, StringComparer.Ordinal))
			{
				foreach(var table in schema.Tables.OrderBy(t => t.Name, StringComparer.Ordinal))
				{
					var prefix = schema.SchemaOwner + "." + table.Name;
					// For example, a nullable numeric with precision 12 and scale 2 and no length
					// becomes 'credit_limit numeric(0,12,2) null'. For identity fields, '
					// identity' and then the default sequence's name follow.
					lines.AddRange(table.Fields.OrderBy(f => f.OrdinalPosition)
											   .Select(f => string.Format("{0}.{1} {2}({3},{4},{5}){6}{7}{8}", prefix, f.FieldName, f.DbTypeAsString, f.Length, f.Precision, f.Scale,
																		  f.IsNullable ? " null" : "", f.IsIdentity ? " identity" : "",
																		  f.DefaultSequence == null ? "" : " " + f.DefaultSequence.Name)));
					lines.Add(string.Format("{0} PK {1}({2})", prefix, table.PkConstraintName, Names(table.PrimaryKeyFields)));
					lines.AddRange(table.ForeignKeyConstraints.OrderBy(fk => fk.ConstraintName, StringComparer.Ordinal)
																.Select(fk => string.Format("{0} FK {1}({2}) -> {3}({4}) {5}/{6}", prefix, fk.ConstraintName, Names(fk.ForeignKeyFields),
																							fk.PKSide.FullName, Names(fk.PrimaryKeyFields), fk.UpdateRuleAction, fk.DeleteRuleAction)));
					lines.AddRange(table.UniqueConstraints.Select(uc => string.Format("{0} UC {1}({2})", prefix, uc.ConstraintName, Names(uc.Fields))));
				}
				lines.AddRange(schema.Views.Select(v => string.Format("{0}.{1} view: {2}", schema.SchemaOwner, v.Name, Fields(v.Fields))));
				lines.AddRange(schema.StoredProcedures.Select(p => DescribeProcedure(schema, p, "procedure")));
				lines.AddRange(schema.TableValuedFunctions.Select(p => DescribeProcedure(schema, p, "function")));
				// A schema without sequences gets no line at all, rather than an empty
				// 'sequences:' line.
				if(schema.Sequences.Count > 0)
				{
					lines.Add(string.Format("{0} sequences: {1}", schema.SchemaOwner, string.Join(", ", schema.Sequences.Select(s => s.Name).OrderBy(n => n, StringComparer.Ordinal))));
				}
			}
			return lines;
		}


		private static string DescribeProcedure(DBSchema schema, DBStoredProcedure procedure, string kind)
		{
			// Parameters are ordered by their key in the Parameters collection. Each resultset's
			// fields are wrapped in brackets, and the resultsets are joined with spaces.
			return string.Format("{0}.{1} {2}({3}) resultsets: {4}", schema.SchemaOwner, procedure.Name, kind,
								 string.Join(", ", procedure.Parameters.OrderBy(p => p.Key).Select(p => p.Value.ParameterName + " " + p.Value.DbTypeAsString + " " + p.Value.Direction)),
								 string.Join(" ", procedure.Resultsets.Select(r => "[" + Fields(r.Fields) + "]")));
		}


		private static string Fields(IEnumerable<DBViewField> fields)
		{
			// View and resultset fields show only name and type, ordered by ordinal position.
			return string.Join(", ", fields.OrderBy(f => f.OrdinalPosition).Select(f => f.FieldName + " " + f.DbTypeAsString));
		}


		private static string Names(IEnumerable<DBField> fields)
		{
			// Keeps the field order the key or constraint gives, which matters for composite keys
			// such as (region,dept_no).
			return string.Join(",", fields.Select(f => f.FieldName));
		}
	}
}
