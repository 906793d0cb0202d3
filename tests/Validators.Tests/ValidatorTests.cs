/*
 * Loads small designer projects built from one XML template and runs framework validators (Entity
 * Framework versions, LINQ to SQL, NHibernate and the product's own) on them. Tests check the
 * boolean result and the messages dispatched during the call, and also cover load errors, a
 * correction, and save/reload round trips. Build fills the template's placeholders and marker
 * comments; Load writes the text to a temp file and loads it. Validate listens on the message
 * manager singleton only for one call. The core state singleton is initialised once in the static
 * constructor, before any test loads a project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using Xunit;

// the core state and the message manager are singletons: tests mustn't run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Validators.Tests
{
	public class ValidatorTests
	{
		/// <summary>
		/// Driver IDs written into DriverID attributes and compared by IntType, Build and the
		/// tests.
		/// </summary>
		private const string SqlServerID = "2D18D138-1DD2-467E-86CC-4838250611AE";
		private const string AccessID = "4F77DEE6-918E-4a53-8B3B-A076B00A3E0D";
		private const string PostgreSqlID = "88EBFD8C-CBDD-4452-88AF-1C99E41A123F";

		/// <summary>
		/// Customer(Id, Name) 1:n Order(Id, CustomerId), mapped onto the tables Customer and Order of schema dbo of the database $DRIVER.
		/// The $-placeholders and the marker comments are where the tests put their variations.
		/// </summary>
		private const string BaseProject = @"<Project Name='T'>
	<Setting Name='ProviderManifestTokenValue' Value='2008' /><!--settings-->
	<TypeShortcuts><TypeShortcut Name='Weekday' Type='System.DayOfWeek' /></TypeShortcuts><!--valueTypes-->
	<Entities>
		<Entity Name='Customer'$CUSTOMER><Field Name='Id' Type='int' Identifying='true' /><Field Name='Name' Type='string' /><!--customerFields--></Entity>
		<Entity Name='Order'><Field Name='Id' Type='$ORDERID' Identifying='true' /><Field Name='CustomerId' Type='int' /></Entity><!--entities-->
	</Entities>
	<Relationships>
		<Relationship ID='CO' Type='OneToMany' Start='Customer' End='Order' StartNavigator='Orders' EndNavigator='Customer'><FieldPair Pk='Id' Fk='CustomerId' /></Relationship><!--relationships-->
	</Relationships><!--elements-->
	<Databases>
		<Database DriverID='$DRIVER'>
			<Catalog Name='Cat'><Schemas><Schema Name='dbo'>
				<Tables>
					<Table Name='Customer'><Fields><Field Name='Id' Ordinal='1' IsPrimaryKey='true' DbType='$INT' /><Field Name='Name' Ordinal='2' DbType='$VARCHAR' Length='50' /></Fields></Table>
					<Table Name='Order'><Fields><Field Name='Id' Ordinal='1' IsPrimaryKey='true' DbType='$INT' /><Field Name='CustomerId' Ordinal='2' DbType='$INT' /></Fields></Table><!--tables-->
				</Tables><!--schema-->
			</Schema></Schemas></Catalog>
			<Mappings>
				<Mapping Element='Entity' Name='Customer' Schema='dbo' Target='Customer'><FieldMapping Field='Id' Target='Id' /><FieldMapping Field='Name' Target='Name' /></Mapping>
				<Mapping Element='Entity' Name='Order' Schema='dbo' Target='Order'><FieldMapping Field='Id' Target='Id' /><FieldMapping Field='CustomerId' Target='CustomerId' /></Mapping><!--mappings-->
			</Mappings>
		</Database><!--databases-->
	</Databases>
</Project>";

		/// <summary>
		/// Runs once, before the first test of the class.
		/// </summary>
		static ValidatorTests()
		{
			// the drivers next to the tests (SQL Server, Access, PostgreSQL), as the designer loads them.
			CoreStateSingleton.GetInstance().Initialize(AppDomain.CurrentDomain.BaseDirectory, null, null, null);
		}


		#region Helpers
		/// <summary>
		/// Makes the text of a test project from BaseProject for the database specified: each pair (marker, text) inserts the text before
		/// the marker comment, or replaces the $-placeholder.
		/// </summary>
		private static string Build(string driverID, params string[] markersAndTexts)
		{
			// $DRIVER is replaced first. Pairs are then applied in order, and leftover
			// placeholders get their defaults last.
			var xml = BaseProject.Replace("$DRIVER", driverID);
			// Works on pairs, so the array must have an even length; an odd count makes
			// markersAndTexts[i + 1] throw.
			for(int i = 0; i < markersAndTexts.Length; i += 2)
			{
				var marker = markersAndTexts[i];
				// A $-marker replaces its placeholder. Any other marker gets the text inserted
				// just before its comment, and the comment is kept, so later pairs with the same
				// marker append after earlier ones.
				xml = marker.StartsWith("$") ? xml.Replace(marker, markersAndTexts[i + 1]) : xml.Replace("<!--" + marker + "-->", markersAndTexts[i + 1] + "<!--" + marker + "-->");
			}
			// Defaults come after the pairs, so a pair can override one. For example, "$ORDERID",
			// "byte[]" leaves no $ORDERID for the default "int" to replace. Inserted text that
			// contains $INT, like the stored procedure in one test, also gets the driver's type.
			return xml.Replace("$CUSTOMER", string.Empty).Replace("$ORDERID", "int").Replace("$INT", IntType(driverID)).Replace("$VARCHAR", driverID == AccessID ? "11" : "22");
		}

		/// <summary>
		/// The DB type number of the 32-bit integer type of the driver specified (SqlDbTypes.Int, AccessDbTypes.LongInteger, PostgreSQL's int4).
		/// </summary>
		private static string IntType(string driverID)
		{
			// Any driver other than SQL Server or Access gets "9", including PostgreSQL.
			return driverID == SqlServerID ? "8" : driverID == AccessID ? "6" : "9";
		}

		/// <summary>
		/// A second database with the table Customer, onto which the entity Customer is mapped.
		/// </summary>
		private static string SecondDatabase(string driverID)
		{
			// Only a Customer table with an Id column, in catalog Other, with just the entity
			// Customer mapped onto it.
			return "<Database DriverID='" + driverID + "'><Catalog Name='Other'><Schemas><Schema Name='dbo'><Tables><Table Name='Customer'><Fields>" +
				   "<Field Name='Id' Ordinal='1' IsPrimaryKey='true' DbType='" + IntType(driverID) + "' /></Fields></Table></Tables></Schema></Schemas></Catalog>" +
				   "<Mappings><Mapping Element='Entity' Name='Customer' Schema='dbo' Target='Customer'><FieldMapping Field='Id' Target='Id' /></Mapping></Mappings></Database>";
		}

		private static Project Load(string projectXml)
		{
			// Project.Load reads from a path, so the XML goes through a temp file. The finally
			// deletes it even when loading throws, and the ProjectFileException still reaches the
			// test.
			var file = Path.GetTempFileName();
			try
			{
				File.WriteAllText(file, projectXml);
				return Project.Load(file);
			}
			finally
			{
				File.Delete(file);
			}
		}

		/// <summary>
		/// Runs the validator on the project, collecting the messages it dispatches.
		/// </summary>
		private static bool Validate(FrameworkValidatorBase validator, Project project, out List<CorrectableMessage> messages)
		{
			var collected = new List<CorrectableMessage>();
			Action<CorrectableMessage> collector = collected.Add;
			// The handler is added just before the call and removed in the finally, so messages
			// from other tests or later calls don't end up in this list.
			MessageManagerSingleton.GetInstance().MessageDispatched += collector;
			try
			{
				return validator.Validate(project);
			}
			finally
			{
				MessageManagerSingleton.GetInstance().MessageDispatched -= collector;
				messages = collected;
			}
		}

		private static string FindRepositoryFile(string relativePath)
		{
			// Walks up from the test output folder to the first folder that holds BackEnd.sln and
			// resolves the path there. It throws FileNotFoundException once it passes the root.
			for(var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
			{
				if(File.Exists(Path.Combine(folder.FullName, "BackEnd.sln")))
				{
					return Path.Combine(folder.FullName, relativePath);
				}
			}
			throw new FileNotFoundException(relativePath);
		}
		#endregion


		[Fact]
		public void ExampleProjectLoadsValidatesAndSurvivesSaving()
		{
			var project = Project.Load(FindRepositoryFile("examples/DesignerHost/Example.elderiaproj"));
			List<CorrectableMessage> messages;
			// The product's validator accepts the example with no messages. NHibernate rejects it
			// with an error naming the m:n relationship.
			Assert.True(Validate(new BRINENOR.Frameworks.Validation.EldeRiaPro.FrameworkValidator(), project, out messages));
			Assert.Empty(messages);
			Assert.False(Validate(new BRINENOR.Frameworks.Validation.NHibernate.FrameworkValidator(), project, out messages));
			Assert.Contains(messages, m => m.IsError && m.MessageText.Contains("'Customer.Departments - Department.Customers (m:n)'"));

			var file = Path.GetTempFileName();
			project.Save(file);
			var reloaded = Project.Load(file);
			File.Delete(file);
			// After a save and reload, each entity must keep its name and its count of identifying
			// fields, NorthEmployee must keep its supertype, and the first driver's mappings must
			// keep their elements and targets.
			Assert.Equal(project.GetAllEntities().Select(e => e.FullName + ":" + e.IdentifyingFields.Count()), reloaded.GetAllEntities().Select(e => e.FullName + ":" + e.IdentifyingFields.Count()));
			Assert.Equal("Employee", reloaded.FindEntityByFullName("NorthEmployee").GetSuperType().Name);
			Assert.Equal(project.MappingData.MappingDataPerDriverID[0].GetAllMappings().Select(m => m.MappedElement.FullName + "->" + m.MappedTarget.FullNameWithCatalog),
						 reloaded.MappingData.MappingDataPerDriverID[0].GetAllMappings().Select(m => m.MappedElement.FullName + "->" + m.MappedTarget.FullNameWithCatalog));
		}


		/// <summary>
		/// Each row adds a reference to an entity or table that doesn't exist. Loading must fail
		/// with a message that names it and gives a line number.
		/// </summary>
		[Theory]
		[InlineData("<Relationship ID='CI' Type='OneToMany' Start='Customer' End='Invoice'><FieldPair Pk='Id' Fk='Id' /></Relationship>", "relationships", "the entity 'Invoice' isn't in the project")]
		[InlineData("<Mapping Element='Entity' Name='Invoice' Schema='dbo' Target='Order' />", "mappings", "the entity 'Invoice' isn't in the project")]
		[InlineData("<Mapping Element='Entity' Name='Order' Schema='dbo' Target='Invoice' />", "mappings", "has no Table 'Invoice'")]
		public void ProjectFileNamingAMissingElementGivesALoadError(string text, string marker, string expected)
		{
			var ex = Assert.Throws<ProjectFileException>(() => Load(Build(SqlServerID, marker, text)));
			Assert.Contains(expected, ex.Message);
			Assert.Matches(@"line \d+:", ex.Message);
		}


		/// <summary>
		/// Each row gives the expected result of v1, v4, v5 and v6 in that order. For example, an
		/// enum field fails v1 and v4 but passes v5 and v6, and an empty manifest token fails all
		/// four.
		/// </summary>
		[Theory]
		[InlineData("none", true, true, true, true)]
		[InlineData("enum", false, false, true, true)]
		[InlineData("binaryPk", false, true, true, true)]
		[InlineData("tvfCall", false, false, true, true)]
		[InlineData("noManifestToken", false, false, false, false)]
		public void EntityFrameworkChainAllowsWhatEachVersionAllows(string fault, bool v1, bool v4, bool v5, bool v6)
		{
			var xml = fault == "enum" ? Build(SqlServerID, "customerFields", "<Field Name='Day' Type='Weekday' />")
					: fault == "binaryPk" ? Build(SqlServerID, "$ORDERID", "byte[]")
					: fault == "tvfCall" ? Build(SqlServerID, "elements", "<TvfCalls><TvfCall Name='OrdersOf' ReturnEntity='Order' /></TvfCalls>")
					: fault == "noManifestToken" ? Build(SqlServerID, "$CUSTOMER", string.Empty).Replace("Value='2008'", "Value=''")
					: Build(SqlServerID);
			var validators = new FrameworkValidatorBase[]
							 {
								 new BRINENOR.Frameworks.Validation.EntityFrameworkv1.FrameworkValidator(), new BRINENOR.Frameworks.Validation.EntityFrameworkv4.FrameworkValidator(),
								 new BRINENOR.Frameworks.Validation.EntityFrameworkv5.FrameworkValidator(), new BRINENOR.Frameworks.Validation.EntityFrameworkv6.FrameworkValidator()
							 };
			// Every validator gets a project of its own, loaded from the same XML.
			var results = validators.Select(v => { List<CorrectableMessage> messages; return Validate(v, Load(xml), out messages); }).ToArray();
			Assert.Equal(new[] { v1, v4, v5, v6 }, results);
		}


		[Fact]
		public void EntityFrameworkv6WarnsAboutRelationshipsWithoutNavigators()
		{
			// Removes both navigators of the Customer-Order relationship. v5 says nothing, while
			// v6 still passes but reports exactly one message, EF0004.
			var project = Load(Build(SqlServerID).Replace("StartNavigator='Orders' EndNavigator='Customer'", string.Empty));
			List<CorrectableMessage> messages;
			Assert.True(Validate(new BRINENOR.Frameworks.Validation.EntityFrameworkv5.FrameworkValidator(), project, out messages));
			Assert.Empty(messages);
			Assert.True(Validate(new BRINENOR.Frameworks.Validation.EntityFrameworkv6.FrameworkValidator(), project, out messages));
			Assert.Equal("EF0004", Assert.Single(messages).MessageCode);
		}


		[Fact]
		public void LinqToSqlReportsTargetPerEntityHierarchiesAndIgnoresOtherDatabases()
		{
			List<CorrectableMessage> messages;
			var validator = new BRINENOR.Frameworks.Validation.LinqToSql.FrameworkValidator();
			Assert.True(Validate(validator, Load(Build(SqlServerID)), out messages));
			Assert.Empty(messages);

			// a target-per-entity pair and a target-per-entity-hierarchy pair; only the first is reported, for each of its entities.
			var project = Load(Build(SqlServerID, "$CUSTOMER", " InheritanceType='TargetPerEntity'",
									 "entities", "<Entity Name='GoldCustomer' SuperType='Customer' InheritanceType='TargetPerEntity' />" +
												 "<Entity Name='BigOrder' SuperType='Order' InheritanceType='TargetPerEntityHierarchy' />",
									 "databases", SecondDatabase(PostgreSqlID)));
			// Order has no placeholder for its inheritance type, so it is set on the loaded
			// project.
			project.FindEntityByFullName("Order").InheritanceType = BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.InheritanceHierarchyType.TargetPerEntityHierarchy;
			Assert.False(Validate(validator, project, out messages));
			// Picks the messages about 'Target per Entity' and takes the entity name between the
			// first pair of quotes. Only the two entities of the target-per-entity pair are
			// reported.
			Assert.Equal(new[] { "Customer", "GoldCustomer" }, messages.Where(m => m.MessageText.Contains("'Target per Entity'")).Select(m => m.MessageText.Split('\'')[1]).OrderBy(n => n));
			// Exactly one message is not an error: the note, with an empty code, that the
			// PostgreSQL database is ignored.
			var ignored = Assert.Single(messages, m => !m.IsError);
			Assert.Equal(string.Empty, ignored.MessageCode);
			Assert.Contains("database 'PostgreSql' are ignored", ignored.MessageText);
		}


		[Fact]
		public void EldeRiaProCorrectionCreatesTheMissingStoredProcedureCall()
		{
			var validator = new BRINENOR.Frameworks.Validation.EldeRiaPro.FrameworkValidator();
			// A stored procedure with one parameter and a typed view mapped onto its resultset,
			// but no call for it. Its $INT types are resolved by Build's last step.
			var project = Load(Build(SqlServerID,
									 "schema", "<StoredProcedures><StoredProcedure Name='GetOrders' NumberOfResultsets='1'><Parameters><Parameter Name='customerId' Direction='1' Ordinal='1' DbType='$INT' /></Parameters>" +
											   "<Resultsets><Resultset Name='Resultset1'><Fields><Field Name='OrderId' Ordinal='0' DbType='$INT' /></Fields></Resultset></Resultsets></StoredProcedure></StoredProcedures>",
									 "elements", "<TypedViews><TypedView Name='OrderIds'><Field Name='OrderId' Type='int' /></TypedView></TypedViews>",
									 "mappings", "<Mapping Element='TypedView' Name='OrderIds' Schema='dbo' Target='GetOrders' TargetType='StoredProcedureResultset' Resultset='Resultset1'>" +
												 "<FieldMapping Field='OrderId' Target='OrderId' /></Mapping>"));
			List<CorrectableMessage> messages;
			Assert.False(Validate(validator, project, out messages));
			// One message with one correction; performing it must succeed.
			var correction = Assert.Single(Assert.Single(messages).Corrections);
			Assert.True(correction.Perform());

			var call = Assert.Single(project.SPCalls);
			Assert.Equal("GetOrders", call.Name);
			// The call created by the correction gets one field, named CustomerId, for the
			// parameter customerId.
			Assert.Equal("CustomerId", Assert.Single(call.Fields).Name);
			Assert.True(Validate(validator, project, out messages));
			Assert.Empty(messages);
			var file = Path.GetTempFileName();
			project.Save(file);
			var reloaded = Project.Load(file);
			File.Delete(file);
			// After a reload, the call's mapping still targets the procedure in catalog Cat,
			// schema dbo.
			Assert.Equal("Cat.dbo.GetOrders", Assert.Single(reloaded.GetAllSPCallsWithTheirMappingsForDatabase(SqlServerID)).Value.MappedTarget.FullNameWithCatalog);
		}


		/// <summary>
		/// A null expected message means no messages at all. Otherwise exactly one message must
		/// contain the text, even when validation passes, as in oneNavigator.
		/// </summary>
		[Theory]
		[InlineData("noPk", false, "has no identifying fields")]
		[InlineData("readOnlyNoPk", true, null)]
		[InlineData("valueType", false, "value type 'Address'")]
		[InlineData("valueTypeInlined", true, null)]
		[InlineData("mixedInheritance", false, "mixes the inheritance types")]
		[InlineData("splitOff", false, "its field 'Note' isn't optional")]
		[InlineData("splitOffOptional", true, null)]
		[InlineData("oneNavigator", true, "has one navigator which is empty")]
		public void EldeRiaProAppliesTheSharedRules(string fault, bool expectedResult, string expectedMessage)
		{
			const string valueType = "<ValueTypes><ValueType Name='Address'><Field Name='City' Type='string' /></ValueType></ValueTypes>";
			const string splitOff = "<Entity Name='CustomerNote'><Field Name='Id' Type='int' Identifying='true' /><Field Name='Note' Type='string'$OPT /></Entity>";
			const string splitOffMapping = "<Mapping Element='Entity' Name='CustomerNote' Schema='dbo' Target='Customer'><FieldMapping Field='Id' Target='Id' /><FieldMapping Field='Note' Target='Name' /></Mapping>";
			const string oneToOne = "<Relationship ID='CN' Type='OneToOne' Start='Customer' End='CustomerNote' StartIsPkSide='true' StartNavigator='Note' EndNavigator='Customer'><FieldPair Pk='Id' Fk='Id' /></Relationship>";
			string xml;
			switch(fault)
			{
				case "noPk":
				case "readOnlyNoPk":
					// Log has no identifying field; marking it read-only with
					// ActionCombination='Read' makes that acceptable.
					xml = Build(SqlServerID, "entities", "<Entity Name='Log'" + (fault == "readOnlyNoPk" ? " ActionCombination='Read'" : string.Empty) + "><Field Name='Text' Type='string' /></Entity>");
					break;
				case "valueType":
				case "valueTypeInlined":
					// The settings pair inserts an empty string unless the value type is inlined,
					// which leaves the template as it was.
					xml = Build(SqlServerID, "valueTypes", valueType, "customerFields", "<Field Name='Address' Type='Address' />",
								"settings", fault == "valueTypeInlined" ? "<Setting Name='InlineValueTypedFields' Value='true' />" : string.Empty);
					break;
				case "mixedInheritance":
					xml = Build(SqlServerID, "$CUSTOMER", " InheritanceType='TargetPerEntityHierarchy'", "entities", "<Entity Name='GoldCustomer' SuperType='Customer' InheritanceType='TargetPerEntity' />");
					break;
				case "splitOff":
				case "splitOffOptional":
					// CustomerNote shares the Customer table with Customer, its Note mapped onto
					// Name, in a 1:1 on Id. Without Optional='true' on Note this is an error.
					xml = Build(SqlServerID, "entities", splitOff.Replace("$OPT", fault == "splitOffOptional" ? " Optional='true'" : string.Empty), "relationships", oneToOne, "mappings", splitOffMapping);
					break;
				case "oneNavigator":
					// Removes only the end navigator, leaving the relationship with one navigator.
					xml = Build(SqlServerID).Replace("EndNavigator='Customer'", string.Empty);
					break;
				default:
					xml = Build(SqlServerID);
					break;
			}
			List<CorrectableMessage> messages;
			Assert.Equal(expectedResult, Validate(new BRINENOR.Frameworks.Validation.EldeRiaPro.FrameworkValidator(), Load(xml), out messages));
			if(expectedMessage == null)
			{
				Assert.Empty(messages);
			}
			else
			{
				Assert.Contains(expectedMessage, Assert.Single(messages).MessageText);
			}
		}


		[Theory]
		[InlineData(SqlServerID, null, true, null)]
		[InlineData(AccessID, null, true, "NH0001 warning")]
		[InlineData(SqlServerID, AccessID, false, "NH0001 error")]
		[InlineData(SqlServerID, "nameConflict", false, "conflict")]
		public void NHibernateAcceptsAccessOnlyAloneAndReportsNameConflicts(string driverID, string extra, bool expectedResult, string expectedMessage)
		{
			// SQL Server project plus a second Access database, which turns NH0001 into an error;
			// Access alone only gives a warning.
			var xml = extra == AccessID ? Build(driverID, "databases", SecondDatabase(AccessID))
					: extra == "nameConflict" ? Build(driverID, "customerFields", "<Field Name='orders' Type='int' />")
					: Build(driverID);
			List<CorrectableMessage> messages;
			Assert.Equal(expectedResult, Validate(new BRINENOR.Frameworks.Validation.NHibernate.FrameworkValidator(), Load(xml), out messages));
			// Each message becomes its code plus " error" or " warning", or "conflict" when the
			// code is empty. The whole sequence must equal the expected one.
			Assert.Equal(expectedMessage == null ? new string[0] : new[] { expectedMessage },
						 messages.Select(m => m.MessageCode.Length > 0 ? m.MessageCode + (m.IsError ? " error" : " warning") : "conflict"));
		}
	}
}
