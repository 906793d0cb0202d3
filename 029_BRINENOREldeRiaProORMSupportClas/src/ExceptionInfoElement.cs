namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Specifies the known names for elements in the ExceptionInfo property.
	/// </summary>
	public enum ExceptionInfoElement
	{
		/// <summary>
		/// Values are implicit: ErrorCode=0 up to HelpLink=6, in declaration order.
		/// </summary>
		ErrorCode,
		ErrorObjects,
		ErrorNumber,
		ServerName,
		Hint,
		Message,
		HelpLink
	}
}
