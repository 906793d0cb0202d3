using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
    /// <summary>
    /// extension methods for classes of the ORMSupportClasses
    /// </summary>
	public static class ORMClassExtensions
	{
        /// <summary>
        /// Determines whether the specified object to check is empty or null.
        /// </summary>
        /// <param name="toCheck">To check.</param>
        /// <returns>
        /// 	<c>true</c> if the specified object is empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEmpty(this IRelationCollection toCheck)
        {
            // A null collection counts as empty, so callers can test without a prior null check.
            return (toCheck == null || toCheck.Count <= 0);
        }

        /// <summary>
        /// Determines whether the specified object to check is empty or null.
        /// </summary>
        /// <param name="toCheck">To check.</param>
        /// <returns>
        /// 	<c>true</c> if the specified object is empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEmpty(this ISortExpression toCheck)
        {
            return (toCheck == null || toCheck.Count <= 0);
        }

        /// <summary>
        /// Determines whether the specified object to check is empty or null.
        /// </summary>
        /// <param name="toCheck">To check.</param>
        /// <returns>
        /// 	<c>true</c> if the specified object is empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEmpty(this IGroupByCollection toCheck)
        {
            return (toCheck == null || toCheck.Count <= 0);
        }

        /// <summary>
        /// Determines whether the specified object to check is empty or null.
        /// </summary>
        /// <param name="toCheck">To check.</param>
        /// <returns>
        /// 	<c>true</c> if the specified object is empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEmpty(this IPredicate toCheck)
        {
            // Only an IPredicateExpression can be empty by count; any other non-null predicate is
            // treated as non-empty.
            bool toReturn = (toCheck == null);
            if(!toReturn)
            {
                if(toCheck is IPredicateExpression)
                {
                    toReturn = (((IPredicateExpression)toCheck).Count <= 0);
                }
            }
            return toReturn;
        }


        /// <summary>
        /// Returns the last element in the collection.
        /// </summary>
        /// <param name="relations">The relations.</param>
        /// <returns></returns>
        public static IRelation Last(this IRelationCollection relations)
        {
            // Returns null instead of throwing for a null or empty collection.
            if(!relations.IsEmpty())
            {
                return relations[relations.Count-1];
            }
            return null;
        }


        /// <summary>
        /// Removes the last element of the collection.
        /// </summary>
        /// <param name="relations">The relations.</param>
        public static void RemoveLast(this IRelationCollection relations)
        {
            if(relations.IsEmpty())
            {
                return;
            }
            // The cast assumes the last relation is an IEntityRelation; any other IRelation type
            // throws InvalidCastException here.
            relations.Remove((IEntityRelation)relations.Last());
        }


        /// <summary>
        /// Clones the collection without first element.
        /// </summary>
        /// <param name="toClone">To clone.</param>
        /// <returns></returns>
        public static IRelationCollection CloneWithoutFirst(this IRelationCollection toClone)
        {
            // A null input yields null, not an empty collection.
            if(toClone == null)
            {
                return null;
            }
            IRelationCollection toReturn = new RelationCollection();
            for(int i = 0; i < toClone.Count; i++)
            {
                // The first element is dropped only when there are two or more; a single-element
                // collection is copied whole. Example: [A,B,C] gives [B,C], but [A] gives [A].
                if((i != 0) || (toClone.Count <= 1))
                {
                    toReturn.Add(toClone[i]);
                }
            }
            return toReturn;
        }
	}
}
