/*
 * Operators are numbered in groups: arithmetic 1 to 5, comparison 6 to 11, logical 12 and 13, and
 * bitwise 14 to 16.
 */
namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Operator enum for ExpressionElement
	/// </summary>
	public enum ExOp
	{
		None=0,
		Add=1,
		Sub=2,
		Mul=3,
		Div=4,
		Mod=5,
		Equal=6,
		GreaterEqual=7,
		GreaterThan=8,
		LessEqual=9,
		LesserThan=10,
		NotEqual=11,
		And=12,
		Or=13,
		BitwiseAnd=14,
		BitwiseOr=15,
		BitwiseXor=16
	}
}
