using System;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// ExpressionHandler to be used to inject into the expressionhandler chain to correct alias of a reference to an entity/field
	/// into an alias which is detected by finding the first set in the chain. The set found is the set to pull the alias from, it
	/// might not be visited yet by this class. To make sure it is, the other class is used.
	/// </summary>
	public class AliasCorrector : GenericExpressionHandler
	{
		#region Class Member Declarations
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="generatedCodeElementCreator">generated code element creator</param>
		/// <param name="frameworkElementCreator">framework element creator</param>
		/// <param name="trackedMappings">tracked mappings object</param>
		/// <param name="functionMappings">contents of the FunctionMappings.config file</param>
		public AliasCorrector(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator, MappingTracker trackedMappings, FunctionMappingsContainer functionMappings) : 
						base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
		}


		#region Class Property Definitions
		#endregion

		#region Class Method Definitions

		/// <summary>
		/// Handles the handling of an expression of type EntityExpression
		/// </summary>
		/// <param name="expressionToHandle">expression to handle</param>
		/// <returns>expression handling result</returns>
		protected override Expression HandleEntityExpression(EntityExpression expressionToHandle)
		{
			// first correct the alias of the current expression.
			SetAlias correctedEntityAlias = expressionToHandle.Alias;
			// An empty alias is left as-is, and no lookup is done for it.
			if(!correctedEntityAlias.IsEmpty)
			{
				// The alias is overwritten on the expression itself, not on a copy. It must happen
				// before the base call so that this node is handled with the reachable alias.
				expressionToHandle.Alias = this.TrackedMappings.FindReachableAlias(correctedEntityAlias);
			}
			return base.HandleEntityExpression(expressionToHandle);
		}
		
		
		/// <summary>
		/// Handles the handling of an expression of type EntityFieldExpression
		/// </summary>
		/// <param name="expressionToHandle">expression to handle</param>
		/// <returns>expression handling result</returns>
		protected override Expression HandleEntityFieldExpression(EntityFieldExpression expressionToHandle)
		{
			// first correct the alias of the current expression.
			SetAlias correctedAliasOfSet = expressionToHandle.AliasOfContainingSet;
			// An empty containing-set alias is left as-is, and no lookup is done for it.
			if(!correctedAliasOfSet.IsEmpty)
			{
				// Same in-place rewrite as for entities. It must happen before the base call so
				// that this field is handled against the reachable set's alias.
				expressionToHandle.AliasOfContainingSet = this.TrackedMappings.FindReachableAlias(correctedAliasOfSet);
			}
			return base.HandleEntityFieldExpression(expressionToHandle);
		}


		/// <summary>
		/// Handles the handling of an expression of type EldeRiaProExpressionExpression
		/// </summary>
		/// <param name="expressionToHandle">expression to handle</param>
		/// <returns>expression handling result</returns>
		protected override Expression HandleEldeRiaProExpressionExpression(EldeRiaProExpressionExpression expressionToHandle)
		{
			// the scanner creates EldeRiaProExpressionExpression objects from the type information supplied, however these objects are linked to the set, which results
			// into newly created EntityFieldExpressions to have the alias specified. This alias is an alias which points directly to the entity being specified. As the alias
			// of the set is correct (it's selected already through the filterlambda/alias lambda/alias update) the aliases which are directly mapped to entities might not
			// be similar to the correct alias (e.g. the alias corrector was active on the above mentioned lambdas). This has to be corrected by this method first. Return value
			// is the expression to visit after this corrector has done its work.
			
			// scan expressionToHandle for an alias which we can look up. If it's found, is not empty and is not equal to the alias of the set referencing the field, create/return
			// a reference to an EntityFieldExpression which points at the alias of the set, otherwise let the EldeRiaProExpressionExpression expression handle the expression. 
			// Allowed alias strings are those found with the AliasFinder. If none are found, use the expressionToHandle as-is.
			Expression toReturn = null;
			// A new finder for each call keeps aliases from earlier expressions out of this
			// lookup.
			AliasFinder aliasFinder = new AliasFinder();
			aliasFinder.Traverse(expressionToHandle.ExpressionObject);
			// With zero aliases found, the expression is handled as-is.
			if(aliasFinder.AliasesFound.Count > 0)
			{
				// see if we can find the alias we have to use 
				string aliasToConvert = aliasFinder.AliasesFound.First();
				// Only the first alias found is used. Any further aliases in the expression are
				// not looked up here.
				SetAlias updatedSetAlias = this.TrackedMappings.FindReachableAlias(aliasToConvert);
				// Replace the expression only when a reachable alias exists and differs from the
				// found one. An empty result or an identical alias leaves the expression to the
				// base handler. The replacement field goes through a derived table under the
				// reachable set's alias and keeps the expression's type.
				if((!updatedSetAlias.IsEmpty) && (aliasToConvert != updatedSetAlias.AliasString))
				{
					// create a new EntityFieldExpression together with a derived table with a field referencing the field to point at the entity referenced by this 
					// expression.
					toReturn = new EntityFieldExpression(this.FrameworkElementCreator.CreateDerivedTableReferencingField(
											this.FrameworkElementCreator.CreateNewArtificialFieldName(), 
											updatedSetAlias, expressionToHandle.Type), expressionToHandle.Type, updatedSetAlias);
				}
			}
			// if the alias is correct or not found in the alias search, handle the expression itself
			if(toReturn == null)
			{
				// Reached when no alias was found, the reachable alias was empty, or it already
				// matched. The base handler then visits the original expression unchanged.
				toReturn = base.HandleEldeRiaProExpressionExpression(expressionToHandle);
			}
			return toReturn;
		}
		#endregion
	}
}
