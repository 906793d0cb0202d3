// Stand-in of the designer's application core (not among the sources): the members the importers (025) call, written from their callers.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The field of a field mapping as a wrapper.
	/// </summary>
	public partial class FieldMapping
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets the field mapped, as a wrapper.
		/// </summary>
		public MappableFieldWrapper MappedFieldWrapper
		{
			get { return new MappableFieldWrapper(null, this.MappedFieldInstance); }
		}
		#endregion
	}
}
