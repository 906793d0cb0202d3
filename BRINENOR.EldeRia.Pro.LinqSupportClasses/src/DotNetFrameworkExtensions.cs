using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Helpers on framework types used while building and translating query expressions.
	/// </summary>
	internal static class DotNetFrameworkExtensions
	{
        /// <summary>
        /// Adds the specified alias to the youngest age alias container in the specified stack.
        /// </summary>
        /// <param name="containerStack">The container stack.</param>
        /// <param name="toAdd">To add.</param>
        internal static void AddAliasToContainer(this Stack<AliasContainer> containerStack, SetAlias toAdd)
        {
            // Stack enumeration runs from most recently pushed to oldest, so the alias goes to the
            // newest non-null container; null entries are skipped, and if all are null the alias
            // is dropped silently.
            foreach(AliasContainer container in containerStack)
            {
                if(container != null)
                {
                    container.AddAlias(toAdd);
                    break;
                }
            }
        }


		/// <summary>
		/// Convert an IEnumerable to a read only collection
		/// </summary>
		/// <typeparam name="TDestination">Source element type</typeparam>
		/// <param name="source">Collection to convert to a read only collection</param>
		/// <returns></returns>
		internal static ReadOnlyCollection<TDestination> ToReadOnlyCollection<TDestination>(this IEnumerable source)
		{
			List<TDestination> toReturn = new List<TDestination>();
			// Each element is cast to TDestination, so a mismatched element throws
			// InvalidCastException.
			foreach(TDestination element in source)
			{
				toReturn.Add(element);
			}
			return new ReadOnlyCollection<TDestination>(toReturn);
		}


        /// <summary>
        /// Determines whether [is enumerable type] [the specified t].
        /// </summary>
        /// <param name="t">The t.</param>
        /// <returns>
        /// 	<c>true</c> if [is enumerable type] [the specified t]; otherwise, <c>false</c>.
        /// </returns>
		internal static bool IsEnumerableType(this Type t)
		{
			if(t == null)
			{
				return false;
			}
			// String is excluded even though it implements IEnumerable, so it is treated as a
			// scalar value instead of a character sequence.
			return (typeof(string) != t) && (typeof(IEnumerable).IsAssignableFrom(t));
		}


        /// <summary>
        /// Determines whether the specified type is an anonymous type on .NET 3.5.
        /// </summary>
        /// <param name="t">The t.</param>
        /// <returns>
        /// 	<c>true</c> if the specified t is an anonymous type; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsAnonymousType(this Type t)
        {
            // Detection relies on compiler-generated names: C# anonymous types start with "<>" and
            // VB ones with "VB$". FullName can be null for generic parameters, which would throw
            // here.
            return t.FullName.StartsWith("<>") || t.FullName.StartsWith("VB$");
        }
	}
}
