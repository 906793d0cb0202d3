namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The kind of join to use for a relation in a FROM clause.
	/// </summary>
	public enum JoinHint
	{
		/// <summary>No hint: an entity relation becomes an INNER join.</summary>
		None=0,
		/// <summary>INNER JOIN</summary>
		Inner=1,
		/// <summary>LEFT JOIN: all rows of the start (left) side are kept.</summary>
		Left=2,
		/// <summary>RIGHT JOIN: all rows of the end (right) side are kept.</summary>
		Right=3,
		/// <summary>CROSS JOIN: no ON clause.</summary>
		Cross=4
	}
}
