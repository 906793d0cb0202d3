// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// A pair of two values which can't be changed after construction.
	/// </summary>
	/// <typeparam name="TValue1">The type of the first value.</typeparam>
	/// <typeparam name="TValue2">The type of the second value.</typeparam>
	public class ReadOnlyPair<TValue1, TValue2>
	{
		#region Class Member Declarations
		private readonly TValue1 _value1;
		private readonly TValue2 _value2;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="ReadOnlyPair{TValue1, TValue2}"/> class.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		public ReadOnlyPair(TValue1 value1, TValue2 value2)
		{
			this._value1 = value1;
			this._value2 = value2;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the first value.
		/// </summary>
		public TValue1 Value1
		{
			get { return this._value1; }
		}

		/// <summary>
		/// Gets the second value.
		/// </summary>
		public TValue2 Value2
		{
			get { return this._value2; }
		}
		#endregion
	}
}
