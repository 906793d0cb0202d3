using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.EntityClasses;
using Northwind.HelperClasses;

namespace Northwind.RelationClasses
{
	/// <summary>Implements the relations for the entity type: Shippers.</summary>
	public class ShippersRelations
	{

		/// <summary>CTor</summary>
		public ShippersRelations()
		{
		}

		/// <summary>Gets all relations of the ShippersEntity as a list of IEntityRelation objects.</summary>
		public virtual System.Collections.Generic.List<BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityRelation> GetAllRelations() {
			// The list holds only the Orders relation because Shippers has no other relation here;
			// add any new relation of Shippers to this list as well.
			System.Collections.Generic.List<BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityRelation> toReturn = new System.Collections.Generic.List<BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityRelation>();
			toReturn.Add(this.OrdersEntityUsingShipVia);
			return toReturn;
		}

		/// <summary>Returns a new IEntityRelation object, between ShippersEntity and OrdersEntity over the 1:n relation they have, using the relation between the fields: Shippers.ShipperId - Orders.ShipVia</summary>
		public virtual IEntityRelation OrdersEntityUsingShipVia {
			get
			{
				// A new relation object is built on every get, so callers that add it to a
				// relation collection never share or mutate one instance.
				IEntityRelation relation = new EntityRelation(BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationType.OneToMany, "Orders", true);
				// The PK side field comes first and the FK side second; swapping them would
				// reverse the join direction of this one-to-many relation.
				relation.AddEntityFieldPair(ShippersFields.ShipperId, OrdersFields.ShipVia);

				// Both inheritance infos are looked up by entity name, so these strings must match
				// the names the inheritance provider is keyed by.
				relation.InheritanceInfoPkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("ShippersEntity", true);
				relation.InheritanceInfoFkSideEntity = InheritanceInfoProviderSingleton.GetInstance().GetInheritanceInfo("OrdersEntity", false);
				return relation;
			}
		}

		/// <summary>stub, not used in this entity, only for TargetPerEntity entities.</summary>
		public virtual IEntityRelation GetSubTypeRelation(string subTypeEntityName) { return null; }

		/// <summary>stub, not used in this entity, only for TargetPerEntity entities.</summary>
		public virtual IEntityRelation GetSuperTypeRelation() { return null;}
	}

}
