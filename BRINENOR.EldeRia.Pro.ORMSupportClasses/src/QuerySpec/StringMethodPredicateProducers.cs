using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which offers extension methods for the EldeRia Pro string methods on fields and expressions.
	/// </summary>
	public static class StringMethodPredicateProducers
	{
		#region IExpression extensions
		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the pattern provided. If parts of this
		/// expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. If the <i>escapeCharacter</i> parameter equals a character or
		/// the adapter being used supports contextual escape characters, a predicate like "field LIKE '[pattern]' ESCAPE '[ESC]'" is generated to
		/// construct precise wildcard patterns. </summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework:   <i>#</i>   for any character and   <i>%</i>   for any set of characters or no character.</param>
		/// <param name="escapeCharacter">If null, no escape character will be used. Ignored if query is executed on Microsoft Access or other databases which don't support LIKE ESCAPE.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate Like(this IExpression expression, string pattern, char? escapeCharacter = null)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			// The pattern is passed as given, with no wildcard added; a null pattern is not
			// checked here and is handed on to the factory.
			return PredicateFactoryMethods.CreateFieldLikePredicate(BlockFactory.CreateExpressionField(expression), pattern, escapeCharacter);
		}
		#endregion
		#region IEntityFieldCore extensions
		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the pattern provided. If parts of this
		/// expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. If the <i>escapeCharacter</i> parameter equals a character or
		/// the adapter being used supports contextual escape characters, a predicate like "field LIKE '[pattern]' ESCAPE '[ESC]'" is generated to
		/// construct precise wildcard patterns. </summary>
		/// <param name="field">The field to compare with the pattern.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework:   <i>#</i>   for any character and   <i>%</i>   for any set of characters or no character.</param>
		/// <param name="escapeCharacter">If null, no escape character will be used. Ignored if query is executed on Microsoft Access or other databases which don't support LIKE ESCAPE.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate Like(this IEntityFieldCore field, string pattern, char? escapeCharacter = null)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			// Same as the expression overload: the pattern is used as given, and a null
			// escapeCharacter means no ESCAPE clause.
			return PredicateFactoryMethods.CreateFieldLikePredicate(field, pattern, escapeCharacter);
		}
		#endregion

		#region IExpression extensions

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the pattern provided to search
		/// if the string expression starts with the pattern specified. This operator is implemented internally as a LIKE predicate with the '%' appended to
		/// the pattern.
		/// If parts of this expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. If the <i>escapeCharacter</i> parameter equals a character or
		/// the adapter being used supports contextual escape characters, a predicate like "field LIKE '[pattern]' ESCAPE '[ESC]'" is generated to
		/// construct precise wildcard patterns. </summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework:   <i>#</i>   for any character and   <i>%</i>   for any set of characters or no character.</param>
		/// <param name="escapeCharacter">If null, no escape character will be used. Ignored if query is executed on Microsoft Access or other databases which don't support LIKE ESCAPE.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate StartsWith(this IExpression expression, string pattern, char? escapeCharacter = null)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			// A "%" is appended, so pattern "ab" becomes "ab%". Wildcards inside the pattern still
			// act as wildcards unless escaped.
			return PredicateFactoryMethods.CreateFieldLikePredicate(BlockFactory.CreateExpressionField(expression), pattern + "%", escapeCharacter);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the pattern provided to search
		/// if the string expression ends with the pattern specified. This operator is implemented internally as a LIKE predicate with the '%' prefixed to
		/// the pattern.
		/// If parts of this expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. If the <i>escapeCharacter</i> parameter equals a character or
		/// the adapter being used supports contextual escape characters, a predicate like "field LIKE '[pattern]' ESCAPE '[ESC]'" is generated to
		/// construct precise wildcard patterns. </summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework:   <i>#</i>   for any character and   <i>%</i>   for any set of characters or no character.</param>
		/// <param name="escapeCharacter">If null, no escape character will be used. Ignored if query is executed on Microsoft Access or other databases which don't support LIKE ESCAPE.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate EndsWith(this IExpression expression, string pattern, char? escapeCharacter = null)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			// A "%" is prefixed, so pattern "ab" becomes "%ab". A null pattern concatenates as
			// empty and gives "%", which matches any non-null value.
			return PredicateFactoryMethods.CreateFieldLikePredicate(BlockFactory.CreateExpressionField(expression), "%" + pattern, escapeCharacter);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the pattern provided to search
		/// if the string expression contains the pattern specified. This operator is implemented internally as a LIKE predicate with the '%' appended to
		/// the front and end of the pattern.
		/// If parts of this expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. </summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework:   <i>#</i>   for any character and   <i>%</i>   for any set of characters or no character.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate Contains(this IExpression expression, string pattern)
		{
			// Forwards with a null escape character, so no ESCAPE clause is generated.
			return Contains(expression, pattern, null);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this expression and the pattern provided to search
		/// if the string expression contains the pattern specified. This operator is implemented internally as a LIKE predicate with the '%' appended to
		/// the front and end of the pattern.
		/// If parts of this expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. If the <i>escapeCharacter</i> parameter equals a character or
		/// the adapter being used supports contextual escape characters, a predicate like "field LIKE '[pattern]' ESCAPE '[ESC]'" is generated to
		/// construct precise wildcard patterns. </summary>
		/// <param name="expression">The expression to use in the comparison predicate.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework: <i>#</i> for any character and <i>%</i> for any set of characters or no character.</param>
		/// <param name="escapeCharacter">If null, no escape character will be used. Ignored if query is executed on Microsoft Access or other databases which don't support LIKE ESCAPE.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate Contains(this IExpression expression, string pattern, char? escapeCharacter)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			// The pattern is wrapped in "%" on both sides, so "ab" becomes "%ab%". A null or empty
			// pattern yields "%%".
			return PredicateFactoryMethods.CreateFieldLikePredicate(BlockFactory.CreateExpressionField(expression), "%" + pattern + "%", escapeCharacter);
		}
		#endregion
		#region IEntityFieldCore extensions
		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the pattern provided. If parts of this
		/// expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. </summary>
		/// <param name="field">The field to compare with the pattern.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework:   <i>#</i>   for any character and   <i>%</i>   for any set of characters or no character.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate Contains(this IEntityFieldCore field, string pattern)
		{
			// Delegates to the three-argument overload with no escape character, so both overloads
			// build the same predicate.
			return Contains(field, pattern, null);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the pattern provided to search
		/// if the string expression contains the pattern specified. This operator is implemented internally as a LIKE predicate with the '%' appended to
		/// the front and end of the pattern.
		/// If parts of this expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. If the <i>escapeCharacter</i> parameter equals a character or
		/// the adapter being used supports contextual escape characters, a predicate like "field LIKE '[pattern]' ESCAPE '[ESC]'" is generated to
		/// construct precise wildcard patterns. </summary>
		/// <param name="field">The field to compare with the pattern.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework: '#' for any character and '%' for any set of characters or no character.</param>
		/// <param name="escapeCharacter">If null, no escape character will be used. Ignored if query is executed on Microsoft Access or other databases which don't support LIKE ESCAPE.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate Contains(this IEntityFieldCore field, string pattern, char? escapeCharacter)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			// "%" goes before and after the pattern, so "ab" becomes "%ab%". Literal % or # in the
			// pattern need escapeCharacter to be matched exactly.
			return PredicateFactoryMethods.CreateFieldLikePredicate(field, "%" + pattern + "%", escapeCharacter);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the pattern provided to search
		/// if the string expression starts with the pattern specified. This operator is implemented internally as a LIKE predicate with the '%' appended to
		/// the pattern.
		/// If parts of this expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. If the <i>escapeCharacter</i> parameter equals a character or
		/// the adapter being used supports contextual escape characters, a predicate like "field LIKE '[pattern]' ESCAPE '[ESC]'" is generated to
		/// construct precise wildcard patterns. </summary>
		/// <param name="field">The field to compare with the pattern.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework:   <i>#</i>   for any character and   <i>%</i>   for any set of characters or no character.</param>
		/// <param name="escapeCharacter">If null, no escape character will be used. Ignored if query is executed on Microsoft Access or other databases which don't support LIKE ESCAPE.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate StartsWith(this IEntityFieldCore field, string pattern, char? escapeCharacter = null)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			// Appending "%" turns "ab" into "ab%". The escape character applies only to characters
			// in the caller's pattern, not to the added wildcard.
			return PredicateFactoryMethods.CreateFieldLikePredicate(field, pattern + "%", escapeCharacter);
		}

		/// <summary> Creates an <see cref="IPredicate"/> instance which encapsules a comparison between this field and the pattern provided to search
		/// if the string expression ends with the pattern specified. This operator is implemented internally as a LIKE predicate with the '%' prefixed to
		/// the pattern.
		/// If parts of this expression do not have a table context, an inline equal() is generated. Otherwise the wildcards used in the pattern are
		/// converted to the dbms specific wildcards. The search is case insensitive. If the <i>escapeCharacter</i> parameter equals a character or
		/// the adapter being used supports contextual escape characters, a predicate like "field LIKE '[pattern]' ESCAPE '[ESC]'" is generated to
		/// construct precise wildcard patterns. </summary>
		/// <param name="field">The field to compare with the pattern.</param>.
		/// <param name="pattern">The pattern to search for, using the wildcards as defined by the EldeRia Pro runtime framework:   <i>#</i>   for any character and   <i>%</i>   for any set of characters or no character.</param>
		/// <param name="escapeCharacter">If null, no escape character will be used. Ignored if query is executed on Microsoft Access or other databases which don't support LIKE ESCAPE.</param>
		/// <returns>Found LIKE predicate</returns>
		public static FieldLikePredicate EndsWith(this IEntityFieldCore field, string pattern, char? escapeCharacter = null)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			// Prefixing "%" turns "ab" into "%ab". With a null pattern the string is just "%".
			return PredicateFactoryMethods.CreateFieldLikePredicate(field, "%" + pattern, escapeCharacter);
		}

		#endregion
	}
}
