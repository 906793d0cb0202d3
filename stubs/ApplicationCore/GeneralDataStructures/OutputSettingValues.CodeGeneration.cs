// Stand-in of the designer's application core (not among the sources): the setting lookups the code generator, the TDL
// interpreter and templates call.
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// The output setting values of an element: the lookups of the code generator.
	/// </summary>
	public partial class OutputSettingValues
	{
		#region Class Member Declarations
		private CustomProperties _customProperties;
		#endregion


		/// <summary>
		/// Gets a setting's value; a setting the element doesn't set is looked up in the framework holder's settings.
		/// </summary>
		/// <param name="settingName">The name of the setting.</param>
		/// <param name="frameworkHolder">The holder of the target framework's settings (the project).</param>
		/// <returns>the value, or null if neither sets it</returns>
		public object GetRealSettingValue(string settingName, ITargetFrameworkHolder frameworkHolder)
		{
			var toReturn = this.GetSettingValue(settingName);
			if((toReturn == null) && (frameworkHolder != null) && !ReferenceEquals(frameworkHolder.OutputSettingValues, this))
			{
				toReturn = frameworkHolder.OutputSettingValues.GetSettingValue(settingName);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets a setting's value as bool (true only for "true", in any case).
		/// </summary>
		/// <param name="settingName">The name of the setting.</param>
		/// <param name="frameworkHolder">The holder of the target framework's settings (the project).</param>
		public bool GetRealBoolSettingValue(string settingName, ITargetFrameworkHolder frameworkHolder)
		{
			var value = this.GetRealSettingValue(settingName, frameworkHolder);
			return (value != null) && string.Equals(value.ToString(), "true", System.StringComparison.OrdinalIgnoreCase);
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the custom properties of the element (name-value pairs templates can write).
		/// </summary>
		public CustomProperties CustomProperties
		{
			get { return _customProperties ?? (_customProperties = new CustomProperties()); }
		}
		#endregion
	}
}
