using System.Windows.Forms.Design;
using System.Windows.Forms;

using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;

namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
	/// <summary>
	/// Small custom filename editor.
	/// </summary>
	public class SourceFileNameEditor : FileNameEditor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourceFileNameEditor"/> class.
		/// </summary>
		public SourceFileNameEditor()
		{
		}


		/// <summary>
		/// Runs the dialog, mainly adding the filter for the dialog
		/// </summary>
		/// <param name="openFileDialog">the dialog to set the filter for</param>
		protected override void InitializeDialog(OpenFileDialog openFileDialog)
		{
			// The base is called first, so the filter and title set here replace its defaults.
			base.InitializeDialog(openFileDialog);
			// The filter is "description|pattern", so only .elderiaproj files are listed.
			openFileDialog.Filter = "EldeRia Pro project files (*.elderiaproj)|*.elderiaproj";
			openFileDialog.Title = "Please select the EldeRia Pro project to import from";
		}
	}
}
