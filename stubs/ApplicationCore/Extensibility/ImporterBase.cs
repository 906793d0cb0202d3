// Stand-in of the designer's application core (not among the sources): the importer contracts, written from their callers (the importers).
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Base class of an importer the designer hosts. The import wizard shows the importer's source data collector in a property
	/// grid; once it is ready, the wizard has the importer create its retriever and works with that.
	/// </summary>
	/// <typeparam name="TRetriever">The type of the importer's retriever.</typeparam>
	public abstract class ImporterBase<TRetriever>
		where TRetriever : ImportInformationRetrieverBase, new()
	{
		/// <summary>
		/// Creates the source data collector: the object with the properties the user fills in to point at the source.
		/// </summary>
		/// <returns>the data collector</returns>
		public abstract DataCollectorBase CreateSourceDataCollector();


		/// <summary>
		/// Creates the retriever (through CreateRetriever) and returns it. Called by the import wizard once the data collector is ready.
		/// </summary>
		/// <param name="entryExeLocation">The full path of the designer's executable.</param>
		/// <returns>the retriever</returns>
		public TRetriever ProduceRetriever(string entryExeLocation)
		{
			this.EntryExeLocation = entryExeLocation;
			this.CreateRetriever();
			return this.InformationRetriever;
		}


		/// <summary>
		/// Creates a new retriever and passes on the location of the designer's executable. Overrides pass on the source data.
		/// </summary>
		protected virtual void CreateRetriever()
		{
			this.InformationRetriever = new TRetriever();
			this.InformationRetriever.EntryExeLocation = this.EntryExeLocation ?? string.Empty;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the description of the importer, shown in the designer.
		/// </summary>
		public abstract string Description { get; }

		/// <summary>
		/// Gets or sets the source data collector.
		/// </summary>
		public DataCollectorBase DataCollector { get; set; }

		/// <summary>
		/// Gets the retriever last created.
		/// </summary>
		public TRetriever InformationRetriever { get; private set; }

		/// <summary>
		/// Gets the full path of the designer's executable, passed on to the retriever.
		/// </summary>
		public string EntryExeLocation { get; private set; }
		#endregion
	}
}
