using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Implements the <see cref="IGrouping{TKey, TElement}"/> interface, used inside the library. 
	/// </summary>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TElement">The type of the element.</typeparam>
	public class Grouping<TKey, TElement> : IGrouping<TKey, TElement>
	{
		#region Class Member Declarations

		private readonly TKey _key;
		/// <summary>
		/// The elements are kept as given and not copied, so each enumeration reads the source
		/// again, and changes to it show here.
		/// </summary>
		private readonly IEnumerable<TElement> _elements;

		#endregion


		#region Constructors


		/// <summary>
		/// Initializes a new instance of the <see cref="Grouping&lt;TKey, TElement&gt;"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="elements">The elements.</param>
		public Grouping(TKey key, IEnumerable<TElement> elements)
		{
			_key = key;
			_elements = elements;
		}

		#endregion
		
		
		/// <summary>
		/// Gets the key of this element in the group.
		/// </summary>
		TKey IGrouping<TKey, TElement>.Key
		{
			// The explicit interface member forwards to the public Key so both give the same
			// value.
			get { return this.Key; }
		}


		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<TElement> GetEnumerator()
		{
			// Enumerating a grouping made with null elements throws here, since the constructor
			// does not check for null.
			return _elements.GetEnumerator();
		}

		
		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		

		/// <summary>
		/// Gets the key of this element, or property, in the grouping. 
		/// </summary>
		public TKey Key
		{
			get { return _key; }
		}
	}
}
