using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Snapshot of the value state of a field: current value, db value and the changed / null flags.
	/// </summary>
	[Serializable]
	public class FieldStateBucket
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the current value.
		/// </summary>
		public object CurrentValue { get; set; }
		/// <summary>
		/// Gets or sets the db value.
		/// </summary>
		public object DbValue { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the field was changed.
		/// </summary>
		public bool IsChanged { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the field is null.
		/// </summary>
		public bool IsNull { get; set; }
		#endregion
	}
}
