// Stand-in of the designer's application core (not among the sources): a target language of the generator, read from the
// languages data file.
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// A language code is generated in: its file extension, keywords and syntax pieces.
	/// </summary>
	public class Language
	{
		#region Class Member Declarations
		private readonly Dictionary<string, string> _keywords = new Dictionary<string, string>();
		#endregion


		/// <summary>
		/// Gets the keyword with the name given (e.g. "thisKeyword").
		/// </summary>
		/// <param name="name">The name of the keyword.</param>
		/// <returns>the keyword, or an empty string if the language doesn't define it</returns>
		public string GetKeyword(string name)
		{
			string toReturn;
			return _keywords.TryGetValue(name, out toReturn) ? toReturn : string.Empty;
		}


		/// <summary>
		/// Sets the keyword with the name given.
		/// </summary>
		/// <param name="name">The name of the keyword.</param>
		/// <param name="keyword">The keyword.</param>
		public void SetKeyword(string name, string keyword)
		{
			_keywords[name] = keyword;
		}

		#region Properties
		/// <summary>Gets / sets the name of the language (e.g. "C#").</summary>
		public string Name { get; set; }
		/// <summary>Gets / sets the extension of its files, with the dot.</summary>
		public string FileExtension { get; set; }
		/// <summary>Gets / sets the pattern of an attribute ({0} is the attribute text).</summary>
		public string AttributePattern { get; set; }
		/// <summary>Gets / sets the operator assigning a named attribute argument.</summary>
		public string AttributeAssignmentOperator { get; set; }
		/// <summary>Gets / sets the character opening an array index.</summary>
		public string ArrayIndexOperatorOpenChar { get; set; }
		/// <summary>Gets / sets the character closing an array index.</summary>
		public string ArrayIndexOperatorCloseChar { get; set; }
		/// <summary>Gets / sets whether an identifier can take an array index.</summary>
		public bool HasArrayIndexOperatorOnIdentifier { get; set; }
		/// <summary>Gets / sets what ends a line that the statement continues on the next line.</summary>
		public string LineConcatenator { get; set; }
		#endregion
	}
}
