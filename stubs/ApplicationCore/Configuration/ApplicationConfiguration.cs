// Stand-in of the designer's application core (not among the sources): the program's configuration the generator reads.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// The configuration of the program.
	/// </summary>
	public partial class ApplicationConfiguration
	{
		/// <summary>
		/// Gets / sets the folder of the program (where the template engine finds the assemblies templates are compiled against).
		/// </summary>
		public string StartupPath { get; set; }
	}
}
