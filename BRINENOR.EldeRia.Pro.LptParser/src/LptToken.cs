namespace BRINENOR.EldeRia.Pro.LptParser
{
	/// <summary>
	/// A piece of text of an .lpt template: a tag or what stands between the tags.
	/// </summary>
	public class LptToken
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="literalMatchedTokenText">The text of the token.</param>
		public LptToken(string literalMatchedTokenText)
		{
			this.LiteralMatchedTokenText = literalMatchedTokenText;
		}

		/// <summary>
		/// Returns the text of the token.
		/// </summary>
		public override string ToString()
		{
			return this.LiteralMatchedTokenText;
		}

		/// <summary>
		/// Gets the text of the token.
		/// </summary>
		public string LiteralMatchedTokenText { get; }
	}
}
