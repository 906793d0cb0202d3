using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an auditor, which the entity tells about each action.
	/// </summary>
	public interface IAuditor
	{
		/// <summary>Tells whether the action specified needs a transaction for the audit entities.</summary>
		/// <param name="actionToStart">The action.</param>
		/// <returns>true if a transaction is needed</returns>
		bool RequiresTransactionForAuditEntities(SingleStatementQueryAction actionToStart);
		/// <summary>Audits a read of a field.</summary>
		/// <param name="entity">The entity.</param>
		/// <param name="fieldIndex">Index of the field.</param>
		void AuditEntityFieldGet(IEntityCore entity, int fieldIndex);
		/// <summary>Audits a set of a field.</summary>
		/// <param name="entity">The entity.</param>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="originalValue">The value before the set.</param>
		void AuditEntityFieldSet(IEntityCore entity, int fieldIndex, object originalValue);
		/// <summary>Audits the removal of a related entity.</summary>
		/// <param name="entity">The entity.</param>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="mappedFieldName">The navigator.</param>
		void AuditDereferenceOfRelatedEntity(IEntityCore entity, IEntityCore relatedEntity, string mappedFieldName);
		/// <summary>Audits the setting of a related entity.</summary>
		/// <param name="entity">The entity.</param>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="mappedFieldName">The navigator.</param>
		void AuditReferenceOfRelatedEntity(IEntityCore entity, IEntityCore relatedEntity, string mappedFieldName);
		/// <summary>Audits the insert of a new entity.</summary>
		/// <param name="entity">The entity.</param>
		void AuditInsertOfNewEntity(IEntityCore entity);
		/// <summary>Audits the update of an existing entity.</summary>
		/// <param name="entity">The entity.</param>
		void AuditUpdateOfExistingEntity(IEntityCore entity);
		/// <summary>Audits an update of entities directly in the database.</summary>
		/// <param name="entity">The entity with the new values.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="relations">The relations.</param>
		/// <param name="numberOfEntitiesUpdated">The number of updated entities.</param>
		void AuditDirectUpdateOfEntities(IEntityCore entity, IPredicate filter, IRelationCollection relations, int numberOfEntitiesUpdated);
		/// <summary>Audits the delete of an entity.</summary>
		/// <param name="entity">The entity.</param>
		void AuditDeleteOfEntity(IEntityCore entity);
		/// <summary>Audits the load of an entity.</summary>
		/// <param name="entity">The entity.</param>
		void AuditLoadOfEntity(IEntityCore entity);
		/// <summary>Audits a delete of entities directly in the database.</summary>
		/// <param name="typeOfEntity">The entity type.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="relations">The relations.</param>
		/// <param name="numberOfEntitiesDeleted">The number of deleted entities.</param>
		void AuditDirectDeleteOfEntities(Type typeOfEntity, IPredicate filter, IRelationCollection relations, int numberOfEntitiesDeleted);
		/// <summary>Audits an insert of entities directly in the database.</summary>
		/// <param name="typeOfEntity">The entity type.</param>
		/// <param name="selectQuery">The query which produced the inserted rows.</param>
		/// <param name="numberOfEntitiesInserted">The number of inserted entities.</param>
		void AuditDirectInsertOfEntities(Type typeOfEntity, BRINENOR.EldeRia.Pro.QuerySpec.DynamicQuery selectQuery, int numberOfEntitiesInserted);
	}
}
