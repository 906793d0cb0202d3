// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.

namespace BRINENOR.Tools.Algorithmia.GeneralInterfaces
{
	/// <summary>
	/// An object which reports that it has been changed. The template engine only uses the type to find this assembly
	/// (templates are compiled against it); no caller uses members of it.
	/// </summary>
	public interface INotifyAsChanged
	{
	}
}
