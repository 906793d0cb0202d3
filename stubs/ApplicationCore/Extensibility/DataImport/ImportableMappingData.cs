// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// The mappings to import for one database driver.
	/// </summary>
	public class ImportableMappingData
	{
		/// <summary>
		/// Creates a new, empty instance.
		/// </summary>
		public ImportableMappingData()
		{
			this.Mappings = new List<ImportableGroupableModelElementMapping>();
		}


		/// <summary>
		/// Adds the mapping specified.
		/// </summary>
		/// <typeparam name="TElement">The type of the element mapped.</typeparam>
		/// <param name="toAdd">The mapping to add.</param>
		public void Add<TElement>(ImportableGroupableModelElementMapping<TElement> toAdd)
			where TElement : ImportableGroupableModelElement
		{
			if(toAdd != null)
			{
				this.Mappings.Add(toAdd);
			}
		}


		/// <summary>
		/// Determines whether no mapping has been added.
		/// </summary>
		/// <returns>true if there are no mappings</returns>
		public bool IsEmpty()
		{
			return this.Mappings.Count == 0;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the id of the driver the mappings are for.
		/// </summary>
		public string DriverID { get; set; }

		/// <summary>
		/// Gets the mappings, in the order added.
		/// </summary>
		public List<ImportableGroupableModelElementMapping> Mappings { get; private set; }
		#endregion
	}
}
