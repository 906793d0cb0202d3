using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an authorizer, which the entity asks before each action.
	/// </summary>
	public interface IAuthorizer
	{
		/// <summary>Gets the hint what a fetch of a new entity does when the entity may not be loaded.</summary>
		/// <returns>the hint</returns>
		FetchNewAuthorizationFailureResultHint GetFetchNewAuthorizationFailureResultHint();
		/// <summary>Tells whether the field specified of the entity specified may be read.</summary>
		/// <param name="entity">The entity.</param>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>true if allowed</returns>
		bool CanGetFieldValue(IEntityCore entity, int fieldIndex);
		/// <summary>Tells whether the field specified of the entity specified may be set.</summary>
		/// <param name="entity">The entity.</param>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>true if allowed</returns>
		bool CanSetFieldValue(IEntityCore entity, int fieldIndex);
		/// <summary>Tells whether the entity specified may be loaded.</summary>
		/// <param name="entity">The entity.</param>
		/// <returns>true if allowed</returns>
		bool CanLoadEntity(IEntityCore entity);
		/// <summary>Tells whether the new entity specified may be saved.</summary>
		/// <param name="entity">The entity.</param>
		/// <returns>true if allowed</returns>
		bool CanSaveNewEntity(IEntityCore entity);
		/// <summary>Tells whether the existing entity specified may be saved.</summary>
		/// <param name="entity">The entity.</param>
		/// <returns>true if allowed</returns>
		bool CanSaveExistingEntity(IEntityCore entity);
		/// <summary>Tells whether entities may be updated directly in the database with the values of the entity specified.</summary>
		/// <param name="entity">The entity with the new values.</param>
		/// <returns>true if allowed</returns>
		bool CanBatchUpdateEntitiesDirectly(IEntityCore entity);
		/// <summary>Tells whether entities of the type specified may be deleted directly in the database.</summary>
		/// <param name="typeOfEntity">The entity type.</param>
		/// <returns>true if allowed</returns>
		bool CanBatchDeleteEntitiesDirectly(Type typeOfEntity);
		/// <summary>Tells whether entities of the type specified may be inserted directly in the database.</summary>
		/// <param name="typeOfEntity">The entity type.</param>
		/// <returns>true if allowed</returns>
		bool CanBatchInsertEntitiesDirectly(Type typeOfEntity);
		/// <summary>Tells whether the entity specified may be deleted.</summary>
		/// <param name="entity">The entity.</param>
		/// <returns>true if allowed</returns>
		bool CanDeleteEntity(IEntityCore entity);
	}
}
