using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Traverser class, which finds all predicates wit the IPredicate hierarchy passed in. It can find predicates which are nested in e.g. a InPredicate or CasePredicate.
	/// This class will not manipulate the hierarchy, it will only collect references to the IPredicate objects found in the passed in hierarchy.
	/// </summary>
	internal class PredicateFinder : QueryApiObjectTraverser
	{
		private List<IPredicate> _foundPredicates;

		/// <summary>
		/// Initializes a new instance of the <see cref="PredicateFinder"/> class.
		/// </summary>
		internal PredicateFinder()
		{
			// Set predicate inner set elements are not traversed, so predicates inside them are
			// not collected.
			this.TraverseSetPredicateInnerSetElements = false;
			_foundPredicates = new List<IPredicate>();
		}
		

		/// <summary>
		/// Starts traversing from the passed in object to traverse
		/// </summary>
		/// <param name="objectToTraverse">object to traverse</param>
		/// <remarks>This variant will also traverse the sub object if the type of the passed in object is not supported. In
		/// case the generic Traverse is called directly (not the overloads), no sub type/switches will be called.</remarks>
		public override void Traverse(IPredicate objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			// skip grouping predicates, because those are artificially created. These are not part of the hierarchy we search for.
			if(objectToTraverse.InstanceType != (int)PredicateType.PredicateExpression)
			{
				_foundPredicates.Add(objectToTraverse);
			}
			base.Traverse(objectToTraverse);
		}


		/// <summary>
		/// Gets the found predicates.
		/// </summary>
		internal List<IPredicate> FoundPredicates
		{
			// The list itself is returned, so it holds every predicate found over all Traverse
			// calls on this instance.
			get { return _foundPredicates; }
		}
	}
}
