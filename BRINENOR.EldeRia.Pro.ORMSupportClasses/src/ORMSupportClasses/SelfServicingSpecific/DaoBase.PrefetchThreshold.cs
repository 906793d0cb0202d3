namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	public abstract partial class DaoBase
	{
		#region Class Member Declarations
		/// <summary>
		/// The number of parent values below which a fetch of related rows filters on the parent values as parameters (IN / OR of compares); at or
		/// above it the fetch filters with a sub query over the parent query. Used by the nested queries of the LINQ provider.
		/// </summary>
		public static int ParameterisedPrefetchPathThreshold = 50;
		#endregion
	}
}
