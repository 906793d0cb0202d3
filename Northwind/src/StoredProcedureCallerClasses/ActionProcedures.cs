namespace Northwind.StoredProcedureCallerClasses
{
	using Northwind.HelperClasses;
	using BRINENOR.EldeRia.Pro.ORMSupportClasses;

	/// <summary>Class which is used for executing ActionProcedures stored procedures.</summary>
	public class ActionProcedures
	{
		/// <summary>
		/// A private constructor stops instances from being created outside this class.
		/// </summary>
		private ActionProcedures()
		{
		}
	}
}
