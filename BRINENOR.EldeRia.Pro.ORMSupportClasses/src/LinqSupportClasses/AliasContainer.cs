using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Class which contains one or more aliases together with one alias which belongs to the container item itself, used for one level
	/// of an entity hierarchy. 
	/// </summary>
	public class AliasContainer
	{
		#region Class Property Declarations
		/// <summary>
		/// Groups the aliases used at one level of an entity hierarchy, together with the alias of
		/// the item that owns that level.
		/// </summary>
		private readonly SetAlias _aliasOfContainerOwner;
		/// <summary>
		/// Because SetAlias equality rests on the alias string, adding a second alias with the same
		/// string is ignored.
		/// </summary>
		private readonly HashSet<SetAlias> _containedAliases;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="AliasContainer"/> class.
		/// </summary>
		/// <param name="aliasOfContainerOwner">The alias of container owner.</param>
		public AliasContainer(SetAlias aliasOfContainerOwner)
		{
			_aliasOfContainerOwner = aliasOfContainerOwner;
			_containedAliases = new HashSet<SetAlias>();
		}


		/// <summary>
		/// Adds the alias to the collection of aliases contained at this level.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		public void AddAlias(SetAlias toAdd)
		{
			_containedAliases.Add(toAdd);
		}


		/// <summary>
		/// Determines whether the AliasContainer contains the specified SetAlias object.
		/// </summary>
		/// <param name="toCheck">To check.</param>
		/// <returns>true if containedAliases contains the specified value; otherwise, false.</returns>
		public bool ContainsAlias(SetAlias toCheck)
		{
			return _containedAliases.Contains(toCheck);
		}


		/// <summary>
		/// Clones this instance and returns it.
		/// </summary>
		/// <returns>The clone of this instance.</returns>
		public AliasContainer Clone()
		{
			// Cloning is deep: the owner alias and every contained alias are cloned together with
			// their aliased fields, so changes to the clone do not reach this instance.
			var toReturn = new AliasContainer(this._aliasOfContainerOwner.Clone());
			foreach(var alias in this._containedAliases)
			{
				toReturn.AddAlias(alias.Clone());
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the alias of container owner.
		/// </summary>
		/// <value>The alias of container owner.</value>
		public SetAlias AliasOfContainerOwner
		{
			get { return _aliasOfContainerOwner; }
		}


		/// <summary>
		/// Gets the contained aliases.
		/// </summary>
		/// <value>The contained aliases.</value>
		internal HashSet<SetAlias> ContainedAliases
		{
			get { return _containedAliases; }
		}
	}
}
