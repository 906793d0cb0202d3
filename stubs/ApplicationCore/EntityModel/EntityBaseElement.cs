// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Base class of entities and value types: elements with fields and unique constraints.
	/// </summary>
	public abstract partial class EntityBaseElement : GroupableModelElement
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="groupName">The group the element is placed in; empty for none.</param>
		protected EntityBaseElement(string name, string groupName) : base(name, groupName)
		{
			this.UniqueConstraints = new List<UniqueConstraint>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the unique constraints defined on this element's fields.
		/// </summary>
		public List<UniqueConstraint> UniqueConstraints { get; private set; }
		#endregion
	}
}
