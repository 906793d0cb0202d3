// Stand-in of the designer's application core (not among the sources): what holds the target framework settings (the
// project): output setting values which aren't set on an element are looked up there.
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces
{
	/// <summary>
	/// Holds the target framework's settings.
	/// </summary>
	public interface ITargetFrameworkHolder
	{
		/// <summary>
		/// Gets the setting values which apply where an element sets none.
		/// </summary>
		OutputSettingValues OutputSettingValues { get; }
	}
}
