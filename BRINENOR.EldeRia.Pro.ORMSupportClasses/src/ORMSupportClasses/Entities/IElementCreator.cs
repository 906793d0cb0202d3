using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the element creator of a SelfServicing generated layer.
	/// </summary>
	public interface IElementCreator : IElementCreatorCore
	{
		/// <summary>
		/// Gets the factory of the entity type specified.
		/// </summary>
		/// <param name="typeOfEntity">The type of the entity.</param>
		/// <returns>the factory, or null if the type isn't an entity type of the generated layer</returns>
		new IEntityFactory GetFactory(Type typeOfEntity);

		/// <summary>
		/// Gets the DAO which runs queries which aren't bound to one entity type (typed lists, projections).
		/// </summary>
		/// <returns>the DAO</returns>
		IDao GetTypedListDao();
	}
}
