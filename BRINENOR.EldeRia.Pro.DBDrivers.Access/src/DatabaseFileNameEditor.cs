using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Access
{
	/// <summary>
	/// UITypeEditor for the database filename element selection in the connection settings dialog
	/// </summary>
	public class DatabaseFileNameEditor : FileNameEditor
	{
		/// <summary>
		/// CTor
		/// </summary>
		public DatabaseFileNameEditor()
		{
		}


		/// <summary>
		/// Method called to initialize the dialog box with the properties set. We set a filter to make sure standard MS Access filenames are offered.
		/// </summary>
		/// <param name="openFileDialog">The open file dialog.</param>
		protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
		{
			// Base runs first, so the filter and title set here take precedence over its defaults.
			base.InitializeDialog(openFileDialog);
			// Filter entries come in description|pattern pairs. The first pair, Access files, is
			// selected by default.
			openFileDialog.Filter = "Access database files (*.mdb;*.accdb)|*.mdb;*.accdb|All files|*.*";
			openFileDialog.Title = "Please select the MS Access database file";
		}
	}
}
