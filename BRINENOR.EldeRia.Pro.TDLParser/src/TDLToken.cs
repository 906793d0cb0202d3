namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// The tokens the Tokenizer produces.
	/// </summary>
	public class TDLToken : IToken
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="tokenID">The token ID.</param>
		/// <param name="literalMatchedTokenText">The text matched.</param>
		/// <param name="lineNumber">The line the token starts on.</param>
		public TDLToken(int tokenID, string literalMatchedTokenText, int lineNumber)
		{
			this.TokenID = tokenID;
			this.LiteralMatchedTokenText = literalMatchedTokenText;
			this.LineNumber = lineNumber;
		}


		/// <summary>
		/// Returns the token kind and the text matched.
		/// </summary>
		public override string ToString()
		{
			return $"{(Token)this.TokenID}: {this.LiteralMatchedTokenText}";
		}

		#region Properties
		/// <summary>
		/// Gets the ID of the token.
		/// </summary>
		public int TokenID { get; }

		/// <summary>
		/// Gets the text matched. The parser trims the line of a block statement off the literal text around it.
		/// </summary>
		public string LiteralMatchedTokenText { get; internal set; }

		/// <summary>
		/// Gets the line (1-based) the token starts on.
		/// </summary>
		public int LineNumber { get; }
		#endregion
	}
}
