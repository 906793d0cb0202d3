// Stand-in of the designer's application core (not among the sources): the members the importers (025) call, written from their callers.
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// The aggregate, caption and field wrapper of a typed list field.
	/// </summary>
	public partial class TypedListFieldDefinition
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the aggregate function applied to the field.
		/// </summary>
		public AggregateFunction AggregateFunctionToUse { get; set; }

		/// <summary>
		/// Gets or sets the caption of the field.
		/// </summary>
		public string Caption { get; set; } = string.Empty;

		/// <summary>
		/// Gets the entity field the typed list field stands for, as a wrapper.
		/// </summary>
		public MappableFieldWrapper MappedFieldWrapper
		{
			get { return new MappableFieldWrapper(null, this.MappedFieldInstance); }
		}
		#endregion
	}
}
