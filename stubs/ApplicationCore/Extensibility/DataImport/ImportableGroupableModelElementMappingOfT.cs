// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// The mapping of an element of type TElement, to import.
	/// </summary>
	public class ImportableGroupableModelElementMapping<TElement> : ImportableGroupableModelElementMapping
		where TElement : ImportableGroupableModelElement
	{
		/// <summary>
		/// Gets the element mapped.
		/// </summary>
		public override ImportableGroupableModelElement MappedElementBase
		{
			get { return this.MappedElement; }
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the element mapped.
		/// </summary>
		public TElement MappedElement { get; set; }
		#endregion
	}
}
