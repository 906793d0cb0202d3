using System;
using System.Xml.Linq;

namespace BRINENOR.Tools.Edmx
{
	/// <summary>
	/// Knows the XML namespaces of the parts of an EDMX file (conceptual model, storage model, mappings) per EDMX version:
	/// 1.0 (Entity Framework v1), 2.0 (v4) and 3.0 (v5 and later).
	/// </summary>
	public class NamespaceManager
	{
		#region Constants
		private static readonly XNamespace EdmxV1 = "http://schemas.microsoft.com/ado/2007/06/edmx";
		private static readonly XNamespace EdmxV2 = "http://schemas.microsoft.com/ado/2008/10/edmx";
		private static readonly XNamespace EdmxV3 = "http://schemas.microsoft.com/ado/2009/11/edmx";
		#endregion


		/// <summary>
		/// Determines the EDMX version of the document specified, from the namespace of its root element.
		/// </summary>
		/// <param name="edmxDocument">The EDMX document.</param>
		/// <returns>the version: 1.0, 2.0 or 3.0</returns>
		/// <exception cref="NotSupportedException">When the root element isn't an Edmx element of a known version.</exception>
		public Version GetVersionFromEDMXDocument(XDocument edmxDocument)
		{
			var root = edmxDocument.Root;
			if((root == null) || (root.Name.LocalName != "Edmx"))
			{
				throw new NotSupportedException("The document isn't an EDMX document: its root element isn't an Edmx element.");
			}
			if(root.Name.Namespace == EdmxV1)
			{
				return new Version(1, 0);
			}
			if(root.Name.Namespace == EdmxV2)
			{
				return new Version(2, 0);
			}
			if(root.Name.Namespace == EdmxV3)
			{
				return new Version(3, 0);
			}
			throw new NotSupportedException(string.Format("The EDMX namespace '{0}' isn't of a known EDMX version.", root.Name.NamespaceName));
		}


		/// <summary>
		/// Gets the namespace of the conceptual model (CSDL) of the EDMX version specified.
		/// </summary>
		/// <param name="version">The EDMX version.</param>
		/// <returns>the namespace</returns>
		public XNamespace GetCSDLNamespaceForVersion(Version version)
		{
			switch(version.Major)
			{
				case 1:
					return "http://schemas.microsoft.com/ado/2006/04/edm";
				case 2:
					return "http://schemas.microsoft.com/ado/2008/09/edm";
				default:
					return "http://schemas.microsoft.com/ado/2009/11/edm";
			}
		}


		/// <summary>
		/// Gets the namespace of the storage model (SSDL) of the EDMX version specified.
		/// </summary>
		/// <param name="version">The EDMX version.</param>
		/// <returns>the namespace</returns>
		public XNamespace GetSSDLNamespaceForVersion(Version version)
		{
			switch(version.Major)
			{
				case 1:
					return "http://schemas.microsoft.com/ado/2006/04/edm/ssdl";
				case 2:
					return "http://schemas.microsoft.com/ado/2009/02/edm/ssdl";
				default:
					return "http://schemas.microsoft.com/ado/2009/11/edm/ssdl";
			}
		}


		/// <summary>
		/// Gets the namespace of the mappings (MSL) of the EDMX version specified.
		/// </summary>
		/// <param name="version">The EDMX version.</param>
		/// <returns>the namespace</returns>
		public XNamespace GetMSLNamespaceForVersion(Version version)
		{
			switch(version.Major)
			{
				case 1:
					return "urn:schemas-microsoft-com:windows:storage:mapping:CS";
				case 2:
					return "http://schemas.microsoft.com/ado/2008/09/mapping/cs";
				default:
					return "http://schemas.microsoft.com/ado/2009/11/mapping/cs";
			}
		}
	}
}
