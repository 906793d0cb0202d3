using System.Data;
using System.Data.Common;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;

namespace Northwind.HelperClasses
{
	/// <summary>General utility methods used for the connections and data adapters of the DAOs: connections come from the DbProviderFactory
	/// the SQL Server query engine is configured with, with the connection string read from the config file ("Main.ConnectionString") unless
	/// ActualConnectionString is set.</summary>
	public static class DbUtils
	{
		#region Class Member Declarations
		/// <summary> The connectionstring to use. This is a non-readonly string so the connection string can be changed
		/// at runtime. If it's not set, the config file is read.</summary>
		public static string ActualConnectionString = string.Empty;
		private const string connectionKeyString = "Main.ConnectionString";
		private static int _commandTimeOut = 30;
		#endregion

		/// <summary>Sets the ArithAbort flag in the SQL dqe.</summary>
		/// <param name="value">Value to set.</param>
		public static void SetArithAbortFlag(bool value)
		{
			DynamicQueryEngine.ArithAbortOn = value;
		}

		/// <summary>Sets the SQL Server compatibility level flag in the SQL dqe.</summary>
		/// <param name="compatibilityLevel">level to set</param>
		public static void SetSqlServerCompatibilityLevel(SqlServerCompatibilityLevel compatibilityLevel)
		{
			DynamicQueryEngine.CompatibilityLevel = compatibilityLevel;
		}

		/// <summary>Creates a new, closed connection with the connection string specified.</summary>
		/// <param name="connectionString">The connection string.</param>
		/// <returns>a new connection of the configured provider</returns>
		public static DbConnection CreateConnection(string connectionString)
		{
			DbConnection toReturn = CreateFactory().CreateConnection();
			toReturn.ConnectionString = connectionString;
			return toReturn;
		}

		/// <summary>Creates a new, closed connection with the connection string read from the config file, if ActualConnectionString isn't set.</summary>
		/// <returns>a new connection of the configured provider</returns>
		public static DbConnection CreateConnection()
		{
			if(ActualConnectionString == string.Empty)
			{
				ActualConnectionString = ConfigFileHelper.ReadConnectionStringFromConfig(connectionKeyString);
			}
			return CreateConnection(ActualConnectionString);
		}

		/// <summary>Determines the connection to use: the connection of the transaction specified, or a new connection if there's no transaction.</summary>
		/// <param name="containingTransaction">The transaction the action runs in. Can be null.</param>
		/// <returns>the connection to use</returns>
		public static IDbConnection DetermineConnectionToUse(ITransaction containingTransaction)
		{
			if(containingTransaction != null)
			{
				return containingTransaction.ConnectionToUse;
			}
			return CreateConnection();
		}

		/// <summary>Creates a new data adapter of the configured provider.</summary>
		/// <returns>a new data adapter</returns>
		public static DbDataAdapter CreateDataAdapter()
		{
			return CreateFactory().CreateDataAdapter();
		}

		/// <summary>Gets the DbProviderFactory the SQL Server query engine is configured with.</summary>
		private static DbProviderFactory CreateFactory()
		{
			return new SqlServerSpecificCreator().FactoryToUse;
		}

		/// <summary>Gets/sets the command timeout used in database operations.</summary>
		public static int CommandTimeOut
		{
			get { return _commandTimeOut; }
			set
			{
				_commandTimeOut = value;
				DynamicQueryEngineBase.CommandTimeOut = _commandTimeOut;
			}
		}
	}
}
