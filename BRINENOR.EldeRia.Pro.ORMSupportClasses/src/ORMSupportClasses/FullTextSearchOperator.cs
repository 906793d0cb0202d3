namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Enum with fulltext search operators for SqlServer
	/// </summary>
	public enum FullTextSearchOperator
	{
		/// <summary>
		/// Contains is zero and therefore the default operator when unset.
		/// </summary>
		Contains,
		Freetext
	}
}
