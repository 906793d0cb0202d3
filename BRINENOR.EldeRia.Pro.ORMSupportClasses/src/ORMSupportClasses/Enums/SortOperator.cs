namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Direction of a sort clause.
	/// </summary>
	public enum SortOperator
	{
		/// <summary>ASC</summary>
		Ascending=0,
		/// <summary>DESC</summary>
		Descending=1
	}
}
