// Stand-in of the designer's application core (not among the sources): the members the importers call, written from their callers.
using System;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The core's state as the project importer sets it up before it loads a project: the configuration and the preferences.
	/// </summary>
	public partial class CoreStateSingleton
	{
		/// <summary>
		/// Loads the objects and the configuration data the core works with from the application configuration set in
		/// ConfigurationSettings: the drivers in its driver folder, when none are loaded yet or when asked to reload them.
		/// </summary>
		/// <param name="reloadDrivers">If true, the drivers are loaded again even if drivers are loaded already.</param>
		/// <exception cref="InvalidOperationException">When ConfigurationSettings isn't set.</exception>
		public void LoadObjectsAndConfigData(bool reloadDrivers)
		{
			if(this.ConfigurationSettings == null)
			{
				throw new InvalidOperationException("The configuration settings have to be set before the objects and configuration data can be loaded.");
			}
			if(reloadDrivers || (this._driverInstances.Count == 0))
			{
				this.Initialize(this.ConfigurationSettings.DriverFolder, null, null, null);
			}
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the function which returns the user's preferences.
		/// </summary>
		public Func<UserConfiguration> PreferencesRetrievalFunc { get; set; }
		#endregion
	}
}
