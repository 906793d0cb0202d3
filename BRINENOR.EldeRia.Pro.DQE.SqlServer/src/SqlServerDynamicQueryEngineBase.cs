using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.DQE.SqlServer
{
	/// <summary>
	/// Holds the process wide defaults of the SQL Server dynamic query engine, which generated code (e.g. DbUtils) sets as statics:
	/// DynamicQueryEngine.CompatibilityLevel and DynamicQueryEngine.ArithAbortOn.
	/// </summary>
	/// <remarks>The static CompatibilityLevel is declared in this base class, because DynamicQueryEngine declares a per-instance CompatibilityLevel
	/// (internal, defaulting to this static one) which code inside this assembly sets per engine. Outside this assembly the internal instance
	/// property isn't visible, so DynamicQueryEngine.CompatibilityLevel there is this static default.</remarks>
	public abstract class SqlServerDynamicQueryEngineBase : DynamicQueryEngineBase
	{
		#region Class Member Declarations
		private static SqlServerCompatibilityLevel _compatibilityLevel = SqlServerCompatibilityLevel.SqlServer2005;
		private static bool _arithAbortOn;
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the default compatibility level of the engines, used by every engine whose own level isn't set. Default: SqlServer2005.
		/// </summary>
		public static SqlServerCompatibilityLevel CompatibilityLevel
		{
			get { return _compatibilityLevel; }
			set { _compatibilityLevel = value; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether INSERT and UPDATE queries run with SET ARITHABORT ON, so string truncation and arithmetic
		/// overflow raise errors (not on SQL Server CE). Default: false.
		/// </summary>
		public static bool ArithAbortOn
		{
			get { return _arithAbortOn; }
			set { _arithAbortOn = value; }
		}
		#endregion
	}
}
