using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.QuerySpec;
using Northwind.DaoClasses;
using Northwind.RelationClasses;

namespace Northwind.FactoryClasses
{
	/// <summary>Element creator for creating project elements from somewhere else, like inside Linq providers and the query factory.</summary>
	public class ElementCreator : IElementCreator
	{
		/// <summary>Gets the factory of the Entity type with the Northwind.EntityType value passed in</summary>
		/// <param name="entityTypeValue">The entity type value.</param>
		/// <returns>the entity factory of the entity type or null if not found</returns>
		public IEntityFactoryCore GetFactory(int entityTypeValue)
		{
			return EntityFactoryFactory.GetFactory((EntityType)entityTypeValue);
		}

		/// <summary>Gets the factory of the Entity type with the .NET type passed in</summary>
		/// <param name="typeOfEntity">The type of entity.</param>
		/// <returns>the entity factory of the entity type or null if not found</returns>
		public IEntityFactory GetFactory(Type typeOfEntity)
		{
			return EntityFactoryFactory.GetFactory(typeOfEntity);
		}

		/// <summary>Gets the factory of the Entity type with the .NET type passed in</summary>
		/// <param name="typeOfEntity">The type of entity.</param>
		/// <returns>the entity factory of the entity type or null if not found</returns>
		IEntityFactoryCore IElementCreatorCore.GetFactory(Type typeOfEntity)
		{
			return this.GetFactory(typeOfEntity);
		}

		/// <summary>Creates a new typed list DAO, which runs the queries which aren't bound to one entity type.</summary>
		/// <returns>a new TypedListDAO</returns>
		public IDao GetTypedListDao()
		{
			return DAOFactory.CreateTypedListDAO();
		}

		/// <summary>Creates a new dynamic relation instance</summary>
		/// <param name="leftOperand">The left operand.</param>
		/// <returns>ready to use dynamic relation</returns>
		public IDynamicRelation CreateDynamicRelation(DerivedTableDefinition leftOperand)
		{
			return new DynamicRelation(leftOperand);
		}

		/// <summary>Creates a new dynamic relation instance for a plain SQL query as the source of a query.</summary>
		/// <param name="leftOperand">The plain SQL query.</param>
		/// <returns>ready to use dynamic relation</returns>
		public IDynamicRelation CreateDynamicRelation(PlainSQLQuerySpecification leftOperand)
		{
			return new DynamicRelation(new DerivedTableDefinition(leftOperand));
		}
	}
}
