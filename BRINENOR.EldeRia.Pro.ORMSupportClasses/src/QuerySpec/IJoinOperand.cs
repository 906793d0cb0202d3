namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// An operand of a join clause: an element which can be joined to another in a query's source.
	/// </summary>
	public interface IJoinOperand
	{
	}
}
