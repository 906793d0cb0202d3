using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Access
{
	/// <summary>
	/// UITypeEditor for the security filename element selection in the connection settings dialog
	/// </summary>
	public class SecurityFileNameEditor : FileNameEditor
	{
		/// <summary>
		/// CTor
		/// </summary>
		public SecurityFileNameEditor()
		{
		}


		/// <summary>
		/// Method called to initialize the dialog box with the properties set. We set a filter to make sure standard MS Access filenames are offered.
		/// </summary>
		/// <param name="openFileDialog">The open file dialog.</param>
		protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
		{
			// Base runs first, so the filter and title below take precedence over its defaults.
			base.InitializeDialog(openFileDialog);
			// The first pair, mdw security files, is the one selected when the dialog opens.
			openFileDialog.Filter = "Access security files|*.mdw|All files|*.*";
			openFileDialog.Title = "Please select the MS Access security file";
		}
	}
}
