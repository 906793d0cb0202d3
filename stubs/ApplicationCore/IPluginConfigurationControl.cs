// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// A plugin's configuration control, hosted by the designer before the plugin runs. It tells the host whether its data is valid, so
	/// the host can allow or block the run.
	/// </summary>
	public interface IPluginConfigurationControl
	{
		/// <summary>
		/// Raised when the data entered in the control is valid.
		/// </summary>
		event EventHandler DataIsValid;
		/// <summary>
		/// Raised when the data entered in the control isn't valid.
		/// </summary>
		event EventHandler DataIsInvalid;
	}
}
