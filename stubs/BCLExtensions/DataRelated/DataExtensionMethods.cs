// Replacement of the maker's separate extension-method library (BCLExtensions), written from its callers in this code base.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace BRINENOR.Tools.BCLExtensions.DataRelated
{
	/// <summary>
	/// Extension methods for ADO.NET types.
	/// </summary>
	public static class DataExtensionMethods
	{
		/// <summary>
		/// Reads the value of the column specified from the row specified, converted to T.
		/// </summary>
		/// <typeparam name="T">The type to return. Can be a nullable type.</typeparam>
		/// <param name="row">The row to read.</param>
		/// <param name="columnName">The name of the column.</param>
		/// <returns>the value converted to T, or the default of T if the column name is empty, the column isn't in the row or the value is
		/// DBNull</returns>
		public static T Value<T>(this DataRow row, string columnName)
		{
			if(row == null)
			{
				throw new ArgumentNullException(nameof(row));
			}
			if(string.IsNullOrEmpty(columnName) || !row.Table.Columns.Contains(columnName))
			{
				return default(T);
			}
			var value = row[columnName];
			if((value == null) || (value == DBNull.Value))
			{
				return default(T);
			}
			if(value is T)
			{
				return (T)value;
			}
			var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if(targetType.IsEnum)
			{
				return (T)Enum.ToObject(targetType, value);
			}
			return (T)Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Closes the connection specified if it isn't closed, and disposes it if requested. Does nothing if the connection is null.
		/// </summary>
		/// <param name="connection">The connection. Can be null.</param>
		/// <param name="dispose">if set to true, the connection is disposed after it is closed.</param>
		public static void SafeClose(this DbConnection connection, bool dispose = false)
		{
			if(connection == null)
			{
				return;
			}
			if(connection.State != ConnectionState.Closed)
			{
				connection.Close();
			}
			if(dispose)
			{
				connection.Dispose();
			}
		}
	}
}
