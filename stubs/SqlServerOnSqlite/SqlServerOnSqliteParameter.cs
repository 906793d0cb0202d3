// Stand-in for SQL Server (System.Data.SqlClient's SqlParameter and SqlParameterCollection), which cannot run here: a parameter with the
// SqlDbType property the SQL Server engine sets, handed to SQLite as a Mono.Data.Sqlite parameter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace SqlServerOnSqlite
{
	/// <summary>
	/// Parameter of the SQL Server stand-in.
	/// </summary>
	public sealed class SqlServerOnSqliteParameter : DbParameter
	{
		#region Class Member Declarations
		private SqlDbType _sqlDbType = SqlDbType.NVarChar;
		private DbType _dbType = DbType.String;
		#endregion

		#region Class Methods
		/// <summary>
		/// Resets the type to NVarChar.
		/// </summary>
		public override void ResetDbType()
		{
			this.SqlDbType = SqlDbType.NVarChar;
		}


		/// <summary>
		/// Gets the DbType which stands for the SqlDbType specified.
		/// </summary>
		private static DbType ToDbType(SqlDbType sqlDbType)
		{
			switch(sqlDbType)
			{
				case SqlDbType.BigInt:
					return DbType.Int64;
				case SqlDbType.Int:
					return DbType.Int32;
				case SqlDbType.SmallInt:
					return DbType.Int16;
				case SqlDbType.TinyInt:
					return DbType.Byte;
				case SqlDbType.Bit:
					return DbType.Boolean;
				case SqlDbType.Decimal:
				case SqlDbType.Money:
				case SqlDbType.SmallMoney:
					return DbType.Decimal;
				case SqlDbType.Float:
					return DbType.Double;
				case SqlDbType.Real:
					return DbType.Single;
				case SqlDbType.Date:
				case SqlDbType.DateTime:
				case SqlDbType.DateTime2:
				case SqlDbType.SmallDateTime:
					return DbType.DateTime;
				case SqlDbType.UniqueIdentifier:
					return DbType.Guid;
				case SqlDbType.Binary:
				case SqlDbType.VarBinary:
				case SqlDbType.Image:
				case SqlDbType.Timestamp:
					return DbType.Binary;
				default:
					return DbType.String;
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the SQL Server type of the parameter; sets DbType as well.
		/// </summary>
		public SqlDbType SqlDbType
		{
			get { return _sqlDbType; }
			set
			{
				_sqlDbType = value;
				_dbType = ToDbType(value);
			}
		}

		/// <summary>
		/// Gets or sets the type of the parameter.
		/// </summary>
		public override DbType DbType
		{
			get { return _dbType; }
			set { _dbType = value; }
		}

		/// <summary>Gets or sets the direction.</summary>
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		/// <summary>Gets or sets whether the parameter accepts null.</summary>
		public override bool IsNullable { get; set; }
		/// <summary>Gets or sets the name, e.g. @p1.</summary>
		public override string ParameterName { get; set; } = string.Empty;
		/// <summary>Gets or sets the size.</summary>
		public override int Size { get; set; }
		/// <summary>Gets or sets the precision.</summary>
		public override byte Precision { get; set; }
		/// <summary>Gets or sets the scale.</summary>
		public override byte Scale { get; set; }
		/// <summary>Gets or sets the source column.</summary>
		public override string SourceColumn { get; set; } = string.Empty;
		/// <summary>Gets or sets the source column null mapping.</summary>
		public override bool SourceColumnNullMapping { get; set; }
		/// <summary>Gets or sets the source version.</summary>
		public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
		/// <summary>Gets or sets the value.</summary>
		public override object Value { get; set; }
		#endregion
	}


	/// <summary>
	/// Parameter collection of the SQL Server stand-in's command.
	/// </summary>
	public sealed class SqlServerOnSqliteParameterCollection : DbParameterCollection
	{
		#region Class Member Declarations
		private readonly List<SqlServerOnSqliteParameter> _parameters = new List<SqlServerOnSqliteParameter>();
		#endregion

		#region Class Methods
		/// <summary>Adds the parameter specified.</summary>
		public override int Add(object value)
		{
			_parameters.Add((SqlServerOnSqliteParameter)value);
			return _parameters.Count - 1;
		}

		/// <summary>Adds the parameters specified.</summary>
		public override void AddRange(Array values)
		{
			foreach(object value in values)
			{
				Add(value);
			}
		}

		/// <summary>Removes all parameters.</summary>
		public override void Clear()
		{
			_parameters.Clear();
		}

		/// <summary>Tells whether the parameter specified is in the collection.</summary>
		public override bool Contains(object value)
		{
			return _parameters.Contains(value as SqlServerOnSqliteParameter);
		}

		/// <summary>Tells whether a parameter with the name specified is in the collection.</summary>
		public override bool Contains(string value)
		{
			return IndexOf(value) >= 0;
		}

		/// <summary>Copies the parameters into the array specified.</summary>
		public override void CopyTo(Array array, int index)
		{
			((ICollection)_parameters).CopyTo(array, index);
		}

		/// <summary>Gets the enumerator of the parameters.</summary>
		public override IEnumerator GetEnumerator()
		{
			return _parameters.GetEnumerator();
		}

		/// <summary>Gets the index of the parameter specified.</summary>
		public override int IndexOf(object value)
		{
			return _parameters.IndexOf(value as SqlServerOnSqliteParameter);
		}

		/// <summary>Gets the index of the parameter with the name specified.</summary>
		public override int IndexOf(string parameterName)
		{
			return _parameters.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Inserts the parameter specified.</summary>
		public override void Insert(int index, object value)
		{
			_parameters.Insert(index, (SqlServerOnSqliteParameter)value);
		}

		/// <summary>Removes the parameter specified.</summary>
		public override void Remove(object value)
		{
			_parameters.Remove(value as SqlServerOnSqliteParameter);
		}

		/// <summary>Removes the parameter at the index specified.</summary>
		public override void RemoveAt(int index)
		{
			_parameters.RemoveAt(index);
		}

		/// <summary>Removes the parameter with the name specified.</summary>
		public override void RemoveAt(string parameterName)
		{
			RemoveAt(IndexOf(parameterName));
		}

		/// <summary>Gets the parameter at the index specified.</summary>
		protected override DbParameter GetParameter(int index)
		{
			return _parameters[index];
		}

		/// <summary>Gets the parameter with the name specified.</summary>
		protected override DbParameter GetParameter(string parameterName)
		{
			return _parameters[IndexOf(parameterName)];
		}

		/// <summary>Sets the parameter at the index specified.</summary>
		protected override void SetParameter(int index, DbParameter value)
		{
			_parameters[index] = (SqlServerOnSqliteParameter)value;
		}

		/// <summary>Sets the parameter with the name specified.</summary>
		protected override void SetParameter(string parameterName, DbParameter value)
		{
			_parameters[IndexOf(parameterName)] = (SqlServerOnSqliteParameter)value;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the number of parameters.</summary>
		public override int Count
		{
			get { return _parameters.Count; }
		}

		/// <summary>Gets the object to synchronize on.</summary>
		public override object SyncRoot
		{
			get { return ((ICollection)_parameters).SyncRoot; }
		}

		/// <summary>Gets the parameters.</summary>
		internal IEnumerable<SqlServerOnSqliteParameter> Items
		{
			get { return _parameters; }
		}
		#endregion
	}
}
