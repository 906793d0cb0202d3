using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// A reference from an entity read from XML to another entity, resolved after the whole document is read.
	/// </summary>
	public class NodeEntityReference
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the entity which holds the reference.
		/// </summary>
		public IEntityCore Entity { get; set; }
		/// <summary>
		/// Gets or sets the navigator the reference is for.
		/// </summary>
		public string PropertyName { get; set; }
		/// <summary>
		/// Gets or sets the object id of the referenced entity.
		/// </summary>
		public Guid ReferencedObjectID { get; set; }
		#endregion
	}
}
