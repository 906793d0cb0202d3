using System;
using System.Collections.Generic;
using System.ComponentModel;
using BRINENOR.EldeRia.Pro.Core.EventArguments;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using BRINENOR.Tools.BCLExtensions.SystemRelated;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// KeyedCommandifiedList which raises events when the underlying collection elements or their elements raise a changed event. The change event is
	/// the INotifyPropertyChanged property changed event.
	/// </summary>
	/// <typeparam name="T">Type of elements in the list.</typeparam>
	/// <typeparam name="TKeyValue">Type of the keys.</typeparam>
	/// <typeparam name="TChangeType">Type of the enum which contains the possible values of the property changed event arg to raise when an element has changed.</typeparam>
	public class NotifyingKeyedCommandifiedList<T, TKeyValue, TChangeType> : KeyedCommandifiedList<T, TKeyValue> where T : DBElementBase
	{
		#region Class Member Declarations
		private readonly Dictionary<string, TChangeType> _enumValuePerNameCache;
		#endregion

		/// <summary>
		/// Raised when a contained element has notified it was changed.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementChanged;

		/// <summary>
		/// Raised when a contained element was added to the list.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementAdded;

		/// <summary>
		/// Raised when a contained element was removed from the list.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementRemoved;
	

		/// <summary>
		/// Initializes a new instance of the <see cref="NotifyingKeyedCommandifiedList{T,TKeyValue,TChangeType}"/> class.
		/// </summary>
		/// <param name="keyValueProducerFunc">The key value producer func.</param>
		/// <param name="keyPropertyName">Name of the key property.</param>
		public NotifyingKeyedCommandifiedList(Func<T, TKeyValue> keyValueProducerFunc, string keyPropertyName) : base(keyValueProducerFunc, keyPropertyName)
		{
			// Cache the available TChangeType enum values for performance 
			var valueNames = Enum.GetNames(typeof(TChangeType));
			// GetNames and GetValues come back in the same order, so index i pairs each name with
			// its value. With no enum constraint on TChangeType, a non-enum type makes GetNames
			// throw here.
			var valueObjects = Enum.GetValues(typeof(TChangeType));
			this._enumValuePerNameCache = new Dictionary<string, TChangeType>();
			for(var i = 0; i < valueNames.Length; i++)
			{
				this._enumValuePerNameCache.Add(valueNames[i], (TChangeType)valueObjects.GetValue(i));
			}
		}
	

		/// <summary>
		/// Called when adding an item is completed. The base implementation calls any set delegate.
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnAddingItemComplete(T item)
		{
			base.OnAddingItemComplete(item);
			// The item's own events are bubbled through this list, so nested changes reach the
			// list's subscribers; OnRemovingItemComplete must unhook the same handlers or removed
			// items keep raising events here.
			item.PropertyChanged += item_PropertyChanged;
			item.ContainedElementChanged += item_ContainedElementChanged;
			item.ContainedElementAdded += item_ContainedElementAdded;
			item.ContainedElementRemoved += item_ContainedElementRemoved;
			ContainedElementAdded.RaiseEvent(item, new ContainedElementActionEventArgs(item.TypeOfDBElement, new ContainerEventArgs<T>(item)));
		}


		/// <summary>
		/// Called when removing an item is completed. The base implementation calls any set delegate.
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnRemovingItemComplete(T item)
		{
			base.OnRemovingItemComplete(item);
			// Unhooks exactly the handlers hooked on add; a removed item would otherwise keep
			// notifying this list and stay referenced by it.
			item.PropertyChanged -= item_PropertyChanged;
			item.ContainedElementChanged -= item_ContainedElementChanged;
			item.ContainedElementAdded -= item_ContainedElementAdded;
			item.ContainedElementRemoved -= item_ContainedElementRemoved;
			ContainedElementRemoved.RaiseEvent(item, new ContainedElementActionEventArgs(item.TypeOfDBElement, new ContainerEventArgs<T>(item)));
		}


		/// <summary>
		/// Handles the PropertyChanged event of the item control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// retrieve changetype from cache
			var changeType = this._enumValuePerNameCache.GetValue(e.PropertyName);
			ContainedElementChanged.RaiseEvent(sender, new ContainedElementActionEventArgs(((T)sender).TypeOfDBElement, new ElementChangedEventArgs<TChangeType, T>(changeType, (T)sender)));
		}


		/// <summary>
		/// Handles the ContainedElementChanged event of the item control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void item_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			// Re-raised with the original sender and args, so subscribers see the innermost
			// changed element, not the direct child.
			ContainedElementChanged.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Handles the ContainedElementRemoved event of the item control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void item_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			ContainedElementRemoved.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Handles the ContainedElementAdded event of the item control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void item_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			ContainedElementAdded.RaiseEvent(sender, e);
		}
	}
}
