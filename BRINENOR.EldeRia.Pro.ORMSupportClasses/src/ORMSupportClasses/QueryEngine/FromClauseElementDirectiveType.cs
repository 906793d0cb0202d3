namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The type of a directive for an element in a FROM clause.
	/// </summary>
	public enum FromClauseElementDirectiveType
	{
		/// <summary>A table hint for the identifier, e.g. NOLOCK.</summary>
		IdentifierTableHint = 0,
		/// <summary>A temporal table predicate with a directive and arguments.</summary>
		TemporalTablePredicate = 1,
		/// <summary>A temporal table predicate which targets the current rows.</summary>
		TemporalTablePredicateCurrent = 2
	}
}
