namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Enum with hint about the results for a failed authorization on a FetchNew method call.
	/// </summary>
	public enum FetchNewAuthorizationFailureResultHint
	{
		/// <summary>
		/// Clear the entity field data before it's returned, but don't throw away the entity object itself.
		/// </summary>
		ClearData,
		/// <summary>
		/// Throw away the entity object
		/// </summary>
		ThrowAway
	}
}
