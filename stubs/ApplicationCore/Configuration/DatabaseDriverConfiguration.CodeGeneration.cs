// Stand-in of the designer's application core (not among the sources): the names of a driver's configuration the code
// generator writes into file names and code.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// The configuration of a driver: the names the code generator uses.
	/// </summary>
	public partial class DatabaseDriverConfiguration
	{
		/// <summary>
		/// Gets the name of the database the driver is for (its database short name).
		/// </summary>
		public string DatabaseName
		{
			get { return this.DatabaseShortName; }
		}

		/// <summary>
		/// Gets the short name of the driver (its database short name).
		/// </summary>
		public string ShortName
		{
			get { return this.DatabaseShortName; }
		}
	}
}
