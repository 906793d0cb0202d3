using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.LptParser
{
	/// <summary>
	/// One part of a parsed .lpt template: its kind and its tokens (<see cref="LptToken"/> objects: for a tag the opening
	/// tag, the contents and the closing tag; for literal text only the text).
	/// </summary>
	public class LptNonTerminal
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="type">The kind of part.</param>
		public LptNonTerminal(LptNonTerminalType type)
		{
			this.Type = type;
			this.Tokens = new List<object>();
		}

		/// <summary>
		/// Gets the kind of part.
		/// </summary>
		public LptNonTerminalType Type { get; }

		/// <summary>
		/// Gets the tokens of the part.
		/// </summary>
		public List<object> Tokens { get; }
	}
}
