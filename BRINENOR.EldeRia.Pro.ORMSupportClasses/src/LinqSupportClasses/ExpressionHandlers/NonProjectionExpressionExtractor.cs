using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// ExpressionHandler implementation which extracts non-projection related set expressions, like Where and OrderBy, from a LINQ
	/// expression tree and swaps them with a SourceExpression instance, present in the tree already. This class can for example
	/// be used to extract both Where and OrderBy clauses in a LINQ query, and add those to the DynamicQueryEngine. These expression types
	/// are exposed by the FinalResultExpressionExtractor handler, which is called before this handler. This class can be used to
	/// further extract filters from the expression, by listing the filter types to extract
	/// </summary>
	/// <remarks>This is a horrible implementation which has too many rules to work properly. The idea now is to let this
	/// class extract everything but specify query parts which have to be ignored for extraction (like the left side of a join)</remarks>
	public class NonProjectionExpressionExtractor : GenericExpressionHandler
	{
		#region Class Member Declarations
		private Stack<List<SetExpression>> _extractedExpressions;
		private readonly List<SetExpression> _mergedExtractedExpressions;
		private bool _selectWithProjectionSeen;
		private Stack<bool> _nonExtractableScopeSeen;
		private Stack<bool> _selectWithProjectionSeenInBranch;
		private Stack<bool> _joinSeenInBranch;
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// The extracted expressions, after a call to ExtractExpressions
		/// </summary>
		public List<SetExpression> ExtractedExpressions
		{
			get { return _mergedExtractedExpressions; }
		}

		/// <summary>
		///  Set to true if Select with Projections has been encountered during expression handling.
		///  Result is undefined when the handler was not yet called.
		/// </summary>
		public bool SelectWithProjectionSeen
		{
			get { return _selectWithProjectionSeen; }
		}

		/// <summary>
		/// Sets a value indicating whether this expression extracter should extract WhereClauses.
		/// </summary>
		/// <value><c>true</c> if extract WHERE clauses; otherwise, <c>false</c>.</value>
		public bool ExtractWhereClauses { get; set; }

		/// <summary>
		/// Sets a value indicating whether this expression extracter should extract SortClauses.
		/// </summary>
		/// <value><c>true</c> if extract Sort clauses; otherwise, <c>false</c>.</value>
		public bool ExtractSortClauses { get; set; }
		
		/// <summary>
		/// Sets a value indicating whether this expression extracter should stop the traversal after the topmost join has been encountered. 
		/// </summary>
		/// <value><c>true</c> if extraction stops at the first join; otherwise, <c>false</c>.</value>
		public bool StopAtFirstJoin { get; set; }

		/// <summary>
		/// When set to true, all WHERE clauses are extracted which can be extracted, otherwise after a *Defaultifempty* first branch node which might contain a left join
		/// the rest of the query is not extracted anymore. 
		/// </summary>
		public bool ExtractAllWhereClauses { get; set; }
		#endregion


		/// <summary>
		/// CTor 
		/// </summary>
		/// <param name="generatedCodeElementCreator">The generated code element creator.</param>
		/// <param name="frameworkElementCreator">The framework element creator.</param>
		/// <param name="trackedMappings">The tracked mappings.</param>
		/// <param name="functionMappings">The function mappings.</param>
		public NonProjectionExpressionExtractor(IElementCreatorCore generatedCodeElementCreator, 
												ITemplateGroupSpecificCreator frameworkElementCreator, 
												MappingTracker trackedMappings,
												FunctionMappingsContainer functionMappings) : 
			base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
			_mergedExtractedExpressions = new List<SetExpression>();
			this.ExtractSortClauses = true;
			this.ExtractWhereClauses = true;
			this.StopAtFirstJoin = false;
			this.ExtractAllWhereClauses = false;
			// Each stack starts with one entry, so Peek and the pop-then-push updates never meet
			// an empty stack at the top level.
			Init();
		}


		/// <summary>
		/// Initializes
		/// </summary>
		private void Init()
		{
			_extractedExpressions = new Stack<List<SetExpression>>();
			_nonExtractableScopeSeen = new Stack<bool>();
			_joinSeenInBranch = new Stack<bool>();
			_selectWithProjectionSeenInBranch = new Stack<bool>();
			_nonExtractableScopeSeen.Push(false);
			_joinSeenInBranch.Push(false);
			_selectWithProjectionSeenInBranch.Push(false);
			_extractedExpressions.Push(new List<SetExpression>());
		}


		/// <summary>
		/// Extract the expressions pointed at by the flags (i.e. WHERE and Sort clauses) which are now in this instance.
		/// </summary>
		/// <param name="toCrawl">To crawl.</param>
		/// <returns>A tree with the Set expressions extracted and replaced with SourceExpression instances.</returns>
		public Expression ExtractExpressions(Expression toCrawl)
		{
			// Resets the per-call state. The merged list is not cleared, so repeated calls on one
			// instance keep adding to ExtractedExpressions.
			_selectWithProjectionSeen = false;
			Init();
			Expression toReturn = this.HandleExpression(toCrawl);
			// Only the root list is left on the stack here; join handlers have already moved their
			// side lists into the merged list.
			_mergedExtractedExpressions.AddRange(_extractedExpressions.Pop());
			return toReturn;
		}
		
		/// <summary>
		/// Handles the default if empty expression. From this node onwards, extraction is halted in the default else clause in HandleWhereExpression.
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns>
		/// The expression tree.
		/// </returns>
		protected override Expression HandleDefaultIfEmptyExpression(DefaultIfEmptyExpression expressionToHandle)
		{
			// Replaces the top flag instead of pushing, so everything after this node in the same
			// scope counts as non-extractable for Where clauses, until the enclosing scope is
			// popped.
			_nonExtractableScopeSeen.Pop();
			_nonExtractableScopeSeen.Push(true);
			return base.HandleDefaultIfEmptyExpression(expressionToHandle);
		}

		/// <summary>
		/// Searches / extracts all set expressions in the projection, left side of join, right side of join.
		/// </summary>
		/// <param name="expressionToHandle">Expression to handle.</param>
		/// <returns>
		/// The expression tree.
		/// </returns>
		/// <exception cref="ExpressionHandlerException">When a fatal flaw in the expression tree was encountered</exception>
		protected override Expression HandleGroupJoinExpression(GroupJoinExpression expressionToHandle)
		{
			GroupJoinExpression toReturn = expressionToHandle;
			SetExpression newLeftSet = (SetExpression)this.HandleExpression(expressionToHandle.Left);
			// The right side of a group join runs in a non-extractable scope, so its Where clauses
			// stay in place unless ExtractAllWhereClauses is set; sort clauses are not affected by
			// this flag.
			_nonExtractableScopeSeen.Push(true);
			SetExpression newRightSet = (SetExpression)this.HandleExpression(expressionToHandle.Right);
			// Must pop exactly what was pushed above, otherwise later Where handling would read
			// the wrong scope flag.
			_nonExtractableScopeSeen.Pop();
			Expression newLeftSelector = this.HandleExpression(expressionToHandle.LeftSelector);
			Expression newRightSelector = this.HandleExpression(expressionToHandle.RightSelector);
			Expression newResultProjection = this.HandleExpression(expressionToHandle.ResultProjection);
			// A new node is built only when a child changed, so an unchanged subtree keeps its
			// instance identity.
			if((newLeftSet != expressionToHandle.Left) || ((newRightSet != expressionToHandle.Right) || ((newLeftSelector != expressionToHandle.LeftSelector) || ((newRightSelector != expressionToHandle.RightSelector) || (newResultProjection!=expressionToHandle.ResultProjection)))))
			{
				toReturn = new GroupJoinExpression(expressionToHandle.Type, newLeftSet, newRightSet, 
													LinqUtils.RemoveUnaryQuoteExpressionWrappers(newLeftSelector), 
													LinqUtils.RemoveUnaryQuoteExpressionWrappers(newRightSelector),
													(ProjectionExpression)newResultProjection) {
																	Alias = expressionToHandle.Alias, 
																	RequiresProjection = expressionToHandle.RequiresProjection, 
																	ContainedAliases = expressionToHandle.ContainedAliases,
																	UseProjectionInHandler = expressionToHandle.UseProjectionInHandler,
																	ExtractedExpressionsFromRightSide = expressionToHandle.ExtractedExpressionsFromRightSide,
																	UnionedQueries = expressionToHandle.UnionedQueries};
				// Runs only when a new instance was built, so stores that refer to the old group
				// join point at the replacement.
				TrackedMappings.UpdateGroupJoinInstanceInStores(toReturn);
			}
			return toReturn;
		}

		
		/// <summary>
		/// Extracts the currently supported set expressions (WHERE and Sortclause) of this expression for execution.
		/// </summary>
		/// <param name="expressionToHandle">Expression to handle.</param>
		/// <returns>
		/// The expression tree.
		/// </returns>
		/// <exception cref="ExpressionHandlerException">When a fatal flaw in the expression tree was encountered</exception>
		protected override Expression HandleWhereExpression(WhereExpression expressionToHandle)
		{
			// check if query is being unioned at it's root. Otherwise, don't extract the set expression
			if(expressionToHandle.UnionedQueriesSpecified)
			{
				// A Where on a unioned query is left in place and its source is not visited at
				// all.
				return expressionToHandle;
			}
			// only extract if:
			// - expression is not extraction locked
			// - extraction of where clauses is not switched off
			// - extraction has not been stopped because a join has been encountered
			// - Non-Extractable scope has not been encountered or ExtractAllWhereClauses flag is set to true
			if((!expressionToHandle.IsExtractionLocked) && 
				(this.ExtractWhereClauses) && 
				((!_joinSeenInBranch.Peek()) || ((_joinSeenInBranch.Peek()) && (!this.StopAtFirstJoin))) &&
				(!_nonExtractableScopeSeen.Peek() || this.ExtractAllWhereClauses))
			{
				// The source is handled first, so nested clauses are added to the list before this
				// one; the list therefore runs from innermost to outermost.
				WhereExpression toReturn = (WhereExpression)base.HandleWhereExpression(expressionToHandle);
				SetExpression toReturnSource = toReturn.Source;
				// The copy has no Source set, and quote wrappers are stripped from the filter so
				// it is a plain lambda.
				WhereExpression newWhereExpression = new WhereExpression(toReturn.Type) {
																			FilterLambda = (LambdaExpression)LinqUtils.RemoveUnaryQuoteExpressionWrappers(toReturn.FilterLambda),
																			Alias = toReturn.Alias, 
																			RequiresProjection = toReturn.RequiresProjection, 
																			ContainedAliases = toReturn.ContainedAliases,
																			UnionedQueries = toReturn.UnionedQueries};
				_extractedExpressions.Peek().Add(newWhereExpression);
				// Returning the source removes this Where from the tree, leaving its source in its
				// place.
				return toReturnSource;		// remove WHERE clause from parent
			}
			return base.HandleWhereExpression(expressionToHandle);
		}


		/// <summary>
		/// Handles the select expression for this expression handler. If the select expression has a projection, the expression isn't handled, but
		/// it is sticked to and processed normally. This allows easy extraction of relevant expressions for non-projected expression
		/// trees.
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns>
		/// The expression tree.
		/// </returns>
		/// <exception cref="ExpressionHandlerException">When a fatal flaw in the expression tree was encountered</exception>
		protected internal override Expression HandleSelectExpression(SelectExpression expressionToHandle)
		{
			// Sticky across the whole traversal: once any Select with a projection is seen, this
			// stays true until the next ExtractExpressions call resets it.
			_selectWithProjectionSeen |= (expressionToHandle.Projection!=null);
			// Pop then push replaces the top flag of the current branch scope, so the stack depth
			// stays balanced with the pushes done in HandleJoinExpression.
			_selectWithProjectionSeenInBranch.Pop();
			// A Select with a projection marks the current branch as non-extractable, unless its
			// source is a typed view; the flag is read when a join pops this branch's scope.
			_selectWithProjectionSeenInBranch.Push((expressionToHandle.Projection!=null) && (expressionToHandle.Source.NodeType!=(ExpressionType)EldeRiaProExpressionType.TypedView));
			// The Select node's source is handled here and its projection by the base handler, so
			// Where and sort clauses below a Select are visited as well.
			if(expressionToHandle.Source != null)
			{
				expressionToHandle.Source = (SetExpression)this.HandleExpression(expressionToHandle.Source);
			}
			return base.HandleSelectExpression(expressionToHandle);
		}


		/// <summary>
		/// Extracts all relevant expressions from the expression tree which is pointed at by this instance, sets the joinseen flag and handles the standard option. 
		/// </summary>
		/// <param name="expressionToHandle">Expression to handle.</param>
		/// <returns>
		/// The expression tree.
		/// </returns>
		/// <exception cref="ExpressionHandlerException">When a fatal flaw in the expression tree was encountered</exception>
		protected override Expression HandleJoinExpression(JoinExpression expressionToHandle)
		{
			// Marks the current, outer branch as having seen a join, which affects clauses handled
			// after this join returns when StopAtFirstJoin is set.
			_joinSeenInBranch.Pop();
			_joinSeenInBranch.Push(true);
			JoinExpression toReturn = expressionToHandle;
			
			// to prevent that the left set of the join is getting Set-lifted from the right set, we split the visit to the sets into two
			// parts, one left and one right. Extracted expressions of the left part are processed separately as well, to prevent them from
			// being extracted by the right part. The extracted expressions of the sets' left branches are discarded, the ones on the right
			// are set into the _extractedExpressions container. 
			_nonExtractableScopeSeen.Push(false);
			_selectWithProjectionSeenInBranch.Push(false);
			// Each join side collects into its own list, so clauses from the left side can't end
			// up in the list of the right side or of the enclosing scope.
			_extractedExpressions.Push(new List<SetExpression>());
			SetExpression newLeftSet = (SetExpression)this.HandleExpression(expressionToHandle.Left);
			// add the extracted expressions into the main container, but only if the node has no projection seen so far
			List<SetExpression> localExtractedExpressions = _extractedExpressions.Pop();
			// The three stacks must be popped in the reverse order of their pushes for each side,
			// or the depths get out of step.
			_nonExtractableScopeSeen.Pop();
			// the entire branch is part of a non-extractable scope if the branch contained a Select with projection.
			if(_selectWithProjectionSeenInBranch.Pop())
			{
				// revert to original expression tree: this branch can't be processed entirely (as the traversal can't pierce through the
				// nested cross projection query. Already extracted expressions of this branch have to be discarded as well.
				newLeftSet = expressionToHandle.Left;
			}
			else
			{
				// Clauses from a join side go straight into the merged result instead of into the
				// enclosing scope's list.
				_mergedExtractedExpressions.AddRange(localExtractedExpressions);
			}

			// same process, for the right side
			_nonExtractableScopeSeen.Push(false);
			_selectWithProjectionSeenInBranch.Push(false);
			_extractedExpressions.Push(new List<SetExpression>());
			SetExpression newRightSet = (SetExpression)this.HandleExpression(expressionToHandle.Right);
			// add the extracted expressions into the main container
			localExtractedExpressions = _extractedExpressions.Pop();
			_nonExtractableScopeSeen.Pop();
			// the entire branch is part of a non-extractable scope if the branch contained a Select with projection.
			if(_selectWithProjectionSeenInBranch.Pop())
			{
				// revert to original expression tree: this branch can't be processed entirely (as the traversal can't pierce through the
				// nested cross projection query)
				newRightSet = expressionToHandle.Right;
			}
			else
			{
				_mergedExtractedExpressions.AddRange(localExtractedExpressions);
			}
			Expression newLeftSelector = this.HandleExpression(expressionToHandle.LeftSelector);
			Expression newRightSelector = this.HandleExpression(expressionToHandle.RightSelector);
			Expression newResultProjection = this.HandleExpression(expressionToHandle.ResultProjection);
			// Same rule as the group join: rebuild only on a changed child, otherwise the original
			// instance is returned.
			if((newLeftSet != expressionToHandle.Left) || ((newRightSet != expressionToHandle.Right) || ((newLeftSelector != expressionToHandle.LeftSelector) || ((newRightSelector != expressionToHandle.RightSelector) || (newResultProjection!=expressionToHandle.ResultProjection)))))
			{
				toReturn = new JoinExpression(expressionToHandle.Type, 
												newLeftSet, 
												newRightSet, 
												(LambdaExpression)LinqUtils.RemoveUnaryQuoteExpressionWrappers(newLeftSelector), 
												(LambdaExpression)LinqUtils.RemoveUnaryQuoteExpressionWrappers(newRightSelector),
												(ProjectionExpression)newResultProjection, 
												expressionToHandle.HintForJoinType) {
																	Alias = expressionToHandle.Alias, 
																	RequiresProjection = expressionToHandle.RequiresProjection, 
																	ContainedAliases = expressionToHandle.ContainedAliases
																};
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Extracts the SortClause expression for execution
		/// </summary>
		/// <param name="expressionToHandle">Expression to handle.</param>
		/// <returns>
		/// The expression tree.
		/// </returns>
		/// <exception cref="ExpressionHandlerException">When a fatal flaw in the expression tree was encountered</exception>
		protected override Expression HandleSortClauseExpression(SortClauseExpression expressionToHandle)
		{
			// check if query is being unioned at it's root. Otherwise, don't extract the set expression
			if(expressionToHandle.UnionedQueriesSpecified)
			{
				// Same as for Where: a sort clause on a unioned query is neither extracted nor
				// visited further.
				return expressionToHandle;
			}
			// only extract if:
			// - sortclause extraction is activated
			// - expression is not extraction locked
			// - join has not been seen or it has been seen and we are not stopping at the first one
			if((this.ExtractSortClauses) && 
				(!expressionToHandle.IsExtractionLocked) && 
				((!_joinSeenInBranch.Peek()) || ((_joinSeenInBranch.Peek()) && (!this.StopAtFirstJoin))))
			{
				SortClauseExpression toReturn = (SortClauseExpression)base.HandleSortClauseExpression(expressionToHandle);
				SetExpression toReturnSource = toReturn.Source;
				// Unlike the Where copy, the sort copy keeps its Source.
				SortClauseExpression newSortClause = new SortClauseExpression(toReturn.Type, toReturn.OperatorToUse, toReturn.ElementToSortLambda) {
																			Source = toReturn.Source, 
																			Alias = toReturn.Alias, 
																			RequiresProjection = toReturn.RequiresProjection, 
																			ContainedAliases = toReturn.ContainedAliases};
				_extractedExpressions.Peek().Add(newSortClause);
				// The sort clause is removed from the tree by handing its source to the parent.
				return toReturnSource;		// remove sort clause from parent
			}
			return base.HandleSortClauseExpression(expressionToHandle);
		}
	}
}
