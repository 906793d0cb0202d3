// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Base class of the importable model elements which are placed in a group: entities, value types, typed views, stored
	/// procedure calls and table valued function calls.
	/// </summary>
	public abstract class ImportableGroupableModelElement
	{
		/// <summary>
		/// Creates a new instance with an empty field list.
		/// </summary>
		protected ImportableGroupableModelElement()
		{
			this.Fields = new List<ImportableField>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the group the element is placed in in the destination project.
		/// </summary>
		public string Group { get; set; }

		/// <summary>
		/// Gets or sets the name of the element.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the id of the element in its source.
		/// </summary>
		public Guid ObjectID { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the element was picked itself (false: it came along with a picked element).
		/// </summary>
		public bool IsIncludedDirectly { get; set; }

		/// <summary>
		/// Gets the fields of the element.
		/// </summary>
		public List<ImportableField> Fields { get; private set; }
		#endregion
	}
}
