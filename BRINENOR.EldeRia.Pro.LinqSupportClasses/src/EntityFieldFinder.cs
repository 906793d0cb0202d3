using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Traverser class which collects all encountered IEntityFieldCore objects
	/// </summary>
	public class EntityFieldFinder : QueryApiObjectTraverser
	{
		#region Class Member Declarations
		private readonly HashSet<BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFieldCore> _fieldsFound;
		private readonly Stack<HashSet<string>> _aliasesToIgnore;
		#endregion


		#region Class Member Methods

		/// <summary>
		/// CTor
		/// </summary>
		public EntityFieldFinder()
		{
			_fieldsFound = new HashSet<BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFieldCore>();
			_aliasesToIgnore = new Stack<HashSet<string>>();
		}


		/// <summary>
		/// Traverses the specified scalar query expression to produce a list of entity fields to add to a query
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(BRINENOR.EldeRia.Pro.ORMSupportClasses.IScalarQueryExpression objectToTraverse)
		{
			AliasFinder selectFieldFinder = new AliasFinder();
			selectFieldFinder.Traverse(objectToTraverse.SelectField);
			selectFieldFinder.Traverse(objectToTraverse.RelationsToUse);
			
			AliasFinder filterFinder = new AliasFinder();
			filterFinder.Traverse(objectToTraverse.FilterToUse);

			// Aliases found in both the select side (field and relations) and the filter are
			// pushed as one scope, so fields using them are skipped while this scalar query is
			// traversed.
			HashSet<string> intersection = new HashSet<string>(selectFieldFinder.AliasesFound.Intersect(filterFinder.AliasesFound));
			if (intersection.Count > 0)
			{
				// Only non-empty sets are pushed, so the Pop below must use the same condition to
				// keep the stack balanced.
				_aliasesToIgnore.Push(intersection);
			}
			base.Traverse(objectToTraverse);
			if (intersection.Count > 0)
			{
				_aliasesToIgnore.Pop();
			}
		}


		/// <summary>
		/// Traverses the specified IEntityFieldCore object
		/// </summary>
		/// <param name="field">The object to traverse.</param>
		public override void Traverse(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFieldCore field)
		{
			bool ignoreField = false;
			// Every scope on the stack is checked, so aliases ignored by an outer scalar query
			// also hide fields inside nested ones.
			foreach (HashSet<string> aliasesToIgnore in _aliasesToIgnore)
			{
				if (aliasesToIgnore.Contains(field.ObjectAlias))
				{
					ignoreField = true;
					break;
				}
			}
			if (!ignoreField)
			{
				_fieldsFound.Add(field);
			}
			// The base traversal runs even for ignored fields, so nested objects of the field are
			// still visited.
			base.Traverse(field);
		}
		#endregion


		#region Class Property Definitions
		/// <summary>
		/// Gets the collected fields.
		/// </summary>
		public HashSet<BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFieldCore> FieldsFound
		{
			get { return _fieldsFound; }
		}
		#endregion
	}
}
