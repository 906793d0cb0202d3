// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces
{
	/// <summary>
	/// An element output settings can be set on: the project and its elements.
	/// </summary>
	public interface IOutputSettingValuesTarget
	{
		/// <summary>
		/// Gets the values of the output settings set on the element.
		/// </summary>
		OutputSettingValues OutputSettingValues { get; }
	}
}
