namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// ExpressionElement's type enum
	/// </summary>
	public enum ExpressionElementType
	{
		/// <summary>
		/// Value is zero, so a default-initialized element type reads as Value.
		/// </summary>
		Value=0,
		Field=1,
		Expression=2,
		FunctionCall=3,
		ScalarQuery=4,
		Predicate=5
	}
}
