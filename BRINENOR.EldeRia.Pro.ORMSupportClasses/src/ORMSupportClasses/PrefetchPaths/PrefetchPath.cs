using System;
using System.Collections;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Prefetch path: the elements (related entities to fetch) of a root entity type.
	/// </summary>
	[Serializable]
	public class PrefetchPath : IPrefetchPath
	{
		#region Class Member Declarations
		private readonly int _rootEntityType;
		private readonly List<IPrefetchPathElementCore> _elements;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="rootEntityType">The entity type value of the root entity type.</param>
		public PrefetchPath(int rootEntityType)
		{
			_rootEntityType = rootEntityType;
			_elements = new List<IPrefetchPathElementCore>();
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the element specified.
		/// </summary>
		/// <param name="elementToAdd">The element to add.</param>
		/// <returns>the element added, so its sub path can be filled</returns>
		/// <exception cref="ArgumentException">if the element doesn't fetch from the root entity type</exception>
		public IPrefetchPathElementCore Add(IPrefetchPathElementCore elementToAdd)
		{
			ArgumentVerifier.CantBeNull(elementToAdd, "elementToAdd");
			if(elementToAdd.DestinationEntityType != _rootEntityType)
			{
				throw new ArgumentException("The element's parent entity type isn't the root entity type of this path.", "elementToAdd");
			}
			_elements.Add(elementToAdd);
			return elementToAdd;
		}


		/// <summary>
		/// Adds the SelfServicing element specified to the path.
		/// </summary>
		/// <param name="elementToAdd">The element to add.</param>
		/// <returns>the element added</returns>
		/// <exception cref="ArgumentException">when the element's parent entity type isn't the root entity type of this path.</exception>
		public IPrefetchPathElement Add(IPrefetchPathElement elementToAdd)
		{
			Add((IPrefetchPathElementCore)elementToAdd);
			return elementToAdd;
		}


		/// <summary>
		/// Gets the enumerator over the elements.
		/// </summary>
		/// <returns>the enumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return _elements.GetEnumerator();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the default of the flag which makes the sub queries of a prefetch path use the limit and sorter of the root query.
		/// </summary>
		public static bool UseRootMaxLimitAndSorterInPrefetchPathSubQueriesDefault { get; set; }

		/// <summary>
		/// Gets the entity type value of the root entity type.
		/// </summary>
		public int RootEntityType
		{
			get { return _rootEntityType; }
		}

		/// <summary>
		/// Gets the number of elements.
		/// </summary>
		public int Count
		{
			get { return _elements.Count; }
		}
		#endregion
	}
}
