namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Delegate of a compiled setter of a property: sets the value specified on the target specified.
	/// </summary>
	/// <param name="target">The object to set the property of.</param>
	/// <param name="value">The value to set.</param>
	public delegate void Setter(object target, object value);
}
