using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Objects;

namespace BRINENOR.Tools.Edmx
{
	public static class EdmxLoader
	{
		private static NamespaceManager _namespaceManager = new NamespaceManager();

		/// <summary>
		/// Produces the object context from connection string.
		/// </summary>
		/// <param name="connectionString">The connection string.</param>
		/// <returns></returns>
		public static ObjectContextExtended ProduceObjectContextFromConnectionString(string connectionString)
		{
			// The second '|' segment. For strings built by ProducePartsFromEdmx it is the SSDL
			// path, e.g. "metadata=C:\m\A.csdl|C:\m\A.ssdl|C:\m\A.msl;provider=P" gives
			// "C:\m\A.ssdl". A string without '|' throws IndexOutOfRangeException.
			var provider = connectionString.Split('|')[1];
			return new ObjectContextExtended(connectionString, provider);
		}


		/// <summary>
		/// Produces the object context from EDMX.
		/// </summary>
		/// <param name="edmxFileName">Name of the EDMX file.</param>
		/// <returns></returns>
		public static ObjectContextExtended ProduceObjectContextFromEdmx(string edmxFileName)
		{
			// Writes .csdl, .ssdl and .msl files next to the EDMX file, overwriting any with those
			// names.
			return ProduceObjectContextFromConnectionString(ProducePartsFromEdmx(edmxFileName));
		}

		private static string ProducePartsFromEdmx(string edmxFileName)
		{
			var file = new FileInfo(edmxFileName);
			var xdoc = XDocument.Load(file.FullName);

			//write csdl
			var csdl = GetCsdlFromEdmx(xdoc);
			var csdlFile = ChangeFileExtension(file, ".csdl");
			File.WriteAllText(csdlFile, csdl.ToString());

			//write ssdl
			var ssdl = GetSsdlFromEdmx(xdoc);
			// The SSDL Schema must carry a Provider attribute, or this throws after the .csdl file
			// is already written.
			var provider = ssdl.Attribute("Provider").Value;
			var ssdlFile = ChangeFileExtension(file, ".ssdl");
			File.WriteAllText(ssdlFile, ssdl.ToString());

			//write msl
			var msl = GetMslFromEdmx(xdoc);
			var mslFile = ChangeFileExtension(file, ".msl");
			File.WriteAllText(mslFile, msl.ToString());


			// Keep the csdl|ssdl|msl order. ProduceObjectContextFromConnectionString takes the
			// SSDL path from the second segment.
			var connString = string.Format("metadata={0}|{1}|{2};provider={3}", csdlFile, ssdlFile, mslFile, provider);

			return connString;
		}

		/// <summary>
		/// Changes the file extension.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <param name="newExtension">The new extension.</param>
		/// <returns>New file path with a new extension</returns>
		private static string ChangeFileExtension(FileInfo file, string newExtension)
		{
			// Strips only the last extension, e.g. "A.Model.edmx" becomes "A.Model" and then
			// "A.Model.csdl". A name without an extension is kept whole.
			string newFile = file.Name.Substring(0, file.Name.Length - file.Extension.Length);
			return Path.Combine(file.DirectoryName, newFile + newExtension);
		}

		/// <summary>
		/// Gets the CSDL part from EDMX.
		/// </summary>
		/// <param name="xdoc">The XDoc.</param>
		/// <returns></returns>
		public static XElement GetCsdlFromEdmx(XDocument xdoc)
		{
			// The EDMX version picks the namespace. First() throws InvalidOperationException if no
			// Schema exists in it.
			var version = _namespaceManager.GetVersionFromEDMXDocument(xdoc);
			var ns = _namespaceManager.GetCSDLNamespaceForVersion(version).NamespaceName;

			return xdoc.Descendants(XName.Get("Schema", ns))
				.Select(item => item).First();
		}

		/// <summary>
		/// Gets the SSDL part from EDMX.
		/// </summary>
		/// <param name="xdoc">The XDoc.</param>
		/// <returns></returns>
		public static XElement GetSsdlFromEdmx(XDocument xdoc)
		{
			var version = _namespaceManager.GetVersionFromEDMXDocument(xdoc);
			var ns = _namespaceManager.GetSSDLNamespaceForVersion(version).NamespaceName;

			return xdoc.Descendants(XName.Get("Schema", ns))
				   .Select(item => item).First();
		}

		/// <summary>
		/// Gets the MSL part from EDMX.
		/// </summary>
		/// <param name="xdoc">The XDoc.</param>
		/// <returns></returns>
		public static XElement GetMslFromEdmx(XDocument xdoc)
		{
			var version = _namespaceManager.GetVersionFromEDMXDocument(xdoc);
			var ns = _namespaceManager.GetMSLNamespaceForVersion(version).NamespaceName;

			// The MSL root is a Mapping element, not a Schema.
			return xdoc.Descendants(XName.Get("Mapping", ns))
				  .Select(item => item).First();
		}
	}

	public class ObjectContextExtended : ObjectContext
	{
		public ObjectContextExtended(string connectionString, string ssdlFileName)
			: base(connectionString)
		{
			ItemCollection itemCol;
			// The store item collection is registered only when the SSpace is not loaded yet, so
			// an existing one is never replaced.
			if (!MetadataWorkspace.TryGetItemCollection(DataSpace.SSpace, out itemCol))
			{
				// Initialize the metadatacache by ourselves
				this.MetadataWorkspace.RegisterItemCollection(new StoreItemCollection(new string[] { ssdlFileName }));
			}
		}
	}
}
