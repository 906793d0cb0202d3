using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.Importers.EdmxImporter
{
    /// <summary>
    /// Class which is selected with a property grid, and used by the plugin to locate load and get the gap 
    /// </summary>
    public class SourceLocator : DataCollectorBase 
    {
        #region Class Member Declaration
        private string _edmxFilename;
        #endregion


        public SourceLocator()
        {
            // Starts empty rather than null, so IsReady is false until an EDMX file is chosen.
            _edmxFilename = string.Empty;
        }


        protected override HashSet<string> GetPropertyNamesForBag()
        {
            // Must match the property name, which is also the name passed to RaiseOnChange.
            return new HashSet<string>() { "EDMXFilename" };
        }

        #region Class Property Declaration

        /// <summary>
        /// Gets or sets the EDMX filename.
        /// </summary>
        [System.ComponentModel.Description(
            "The Entity Framework EDMX file which contains the elements to import.")]
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.Editor(typeof(SourceFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EDMXFilename
        {
            get { return _edmxFilename; }
            set
            {
                var oldValue = _edmxFilename;
                _edmxFilename = value;
                // The notification is raised on every set, even if the value did not change.
                RaiseOnChange(oldValue, value, "EDMXFilename");
            }
        }

        /// <summary>
        /// /// Called to check if the Source is ready to go, enables you to make sure all the fields etc. are set to go
        /// </summary>
        public override bool IsReady
        {
            // True once any name is entered; the extension and existence of the file are not
            // checked.
            get { return !string.IsNullOrEmpty(_edmxFilename); }
        }

        #endregion
    }
}
