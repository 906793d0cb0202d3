// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A raw element of a derived model (a root document).
	/// </summary>
	public class RawImportableDerivedModelElementDefinition : RawImportableElementDefinition
	{
		/// <summary>
		/// Creates a new raw element; it is placed in its own derived model unless DestinationDerivedModelName is changed.
		/// </summary>
		/// <param name="elementType">The type of the element.</param>
		/// <param name="name">The name of the element.</param>
		/// <param name="derivedModelName">The name of the derived model the element is in.</param>
		public RawImportableDerivedModelElementDefinition(ImportableElementType elementType, string name, string derivedModelName)
			: base(elementType, name)
		{
			this.DerivedModelName = derivedModelName ?? string.Empty;
			this.DestinationDerivedModelName = this.DerivedModelName;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the name of the derived model the element is in.
		/// </summary>
		public string DerivedModelName { get; private set; }

		/// <summary>
		/// Gets or sets the name of the derived model to place the element in in the destination project.
		/// </summary>
		public string DestinationDerivedModelName { get; set; }
		#endregion
	}
}
