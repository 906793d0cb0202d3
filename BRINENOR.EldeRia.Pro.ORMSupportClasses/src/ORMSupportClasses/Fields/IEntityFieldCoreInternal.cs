namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Internal interface of entity fields, to restore a field's value state.
	/// </summary>
	internal interface IEntityFieldCoreInternal
	{
		/// <summary>
		/// Sets the value state of the field to the state specified.
		/// </summary>
		/// <param name="state">The state.</param>
		void SetState(FieldStateBucket state);
	}
}
