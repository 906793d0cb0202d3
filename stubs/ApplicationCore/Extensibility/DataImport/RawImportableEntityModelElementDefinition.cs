// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A raw element of the entity model (entity, value type, typed list, typed view, stored procedure or table valued function
	/// call), in a group.
	/// </summary>
	public class RawImportableEntityModelElementDefinition : RawImportableElementDefinition
	{
		/// <summary>
		/// Creates a new raw element; it is placed in its own group unless DestinationGroupName is changed.
		/// </summary>
		/// <param name="elementType">The type of the element.</param>
		/// <param name="name">The name of the element.</param>
		/// <param name="groupName">The group of the element in its source.</param>
		public RawImportableEntityModelElementDefinition(ImportableElementType elementType, string name, string groupName)
			: this(elementType, name, groupName, string.Empty, string.Empty)
		{
		}


		/// <summary>
		/// Creates a new raw element for a subtype.
		/// </summary>
		/// <param name="elementType">The type of the element.</param>
		/// <param name="name">The name of the element.</param>
		/// <param name="groupName">The group of the element in its source.</param>
		/// <param name="superTypeName">The name of the element's supertype.</param>
		/// <param name="superTypeGroupName">The group of the element's supertype.</param>
		public RawImportableEntityModelElementDefinition(ImportableElementType elementType, string name, string groupName, string superTypeName, string superTypeGroupName)
			: base(elementType, name)
		{
			this.GroupName = groupName ?? string.Empty;
			this.DestinationGroupName = this.GroupName;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the group of the element in its source.
		/// </summary>
		public string GroupName { get; private set; }

		/// <summary>
		/// Gets or sets the group to place the element in in the destination project.
		/// </summary>
		public string DestinationGroupName { get; set; }
		#endregion
	}
}
