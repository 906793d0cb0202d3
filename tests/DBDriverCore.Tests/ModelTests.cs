/*
 * Exercises the database model: a small catalog is built in code, then saved to XML and read back,
 * fed foreign-key and unique-constraint metadata rows, renamed and undone, checked by its change
 * trackers and turned into a relationship graph. BuildCatalog and AddTable make a new catalog for
 * each call, so no test sees another's edits to the model. ToXml and FromXml are a pair: what the
 * first writes, the second reads into a new catalog bound to the test driver, so a test can
 * compare a catalog with its round-tripped copy.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Exceptions;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.Commands;
using Xunit;

// the command queue is a singleton: tests mustn't run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DBDriverCore.Tests
{
	public class ModelTests
	{
		/// <summary>
		/// xUnit creates a new instance of the class for each test, so each test gets its own
		/// driver, and every type definition in its catalog is created against that driver.
		/// </summary>
		private readonly TestDriver _driver = new TestDriver();

		#region Helpers
		/// <summary>
		/// Catalog 'Cat', schema 'dbo': Customer(Id PK, Name UC), Order(Id PK, CustomerId FK to Customer), procedure GetOrders with a parameter
		/// and a resultset.
		/// </summary>
		private DBCatalog BuildCatalog()
		{
			var catalog = new DBCatalog(TestDriver.ID, "Cat");
			var schema = new DBSchema(catalog, "dbo") { SyncSource = SyncSourceType.Source };
			catalog.Schemas.Add(schema);
			var customer = this.AddTable(schema, "Customer", "Id", "Name");
			var order = this.AddTable(schema, "Order", "Id", "CustomerId");
			// The constraints name their table in AppliesToTable and take field objects looked up
			// by name, so the same field instance sits in both the table and the constraint. The
			// round-trip test checks that this identity survives loading.
			var uc = new DBUniqueConstraint("UC_Customer_Name") { AppliesToTable = customer };
			uc.Fields.Add(customer.FindFieldByName("Name"));
			customer.UniqueConstraints.Add(uc);
			var fk = new DBForeignKeyConstraint("FK_Order_Customer") { AppliesToTable = order, DeleteRuleAction = ForeignKeyRuleAction.Cascade };
			fk.ForeignKeyFields.Add(order.FindFieldByName("CustomerId"));
			fk.PrimaryKeyFields.Add(customer.FindFieldByName("Id"));
			order.ForeignKeyConstraints.Add(fk);

			var proc = new DBStoredProcedure(schema, "GetOrders");
			var parameter = new DBStoredProcedureParameter("@customerId", DBTypeDefinition.Create(TestDriver.Int, _driver, 0, 10, 0)) { OrdinalPosition = 1, Direction = ParameterDirection.Input, ParentStoredProcedure = proc };
			// The key given to Parameters is the same number as the parameter's OrdinalPosition.
			proc.Parameters.Add(1, parameter);
			var resultset = new DBStoredProcedureResultset(proc, "Resultset1");
			resultset.Fields.Add(new DBViewField("OrderId", DBTypeDefinition.Create(TestDriver.Int, _driver, 0, 10, 0)) { ParentView = resultset, OrdinalPosition = 1 });
			proc.AddResultset(resultset);
			schema.StoredProcedures.Add(proc);
			return catalog;
		}

		/// <summary>Adds a table whose first field is an int PK and whose second a nullable varchar(50) (or int when its name ends in Id).</summary>
		private DBTable AddTable(DBSchema schema, string name, string pkField, string otherField)
		{
			var table = new DBTable(schema, name);
			table.Fields.Add(new DBTableField(pkField, DBTypeDefinition.Create(TestDriver.Int, _driver, 0, 10, 0), string.Empty, false, true, 1) { ParentTable = table });
			// The first number given to DBTypeDefinition.Create is the length: the varchar(50)
			// made here reads back with Length 50 in the round-trip test.
			var otherType = otherField.EndsWith("Id") ? DBTypeDefinition.Create(TestDriver.Int, _driver, 0, 10, 0) : DBTypeDefinition.Create(TestDriver.VarChar, _driver, 50, 0, 0);
			table.Fields.Add(new DBTableField(otherField, otherType, string.Empty, true, false, 2) { ParentTable = table });
			schema.Tables.Add(table);
			return table;
		}

		private static string ToXml(DBCatalog catalog)
		{
			var output = new StringWriter();
			// The StringWriter is read only after the using block has disposed the serializer, so
			// the text is taken once writing has finished.
			using(var serializer = new XmlWriterSerializer(output))
			{
				catalog.SerializeToWriter(serializer);
			}
			return output.ToString();
		}

		private DBCatalog FromXml(string xml)
		{
			var catalog = new DBCatalog(TestDriver.ID);
			using(var reader = XmlReader.Create(new StringReader(xml)))
			{
				// MoveToContent skips the XML declaration and whitespace, so the reader stands on
				// the root element before the catalog reads from it.
				reader.MoveToContent();
				catalog.DeserializeFromReader(reader, _driver);
			}
			return catalog;
		}
		#endregion


		[Fact]
		public void CatalogSavedAsXmlIsReadBackEqual()
		{
			var xml = ToXml(this.BuildCatalog());

			var readBack = this.FromXml(xml);

			// Equal text shows that nothing serialized is lost. The Assert.Same checks below go
			// further: references such as the foreign key's PK side must resolve to the loaded
			// objects themselves, not to other instances.
			Assert.Equal(xml, ToXml(readBack));
			var schema = readBack.FindSchemaByName("dbo");
			var customer = schema.FindTableByName("Customer");
			var order = schema.FindTableByName("Order");
			var fk = order.ForeignKeyConstraints.Single();
			Assert.Same(customer, fk.PKSide);
			Assert.Same(order.FindFieldByName("CustomerId"), fk.ForeignKeyFields.Single());
			Assert.Equal(ForeignKeyRuleAction.Cascade, fk.DeleteRuleAction);
			Assert.Equal(new[] { "Id" }, customer.PrimaryKeyFields.Select(f => f.FieldName));
			Assert.Same(customer.FindFieldByName("Name"), customer.UniqueConstraints.Single().Fields.Single());
			Assert.Equal(typeof(string), customer.FindFieldByName("Name").TypeDefinition.DBTypeAsNETType);
			Assert.Equal(50, customer.FindFieldByName("Name").Length);
			var resultset = schema.FindStoredProcedureByName("GetOrders").Resultsets.Single();
			Assert.Equal(0, resultset.IndexInListOfResultsets);
			Assert.Equal("OrderId", resultset.Fields.Single().FieldName);
			Assert.Equal(ProjectElementMapTargetElementType.StoredProcedureResultset, ((IProjectElementMapTargetElement)resultset).ElementType);
		}


		[Fact]
		public void ReadingAForeignKeyToAMissingTableGivesAnXmlReadException()
		{
			// The test takes the foreign key's reference to the Customer.Id field to appear in the
			// XML as dbo:Customer:Id. Pointing it at a table named Missing leaves a reference that
			// no table in the catalog can satisfy.
			var xml = ToXml(this.BuildCatalog()).Replace("dbo:Customer:Id", "dbo:Missing:Id");

			var ex = Assert.Throws<XmlReadException>(() => this.FromXml(xml));
			// The read error is wrapped, and the inner exception carries the detail that quotes
			// the unresolved table name.
			Assert.Contains("'Missing'", ex.InnerException.Message);
		}


		[Fact]
		public void ForeignKeysFromMetaDataAreInsertedWholeOrNotAtAll()
		{
			var catalog = this.BuildCatalog();
			var order = catalog.FindSchemaByName("dbo").FindTableByName("Order");
			var data = new DataTable();
			foreach(var column in new[] { "FK_NAME", "FK_SCHEMA", "PK_SCHEMA", "FK_TABLE", "PK_TABLE", "FK_FIELD", "PK_FIELD", "UPD", "DEL" })
			{
				data.Columns.Add(column, typeof(string));
			}
			// The name has a trailing space, yet FK_New is expected back, so names are expected to
			// be trimmed. The field pair Order.Id to Customer.Id is why the single foreign-key
			// field checked below is Id.
			data.Rows.Add("FK_New ", "dbo", "dbo", "Order", "Customer", "Id", "Id", "NO ACTION", "SET NULL");
			// second constraint: its second field pair doesn't resolve, so it's dropped as a whole.
			data.Rows.Add("FK_Bad", "dbo", "dbo", "Order", "Customer", "CustomerId", "Id", "CASCADE", "CASCADE");
			data.Rows.Add("FK_Bad", "dbo", "dbo", "Order", "Customer", "Unknown", "Name", "CASCADE", "CASCADE");
			// third constraint: schema filtered out.
			data.Rows.Add("FK_Other", "sales", "dbo", "Order", "Customer", "CustomerId", "Id", "CASCADE", "CASCADE");

			// The last argument converts rule text: SET NULL gives SetNull and any other text
			// gives NoAction. FK_New's SET NULL delete rule and NO ACTION update rule are expected
			// back as SetToNULL and None.
			catalog.ObtainAndInsertFkConstraintObjectsFromMetaData(data, "FK_NAME", "FK_SCHEMA", "PK_SCHEMA", "FK_TABLE", "PK_TABLE", "FK_FIELD", "PK_FIELD", "UPD", "DEL",
																   s => s == "SET NULL" ? ForeignKeyRuleAction.SetNull : ForeignKeyRuleAction.NoAction);

			Assert.Equal(new[] { "FK_Order_Customer", "FK_New" }, order.ForeignKeyConstraints.Select(fk => fk.ConstraintName));
			var inserted = order.FindFKConstraintByName("FK_New");
			Assert.Equal(ForeignKeyRuleAction.SetToNULL, inserted.DeleteRuleAction);
			Assert.Equal(ForeignKeyRuleAction.None, inserted.UpdateRuleAction);
			Assert.Same(order.FindFieldByName("Id"), inserted.ForeignKeyFields.Single());
		}


		[Fact]
		public void ForeignKeyWithoutPkSchemaNameInMetaDataIsSkipped()
		{
			var catalog = this.BuildCatalog();
			var order = catalog.FindSchemaByName("dbo").FindTableByName("Order");
			var data = new DataTable();
			foreach(var column in new[] { "FK_NAME", "FK_SCHEMA", "PK_SCHEMA", "FK_TABLE", "PK_TABLE", "FK_FIELD", "PK_FIELD", "UPD", "DEL" })
			{
				data.Columns.Add(column, typeof(string));
			}
			// This row has no PK schema name, which is stored as DBNull. The next row is complete
			// and targets the same tables, so the missing name is the only difference between
			// them.
			data.Rows.Add("FK_NoSchema", "dbo", null, "Order", "Customer", "CustomerId", "Id", "NO ACTION", "NO ACTION");
			data.Rows.Add("FK_New", "dbo", "dbo", "Order", "Customer", "Id", "Id", "NO ACTION", "NO ACTION");

			catalog.ObtainAndInsertFkConstraintObjectsFromMetaData(data, "FK_NAME", "FK_SCHEMA", "PK_SCHEMA", "FK_TABLE", "PK_TABLE", "FK_FIELD", "PK_FIELD", "UPD", "DEL", null);

			Assert.Equal(new[] { "FK_Order_Customer", "FK_New" }, order.ForeignKeyConstraints.Select(fk => fk.ConstraintName));
		}


		[Fact]
		public void UniqueConstraintsFromMetaDataSkipConstraintsWithAFieldListedTwice()
		{
			var catalog = this.BuildCatalog();
			var schema = catalog.FindSchemaByName("dbo");
			var data = new DataTable();
			data.Columns.Add("UC_NAME", typeof(string));
			data.Columns.Add("TABLE", typeof(string));
			data.Columns.Add("FIELD", typeof(string));
			// UC_Order's second field has a trailing space and is expected back as CustomerId.
			// UC_Twice lists CustomerId twice and is expected to be skipped whole.
			data.Rows.Add("UC_Order", "Order", "Id");
			data.Rows.Add("UC_Order", "Order", "CustomerId ");
			data.Rows.Add("UC_Twice", "Order", "CustomerId");
			data.Rows.Add("UC_Twice", "Order", "CustomerId");

			// The method takes the rows grouped per constraint name. Each group is one constraint,
			// and its rows give the table and the fields in order.
			schema.ObtainAndInsertUniqueConstraintObjectsFromMetaData(data.AsEnumerable().GroupBy(r => (string)r["UC_NAME"]), "TABLE", "FIELD");

			var uc = schema.FindTableByName("Order").UniqueConstraints.Single();
			Assert.Equal("UC_Order", uc.ConstraintName);
			Assert.Equal(new[] { "Id", "CustomerId" }, uc.Fields.Select(f => f.FieldName));
		}


		[Fact]
		public void ResultsFetchedWithoutSchemasAreFlattened()
		{
			var resultSets = new DataSet();
			resultSets.Tables.Add(new DataTable("Orders"));
			var result = new SqlExecutionResult();
			result.AddQueryResult(new QueryExecutionResult { ResultSets = resultSets });

			result.FlattenResults();

			// Flattened tables are keyed by 1-based query and resultset numbers, so the first
			// table of the first query is found under Query 1, Resultset 1.
			Assert.Same(resultSets.Tables[0], result.FlattenedResultsetTables["Query 1, Resultset 1"]);
			Assert.Empty(result.FlattenedSchemaTables);
		}


		[Fact]
		public void TableRenameIsUndoneThroughTheCommandQueue()
		{
			var schema = this.BuildCatalog().FindSchemaByName("dbo");
			var customer = schema.FindTableByName("Customer");

			// The rename must update the schema's lookup at once. UndoLastCommand is expected to
			// reverse it, because the rename is the last command queued.
			customer.Name = "Client";
			Assert.Same(customer, schema.FindTableByName("Client"));
			CommandQueueManagerSingleton.GetInstance().UndoLastCommand();

			Assert.Equal("Customer", customer.Name);
			Assert.Same(customer, schema.FindTableByName("Customer"));
			// The undo must also clear the rename tracker, not just restore the name.
			Assert.False(((IDBRenameableElement)customer).IsRenamed);
		}


		[Fact]
		public void ChangeTrackersFlagRenamesAndPrimaryKeyChanges()
		{
			var catalog = this.BuildCatalog();
			var schema = catalog.FindSchemaByName("dbo");
			var customer = schema.FindTableByName("Customer");

			// Three tracked changes are made: a field rename, a schema owner change that the
			// catalog reports as a renamed schema, and taking the only PK field out of the primary
			// key.
			customer.FindFieldByName("Name").FieldName = "FullName";
			schema.SchemaOwner = "sales";
			customer.FindFieldByName("Id").IsPrimaryKey = false;

			var renamedField = (IDBRenameableElement)catalog.GetAllRenamedElements(DBElementType.TableField, string.Empty).Single();
			Assert.Equal("Name", renamedField.OriginalName);
			Assert.Equal("FullName", renamedField.NewName);
			Assert.Equal("dbo", ((IDBRenameableElement)catalog.GetAllRenamedElements(DBElementType.Schema, string.Empty).Single()).OriginalName);
			// the only PK field left the PK: the PK constraint is to be dropped.
			Assert.Same(customer, catalog.GetAllElementsMarkedForDeletion(DBElementType.PrimaryKeyConstraint, string.Empty).Single());
		}


		[Fact]
		public void NewFieldCreatedAsPkJoinsThePrimaryKey()
		{
			var customer = this.BuildCatalog().FindSchemaByName("dbo").FindTableByName("Customer");

			LogNode resultNode;
			// The new field is created as a primary key field. No log node is expected back, and
			// the field joins the existing key after Id instead of replacing it.
			var code = customer.CreateNewField(_driver, "Code", typeof(string), 10, 0, 0, false, true, -1, out resultNode);

			Assert.Null(resultNode);
			Assert.True(code.IsPrimaryKey);
			Assert.Equal(new[] { "Id", "Code" }, customer.PrimaryKeyFields.Select(f => f.FieldName));
		}


		[Fact]
		public void LocalSyncSourceOverrideDoesntRequireDDL()
		{
			var catalog = this.BuildCatalog();
			// The post-DDL actions bring the newly built catalog to a state where no DDL export is
			// required, which gives the baseline for the check after the override.
			catalog.PerformPostDDLSQLExportActions();
			Assert.False(catalog.CheckIfDDLSQLExportActionIsRequired(true));

			// A local override changes the schema's effective sync source, but it is expected not
			// to make a DDL export required on its own.
			catalog.FindSchemaByName("dbo").LocalOverrideSyncSource = SyncSourceType.TargetWillBeAltered;

			Assert.Equal(SyncSourceType.TargetWillBeAltered, catalog.FindSchemaByName("dbo").EffectiveSyncSource);
			Assert.False(catalog.CheckIfDDLSQLExportActionIsRequired(true));
		}


		[Fact]
		public void RemovingDuplicateUniqueConstraintsKeepsTheFirstIntact()
		{
			var customer = this.BuildCatalog().FindSchemaByName("dbo").FindTableByName("Customer");
			var first = customer.UniqueConstraints.Single();
			var duplicate = new DBUniqueConstraint("UC_Duplicate") { AppliesToTable = customer };
			duplicate.Fields.Add(customer.FindFieldByName("Name"));
			customer.UniqueConstraints.Add(duplicate);

			// The duplicate covers the same single field, Name. The first constraint must stay
			// with its field, and one error-log entry must name the removed duplicate.
			customer.RemoveDuplicateUniqueConstraints();

			Assert.Same(first, customer.UniqueConstraints.Single());
			Assert.Equal("Name", first.Fields.Single().FieldName);
			Assert.Contains("UC_Duplicate", customer.ContainingSchema.ErrorLog.Single().ErrorDescription);
		}


		[Fact]
		public void PkConstraintNameChangeIsReportedAsOftenAfterLoading()
		{
			var catalog = this.BuildCatalog();
			// The lambda subscribes to the Customer table's PropertyChanged, sets PkConstraintName
			// once and counts the notifications for that property. Comparing a built catalog with
			// a loaded one shows whether loading changes that count.
			Func<DBCatalog, int> countReports = c =>
				{
					var customer = c.FindSchemaByName("dbo").FindTableByName("Customer");
					int reported = 0;
					customer.PropertyChanged += (s, e) => reported += e.PropertyName == "PkConstraintName" ? 1 : 0;
					customer.PkConstraintName = "PK_Customer";
					return reported;
				};

			Assert.Equal(countReports(catalog), countReports(this.FromXml(ToXml(this.BuildCatalog()))));
		}


		[Fact]
		public void RelationshipModelHoldsAnEdgePerValidForeignKey()
		{
			// The fixture has one foreign key, so one edge is expected: from Order, the FK side,
			// to Customer, many-to-one, with the two tables as the only vertices.
			var graph = this.BuildCatalog().RetrieveRelationshipModel();

			var edge = (NormalDBRelationshipEdge)graph.Edges.Single();
			Assert.Equal("Order", edge.StartVertex.Name);
			Assert.Equal("Customer", edge.EndVertex.Name);
			Assert.Equal(DBRelationshipType.ManyToOne, edge.RelationshipType);
			Assert.Equal(2, graph.Vertices.Count());
		}
	}
}
