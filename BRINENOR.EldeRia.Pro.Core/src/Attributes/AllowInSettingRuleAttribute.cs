using System;

namespace BRINENOR.EldeRia.Pro.Core.Attributes
{
	/// <summary>
	/// Usuable to indicate a field/property of an entity can be used in a validation rule using a setting. 
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class AllowInSettingRuleAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AllowInSettingRuleAttribute"/> class.
		/// </summary>
		/// <param name="friendlyName">Name of the friendly.</param>
		public AllowInSettingRuleAttribute(string friendlyName)
		{
			// The name is stored exactly as given, with no null or empty check. It stays writable
			// afterwards through the public setter, so a reader may see a different value later.
			this.FriendlyName = friendlyName;
		}

		#region properties

		/// <summary>
		/// Gets or sets the name of the friendly.
		/// </summary>
		/// <value>The name of the friendly.</value>
		public string FriendlyName { get; set; }
		#endregion
	}
}
