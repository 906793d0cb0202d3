namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// What to do with a value whose scale exceeds the scale of its field.
	/// </summary>
	public enum ScaleOverflowCorrectionAction
	{
		/// <summary>The value is rejected.</summary>
		None,
		/// <summary>The extra digits are cut off.</summary>
		Truncate,
		/// <summary>The value is rounded to the scale of the field.</summary>
		Round
	}
}
