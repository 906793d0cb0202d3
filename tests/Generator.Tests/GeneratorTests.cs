/*
 * Runs whole generation cycles through DesignerHost's GenerateCommand and checks the written
 * files, plus one test that drives the TDL parser directly. Each test instance gets its own
 * temporary folder. The constructor copies the example templates into it and writes the small
 * project file. A test then adds or rewrites presets and templates there, calls Generate, and
 * reads the results back from the Output folder. Dispose removes the whole folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRINENOR.EldeRia.Pro.TDLParser;
using DesignerHost;
using Xunit;

// the core state is a singleton and the template engine caches per driver: tests mustn't run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Generator.Tests
{
	/// <summary>
	/// Runs code generation cycles as DesignerHost's generate command does, with the example templates, over a small project:
	/// Customer 1:n Order.
	/// </summary>
	public class GeneratorTests : IDisposable
	{
		/// <summary>
		/// Customer has an optional string field and Order has an optional double field, so the
		/// assertions can check both kinds of optional field. The relationship pairs Customer.Id
		/// with Order.CustomerId.
		/// </summary>
		private const string SmallProject = @"<Project Name='Shop'>
	<Entities>
		<Entity Name='Customer'><Field Name='Id' Type='int' Identifying='true' /><Field Name='Name' Type='string' /><Field Name='Notes' Type='string' Optional='true' /></Entity>
		<Entity Name='Order'><Field Name='OrderId' Type='int' Identifying='true' /><Field Name='CustomerId' Type='int' /><Field Name='Weight' Type='double' Optional='true' /></Entity>
	</Entities>
	<Relationships>
		<Relationship ID='CO' Type='OneToMany' Start='Customer' End='Order' StartNavigator='Orders' EndNavigator='Customer'><FieldPair Pk='Id' Fk='CustomerId' /></Relationship>
	</Relationships>
</Project>";

		/// <summary>
		/// xUnit creates a new instance for each test, so each test works in its own folder named
		/// with a new GUID.
		/// </summary>
		private readonly string _folder;
		private readonly string _templates;
		private readonly string _projectFile;
		private readonly string _output;


		public GeneratorTests()
		{
			// The "N" format writes the GUID as 32 digits with no dashes, which keeps the folder
			// name to plain characters.
			_folder = Path.Combine(Path.GetTempPath(), "GeneratorTests" + Guid.NewGuid().ToString("N"));
			_templates = Path.Combine(_folder, "Templates");
			_output = Path.Combine(_folder, "Output");
			Directory.CreateDirectory(_templates);
			// The templates are copied rather than used in place so that tests can overwrite them
			// without changing the repository's examples.
			string exampleTemplates = Path.Combine(FindRepositoryRoot(), "examples", "DesignerHost", "Templates");
			// Directory.GetFiles returns only the top-level files, so subfolders of the example
			// template folder are not copied.
			foreach(string file in Directory.GetFiles(exampleTemplates))
			{
				File.Copy(file, Path.Combine(_templates, Path.GetFileName(file)));
			}
			// The project is written after the templates so that every preset in the folder can
			// refer to it by this fixed path.
			_projectFile = Path.Combine(_folder, "Shop.elderiaproj");
			File.WriteAllText(_projectFile, SmallProject);
		}


		public void Dispose()
		{
			// The recursive delete also removes the Output folder and any presets a test wrote.
			Directory.Delete(_folder, true);
		}


		[Fact]
		public void Generate_WritesClassAndDescriptionPerEntityAndProjectFile()
		{
			// An exit code of 0 is the command's success result. The log is discarded here.
			Assert.Equal(0, Generate("Example.preset", out _));

			string customerClass = ReadOutput("EntityClasses", "Customer.cs");
			Assert.Contains("public partial class Customer", customerClass);
			Assert.Contains("public System.Int32 Id { get; set; }", customerClass);
			// Notes is an optional string but stays System.String, while the optional double
			// Weight becomes System.Double?, so only value types get the nullable marker.
			Assert.Contains("public System.String Notes { get; set; }", customerClass);
			Assert.Contains("public System.Double? Weight { get; set; }", ReadOutput("EntityClasses", "Order.cs"));

			string customerInfo = ReadOutput("EntityInfo", "CustomerInfo.cs");
			Assert.Contains("\"Id: System.Int32 (primary key)\"", customerInfo);
			Assert.Contains("\"Notes: System.String (optional)\"", customerInfo);
			Assert.Contains("\"1:n Order via Orders\"", customerInfo);
			Assert.Contains("\"m:1 Customer via Customer\"", ReadOutput("EntityInfo", "OrderInfo.cs"));

			string projectFile = ReadOutput("Shop.csproj");
			// Backslashes are turned into forward slashes so the assertion holds whichever
			// separator the project file template writes.
			Assert.Contains("Include=\"EntityClasses/Order.cs\"", projectFile.Replace('\\', '/'));
			Assert.Contains("Include=\"EntityInfo/CustomerInfo.cs\"", projectFile.Replace('\\', '/'));
		}


		[Fact]
		public void Generate_KeepsUserCodeRegionsOfExistingFiles()
		{
			Assert.Equal(0, Generate("Example.preset", out _));
			// Code added inside the user code region of generated files must survive the second
			// generation run.
			AddToRegion(Path.Combine(_output, "EntityClasses", "Customer.cs"), "\t\tpublic int KeptInClass;");
			AddToRegion(Path.Combine(_output, "EntityInfo", "CustomerInfo.cs"), "\t\tpublic static int KeptInInfo;");

			Assert.Equal(0, Generate("Example.preset", out _));

			Assert.Contains("public int KeptInClass;", ReadOutput("EntityClasses", "Customer.cs"));
			Assert.Contains("public static int KeptInInfo;", ReadOutput("EntityInfo", "CustomerInfo.cs"));
			// User code regions belong to each file, so Order's regenerated file must not pick up
			// text added to Customer's files.
			Assert.DoesNotContain("KeptIn", ReadOutput("EntityClasses", "Order.cs"));
		}


		[Fact]
		public void Generate_ElementFilterLimitsOutput()
		{
			// The filter expression matches only the entity named Order, and this preset uses the
			// LPT-based DotNetTemplateEngine performer.
			WritePreset("Filtered.preset", "<parameter name=\"elementFilter\" value='Name == \"Order\"'/>", "Example_EntityClass", "DotNetTemplateEngine", "BRINENOR.EldeRia.Pro.LptParser");

			Assert.Equal(0, Generate("Filtered.preset", out _));

			// Customer.cs must be absent, so EntityClasses holds exactly one file.
			Assert.Equal(new[] { "Order.cs" }, Directory.GetFiles(Path.Combine(_output, "EntityClasses")).Select(Path.GetFileName).ToArray());
		}


		[Fact]
		public void Generate_TemplateWithSyntaxError_FailsTheTaskWithTheEnginesError()
		{
			File.WriteAllText(Path.Combine(_templates, "EntityInfo.template"), "class <[NameCurrentEntity]>\n<[Foreach EntityField]>\nx\n");
			WritePreset("Tdl.preset", string.Empty, "Example_EntityInfo", "CodeEmitter", "BRINENOR.EldeRia.Pro.TaskPerformers");
			WritePreset("Lpt.preset", string.Empty, "Example_EntityClass", "DotNetTemplateEngine", "BRINENOR.EldeRia.Pro.LptParser");

			// A template error makes the command return 1, and the engine's message reaches the
			// log.
			Assert.Equal(1, Generate("Tdl.preset", out string tdlLog));
			Assert.Contains("Template 'Example_EntityInfo', line 2: the statement '<[ Foreach EntityField ]>' isn't closed.", tdlLog);
			// The expression `1 +` is incomplete, so compiling the LPT template fails.
			File.WriteAllText(Path.Combine(_templates, "EntityClass.lpt"), "class <%=Entity.Name%> { <%= 1 + %> }");
			Assert.Equal(1, Generate("Lpt.preset", out string lptLog));
			Assert.Contains("Compilation of templates threw errors", lptLog);
			// The assertion passes when EntityClasses either does not exist or is empty, that is,
			// when no output was written after the failure.
			Assert.False(Directory.Exists(Path.Combine(_output, "EntityClasses")) && Directory.GetFiles(Path.Combine(_output, "EntityClasses")).Any());
		}


		[Fact]
		public void Generate_TdlCallByUCReference_WritesTheFieldsOnlyForManyToOneRelationshipsSeenFromTheFkSide()
		{
			// Order and Employee each have a unique constraint on CustomerId, the foreign key to
			// Customer.Id. Order reaches it through a 1:n relationship started at Customer, and
			// Employee through an m:1 relationship started at Employee. Customer's constraint
			// covers Name, which is no foreign key.
			File.WriteAllText(_projectFile, @"<Project Name='Shop'>
	<Entities>
		<Entity Name='Customer'><Field Name='Id' Type='int' Identifying='true' /><Field Name='Name' Type='string' /><UniqueConstraint Name='UcName'><FieldRef Name='Name' /></UniqueConstraint></Entity>
		<Entity Name='Order'><Field Name='OrderId' Type='int' Identifying='true' /><Field Name='CustomerId' Type='int' /><UniqueConstraint Name='UcCustomer'><FieldRef Name='CustomerId' /></UniqueConstraint></Entity>
		<Entity Name='Employee'><Field Name='EmployeeId' Type='int' Identifying='true' /><Field Name='CustomerId' Type='int' /><UniqueConstraint Name='UcCustomer'><FieldRef Name='CustomerId' /></UniqueConstraint></Entity>
	</Entities>
	<Relationships>
		<Relationship Type='OneToMany' Start='Customer' End='Order' StartNavigator='Orders' EndNavigator='Customer'><FieldPair Pk='Id' Fk='CustomerId' /></Relationship>
		<Relationship Type='ManyToOne' Start='Employee' End='Customer' StartNavigator='Customer' EndNavigator='Employees'><FieldPair Pk='Id' Fk='CustomerId' /></Relationship>
	</Relationships>
</Project>");
			// For each unique constraint, the template writes the m:1 related entities and then
			// the 1:n related entities, each followed by the call built from that constraint.
			File.WriteAllText(Path.Combine(_templates, "EntityInfo.template"), "<[Foreach UniqueConstraint]><[Foreach RelatedEntity ManyToOneOnlyRelationships]>m:1 <[NameCurrentSourceEntity]>(<[CallByUCReference]>);"
								+ "<[NextForeach]><[Foreach RelatedEntity OneToManyOnlyRelationships]>1:n <[NameCurrentSourceEntity]>(<[CallByUCReference]>);<[NextForeach]><[NextForeach]>");
			// WritePreset always sends output to EntityClasses, so this EntityInfo template's
			// results are read from there.
			WritePreset("Tdl.preset", string.Empty, "Example_EntityInfo", "CodeEmitter", "BRINENOR.EldeRia.Pro.TaskPerformers");

			Assert.Equal(0, Generate("Tdl.preset", out _));

			// From the foreign key side, the constraint on CustomerId becomes the call with
			// Customer's key field, written as this.Id.
			Assert.Equal("m:1 Customer(this.Id);", ReadOutput("EntityClasses", "Order.cs"));
			Assert.Equal("m:1 Customer(this.Id);", ReadOutput("EntityClasses", "Employee.cs"));
			// From Customer's side, the constraint on Name matches no relationship's fields, so
			// both 1:n lines get an empty argument list.
			Assert.Equal("1:n Employee();1:n Order();", ReadOutput("EntityClasses", "Customer.cs"));
		}


		[Fact]
		public void Generate_TdlComparingTheSequenceOfAFieldWithoutMapping_WritesTheElseBranch()
		{
			// The project has no mappings, so no field's sequence equals "S" and each field takes
			// the Else branch.
			File.WriteAllText(Path.Combine(_templates, "EntityInfo.template"), "<[Foreach EntityField]><[If StringValueEquals FieldSequenceOrSchemaForKeyword \"S\"]>s<[Else]>-<[EndIf]><[NextForeach]>");
			WritePreset("Tdl.preset", string.Empty, "Example_EntityInfo", "CodeEmitter", "BRINENOR.EldeRia.Pro.TaskPerformers");

			Assert.Equal(0, Generate("Tdl.preset", out _));

			// Order has three fields, so the template writes one "-" for each: "---".
			Assert.Equal("---", ReadOutput("EntityClasses", "Order.cs"));
		}


		[Fact]
		public void Generate_ProjectFileWithTheFallbackBuildActionListedFirst_GivesEachFileItsExtensionsBuildAction()
		{
			string preset = Path.Combine(_templates, "Example.preset");
			// A buildActionPerExtension parameter is spliced in after the project file template
			// parameter. Its value lists the empty-extension entry, None, before the .cs entry,
			// Compile.
			File.WriteAllText(preset, File.ReadAllText(preset).Replace("value=\"Example_ProjectFile\"/>", "value=\"Example_ProjectFile\"/><parameter name=\"buildActionPerExtension\" value=\";None|.cs;Compile\"/>"));

			Assert.Equal(0, Generate("Example.preset", out _));

			// .cs files must still get Compile even though the fallback entry comes first in the
			// list.
			Assert.Contains("<Compile Include=\"EntityClasses/Order.cs\"", ReadOutput("Shop.csproj").Replace('\\', '/'));
		}


		[Fact]
		public void Parser_LinksBlocksAndTakesBlockStatementLines()
		{
			// The last constructor argument is null here. The input mixes literal lines, an
			// If/Else/EndIf block on lines of their own, and a one-line Foreach.
			var parser = new Parser("a\n<[If IsNullable]>\nb\n<[Else]>\nc\n<[EndIf]>\n<[Foreach Entity Comma]><[NameCurrentEntity]><[NextForeach]>", "T", null);

			List<NonTerminal> tree = parser.StartParseProcess();

			// The line breaks after the If, Else and EndIf statements do not become literal nodes
			// of their own, so the list holds three literal texts in all.
			Assert.Equal(new[] { NonTerminalType.LiteralText, NonTerminalType.IfIsNullableStart, NonTerminalType.LiteralText, NonTerminalType.Else,
								 NonTerminalType.LiteralText, NonTerminalType.EndBlock, NonTerminalType.Entity, NonTerminalType.EntityNameStart,
								 NonTerminalType.NextForeach }, tree.Select(nt => nt.Type).ToArray());
			var ifNT = (IfNonTerminal)tree[1];
			// Indices traced: If at 1, Else at 3, EndIf at 5, Foreach (Entity) at 6, NextForeach
			// at 8. So the If points to 3 and 5, the Else to 5, and the Foreach to 8.
			Assert.Equal(3, ifNT.CorrespondingAlternativeNTIndex);
			Assert.Equal(5, ifNT.CorrespondingEndNTIndex);
			Assert.Equal(5, tree[3].CorrespondingEndNTIndex);
			Assert.Equal(8, tree[6].CorrespondingEndNTIndex);
			// Each literal keeps its own trailing line break, while the breaks that follow
			// statement lines are taken by those statements.
			Assert.Equal(new[] { "a\n", "b\n", "c\n" }, tree.Where(nt => nt.Type == NonTerminalType.LiteralText).Select(nt => nt.Tokens[0].LiteralMatchedTokenText).ToArray());
			// An EndIf with no opening block is a parse error that names the line.
			var error = Assert.Throws<TDLParserException>(() => new Parser("<[EndIf]>", "T", null).StartParseProcess());
			Assert.Contains("line 1", error.Message);
		}


		/// <summary>
		/// Standard output and error go to the same writer so the returned log holds both. The
		/// arguments are the project file, the preset path and the output folder, in that order.
		/// </summary>
		private int Generate(string preset, out string log)
		{
			var output = new StringWriter();
			int result = new GenerateCommand(output, output).Run(new List<string> { _projectFile, Path.Combine(_templates, preset), _output });
			log = output.ToString();
			return result;
		}


		/// <summary>
		/// Builds a preset with a single task that emits all entities into EntityClasses, naming
		/// each file after its element. The assembly name is used both as the DLL file name and as
		/// the namespace prefix of the performer class. extraParameter is inserted as raw XML
		/// inside the task element.
		/// </summary>
		private void WritePreset(string name, string extraParameter, string templateID, string performer, string assembly)
		{
			File.WriteAllText(Path.Combine(_templates, name), $@"<preset name='{name}' language='C#' platform='.NET 4.8' templateBindings='Example'>
	<task name='Emit' assemblyFilename='{assembly}.dll' taskPerformerClass='{assembly}.{performer}'>
		<parameter name='destinationFolder' value='EntityClasses'/><parameter name='filenameFormat' value='[elementName].[extension]'/>
		<parameter name='templateID' value='{templateID}'/><parameter name='emitType' value='allEntities'/>{extraParameter}
	</task>
</preset>");
		}


		private string ReadOutput(params string[] path)
		{
			// The path segments are appended to the output folder. For example, ("EntityClasses",
			// "Order.cs") reads Output/EntityClasses/Order.cs.
			return File.ReadAllText(Path.Combine(new[] { _output }.Concat(path).ToArray()));
		}


		private static void AddToRegion(string file, string line)
		{
			string contents = File.ReadAllText(file);
			// Only the first end marker in the file is used.
			int end = contents.IndexOf("// __ELDERIAPRO_USER_CODE_REGION_END", StringComparison.Ordinal);
			// Adding 1 to the position of the preceding '\n' gives the start of the marker's line,
			// so the new line lands just before the marker and inside the region. If the marker is
			// on the first line, LastIndexOf returns -1 and the insert happens at 0.
			int lineStart = contents.LastIndexOf('\n', end) + 1;
			File.WriteAllText(file, contents.Insert(lineStart, line + "\n"));
		}


		private static string FindRepositoryRoot()
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test binaries' folder until it reaches the folder that holds
			// BackEnd.sln.
			while(!File.Exists(Path.Combine(folder, "BackEnd.sln")))
			{
				// BaseDirectory ends with a separator. Without the trim, GetDirectoryName would
				// return the same folder, not its parent.
				folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
			}
			return folder;
		}
	}
}
