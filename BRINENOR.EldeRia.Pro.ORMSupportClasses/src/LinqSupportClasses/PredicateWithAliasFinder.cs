using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Utility class which finds all predicates with object alias and their aliases in an QueryExpression. An alias in a predicate exists if:
	/// - fieldcompare, literalcompare, unarycompare predicate with an IEntityField doesn't have an empty alias
	/// </summary>
	public class PredicateWithAliasFinder : QueryApiObjectTraverser
	{
		#region Class Property Declarations
		/// <summary>
		/// One predicate can map to several aliases, one for each aliased field found inside it.
		/// </summary>
		private readonly MultiValueDictionary<IPredicate, string> _aliasesPerPredicate;
		private readonly Stack<IPredicate> _predicatesInProgress;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="PredicateWithAliasFinder"/> class.
		/// </summary>
		public PredicateWithAliasFinder()
		{
			_aliasesPerPredicate = new MultiValueDictionary<IPredicate, string>();
			_predicatesInProgress = new Stack<IPredicate>();
		}


		/// <summary>
		/// Traverses the specified field.
		/// </summary>
		/// <param name="field">The field.</param>
		public override void Traverse(IEntityFieldCore field)
		{
			if(field == null)
			{
				return;
			}
			AddAlias(field.ObjectAlias);
			base.Traverse(field);
		}

		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void TraversePredicate(IPredicate objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			// The stack tracks the innermost predicate being visited, so aliases are recorded
			// against the nearest predicate, not an outer one; the Pop must run for each Push.
			_predicatesInProgress.Push(objectToTraverse);
			base.TraversePredicate(objectToTraverse);
			_predicatesInProgress.Pop();
		}


		/// <summary>
		/// Traverses a predicate field.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="objectAlias">The object alias.</param>
		public override void TraversePredicateField(IEntityFieldCore field, string objectAlias)
		{
			if(field == null)
			{
				return;
			}
			// The alias passed with the predicate is recorded as well as the field's own alias,
			// which Traverse adds next.
			AddAlias(objectAlias);
			this.Traverse(field);
		}


		/// <summary>
		/// Adds the given alias string to the list of aliases found per predicate.
		/// </summary>
		/// <param name="aliasString">The alias string.</param>
		private void AddAlias(string aliasString)
		{
			// Empty aliases, and fields visited outside any predicate, are ignored.
			if(string.IsNullOrEmpty(aliasString) || _predicatesInProgress.Count <= 0)
			{
				return;
			}
			_aliasesPerPredicate.Add(_predicatesInProgress.Peek(), aliasString);
		}
		

		/// <summary>
		/// Gets the aliases per predicate found.
		/// </summary>
		public MultiValueDictionary<IPredicate, string> AliasesPerPredicateFound
		{
			get { return _aliasesPerPredicate; }
		}				
	}
}
