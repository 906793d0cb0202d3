using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Utility class which removes relations from a relationcollection tree structure if the relation is already present in the collection it's
	/// given in its ctor. 
	/// </summary>
	public class PropagatedRelationRemover : QueryApiObjectTraverser
	{
		/// <summary>
		/// The relations already propagated to the outer query; any matching relation found deeper
		/// in the tree is removed so the same join is not added twice.
		/// </summary>
		private HashSet<IRelation> _propagatedRelations;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PropagatedRelationRemover"/> class.
		/// </summary>
		/// <param name="propagatedRelations">The propagated relations.</param>
		public PropagatedRelationRemover(IRelationCollection propagatedRelations)
		{
			_propagatedRelations = new HashSet<IRelation>();
			if(propagatedRelations != null)
			{
				foreach(IRelation toAdd in propagatedRelations)
				{
					_propagatedRelations.Add(toAdd);
				}
			}
		}
		

		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(IRelationCollection objectToTraverse)
		{
			if(!objectToTraverse.IsEmpty())
			{
				// gather relations for removal
				var relationsToRemove = new List<IRelation>();
				foreach(IRelation relation in objectToTraverse)
				{
					if(_propagatedRelations.Contains(relation))
					{
						relationsToRemove.Add(relation);
					}
				}
				foreach(var toRemove in relationsToRemove)
				{
					objectToTraverse.Remove(toRemove);
				}
			}
			// The base traversal runs after removal, so relations nested below are checked against
			// what is left.
			base.Traverse(objectToTraverse);
		}
	}
}
