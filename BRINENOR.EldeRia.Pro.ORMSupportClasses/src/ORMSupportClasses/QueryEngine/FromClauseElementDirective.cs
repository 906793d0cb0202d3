using System;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// A directive for an element in a FROM clause: a table hint or a temporal table predicate. Rendered by the database specific creator.
	/// </summary>
	[Serializable]
	public class FromClauseElementDirective
	{
		#region Class Member Declarations
		private readonly FromClauseElementDirectiveType _directiveType;
		private readonly TemporalTablePredicateType _predicateType;
		private readonly string _directive;
		private readonly List<DateTime> _arguments;
		#endregion


		#region Class Constructors
		/// <summary>
		/// CTor for a table hint directive.
		/// </summary>
		/// <param name="tableHint">The table hint, e.g. NOLOCK.</param>
		public FromClauseElementDirective(string tableHint)
		{
			_directiveType = FromClauseElementDirectiveType.IdentifierTableHint;
			_directive = tableHint;
		}


		/// <summary>
		/// CTor for a temporal table predicate directive.
		/// </summary>
		/// <param name="directiveType">Type of the directive: TemporalTablePredicate or TemporalTablePredicateCurrent.</param>
		/// <param name="predicateType">Type of the temporal predicate.</param>
		/// <param name="directive">The directive, with {n} placeholders for the arguments, e.g. "AS OF {0}".</param>
		/// <param name="arguments">The arguments.</param>
		public FromClauseElementDirective(FromClauseElementDirectiveType directiveType, TemporalTablePredicateType predicateType, string directive, params DateTime[] arguments)
		{
			_directiveType = directiveType;
			_predicateType = predicateType;
			_directive = directive;
			_arguments = arguments == null ? new List<DateTime>() : new List<DateTime>(arguments);
		}
		#endregion


		#region Class Method Declarations
		/// <summary>
		/// Produces the query text of this directive with the creator specified.
		/// </summary>
		/// <param name="creator">The creator.</param>
		/// <param name="parameters">The parameters created for the text, or null if none.</param>
		/// <returns>the query text</returns>
		public string ToQueryText(IDbSpecificCreator creator, out List<DbParameter> parameters)
		{
			parameters = null;
			if(this._directiveType == FromClauseElementDirectiveType.IdentifierTableHint)
			{
				return this._directive ?? string.Empty;
			}
			return creator.CreateTemporalTablePredicate(this._predicateType, this._directive, this._arguments, out parameters);
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the type of this directive.
		/// </summary>
		public FromClauseElementDirectiveType DirectiveType
		{
			get { return this._directiveType; }
		}
		#endregion
	}
}
