// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// An inheritance edge to import: the subtype and its supertype. ParentNode and ChildNode are the same ends under the
	/// names the orphan check reads them by.
	/// </summary>
	public class ImportableInheritanceEdge
	{
		#region Class Property Declarations (other names)
		/// <summary>
		/// Gets the parent in the hierarchy: the supertype.
		/// </summary>
		public ImportableEntity ParentNode
		{
			get { return this.SuperType; }
		}

		/// <summary>
		/// Gets the child in the hierarchy: the subtype.
		/// </summary>
		public ImportableEntity ChildNode
		{
			get { return this.SubType; }
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the subtype.
		/// </summary>
		public ImportableEntity SubType { get; set; }

		/// <summary>
		/// Gets or sets the supertype.
		/// </summary>
		public ImportableEntity SuperType { get; set; }
		#endregion
	}
}
