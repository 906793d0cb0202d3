using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Holder of a value which receives the value of an output parameter after a query has been executed.
	/// </summary>
	[Serializable]
	public class ParameterValue
	{
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public object Value { get; set; }
	}
}
