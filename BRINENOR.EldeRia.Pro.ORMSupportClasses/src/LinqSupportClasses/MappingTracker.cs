using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// The state the handlers of one expression tree share: the alias factory, the alias scopes, the derived tables made for aliases and the
	/// query-wide settings (tag, caching, ties) found in the tree.
	/// </summary>
	public class MappingTracker
	{
		#region Class Member Declarations
		private readonly bool _selfServicing;
		private int _aliasCounter;
		private readonly Stack<AliasContainer> _aliasContainers;
		private readonly Dictionary<SetAlias, DerivedTableDefinition> _derivedTablesPerAlias;
		private readonly HashSet<Type> _typedViewTypes;
		private readonly HashSet<Type> _plainSqlTypes;
		private readonly Dictionary<SetAlias, TypedViewExpression> _typedViewExpressionsPerAlias;
		private readonly Dictionary<SetAlias, GroupJoinExpression> _groupJoinsPerAlias;
		private readonly Dictionary<SetAlias, GroupByExpression> _groupByExpressionsPerAlias;
		private readonly Dictionary<SetAlias, QueryExpression> _queriesPerGroupByAlias;
		private readonly HashSet<QueryExpression> _groupByQueries;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="selfServicing">if set to <c>true</c> the query is run through the SelfServicing API.</param>
		public MappingTracker(bool selfServicing)
		{
			_selfServicing = selfServicing;
			_aliasContainers = new Stack<AliasContainer>();
			_derivedTablesPerAlias = new Dictionary<SetAlias, DerivedTableDefinition>();
			_typedViewExpressionsPerAlias = new Dictionary<SetAlias, TypedViewExpression>();
			_groupJoinsPerAlias = new Dictionary<SetAlias, GroupJoinExpression>();
			_groupByExpressionsPerAlias = new Dictionary<SetAlias, GroupByExpression>();
			_queriesPerGroupByAlias = new Dictionary<SetAlias, QueryExpression>();
			_groupByQueries = new HashSet<QueryExpression>();
			_typedViewTypes = new HashSet<Type>();
			_plainSqlTypes = new HashSet<Type>();
			this.FromToAliasesForDefaultIfEmptysFound = new Dictionary<SetAlias, SetAlias>();
		}

		/// <summary>Creates a new alias, unique within the tree.</summary>
		/// <returns>the alias</returns>
		public SetAlias CreateNewAlias()
		{
			_aliasCounter++;
			return new SetAlias("LPA_L" + _aliasCounter);
		}

		/// <summary>Makes the container specified the current alias scope.</summary>
		/// <param name="toPush">The container.</param>
		public void PushAliasContainer(AliasContainer toPush)
		{
			_aliasContainers.Push(toPush);
		}

		/// <summary>Ends the current alias scope.</summary>
		/// <returns>the container of the scope ended</returns>
		public AliasContainer PopAliasContainer()
		{
			return _aliasContainers.Count > 0 ? _aliasContainers.Pop() : null;
		}

		/// <summary>Finds the alias with the alias string specified in the current scopes.</summary>
		/// <param name="aliasString">The alias string.</param>
		/// <returns>the alias or null if no scope holds it</returns>
		public SetAlias FindAliasForAliasString(string aliasString)
		{
			foreach(var container in _aliasContainers)
			{
				foreach(var alias in container.ContainedAliases)
				{
					if(alias.AliasString == aliasString)
					{
						return alias;
					}
				}
			}
			return null;
		}

		/// <summary>Records the derived table which replaces the set with the alias specified; the derived table is made with that alias.</summary>
		/// <param name="alias">The alias.</param>
		/// <param name="derivedTable">The derived table.</param>
		public void AddDerivedTableForAlias(SetAlias alias, DerivedTableDefinition derivedTable)
		{
			_derivedTablesPerAlias[alias] = derivedTable;
		}

		/// <summary>Finds the derived table which replaces the set with the alias specified.</summary>
		/// <param name="alias">The alias.</param>
		/// <returns>the derived table or null</returns>
		public DerivedTableDefinition FindDerivedTableForAlias(SetAlias alias)
		{
			DerivedTableDefinition toReturn;
			_derivedTablesPerAlias.TryGetValue(alias, out toReturn);
			return toReturn;
		}

		/// <summary>Gives each derived table the alias of the set it replaces, if the set got another alias after the derived table was made: the
		/// derived table and the elements in it which use its old alias are renamed.</summary>
		public void FixDerivedTableAliases()
		{
			var aliasUpdater = new AliasUpdater();
			foreach(var pair in _derivedTablesPerAlias)
			{
				if(pair.Value.Alias != pair.Key.AliasString)
				{
					aliasUpdater.UpdateAlias(new SetAlias(pair.Value.Alias), pair.Key, pair.Value);
				}
			}
		}

		/// <summary>Registers the typed view set specified under the alias specified, its type as a typed view type of the tree.</summary>
		/// <param name="toAdd">The typed view set.</param>
		/// <param name="alias">The alias of the set.</param>
		public void AddTypedViewExpressionForAlias(TypedViewExpression toAdd, SetAlias alias)
		{
			_typedViewExpressionsPerAlias[alias] = toAdd;
			_typedViewTypes.Add(toAdd.TypedViewType);
		}

		/// <summary>Registers the group by specified under the alias specified.</summary>
		/// <param name="toAdd">The group by.</param>
		/// <param name="alias">The alias of the group by.</param>
		public void AddGroupByExpressionForAlias(GroupByExpression toAdd, SetAlias alias)
		{
			_groupByExpressionsPerAlias[alias] = toAdd;
		}

		/// <summary>Finds the group by registered under the alias specified.</summary>
		/// <param name="alias">The alias.</param>
		/// <returns>the group by or null if none is registered under the alias</returns>
		public GroupByExpression FindGroupByExpression(SetAlias alias)
		{
			GroupByExpression toReturn;
			_groupByExpressionsPerAlias.TryGetValue(alias, out toReturn);
			return toReturn;
		}

		/// <summary>Registers the query a group by became under the alias of the group by.</summary>
		/// <param name="toAdd">The query.</param>
		/// <param name="groupByAlias">The alias of the group by.</param>
		public void AddQueryForGroupByAlias(QueryExpression toAdd, SetAlias groupByAlias)
		{
			_queriesPerGroupByAlias[groupByAlias] = toAdd;
		}

		/// <summary>Registers the query specified as a query made of a group by, so it can be recognized as such.</summary>
		/// <param name="toAdd">The query.</param>
		public void AddQueryExpressionInstanceForGroupByAlias(QueryExpression toAdd)
		{
			_groupByQueries.Add(toAdd);
		}

		/// <summary>Finds the alias with the alias string of the alias specified which is reachable from the current scopes.</summary>
		/// <param name="toFind">The alias.</param>
		/// <returns>the reachable alias, or the alias specified if no scope holds one with its string</returns>
		public SetAlias FindReachableAlias(SetAlias toFind)
		{
			return this.FindAliasForAliasString(toFind.AliasString) ?? toFind;
		}

		/// <summary>Finds the alias with the alias string specified which is reachable from the current scopes.</summary>
		/// <param name="aliasString">The alias string.</param>
		/// <returns>the reachable alias, or a new alias with the string specified if no scope holds one with it</returns>
		public SetAlias FindReachableAlias(string aliasString)
		{
			return this.FindAliasForAliasString(aliasString) ?? new SetAlias(aliasString);
		}

		/// <summary>Puts the group join specified in the place of the group join with the same alias in the stores which hold group joins.</summary>
		/// <param name="toUpdateWith">The new instance of the group join.</param>
		public void UpdateGroupJoinInstanceInStores(GroupJoinExpression toUpdateWith)
		{
			if(_groupJoinsPerAlias.ContainsKey(toUpdateWith.Alias))
			{
				_groupJoinsPerAlias[toUpdateWith.Alias] = toUpdateWith;
			}
		}

		/// <summary>Checks whether the type specified is the type of a typed view in the tree.</summary>
		public bool CheckIfIsKnownTypedViewType(Type toCheck)
		{
			return (toCheck != null) && _typedViewTypes.Contains(toCheck);
		}

		/// <summary>Checks whether the type specified is the result type of a plain SQL query in the tree.</summary>
		public bool CheckIfIsKnownPlainSqlExpression(Type toCheck)
		{
			return (toCheck != null) && _plainSqlTypes.Contains(toCheck);
		}

		#region Class Property Declarations
		/// <summary>Gets whether the query runs through the SelfServicing API.</summary>
		public bool SelfServicing
		{
			get { return _selfServicing; }
		}
		/// <summary>Gets / sets whether the pre-processor is running.</summary>
		public bool IsPreprocessing { get; set; }
		/// <summary>Gets / sets whether elements in a group by scope give the real alias of their set.</summary>
		public bool ReturnRealAliasForGroupByScopeElements { get; set; }
		/// <summary>Gets the aliases of DefaultIfEmpty elements to replace, from (key) to (value).</summary>
		public Dictionary<SetAlias, SetAlias> FromToAliasesForDefaultIfEmptysFound { get; private set; }
		/// <summary>Gets / sets the tag of the query.</summary>
		public string QueryTag { get; set; }
		/// <summary>Gets / sets whether the resultset is cached.</summary>
		public bool CacheResultset { get; set; }
		/// <summary>Gets / sets how long the resultset is cached.</summary>
		public TimeSpan CacheDuration { get; set; }
		/// <summary>Gets / sets the tag of the cached resultset.</summary>
		public string CacheTag { get; set; }
		/// <summary>Gets / sets whether a cached resultset is overwritten.</summary>
		public bool OverwriteIfPresent { get; set; }
		/// <summary>Gets / sets whether a limit includes the rows tied with the last row.</summary>
		public bool WithTies { get; set; }
		#endregion
	}
}
