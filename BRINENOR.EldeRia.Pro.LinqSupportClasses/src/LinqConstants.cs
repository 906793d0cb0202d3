using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Constants used for linq constructions, like table names etc.
	/// </summary>
	public static class LinqConstants
	{
		/// <summary>
		/// Aggregate result field alias. Lets all aggregate expressions use this alias on the field used to root
		/// the aggregate query
		/// </summary>
		public static readonly string AggregateResultFieldAlias = "LPAV_";
	}
}
