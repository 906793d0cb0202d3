using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Expression visitor which updates the alias string to a new alias string, for query pieces which are aliased with the old alias.
	/// </summary>
	public class AliasUpdater : QueryApiObjectTraverser
	{
		#region Class Member Declarations
		/// <summary>
		/// Both aliases are set by UpdateAlias before any traversal; the Traverse overrides read
		/// them without a null check.
		/// </summary>
		private SetAlias _oldAlias;
		private SetAlias _newAlias;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public AliasUpdater()
		{
		}



		/// <summary>
		/// Updates all aliased members in the given expression from oldAlias to newAlias and returns the passed in expressions with possible updated
		/// expressions.
		/// </summary>
		/// <param name="oldAlias">The old alias.</param>
		/// <param name="newAlias">The new alias.</param>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public void UpdateAlias(SetAlias oldAlias, SetAlias newAlias, object objectToTraverse)
		{
			_oldAlias = oldAlias;
			_newAlias = newAlias;
			this.Traverse(objectToTraverse);
		}
		

		/// <summary>
		/// <see cref="QueryApiObjectTraverser.Traverse(DerivedTableDefinition)"/>
		/// </summary>
		public override void Traverse(DerivedTableDefinition objectToTraverse)
		{
			if(null==objectToTraverse)
			{
				return;
			}
			// The children are visited before this table's own alias is renamed.
			base.Traverse(objectToTraverse);

			// update the alias string, if the old alias is used
			if(objectToTraverse.Alias == _oldAlias.AliasString)
			{
				objectToTraverse.Alias = _newAlias.AliasString;
			}
		}
		

		/// <summary>
		/// <see cref="QueryApiObjectTraverser.Traverse(IEntityFieldCore)"/>
		/// </summary>
		public override void Traverse(IEntityFieldCore field)
		{
			if(null == field)
			{
				return;
			}

			// The field is re-aliased before the base traversal, so the fields nested inside it
			// are visited after it has its new alias.
			ReAliasField(field);
			base.Traverse(field);		
		}


		/// <summary>
		/// <see cref="QueryApiObjectTraverser.Traverse(IRelationCollection)"/>
		/// </summary>
		public override void Traverse(IRelationCollection objectToTraverse)
		{
			if(null == objectToTraverse)
			{
				return;
			}
			base.Traverse(objectToTraverse);
			
			// assignment of aliases is done by the re-write visitor, which will only set aliases if the intermediate object doesn't have an alias. These
			// need to be updated separately as _oldAlias isn't always registered as an actual object in the tree. So update the relations which do have 
			// a reference to the oldAlias. 
			foreach(IRelation relation in objectToTraverse)
			{
				EntityRelation typedRelation = relation as EntityRelation;
				if(null == typedRelation)
				{
					continue;
				}
				// Both ends are checked on their own, so a relation with the old alias at both
				// ends gets the new alias at both ends.
				if(typedRelation.AliasStartEntity==_oldAlias.AliasString)
				{
					typedRelation.SetAliases(_newAlias.AliasString, typedRelation.AliasEndEntity);
				}
				if(typedRelation.AliasEndEntity==_oldAlias.AliasString)
				{
					typedRelation.SetAliases(typedRelation.AliasStartEntity, _newAlias.AliasString);
				}
			}
		}

		/// <summary>
		/// <see cref="QueryApiObjectTraverser.TraversePredicate(IPredicate)"/>
		/// </summary>
		public override void TraversePredicate(IPredicate objectToTraverse)
		{
			if(null == objectToTraverse)
			{
				return;
			}

			// the predicate is not aliased directly but via the fields in the predicate
			base.TraversePredicate(objectToTraverse);
			// This runs after the children are traversed, so the predicate's own alias string is
			// renamed last.
			objectToTraverse.ObjectAlias = this.GetCorrectAliasString(objectToTraverse.ObjectAlias);
		}


		/// <summary>
		/// <see cref="QueryApiObjectTraverser.Traverse(ISortExpression)"/>
		/// </summary>
		public override void Traverse(ISortExpression objectToTraverse)
		{
			if(null == objectToTraverse)
			{
				return;
			}
			// handle all expressions.
			for(int i = 0; i < objectToTraverse.Count; i++)
			{
				// The sort field is re-aliased through the field traversal, which also moves its
				// registration, and the clause's own alias string is renamed after that.
				this.Traverse(objectToTraverse[i].FieldToSortCore);
				objectToTraverse[i].ObjectAlias = this.GetCorrectAliasString(objectToTraverse[i].ObjectAlias);
			}
		}

		/// <summary>
		/// Correctly re-aliases the field given if the old alias is in the field's set of aliases, or the field is using the old alias
		/// as it's the field's ObjectAlias.
		/// </summary>
		/// <param name="fieldToRealias">The field to realias.</param>
		private void ReAliasField(IEntityFieldCore fieldToRealias)
		{
			if(null == fieldToRealias)
			{
				return;
			}

			// A field counts as using the old alias if it is registered with it or if its
			// ObjectAlias string is equal to it.
			if(_oldAlias.ContainsAliasedField(fieldToRealias) || (_oldAlias.AliasString == fieldToRealias.ObjectAlias))
			{
				// old alias is used, remove the field from old alias and let the new alias set the field's object alias.
				_oldAlias.RemoveField(fieldToRealias);
				// This also registers the field with the new alias, so later renames of the new
				// alias reach it.
				_newAlias.SetObjectAliasForField(fieldToRealias);
			}			
		}


		/// <summary>
		/// Gets the correct alias string for regular string members which can be aliased, like Predicate or SortClause.
		/// </summary>
		/// <param name="currentAliasString">The current alias string.</param>
		/// <returns>the correct alias string based on the current alias string.</returns>
		private string GetCorrectAliasString(string currentAliasString)
		{
			// Strings that do not match the old alias are returned unchanged.
			return (_oldAlias.AliasString == currentAliasString) ? _newAlias.AliasString : currentAliasString;			
		}
	}
}
