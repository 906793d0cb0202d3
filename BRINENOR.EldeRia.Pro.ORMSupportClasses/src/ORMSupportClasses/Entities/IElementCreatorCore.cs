using System;
using BRINENOR.EldeRia.Pro.QuerySpec;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the creator of the elements (factories) of a generated layer.
	/// </summary>
	public interface IElementCreatorCore
	{
		/// <summary>
		/// Gets the factory of the entity type specified.
		/// </summary>
		/// <param name="entityTypeValue">The entity type value, as defined by the generated layer.</param>
		/// <returns>the factory</returns>
		IEntityFactoryCore GetFactory(int entityTypeValue);

		/// <summary>
		/// Gets the factory of the entity type specified.
		/// </summary>
		/// <param name="typeOfEntity">The type of the entity.</param>
		/// <returns>the factory, or null if the type isn't an entity type of the generated layer</returns>
		IEntityFactoryCore GetFactory(Type typeOfEntity);

		/// <summary>
		/// Creates the relation which brings the derived table specified into a FROM clause.
		/// </summary>
		/// <param name="leftOperand">The derived table.</param>
		/// <returns>the relation</returns>
		IDynamicRelation CreateDynamicRelation(DerivedTableDefinition leftOperand);

		/// <summary>
		/// Creates the relation which brings the plain SQL query specified into a FROM clause.
		/// </summary>
		/// <param name="leftOperand">The plain SQL query.</param>
		/// <returns>the relation</returns>
		IDynamicRelation CreateDynamicRelation(PlainSQLQuerySpecification leftOperand);
	}
}
