// Stand-in of the designer's application core (not among the sources): the members the importers call, written from their callers.
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A field as unique constraints and field paths refer to it, and its foreign key flags.
	/// </summary>
	public partial class FieldElement : IFieldElementCore, IMappableField
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets a value indicating whether the field was created for a relationship (a foreign key field the designer added).
		/// </summary>
		public bool IsAutoCreatedFkField { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is a foreign key field brought in by an import from other data.
		/// </summary>
		public bool FkImportedFromOtherData { get; set; }
		#endregion
	}
}
