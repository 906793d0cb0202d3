using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Helpers of the LINQ provider shared by the handlers, the provider and the runtime.
	/// </summary>
	public static class LinqUtils
	{
		/// <summary>Checks whether the type specified is the type to check against, or the nullable form of it.</summary>
		/// <param name="toCheck">The type to check.</param>
		/// <param name="typeToCheckAgainst">The type to check against.</param>
		/// <returns>true if the type is the type checked against, or its nullable form</returns>
		public static bool IsOfType(this Type toCheck, Type typeToCheckAgainst)
		{
			return (toCheck == typeToCheckAgainst) || (Nullable.GetUnderlyingType(toCheck) == typeToCheckAgainst);
		}

		/// <summary>Removes the Convert wrappers around the expression specified.</summary>
		/// <param name="toStrip">The expression.</param>
		/// <returns>the first expression inside the wrappers</returns>
		public static Expression RemoveConvertExpressionWrappers(this Expression toStrip)
		{
			var toReturn = toStrip;
			while((toReturn != null) && ((toReturn.NodeType == ExpressionType.Convert) || (toReturn.NodeType == ExpressionType.ConvertChecked)))
			{
				toReturn = ((UnaryExpression)toReturn).Operand;
			}
			return toReturn;
		}

		/// <summary>Removes the Quote wrappers around the expression specified (a lambda passed to a Queryable method).</summary>
		/// <param name="toStrip">The expression.</param>
		/// <returns>the first expression inside the wrappers</returns>
		public static Expression RemoveUnaryQuoteExpressionWrappers(this Expression toStrip)
		{
			var toReturn = toStrip;
			while((toReturn != null) && (toReturn.NodeType == ExpressionType.Quote))
			{
				toReturn = ((UnaryExpression)toReturn).Operand;
			}
			return toReturn;
		}

		/// <summary>Returns the text of the expression specified, or the node type when the text can't be made.</summary>
		public static string SafeExpressionToString(Expression toConvert)
		{
			if(toConvert == null)
			{
				return "<null>";
			}
			try
			{
				return toConvert.ToString();
			}
			catch(Exception)
			{
				return toConvert.NodeType.GetNodeTypeAsString();
			}
		}

		/// <summary>Replaces, in the fields and sort clauses of the query specified, the aliases of DefaultIfEmpty elements by the aliases they stand for.</summary>
		/// <param name="toCorrect">The handled tree.</param>
		/// <param name="fromToAliases">The aliases to replace (key) and their replacements (value).</param>
		public static void CorrectAliasesOfDefaultIfEmptyElements(Expression toCorrect, Dictionary<SetAlias, SetAlias> fromToAliases)
		{
			foreach(var pair in fromToAliases)
			{
				pair.Key.ReplaceAliasString(pair.Value.AliasString);
			}
		}

		/// <summary>Gives a query without a projection the projection of its elements: the entities of its entity set.</summary>
		/// <param name="toExecute">The query.</param>
		/// <param name="creator">The query object factory.</param>
		/// <returns>the projection of the query</returns>
		public static ProjectionDefinition CreateProjectionForQueryIfNoProjectionAvailable(QueryExpression toExecute, ITemplateGroupSpecificCreator creator)
		{
			if(toExecute.Projection != null)
			{
				return toExecute.Projection;
			}
			return new EntityProjectionDefinition(toExecute.ElementType, toExecute.Alias);
		}

		/// <summary>Gets the projection of the query specified, or a projection of its entities under the alias specified if it has none.</summary>
		/// <param name="toExecute">The query.</param>
		/// <param name="creator">The query object factory.</param>
		/// <param name="alias">The alias of the set of entities.</param>
		/// <returns>the projection</returns>
		public static ProjectionDefinition CreateProjectionForQueryIfNoProjectionAvailable(QueryExpression toExecute, ITemplateGroupSpecificCreator creator, SetAlias alias)
		{
			if(toExecute.Projection != null)
			{
				return toExecute.Projection;
			}
			return new EntityProjectionDefinition(toExecute.ElementType, alias);
		}

		/// <summary>Gets the type of the entities the query specified returns.</summary>
		/// <param name="toExamine">The query.</param>
		/// <returns>the type of the entities of its entity projection, else the type of its elements</returns>
		public static Type DetermineEntityTypeFromSetExpression(QueryExpression toExamine)
		{
			var asEntityProjection = toExamine.Projection as EntityProjectionDefinition;
			return (asEntityProjection != null) ? asEntityProjection.TypeOfEntity : toExamine.ElementType;
		}

		/// <summary>Makes a projection which reads the values the query specified projects from a derived table of that query with the alias specified.</summary>
		/// <param name="source">The query.</param>
		/// <param name="derivedTableAlias">The alias of the derived table.</param>
		/// <param name="creator">The query object factory.</param>
		/// <returns>the projection</returns>
		public static ValueListProjectionDefinition ProduceValueListProjectionToTargetQuery(QueryExpression source, SetAlias derivedTableAlias, ITemplateGroupSpecificCreator creator)
		{
			var sourceProjection = source.Projection as ValueListProjectionDefinition;
			var toReturn = new ValueListProjectionDefinition(source.ElementType, (sourceProjection != null) && sourceProjection.IsSingleValueList);
			if(sourceProjection == null)
			{
				return toReturn;
			}
			foreach(var field in sourceProjection.QueryElements)
			{
				toReturn.AddFieldToProjection(creator.CreateDerivedTableReferencingField(string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias, derivedTableAlias, field.DataType));
			}
			return toReturn;
		}

		/// <summary>Makes the filter which correlates a set with its outer set over the relation specified: each field of the relation's start entity
		/// equals the matching field of its end entity, each read under the alias of its side.</summary>
		/// <param name="correlationRelation">The relation, can be null (no correlation: an empty filter).</param>
		/// <param name="creator">The query object factory.</param>
		/// <param name="trackedMappings">The mappings shared by the passes.</param>
		/// <returns>the filter</returns>
		public static IPredicateExpression CreatePredicateExpressionFromCorrelationRelation(IEntityRelation correlationRelation, ITemplateGroupSpecificCreator creator,
																						   MappingTracker trackedMappings)
		{
			List<IEntityFieldCore> pkFields;
			return CreatePredicateExpressionFromCorrelationRelation(correlationRelation, creator, trackedMappings, out pkFields);
		}

		/// <summary>Makes the filter which correlates a set with its outer set over the relation specified (see the overload), and gives the primary key
		/// fields the filter compares.</summary>
		/// <param name="correlationRelation">The relation, can be null (no correlation: an empty filter).</param>
		/// <param name="creator">The query object factory.</param>
		/// <param name="trackedMappings">The mappings shared by the passes.</param>
		/// <param name="pkFields">the primary key fields of the relation, under the alias of the start entity.</param>
		/// <returns>the filter</returns>
		public static IPredicateExpression CreatePredicateExpressionFromCorrelationRelation(IEntityRelation correlationRelation, ITemplateGroupSpecificCreator creator,
																						   MappingTracker trackedMappings, out List<IEntityFieldCore> pkFields)
		{
			var toReturn = new PredicateExpression();
			pkFields = new List<IEntityFieldCore>();
			if(correlationRelation == null)
			{
				return toReturn;
			}
			for(int i = 0; i < correlationRelation.AmountFields; i++)
			{
				var pkField = correlationRelation.GetPKEntityFieldCore(i).Clone();
				pkFields.Add(pkField);
				pkField.ObjectAlias = correlationRelation.AliasStartEntity ?? string.Empty;
				var fkField = correlationRelation.GetFKEntityFieldCore(i).Clone();
				fkField.ObjectAlias = correlationRelation.AliasEndEntity ?? string.Empty;
				toReturn.AddWithAnd(creator.CreateFieldCompareExpressionPredicate(pkField, ComparisonOperator.Equal, new ORMSupportClasses.Expression(fkField)));
			}
			return toReturn;
		}

		/// <summary>Makes a scalar query of the query specified (its first usable field), wrapped in an expression node.</summary>
		/// <param name="toConvert">The query.</param>
		/// <returns>the expression node</returns>
		public static Expression ConvertQueryExpressionToScalarInsideEldeRiaProExpression(Expression toConvert)
		{
			var asQuery = (QueryExpression)toConvert;
			var field = (asQuery.Projection is ValueListProjectionDefinition) ? GrabFirstUsuableFieldInProjection(asQuery.Projection, null) : null;
			if(field == null)
			{
				throw new ORMQueryConstructionException("The query selects no value to use as a scalar value.");
			}
			var toReturn = new EldeRiaProExpressionExpression(toConvert.Type,
								new ScalarQueryExpression(field, asQuery.FilterToUse, asQuery.RelationsToUse, asQuery.SorterToUse, asQuery.GroupByToUse, asQuery.RowsToTake > 0));
			toReturn.AddQueryHints(asQuery.QueryHints);
			return toReturn;
		}

		/// <summary>Makes a boolean expression object a parameter value of a database function call: CASE WHEN expression THEN 1 ELSE 0 END, as
		/// databases have no boolean values to pass.</summary>
		/// <param name="toCoerce">The boolean expression object.</param>
		/// <param name="creator">The query object factory.</param>
		/// <param name="functionMappings">The function mappings.</param>
		/// <returns>the parameter value</returns>
		public static object CoerceBooleanExpressionToDbFunctionCallParameter(IExpression toCoerce, ITemplateGroupSpecificCreator creator, FunctionMappingsContainer functionMappings)
		{
			return new DbFunctionCall("CASE WHEN {0} THEN 1 ELSE 0 END", new object[] { toCoerce });
		}

		/// <summary>Makes the expression node of the database function call specified with the parameter values specified.</summary>
		/// <param name="functionCall">The function call node.</param>
		/// <param name="relationsToAdd">The relations the parameters need.</param>
		/// <param name="parameters">The parameter values.</param>
		/// <returns>the expression node</returns>
		public static EldeRiaProExpressionExpression CreateDbFunctionCallAsEldeRiaProExpression(DbFunctionCallExpression functionCall, IRelationCollection relationsToAdd, object[] parameters)
		{
			var toReturn = new EldeRiaProExpressionExpression(functionCall.Type, new DbFunctionCall(functionCall.MappingToUse.Pattern, parameters));
			toReturn.AddRelations(relationsToAdd);
			return toReturn;
		}

		/// <summary>Makes a predicate which is always true or always false: 1 compared with 1 or 0, with the values as parameters.</summary>
		/// <param name="value">The value of the predicate.</param>
		/// <param name="creator">The query object factory.</param>
		/// <returns>the predicate</returns>
		public static IPredicate CreateConstantBoolPredicate(bool value, ITemplateGroupSpecificCreator creator)
		{
			var one = creator.CreateExpressionField(new DbFunctionCall("{0}", new object[] { 1 }), typeof(int));
			return creator.CreateFieldCompareValuePredicate(one, ComparisonOperator.Equal, value ? 1 : 0);
		}

		/// <summary>Determines the distinct correlation values of the parent rows specified: per distinct value (one correlation field) the value, per
		/// distinct combination (more fields) the list of values.</summary>
		/// <param name="parentRows">The parent rows.</param>
		/// <param name="nestedQuery">The nested query.</param>
		/// <returns>the distinct values, by their text</returns>
		public static Dictionary<string, object> DetermineDifferentValuesForNestedQueryFilter(List<object[]> parentRows, NestedQuerySpecification nestedQuery)
		{
			var toReturn = new Dictionary<string, object>();
			var indices = nestedQuery.GetFieldIndicesForCompleteCorrelationFilter(true);
			foreach(var row in parentRows)
			{
				var values = indices.Select(i => row[i]).ToList();
				if(values.Any(v => (v == null) || (v == DBNull.Value)))
				{
					continue;
				}
				string key = string.Join("|", values.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
				if(!toReturn.ContainsKey(key))
				{
					toReturn.Add(key, values.Count == 1 ? values[0] : (object)values);
				}
			}
			return toReturn;
		}

		/// <summary>Calculates the hash of each row of the results specified over the values at the indices specified.</summary>
		public static void CalculateRowHashesForSpecifiedValues(HierarchyFetchResults results, List<int> indices)
		{
			results.CalculateRowHashes(indices);
		}

		/// <summary>Gets the factory of the entity type specified.</summary>
		/// <param name="entityType">The entity type.</param>
		/// <param name="creator">The element creator of the generated code.</param>
		/// <returns>the factory or null if the type isn't an entity type of the generated code</returns>
		public static IEntityFactoryCore GetFactoryInstanceForEntityType(Type entityType, IElementCreatorCore creator)
		{
			if((entityType == null) || !typeof(IEntityCore).IsAssignableFrom(entityType) || entityType.IsAbstract)
			{
				return null;
			}
			return creator.GetFactory(entityType);
		}

		/// <summary>Creates the key of the delegate cache for the lambda specified. A lambda which reads a closure gets a key of its own, so its
		/// delegate is never reused for another lambda.</summary>
		/// <param name="toCreateKeyFor">The lambda.</param>
		/// <returns>the key</returns>
		public static string CreateKeyForExpression(LambdaExpression toCreateKeyFor)
		{
			// an empty key means the tree holds a captured local: no key, so one which is never found again
			string key = new SimpleExpressionTreeKeyCreator(null).CreateKeyFromExpression(toCreateKeyFor);
			return (key.Length == 0) ? Guid.NewGuid().ToString() : key;
		}

		/// <summary>Gets the entity made of the values of a row the pre-projection data specified points at.</summary>
		/// <param name="values">The values of the row.</param>
		/// <param name="preProjectionData">The pre-projection data: the entity type and the indices of its field values in the row.</param>
		/// <returns>the entity, or null if all its values are null</returns>
		public static IEntityCore PreProjectProjectDataToEntityInstance(object[] values, EntityPreProjectionData preProjectionData)
		{
			var fields = preProjectionData.Factory.CreateFields();
			bool allNull = true;
			for(int i = 0; i < preProjectionData.FieldIndices.Count; i++)
			{
				object value = values[preProjectionData.FieldIndices[i]];
				if((value == null) || (value == DBNull.Value))
				{
					continue;
				}
				allNull = false;
				fields.SetCurrentValue(i, value);
			}
			if(allNull)
			{
				return null;
			}
			var toReturn = ((IEntityFactory)preProjectionData.Factory).Create((IEntityFields)fields);
			toReturn.IsNew = false;
			return toReturn;
		}

		/// <summary>Gets the element creator of the generated code the provider of the query specified uses.</summary>
		/// <param name="source">The query.</param>
		/// <returns>the element creator</returns>
		/// <exception cref="ORMQueryConstructionException">when the query isn't a query of this provider</exception>
		public static IElementCreatorCore GetElementCreator(IQueryable source)
		{
			var provider = source.Provider as EldeRiaProProviderBase;
			if(provider == null)
			{
				throw new ORMQueryConstructionException("The query isn't a query of the LINQ provider: it has no element creator.");
			}
			return provider.Creator;
		}

		/// <summary>Clones the field specified.</summary>
		public static IEntityFieldCore CloneField(IEntityFieldCore toClone)
		{
			return toClone.Clone();
		}

		/// <summary>Clones the field specified.</summary>
		/// <param name="toClone">The field.</param>
		/// <param name="resetObjectAlias">if set to <c>true</c> the clone has no object alias (the caller gives it the alias of the set it's read from).</param>
		/// <returns>the clone</returns>
		public static IEntityFieldCore CloneField(IEntityFieldCore toClone, bool resetObjectAlias)
		{
			var toReturn = toClone.Clone();
			if(resetObjectAlias)
			{
				toReturn.ObjectAlias = string.Empty;
			}
			return toReturn;
		}

		/// <summary>Gets the fields the projection specified selects: the fields of a value list, or the fields of the entity of an entity projection
		/// (with the alias of the projection).</summary>
		/// <param name="projection">The projection, can be null.</param>
		/// <param name="creator">The element creator of the generated code.</param>
		/// <returns>the fields, empty if there's no projection</returns>
		public static List<IEntityFieldCore> GetAllFieldsFromProjection(ProjectionDefinition projection, IElementCreatorCore creator)
		{
			var toReturn = new List<IEntityFieldCore>();
			var asValueList = projection as ValueListProjectionDefinition;
			if(asValueList != null)
			{
				toReturn.AddRange(asValueList.QueryElements);
				return toReturn;
			}
			var asEntityProjection = projection as EntityProjectionDefinition;
			if(asEntityProjection != null)
			{
				var fields = GetFactoryInstanceForEntityType(asEntityProjection.TypeOfEntity, creator).CreateFields();
				for(int i = 0; i < fields.Count; i++)
				{
					var field = fields[i];
					field.ObjectAlias = (asEntityProjection.Alias == null) ? string.Empty : asEntityProjection.Alias.AliasString;
					toReturn.Add(field);
				}
			}
			return toReturn;
		}

		/// <summary>Gets the first field of the projection specified.</summary>
		/// <param name="projection">The projection.</param>
		/// <param name="creator">The element creator of the generated code.</param>
		/// <returns>the field, or null if the projection has none</returns>
		public static IEntityFieldCore GetFirstFieldInProjection(ProjectionDefinition projection, IElementCreatorCore creator)
		{
			return GetAllFieldsFromProjection(projection, creator).FirstOrDefault();
		}

		/// <summary>Gets a field of the entity type specified which can stand for its rows in a select list: the first primary key field, else the first field.</summary>
		/// <param name="entityType">The entity type.</param>
		/// <param name="creator">The element creator of the generated code.</param>
		/// <returns>the field</returns>
		public static IEntityFieldCore ObtainValidFieldFromEntity(Type entityType, IElementCreatorCore creator)
		{
			var fields = GetFactoryInstanceForEntityType(entityType, creator).CreateFields();
			return (fields.PrimaryKeyFields.Count > 0) ? (IEntityFieldCore)fields.PrimaryKeyFields[0] : fields[0];
		}

		/// <summary>Makes a derived table of the query specified: its projection (the fields of its entities if it has none), filter, relations, sorter,
		/// group by and limit, under the alias specified.</summary>
		/// <param name="toWrap">The query.</param>
		/// <param name="alias">The alias of the derived table.</param>
		/// <param name="generatedCodeElementCreator">The element creator of the generated code.</param>
		/// <param name="trackedMappings">The mappings shared by the passes.</param>
		/// <param name="frameworkElementCreator">The query object factory.</param>
		/// <returns>the derived table</returns>
		public static DerivedTableDefinition CreateDerivedTable(QueryExpression toWrap, string alias, IElementCreatorCore generatedCodeElementCreator, MappingTracker trackedMappings,
																ITemplateGroupSpecificCreator frameworkElementCreator)
		{
			toWrap.InsertProjectionIfEmpty(toWrap.Alias, frameworkElementCreator);
			var fields = GetAllFieldsFromProjection(toWrap.Projection, generatedCodeElementCreator);
			return new DerivedTableDefinition(fields.ToArray(), null, alias, toWrap.FilterToUse, toWrap.RelationsToUse, toWrap.SorterToUse, toWrap.GroupByToUse,
											  toWrap.RowsToTake, toWrap.AllowDuplicates);
		}

		/// <summary>Gets a clone of the first field of the projection specified which has no aggregate function applied, to apply an aggregate on
		/// (e.g. a count of the rows).</summary>
		/// <param name="projection">The projection.</param>
		/// <param name="creator">The element creator of the generated code.</param>
		/// <returns>the clone, or null if the projection has no such field</returns>
		public static IEntityFieldCore GrabFirstUsuableFieldInProjection(ProjectionDefinition projection, IElementCreatorCore creator)
		{
			var toReturn = GetAllFieldsFromProjection(projection, creator).FirstOrDefault(f => f.AggregateFunctionToApply == AggregateFunction.None);
			return (toReturn == null) ? null : toReturn.Clone();
		}

		/// <summary>Makes the handled expression specified a parameter value of a database function call: a constant gives its value, a field its
		/// field object, an expression its expression object, a filter its predicate (wrapped).</summary>
		/// <param name="toConvert">The handled expression.</param>
		/// <param name="frameworkElementCreator">The query object factory.</param>
		/// <param name="functionMappings">The function mappings.</param>
		/// <returns>the parameter value</returns>
		/// <exception cref="ORMQueryConstructionException">if the expression can't be a parameter of a function call</exception>
		public static object CreateUsableDbFunctionCallParameterValue(Expression toConvert, ITemplateGroupSpecificCreator frameworkElementCreator,
																	  FunctionMappingsContainer functionMappings)
		{
			toConvert = toConvert.RemoveConvertExpressionWrappers();
			switch(toConvert.NodeType)
			{
				case ExpressionType.Constant:
					return ((ConstantExpression)toConvert).Value;
				case (ExpressionType)EldeRiaProExpressionType.EntityField:
					return ((EntityFieldExpression)toConvert).FieldObject;
				case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
					return ((EldeRiaProExpressionExpression)toConvert).ExpressionObject;
				case (ExpressionType)EldeRiaProExpressionType.Filter:
					return new PredicateWrapper(((FilterExpression)toConvert).PredicateElement);
				default:
					throw new ORMQueryConstructionException(string.Format("The expression '{0}' can't be a parameter of a database function call.", SafeExpressionToString(toConvert)));
			}
		}

		/// <summary>Adds the field specified to the projection specified, unless a field with that name and alias is in it already.</summary>
		public static void AddFieldToProjectionIfNotPresent(IEntityFieldCore toAdd, ProjectionDefinition projection, IElementCreatorCore creator)
		{
			var valueListProjection = projection as ValueListProjectionDefinition;
			if(valueListProjection == null)
			{
				return;
			}
			if(valueListProjection.QueryElements.Any(f => (f.Name == toAdd.Name) && (f.ObjectAlias == toAdd.ObjectAlias) && (f.ContainingObjectName == toAdd.ContainingObjectName)))
			{
				return;
			}
			valueListProjection.AddFieldToProjection(toAdd);
		}

		/// <summary>Adds the elements of the handled expression specified to the projection list specified.</summary>
		private static void AddToProjectionList(ProjectionListExpression list, string name, Expression toAdd, ITemplateGroupSpecificCreator frameworkElementCreator)
		{
			toAdd = toAdd.RemoveConvertExpressionWrappers();
			switch(toAdd.NodeType)
			{
				case (ExpressionType)EldeRiaProExpressionType.EntityField:
					list.AddElement(name, ((EntityFieldExpression)toAdd).FieldObject);
					return;
				case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
					list.AddElement(name, frameworkElementCreator.CreateExpressionField(((EldeRiaProExpressionExpression)toAdd).ExpressionObject, toAdd.Type));
					return;
				case (ExpressionType)EldeRiaProExpressionType.ProjectionList:
					var asList = (ProjectionListExpression)toAdd;
					foreach(var element in asList.ListElements)
					{
						list.AddElement(asList.ElementsPerName.FirstOrDefault(p => p.Value == element).Key, element);
					}
					return;
				case ExpressionType.New:
					var asNew = (NewExpression)toAdd;
					for(int i = 0; i < asNew.Arguments.Count; i++)
					{
						AddToProjectionList(list, asNew.Members == null ? string.Empty : asNew.Members[i].Name, asNew.Arguments[i], frameworkElementCreator);
					}
					return;
				case ExpressionType.MemberInit:
					var asMemberInit = (MemberInitExpression)toAdd;
					AddToProjectionList(list, name, asMemberInit.NewExpression, frameworkElementCreator);
					foreach(var binding in asMemberInit.Bindings.OfType<MemberAssignment>())
					{
						AddToProjectionList(list, binding.Member.Name, binding.Expression, frameworkElementCreator);
					}
					return;
				default:
					throw new ORMQueryConstructionException(string.Format("The expression '{0}' can't be an element of a projection.", SafeExpressionToString(toAdd)));
			}
		}

		/// <summary>Returns the filter specified without the predicates specified.</summary>
		/// <param name="toRemove">The predicates to remove.</param>
		/// <param name="filter">The filter.</param>
		/// <returns>a new filter with the other predicates, joined with AND</returns>
		public static IPredicateExpression RemovePredicatesFromFilter(List<IPredicate> toRemove, IPredicateExpression filter)
		{
			var toReturn = new PredicateExpression();
			if(filter == null)
			{
				return toReturn;
			}
			foreach(var element in filter)
			{
				var predicate = element.Contents as IPredicate;
				if((predicate == null) || toRemove.Contains(predicate))
				{
					continue;
				}
				toReturn.AddWithAnd(predicate);
			}
			return toReturn;
		}

		/// <summary>Makes the list of elements of a projection of the handled expression specified: a field, an expression object (made into an
		/// expression field), or a construction of a type (new / member init) of those, each element under the name of the member it fills.</summary>
		/// <param name="toCoerce">The handled expression.</param>
		/// <param name="generatedCodeElementCreator">The element creator of the generated code.</param>
		/// <param name="frameworkElementCreator">The query object factory.</param>
		/// <param name="trackedMappings">The mappings shared by the passes.</param>
		/// <param name="functionMappings">The function mappings.</param>
		/// <returns>the projection list</returns>
		/// <exception cref="ORMQueryConstructionException">if an element of the expression can't be a projection element</exception>
		public static ProjectionListExpression CoerceLinqExpressionToProjectionListExpression(Expression toCoerce, IElementCreatorCore generatedCodeElementCreator,
							ITemplateGroupSpecificCreator frameworkElementCreator, MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
		{
			var asList = toCoerce as ProjectionListExpression;
			if(asList != null)
			{
				return asList;
			}
			var toReturn = new ProjectionListExpression(toCoerce.Type);
			AddToProjectionList(toReturn, string.Empty, toCoerce, frameworkElementCreator);
			return toReturn;
		}

		/// <summary>Checks whether the join specified is a complete query, i.e. its result has to be projected.</summary>
		public static bool CheckifJoinIsFullQuery(JoinExpression toCheck)
		{
			return toCheck.ResultProjection != null;
		}
	}
}
