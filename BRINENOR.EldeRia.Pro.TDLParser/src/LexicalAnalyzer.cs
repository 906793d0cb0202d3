using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// Class which defines the Lexical scanner for a given TDL file. It will try to 
	/// Tokenize the given string. When successful, it will return a queue with the found tokens, otherwise it'll 
	/// return null.
	/// </summary>
	public class LexicalAnalyzer
	{
		/// <summary>
		/// CTor
		/// </summary>
		public LexicalAnalyzer()
		{
			// Starts empty, so callers must add definitions, including literal string and EOF
			// ones, before Tokenize or it throws.
			this.TokenDefinitions = new List<TDLTokenDefinition>();
		}


		/// <summary>
		/// Tokenizes the specified string away using the current definitions set, removing Token which would be interpreted
		/// as a Literal string
		/// 
		/// the setters are public and should be set prior to Tokenization.
		/// </summary>
		/// <param name="stringToTokenize">the string to tokenize.</param> 
		/// <param name="removeOverlappedTokens">flag which is used to indicate that overlapping tokens (e.g. types, attributes,
		/// accessmodifiers and operators) should be removed as literal strings. This is
		/// a required condition for parsing J# and C#, but perhaps not for VB.Net. The emitter for the Codedom however
		/// can't work with IToken Lists, so when overlapped tokens are removed, these tokens have to be re-inserted by logic
		/// creating queues of IToken objects from the TDL files. If these tokens are kept, the emitter will log and emit
		/// malformed statements.</param>
		/// <returns>a queue with tokens, or null if tokenization failed.</returns>
		public Queue<IToken> Tokenize ( string stringToTokenize, bool removeOverlappedTokens )
		{
			try
			{
				// A new Tokenizer per call means no state carries over between tokenizations; the
				// definitions list is handed over as a reference, not copied.
				Tokenizer aTokenizer = new Tokenizer
				{
					TokenDefinitions = this.TokenDefinitions,
					ToTokenize = stringToTokenize,
					RemoveOverlappedTokens = removeOverlappedTokens,
					StatementToken = this.StatementToken
				};
				return aTokenizer.Tokenize ();
			}
			catch ( NoTokenDefinitionsSpecifiedException )
			{
				// Setup errors about missing definitions are rethrown so the caller can tell bad
				// configuration from bad input.
				throw;
			}
			catch( NoLiteralStringTokenDefinitionSpecifiedException )
			{
				throw;
			}
			catch( NoEOFTokenDefinitionSpecifiedException )
			{
				throw;
			}
			catch
			{
				// Any other failure while tokenizing becomes null, so callers must check for null
				// instead of catching.
				return null;
			}
		}

		#region Properties
		
		/// <summary>
		/// Gets / sets Token Definitions. This list should __always__ hold one defintion for a literal string Token that is not a terminator (i.e. one that isn't EOL or EOF)
		/// and one definition for a terminator Token, which is a Token for an EOF (end-of-file).
		/// </summary>
		public List<TDLTokenDefinition> TokenDefinitions { get; set; }

		/// <summary>
		/// Gets/sets Statement token
		/// </summary>
		public ITokenDefinition StatementToken { private get; set; }

		#endregion
	}
}
