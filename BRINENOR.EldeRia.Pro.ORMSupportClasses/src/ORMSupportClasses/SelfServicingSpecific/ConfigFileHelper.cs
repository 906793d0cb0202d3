using System.Configuration;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Reads the settings of the generated layer from the configuration.
	/// </summary>
	public static class ConfigFileHelper
	{
		/// <summary>
		/// Reads the connection string with the key specified: the one set in code through RuntimeConfiguration.AddConnectionString, else the
		/// connectionStrings element with that name, else the appSettings value with that key.
		/// </summary>
		/// <param name="key">The key, e.g. Main.ConnectionString.</param>
		/// <returns>the connection string, or null if none is found</returns>
		public static string ReadConnectionStringFromConfig(string key)
		{
			string toReturn = RuntimeConfiguration.GetConnectionString(key);
			if(!string.IsNullOrEmpty(toReturn))
			{
				return toReturn;
			}
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[key];
			if(settings != null)
			{
				return settings.ConnectionString;
			}
			return ConfigurationManager.AppSettings[key];
		}
	}
}
