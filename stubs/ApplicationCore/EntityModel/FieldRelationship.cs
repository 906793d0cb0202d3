// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A pair of fields of a relationship: a field of the PK side and the field of the FK side which refers to it.
	/// </summary>
	public class FieldRelationship
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="pkField">The field of the PK side.</param>
		/// <param name="fkField">The field of the FK side.</param>
		public FieldRelationship(FieldElement pkField, FieldElement fkField)
		{
			this.PkField = pkField;
			this.FkField = fkField;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the field of the PK side.
		/// </summary>
		public FieldElement PkField { get; private set; }

		/// <summary>
		/// Gets the field of the FK side.
		/// </summary>
		public FieldElement FkField { get; private set; }
		#endregion
	}
}
