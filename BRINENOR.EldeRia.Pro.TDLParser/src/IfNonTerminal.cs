namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// Defines the non-terminal which describes an If statement. This non terminal is also used
	/// for else if clauses.
	/// 
	/// Note that the type of non-terminal is specified to allow If and else if non-terminals, and is not define here.
	/// </summary>
	public class IfNonTerminal : NonTerminal
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfNonTerminal">Type of the non-terminal</param>
		public IfNonTerminal ( NonTerminalType typeOfNonTerminal ) : base ( typeOfNonTerminal )
		{
			// Zero and null mean no alternative is linked yet; the parser fills them in later.
			this.CorrespondingAlternativeNTIndex = 0;
			this.RelatedElseNonTerminal = null;
		}

		#region Properties

		/// <summary>
		/// Gets / sets corresponding alternative NT index. 
		/// </summary>
		public int CorrespondingAlternativeNTIndex { get; set; }

		/// <summary>
		/// Gets / sets related else NonTerminal. 
		/// </summary>
		public NonTerminal RelatedElseNonTerminal { get; set; }

		/// <summary>
		/// Gets / sets corresponding end NT Index. When working with else NTs, the end indexes of both the if NT and
		/// the else NTs have to be set. If the NT is an else, it also sets the 
		/// CorrespondingEndNTIndex on the associated if NT.
		/// </summary>
		public override int CorrespondingEndNTIndex
		{ 
			get { return base.CorrespondingEndNTIndex; }
			set
			{
				// The base value is stored first, so the if part keeps its own end index even
				// without an else.
				base.CorrespondingEndNTIndex = value;
				// With no else linked, only this non-terminal's end index changes.
				if ( this.RelatedElseNonTerminal != null )
				{
					// Pushing the same end index to the linked else keeps the whole if/else chain
					// closing at one place, for example index 12 on both.
					this.RelatedElseNonTerminal.CorrespondingEndNTIndex = value;
				}
			}
		}

		#endregion
	}
}
