// Stand-in of the designer's application core (not among the sources): the settings of an element the code generator's
// helpers read as lists: additional interfaces, namespaces and attributes (settings "AdditionalInterfaces",
// "AdditionalNamespaces" and "Attributes", values separated by ';').
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces
{
	/// <summary>
	/// Reads list settings of elements.
	/// </summary>
	public static class OutputSettingValuesTargetExtensions
	{
		/// <summary>
		/// Gets the additional interfaces the element's generated class implements.
		/// </summary>
		public static IEnumerable<string> GetAdditionalInterfaces(this IOutputSettingValuesTarget target, ITargetFrameworkHolder frameworkHolder)
		{
			return GetListSetting(target, "AdditionalInterfaces", frameworkHolder);
		}


		/// <summary>
		/// Gets the additional namespaces the element's generated class imports.
		/// </summary>
		public static IEnumerable<string> GetAdditionalNamespaces(this IOutputSettingValuesTarget target, ITargetFrameworkHolder frameworkHolder)
		{
			return GetListSetting(target, "AdditionalNamespaces", frameworkHolder);
		}


		/// <summary>
		/// Gets the attributes the element's generated code gets.
		/// </summary>
		public static IEnumerable<string> GetAttributes(this IOutputSettingValuesTarget target, ITargetFrameworkHolder frameworkHolder)
		{
			return GetListSetting(target, "Attributes", frameworkHolder);
		}


		/// <summary>
		/// Gets a setting's value as string. The stand-in's settings hold no macros, so the value is returned as it is.
		/// </summary>
		public static string GetRealStringSettingValueWithMacrosResolved(this IOutputSettingValuesTarget target, string settingName, ITargetFrameworkHolder frameworkHolder)
		{
			var value = target.OutputSettingValues.GetRealSettingValue(settingName, frameworkHolder);
			return (value == null) ? string.Empty : value.ToString();
		}


		/// <summary>
		/// Gets a list setting of the element itself (not inherited from the framework holder).
		/// </summary>
		private static IEnumerable<string> GetListSetting(IOutputSettingValuesTarget target, string settingName, ITargetFrameworkHolder frameworkHolder)
		{
			var value = (target == null) ? null : target.OutputSettingValues.GetSettingValue(settingName);
			return (value == null) ? new List<string>()
								   : value.ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
		}
	}
}
