using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a call to a database function, with fields, expressions and values as its parameters.
	/// </summary>
	public interface IDbFunctionCall : IExpression
	{
		/// <summary>
		/// Gets the parameters of the call: fields, expressions or values.
		/// </summary>
		object[] FunctionParameters { get; }
		/// <summary>
		/// Gets the name of the function, or the pattern with {n} placeholders for the parameters.
		/// </summary>
		string FunctionName { get; }
		/// <summary>
		/// Gets the catalog name of the function. Empty if none.
		/// </summary>
		string CatalogName { get; }
		/// <summary>
		/// Gets the schema name of the function. Empty if none.
		/// </summary>
		string SchemaName { get; }
	}
}
