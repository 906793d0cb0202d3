using System.Data.SqlClient;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using System.EnterpriseServices;

namespace Northwind.HelperClasses
{
	/// <summary>Class which is used to exploit construction and deconstruction of connections by using EnterpriseServices.
	/// Has to be used in subtransactions only.
	/// </summary> 
	[Transaction(TransactionOption.Required)]
	public class DbUtilsComPlus : ServicedComponent
	{
		#region Class Member Declarations
		/// <summary> The connectionstring to use. This is a non-readonly string so the connection string can be changed
		/// at runtime. If it's not set, the constructor will use the config file.</summary>
		public static string ActualConnectionString = string.Empty;
		private const string connectionKeyString = "Main.ConnectionString";
		private static int _commandTimeOut = 30;
		#endregion

		/// <summary>CTor</summary>
		public DbUtilsComPlus()
		{
		}


		/// <summary>Sets the ArithAbort flag in the SQL dqe.</summary>
		/// <param name="value">Value to set.</param>
		public static void SetArithAbortFlag(bool value)
		{
			// A static setting on the SQL Server query engine, so it applies to queries built
			// afterwards from any instance.
			DynamicQueryEngine.ArithAbortOn = value;
		}
		

		/// <summary>Sets the SQL Servercompatibility level flag in the SQL dqe.</summary>
		/// <param name="compatibilityLevel">level to set</param>
		public static void SetSqlServerCompatibilityLevel(SqlServerCompatibilityLevel compatibilityLevel)
		{
			DynamicQueryEngine.CompatibilityLevel = compatibilityLevel;
		}
		

		/// <summary>Creates a new instance of SqlConnection object.</summary>
		/// <param name="connectionString">The connection string.</param>
		/// <returns>Fully operational SqlConnection object.</returns>
		public SqlConnection CreateConnection(string connectionString)
		{
			// The connection is returned unopened, and the caller opens and disposes it.
			return new SqlConnection(connectionString);
		}
		
		
		/// <summary>Creates a new instance of SqlConnection object. Uses the connection string read from application config file.</summary>
		/// <returns>Fully operational SqlConnection object</returns>
		public SqlConnection CreateConnection()
		{
			// Only the empty string triggers the config read. The value read is stored in the
			// static field, so later calls and other instances reuse it. A non-empty value set
			// beforehand skips the config file, and null is passed on as is.
			if(ActualConnectionString == string.Empty)
			{
				ActualConnectionString = ConfigFileHelper.ReadConnectionStringFromConfig(connectionKeyString);
			}
			
			return this.CreateConnection(ActualConnectionString);
		}

		/// <summary>Gets/sets the command timeout used in database operations.</summary>
		public static int CommandTimeOut
		{
			get { return _commandTimeOut; }
			set 
			{ 
				_commandTimeOut = value; 
				// Only the setter copies the value to the query engine. This class never copies
				// the initial 30 there.
				DynamicQueryEngineBase.CommandTimeOut = _commandTimeOut;
			}
		}

	}
}
