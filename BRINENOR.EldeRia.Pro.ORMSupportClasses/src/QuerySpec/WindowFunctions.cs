namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// The window functions of the query API. The dynamic query engines map them to SQL by this type and the function's name (e.g.
	/// RowNumber, Rank, Lag), the way MathFunctions' methods are mapped by typeof(Math).
	/// </summary>
	/// <remarks>Only the type is used so far (as the defining type of the engines' function mappings); the methods which produce the
	/// function expressions come with the QuerySpec API.</remarks>
	public static class WindowFunctions
	{
	}
}
