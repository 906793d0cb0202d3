using System.Text.RegularExpressions;

namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// The definition of a TDL token: a regular expression matched at a position, and its role for the tokenizer.
	/// </summary>
	public class TDLTokenDefinition : ITokenDefinition
	{
		#region Class Member Declarations
		private readonly Regex _pattern;
		private readonly Regex _searchPattern;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="tokenType">The token a match of this definition gets.</param>
		/// <param name="pattern">The regular expression to match (matched at the current position only).</param>
		public TDLTokenDefinition(Token tokenType, string pattern)
		{
			this.TokenType = tokenType;
			_pattern = new Regex(@"\G(?:" + pattern + ")", RegexOptions.CultureInvariant);
			_searchPattern = new Regex(pattern, RegexOptions.CultureInvariant);
		}


		/// <summary>
		/// Tries to match this definition at the given position of the text.
		/// </summary>
		/// <param name="text">The text to match in.</param>
		/// <param name="position">The position the match has to start at.</param>
		/// <returns>the length of the match, or -1 if there is none</returns>
		public int MatchAt(string text, int position)
		{
			Match m = _pattern.Match(text, position);
			return (m.Success && m.Length > 0) ? m.Length : -1;
		}


		/// <summary>
		/// Finds the next match of this definition at or after the given position.
		/// </summary>
		/// <param name="text">The text to search.</param>
		/// <param name="position">The position to start the search at.</param>
		/// <param name="length">The length of the match found.</param>
		/// <returns>the index of the match, or -1 if there is none</returns>
		public int FindNext(string text, int position, out int length)
		{
			Match m = _searchPattern.Match(text, position);
			length = m.Success ? m.Length : 0;
			return m.Success ? m.Index : -1;
		}

		#region Properties
		/// <summary>
		/// Gets the token a match gets.
		/// </summary>
		public Token TokenType { get; }

		/// <summary>
		/// Gets the token ID a match gets.
		/// </summary>
		public int TokenID
		{
			get { return (int)this.TokenType; }
		}

		/// <summary>
		/// Gets / sets whether this definition stands for the literal text outside statements.
		/// </summary>
		public bool IsLiteralText { get; set; }

		/// <summary>
		/// Gets / sets whether this definition stands for the end of the template (the terminator).
		/// </summary>
		public bool IsEOF { get; set; }

		/// <summary>
		/// Gets / sets whether this definition closes a statement.
		/// </summary>
		public bool IsStatementEnd { get; set; }
		#endregion
	}
}
