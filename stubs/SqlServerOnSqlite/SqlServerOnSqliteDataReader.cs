// Stand-in for SQL Server (System.Data.SqlClient's SqlDataReader), which cannot run here: reads a SQLite resultset through Mono.Data.Sqlite.
// A column declared INTEGER is read as Int32, as T-SQL's INTEGER (a synonym of int) is; SQLite gives Int64 for it. An aggregate is read in the
// type the command worked out for it (SQLite gives COUNT as Int64, SUM of money as Double, MAX of datetime as String).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace SqlServerOnSqlite
{
	/// <summary>
	/// Data reader of the SQL Server stand-in.
	/// </summary>
	public sealed class SqlServerOnSqliteDataReader : DbDataReader
	{
		#region Class Member Declarations
		private readonly SqliteDataReader _inner;
		private readonly SqliteCommand _command;
		private readonly Type[] _aggregateTypes;
		#endregion

		#region Class Constructors
		internal SqlServerOnSqliteDataReader(SqliteCommand command, SqliteDataReader inner, Dictionary<string, Type> aggregateTypes)
		{
			_command = command;
			_inner = inner;
			_aggregateTypes = new Type[inner.FieldCount];
			for(int i = 0; (aggregateTypes != null) && (i < inner.FieldCount); i++)
			{
				aggregateTypes.TryGetValue(inner.GetName(i), out _aggregateTypes[i]);
			}
		}
		#endregion

		#region Class Methods
		/// <summary>Gets the value of the column specified, an INTEGER column as Int32, an aggregate in the type SQL Server gives it.</summary>
		public override object GetValue(int ordinal)
		{
			object value = _inner.GetValue(ordinal);
			if((_aggregateTypes[ordinal] != null) && !(value is DBNull))
			{
				if((value is double) && (Type.GetTypeCode(_aggregateTypes[ordinal]) <= TypeCode.UInt64))
				{
					// an average of an integral column: SQL Server's integer AVG drops the fraction.
					value = Math.Truncate((double)value);
				}
				return Convert.ChangeType(value, _aggregateTypes[ordinal], CultureInfo.InvariantCulture);
			}
			if((value is long) && IsTSqlInteger(ordinal))
			{
				return Convert.ToInt32((long)value);
			}
			return value;
		}

		/// <summary>Gets the values of the current row.</summary>
		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, _inner.FieldCount);
			for(int i = 0; i < count; i++)
			{
				values[i] = GetValue(i);
			}
			return count;
		}

		/// <summary>Gets the .NET type of the column specified.</summary>
		public override Type GetFieldType(int ordinal)
		{
			return _aggregateTypes[ordinal] ?? (IsTSqlInteger(ordinal) ? typeof(int) : _inner.GetFieldType(ordinal));
		}

		/// <summary>Gets the Int32 value of the column specified.</summary>
		public override int GetInt32(int ordinal)
		{
			return Convert.ToInt32(_inner.GetValue(ordinal));
		}

		/// <summary>Moves to the next row.</summary>
		public override bool Read()
		{
			return _inner.Read();
		}

		/// <summary>Moves to the next resultset.</summary>
		public override bool NextResult()
		{
			return _inner.NextResult();
		}

		/// <summary>Closes the reader.</summary>
		public override void Close()
		{
			_inner.Close();
			_command.Dispose();
		}

		/// <summary>Gets the schema of the resultset.</summary>
		public override System.Data.DataTable GetSchemaTable()
		{
			return _inner.GetSchemaTable();
		}

		/// <summary>Gets the name of the column specified.</summary>
		public override string GetName(int ordinal)
		{
			return _inner.GetName(ordinal);
		}

		/// <summary>Gets the index of the column with the name specified.</summary>
		public override int GetOrdinal(string name)
		{
			return _inner.GetOrdinal(name);
		}

		/// <summary>Gets the declared type name of the column specified.</summary>
		public override string GetDataTypeName(int ordinal)
		{
			return _inner.GetDataTypeName(ordinal);
		}

		/// <summary>Tells whether the column specified is NULL.</summary>
		public override bool IsDBNull(int ordinal)
		{
			return _inner.IsDBNull(ordinal);
		}

		/// <summary>Gets the Boolean value of the column specified.</summary>
		public override bool GetBoolean(int ordinal)
		{
			return _inner.GetBoolean(ordinal);
		}

		/// <summary>Gets the Byte value of the column specified.</summary>
		public override byte GetByte(int ordinal)
		{
			return _inner.GetByte(ordinal);
		}

		/// <summary>Reads bytes of the column specified.</summary>
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		/// <summary>Gets the Char value of the column specified.</summary>
		public override char GetChar(int ordinal)
		{
			return _inner.GetChar(ordinal);
		}

		/// <summary>Reads characters of the column specified.</summary>
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		/// <summary>Gets the DateTime value of the column specified.</summary>
		public override DateTime GetDateTime(int ordinal)
		{
			return _inner.GetDateTime(ordinal);
		}

		/// <summary>Gets the Decimal value of the column specified.</summary>
		public override decimal GetDecimal(int ordinal)
		{
			return _inner.GetDecimal(ordinal);
		}

		/// <summary>Gets the Double value of the column specified.</summary>
		public override double GetDouble(int ordinal)
		{
			return _inner.GetDouble(ordinal);
		}

		/// <summary>Gets the Single value of the column specified.</summary>
		public override float GetFloat(int ordinal)
		{
			return _inner.GetFloat(ordinal);
		}

		/// <summary>Gets the Guid value of the column specified.</summary>
		public override Guid GetGuid(int ordinal)
		{
			return _inner.GetGuid(ordinal);
		}

		/// <summary>Gets the Int16 value of the column specified.</summary>
		public override short GetInt16(int ordinal)
		{
			return _inner.GetInt16(ordinal);
		}

		/// <summary>Gets the Int64 value of the column specified.</summary>
		public override long GetInt64(int ordinal)
		{
			return _inner.GetInt64(ordinal);
		}

		/// <summary>Gets the String value of the column specified.</summary>
		public override string GetString(int ordinal)
		{
			return _inner.GetString(ordinal);
		}

		/// <summary>Gets the enumerator of the rows.</summary>
		public override IEnumerator GetEnumerator()
		{
			return new DbEnumerator(this);
		}

		private bool IsTSqlInteger(int ordinal)
		{
			return string.Equals(_inner.GetDataTypeName(ordinal), "INTEGER", StringComparison.OrdinalIgnoreCase);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the value of the column specified.</summary>
		public override object this[int ordinal]
		{
			get { return GetValue(ordinal); }
		}

		/// <summary>Gets the value of the column with the name specified.</summary>
		public override object this[string name]
		{
			get { return GetValue(GetOrdinal(name)); }
		}

		/// <summary>Gets the nesting depth.</summary>
		public override int Depth
		{
			get { return _inner.Depth; }
		}

		/// <summary>Gets the number of columns.</summary>
		public override int FieldCount
		{
			get { return _inner.FieldCount; }
		}

		/// <summary>Tells whether the resultset has rows.</summary>
		public override bool HasRows
		{
			get { return _inner.HasRows; }
		}

		/// <summary>Tells whether the reader is closed.</summary>
		public override bool IsClosed
		{
			get { return _inner.IsClosed; }
		}

		/// <summary>Gets the number of rows affected.</summary>
		public override int RecordsAffected
		{
			get { return _inner.RecordsAffected; }
		}
		#endregion
	}
}
