/*
 * Runs three designer plugins, either on bare inputs or on the example project loaded from the
 * test output folder. The plural converter is driven through TargetValue, Execute and
 * ExecutionResult. The type-converter plugin is configured by ticking rows in the grid of its
 * configuration control before Execute. The project inspector is checked through the window it
 * passes to DockedWindowHandler. LoadExampleProject initializes the core state singleton before
 * loading, so a project is only used after that call. FindControls reaches the grid and tree that
 * sit nested inside the plugins' controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.Plugins;
using Janus.Windows.GridEX;
using Xunit;

namespace Plugins.Tests
{
	/// <summary>
	/// The plugins as the designer runs them, on the example project of DesignerHost.
	/// </summary>
	public class PluginsTests
	{
		/// <summary>
		/// Each call initializes the core state from the test output folder, then loads the project
		/// file again from that same folder.
		/// </summary>
		private static Project LoadExampleProject()
		{
			CoreStateSingleton.GetInstance().Initialize(AppDomain.CurrentDomain.BaseDirectory, null, null, null);
			return Project.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.elderiaproj"));
		}


		/// <summary>
		/// Searches depth-first: the direct children of type T come first, then the matches inside
		/// each child's subtree. A control with no children yields an empty sequence, which ends
		/// the recursion.
		/// </summary>
		private static IEnumerable<T> FindControls<T>(Control parent)
		{
			return parent.Controls.OfType<T>().Concat(parent.Controls.Cast<Control>().SelectMany(FindControls<T>));
		}


		[Fact]
		public void PluralPluginPluralizesRegularAndIrregularNouns()
		{
			var plugin = new SingularToPluralConverterPluginEN();
			// Each entry is 'singular:plural'. Splitting it gives the input at index 0 and the
			// expected result at index 1. The same plugin instance is reused for every pair.
			foreach(var pair in new[] { "Customer:Customers", "Category:Categories", "Address:Addresses", "Person:People", "Child:Children" })
			{
				plugin.TargetValue = pair.Split(':')[0];
				plugin.Execute();
				Assert.Equal(pair.Split(':')[1], plugin.ExecutionResult);
			}
		}


		[Fact]
		public void PluralPluginLogsAndStopsOnAValueWhichIsNoString()
		{
			var output = new StringWriter();
			// 42 is an int, not a string, so Execute has to write the error to ApplicationOutput
			// and leave ExecutionResult null rather than throw.
			var plugin = new SingularToPluralConverterPluginEN { ApplicationOutput = output, TargetValue = 42 };
			plugin.Execute();
			Assert.Null(plugin.ExecutionResult);
			Assert.Contains("(error): The value to process is null or isn't a string.", output.ToString());
		}


		[Fact]
		public void TypeConverterPluginSetsTheTickedConvertersOnExactlyTheMatchingFields()
		{
			var project = LoadExampleProject();
			var conversions = project.TypeConversionDefinitions;
			// These three conversions are added to those the project already holds. The string one
			// is limited to length 2 and stays unticked below, so fields matching it must end up
			// without a converter.
			conversions.Add(new TypeConversionDefinition { DotNetTypeToConvert = typeof(short), ConverterToUse = new TypeConverterDefinition("Conv.Short") });
			conversions.Add(new TypeConversionDefinition { DotNetTypeToConvert = typeof(DateTime), ConverterToUse = new TypeConverterDefinition("Conv.Date") });
			conversions.Add(new TypeConversionDefinition { DotNetTypeToConvert = typeof(string), LengthSet = true, Length = 2, ConverterToUse = new TypeConverterDefinition("Conv.Region") });
			var log = new StringWriter();
			var plugin = new AssignTypeConvertersPlugin { ProjectToTarget = project, ApplicationOutput = log };
			var control = plugin.GetConfigurationControl();
			// Stays null unless the configuration control raises DataIsValid while rows are
			// ticked, which the assertion after the loop relies on.
			bool? valid = null;
			((IPluginConfigurationControl)control).DataIsValid += (s, e) => valid = true;
			// ticked: both decimal conversions (the one with precision 12 and scale 2 is the better match), short and DateTime; not the
			// string ones.
			foreach(var row in FindControls<GridEX>(control).Single().GetRows())
			{
				// Ticks a row by its converter name. Any name containing Decimal is ticked, which
				// covers the decimal conversions already in the project.
				var converterName = ((TypeConversionDefinition)row.DataRow).ConverterToUseName;
				row.IsChecked = converterName.Contains("Decimal") || converterName == "Conv.Short" || converterName == "Conv.Date";
			}
			Assert.True(valid);
			plugin.Execute();

			// Collects every field of every entity and typed view that now has a converter, as
			// 'Owner.Field=Converter'. The strings are sorted ordinally, so the expected list must
			// be in ordinal order too.
			var assigned = project.GetAllEntities().Cast<GroupableModelElement>().Concat(project.TypedViews)
								  .SelectMany(e => e.Fields.Where(f => f.TypeConverter != null).Select(f => e.Name + "." + f.Name + "=" + f.TypeConverter))
								  .OrderBy(s => s, StringComparer.Ordinal);
			Assert.Equal(new[] { "Customer.CreditLimit=BRINENOR.EldeRia.Pro.ORMSupportClasses.Int64DecimalConverter", "CustomerOrders.OrderedOn=Conv.Date",
								 "Department.DeptNo=Conv.Short", "Employee.DeptNo=Conv.Short", "Order.OrderedOn=Conv.Date" }, assigned);
			// the field gets the converter's resulting type (System.Int64 in the example), as the log says.
			Assert.Equal("long", project.FindEntityByFullName("Customer").Fields.Single(f => f.Name == "CreditLimit").TypeShortcut.Shortcut);
			Assert.Contains("'CreditLimit' of entity 'Customer' has now the type converter definition 'BRINENOR.EldeRia.Pro.ORMSupportClasses.Int64DecimalConverter' assigned to it. Its .NET type has been changed to: 'System.Int64'", log.ToString());
		}


		[Fact]
		public void ProjectInspectorOpensAWindowWithATreeOverTheProject()
		{
			var project = LoadExampleProject();
			Control window = null;
			var plugin = new ProjectInspectorPlugin { ProjectToTarget = project, DockedWindowHandler = w => window = w };
			plugin.Execute();

			// Execute must hand the inspector form to DockedWindowHandler. IsType also fails when
			// window is still null.
			var inspector = Assert.IsType<ProjectInspectorPluginForm>(window);
			Assert.Equal(16, inspector.Icon.Width);
			var root = FindControls<TreeView>(inspector).Single().Nodes.Cast<TreeNode>().Single();
			Assert.Same(project, root.Tag);
			// The node text starts with the property name and ' = ', and its Tag must be that very
			// collection instance.
			var typeConversions = root.Nodes.Cast<TreeNode>().Single(n => n.Text.StartsWith("TypeConversionDefinitions = "));
			Assert.Same(project.TypeConversionDefinitions, typeConversions.Tag);
			// Children are checked after Expand, as a user sees them. Item nodes start with '[',
			// one per conversion definition of the example project.
			typeConversions.Expand();
			Assert.Equal(3, typeConversions.Nodes.Cast<TreeNode>().Count(n => n.Text.StartsWith("[")));
		}
	}
}
