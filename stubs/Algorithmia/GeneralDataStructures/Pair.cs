// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// A pair of two values.
	/// </summary>
	/// <typeparam name="TValue1">The type of the first value.</typeparam>
	/// <typeparam name="TValue2">The type of the second value.</typeparam>
	public class Pair<TValue1, TValue2>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Pair{TValue1, TValue2}"/> class.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		public Pair(TValue1 value1, TValue2 value2)
		{
			this.Value1 = value1;
			this.Value2 = value2;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the first value.
		/// </summary>
		public TValue1 Value1 { get; set; }
		/// <summary>
		/// Gets or sets the second value.
		/// </summary>
		public TValue2 Value2 { get; set; }
		#endregion
	}
}
