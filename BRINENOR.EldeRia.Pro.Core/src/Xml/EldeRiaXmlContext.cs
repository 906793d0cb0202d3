using System;

namespace BRINENOR.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// The XML context an element is stored in.
	/// </summary>
	public enum EldeRiaXmlContext
	{
		/// <summary>
		/// The global project file.
		/// </summary>
		GlobalProject
	}
}
