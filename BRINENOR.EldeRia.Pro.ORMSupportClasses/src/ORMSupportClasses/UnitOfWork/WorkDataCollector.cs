using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The extra work a DataScope's OnEntityDelete specifies for the delete of an entity: other entities to delete, and relations (PK side
	/// first) over which the rows depending on the deleted entity are deleted or have their FK fields cleared.
	/// </summary>
	public class WorkDataCollector
	{
		/// <summary>
		/// CTor
		/// </summary>
		public WorkDataCollector()
		{
			this.AdditionalEntitiesToDelete = new List<IEntityCore>();
			this.EdgesToTraverse = new List<ValuePair<IEntityRelation, CascadeActionType>>();
		}

		/// <summary>Gets the other entities to delete.</summary>
		public List<IEntityCore> AdditionalEntitiesToDelete { get; private set; }
		/// <summary>Gets the relations to cascade over, each with its action, in the order to traverse them.</summary>
		public List<ValuePair<IEntityRelation, CascadeActionType>> EdgesToTraverse { get; private set; }
	}
}
