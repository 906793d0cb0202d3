using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// Splits a TDL template into tokens. Text outside statements becomes one literal-text token per run; a statement starts
	/// with a match of the <see cref="StatementToken"/> definition and ends with a match of the definition flagged
	/// IsStatementEnd. Inside a statement whitespace separates the tokens, which are matched against the token definitions.
	/// The queue always ends with the EOF token.
	/// </summary>
	public class Tokenizer
	{
		/// <summary>
		/// Tokenizes <see cref="ToTokenize"/> with the token definitions set.
		/// </summary>
		/// <returns>the queue of tokens found</returns>
		/// <exception cref="NoTokenDefinitionsSpecifiedException">no definitions are set</exception>
		/// <exception cref="NoLiteralStringTokenDefinitionSpecifiedException">no literal-text definition is set</exception>
		/// <exception cref="NoEOFTokenDefinitionSpecifiedException">no EOF definition is set</exception>
		public Queue<IToken> Tokenize()
		{
			if((this.TokenDefinitions == null) || (this.TokenDefinitions.Count <= 0))
			{
				throw new NoTokenDefinitionsSpecifiedException("No token definitions are specified.");
			}
			TDLTokenDefinition literalDefinition = this.TokenDefinitions.FirstOrDefault(d => d.IsLiteralText);
			if(literalDefinition == null)
			{
				throw new NoLiteralStringTokenDefinitionSpecifiedException("No token definition for literal text is specified.");
			}
			TDLTokenDefinition eofDefinition = this.TokenDefinitions.FirstOrDefault(d => d.IsEOF);
			if(eofDefinition == null)
			{
				throw new NoEOFTokenDefinitionSpecifiedException("No token definition for the end of the template is specified.");
			}
			TDLTokenDefinition statementEndDefinition = this.TokenDefinitions.FirstOrDefault(d => d.IsStatementEnd);
			List<TDLTokenDefinition> inStatementDefinitions = this.TokenDefinitions.Where(d => !d.IsLiteralText && !d.IsEOF && !d.IsStatementEnd).ToList();

			var toReturn = new Queue<IToken>();
			string text = this.ToTokenize ?? string.Empty;
			int position = 0;
			int line = 1;
			while(position < text.Length)
			{
				int statementLength = 0;
				int statementStart = (this.StatementToken == null) ? -1 : this.StatementToken.FindNext(text, position, out statementLength);
				if(statementStart < 0)
				{
					// the rest is literal text
					AddToken(toReturn, literalDefinition.TokenID, text.Substring(position), ref line);
					position = text.Length;
					break;
				}
				if(statementStart > position)
				{
					AddToken(toReturn, literalDefinition.TokenID, text.Substring(position, statementStart - position), ref line);
				}
				AddToken(toReturn, this.StatementToken.TokenID, text.Substring(statementStart, statementLength), ref line);
				position = statementStart + statementLength;
				// tokens inside the statement, till its end or the end of the text.
				while(position < text.Length)
				{
					while((position < text.Length) && char.IsWhiteSpace(text[position]))
					{
						if(text[position] == '\n')
						{
							line++;
						}
						position++;
					}
					if(position >= text.Length)
					{
						break;
					}
					int length = (statementEndDefinition == null) ? -1 : statementEndDefinition.MatchAt(text, position);
					if(length > 0)
					{
						AddToken(toReturn, statementEndDefinition.TokenID, text.Substring(position, length), ref line);
						position += length;
						break;
					}
					TDLTokenDefinition matchingDefinition = null;
					int matchLength = -1;
					foreach(TDLTokenDefinition definition in inStatementDefinitions)
					{
						length = definition.MatchAt(text, position);
						if(length > matchLength)
						{
							matchingDefinition = definition;
							matchLength = length;
							if(!this.RemoveOverlappedTokens)
							{
								// first match wins
								break;
							}
						}
					}
					if(matchingDefinition == null)
					{
						// a single character nothing matches: it ends up as a word the parser reports.
						AddToken(toReturn, (int)Token.Word, text.Substring(position, 1), ref line);
						position++;
						continue;
					}
					AddToken(toReturn, matchingDefinition.TokenID, text.Substring(position, matchLength), ref line);
					position += matchLength;
				}
			}
			toReturn.Enqueue(new TDLToken(eofDefinition.TokenID, string.Empty, line));
			return toReturn;
		}


		/// <summary>
		/// Adds a token to the queue and counts the lines it spans.
		/// </summary>
		private static void AddToken(Queue<IToken> queue, int tokenID, string matchedText, ref int line)
		{
			queue.Enqueue(new TDLToken(tokenID, matchedText, line));
			line += matchedText.Count(c => c == '\n');
		}

		#region Properties
		/// <summary>
		/// Gets / sets the token definitions to use. Must hold a literal-text definition and an EOF definition.
		/// </summary>
		public List<TDLTokenDefinition> TokenDefinitions { get; set; }

		/// <summary>
		/// Gets / sets the text to tokenize.
		/// </summary>
		public string ToTokenize { get; set; }

		/// <summary>
		/// Gets / sets whether tokens that overlap a longer match at the same position are removed: if true the longest
		/// match wins (so a keyword that is the start of a longer keyword isn't taken), otherwise the first definition that
		/// matches.
		/// </summary>
		public bool RemoveOverlappedTokens { get; set; }

		/// <summary>
		/// Gets / sets the definition of the token which starts a statement.
		/// </summary>
		public ITokenDefinition StatementToken { get; set; }
		#endregion
	}
}
