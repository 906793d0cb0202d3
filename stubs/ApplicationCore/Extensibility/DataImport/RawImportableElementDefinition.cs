// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// An element an importer offers at the first level, before its details are read. Each instance gets its own ObjectID, by
	/// which the importer finds the element back when it is picked.
	/// </summary>
	public abstract class RawImportableElementDefinition
	{
		/// <summary>
		/// Creates a new raw element of the type specified, included directly.
		/// </summary>
		/// <param name="elementType">The type of the element.</param>
		/// <param name="name">The name of the element.</param>
		protected RawImportableElementDefinition(ImportableElementType elementType, string name)
		{
			this.ElementType = elementType;
			this.Name = name;
			this.ObjectID = Guid.NewGuid();
			this.IsIncludedDirectly = true;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		public ImportableElementType ElementType { get; private set; }

		/// <summary>
		/// Gets the name of the element in its source.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the id of this raw element.
		/// </summary>
		public Guid ObjectID { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the element was picked itself (false: it comes along with a picked element).
		/// </summary>
		public bool IsIncludedDirectly { get; set; }
		#endregion
	}
}
