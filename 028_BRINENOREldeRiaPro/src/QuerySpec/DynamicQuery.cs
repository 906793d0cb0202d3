namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// A query with a projection of the QuerySpec API. The QuerySpec API comes with its own issue; until then the entity runtime's auditing
	/// hooks name this type only as the query of a direct insert.
	/// </summary>
	public partial class DynamicQuery
	{
	}
}
