using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Base class of the query specifications (DynamicQuery, EntityQuery): the query's source (relations), filter, sort, group by, limit and paging,
	/// which the query turns into the query objects the engine renders (QueryParameters, or a DerivedTableDefinition when used as a sub query).
	/// </summary>
	public abstract class QuerySpec
	{
		#region Class Member Declarations
		private readonly IElementCreatorCore _creator;
		private readonly string _alias;
		private readonly int _aliasCounter;
		private PredicateExpression _filter;
		private RelationCollection _relations;
		private SortExpression _sorter;
		private GroupByCollection _groupBy;
		private int _rowsToTake, _rowsToSkip;
		private bool _allowDuplicates;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="creator">The element creator of the generated layer.</param>
		/// <param name="alias">The alias of the query; empty if none.</param>
		/// <param name="aliasCounter">The number of this query within its factory, used for a derived table alias when no alias is given.</param>
		protected QuerySpec(IElementCreatorCore creator, string alias, int aliasCounter)
		{
			_creator = creator;
			_alias = alias ?? string.Empty;
			_aliasCounter = aliasCounter;
			_allowDuplicates = true;
		}


		/// <summary>
		/// CTor which copies the source, filter, sort, group by, limit and paging of the query specified.
		/// </summary>
		/// <param name="toCopy">The query to copy.</param>
		protected QuerySpec(QuerySpec toCopy) : this(toCopy._creator, toCopy._alias, toCopy._aliasCounter)
		{
			_filter = toCopy._filter;
			_relations = toCopy._relations;
			_sorter = toCopy._sorter;
			_groupBy = toCopy._groupBy;
			_rowsToTake = toCopy._rowsToTake;
			_rowsToSkip = toCopy._rowsToSkip;
			_allowDuplicates = toCopy._allowDuplicates;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Gets the fields this query selects.
		/// </summary>
		/// <returns>the fields of the select list</returns>
		protected abstract IEntityFieldCore[] GetFieldsForQuery();


		/// <summary>
		/// Gets the fields this query selects.
		/// </summary>
		/// <returns>the fields of the select list</returns>
		internal IEntityFieldCore[] GetSelectedFields()
		{
			return this.GetFieldsForQuery();
		}


		/// <summary>
		/// Resolves the function mappings used in this query with the mappings of the engine which will run it. Call it before GetQueryParameters.
		/// </summary>
		/// <param name="mappings">The function mappings of the engine.</param>
		public void PrepareForExecution(FunctionMappingStore mappings)
		{
			var resolver = new FunctionMappingResolver(mappings);
			resolver.Traverse(this.GetFieldsForQuery());
			resolver.Traverse((IPredicate)_filter);
			resolver.Traverse((IRelationCollection)_relations);
			resolver.Traverse((ISortExpression)_sorter);
			resolver.Traverse((IGroupByCollection)_groupBy);
			if(_groupBy != null)
			{
				resolver.Traverse((IPredicate)_groupBy.HavingClause);
			}
		}


		/// <summary>
		/// Creates the query parameters the engine renders this query from.
		/// </summary>
		/// <param name="fieldsProducer">Produces the fields to select; if null, the fields of this query are used.</param>
		/// <returns>the query parameters</returns>
		/// <exception cref="ORMQueryConstructionException">if a selected field belongs to an element which isn't in the query's FROM clause</exception>
		public QueryParameters GetQueryParameters(Func<QuerySpec, IEntityFieldsCore> fieldsProducer = null)
		{
			IEntityFieldCore[] fields = (fieldsProducer == null) ? this.GetFieldsForQuery() : fieldsProducer(this).GetAsEntityFieldCoreArray();
			this.CheckFieldsAgainstSource(fields);
			return new QueryParameters(fields, null)
			{
				FilterToUse = ((_filter == null) || (_filter.Count == 0)) ? null : _filter,
				RelationsToUse = ((_relations == null) || (_relations.Count == 0)) ? null : _relations,
				SorterToUse = ((_sorter == null) || (_sorter.Count == 0)) ? null : _sorter,
				GroupByToUse = ((_groupBy == null) || (_groupBy.Count == 0)) ? null : _groupBy,
				RowsToTake = _rowsToTake,
				RowsToSkip = _rowsToSkip,
				AllowDuplicates = _allowDuplicates && !(this.ReturnsEachRowOnceOverRelations && (_relations != null) && (_relations.Count > 0))
			};
		}


		/// <summary>
		/// Creates the derived table definition of this query, to use it as a sub query.
		/// </summary>
		/// <returns>the derived table</returns>
		public DerivedTableDefinition ToDerivedTable()
		{
			IEntityFieldCore[] fields = this.GetFieldsForQuery();
			this.CheckFieldsAgainstSource(fields);
			return new DerivedTableDefinition(fields, null, this.DerivedTableAlias, ((_filter == null) || (_filter.Count == 0)) ? null : _filter,
											  ((_relations == null) || (_relations.Count == 0)) ? null : _relations, ((_sorter == null) || (_sorter.Count == 0)) ? null : _sorter,
											  ((_groupBy == null) || (_groupBy.Count == 0)) ? null : _groupBy, _rowsToTake, _allowDuplicates);
		}


		/// <summary>
		/// Determines whether this query, used as the set of a set predicate (IN, EXISTS), has to be wrapped in a derived table: the set predicate selects
		/// one field, so a query selecting more than one field would lose the others, which its DISTINCT or GROUP BY may depend on.
		/// </summary>
		/// <returns>true if the query has to be wrapped</returns>
		public bool DetermineIfWrappingAsDerivedTableIsRequiredForScalarQuery()
		{
			return this.GetFieldsForQuery().Length > 1;
		}


		/// <summary>
		/// Returns the text of this query, as the Textualizer produces it.
		/// </summary>
		/// <returns>the text of this query</returns>
		public override string ToString()
		{
			return this.ToString(0);
		}


		/// <summary>
		/// Returns the text of this query at the indent level specified: its kind, select list, source, filter, sort, group by and limits. The first line
		/// has no indent (the caller puts it on its own line at its level); the other lines are indented below it.
		/// </summary>
		/// <param name="indentLevel">The indent level (tabs) of the first line.</param>
		/// <returns>the text of this query</returns>
		public string ToString(int indentLevel)
		{
			var builder = new StringBuilder();
			string indent = new string('\t', indentLevel);
			builder.AppendFormat("{0}{1}", this.QueryKind, string.IsNullOrEmpty(_alias) ? string.Empty : " As " + _alias);
			builder.Append(Environment.NewLine);
			this.AppendElement(builder, indentLevel, "Projection:", this.GetFieldsForQuery());
			this.AppendElement(builder, indentLevel, "From:", (_relations == null) || (_relations.Count == 0) ? null : _relations);
			this.AppendElement(builder, indentLevel, "Where:", ((_filter == null) || (_filter.Count == 0)) ? null : _filter);
			this.AppendElement(builder, indentLevel, "Group by:", ((_groupBy == null) || (_groupBy.Count == 0)) ? null : _groupBy);
			if((_groupBy != null) && (_groupBy.HavingClause != null) && (_groupBy.HavingClause.Count > 0))
			{
				this.AppendElement(builder, indentLevel, "Having:", _groupBy.HavingClause);
			}
			this.AppendElement(builder, indentLevel, "Order by:", ((_sorter == null) || (_sorter.Count == 0)) ? null : _sorter);
			if(!_allowDuplicates)
			{
				builder.AppendFormat("{0}\tDistinct{1}", indent, Environment.NewLine);
			}
			if(_rowsToTake > 0)
			{
				builder.AppendFormat("{0}\tLimit: {1}{2}", indent, _rowsToTake, Environment.NewLine);
			}
			if(_rowsToSkip > 0)
			{
				builder.AppendFormat("{0}\tOffset: {1}{2}", indent, _rowsToSkip, Environment.NewLine);
			}
			return builder.ToString().TrimEnd();
		}


		/// <summary>
		/// Appends the header and the Textualizer's text of the element specified, if it's not null.
		/// </summary>
		private void AppendElement(StringBuilder builder, int indentLevel, string header, object element)
		{
			if(element == null)
			{
				return;
			}
			builder.AppendFormat("{0}\t{1}{2}", new string('\t', indentLevel), header, Environment.NewLine);
			var textualizer = new Textualizer(indentLevel + 2);
			textualizer.Traverse(element);
			builder.Append(textualizer.Result);
		}


		/// <summary>
		/// Checks whether each entity field selected belongs to an element of the FROM clause: to an entity or alias the relations join, or, without
		/// relations, to the one element all fields share.
		/// </summary>
		/// <param name="fields">The fields selected.</param>
		/// <exception cref="ORMQueryConstructionException">if a field belongs to an element which isn't in the FROM clause</exception>
		private void CheckFieldsAgainstSource(IEnumerable<IEntityFieldCore> fields)
		{
			var elementsInFrom = new HashSet<string>(StringComparer.Ordinal);
			bool relationsSpecified = (_relations != null) && (_relations.Count > 0);
			if(relationsSpecified)
			{
				foreach(IRelation relation in _relations)
				{
					var entityRelation = relation as IEntityRelation;
					if(entityRelation != null)
					{
						elementsInFrom.Add(entityRelation.GetPKEntityFieldCore(0).ContainingObjectName);
						elementsInFrom.Add(entityRelation.GetFKEntityFieldCore(0).ContainingObjectName);
						elementsInFrom.Add(entityRelation.AliasStartEntity ?? string.Empty);
						elementsInFrom.Add(entityRelation.AliasEndEntity ?? string.Empty);
						continue;
					}
					var dynamicRelation = relation as IDynamicRelation;
					if(dynamicRelation != null)
					{
						elementsInFrom.Add(dynamicRelation.AliasLeftOperand ?? string.Empty);
						elementsInFrom.Add(dynamicRelation.AliasRightOperand ?? string.Empty);
					}
				}
			}
			foreach(IEntityFieldCore field in fields)
			{
				if((field == null) || (field.ExpressionToApply != null) || string.IsNullOrEmpty(field.ContainingObjectName))
				{
					continue;
				}
				string element = string.IsNullOrEmpty(field.ObjectAlias) ? field.ContainingObjectName : field.ObjectAlias;
				if(!relationsSpecified)
				{
					// without relations, the FROM clause is the target of the fields: they all have to share it.
					if(elementsInFrom.Count == 0)
					{
						elementsInFrom.Add(element);
					}
				}
				if(!elementsInFrom.Contains(element))
				{
					throw new ORMQueryConstructionException(string.Format("The field '{0}' of '{1}' is in the projection, but '{1}' isn't in the query's FROM clause. Add a relation to it with From().",
																		  field.Name, element));
				}
			}
		}


		/// <summary>
		/// ANDs the predicate specified with the filter of this query.
		/// </summary>
		internal void AddFilter(IPredicate toAdd)
		{
			ArgumentVerifier.CantBeNull(toAdd, "toAdd");
			if(_filter == null)
			{
				_filter = new PredicateExpression();
			}
			_filter.AddWithAnd(toAdd);
		}


		/// <summary>
		/// Adds the relations specified to the source of this query.
		/// </summary>
		internal void AddRelations(IRelationCollection toAdd)
		{
			ArgumentVerifier.CantBeNull(toAdd, "toAdd");
			if(_relations == null)
			{
				_relations = new RelationCollection();
			}
			for(int i = 0; i < toAdd.Count; i++)
			{
				_relations.Add(toAdd[i]);
			}
		}


		/// <summary>
		/// Adds the sort clauses specified to the sorter of this query.
		/// </summary>
		internal void AddSortClauses(ISortClause[] toAdd)
		{
			ArgumentVerifier.CantBeNull(toAdd, "toAdd");
			if(_sorter == null)
			{
				_sorter = new SortExpression();
			}
			foreach(ISortClause clause in toAdd)
			{
				_sorter.Add(clause);
			}
		}


		/// <summary>
		/// Adds the fields specified to the group by clause of this query.
		/// </summary>
		internal void AddGroupByFields(IEntityFieldCore[] toAdd)
		{
			ArgumentVerifier.CantBeNull(toAdd, "toAdd");
			if(_groupBy == null)
			{
				_groupBy = new GroupByCollection();
			}
			foreach(IEntityFieldCore field in toAdd)
			{
				_groupBy.Add(field);
			}
		}


		/// <summary>
		/// ANDs the predicate specified with the having clause of this query's group by.
		/// </summary>
		internal void AddHavingFilter(IPredicate toAdd)
		{
			ArgumentVerifier.CantBeNull(toAdd, "toAdd");
			if(_groupBy == null)
			{
				_groupBy = new GroupByCollection();
			}
			if(_groupBy.HavingClause == null)
			{
				_groupBy.HavingClause = new PredicateExpression();
			}
			_groupBy.HavingClause.AddWithAnd(toAdd);
		}


		/// <summary>
		/// Sets the number of rows to return; 0 for no limit. Paging set earlier is removed.
		/// </summary>
		internal void SetLimit(int numberOfRows)
		{
			if(numberOfRows < 0)
			{
				throw new ArgumentOutOfRangeException("numberOfRows", "The limit can't be negative.");
			}
			_rowsToTake = numberOfRows;
			_rowsToSkip = 0;
		}


		/// <summary>
		/// Sets the page of rows to return: pageSize rows after the first (pageNumber-1)*pageSize rows.
		/// </summary>
		internal void SetPage(int pageNumber, int pageSize)
		{
			if(pageNumber < 1)
			{
				throw new ArgumentOutOfRangeException("pageNumber", "Pages are numbered from 1.");
			}
			if(pageSize < 1)
			{
				throw new ArgumentOutOfRangeException("pageSize", "A page holds at least one row.");
			}
			_rowsToTake = pageSize;
			_rowsToSkip = (pageNumber - 1) * pageSize;
		}


		/// <summary>
		/// Makes the query return each row only once (SELECT DISTINCT).
		/// </summary>
		internal void SetDistinct()
		{
			_allowDuplicates = false;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the element creator of the generated layer this query was created with.
		/// </summary>
		public IElementCreatorCore Creator
		{
			get { return _creator; }
		}

		/// <summary>
		/// Gets the alias of this query; empty if none.
		/// </summary>
		public string Alias
		{
			get { return _alias; }
		}

		/// <summary>
		/// Gets the alias this query gets as a derived table: its alias, or Q followed by its number within its factory.
		/// </summary>
		public string DerivedTableAlias
		{
			get { return string.IsNullOrEmpty(_alias) ? "Q" + _aliasCounter.ToString() : _alias; }
		}

		/// <summary>
		/// Gets the kind of this query, as its text names it.
		/// </summary>
		protected abstract string QueryKind { get; }

		/// <summary>
		/// Gets a value indicating whether the query returns each row once when it joins relations (SELECT DISTINCT), as a fetch of entities does: a
		/// join over a 1:n relation would otherwise return an entity once per related row.
		/// </summary>
		protected virtual bool ReturnsEachRowOnceOverRelations
		{
			get { return false; }
		}
		#endregion


		/// <summary>
		/// Traverser which resolves the function mappings of the FunctionMappingExpressions it finds.
		/// </summary>
		private class FunctionMappingResolver : QueryApiObjectTraverser
		{
			private readonly FunctionMappingStore _mappings;

			/// <summary>CTor</summary>
			internal FunctionMappingResolver(FunctionMappingStore mappings)
			{
				_mappings = mappings;
			}

			/// <summary>Resolves the mapping of a FunctionMappingExpression and traverses its parameters; traverses other expressions as usual.</summary>
			public override void Traverse(IExpression objectToTraverse)
			{
				var asMapping = objectToTraverse as FunctionMappingExpression;
				if(asMapping == null)
				{
					base.Traverse(objectToTraverse);
					return;
				}
				asMapping.ResolveMapping(_mappings);
				foreach(object parameter in asMapping.MappingParameters)
				{
					this.Traverse(parameter);
				}
			}
		}
	}
}
