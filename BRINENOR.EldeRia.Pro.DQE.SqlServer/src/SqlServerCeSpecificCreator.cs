using System;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.DQE.SqlServer
{
	/// <summary>
	/// Specific creator class for objects for SqlCE connections and queries.
	/// </summary>
	[Serializable()]
	public class SqlServerCeSpecificCreator : SqlServerSpecificCreator
	{
		#region Methods
		

		/// <summary>
		/// Creates a new SqlCe dbparameter instance using the values passed in and based on the generic type parameterType. Parameters are resolved to 
		/// the type required by SqlCe, e.g. NVarChar when passed as VarChar
		/// </summary>
		/// <param name="parameterType">System generic datatype used for the parameter.</param>
		/// <param name="size">Size of the parameter. On string type parameters, for APSs it indicates the max. length of the string.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="isNullable">If this parameter is a table parameter (exists in a parameter collection associated with a direct table action)
		/// this flag will indicate if the parameter is nullable or not. Some databases don't support the setting of a non-nullable parameter</param>
		/// <param name="precision">The precision of the numeral</param>
		/// <param name="scale">The scale of the numeral</param>
		/// <param name="value">The value of the parameter.</param>
		/// <returns>
		/// DbParameter instance
		/// </returns>
		public override DbParameter CreateParameter(string parameterType, int size, System.Data.ParameterDirection direction, bool isNullable, byte precision, byte scale, object value)
		{
			// The original size drives the conversion, so strings longer than 4000 and binaries longer
			// than 8000 become LOB types. For example, a VarChar of size 10000 becomes NText.
			var convertedType = ConvertToSqlCeCompatibleType(parameterType, size);

			int convertedSize = size;

			// for "NText", "VarBinary" and "Image" the size is cleared.
			if(convertedType == "NText" || convertedType == "VarBinary" || convertedType == "Image")
			{
				// The base creator then turns size 0 into -1 (max) for VarBinary, while NText and
				// Image keep size 0.
				convertedSize = 0;
			}

			// This goes through the SQL Server creator, so its size rules are applied to the
			// converted type name, not the original one.
			return base.CreateParameter(convertedType, convertedSize, direction, isNullable, precision, scale, value);
		}


		/// <summary>
		/// Creates an valid object name for the SqlCE target from the parameters specified. It will not use the default catalog/schema names, as SqlCE doesn't know
		/// catalogs or schemas
		/// </summary>
		/// <param name="catalogName">Name of the catalog in which the Element is residing, or null if no catalog name is required</param>
		/// <param name="schemaName">Name of the schema name in which the element is residing, or null if no schema name is required</param>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>
		/// Valid object name in sql server format
		/// </returns>
		public override string CreateObjectName(string catalogName, string schemaName, string elementName)
		{
			// only return the element name. SqlCE doesn't support more. 
			return CreateValidAlias(elementName);
		}


		/// <summary>
		/// Converts the type of the sql server to sql ce compatible type.
		/// </summary>
		/// <param name="sqlServerType">Type of the sql server.</param>
		/// <param name="maxLength">Maximum length. Used to convert LOB types</param>
		/// <returns>the sql ce type</returns>
		private static string ConvertToSqlCeCompatibleType(string sqlServerType, int maxLength)
		{
			string toReturn = sqlServerType;
			// Non-Unicode string types are mapped to their Unicode counterparts. Any type name not
			// listed here is returned unchanged.
			switch(sqlServerType)
			{
				// for Char and VarChar, these are mapped to Unicode as well 
				case "Char":
					toReturn = "NChar";
					break;
				case "VarChar":
					// The comparison is strict, so a maxLength of exactly 4000 stays NVarChar and
					// 4001 becomes NText.
					toReturn = (maxLength > 4000) ? "NText" : "NVarChar";
					break;
				case "Text":
					toReturn = "NText";
					break;
				case "NVarChar":
					toReturn = (maxLength > 4000) ? "NText" : "NVarChar";
					break;
				case "SmallMoney":
					toReturn = "Money";
					break;
				case "VarBinary":
					// Same strict limit: 8000 bytes stays VarBinary, 8001 becomes Image.
					toReturn = (maxLength > 8000) ? "Image" : "VarBinary";
					break;
			}
			return toReturn;
		}

		#endregion
	}
}
