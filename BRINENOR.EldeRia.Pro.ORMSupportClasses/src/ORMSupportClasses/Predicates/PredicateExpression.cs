using System;
using System.Collections;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Expression of predicates combined with AND / OR operators. Its SQL is the SQL of its predicates with the operators between them, between
	/// brackets, e.g. ([Customers].[Country] = @p1 AND [Customers].[City] = @p2).
	/// </summary>
	[Serializable]
	public class PredicateExpression : Predicate, IPredicateExpression
	{
		#region Class Member Declarations
		private readonly List<IPredicateExpressionElement> _elements;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public PredicateExpression()
		{
			_elements = new List<IPredicateExpressionElement>();
			this.SetInstanceType(PredicateType.PredicateExpression);
		}


		/// <summary>
		/// CTor, for an expression holding the predicate specified
		/// </summary>
		/// <param name="predicateToAdd">The predicate to add.</param>
		public PredicateExpression(IPredicate predicateToAdd) : this()
		{
			this.Add(predicateToAdd);
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the predicate specified with an AND operator (no operator if it's the first predicate).
		/// </summary>
		/// <param name="predicateToAdd">The predicate to add.</param>
		/// <returns>this expression</returns>
		public IPredicateExpression Add(IPredicate predicateToAdd)
		{
			return this.AddWithAnd(predicateToAdd);
		}


		/// <summary>
		/// Adds the predicate specified with an AND operator (no operator if it's the first predicate).
		/// </summary>
		/// <param name="predicateToAdd">The predicate to add.</param>
		/// <returns>this expression</returns>
		public IPredicateExpression AddWithAnd(IPredicate predicateToAdd)
		{
			return this.AddPredicate(PredicateExpressionOperator.And, predicateToAdd);
		}


		/// <summary>
		/// Adds the predicate specified with an OR operator (no operator if it's the first predicate).
		/// </summary>
		/// <param name="predicateToAdd">The predicate to add.</param>
		/// <returns>this expression</returns>
		public IPredicateExpression AddWithOr(IPredicate predicateToAdd)
		{
			return this.AddPredicate(PredicateExpressionOperator.Or, predicateToAdd);
		}


		/// <summary>
		/// Removes all elements.
		/// </summary>
		public void Clear()
		{
			_elements.Clear();
		}


		/// <summary>
		/// Creates the SQL of this expression: the SQL of the predicates with the operators between them, between brackets, NOT (...) if negated.
		/// Predicates which produce no SQL (e.g. empty expressions) are left out with their operator. An expression without SQL produces an empty
		/// string.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the predicates are in a having clause.</param>
		/// <returns>the SQL text</returns>
		public override string ToQueryText(bool inHavingClause)
		{
			this.PrepareToQueryText();
			QueryFragments fragments = new QueryFragments(" ", _elements.Count);
			PredicateExpressionOperator operatorToEmit = PredicateExpressionOperator.And;
			foreach(IPredicateExpressionElement element in _elements)
			{
				if(element.Type == PredicateExpressionElementType.Operator)
				{
					operatorToEmit = (PredicateExpressionOperator)element.Contents;
					continue;
				}
				if(element.Type != PredicateExpressionElementType.Predicate)
				{
					continue;
				}
				string predicateText = QueryApiHelper.PredicateToQueryText((IPredicate)element.Contents, this.DatabaseSpecificCreator, inHavingClause, this.Parameters);
				if(string.IsNullOrEmpty(predicateText))
				{
					continue;
				}
				if(fragments.Count > 0)
				{
					fragments.AddFragment(operatorToEmit == PredicateExpressionOperator.And ? "AND" : "OR");
				}
				fragments.AddFragment(predicateText);
			}
			if(fragments.Count <= 0)
			{
				return string.Empty;
			}
			return (this.Negate ? "NOT (" : "(") + fragments.ToString() + ")";
		}


		/// <summary>
		/// Evaluates the expression on the entity specified, in memory, as the database evaluates its SQL: AND binds stronger than OR, so the
		/// expression matches when one of its OR-separated groups of AND-joined predicates matches; an empty expression matches. Negated if
		/// Negate is set.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>true if the entity matches</returns>
		protected override bool InterpretPredicate(IEntityCore entity)
		{
			bool anyGroupMatched = false;
			bool? currentGroup = null;
			PredicateExpressionOperator operatorToApply = PredicateExpressionOperator.And;
			foreach(IPredicateExpressionElement element in _elements)
			{
				if(element.Type == PredicateExpressionElementType.Operator)
				{
					operatorToApply = (PredicateExpressionOperator)element.Contents;
					continue;
				}
				if(element.Type != PredicateExpressionElementType.Predicate)
				{
					continue;
				}
				bool result = ((Predicate)element.Contents).Interpret(entity);
				if(currentGroup.HasValue && (operatorToApply == PredicateExpressionOperator.Or))
				{
					anyGroupMatched |= currentGroup.Value;
					currentGroup = null;
				}
				currentGroup = (currentGroup ?? true) && result;
			}
			bool toReturn = !currentGroup.HasValue || anyGroupMatched || currentGroup.Value;
			return toReturn ^ this.Negate;
		}


		/// <summary>
		/// Gets the framework elements in this expression: its predicates.
		/// </summary>
		/// <returns>list with the predicates</returns>
		public override List<object> GetFrameworkElementsInPredicate()
		{
			List<object> toReturn = new List<object>();
			foreach(IPredicateExpressionElement element in _elements)
			{
				if(element.Type == PredicateExpressionElementType.Predicate)
				{
					toReturn.Add(element.Contents);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the enumerator over the elements.
		/// </summary>
		/// <returns>the enumerator</returns>
		public IEnumerator<IPredicateExpressionElement> GetEnumerator()
		{
			return _elements.GetEnumerator();
		}


		/// <summary>
		/// Gets the enumerator over the elements.
		/// </summary>
		/// <returns>the enumerator</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}


		/// <summary>
		/// Adds the predicate specified, preceded by the operator specified if it's not the first predicate.
		/// </summary>
		private IPredicateExpression AddPredicate(PredicateExpressionOperator operatorToUse, IPredicate predicateToAdd)
		{
			ArgumentVerifier.CantBeNull(predicateToAdd, "predicateToAdd");
			if(_elements.Count > 0)
			{
				_elements.Add(new PredicateExpressionElement(PredicateExpressionElementType.Operator, operatorToUse));
			}
			_elements.Add(new PredicateExpressionElement(PredicateExpressionElementType.Predicate, predicateToAdd));
			return this;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the number of elements (predicates and operators).
		/// </summary>
		public int Count
		{
			get { return _elements.Count; }
		}

		/// <summary>
		/// Gets the element at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		public IPredicateExpressionElement this[int index]
		{
			get { return _elements[index]; }
		}
		#endregion
	}
}
