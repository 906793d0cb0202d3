using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace DesignerHost
{
	/// <summary>
	/// The 'catalog' command: does what the designer does when it reads a database's catalog. It creates the driver, fills the driver's
	/// connection-data collector with the values given, lists the catalogs, schemas and elements through the driver, retrieves the chosen
	/// catalog through the driver's retrieval entry and prints the resulting DBCatalog; optionally it writes the catalog as XML.
	/// </summary>
	public class CatalogCommand
	{
		#region Class Member Declarations
		private readonly TextWriter _output;
		private readonly TextWriter _error;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="output">The writer to print the listing and the catalog to.</param>
		/// <param name="error">The writer to print errors to.</param>
		public CatalogCommand(TextWriter output, TextWriter error)
		{
			this._output = output;
			this._error = error;
		}


		/// <summary>
		/// Runs the command with the arguments specified: the driver name, then connection data as Name=Value pairs (the properties of the
		/// driver's connection-data collector) and the options --catalog=NAME, --schemas=NAME[,NAME...] and --xml=FILE.
		/// </summary>
		/// <param name="arguments">The arguments following the command name.</param>
		/// <returns>0 on success, 1 on an error, which is printed</returns>
		public int Run(IList<string> arguments)
		{
			var connectionData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var positional = SplitArguments(arguments, connectionData, options);
			if(positional.Count > 1)
			{
				this._error.WriteLine("Error: unexpected argument '{0}'.", positional[1]);
				return 1;
			}
			var driverName = positional.FirstOrDefault();
			try
			{
				var driver = DriverLocator.CreateDriver(driverName);
				ApplyConnectionData(driver, connectionData);
				this.RetrieveAndPrintCatalog(driver, options);
				return 0;
			}
			catch(Exception ex)
			{
				this.ReportError(ex);
				return 1;
			}
		}


		/// <summary>
		/// Splits the arguments specified into NAME=VALUE pairs, --option[=VALUE] options (by name without '--') and the other arguments.
		/// </summary>
		/// <param name="arguments">The arguments following the command name.</param>
		/// <param name="values">Receives per name the value of each NAME=VALUE pair.</param>
		/// <param name="options">Receives per option name the value, empty if none was given.</param>
		/// <returns>the other arguments, in their order</returns>
		public static List<string> SplitArguments(IList<string> arguments, IDictionary<string, string> values, IDictionary<string, string> options)
		{
			var toReturn = new List<string>();
			foreach(var argument in arguments)
			{
				var separatorIndex = argument.IndexOf('=');
				if(argument.StartsWith("--", StringComparison.Ordinal))
				{
					options[separatorIndex > 0 ? argument.Substring(2, separatorIndex - 2) : argument.Substring(2)] = separatorIndex > 0 ? argument.Substring(separatorIndex + 1) : string.Empty;
				}
				else if(separatorIndex > 0)
				{
					values[argument.Substring(0, separatorIndex)] = argument.Substring(separatorIndex + 1);
				}
				else
				{
					toReturn.Add(argument);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Retrieves the catalog through the driver specified, which has its connection elements set, and prints it; the options
		/// --catalog, --schemas and --xml apply as described at Run.
		/// </summary>
		/// <param name="driver">The driver, with its connection elements set.</param>
		/// <param name="options">Per option name (without '--') the value.</param>
		public void RetrieveAndPrintCatalog(DBDriverBase driver, IDictionary<string, string> options)
		{
			string catalogName;
			options.TryGetValue("catalog", out catalogName);
			string schemas;
			var schemaNames = options.TryGetValue("schemas", out schemas) ? schemas.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList() : null;
			var catalog = RetrieveCatalog(driver, catalogName, schemaNames, this._output);
			CatalogPrinter.Print(catalog, this._output);
			string xmlFile;
			if(options.TryGetValue("xml", out xmlFile) && !string.IsNullOrWhiteSpace(xmlFile))
			{
				SaveCatalogAsXml(catalog, xmlFile);
				this._output.WriteLine("Catalog written as XML to '{0}'.", xmlFile);
			}
		}


		/// <summary>
		/// Prints the exception specified, with its inner exceptions, to the error writer.
		/// </summary>
		/// <param name="ex">The exception to report.</param>
		public void ReportError(Exception ex)
		{
			this._error.WriteLine("Error: {0}", ex.Message);
			for(var inner = ex.InnerException; inner != null; inner = inner.InnerException)
			{
				this._error.WriteLine("  {0}", inner.Message);
			}
		}


		/// <summary>
		/// Fills the connection-data collector of the driver specified with the values specified, per property name, and lets it build the
		/// driver's connection elements, as the designer's connect dialog does. A driver without a collector (it collects its connection
		/// data through its own control) gets the values as its connection elements, per ConnectionElement name.
		/// </summary>
		/// <param name="driver">The driver to connect with.</param>
		/// <param name="values">Per property of the collector (case insensitive) the value, as text.</param>
		/// <returns>the collector used; null if the driver has none</returns>
		/// <exception cref="ArgumentException">if a name isn't a property of the collector, a value can't be converted, or the collector
		/// finds the information incomplete. The message lists the properties the collector asks for.</exception>
		public static ConnectionDataBase ApplyConnectionData(DBDriverBase driver, IDictionary<string, string> values)
		{
			var collector = driver.CreateConnectionDataCollector();
			if(collector == null)
			{
				ApplyConnectionElements(driver, values);
				return null;
			}
			SetConnectionDataProperties(collector, values);
			if(!collector.InitTestConnection())
			{
				throw new ArgumentException(string.Format("The connection data is incomplete or invalid. {0}", DescribeConnectionData(collector)));
			}
			return collector;
		}


		/// <summary>
		/// Sets the properties of the collector specified to the values specified, per property name (case insensitive).
		/// </summary>
		/// <param name="collector">The connection-data collector.</param>
		/// <param name="values">Per property of the collector the value, as text.</param>
		/// <exception cref="ArgumentException">if a name isn't a property of the collector or a value can't be converted.</exception>
		public static void SetConnectionDataProperties(ConnectionDataBase collector, IDictionary<string, string> values)
		{
			var properties = GetConnectionDataProperties(collector);
			foreach(var pair in values)
			{
				var property = properties.FirstOrDefault(p => string.Equals(p.Name, pair.Key, StringComparison.OrdinalIgnoreCase));
				if(property == null)
				{
					throw new ArgumentException(string.Format("'{0}' isn't connection data of this driver. {1}", pair.Key, DescribeConnectionData(collector)));
				}
				try
				{
					property.SetValue(collector, property.Converter.ConvertFromInvariantString(pair.Value));
				}
				catch(Exception ex)
				{
					throw new ArgumentException(string.Format("'{0}' isn't a valid value for {1}: {2}", pair.Value, property.Name, ex.Message), ex);
				}
			}
		}


		/// <summary>
		/// Sets the values specified as the connection elements of the driver specified, per ConnectionElement name (case insensitive), after
		/// resetting the driver.
		/// </summary>
		/// <param name="driver">The driver to connect with.</param>
		/// <param name="values">Per connection element name the value.</param>
		/// <exception cref="ArgumentException">if no values are given or a name isn't a connection element. The message lists the names.</exception>
		public static void ApplyConnectionElements(DBDriverBase driver, IDictionary<string, string> values)
		{
			var description = string.Format("This driver collects its connection data through its own screen (see the connect command); give its connection elements as NAME=VALUE, NAME one of: {0}.",
											string.Join(", ", Enum.GetNames(typeof(ConnectionElement))));
			if(values.Count <= 0)
			{
				throw new ArgumentException(description);
			}
			driver.Reset();
			foreach(var pair in values)
			{
				ConnectionElement element;
				if(!Enum.TryParse(pair.Key, true, out element) || !Enum.IsDefined(typeof(ConnectionElement), element))
				{
					throw new ArgumentException(string.Format("'{0}' isn't a connection element. {1}", pair.Key, description));
				}
				driver.ConnectionElements[element] = pair.Value;
			}
		}


		/// <summary>
		/// Describes the connection data the collector specified asks for: per property its name, type, current value and description.
		/// </summary>
		/// <param name="collector">The connection-data collector.</param>
		public static string DescribeConnectionData(ConnectionDataBase collector)
		{
			var lines = GetConnectionDataProperties(collector)
							.Select(p => string.Format("  {0}=<{1}>{2}: {3}", p.Name, p.PropertyType.IsEnum ? string.Join("|", Enum.GetNames(p.PropertyType)) : p.PropertyType.Name,
													   p.GetValue(collector) == null ? string.Empty : " (now: " + (p.IsPassword() ? "***" : p.Converter.ConvertToInvariantString(p.GetValue(collector))) + ")",
													   p.Description));
			return "The driver asks for:" + Environment.NewLine + string.Join(Environment.NewLine, lines);
		}


		/// <summary>
		/// Lists the catalogs, schemas and elements through the driver and retrieves the catalog specified with all elements of the schemas
		/// specified, stored procedures with their resultsets.
		/// </summary>
		/// <param name="driver">The driver, with its connection elements set.</param>
		/// <param name="catalogName">The catalog to retrieve; null or empty for the first catalog the driver lists.</param>
		/// <param name="schemaNames">The schemas to retrieve; null for all schemas the driver lists.</param>
		/// <param name="log">The writer to list the names and the progress to.</param>
		/// <returns>the catalog retrieved</returns>
		public static DBCatalog RetrieveCatalog(DBDriverBase driver, string catalogName, ICollection<string> schemaNames, TextWriter log)
		{
			log.WriteLine("Connected to: {0}", driver.GetTargetDescription());
			var catalogNames = driver.GetAllCatalogNames();
			log.WriteLine("Catalogs: {0}", string.Join(", ", catalogNames));
			var catalogToRetrieve = string.IsNullOrEmpty(catalogName) ? catalogNames.FirstOrDefault() : catalogName;
			if(!catalogNames.Contains(catalogToRetrieve))
			{
				throw new ArgumentException(string.Format("The catalog '{0}' isn't among the catalogs the driver lists.", catalogToRetrieve));
			}
			var allSchemaNames = driver.GetAllSchemaNames(catalogToRetrieve);
			log.WriteLine("Schemas in catalog '{0}': {1}", catalogToRetrieve, string.Join(", ", allSchemaNames));
			var unknownSchemaNames = (schemaNames ?? new List<string>()).Except(allSchemaNames).ToList();
			if(unknownSchemaNames.Count > 0)
			{
				throw new ArgumentException(string.Format("The schema(s) '{0}' aren't among the schemas the driver lists.", string.Join("', '", unknownSchemaNames)));
			}
			var containers = new List<DBSchemaElementNameContainer>();
			foreach(var schemaName in allSchemaNames.Where(s => (schemaNames == null) || schemaNames.Contains(s)))
			{
				var container = new DBSchemaElementNameContainer(schemaName);
				container.TableNames.AddRange(driver.GetAllTableNames(catalogToRetrieve, schemaName));
				container.ViewNames.AddRange(driver.GetAllViewNames(catalogToRetrieve, schemaName));
				container.StoredProcedureNames.AddRange(driver.GetAllStoredProcedureNames(catalogToRetrieve, schemaName));
				container.TableValuedFunctionNames.AddRange(driver.GetAllTableValuedFunctionNames(catalogToRetrieve, schemaName));
				// the designer asks which procedures' resultsets to retrieve; here: all of them.
				container.StoredProcedureNames.ForEach(n => n.PerformPostProcessing = true);
				log.WriteLine("Schema '{0}': tables: {1}; views: {2}; stored procedures: {3}; table valued functions: {4}", schemaName,
							  JoinNames(container.TableNames), JoinNames(container.ViewNames), JoinNames(container.StoredProcedureNames), JoinNames(container.TableValuedFunctionNames));
				containers.Add(container);
			}
			var callBacks = new Dictionary<ProgressCallBack, object>
							{
								{ ProgressCallBack.TaskProgressTaskStart, new Action<string>(s => log.WriteLine("... {0}", s)) }
							};
			return driver.RetrieveCatalog(catalogToRetrieve, containers, callBacks);
		}


		/// <summary>
		/// Writes the catalog specified as XML to the file specified, through the meta-model's own serialization.
		/// </summary>
		/// <param name="catalog">The catalog to write.</param>
		/// <param name="fileName">The file to write.</param>
		public static void SaveCatalogAsXml(DBCatalog catalog, string fileName)
		{
			using(var stream = File.Create(fileName))
			using(var serializer = new XmlWriterSerializer(stream))
			{
				catalog.SerializeToWriter(serializer);
			}
		}


		/// <summary>
		/// Reads a catalog from the XML file specified, written by SaveCatalogAsXml.
		/// </summary>
		/// <param name="fileName">The file to read.</param>
		/// <param name="driver">The driver the catalog was retrieved with, for the type conversions.</param>
		/// <returns>the catalog read</returns>
		public static DBCatalog LoadCatalogFromXml(string fileName, DBDriverBase driver)
		{
			var toReturn = new DBCatalog(driver.DBDriverID);
			using(var reader = XmlReader.Create(fileName))
			{
				reader.MoveToContent();
				toReturn.DeserializeFromReader(reader, driver);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the properties of the collector specified a user fills in: the browsable, writable ones.
		/// </summary>
		private static List<PropertyDescriptor> GetConnectionDataProperties(ConnectionDataBase collector)
		{
			return TypeDescriptor.GetProperties(collector).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable && !p.IsReadOnly).ToList();
		}


		/// <summary>
		/// Joins the names specified for the listing.
		/// </summary>
		private static string JoinNames(List<DBElementName> names)
		{
			return names.Count > 0 ? string.Join(", ", names.Select(n => n.Name)) : "-";
		}
	}


	/// <summary>
	/// Extension methods on property descriptors.
	/// </summary>
	internal static class PropertyDescriptorExtensions
	{
		/// <summary>
		/// Returns true if the property holds a password, i.e. is marked with PasswordPropertyText(true).
		/// </summary>
		internal static bool IsPassword(this PropertyDescriptor property)
		{
			var attribute = property.Attributes[typeof(PasswordPropertyTextAttribute)] as PasswordPropertyTextAttribute;
			return (attribute != null) && attribute.Password;
		}
	}
}
