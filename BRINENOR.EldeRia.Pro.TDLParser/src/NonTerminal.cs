using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// Defines the base class for non-terminals. 
	/// </summary>
	public class NonTerminal
	{
		#region Class Member Declarations
		/// <summary>
		/// Readonly, so the list object never changes, but callers may still add or remove tokens
		/// through Tokens.
		/// </summary>
		private readonly List<IToken> _tokens;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfNonTerminal">Type of the non-terminal</param>
		public NonTerminal( NonTerminalType typeOfNonTerminal )
		{
			this.Type = typeOfNonTerminal;
			_tokens = new List<IToken>();
		}
					

		/// <summary>
		/// Overidden ToString()
		/// </summary>
		/// <returns>this object as a string : the type of the non-terminal.</returns>
		public override string ToString()
		{
			return $"NT ID: {this.Type}";
		}


		/// <summary>
		/// Gets the token stream as text.
		/// </summary>
		/// <value>The token stream as text.</value>
		public string TokenStreamAsText
		{
			get
			{
				// Example: tokens A and B give "A | B"; an empty token list gives an empty string.
				return string.Join(" | ", this.Tokens.Select(t=>t.ToString()).ToArray());
			}
		}


		#region Properties

		/// <summary>
		/// Gets / sets corresponding end NT Index. 
		/// </summary>
		public virtual int CorrespondingEndNTIndex { get; set; }

		/// <summary>
		/// Gets the Tokens for the NonTerimal.
		/// </summary>
		public List<IToken> Tokens
		{
			// Returns the live list rather than a copy, so changes made through it change this
			// non-terminal.
			get { return _tokens; }
		}

		/// <summary>
		/// Gets / sets the type of NonTerminal, can be used to determine what the NonTerminal describes (e.g.
		/// method, attribute or field)
		/// </summary>
		public NonTerminalType Type { get; set; }

		#endregion
	}
}
