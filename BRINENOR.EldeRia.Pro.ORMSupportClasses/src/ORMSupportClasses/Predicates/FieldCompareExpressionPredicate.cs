using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Predicate which compares a field with an expression: field operator expression, e.g. [Orders].[Freight] &gt; ([Orders].[Freight] * @p1).
	/// </summary>
	[Serializable]
	public class FieldCompareExpressionPredicate : FieldPredicate
	{
		#region Class Member Declarations
		private ComparisonOperator _operator;
		private IExpression _expressionToCompareWith;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		/// <param name="operatorToUse">The operator.</param>
		/// <param name="expressionToCompareWith">The expression to compare with.</param>
		public FieldCompareExpressionPredicate(IEntityField field, ComparisonOperator operatorToUse, IExpression expressionToCompareWith)
			: this(field, null, operatorToUse, expressionToCompareWith)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="operatorToUse">The operator.</param>
		/// <param name="expressionToCompareWith">The expression to compare with.</param>
		public FieldCompareExpressionPredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, ComparisonOperator operatorToUse, IExpression expressionToCompareWith)
			: base(field, persistenceInfo, PredicateType.FieldCompareExpressionPredicate)
		{
			ArgumentVerifier.CantBeNull(expressionToCompareWith, "expressionToCompareWith");
			_operator = operatorToUse;
			_expressionToCompareWith = expressionToCompareWith;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of this predicate: field operator expression, NOT (...) if negated.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate functions of fields are applied.</param>
		/// <returns>the SQL text</returns>
		public override string ToQueryText(bool inHavingClause)
		{
			this.PrepareToQueryText();
			string toReturn = this.FieldToQueryText(inHavingClause) + this.DatabaseSpecificCreator.ConvertComparisonOperator(_operator) +
							  QueryApiHelper.ExpressionToQueryText(_expressionToCompareWith, this.DatabaseSpecificCreator, inHavingClause, this.Parameters);
			return this.Negate ? "NOT (" + toReturn + ")" : toReturn;
		}


		/// <summary>
		/// Gets the framework elements in this predicate: the field and the expression.
		/// </summary>
		/// <returns>list with the elements</returns>
		public override List<object> GetFrameworkElementsInPredicate()
		{
			List<object> toReturn = base.GetFrameworkElementsInPredicate();
			toReturn.Add(_expressionToCompareWith);
			return toReturn;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the operator.
		/// </summary>
		public ComparisonOperator Operator
		{
			get { return _operator; }
			set { _operator = value; }
		}

		/// <summary>
		/// Gets the expression to compare with.
		/// </summary>
		public IExpression ExpressionToCompareWith
		{
			get { return _expressionToCompareWith; }
		}
		#endregion
	}
}
