// Part of the stand-in for SQL Server, which cannot run here: rewrites the T-SQL forms the SQL Server query engine emits and SQLite lacks.
// [bracket] quoting, ROW_NUMBER() OVER(...) paging and parameters (@name) are understood by SQLite as they are.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerOnSqlite
{
	/// <summary>
	/// Rewrites T-SQL statements of the SQL Server query engine into SQLite statements.
	/// </summary>
	internal static class TSqlRewriter
	{
		#region Class Member Declarations
		private static readonly Regex _topClause = new Regex(@"\bSELECT\s+(DISTINCT\s+)?TOP\s*(?:\(\s*(?<rows>\d+)\s*\)|(?<rows>\d+))(?<ties>\s+WITH\s+TIES)?\s+",
															 RegexOptions.IgnoreCase | RegexOptions.Compiled);
		private static readonly Regex _offsetFetch = new Regex(@"\s+OFFSET\s+(?<skip>\d+)\s+ROWS(?:\s+FETCH\s+NEXT\s+(?<take>\d+)\s+ROWS\s+ONLY)?\s*$",
															   RegexOptions.IgnoreCase | RegexOptions.Compiled);
		private static readonly Regex _outputAssignment = new Regex(@"^\s*SELECT\s+(?<parameter>@\w+)\s*=\s*(?<expression>.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
		private static readonly Regex _setOption = new Regex(@"^\s*SET\s+(ARITHABORT|NOCOUNT)\s+(ON|OFF)\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		private static readonly Regex _aggregateInSelectList = new Regex(@"\b(?<function>COUNT_BIG|COUNT|SUM|AVG|MIN|MAX)\s*\((?:\s*DISTINCT\s+)?(?<argument>[^()]*)\)\s+AS\s+\[(?<alias>[^\]]+)\]",
																		 RegexOptions.IgnoreCase | RegexOptions.Compiled);
		private static readonly Regex _columnReference = new Regex(@"^\s*\[(?<object>[^\]]+)\]\.\[(?<column>[^\]]+)\]\s*$", RegexOptions.Compiled);
		#endregion

		#region Class Methods
		/// <summary>
		/// Splits the command text specified into its statements (at the semicolons outside string literals and brackets), leaving out the SET
		/// options SQLite doesn't know (ARITHABORT, NOCOUNT).
		/// </summary>
		/// <param name="commandText">The command text.</param>
		/// <returns>the statements</returns>
		internal static List<string> SplitStatements(string commandText)
		{
			List<string> toReturn = new List<string>();
			StringBuilder current = new StringBuilder();
			bool inString = false, inBrackets = false;
			foreach(char c in commandText ?? string.Empty)
			{
				if((c == '\'') && !inBrackets)
				{
					inString = !inString;
				}
				else if((c == '[') && !inString)
				{
					inBrackets = true;
				}
				else if((c == ']') && !inString)
				{
					inBrackets = false;
				}
				if((c == ';') && !inString && !inBrackets)
				{
					AddStatement(toReturn, current.ToString());
					current.Clear();
					continue;
				}
				current.Append(c);
			}
			AddStatement(toReturn, current.ToString());
			return toReturn;
		}


		/// <summary>
		/// Checks whether the statement specified assigns an expression to an output parameter (SELECT @p=SCOPE_IDENTITY()).
		/// </summary>
		/// <param name="statement">The statement.</param>
		/// <param name="parameterName">Receives the name of the parameter.</param>
		/// <param name="selectExpression">Receives the SQLite statement which selects the value.</param>
		/// <returns>true if the statement is such an assignment</returns>
		internal static bool TryParseOutputAssignment(string statement, out string parameterName, out string selectExpression)
		{
			Match match = _outputAssignment.Match(statement);
			if(!match.Success || match.Groups["expression"].Value.Contains(","))
			{
				parameterName = null;
				selectExpression = null;
				return false;
			}
			parameterName = match.Groups["parameter"].Value;
			selectExpression = "SELECT " + Rewrite(match.Groups["expression"].Value);
			return true;
		}


		/// <summary>
		/// Rewrites the statement specified: TOP(n) becomes LIMIT n at the end of its SELECT, OFFSET n ROWS FETCH NEXT m ROWS ONLY becomes
		/// LIMIT m OFFSET n, SCOPE_IDENTITY() becomes last_insert_rowid() and COUNT_BIG( becomes COUNT(.
		/// </summary>
		/// <param name="statement">The T-SQL statement.</param>
		/// <returns>the SQLite statement</returns>
		/// <exception cref="NotSupportedException">for TOP ... WITH TIES, which SQLite can't express.</exception>
		internal static string Rewrite(string statement)
		{
			string toReturn = statement.Replace("SCOPE_IDENTITY()", "last_insert_rowid()");
			toReturn = Regex.Replace(toReturn, @"\bCOUNT_BIG\s*\(", "COUNT(", RegexOptions.IgnoreCase);
			toReturn = RewriteTopClauses(toReturn);
			Match offsetFetch = _offsetFetch.Match(toReturn);
			if(offsetFetch.Success)
			{
				string take = offsetFetch.Groups["take"].Success ? offsetFetch.Groups["take"].Value : "-1";
				toReturn = toReturn.Substring(0, offsetFetch.Index) + " LIMIT " + take + " OFFSET " + offsetFetch.Groups["skip"].Value;
			}
			return toReturn;
		}


		/// <summary>
		/// Finds the aggregates of the select list of the statement specified: the calls of COUNT, COUNT_BIG, SUM, AVG, MIN and MAX followed by
		/// the alias of their column, with the groups function, argument and alias.
		/// </summary>
		/// <param name="statement">The T-SQL statement.</param>
		/// <returns>the matches</returns>
		internal static MatchCollection FindAggregatesInSelectList(string statement)
		{
			return _aggregateInSelectList.Matches(statement);
		}


		/// <summary>
		/// Finds the table and the column the argument of an aggregate names: [object].[column], the object being a table or the alias the
		/// statement gives a table ([table] [alias]).
		/// </summary>
		/// <param name="statement">The statement.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="table">Receives the table.</param>
		/// <param name="column">Receives the column.</param>
		/// <returns>true if the argument is a column</returns>
		internal static bool TryFindColumn(string statement, string argument, out string table, out string column)
		{
			Match reference = _columnReference.Match(argument);
			string objectName = reference.Groups["object"].Value;
			Match aliased = Regex.Match(statement, @"\[(?<table>[^\]]+)\]\s+\[" + Regex.Escape(objectName) + @"\]");
			table = aliased.Success ? aliased.Groups["table"].Value : objectName;
			column = reference.Groups["column"].Value;
			return reference.Success;
		}


		/// <summary>
		/// Replaces each TOP clause by a LIMIT clause at the end of the SELECT it belongs to: before the parenthesis which closes the sub query,
		/// or at the end of the statement.
		/// </summary>
		private static string RewriteTopClauses(string statement)
		{
			string toReturn = statement;
			Match match = _topClause.Match(toReturn);
			while(match.Success)
			{
				if(match.Groups["ties"].Success)
				{
					throw new NotSupportedException("TOP ... WITH TIES can't be run on the SQLite stand-in.");
				}
				string selectKeyword = match.Groups[1].Success ? "SELECT DISTINCT " : "SELECT ";
				int endOfSelect = FindEndOfSelect(toReturn, match.Index);
				string limit = " LIMIT " + match.Groups["rows"].Value;
				toReturn = toReturn.Substring(0, endOfSelect) + limit + toReturn.Substring(endOfSelect);
				toReturn = toReturn.Substring(0, match.Index) + selectKeyword + toReturn.Substring(match.Index + match.Length);
				match = _topClause.Match(toReturn, match.Index + selectKeyword.Length);
			}
			return toReturn;
		}


		/// <summary>
		/// Finds the end of the SELECT starting at the index specified: the position of the parenthesis which closes the parenthesis it's in, or
		/// the end of the statement.
		/// </summary>
		private static int FindEndOfSelect(string statement, int selectIndex)
		{
			int depth = 0;
			bool inString = false, inBrackets = false;
			for(int i = selectIndex; i < statement.Length; i++)
			{
				char c = statement[i];
				if((c == '\'') && !inBrackets)
				{
					inString = !inString;
				}
				else if(!inString && (c == '['))
				{
					inBrackets = true;
				}
				else if(!inString && (c == ']'))
				{
					inBrackets = false;
				}
				else if(!inString && !inBrackets && (c == '('))
				{
					depth++;
				}
				else if(!inString && !inBrackets && (c == ')'))
				{
					if(depth == 0)
					{
						return i;
					}
					depth--;
				}
			}
			return statement.Length;
		}


		private static void AddStatement(List<string> statements, string statement)
		{
			if((statement.Trim().Length > 0) && !_setOption.IsMatch(statement))
			{
				statements.Add(statement.Trim());
			}
		}
		#endregion
	}
}
