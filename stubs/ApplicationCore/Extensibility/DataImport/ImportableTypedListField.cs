// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A field of an importable typed list.
	/// </summary>
	public class ImportableTypedListField
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the aggregate function applied to the field.
		/// </summary>
		public AggregateFunction AggregateFunctionToUse { get; set; }

		/// <summary>
		/// Gets or sets the caption.
		/// </summary>
		public string Caption { get; set; }

		/// <summary>
		/// Gets or sets the alias of the field.
		/// </summary>
		public string FieldAlias { get; set; }

		/// <summary>
		/// Gets or sets the entity field the typed list field stands for.
		/// </summary>
		public ImportableMappableFieldWrapper RepresentedField { get; set; }

		/// <summary>
		/// Gets or sets the alias the field comes from.
		/// </summary>
		public ImportableTypedListEntityAlias SourceEntityAlias { get; set; }
		#endregion
	}
}
