using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Collection of relations (entity relations and dynamic relations), which forms the FROM clause of a query. The first relation brings in
	/// both its elements; every next relation joins one new element to an element already in the FROM clause, e.g.
	/// [dbo].[Customers] [C] INNER JOIN [dbo].[Orders] [O] ON [C].[CustomerID]=[O].[CustomerID]. An element is known by its alias, or by its
	/// entity name if it has no alias.
	/// </summary>
	[Serializable]
	public class RelationCollection : IRelationCollection, ICollection
	{
		#region Class Member Declarations
		private readonly List<IRelation> _relations;
		private bool _obeyWeakRelations;
		private string _selectListAlias;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _customFilterParameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public RelationCollection()
		{
			_relations = new List<IRelation>();
			_selectListAlias = string.Empty;
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="relationToAdd">The first relation.</param>
		public RelationCollection(IRelation relationToAdd) : this()
		{
			this.Add(relationToAdd);
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the relation specified.
		/// </summary>
		/// <param name="relationToAdd">The relation to add.</param>
		/// <returns>the index of the relation</returns>
		public int Add(IRelation relationToAdd)
		{
			ArgumentVerifier.CantBeNull(relationToAdd, "relationToAdd");
			_relations.Add(relationToAdd);
			return _relations.Count - 1;
		}


		/// <summary>
		/// Inserts the relation specified at the index specified.
		/// </summary>
		/// <param name="relationToInsert">The relation to insert.</param>
		/// <param name="index">The index.</param>
		public void Insert(IRelation relationToInsert, int index)
		{
			ArgumentVerifier.CantBeNull(relationToInsert, "relationToInsert");
			_relations.Insert(index, relationToInsert);
		}


		/// <summary>
		/// Adds the relation specified with the alias specified for its end entity. The alias of the start entity stays as it is.
		/// </summary>
		/// <param name="relationToAdd">The relation to add.</param>
		/// <param name="aliasEndEntity">The alias of the end entity.</param>
		/// <returns>the index of the relation</returns>
		public int Add(IEntityRelation relationToAdd, string aliasEndEntity)
		{
			ArgumentVerifier.CantBeNull(relationToAdd, "relationToAdd");
			relationToAdd.SetAliases(relationToAdd.AliasStartEntity, aliasEndEntity);
			return this.Add((IRelation)relationToAdd);
		}


		/// <summary>
		/// Adds the relation specified with the aliases and the join hint specified.
		/// </summary>
		/// <param name="relationToAdd">The relation to add.</param>
		/// <param name="aliasStartEntity">The alias of the start entity.</param>
		/// <param name="aliasEndEntity">The alias of the end entity.</param>
		/// <param name="hint">The kind of join.</param>
		/// <returns>the index of the relation</returns>
		public int Add(IEntityRelation relationToAdd, string aliasStartEntity, string aliasEndEntity, JoinHint hint)
		{
			ArgumentVerifier.CantBeNull(relationToAdd, "relationToAdd");
			relationToAdd.SetAliases(aliasStartEntity, aliasEndEntity);
			relationToAdd.HintForJoins = hint;
			return this.Add((IRelation)relationToAdd);
		}


		/// <summary>
		/// Adds the relations in the collection specified.
		/// </summary>
		/// <param name="relationsToAdd">The relations to add.</param>
		public void AddRange(ICollection relationsToAdd)
		{
			if(relationsToAdd == null)
			{
				return;
			}
			foreach(IRelation relation in relationsToAdd)
			{
				this.Add(relation);
			}
		}


		/// <summary>
		/// Removes all relations.
		/// </summary>
		public void Clear()
		{
			_relations.Clear();
		}


		/// <summary>
		/// Removes the relation specified.
		/// </summary>
		/// <param name="relationToRemove">The relation to remove.</param>
		public void Remove(IRelation relationToRemove)
		{
			_relations.Remove(relationToRemove);
		}


		/// <summary>
		/// Creates the SQL of the FROM clause formed by the relations (without the FROM keyword). The values in custom filters, ON clauses and
		/// derived tables become parameters, available in CustomFilterParameters afterwards.
		/// </summary>
		/// <returns>the SQL text; empty if there are no relations</returns>
		/// <exception cref="InvalidOperationException">if no DatabaseSpecificCreator is set</exception>
		/// <exception cref="ORMQueryConstructionException">if a relation joins no element already in the FROM clause (an unknown alias), or
		/// joins two elements which are both in it already, or an element can't be emitted.</exception>
		public string ToQueryText()
		{
			QueryApiHelper.CheckCreator(_creator);
			this.CustomFilterParameters.Clear();
			QueryFragments fragments = new QueryFragments(" ", _relations.Count * 6);
			HashSet<string> elementsInFromClause = new HashSet<string>(StringComparer.Ordinal);
			for(int i = 0; i < _relations.Count; i++)
			{
				IRelation relation = _relations[i];
				FromClauseElement startElement, endElement;
				JoinHint hint;
				IEntityRelation entityRelation = relation as IEntityRelation;
				if(entityRelation != null)
				{
					startElement = this.CreateElement(entityRelation, true);
					endElement = this.CreateElement(entityRelation, false);
					hint = entityRelation.HintForJoins;
					if(hint == JoinHint.None)
					{
						EntityRelation relationAsEntityRelation = entityRelation as EntityRelation;
						hint = (_obeyWeakRelations && (relationAsEntityRelation != null) && relationAsEntityRelation.IsWeak) ? JoinHint.Left : JoinHint.Inner;
					}
				}
				else
				{
					IDynamicRelation dynamicRelation = relation as IDynamicRelation;
					if(dynamicRelation == null)
					{
						throw new ORMQueryConstructionException(string.Format("The relation of type '{0}' can't be emitted in a FROM clause.", relation.GetType().FullName));
					}
					startElement = this.CreateElement(dynamicRelation.LeftOperand, dynamicRelation.LeftOperandIsDerivedTable, dynamicRelation.LeftOperandPersistenceInfo, dynamicRelation.AliasLeftOperand);
					endElement = (dynamicRelation.RightOperand == null) ? null :
								 this.CreateElement(dynamicRelation.RightOperand, dynamicRelation.RightOperandIsDerivedTable, dynamicRelation.RightOperandPersistenceInfo, dynamicRelation.AliasRightOperand);
					hint = (dynamicRelation.JoinType == JoinHint.None) ? JoinHint.Inner : dynamicRelation.JoinType;
				}

				FromClauseElement elementToJoin = endElement;
				if(i == 0)
				{
					fragments.AddFragment(startElement.Text);
					elementsInFromClause.Add(startElement.Key);
				}
				else
				{
					bool startIsPresent = elementsInFromClause.Contains(startElement.Key);
					bool endIsPresent = (endElement != null) && elementsInFromClause.Contains(endElement.Key);
					if(startIsPresent && endIsPresent)
					{
						throw new ORMQueryConstructionException(string.Format("The relation '{0}' joins '{1}' and '{2}', which are both in the FROM clause already. Use an alias for one of them.",
																			  relation, startElement.Key, endElement.Key));
					}
					if(!startIsPresent && !endIsPresent)
					{
						throw new ORMQueryConstructionException(string.Format("The relation '{0}' refers to '{1}'{2}, which no earlier relation brings into the FROM clause: the alias is unknown.",
																			  relation, startElement.Key, (endElement == null) ? string.Empty : " and '" + endElement.Key + "'"));
					}
					if(!startIsPresent)
					{
						// the end element is in the FROM clause: join the start element to it, with the join direction reversed.
						elementToJoin = startElement;
						hint = RelationCollection.ReverseHint(hint);
					}
				}
				if(elementToJoin == null)
				{
					continue;
				}
				fragments.AddFragments(RelationCollection.JoinHintToText(hint), elementToJoin.Text);
				if(hint != JoinHint.Cross)
				{
					string onClause = (entityRelation != null) ? this.CreateOnClause(entityRelation) :
									  QueryApiHelper.PredicateToQueryText(((IDynamicRelation)relation).OnClause, _creator, false, _customFilterParameters);
					fragments.AddFragments("ON", onClause);
				}
				elementsInFromClause.Add(elementToJoin.Key);
			}
			return fragments.ToString();
		}


		/// <summary>
		/// Gets the enumerator over the relations.
		/// </summary>
		/// <returns>the enumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return _relations.GetEnumerator();
		}


		/// <summary>
		/// Copies the relations to the array specified.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="index">The index in array to start at.</param>
		public void CopyTo(Array array, int index)
		{
			((ICollection)_relations).CopyTo(array, index);
		}


		/// <summary>
		/// Creates the FROM clause element of the start entity (startSide true) or the end entity of the entity relation specified.
		/// </summary>
		private FromClauseElement CreateElement(IEntityRelation relation, bool startSide)
		{
			if(relation.AmountFields <= 0)
			{
				throw new ORMQueryConstructionException(string.Format("The relation '{0}' has no fields.", relation));
			}
			bool pkSide = (startSide == relation.StartEntityIsPkSide);
			IEntityFieldCore field = pkSide ? relation.GetPKEntityFieldCore(0) : relation.GetFKEntityFieldCore(0);
			EntityRelation relationAsEntityRelation = relation as EntityRelation;
			string alias = (relationAsEntityRelation != null) ? relationAsEntityRelation.GetAliasToUse(startSide) : (startSide ? relation.AliasStartEntity : relation.AliasEndEntity);
			return this.CreateElement(field, false, field as IFieldPersistenceInfo, alias);
		}


		/// <summary>
		/// Creates the FROM clause element of the operand specified: a field of an entity, or a derived table.
		/// </summary>
		private FromClauseElement CreateElement(object operand, bool operandIsDerivedTable, IFieldPersistenceInfo persistenceInfo, string alias)
		{
			string aliasToUse = alias ?? string.Empty;
			if(operandIsDerivedTable)
			{
				DerivedTableDefinition derivedTable = (DerivedTableDefinition)operand;
				derivedTable.DatabaseSpecificCreator = _creator;
				string derivedTableText = derivedTable.ToQueryText();
				_customFilterParameters.AddRange(derivedTable.Parameters);
				return new FromClauseElement(derivedTable.Alias, derivedTableText);
			}
			IEntityFieldCore field = (IEntityFieldCore)operand;
			if((persistenceInfo == null) || string.IsNullOrEmpty(persistenceInfo.SourceObjectName))
			{
				throw new ORMQueryConstructionException(string.Format("The field '{0}' in a relation has no persistence info, so its target can't be emitted.", field));
			}
			string text = _creator.CreateObjectName(persistenceInfo);
			if(aliasToUse.Length > 0)
			{
				text += " " + _creator.CreateValidAlias(aliasToUse);
			}
			return new FromClauseElement((aliasToUse.Length > 0) ? aliasToUse : field.ContainingObjectName, text);
		}


		/// <summary>
		/// Creates the ON clause of the entity relation specified: the field pairs compared, AND the custom filter if there's one.
		/// </summary>
		private string CreateOnClause(IEntityRelation relation)
		{
			EntityRelation relationAsEntityRelation = relation as EntityRelation;
			bool startIsPkSide = relation.StartEntityIsPkSide;
			string pkAlias = (relationAsEntityRelation != null) ? relationAsEntityRelation.GetAliasToUse(startIsPkSide) : (startIsPkSide ? relation.AliasStartEntity : relation.AliasEndEntity);
			string fkAlias = (relationAsEntityRelation != null) ? relationAsEntityRelation.GetAliasToUse(!startIsPkSide) : (startIsPkSide ? relation.AliasEndEntity : relation.AliasStartEntity);
			QueryFragments onClause = new QueryFragments(" AND ", relation.AmountFields + 1);
			for(int i = 0; i < relation.AmountFields; i++)
			{
				IEntityFieldCore pkField = relation.GetPKEntityFieldCore(i);
				IEntityFieldCore fkField = relation.GetFKEntityFieldCore(i);
				onClause.AddFragment(_creator.CreateFieldName(pkField as IFieldPersistenceInfo, pkField.Name, pkAlias) + "=" +
									 _creator.CreateFieldName(fkField as IFieldPersistenceInfo, fkField.Name, fkAlias));
			}
			IPredicateExpression customFilter = (relationAsEntityRelation != null) ? relationAsEntityRelation.GetCustomFilterForQuery() : relation.CustomFilter;
			if(customFilter != null)
			{
				onClause.AddFragment(QueryApiHelper.PredicateToQueryText(customFilter, _creator, false, _customFilterParameters));
			}
			return onClause.ToString();
		}


		/// <summary>
		/// Reverses the direction of the join hint specified: LEFT becomes RIGHT and vice versa.
		/// </summary>
		private static JoinHint ReverseHint(JoinHint hint)
		{
			switch(hint)
			{
				case JoinHint.Left:
					return JoinHint.Right;
				case JoinHint.Right:
					return JoinHint.Left;
			}
			return hint;
		}


		/// <summary>
		/// Converts the join hint specified to its SQL keywords.
		/// </summary>
		private static string JoinHintToText(JoinHint hint)
		{
			switch(hint)
			{
				case JoinHint.Left:
					return "LEFT JOIN";
				case JoinHint.Right:
					return "RIGHT JOIN";
				case JoinHint.Cross:
					return "CROSS JOIN";
			}
			return "INNER JOIN";
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the number of relations.
		/// </summary>
		public int Count
		{
			get { return _relations.Count; }
		}

		/// <summary>
		/// Gets the relation at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		public IRelation this[int index]
		{
			get { return _relations[index]; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether weak relations without join hint are joined with a LEFT JOIN instead of an INNER JOIN.
		/// </summary>
		public bool ObeyWeakRelations
		{
			get { return _obeyWeakRelations; }
			set { _obeyWeakRelations = value; }
		}

		/// <summary>
		/// Gets or sets the alias of the element whose fields are in the select list.
		/// </summary>
		public string SelectListAlias
		{
			get { return _selectListAlias; }
			set { _selectListAlias = value ?? string.Empty; }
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
		public List<DbParameter> CustomFilterParameters
		{
			get { return _customFilterParameters ?? (_customFilterParameters = new List<DbParameter>()); }
		}

		/// <summary>
		/// Gets a value indicating whether access to the collection is synchronized: false.
		/// </summary>
		public bool IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the object to synchronize access to the collection with.
		/// </summary>
		public object SyncRoot
		{
			get { return ((ICollection)_relations).SyncRoot; }
		}
		#endregion

		#region Nested types
		/// <summary>
		/// An element of the FROM clause: its SQL and the key it's known by (alias, or entity name if it has no alias).
		/// </summary>
		private class FromClauseElement
		{
			/// <summary>
			/// CTor
			/// </summary>
			/// <param name="key">The key.</param>
			/// <param name="text">The SQL text.</param>
			public FromClauseElement(string key, string text)
			{
				this.Key = key;
				this.Text = text;
			}

			/// <summary>
			/// Gets the key the element is known by.
			/// </summary>
			public string Key { get; private set; }

			/// <summary>
			/// Gets the SQL text of the element.
			/// </summary>
			public string Text { get; private set; }
		}
		#endregion
	}
}
