using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace BRINENOR.EldeRia.Pro.Importers.EdmxImporter
{
    /// <summary>
    /// Editor class for the EDMX filename.
    /// </summary>
    public class SourceFileNameEditor : FileNameEditor
    {
        /// <summary>
        /// CTor
        /// </summary>
        public SourceFileNameEditor()
        {
        }


        /// <summary>
        /// Initialize the dialog to be used for file browsing.
        /// </summary>
        /// <param name="openFileDialog">File dialog for browsing.</param>
        protected override void InitializeDialog(OpenFileDialog openFileDialog)
        {
            // The base setup runs first, so the filter and title set below replace its defaults.
            base.InitializeDialog(openFileDialog);

			// The dialog only lists .edmx files; other files can still be typed in, since nothing
			// here checks the extension.
			openFileDialog.Filter = "Entity Framework EDMX files (*.edmx)|*.edmx";
			openFileDialog.Title = "Please select the Entity Framework EDMX file to import from";
        }
    }
}
