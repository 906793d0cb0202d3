// Stand-in for SQL Server (System.Data.SqlClient's SqlCommand), which cannot run here: runs the T-SQL of the SQL Server query engine on
// SQLite through Mono.Data.Sqlite, statement by statement, after TSqlRewriter rewrote the forms SQLite lacks. An assignment of an output
// parameter (SELECT @p=SCOPE_IDENTITY()) is run as a SELECT whose value is written into the parameter. The aggregates of a select list are read
// in the types SQL Server gives them, worked out from the statement and the declared types of their columns.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerOnSqlite
{
	/// <summary>
	/// Command of the SQL Server stand-in.
	/// </summary>
	public sealed class SqlServerOnSqliteCommand : DbCommand
	{
		#region Class Member Declarations
		private readonly SqlServerOnSqliteParameterCollection _parameters = new SqlServerOnSqliteParameterCollection();
		private SqlServerOnSqliteConnection _connection;
		private SqlServerOnSqliteTransaction _transaction;
		#endregion

		#region Class Methods
		/// <summary>
		/// Runs the statements of the command; returns the number of rows the INSERT, UPDATE and DELETE statements affected.
		/// </summary>
		/// <returns>the number of rows affected</returns>
		public override int ExecuteNonQuery()
		{
			int rowsAffected = 0;
			bool anyRowCount = false;
			foreach(string statement in TSqlRewriter.SplitStatements(this.CommandText))
			{
				if(RunOutputAssignment(statement))
				{
					continue;
				}
				using(SqliteCommand command = CreateSqliteCommand(TSqlRewriter.Rewrite(statement)))
				{
					int affected = command.ExecuteNonQuery();
					if(affected >= 0)
					{
						rowsAffected += affected;
						anyRowCount = true;
					}
				}
			}
			return anyRowCount ? rowsAffected : -1;
		}


		/// <summary>
		/// Runs the command and returns the first column of the first row of its (last) resultset.
		/// </summary>
		/// <returns>the value, or null if there's no row</returns>
		public override object ExecuteScalar()
		{
			using(DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
			{
				return reader.Read() ? reader.GetValue(0) : null;
			}
		}


		/// <summary>
		/// Runs the statements of the command; the last one is returned as reader.
		/// </summary>
		/// <param name="behavior">The command behavior.</param>
		/// <returns>the reader</returns>
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			List<string> statements = TSqlRewriter.SplitStatements(this.CommandText);
			for(int i = 0; i < statements.Count - 1; i++)
			{
				if(!RunOutputAssignment(statements[i]))
				{
					using(SqliteCommand command = CreateSqliteCommand(TSqlRewriter.Rewrite(statements[i])))
					{
						command.ExecuteNonQuery();
					}
				}
			}
			string lastStatement = (statements.Count > 0) ? statements[statements.Count - 1] : string.Empty;
			Dictionary<string, Type> aggregateTypes = DetermineAggregateTypes(lastStatement);
			SqliteCommand readerCommand = CreateSqliteCommand(TSqlRewriter.Rewrite(lastStatement));
			return new SqlServerOnSqliteDataReader(readerCommand, readerCommand.ExecuteReader(behavior), aggregateTypes);
		}


		/// <summary>
		/// Determines the types SQL Server gives the aggregates of the select list of the statement specified, per alias of their column: COUNT
		/// int, COUNT_BIG bigint, SUM, AVG, MIN and MAX of a column the column's type (SUM and AVG of a smallint or tinyint column int).
		/// </summary>
		private Dictionary<string, Type> DetermineAggregateTypes(string statement)
		{
			Dictionary<string, Type> toReturn = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
			foreach(Match aggregate in TSqlRewriter.FindAggregatesInSelectList(statement))
			{
				string function = aggregate.Groups["function"].Value.ToUpperInvariant();
				string table, column;
				Type type = (function == "COUNT") ? typeof(int) : (function == "COUNT_BIG") ? typeof(long) :
							TSqlRewriter.TryFindColumn(statement, aggregate.Groups["argument"].Value, out table, out column) ? DetermineColumnType(table, column) : null;
				if(((function == "SUM") || (function == "AVG")) && ((type == typeof(short)) || (type == typeof(byte))))
				{
					type = typeof(int);
				}
				if(type != null)
				{
					toReturn[aggregate.Groups["alias"].Value] = type;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Determines the .NET type of the column specified from its declared type, as the data reader reads it; null if the table doesn't exist
		/// (e.g. the alias of a derived table).
		/// </summary>
		private Type DetermineColumnType(string table, string column)
		{
			try
			{
				using(SqliteCommand command = CreateSqliteCommand("SELECT [" + column + "] FROM [" + table + "] LIMIT 0"))
				using(DbDataReader reader = new SqlServerOnSqliteDataReader(command, command.ExecuteReader(), null))
				{
					return reader.GetFieldType(0);
				}
			}
			catch(SqliteException)
			{
				return null;
			}
		}


		/// <summary>
		/// Does nothing: the statements are prepared when they're run.
		/// </summary>
		public override void Prepare()
		{
		}


		/// <summary>
		/// Not supported: a SQLite statement runs to its end.
		/// </summary>
		public override void Cancel()
		{
		}


		/// <summary>
		/// Creates a new parameter.
		/// </summary>
		/// <returns>the parameter</returns>
		protected override DbParameter CreateDbParameter()
		{
			return new SqlServerOnSqliteParameter();
		}


		/// <summary>
		/// Runs the statement specified if it assigns a value to an output parameter, and writes the value into that parameter.
		/// </summary>
		/// <param name="statement">The statement.</param>
		/// <returns>true if the statement was such an assignment</returns>
		private bool RunOutputAssignment(string statement)
		{
			string parameterName, selectStatement;
			if(!TSqlRewriter.TryParseOutputAssignment(statement, out parameterName, out selectStatement))
			{
				return false;
			}
			SqlServerOnSqliteParameter parameter = _parameters.Items.FirstOrDefault(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
			if(parameter == null)
			{
				return false;
			}
			using(SqliteCommand command = CreateSqliteCommand(selectStatement))
			{
				object value = command.ExecuteScalar();
				parameter.Value = (value == null) || (value == DBNull.Value) ? DBNull.Value : ConvertToParameterType(value, parameter.DbType);
			}
			return true;
		}


		/// <summary>
		/// Creates the SQLite command for the statement specified, with the input parameters the statement uses.
		/// </summary>
		private SqliteCommand CreateSqliteCommand(string statement)
		{
			if(_connection == null)
			{
				throw new InvalidOperationException("The command has no connection.");
			}
			SqliteCommand toReturn = _connection.Inner.CreateCommand();
			toReturn.CommandText = statement;
			toReturn.CommandTimeout = this.CommandTimeout;
			if(_transaction != null)
			{
				toReturn.Transaction = _transaction.Inner;
			}
			foreach(SqlServerOnSqliteParameter parameter in _parameters.Items)
			{
				if((parameter.Direction == ParameterDirection.Output) || (parameter.Direction == ParameterDirection.ReturnValue) ||
				   !Regex.IsMatch(statement, Regex.Escape(parameter.ParameterName) + @"(?!\w)", RegexOptions.IgnoreCase))
				{
					continue;
				}
				// SQLite gets a decimal as text, which compares above every number an expression or aggregate gives: it gets it as a double.
				bool isDecimal = parameter.Value is decimal;
				SqliteParameter sqliteParameter = new SqliteParameter(parameter.ParameterName, isDecimal ? DbType.Double : parameter.DbType);
				sqliteParameter.Value = isDecimal ? Convert.ToDouble(parameter.Value, CultureInfo.InvariantCulture) : (parameter.Value ?? DBNull.Value);
				toReturn.Parameters.Add(sqliteParameter);
			}
			return toReturn;
		}


		/// <summary>
		/// Converts the value SQLite returned to the .NET type of the parameter's type.
		/// </summary>
		private static object ConvertToParameterType(object value, DbType dbType)
		{
			switch(dbType)
			{
				case DbType.Int16:
					return Convert.ToInt16(value, CultureInfo.InvariantCulture);
				case DbType.Int32:
					return Convert.ToInt32(value, CultureInfo.InvariantCulture);
				case DbType.Int64:
					return Convert.ToInt64(value, CultureInfo.InvariantCulture);
				case DbType.Byte:
					return Convert.ToByte(value, CultureInfo.InvariantCulture);
				case DbType.Decimal:
					return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
				default:
					return value;
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets the T-SQL command text.</summary>
		public override string CommandText { get; set; } = string.Empty;
		/// <summary>Gets or sets the timeout in seconds.</summary>
		public override int CommandTimeout { get; set; } = 30;
		/// <summary>Gets or sets the command type; only Text is run.</summary>
		public override CommandType CommandType { get; set; } = CommandType.Text;
		/// <summary>Gets or sets whether the command is shown at design time.</summary>
		public override bool DesignTimeVisible { get; set; }
		/// <summary>Gets or sets how results update the row of a data adapter.</summary>
		public override UpdateRowSource UpdatedRowSource { get; set; }

		/// <summary>Gets or sets the connection.</summary>
		protected override DbConnection DbConnection
		{
			get { return _connection; }
			set { _connection = (SqlServerOnSqliteConnection)value; }
		}

		/// <summary>Gets the parameters.</summary>
		protected override DbParameterCollection DbParameterCollection
		{
			get { return _parameters; }
		}

		/// <summary>Gets or sets the transaction.</summary>
		protected override DbTransaction DbTransaction
		{
			get { return _transaction; }
			set { _transaction = (SqlServerOnSqliteTransaction)value; }
		}
		#endregion
	}
}
