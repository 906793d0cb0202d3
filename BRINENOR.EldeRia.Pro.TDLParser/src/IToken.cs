namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// A token found by the tokenizer in a TDL template: its kind and the text it matched.
	/// </summary>
	public interface IToken
	{
		/// <summary>
		/// Gets the ID of the token: the value of its <see cref="Token"/> kind.
		/// </summary>
		int TokenID { get; }

		/// <summary>
		/// Gets the text in the template the token matched (string literals keep their quotes).
		/// </summary>
		string LiteralMatchedTokenText { get; }

		/// <summary>
		/// Gets the line (1-based) of the template the token starts on.
		/// </summary>
		int LineNumber { get; }
	}
}
