// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments
{
	/// <summary>
	/// Event arguments of the ValueChanged event of a CommandifiedMember.
	/// </summary>
	/// <typeparam name="TChangeType">The type of the change type value.</typeparam>
	/// <typeparam name="TValue">The type of the member value.</typeparam>
	public class MemberChangedEventArgs<TChangeType, TValue> : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MemberChangedEventArgs{TChangeType, TValue}"/> class.
		/// </summary>
		/// <param name="typeOfChange">The type of change.</param>
		/// <param name="originalValue">The value before the change.</param>
		/// <param name="newValue">The value after the change.</param>
		public MemberChangedEventArgs(TChangeType typeOfChange, TValue originalValue, TValue newValue)
		{
			this.TypeOfChange = typeOfChange;
			this.OriginalValue = originalValue;
			this.NewValue = newValue;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the type of change.
		/// </summary>
		public TChangeType TypeOfChange { get; private set; }
		/// <summary>
		/// Gets the value before the change.
		/// </summary>
		public TValue OriginalValue { get; private set; }
		/// <summary>
		/// Gets the value after the change.
		/// </summary>
		public TValue NewValue { get; private set; }
		#endregion
	}
}
