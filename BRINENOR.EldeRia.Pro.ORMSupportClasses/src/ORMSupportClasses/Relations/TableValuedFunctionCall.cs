using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// A call to a table valued function used as an element of a FROM clause, under an alias: the source a typed view or an entity set is fetched
	/// from when it's bound to such a function.
	/// </summary>
	[Serializable]
	public class TableValuedFunctionCall
	{
		#region Class Property Declarations
		/// <summary>Gets / sets the alias of the function's result set in the query.</summary>
		public string Alias { get; set; }
		#endregion
	}
}
