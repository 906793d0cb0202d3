namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Delegate which produces a projected value from the values of a row.
	/// </summary>
	/// <param name="values">The values of the row.</param>
	/// <param name="indices">The indices of the values to use.</param>
	/// <returns>the projected value</returns>
	public delegate object ProjectionValueProducerFunc(object[] values, int[] indices);
}
