// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;
using System.Collections.Generic;
using BRINENOR.Tools.Algorithmia.Commands;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// Member value container whose changes through MemberValue run as commands, so they can be undone through the CommandQueueManagerSingleton.
	/// Every change raises ValueChanged, unless the command queue manager has RaiseEvents switched off.
	/// </summary>
	/// <typeparam name="TValue">The type of the member value.</typeparam>
	/// <typeparam name="TChangeType">The type of the change type value passed to the ValueChanged event.</typeparam>
	public class CommandifiedMember<TValue, TChangeType>
	{
		#region Class Member Declarations
		private readonly string _memberName;
		private readonly TChangeType _changeTypeValue;
		private readonly ErrorContainer _errorContainer;
		private TValue _memberValue;
		#endregion

		/// <summary>
		/// Raised when the member value has changed, also when a change is undone or redone.
		/// </summary>
		public event EventHandler<MemberChangedEventArgs<TChangeType, TValue>> ValueChanged;


		/// <summary>
		/// Initializes a new instance of the <see cref="CommandifiedMember{TValue, TChangeType}"/> class.
		/// </summary>
		/// <param name="memberName">The name of the member.</param>
		/// <param name="changeTypeValue">The change type value to pass to the ValueChanged event.</param>
		public CommandifiedMember(string memberName, TChangeType changeTypeValue)
			: this(memberName, changeTypeValue, null, default(TValue))
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="CommandifiedMember{TValue, TChangeType}"/> class.
		/// </summary>
		/// <param name="memberName">The name of the member.</param>
		/// <param name="changeTypeValue">The change type value to pass to the ValueChanged event.</param>
		/// <param name="initialValue">The initial value. Not undoable.</param>
		public CommandifiedMember(string memberName, TChangeType changeTypeValue, TValue initialValue)
			: this(memberName, changeTypeValue, null, initialValue)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="CommandifiedMember{TValue, TChangeType}"/> class.
		/// </summary>
		/// <param name="memberName">The name of the member.</param>
		/// <param name="changeTypeValue">The change type value to pass to the ValueChanged event.</param>
		/// <param name="errorContainer">The error container of the object owning this member. Can be null.</param>
		public CommandifiedMember(string memberName, TChangeType changeTypeValue, ErrorContainer errorContainer)
			: this(memberName, changeTypeValue, errorContainer, default(TValue))
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="CommandifiedMember{TValue, TChangeType}"/> class.
		/// </summary>
		/// <param name="memberName">The name of the member.</param>
		/// <param name="changeTypeValue">The change type value to pass to the ValueChanged event.</param>
		/// <param name="errorContainer">The error container of the object owning this member. Can be null.</param>
		/// <param name="initialValue">The initial value. Not undoable.</param>
		public CommandifiedMember(string memberName, TChangeType changeTypeValue, ErrorContainer errorContainer, TValue initialValue)
		{
			this._memberName = memberName;
			this._changeTypeValue = changeTypeValue;
			this._errorContainer = errorContainer;
			this._memberValue = initialValue;
		}


		/// <summary>
		/// Sets the member value without a command and without raising ValueChanged.
		/// </summary>
		/// <param name="value">The value to set.</param>
		public void SetInitialValue(TValue value)
		{
			this._memberValue = value;
		}


		/// <summary>
		/// Sets the member value and raises ValueChanged. Called by the command which sets the value and when that command is undone.
		/// </summary>
		/// <param name="value">The value to set.</param>
		private void PerformSetValue(TValue value)
		{
			var originalValue = this._memberValue;
			this._memberValue = value;
			if(CommandQueueManagerSingleton.GetInstance().RaiseEvents)
			{
				this.ValueChanged?.Invoke(this, new MemberChangedEventArgs<TChangeType, TValue>(this._changeTypeValue, originalValue, value));
			}
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the member value. A set with a value different from the current value runs as an undoable command.
		/// </summary>
		public TValue MemberValue
		{
			get { return this._memberValue; }
			set
			{
				if(EqualityComparer<TValue>.Default.Equals(this._memberValue, value))
				{
					return;
				}
				var command = new Command<TValue>(() => this.PerformSetValue(value), () => this._memberValue, v => this.PerformSetValue(v),
												  "Set " + this._memberName);
				CommandQueueManagerSingleton.GetInstance().EnqueueAndRunCommand(command);
			}
		}
		#endregion
	}
}
