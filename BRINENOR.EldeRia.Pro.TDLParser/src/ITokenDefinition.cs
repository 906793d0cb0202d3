namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// The definition of one kind of token: what it matches and which token ID a match gets.
	/// </summary>
	public interface ITokenDefinition
	{
		/// <summary>
		/// Gets the token ID a match of this definition gets.
		/// </summary>
		int TokenID { get; }

		/// <summary>
		/// Tries to match this definition at the given position of the text.
		/// </summary>
		/// <param name="text">The text to match in.</param>
		/// <param name="position">The position the match has to start at.</param>
		/// <returns>the length of the match, or -1 if there is none</returns>
		int MatchAt(string text, int position);

		/// <summary>
		/// Finds the next match of this definition at or after the given position.
		/// </summary>
		/// <param name="text">The text to search.</param>
		/// <param name="position">The position to start the search at.</param>
		/// <param name="length">The length of the match found.</param>
		/// <returns>the index of the match, or -1 if there is none</returns>
		int FindNext(string text, int position, out int length);
	}
}
