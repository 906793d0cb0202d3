using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
    /// <summary>
    /// Class which is selected with a property grid, and used by the plugin to locate load and get the gap 
    /// </summary>
    public class SourceLocator : DataCollectorBase 
    {
        #region Class Member Declaration
        private string _elderiaProProjectFilename;
        #endregion


        public SourceLocator()
        {
            // Starts empty rather than null, so IsReady is false until the user picks a file.
            _elderiaProProjectFilename = string.Empty;
        }


        protected override HashSet<string> GetPropertyNamesForBag()
        {
            // The name must match the property name exactly, as it is the key under which the
            // value is kept in the property bag.
            return new HashSet<string>() { "EldeRiaProProjectFilename" };
        }

        #region Class Property Declaration

        /// <summary>
        /// Gets or sets the EldeRia Pro project filename.
        /// </summary>
        [System.ComponentModel.Description(
            "The EldeRia Pro project file which contains the elements to import.")]
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.Editor(typeof(SourceFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EldeRiaProProjectFilename
        {
            get { return _elderiaProProjectFilename; }
            set
            {
                // The old value is kept so the change notification carries both values, even when
                // the new value is identical.
                var oldValue = _elderiaProProjectFilename;
                _elderiaProProjectFilename = value;
                RaiseOnChange(oldValue, value, "EldeRiaProProjectFilename");
            }
        }

        /// <summary>
        /// /// Called to check if the Source is ready to go, enables you to make sure all the fields etc. are set to go
        /// </summary>
        public override bool IsReady
        {
            // Only checks that a name is set; whether the file exists or can be loaded is not
            // checked here.
            get { return !string.IsNullOrEmpty(_elderiaProProjectFilename); }
        }

        #endregion
    }
}
