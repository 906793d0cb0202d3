// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// Container of the error text shared by the commandified members of one object.
	/// </summary>
	public class ErrorContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorContainer"/> class.
		/// </summary>
		/// <param name="defaultError">The error text to report for the object as a whole.</param>
		public ErrorContainer(string defaultError)
		{
		}
	}
}
