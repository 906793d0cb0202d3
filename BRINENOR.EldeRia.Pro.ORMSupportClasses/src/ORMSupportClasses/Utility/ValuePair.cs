using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Simple pair of two values.
	/// </summary>
	/// <typeparam name="T1">The type of the first value.</typeparam>
	/// <typeparam name="T2">The type of the second value.</typeparam>
	[Serializable]
	public class ValuePair<T1, T2>
	{
		#region Class Member Declarations
		private T1 _value1;
		private T2 _value2;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		public ValuePair(T1 value1, T2 value2)
		{
			_value1 = value1;
			_value2 = value2;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the first value.
		/// </summary>
		public T1 Value1
		{
			get { return _value1; }
			set { _value1 = value; }
		}

		/// <summary>
		/// Gets or sets the second value.
		/// </summary>
		public T2 Value2
		{
			get { return _value2; }
			set { _value2 = value; }
		}
		#endregion
	}
}
