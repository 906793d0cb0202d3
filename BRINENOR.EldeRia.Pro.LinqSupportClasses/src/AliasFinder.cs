using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Visitor class which collects aliases already set.
	/// </summary>
	public class AliasFinder : QueryApiObjectTraverser
	{
		#region Class Member Declarations
		private readonly HashSet<string> _aliasesFound;
		#endregion
		
		
		/// <summary>
		/// CTor
		/// </summary>
		public AliasFinder()
		{
			_aliasesFound = new HashSet<string>();
		}
		

		/// <summary>
		/// <see cref="QueryApiObjectTraverser.Traverse(DerivedTableDefinition)"/>
		/// </summary>
		public override void Traverse(DerivedTableDefinition objectToTraverse)
		{
			// A null table adds no alias and visits nothing.
			if(null==objectToTraverse)
			{
				return;
			}
			// register the alias
			this.AddAlias(objectToTraverse.Alias);
			base.Traverse(objectToTraverse);
		}
		
		

		/// <summary>
		/// <see cref="QueryApiObjectTraverser.Traverse(IEntityFieldCore)"/>
		/// </summary>
		public override void Traverse(IEntityFieldCore field)
		{
			if(null == field)
			{
				return;
			}

			this.AddAlias(field.ObjectAlias);
			base.Traverse(field);		
		}
		


		/// <summary>
		/// <see cref="QueryApiObjectTraverser.TraversePredicate(IPredicate)"/>
		/// </summary>
		public override void TraversePredicate(IPredicate objectToTraverse)
		{
			if(null == objectToTraverse)
			{
				return;
			}

			// the predicate is not aliased directly but via the fields in the predicate
			base.TraversePredicate(objectToTraverse);
			// The predicate's own alias is also recorded, after the aliases of its fields.
			this.AddAlias(objectToTraverse.ObjectAlias);
		}
		
		
		/// <summary>
		/// registers the alias given
		/// </summary>
		/// <param name="aliasString">The alias string.</param>
		private void AddAlias(string aliasString)
		{
			if(string.IsNullOrEmpty(aliasString))
			{
				// Null and empty aliases are never recorded, so the result contains only real
				// alias strings.
				return;
			}
			
			_aliasesFound.Add(aliasString);
		}

		/// <summary>
		/// Gets the aliases found.
		/// </summary>
		public HashSet<string> AliasesFound
		{
			get { return _aliasesFound; }
		}
	}
}
