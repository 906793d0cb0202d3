using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using BRINENOR.EldeRia.Pro.QuerySpec;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Definition of a derived table: a sub query with an alias, used as an element of a FROM clause through a dynamic relation, e.g.
	/// (SELECT [dbo].[Orders].[CustomerID] FROM [dbo].[Orders] WHERE ...) [O]. The sub query is created by the db specific creator.
	/// </summary>
	[Serializable]
	public class DerivedTableDefinition : IDerivedTableDefinition
	{
		#region Class Member Declarations
		private readonly IEntityFieldCore[] _fields;
		private readonly IFieldPersistenceInfo[] _fieldPersistenceInfos;
		private string _alias;
		private readonly IPredicate _filter;
		private readonly IRelationCollection _relations;
		private readonly ISortExpression _sorter;
		private readonly IGroupByCollection _groupBy;
		private readonly int _maxNumberOfItemsToReturn;
		private readonly bool _allowDuplicates;
		private readonly PlainSQLQuerySpecification _plainSqlQuery;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _parameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor for a derived table over the SelfServicing fields specified.
		/// </summary>
		/// <param name="fields">The fields of the sub query's select list.</param>
		/// <param name="alias">The alias of the derived table.</param>
		/// <param name="filter">The filter of the sub query. Can be null.</param>
		/// <param name="relations">The relations of the sub query. Can be null.</param>
		public DerivedTableDefinition(IEntityFieldsCore fields, string alias, IPredicate filter, IRelationCollection relations)
			: this((fields == null) ? null : fields.GetAsEntityFieldCoreArray(), null, alias, filter, relations, null, null, 0, true)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fields">The fields of the sub query's select list.</param>
		/// <param name="fieldPersistenceInfos">The persistence infos of the fields. If null, the fields are their own persistence info (SelfServicing).</param>
		/// <param name="alias">The alias of the derived table.</param>
		/// <param name="filter">The filter of the sub query. Can be null.</param>
		/// <param name="relations">The relations of the sub query. Can be null.</param>
		/// <param name="sorter">The sorter of the sub query. Can be null.</param>
		/// <param name="groupBy">The group by clause of the sub query. Can be null.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of rows of the sub query, 0 for no limit.</param>
		/// <param name="allowDuplicates">if set to <c>false</c> the sub query is a SELECT DISTINCT.</param>
		public DerivedTableDefinition(IEntityFieldCore[] fields, IFieldPersistenceInfo[] fieldPersistenceInfos, string alias, IPredicate filter, IRelationCollection relations,
									  ISortExpression sorter, IGroupByCollection groupBy, int maxNumberOfItemsToReturn, bool allowDuplicates)
		{
			if((fields == null) || (fields.Length <= 0))
			{
				throw new ArgumentException("A derived table needs at least one field.", "fields");
			}
			ArgumentVerifier.CantBeNullOrEmpty(alias, "alias");
			_fields = fields;
			_fieldPersistenceInfos = fieldPersistenceInfos;
			if(_fieldPersistenceInfos == null)
			{
				_fieldPersistenceInfos = new IFieldPersistenceInfo[fields.Length];
				for(int i = 0; i < fields.Length; i++)
				{
					_fieldPersistenceInfos[i] = fields[i] as IFieldPersistenceInfo;
				}
			}
			_alias = alias;
			_filter = filter;
			_relations = relations;
			_sorter = sorter;
			_groupBy = groupBy;
			_maxNumberOfItemsToReturn = maxNumberOfItemsToReturn;
			_allowDuplicates = allowDuplicates;
		}


		/// <summary>
		/// CTor for a derived table over a plain SQL query (QueryFactoryCore.FromSql): the query is emitted as given, each placeholder {n} in it
		/// replaced by the parameter of the value of the n-th property of the query's parameter values.
		/// </summary>
		/// <param name="plainSqlQuery">The plain SQL query, with the alias of the derived table.</param>
		public DerivedTableDefinition(PlainSQLQuerySpecification plainSqlQuery)
		{
			_plainSqlQuery = plainSqlQuery;
			_alias = plainSqlQuery.Alias;
			_fields = new IEntityFieldCore[0];
			_fieldPersistenceInfos = new IFieldPersistenceInfo[0];
			_allowDuplicates = true;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of the derived table: the sub query (or the plain SQL query) between brackets, followed by the alias.
		/// </summary>
		/// <returns>the SQL text</returns>
		/// <exception cref="InvalidOperationException">if no DatabaseSpecificCreator is set</exception>
		public string ToQueryText()
		{
			QueryApiHelper.CheckCreator(_creator);
			this.Parameters.Clear();
			if(_plainSqlQuery != null)
			{
				object values = _plainSqlQuery.ParameterValues;
				List<object> parameterNames = new List<object>();
				foreach(PropertyInfo property in (values == null) ? new PropertyInfo[0] : values.GetType().GetProperties())
				{
					DbParameter parameter = _creator.CreateParameter(ParameterDirection.Input, property.GetValue(values));
					_parameters.Add(parameter);
					parameterNames.Add(parameter.ParameterName);
				}
				return "(" + string.Format(_plainSqlQuery.SqlQuery, parameterNames.ToArray()) + ") " + _creator.CreateValidAlias(_alias);
			}
			QueryParameters subQueryParameters = new QueryParameters(_fields, _fieldPersistenceInfos)
			{
				FilterToUse = _filter,
				RelationsToUse = _relations,
				SorterToUse = _sorter,
				GroupByToUse = _groupBy,
				RowsToTake = _maxNumberOfItemsToReturn,
				AllowDuplicates = _allowDuplicates
			};
			return "(" + QueryApiHelper.SubQueryToQueryText(subQueryParameters, _creator, _parameters) + ") " + _creator.CreateValidAlias(_alias);
		}


		/// <summary>
		/// Gets the field with the index specified of the select list.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>the field</returns>
		public IEntityFieldCore GetEntityFieldCore(int index)
		{
			return _fields[index];
		}


		/// <summary>
		/// Gets the fields of the select list.
		/// </summary>
		/// <returns>the fields</returns>
		public IEntityFieldCore[] GetFieldsAsArray()
		{
			return _fields;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets / sets the alias of the derived table (renamed when the set it replaces gets another alias).
		/// </summary>
		public string Alias
		{
			get { return _alias; }
			set { _alias = value; }
		}

		/// <summary>
		/// Gets the number of fields in the select list.
		/// </summary>
		public int FieldCount
		{
			get { return _fields.Length; }
		}

		/// <summary>
		/// Gets the persistence infos of the fields of the select list.
		/// </summary>
		public IFieldPersistenceInfo[] FieldPersistenceInfos
		{
			get { return _fieldPersistenceInfos; }
		}

		/// <summary>
		/// Gets the filter of the sub query.
		/// </summary>
		public IPredicate Filter
		{
			get { return _filter; }
		}

		/// <summary>
		/// Gets the relations of the sub query.
		/// </summary>
		public IRelationCollection Relations
		{
			get { return _relations; }
		}

		/// <summary>
		/// Gets the sorter of the sub query.
		/// </summary>
		public ISortExpression Sorter
		{
			get { return _sorter; }
		}

		/// <summary>
		/// Gets the group by clause of the sub query.
		/// </summary>
		public IGroupByCollection GroupBy
		{
			get { return _groupBy; }
		}

		/// <summary>
		/// Gets the maximum number of rows of the sub query, 0 for no limit.
		/// </summary>
		public int MaxNumberOfItemsToReturn
		{
			get { return _maxNumberOfItemsToReturn; }
		}

		/// <summary>
		/// Gets a value indicating whether duplicate rows are allowed.
		/// </summary>
		public bool AllowDuplicates
		{
			get { return _allowDuplicates; }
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
