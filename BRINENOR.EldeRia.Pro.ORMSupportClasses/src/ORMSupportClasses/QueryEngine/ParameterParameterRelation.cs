namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Relation between a parameter of a query and an external parameter which receives its value after execution. The action queries name
	/// the type for their list of such relations, which they leave empty (null), so it holds no members.
	/// </summary>
	public class ParameterParameterRelation
	{
	}
}
