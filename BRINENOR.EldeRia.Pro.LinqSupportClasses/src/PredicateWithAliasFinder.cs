using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Helper class for walking an expression tree while tracking predicates visited while doing so, and determining
	/// which aliases are found while walking through the tree in those predicates. This is useful for situations where the 
	/// predicate expression has to wait until there is more information, for example the joins are added.
	/// </summary>
	public class PredicateWithAliasFinder : QueryApiObjectTraverser
	{
		#region Class Member Declarations
		/// <summary>
		/// Each predicate maps to every alias found inside it; an alias seen more than once is
		/// added again each time.
		/// </summary>
		private readonly MultiValueHashtable<IPredicate, string> _aliasesPerPredicate;
		private readonly Stack<IPredicate> _predicatesInProgress;
		#endregion

		
		/// <summary>
		/// CTor
		/// </summary>
		public PredicateWithAliasFinder()
		{
			_aliasesPerPredicate = new MultiValueHashtable<IPredicate, string>();
			_predicatesInProgress = new Stack<IPredicate>();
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

			// The stack tracks nested predicates, so aliases are recorded on the innermost
			// predicate being walked, not on the enclosing ones.
			_predicatesInProgress.Push(objectToTraverse);
			base.TraversePredicate(objectToTraverse);
			_predicatesInProgress.Pop();
		}
		
		/// <summary>
		/// If the field has an alias defined which is different than the object alias, it will be updated (you can alias existing fields)
		/// </summary>
		/// <param name="field">Field to traverse</param>
		/// <param name="objectAlias">The object alias.</param>
		public override void TraversePredicateField(IEntityFieldCore field, string objectAlias)
		{
			if(null == field)
			{
				return;
			}
			
			// insert/update the alias for the current predicate tracked. Both exprValueProj and exprCompareProj project from the same
			// source, therefore we use the objectAlias (which is the one used in _currentPredicate) when this function is called,
			// and not the one from the field object itself.
			this.AddAlias(objectAlias);
			// The field's own alias is recorded as well when Traverse runs, so both aliases can
			// end up on the predicate.
			this.Traverse(field);			
		}
		
		/// <summary>
		/// registers the alias as an alias used in the current predicate being traversed. 
		/// </summary>
		/// <param name="aliasString">The alias string.</param>
		private void AddAlias(string aliasString)
		{
			// Aliases met outside any predicate are dropped, and so are null or empty ones.
			if(string.IsNullOrEmpty(aliasString) || _predicatesInProgress.Count <= 0)
			{
				return;
			}
			
			_aliasesPerPredicate.Add(_predicatesInProgress.Peek(), aliasString);
		}


		/// <summary>
		/// Gets the aliases per predicate found.
		/// </summary>
		public MultiValueHashtable<IPredicate, string> AliasesPerPredicateFound
		{
			get { return _aliasesPerPredicate; }
		}
	}
}
