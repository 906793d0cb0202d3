// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;
using System.Globalization;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// The values of the output settings set on a project or on one of its elements, per setting name. A setting not set on an element
	/// takes the project's value; a setting set nowhere is false / empty.
	/// </summary>
	public partial class OutputSettingValues
	{
		#region Class Member Declarations
		private readonly Dictionary<string, object> _values;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public OutputSettingValues()
		{
			this._values = new Dictionary<string, object>(StringComparer.Ordinal);
		}


		/// <summary>
		/// Sets the value of the setting specified.
		/// </summary>
		/// <param name="settingName">The name of the setting.</param>
		/// <param name="value">The value; null removes the setting, so the default applies again.</param>
		/// <param name="overwriteExistingValue">If false, a value already set is kept.</param>
		public void SetSettingValue(string settingName, object value, bool overwriteExistingValue)
		{
			if(!overwriteExistingValue && this._values.ContainsKey(settingName))
			{
				return;
			}
			if(value == null)
			{
				this._values.Remove(settingName);
			}
			else
			{
				this._values[settingName] = value;
			}
		}


		/// <summary>
		/// Gets the value set for the setting specified on this container.
		/// </summary>
		/// <param name="settingName">The name of the setting.</param>
		/// <returns>the value, or null if it isn't set here</returns>
		public object GetSettingValue(string settingName)
		{
			object toReturn;
			return this._values.TryGetValue(settingName, out toReturn) ? toReturn : null;
		}


		/// <summary>
		/// Gets the value of the setting specified as it's in effect for the element these values are of: the value set here, else the
		/// value set on the project specified.
		/// </summary>
		/// <param name="settingName">The name of the setting.</param>
		/// <param name="containingProject">The project the element is in; may be null.</param>
		/// <returns>the value as text, or the empty string if it's set nowhere</returns>
		public string GetRealStringSettingValue(string settingName, Project containingProject)
		{
			var value = this.GetSettingValue(settingName);
			if((value == null) && (containingProject != null) && !ReferenceEquals(containingProject.OutputSettingValues, this))
			{
				value = containingProject.OutputSettingValues.GetSettingValue(settingName);
			}
			return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Gets the value of the boolean setting specified as it's in effect: the value set here, else the value set on the project
		/// specified. A value given as text is true when it's "true" (case insensitive).
		/// </summary>
		/// <param name="settingName">The name of the setting.</param>
		/// <param name="containingProject">The project the element is in; may be null.</param>
		/// <returns>the value, or false if it's set nowhere</returns>
		public bool GetRealBoolSettingValue(string settingName, Project containingProject)
		{
			return string.Equals(this.GetRealStringSettingValue(settingName, containingProject), "true", StringComparison.OrdinalIgnoreCase);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the values set, per setting name.
		/// </summary>
		public IDictionary<string, object> Values
		{
			get { return this._values; }
		}
		#endregion
	}
}
