using System.Collections;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Container of the elements of a query the dynamic query engine creates a SELECT query from: the fields with their persistence infos, the
	/// filter, relations, sort clauses, group by clause, unioned queries, row limitation and paging.
	/// </summary>
	public class QueryParameters
	{
		#region Class Member Declarations
		private IEntityFieldCore[] _fieldsForQueryAsArray;
		private IFieldPersistenceInfo[] _fieldPersistenceInfosForQuery;
		private readonly List<QueryParameters> _unionedQueries = new List<QueryParameters>();
		#endregion


		#region Class Constructors
		/// <summary>
		/// CTor. Duplicates are allowed by default (no DISTINCT).
		/// </summary>
		public QueryParameters()
		{
			this.AllowDuplicates = true;
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fields">The fields of the select list.</param>
		/// <param name="fieldPersistenceInfos">The persistence infos of the fields, in the same order. If null, each field which is an
		/// IFieldPersistenceInfo (a self servicing field) is its own persistence info.</param>
		public QueryParameters(IEntityFieldCore[] fields, IFieldPersistenceInfo[] fieldPersistenceInfos) : this()
		{
			_fieldsForQueryAsArray = fields;
			_fieldPersistenceInfosForQuery = fieldPersistenceInfos;
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Sets the fields of the select list from a fields collection (any enumerable of fields, e.g. an IEntityFieldsCore instance).
		/// </summary>
		public IEnumerable FieldsForQuery
		{
			set
			{
				List<IEntityFieldCore> fields = new List<IEntityFieldCore>();
				if(value != null)
				{
					foreach(object element in value)
					{
						fields.Add(element as IEntityFieldCore);
					}
				}
				_fieldsForQueryAsArray = fields.ToArray();
			}
		}


		/// <summary>
		/// Gets or sets the fields of the select list.
		/// </summary>
		public IEntityFieldCore[] FieldsForQueryAsArray
		{
			get { return _fieldsForQueryAsArray; }
			set { _fieldsForQueryAsArray = value; }
		}


		/// <summary>
		/// Gets or sets the persistence infos of the fields of the select list, in the same order as the fields. If not set, each field which is
		/// an IFieldPersistenceInfo (a self servicing field) is its own persistence info.
		/// </summary>
		public IFieldPersistenceInfo[] FieldPersistenceInfosForQuery
		{
			get
			{
				if((_fieldPersistenceInfosForQuery == null) && (_fieldsForQueryAsArray != null))
				{
					IFieldPersistenceInfo[] toReturn = new IFieldPersistenceInfo[_fieldsForQueryAsArray.Length];
					for(int i = 0; i < _fieldsForQueryAsArray.Length; i++)
					{
						toReturn[i] = _fieldsForQueryAsArray[i] as IFieldPersistenceInfo;
					}
					return toReturn;
				}
				return _fieldPersistenceInfosForQuery;
			}
			set { _fieldPersistenceInfosForQuery = value; }
		}

		/// <summary>
		/// Gets or sets the filter (WHERE clause). Can be null.
		/// </summary>
		public IPredicate FilterToUse { get; set; }

		/// <summary>
		/// Gets or sets the relations (FROM clause with joins). Can be null.
		/// </summary>
		public IRelationCollection RelationsToUse { get; set; }

		/// <summary>
		/// Gets or sets the sort clauses (ORDER BY clause). Can be null.
		/// </summary>
		public ISortExpression SorterToUse { get; set; }

		/// <summary>
		/// Gets or sets the group by clause, with its having clause. Can be null.
		/// </summary>
		public IGroupByCollection GroupByToUse { get; set; }

		/// <summary>
		/// Gets the queries to union with this query. A unioned query which allows duplicates is added with UNION ALL, otherwise with UNION.
		/// </summary>
		public List<QueryParameters> UnionedQueries
		{
			get { return _unionedQueries; }
		}

		/// <summary>
		/// Gets or sets the number of rows to take. 0 means all rows.
		/// </summary>
		public int RowsToTake { get; set; }

		/// <summary>
		/// Gets or sets the number of rows to skip (paging). 0 means no rows are skipped.
		/// </summary>
		public int RowsToSkip { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether duplicate rows are allowed. If false, the query is a DISTINCT query. Default: true.
		/// </summary>
		public bool AllowDuplicates { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether rows with the same sort values as the last row taken are returned as well (WITH TIES).
		/// </summary>
		public bool WithTies { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the DBNull values of a projection fetch are returned as null.
		/// </summary>
		public bool PostProcessDBNullValues { get; set; }

		/// <summary>
		/// Gets a value indicating whether relations are specified.
		/// </summary>
		public bool RelationsSpecified
		{
			get { return (this.RelationsToUse != null) && (this.RelationsToUse.Count > 0); }
		}

		/// <summary>
		/// Gets a value indicating whether sort clauses are specified.
		/// </summary>
		public bool SortClauseSpecified
		{
			get { return (this.SorterToUse != null) && (this.SorterToUse.Count > 0); }
		}

		/// <summary>
		/// Gets a value indicating whether a group by clause is specified.
		/// </summary>
		public bool GroupBySpecified
		{
			get { return (this.GroupByToUse != null) && (this.GroupByToUse.Count > 0); }
		}
		#endregion
	}
}
