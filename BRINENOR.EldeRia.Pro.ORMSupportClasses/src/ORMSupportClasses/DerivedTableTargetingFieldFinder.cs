using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// QueryApiObjectTraverser implementation specialized in finding fields 
	/// in known derived tables' field lists.
	/// </summary>
	public class DerivedTableTargetingFieldFinder : QueryApiObjectTraverser
	{
	    #region Class Member Declarations
        private readonly Dictionary<IEntityFieldCore, DerivedTableFieldPresence> _fieldsFound;
        /// <summary>
        /// Despite the name, each value holds the field aliases exposed by the derived table stored
        /// under that key, not aliases of tables.
        /// </summary>
        private readonly Dictionary<string, UniqueList<string>> _aliasesOfDerivedTablesWithFieldLists;
        private readonly Dictionary<string, DerivedTableDefinition> _derivedTablePerAlias;
        private readonly Dictionary<IEntityFieldCore, DerivedTableDefinition> _derivedTablePerField;
        private readonly bool _testOnFieldAliasAsWell;
	    #endregion

        #region Class Interface
		/// <summary>
		/// CTor. 
		/// </summary>
		/// <param name="knownDerivedTables">enumerable set of DerivedTableDefinition objects</param>
		/// <param name="testOnFieldAliasAsWell">If set to true, found fields are searched in the derived table roster
		/// using the field name and the field alias. If false, they're searched using the field name only</param>
		public DerivedTableTargetingFieldFinder(IEnumerable<DerivedTableDefinition> knownDerivedTables, bool testOnFieldAliasAsWell)
		{
			_fieldsFound = new Dictionary<IEntityFieldCore, DerivedTableFieldPresence>();
			_aliasesOfDerivedTablesWithFieldLists = new Dictionary<string, UniqueList<string>>();
			_derivedTablePerAlias = new Dictionary<string, DerivedTableDefinition>();
			_derivedTablePerField = new Dictionary<IEntityFieldCore, DerivedTableDefinition>();
			_testOnFieldAliasAsWell = testOnFieldAliasAsWell;

            // read out the names of the fields for the derived tables with field lists
            UniqueList<string> currentFieldSet;
		    // A derived table whose alias was already seen is skipped, so the first definition
		    // with a given alias wins and later duplicates are ignored.
		    foreach(DerivedTableDefinition derivedTableDefinition in knownDerivedTables)
            {
                if(!_derivedTablePerAlias.ContainsKey(derivedTableDefinition.Alias))
                {
                    currentFieldSet = new UniqueList<string>();
                    for(int i = 0; i < derivedTableDefinition.FieldCount; i++)
                    {
                        // The field list holds the aliases of the derived table's fields, since
                        // those are the names the outer query sees as columns.
                        currentFieldSet.Add(derivedTableDefinition.GetEntityFieldCore(i).Alias);
                    }
                    _aliasesOfDerivedTablesWithFieldLists.Add(derivedTableDefinition.Alias, currentFieldSet);
                    _derivedTablePerAlias.Add(derivedTableDefinition.Alias, derivedTableDefinition);
                }
            }
		}


		/// <summary>
		/// Traverses the array of fields passed to it, by calling Traverse on each field in the array.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="selectListAlias">The selectList alias.</param>
		public virtual void Traverse(IEntityFieldCore[] fields, string selectListAlias)
		{
			if(fields == null)
			{
				return;
			}

			string objectAlias;
			foreach(IEntityFieldCore field in fields)
			{
				objectAlias = field.ObjectAlias;
				// A field without its own object alias is taken to belong to the select list's
				// alias, so bare fields in a projection still match a derived table.
				if(objectAlias.Length <= 0)
				{
					objectAlias = selectListAlias;
				}
				Traverse(field, objectAlias);
			}
		}


		/// <summary>
		/// Traverses the object passed in
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(object objectToTraverse)
		{
			// check if we have derived tables with known field lists. If not, we don't have to start traversing.
			if(_aliasesOfDerivedTablesWithFieldLists.Count <= 0)
			{
				return;
			}
            base.Traverse(objectToTraverse);
		}


		/// <summary>
		/// Traverses the Fieldobject passed in
		/// </summary>
		/// <param name="field">The field object to traverse.</param>
		public override void Traverse(IEntityFieldCore field)
		{
			if(field == null)
			{
				return;
			}
            
			Traverse(field, field.ObjectAlias);
		}


		/// <summary>
		/// Traverses the Fieldobject passed in
		/// </summary>
		/// <param name="field">The field object to traverse.</param>
		/// <param name="objectAlias">The object alias to use.</param>
		protected virtual void Traverse(IEntityFieldCore field, string objectAlias)
		{
			if(field == null)
			{
				return;
			}

            UniqueList<string> derivedTableAliases;
            // Only fields whose object alias names a known derived table are recorded; all others
            // are passed on to the base traversal untouched.
            if(_aliasesOfDerivedTablesWithFieldLists.TryGetValue(objectAlias, out derivedTableAliases))
            {
                // objectAlias is an alias of a derived table with a field list. Check if the field's name or alias is
                // known in the field list
                DerivedTableFieldPresence presence = DerivedTableFieldPresence.NotFound;

                // A name match counts only when no expression is applied, because a field wrapped
                // in an expression no longer maps directly to the derived table column.
                if(derivedTableAliases.Contains(field.Name) && field.ExpressionToApply == null)
                {
                    presence = DerivedTableFieldPresence.PresentWithName;
                }
                else
                {
                    // check if the derived table definition has to be checked for the field's alias, in that case, check it
                    if(derivedTableAliases.Contains(field.Alias) && _testOnFieldAliasAsWell)
                    {
                        presence = DerivedTableFieldPresence.PresentWithAlias;
                    }
                }
                // save presence flag
                _fieldsFound[field] = presence;
                // This lookup cannot fail, because the constructor fills both dictionaries under
                // the same aliases.
                _derivedTablePerField[field] = _derivedTablePerAlias[objectAlias];
            }
			// The base traversal still runs for every field, matched or not, so nested parts of
			// the field are visited too.
			base.Traverse(field);
		}


		/// <summary>
		/// Traverses a field used in a predicate.
		/// </summary>
		/// <param name="field">The field object to traverse.</param>
		/// <param name="objectAlias">The object alias to use. If empty, the field's own object alias is used.</param>
		public override void TraversePredicateField(IEntityFieldCore field, string objectAlias)
		{
			if(field == null)
				return;

			string fieldObjectAlias = objectAlias;
			// A null or empty alias from the predicate falls back to the field's own object alias.
			if(string.IsNullOrEmpty(fieldObjectAlias))
			{
				fieldObjectAlias = field.ObjectAlias;
			}

            Traverse(field, fieldObjectAlias);
		}
        #endregion

        #region Properties
        /// <summary>
        /// Gets the fields found, which are found in a derived table with a known field list. 
        /// </summary>
        public Dictionary<IEntityFieldCore, DerivedTableFieldPresence> FieldsFound
        {
            get { return _fieldsFound; }
        }

        /// <summary>
        /// Gets dictionary which maps a found field to the correct DerivedTableDefinition instance
        /// </summary>
        public Dictionary<IEntityFieldCore, DerivedTableDefinition> DerivedTablePerField
        {
            get { return _derivedTablePerField; }
        }
        #endregion
    }
}
