using System;
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Simple class which keeps track of aliases used in a nested scope forming an 'alias container'. For example,
	/// a projection called 'x' which creates two new scopes, called '_a' and '_b' registers '_a' and '_b' in a new AliasContainer
	/// with the alias in the mapping tracker 'x'. This way, if there's an outer alias for an inner scope with alias
	/// the member access to that alias can be remapped correctly (like in prefetch paths which use 2 projections in 1 expr.)
	/// </summary>
	public class AliasContainer
	{
		#region Class Member Declarations
		/// <summary>
		/// The owner alias is readonly, but its string can still change later through
		/// ReplaceAliasString.
		/// </summary>
		private readonly SetAlias _aliasOfContainerOwner;
		private readonly HashSet<SetAlias> _containedAliases;
		#endregion
		
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="aliasOfContainerOwner">the alias of the owner of this container.</param>
		public AliasContainer(SetAlias aliasOfContainerOwner)
		{
			_aliasOfContainerOwner = aliasOfContainerOwner;
			// Aliases are compared by their string only, so two SetAlias objects with the same
			// string take a single slot here.
			_containedAliases = new HashSet<SetAlias>();
		}
		
		#region Class property Declarations
		/// <summary>
		/// Gets the alias of the container owner.
		/// </summary>
		public SetAlias AliasOfContainerOwner
		{
			get { return _aliasOfContainerOwner; }
		}
		
		/// <summary>
		/// Gets the contained aliases.
		/// </summary>
		internal HashSet<SetAlias> ContainedAliases
		{
			get { return _containedAliases; }
		}
		#endregion

		
		/// <summary>
		/// Adds a new alias to the container.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		public void AddAlias(SetAlias toAdd)
		{
			// Adding an alias whose string is already present leaves the set unchanged.
			_containedAliases.Add(toAdd);
		}
			
		/// <summary>
		/// check whether the container contains alias to check
		/// </summary>
		/// <param name="toCheck">To check.</param>
		/// <returns>true if the alias is registered, false otherwise</returns>
		public bool ContainsAlias(SetAlias toCheck)
		{
			// This matches on the alias string, not on the object, so any SetAlias with an equal
			// string counts as contained.
			return _containedAliases.Contains(toCheck);
		}
	}
}
