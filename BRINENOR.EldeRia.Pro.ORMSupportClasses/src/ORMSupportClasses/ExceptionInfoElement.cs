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
		HelpLink,
		/// <summary>
		/// The collection of provider error objects, as the newer exception info retrievers name it. A value of its own (not an alias of
		/// ErrorObjects), as ExceptionInfoRetriever looks properties up by the member's name.
		/// </summary>
		ErrorsCollection,
		/// <summary>
		/// The source (e.g. the server) of the error, as the newer exception info retrievers name it.
		/// </summary>
		Source
	}
}
