using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The sort clauses of an ORDER BY clause. Its SQL is the list of sort clauses, e.g. [Customers].[Country] ASC, [Customers].[City] DESC.
	/// </summary>
	[Serializable]
	public class SortExpression : ISortExpression
	{
		#region Class Member Declarations
		private readonly List<ISortClause> _clauses;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _parameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public SortExpression()
		{
			_clauses = new List<ISortClause>();
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="clauseToAdd">The first sort clause.</param>
		public SortExpression(ISortClause clauseToAdd) : this()
		{
			this.Add(clauseToAdd);
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the sort clause specified.
		/// </summary>
		/// <param name="clauseToAdd">The clause to add.</param>
		/// <returns>the index of the clause</returns>
		public int Add(ISortClause clauseToAdd)
		{
			ArgumentVerifier.CantBeNull(clauseToAdd, "clauseToAdd");
			_clauses.Add(clauseToAdd);
			return _clauses.Count - 1;
		}


		/// <summary>
		/// Inserts the sort clause specified at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="clauseToInsert">The sort clause to insert.</param>
		public void Insert(int index, ISortClause clauseToInsert)
		{
			ArgumentVerifier.CantBeNull(clauseToInsert, "clauseToInsert");
			_clauses.Insert(index, clauseToInsert);
		}


		/// <summary>
		/// Creates the SQL of the sort clauses, separated by commas. A field with an expression or aggregate function is emitted with it, or as
		/// the field's alias if the clause says so.
		/// </summary>
		/// <returns>the SQL text</returns>
		/// <exception cref="InvalidOperationException">if no DatabaseSpecificCreator is set</exception>
		public string ToQueryText()
		{
			QueryApiHelper.CheckCreator(_creator);
			this.Parameters.Clear();
			QueryFragments fragments = new QueryFragments(", ", _clauses.Count);
			foreach(ISortClause clause in _clauses)
			{
				IEntityFieldCore field = clause.FieldToSortCore;
				string fieldText;
				if(clause.EmitAliasForExpressionAggregateField && ((field.ExpressionToApply != null) || (field.AggregateFunctionToApply != AggregateFunction.None)))
				{
					fieldText = _creator.CreateValidAlias(field.Alias);
				}
				else
				{
					fieldText = QueryApiHelper.FieldToQueryText(field, clause.PersistenceInfo, clause.ObjectAlias, _creator, true, _parameters);
				}
				fragments.AddFragment(fieldText + (clause.SortOperatorToUse == SortOperator.Descending ? " DESC" : " ASC"));
			}
			return fragments.ToString();
		}


		/// <summary>
		/// Gets the enumerator over the sort clauses.
		/// </summary>
		/// <returns>the enumerator</returns>
		public IEnumerator<ISortClause> GetEnumerator()
		{
			return _clauses.GetEnumerator();
		}


		/// <summary>
		/// Gets the enumerator over the sort clauses.
		/// </summary>
		/// <returns>the enumerator</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the number of sort clauses.
		/// </summary>
		public int Count
		{
			get { return _clauses.Count; }
		}

		/// <summary>
		/// Gets the sort clause at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		public ISortClause this[int index]
		{
			get { return _clauses[index]; }
		}

		/// <summary>
		/// Gets or sets the database specific creator to render the SQL with.
		/// </summary>
		public IDbSpecificCreator DatabaseSpecificCreator
		{
			get { return _creator; }
			set { _creator = value; }
		}

		/// <summary>
		/// Gets the parameters created by the last ToQueryText call.
		/// </summary>
		public List<DbParameter> Parameters
		{
			get { return _parameters ?? (_parameters = new List<DbParameter>()); }
		}
		#endregion
	}
}
