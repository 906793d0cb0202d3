using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// A scalar sub query used as an expression: (SELECT field FROM ... WHERE ... GROUP BY ... ORDER BY ...), of which the value of the one row
	/// is the value of the expression. The sub query is created by the db specific creator set.
	/// </summary>
	[Serializable]
	public class ScalarQueryExpression : IScalarQueryExpression
	{
		#region Class Member Declarations
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _parameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="selectField">The field of the sub query's select list.</param>
		/// <param name="filterToUse">The filter of the sub query. Can be null.</param>
		/// <param name="relationsToUse">The relations of the sub query. Can be null.</param>
		/// <param name="sorterToUse">The sorter of the sub query. Can be null.</param>
		/// <param name="groupByClause">The group by clause of the sub query. Can be null.</param>
		/// <param name="forceRowLimit">if set to <c>true</c> the sub query returns one row at most (TOP 1 / LIMIT 1); an aggregate over a set needs no limit.</param>
		public ScalarQueryExpression(IEntityFieldCore selectField, IPredicateExpression filterToUse, IRelationCollection relationsToUse, ISortExpression sorterToUse,
									 IGroupByCollection groupByClause, bool forceRowLimit)
		{
			this.ForceRowLimit = forceRowLimit;
			if(selectField == null)
			{
				throw new ArgumentNullException("selectField");
			}
			this.SelectField = selectField;
			this.FilterToUse = filterToUse;
			this.RelationsToUse = relationsToUse;
			this.SorterToUse = sorterToUse;
			this.GroupByClause = groupByClause;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of the sub query between brackets, using the DatabaseSpecificCreator set.
		/// </summary>
		/// <returns>the SQL text</returns>
		public string ToQueryText()
		{
			return this.ToQueryText(false);
		}


		/// <summary>
		/// Creates the SQL of the sub query between brackets, using the DatabaseSpecificCreator set. A scalar query is the same in a having clause.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the expression is in a having clause.</param>
		/// <returns>the SQL text</returns>
		public string ToQueryText(bool inHavingClause)
		{
			QueryApiHelper.CheckCreator(_creator);
			this.Parameters.Clear();
			QueryParameters subQueryParameters = new QueryParameters(new[] { this.SelectField }, new[] { this.SelectField as IFieldPersistenceInfo })
			{
				FilterToUse = this.FilterToUse,
				RelationsToUse = this.RelationsToUse,
				SorterToUse = this.SorterToUse,
				GroupByToUse = this.GroupByClause,
				RowsToTake = this.ForceRowLimit ? 1 : 0,
				AllowDuplicates = true
			};
			return "(" + QueryApiHelper.SubQueryToQueryText(subQueryParameters, _creator, _parameters) + ")";
		}


		/// <summary>
		/// Writes this expression as an Expression element of type ScalarQuery. The sub query itself isn't written.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Expression");
			writer.WriteAttributeString("Type", "ScalarQuery");
			writer.WriteEndElement();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the field of the sub query's select list.</summary>
		public IEntityFieldCore SelectField { get; private set; }
		/// <summary>Gets the filter of the sub query.</summary>
		public IPredicateExpression FilterToUse { get; private set; }
		/// <summary>Gets the relations of the sub query.</summary>
		public IRelationCollection RelationsToUse { get; private set; }
		/// <summary>Gets the sorter of the sub query.</summary>
		public ISortExpression SorterToUse { get; private set; }
		/// <summary>Gets the group by clause of the sub query.</summary>
		public IGroupByCollection GroupByClause { get; private set; }
		/// <summary>Gets whether the sub query returns one row at most.</summary>
		public bool ForceRowLimit { get; private set; }

		/// <summary>Gets the filter of the sub query.</summary>
		IPredicate IScalarQueryExpression.FilterToUse
		{
			get { return this.FilterToUse; }
		}

		/// <summary>Gets the left operand: null, the sub query isn't an operand expression.</summary>
		public IExpressionElement LeftOperand
		{
			get { return null; }
		}

		/// <summary>Gets the right operand: null.</summary>
		public IExpressionElement RightOperand
		{
			get { return null; }
		}

		/// <summary>Gets the operator: None.</summary>
		public ExOp Operator
		{
			get { return ExOp.None; }
		}

		/// <summary>Gets or sets the database specific creator to render the SQL with.</summary>
		public IDbSpecificCreator DatabaseSpecificCreator
		{
			get { return _creator; }
			set { _creator = value; }
		}

		/// <summary>Gets the parameters created by the last ToQueryText call.</summary>
		public List<DbParameter> Parameters
		{
			get { return _parameters ?? (_parameters = new List<DbParameter>()); }
		}
		#endregion
	}
}
