using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;

namespace BRINENOR.EldeRia.Pro.Importers.EdmxImporter
{
    /// <summary>
    /// Importer for importing Entity model info from an Entity Framework EDMX file.  
    /// </summary>
    public class Importer : ImporterBase<ImportInformationRetriever>
    {
        /// <summary>
        /// CTor
        /// </summary>
        public Importer()
        {
        }


        /// <summary>
        /// Creates the source data collector, returns a property grid sellable class with data collecting properties. 
        /// </summary>
        /// <returns>A data collector instance with one or more properties. Does NOT implement the actually collecting
        /// of the data. It's main task is to collect the data, similar like a dialog.</returns>
        public override Core.GeneralDataStructures.DataCollectorBase CreateSourceDataCollector()
        {
            // The collector is created once and reused, so a filename already picked survives when
            // the grid is shown again.
            if(DataCollector == null)
            {
                DataCollector = new SourceLocator();
            }
            return DataCollector;
        }


        /// <summary>
        /// Creates the instance of the retriever proper. 
        /// </summary>
        protected override void CreateRetriever()
        {
            // The base call creates InformationRetriever; the filename can only be copied across
            // after that.
            base.CreateRetriever();
            if(InformationRetriever != null)
            {
                // The cast assumes DataCollector was made by CreateSourceDataCollector; the
                // filename is copied when the retriever is created, so later edits in the grid do
                // not reach this retriever.
                InformationRetriever.EdmxFileName = ((SourceLocator)DataCollector).EDMXFilename;
            }
        }


        #region Class Property Definitions

        /// <summary>
        /// The description of this importer, used in the application UI
        /// </summary>
        public override string Description
        {
            get { return "EntityFramework EDMX importer"; }
        }

        #endregion
    }
}
