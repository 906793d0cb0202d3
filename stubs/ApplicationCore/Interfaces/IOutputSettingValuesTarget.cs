// Stand-in of the designer's application core (not among the sources): an element with output setting values (the
// settings templates read: code generation options, additional interfaces, attributes).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces
{
	/// <summary>
	/// An element with output setting values.
	/// </summary>
	public interface IOutputSettingValuesTarget
	{
		/// <summary>
		/// Gets the output setting values of the element.
		/// </summary>
		OutputSettingValues OutputSettingValues { get; }
	}
}
