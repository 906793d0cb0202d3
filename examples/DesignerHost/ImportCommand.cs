using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using EdmxImporter = BRINENOR.EldeRia.Pro.Importers.EdmxImporter;
using ProjectImporter = BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter;

namespace DesignerHost
{
	/// <summary>
	/// The 'import' command: does the import wizard's part for an importer. It fills the importer's source data collector with the
	/// file, has the importer create its retriever (supertypes and mappings with meta-data asked for), prints the first level (the
	/// elements offered), picks all of them or those named, and prints what the second level returns.
	/// </summary>
	public class ImportCommand
	{
		#region Class Member Declarations
		private readonly TextWriter _output;
		private readonly TextWriter _error;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="output">The writer to print the import data to.</param>
		/// <param name="error">The writer to print errors to.</param>
		public ImportCommand(TextWriter output, TextWriter error)
		{
			this._output = output;
			this._error = error;
		}


		/// <summary>
		/// Runs the command with the arguments specified: the kind of source (edmx or project), the file and optionally the names
		/// (Name or Group.Name) of the elements to pick.
		/// </summary>
		/// <param name="arguments">The arguments following the command name.</param>
		/// <returns>0 on success, 1 on an error, which is printed</returns>
		public int Run(IList<string> arguments)
		{
			if(arguments.Count < 2)
			{
				this._error.WriteLine("Error: import needs a kind of source (edmx or project) and a file.");
				return 1;
			}
			try
			{
				var exeLocation = Assembly.GetEntryAssembly().Location;
				ImportInformationRetrieverBase retriever;
				switch(arguments[0].ToLowerInvariant())
				{
					case "edmx":
						retriever = this.PrepareRetriever(new EdmxImporter.Importer(), arguments[1], exeLocation);
						break;
					case "project":
						EnsurePreferencesExist();
						retriever = this.PrepareRetriever(new ProjectImporter.Importer(), arguments[1], exeLocation);
						break;
					default:
						this._error.WriteLine("Error: unknown kind of source '{0}': use edmx or project.", arguments[0]);
						return 1;
				}
				var firstLevel = retriever.GetFirstLevelInfo();
				this._output.WriteLine("Elements offered ({0}):", firstLevel.Count);
				foreach(var raw in firstLevel)
				{
					this._output.WriteLine("  {0,-13} {1}", GetKindName(raw.ElementType), GetFullName(raw));
				}
				var picked = PickElements(firstLevel, arguments.Skip(2).ToList());
				this._output.WriteLine("Picked: {0}", string.Join(", ", picked.Select(GetFullName)));
				new ImportDataPrinter(this._output).Print(retriever.GetSecondLevelInfo(picked));
				return 0;
			}
			catch(Exception ex)
			{
				this._error.WriteLine("Error: {0}{1}", ex.Message, ex.InnerException == null ? string.Empty : " (" + ex.InnerException.Message + ")");
				return 1;
			}
		}


		/// <summary>
		/// Fills the importer's source data collector with the file, as the user does in the wizard's property grid, and has the
		/// importer create its retriever.
		/// </summary>
		private ImportInformationRetrieverBase PrepareRetriever<TRetriever>(ImporterBase<TRetriever> importer, string file, string exeLocation)
			where TRetriever : ImportInformationRetrieverBase, new()
		{
			this._output.WriteLine("Importer: {0}", importer.Description);
			var collector = importer.CreateSourceDataCollector();
			var fileProperty = TypeDescriptor.GetProperties(collector)[collector.PropertyNames.Single()];
			fileProperty.SetValue(collector, Path.GetFullPath(file));
			if(!collector.IsReady)
			{
				throw new InvalidOperationException("The importer's source isn't complete.");
			}
			var retriever = importer.ProduceRetriever(exeLocation);
			retriever.ImportSuperTypesAutomatically = true;
			retriever.ImportMappingsAndRelationalModelData = true;
			retriever.SubTaskProgressTaskStartHandler = description => this._output.WriteLine("- {0}", description);
			return retriever;
		}


		/// <summary>
		/// Writes the user's preferences file with the defaults if it doesn't exist, as the designer does on its first start: the
		/// project importer loads it.
		/// </summary>
		private static void EnsurePreferencesExist()
		{
			var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EldeRia Pro");
			var fileName = Path.Combine(folder, ApplicationConstants.PreferencesFilename);
			if(File.Exists(fileName))
			{
				return;
			}
			Directory.CreateDirectory(folder);
			using(var writer = XmlWriter.Create(fileName, new XmlWriterSettings() { Indent = true }))
			{
				new UserConfiguration().SerializeToWriter(writer);
			}
		}


		/// <summary>
		/// Picks the elements named (by Name or Group.Name), or all elements if none are named.
		/// </summary>
		private static List<RawImportableElementDefinition> PickElements(List<RawImportableElementDefinition> offered, List<string> names)
		{
			if(names.Count == 0)
			{
				return offered;
			}
			var toReturn = new List<RawImportableElementDefinition>();
			foreach(var name in names)
			{
				var matching = offered.Where(r => (r.Name == name) || (GetFullName(r) == name)).ToList();
				if(matching.Count == 0)
				{
					throw new ArgumentException(string.Format("No element '{0}' is offered.", name));
				}
				toReturn.AddRange(matching.Where(m => !toReturn.Contains(m)));
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the name of the kind of element (the enum's members have aliases, so its own ToString may name any of them).
		/// </summary>
		private static string GetKindName(ImportableElementType elementType)
		{
			switch(elementType)
			{
				case ImportableElementType.Entity:
					return "entity";
				case ImportableElementType.ValueType:
					return "value type";
				case ImportableElementType.TypedList:
					return "typed list";
				case ImportableElementType.TypedView:
					return "typed view";
				case ImportableElementType.SPCall:
					return "SP call";
				case ImportableElementType.TvfCall:
					return "TVF call";
				default:
					return "root document";
			}
		}


		/// <summary>
		/// Gets the name of the raw element with its group (or derived model).
		/// </summary>
		private static string GetFullName(RawImportableElementDefinition raw)
		{
			var entityModelElement = raw as RawImportableEntityModelElementDefinition;
			var group = (entityModelElement != null) ? entityModelElement.GroupName : ((RawImportableDerivedModelElementDefinition)raw).DerivedModelName;
			return string.IsNullOrEmpty(group) ? raw.Name : group + "." + raw.Name;
		}
	}
}
