// Stand-in of the designer's application core (not among the sources): the code generation meta-data, read from a folder of
// plain data files: languages and platforms (LanguagesAndPlatforms.xml) and template bindings (*.templatebindings).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// The code generation meta-data: languages, platforms and template bindings. The languages and platforms file looks like:
	/// <code>
	/// &lt;codeGenerationMetaData&gt;
	///   &lt;language name="C#" fileExtension=".cs" attributePattern="[{0}]" attributeAssignmentOperator="=" lineConcatenator=""
	///             arrayIndexOperatorOpenChar="[" arrayIndexOperatorCloseChar="]" hasArrayIndexOperatorOnIdentifier="true"&gt;
	///     &lt;keyword name="thisKeyword" value="this"/&gt;
	///   &lt;/language&gt;
	///   &lt;platform name="..."&gt;&lt;aspect name="supportsPartialClasses" value="true"/&gt;&lt;/platform&gt;
	/// &lt;/codeGenerationMetaData&gt;
	/// </code>
	/// </summary>
	public class CodeGenerationMetaDataStore
	{
		/// <summary>
		/// The name of the file with the languages and platforms.
		/// </summary>
		public const string LanguagesAndPlatformsFilename = "LanguagesAndPlatforms.xml";


		/// <summary>
		/// CTor
		/// </summary>
		public CodeGenerationMetaDataStore()
		{
			this.Languages = new KeyedList<Language>(l => l.Name);
			this.Platforms = new KeyedList<Platform>(p => p.Name);
			this.LoadedTemplateBindingsManager = new TemplateBindingsManager();
		}


		/// <summary>
		/// Reads the meta-data in a folder: the languages and platforms file and every template bindings file in the folder
		/// and its subfolders.
		/// </summary>
		/// <param name="folder">The folder to read.</param>
		/// <returns>the meta-data read</returns>
		/// <exception cref="InvalidDataException">a file isn't of the expected format</exception>
		public static CodeGenerationMetaDataStore Load(string folder)
		{
			var toReturn = new CodeGenerationMetaDataStore();
			string languagesFile = Path.Combine(folder, LanguagesAndPlatformsFilename);
			if(File.Exists(languagesFile))
			{
				XElement root = XDocument.Load(languagesFile).Root;
				if((root == null) || (root.Name.LocalName != "codeGenerationMetaData"))
				{
					throw new InvalidDataException($"'{languagesFile}' isn't a meta-data file: its root element must be 'codeGenerationMetaData'.");
				}
				foreach(XElement languageElement in root.Elements("language"))
				{
					var language = new Language
					{
						Name = (string)languageElement.Attribute("name") ?? string.Empty,
						FileExtension = (string)languageElement.Attribute("fileExtension") ?? string.Empty,
						AttributePattern = (string)languageElement.Attribute("attributePattern") ?? "{0}",
						AttributeAssignmentOperator = (string)languageElement.Attribute("attributeAssignmentOperator") ?? "=",
						ArrayIndexOperatorOpenChar = (string)languageElement.Attribute("arrayIndexOperatorOpenChar") ?? string.Empty,
						ArrayIndexOperatorCloseChar = (string)languageElement.Attribute("arrayIndexOperatorCloseChar") ?? string.Empty,
						HasArrayIndexOperatorOnIdentifier = ((string)languageElement.Attribute("hasArrayIndexOperatorOnIdentifier") ?? string.Empty).ToLowerInvariant() == "true",
						LineConcatenator = (string)languageElement.Attribute("lineConcatenator") ?? string.Empty
					};
					foreach(XElement keywordElement in languageElement.Elements("keyword"))
					{
						language.SetKeyword((string)keywordElement.Attribute("name") ?? string.Empty, (string)keywordElement.Attribute("value") ?? string.Empty);
					}
					toReturn.Languages.Add(language);
				}
				foreach(XElement platformElement in root.Elements("platform"))
				{
					var platform = new Platform { Name = (string)platformElement.Attribute("name") ?? string.Empty };
					foreach(XElement aspectElement in platformElement.Elements("aspect"))
					{
						platform.SetAspectValue((string)aspectElement.Attribute("name") ?? string.Empty, (string)aspectElement.Attribute("value") ?? string.Empty);
					}
					toReturn.Platforms.Add(platform);
				}
			}
			foreach(string bindingsFile in Directory.GetFiles(folder, "*.templatebindings", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				toReturn.LoadedTemplateBindingsManager.LoadedTemplateBindings.Add(TemplateBindings.Load(bindingsFile));
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the template bindings with the names given, in that order.
		/// </summary>
		/// <param name="names">The names of the bindings.</param>
		/// <returns>the bindings found (names not found are left out)</returns>
		public List<TemplateBindings> GetTemplateBindings(List<string> names)
		{
			var toReturn = new List<TemplateBindings>();
			foreach(string name in names)
			{
				TemplateBindings bindings = this.LoadedTemplateBindingsManager.LoadedTemplateBindings.FirstOrDefault(b => b.Name == name);
				if(bindings != null)
				{
					toReturn.Add(bindings);
				}
			}
			return toReturn;
		}

		#region Properties
		/// <summary>Gets the languages.</summary>
		public KeyedList<Language> Languages { get; }
		/// <summary>Gets the platforms.</summary>
		public KeyedList<Platform> Platforms { get; }
		/// <summary>Gets the manager of the template bindings loaded.</summary>
		public TemplateBindingsManager LoadedTemplateBindingsManager { get; }
		#endregion
	}
}
