// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.Tools.Algorithmia.Commands;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// List whose changes run as commands, so they can be undone through the CommandQueueManagerSingleton. Derived classes are told about every
	/// element added or removed, also when a change is undone or redone.
	/// </summary>
	/// <typeparam name="T">The type of the elements.</typeparam>
	public class CommandifiedList<T> : IList<T>, IList
	{
		#region Class Member Declarations
		private readonly List<T> _items;
		#endregion

		/// <summary>
		/// Raised when an element was removed from this list, unless the command queue manager has RaiseEvents switched off.
		/// </summary>
		public event EventHandler<CollectionElementRemovedEventArgs<T>> ElementRemoved;


		/// <summary>
		/// Initializes a new instance of the <see cref="CommandifiedList{T}"/> class.
		/// </summary>
		public CommandifiedList()
		{
			this._items = new List<T>();
		}


		/// <summary>
		/// Adds the element specified at the end of this list.
		/// </summary>
		/// <param name="item">The element to add.</param>
		public void Add(T item)
		{
			int index = -1;
			this.RunCommand(() =>
				{
					index = this._items.Count;
					this.PerformInsert(index, item);
				}, () => this.PerformRemoveAt(index), "Add element");
		}


		/// <summary>
		/// Adds the elements specified at the end of this list, as one undoable step.
		/// </summary>
		/// <param name="toAdd">The elements to add.</param>
		public void AddRange(IEnumerable<T> toAdd)
		{
			if(toAdd == null)
			{
				throw new ArgumentNullException(nameof(toAdd));
			}
			var elements = toAdd.ToList();
			// the commands of the Add calls become child commands, so undo of this command removes the elements again.
			this.RunCommand(() =>
				{
					foreach(var element in elements)
					{
						this.Add(element);
					}
				}, null, "Add range of elements");
		}


		/// <summary>
		/// Inserts the element specified at the index specified.
		/// </summary>
		/// <param name="index">The index to insert the element at.</param>
		/// <param name="item">The element to insert.</param>
		public void Insert(int index, T item)
		{
			if((index < 0) || (index > this._items.Count))
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}
			this.RunCommand(() => this.PerformInsert(index, item), () => this.PerformRemoveAt(index), "Insert element");
		}


		/// <summary>
		/// Removes the first occurrence of the element specified.
		/// </summary>
		/// <param name="item">The element to remove.</param>
		/// <returns>true if the element was found and removed, false otherwise</returns>
		public bool Remove(T item)
		{
			var index = this._items.IndexOf(item);
			if(index < 0)
			{
				return false;
			}
			this.RemoveAt(index);
			return true;
		}


		/// <summary>
		/// Removes the element at the index specified.
		/// </summary>
		/// <param name="index">The index of the element to remove.</param>
		public void RemoveAt(int index)
		{
			var item = this._items[index];
			this.RunCommand(() => this.PerformRemoveAt(index), () => this.PerformInsert(index, item), "Remove element");
		}


		/// <summary>
		/// Removes all elements.
		/// </summary>
		public void Clear()
		{
			var removed = new List<T>(this._items);
			this.RunCommand(() =>
				{
					for(int i = this._items.Count - 1; i >= 0; i--)
					{
						this.PerformRemoveAt(i);
					}
				}, () =>
				{
					for(int i = 0; i < removed.Count; i++)
					{
						this.PerformInsert(i, removed[i]);
					}
				}, "Clear list");
		}


		/// <summary>
		/// Determines whether this list contains the element specified.
		/// </summary>
		/// <param name="item">The element to look for.</param>
		/// <returns>true if the element is in this list, false otherwise</returns>
		public bool Contains(T item)
		{
			return this._items.Contains(item);
		}


		/// <summary>
		/// Gets the index of the first occurrence of the element specified.
		/// </summary>
		/// <param name="item">The element to look for.</param>
		/// <returns>the index of the element, or -1 if it isn't in this list</returns>
		public int IndexOf(T item)
		{
			return this._items.IndexOf(item);
		}


		/// <summary>
		/// Copies the elements to the array specified.
		/// </summary>
		/// <param name="array">The array to copy to.</param>
		/// <param name="arrayIndex">The index in the array to start at.</param>
		public void CopyTo(T[] array, int arrayIndex)
		{
			this._items.CopyTo(array, arrayIndex);
		}


		/// <summary>
		/// Returns an enumerator over the elements.
		/// </summary>
		/// <returns>the enumerator</returns>
		public IEnumerator<T> GetEnumerator()
		{
			return this._items.GetEnumerator();
		}


		/// <summary>
		/// Called when an element was added, also when it is added back by an undo. The base implementation does nothing.
		/// </summary>
		/// <param name="item">The element added.</param>
		protected virtual void OnAddingItemComplete(T item)
		{
		}


		/// <summary>
		/// Called when an element was removed, also when it is removed by an undo. The base implementation raises ElementRemoved.
		/// </summary>
		/// <param name="item">The element removed.</param>
		protected virtual void OnRemovingItemComplete(T item)
		{
			if(CommandQueueManagerSingleton.GetInstance().RaiseEvents)
			{
				this.ElementRemoved?.Invoke(this, new CollectionElementRemovedEventArgs<T>(item));
			}
		}


		/// <summary>
		/// Runs the actions specified as an undoable command.
		/// </summary>
		/// <param name="doAction">The action which changes the list.</param>
		/// <param name="undoAction">The action which reverts the change. Can be null.</param>
		/// <param name="description">The description of the command.</param>
		private void RunCommand(Action doAction, Action undoAction, string description)
		{
			var command = new Command<int>(doAction, null, undoAction == null ? (Action<int>)null : s => undoAction(), description);
			CommandQueueManagerSingleton.GetInstance().EnqueueAndRunCommand(command);
		}


		/// <summary>
		/// Inserts the element at the index specified without a command.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The element.</param>
		private void PerformInsert(int index, T item)
		{
			this._items.Insert(index, item);
			this.OnAddingItemComplete(item);
		}


		/// <summary>
		/// Removes the element at the index specified without a command.
		/// </summary>
		/// <param name="index">The index.</param>
		private void PerformRemoveAt(int index)
		{
			var item = this._items[index];
			this._items.RemoveAt(index);
			this.OnRemovingItemComplete(item);
		}


		/// <summary>
		/// Replaces the element at the index specified without a command.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The new element.</param>
		private void PerformSet(int index, T item)
		{
			var previous = this._items[index];
			this._items[index] = item;
			this.OnRemovingItemComplete(previous);
			this.OnAddingItemComplete(item);
		}


		#region Explicit interface implementations
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		int IList.Add(object value)
		{
			this.Add((T)value);
			return this._items.Count - 1;
		}

		bool IList.Contains(object value)
		{
			return (value is T) && this.Contains((T)value);
		}

		int IList.IndexOf(object value)
		{
			return (value is T) ? this.IndexOf((T)value) : -1;
		}

		void IList.Insert(int index, object value)
		{
			this.Insert(index, (T)value);
		}

		void IList.Remove(object value)
		{
			if(value is T)
			{
				this.Remove((T)value);
			}
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (T)value; }
		}

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)this._items).CopyTo(array, index);
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return ((ICollection)this._items).SyncRoot; }
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the element at the index specified. A set runs as an undoable command.
		/// </summary>
		/// <param name="index">The index.</param>
		public T this[int index]
		{
			get { return this._items[index]; }
			set
			{
				var previous = this._items[index];
				this.RunCommand(() => this.PerformSet(index, value), () => this.PerformSet(index, previous), "Replace element");
			}
		}

		/// <summary>
		/// Gets the number of elements.
		/// </summary>
		public int Count
		{
			get { return this._items.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether this list is read-only: always false.
		/// </summary>
		public bool IsReadOnly
		{
			get { return false; }
		}
		#endregion
	}
}
