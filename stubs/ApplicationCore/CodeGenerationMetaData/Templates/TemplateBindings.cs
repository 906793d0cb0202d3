// Stand-in of the designer's application core (not among the sources): a set of template bindings, read from a plain XML
// data file (*.templatebindings): which template file implements which template ID, per language.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates
{
	/// <summary>
	/// A set of template bindings. The file looks like (file names relative to the file's folder):
	/// <code>
	/// &lt;templateBindings name="..." platforms="" supportedDrivers=""&gt;
	///   &lt;language name="C#"&gt;
	///     &lt;templateBinding templateID="..." filename="X.lpt" templateLanguage="C#" includeOnly="false"/&gt;
	///   &lt;/language&gt;
	/// &lt;/templateBindings&gt;
	/// </code>
	/// Empty <c>platforms</c> / <c>supportedDrivers</c> mean all.
	/// </summary>
	public class TemplateBindings
	{
		#region Class Member Declarations
		private readonly List<string> _platforms;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the bindings.</param>
		public TemplateBindings(string name)
		{
			this.Name = name;
			this.SupportedDrivers = new List<string>();
			this.BindingsPerLanguage = new Dictionary<string, Dictionary<string, TemplateBindingInfo>>();
			_platforms = new List<string>();
		}


		/// <summary>
		/// Reads a template bindings file.
		/// </summary>
		/// <param name="filename">The file to read.</param>
		/// <returns>the bindings read</returns>
		/// <exception cref="InvalidDataException">the file isn't a template bindings file</exception>
		public static TemplateBindings Load(string filename)
		{
			XElement root = XDocument.Load(filename).Root;
			if((root == null) || (root.Name.LocalName != "templateBindings"))
			{
				throw new InvalidDataException($"'{filename}' isn't a template bindings file: its root element must be 'templateBindings'.");
			}
			string folder = Path.GetDirectoryName(Path.GetFullPath(filename));
			var toReturn = new TemplateBindings((string)root.Attribute("name") ?? Path.GetFileNameWithoutExtension(filename));
			toReturn.SupportedDrivers.AddRange(SplitList((string)root.Attribute("supportedDrivers")));
			toReturn._platforms.AddRange(SplitList((string)root.Attribute("platforms")));
			foreach(XElement languageElement in root.Elements("language"))
			{
				string language = (string)languageElement.Attribute("name") ?? string.Empty;
				foreach(XElement bindingElement in languageElement.Elements("templateBinding"))
				{
					var info = new TemplateBindingInfo
					{
						TemplateID = (string)bindingElement.Attribute("templateID") ?? string.Empty,
						Language = language,
						Filename = Path.Combine(folder, ((string)bindingElement.Attribute("filename") ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar)),
						TemplateLanguage = (string)bindingElement.Attribute("templateLanguage") ?? language,
						IncludeOnly = ((string)bindingElement.Attribute("includeOnly") ?? string.Empty).ToLowerInvariant() == "true"
					};
					Dictionary<string, TemplateBindingInfo> perLanguage;
					if(!toReturn.BindingsPerLanguage.TryGetValue(info.TemplateID, out perLanguage))
					{
						perLanguage = new Dictionary<string, TemplateBindingInfo>();
						toReturn.BindingsPerLanguage.Add(info.TemplateID, perLanguage);
					}
					perLanguage[language] = info;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the IDs of the templates bound for the language given whose file has the extension given.
		/// </summary>
		/// <param name="languageName">The language.</param>
		/// <param name="extension">The file extension, with the dot (e.g. ".lpt").</param>
		/// <param name="includeOnly">If true templates flagged include-only are returned too, otherwise they're left out.</param>
		public IEnumerable<string> GetDistinctTemplateIDs(string languageName, string extension, bool includeOnly)
		{
			return GetBindings(languageName)
						.Where(b => b.Filename.EndsWith(extension, StringComparison.OrdinalIgnoreCase) && (includeOnly || !b.IncludeOnly))
						.Select(b => b.TemplateID)
						.Distinct()
						.ToList();
		}


		/// <summary>
		/// Gets a table of all bindings, with the columns TemplateID, Language, Filename, TemplateLanguage and IncludeOnly.
		/// </summary>
		public DataTable GetReadOnlyTemplateIDFilenameList()
		{
			var toReturn = new DataTable("TemplateBindings");
			toReturn.Columns.Add("TemplateID", typeof(string));
			toReturn.Columns.Add("Language", typeof(string));
			toReturn.Columns.Add("Filename", typeof(string));
			toReturn.Columns.Add("TemplateLanguage", typeof(string));
			toReturn.Columns.Add("IncludeOnly", typeof(bool));
			foreach(TemplateBindingInfo info in this.BindingsPerLanguage.Values.SelectMany(d => d.Values))
			{
				toReturn.Rows.Add(info.TemplateID, info.Language, info.Filename, info.TemplateLanguage, info.IncludeOnly);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the contents of the template bound to the ID given for the platform and language given.
		/// </summary>
		/// <returns>the contents, or an empty string if no template is bound or its file doesn't exist</returns>
		public string GetTemplateFileContents(string templateID, string platformName, string languageName)
		{
			TemplateBindingInfo info = FindBinding(templateID, platformName, languageName);
			if(info == null)
			{
				return string.Empty;
			}
			if(info.Contents == null)
			{
				LoadContents(info);
			}
			return info.Contents;
		}


		/// <summary>
		/// Gets the file name of the template bound to the ID given for the platform and language given.
		/// </summary>
		/// <returns>the file name, or an empty string if no template is bound</returns>
		public string GetTemplateFileName(string templateID, string platformName, string languageName)
		{
			TemplateBindingInfo info = FindBinding(templateID, platformName, languageName);
			return (info == null) ? string.Empty : info.Filename;
		}


		/// <summary>
		/// Loads the contents of all template files bound.
		/// </summary>
		public void LoadTemplateFilesContents()
		{
			foreach(TemplateBindingInfo info in this.BindingsPerLanguage.Values.SelectMany(d => d.Values))
			{
				LoadContents(info);
			}
		}


		/// <summary>
		/// Finds the binding of a template ID for a platform and language.
		/// </summary>
		private TemplateBindingInfo FindBinding(string templateID, string platformName, string languageName)
		{
			if((_platforms.Count > 0) && !_platforms.Contains(platformName ?? string.Empty))
			{
				return null;
			}
			Dictionary<string, TemplateBindingInfo> perLanguage;
			TemplateBindingInfo toReturn;
			if((templateID == null) || !this.BindingsPerLanguage.TryGetValue(templateID, out perLanguage) || !perLanguage.TryGetValue(languageName ?? string.Empty, out toReturn))
			{
				return null;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the bindings for a language.
		/// </summary>
		private IEnumerable<TemplateBindingInfo> GetBindings(string languageName)
		{
			return this.BindingsPerLanguage.Values.Where(d => d.ContainsKey(languageName ?? string.Empty)).Select(d => d[languageName]);
		}


		/// <summary>
		/// Loads the contents of a template file; a file that doesn't exist has empty contents.
		/// </summary>
		private static void LoadContents(TemplateBindingInfo info)
		{
			info.Contents = File.Exists(info.Filename) ? File.ReadAllText(info.Filename) : string.Empty;
		}


		/// <summary>
		/// Splits a comma separated list.
		/// </summary>
		private static IEnumerable<string> SplitList(string list)
		{
			return (list ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim());
		}

		#region Properties
		/// <summary>Gets the name of the bindings.</summary>
		public string Name { get; }
		/// <summary>Gets the IDs of the drivers the bindings are for (empty: all).</summary>
		public List<string> SupportedDrivers { get; }
		/// <summary>Gets the bindings: per template ID, per language.</summary>
		public Dictionary<string, Dictionary<string, TemplateBindingInfo>> BindingsPerLanguage { get; }
		#endregion
	}
}
