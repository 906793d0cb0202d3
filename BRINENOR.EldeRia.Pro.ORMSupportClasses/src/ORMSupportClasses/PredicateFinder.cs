using System;
using System.Collections.Generic;
using System.Data.Common;
#if CF || SILVERLIGHT
using BRINENOR.EldeRia.Pro.ORMSupportClasses.CF;
#else
#endif

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Traverser class which finds predicates of a specific type in an object graph. It doesn't follow it's finds, so if you look for predicates of type predicateexpression, only predicateexpressions at depth 1 are
	/// returned.
	/// </summary>
	internal class PredicateFinder : QueryApiObjectTraverser
	{
		#region Class Member Declarations
		List<IPredicate> _foundPredicates;
		PredicateType _predicateTypeToFind;
		#endregion

		#region Class Constructor, Finalizer
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="predicateTypeToFind">Type of the predicate to find.</param>
		internal PredicateFinder(PredicateType predicateTypeToFind) : this(predicateTypeToFind, false)
		{
		}


		internal PredicateFinder(PredicateType predicateTypeToFind, bool traverseSetPredicateInnerSetElements)
		{
			this.TraverseSetPredicateInnerSetElements = traverseSetPredicateInnerSetElements;
			_foundPredicates = new List<IPredicate>();
			_predicateTypeToFind = predicateTypeToFind;
		}
		#endregion


		#region Class Property Definitions

		/// <summary>
		/// Gets the found predicates
		/// </summary>
		internal List<IPredicate> FoundPredicates
		{
			get { return _foundPredicates; }
		}
		#endregion


		#region Class Method Definitions
		/// <summary>
		/// Overridden version of base. Will add all predicates of the correct type found to the list to find.
		/// </summary>
		/// <param name="objectToTraverse">the element to traverse</param>
		public override void Traverse(IPredicate objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			if(objectToTraverse.InstanceType == (int)_predicateTypeToFind)
			{
				_foundPredicates.Add(objectToTraverse);
			}
			base.Traverse(objectToTraverse);
		}
		#endregion
	}
}
