using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an entity object, as the query, field and persistence classes of this assembly use it.
	/// </summary>
	public interface IEntityCore : INotifyPropertyChanged
	{
		#region Methods
		/// <summary>
		/// Gets all relations of the entity, one per navigator.
		/// </summary>
		/// <returns>the relations</returns>
		List<IEntityRelation> GetAllRelations();
		/// <summary>
		/// Gets the concurrency predicate to use for the action specified, or null if none.
		/// </summary>
		/// <param name="predicateTypeToCreate">The action the predicate is for.</param>
		/// <returns>the predicate, or null</returns>
		IPredicateExpression GetConcurrencyPredicate(ConcurrencyPredicateType predicateTypeToCreate);
		/// <summary>
		/// Sets the related entity specified as the related entity of the field (navigator) specified.
		/// </summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">Name of the navigator.</param>
		void SetRelatedEntity(IEntityCore relatedEntity, string fieldName);
		/// <summary>
		/// Unsets the related entity specified from the field (navigator) specified.
		/// </summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">Name of the navigator.</param>
		void UnsetRelatedEntity(IEntityCore relatedEntity, string fieldName);
		/// <summary>
		/// Unsets the related entity specified from the field (navigator) specified.
		/// </summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">Name of the navigator.</param>
		/// <param name="signalRelatedEntityManyToOne">if set to <c>true</c> the FK fields are reset as well.</param>
		void UnsetRelatedEntity(IEntityCore relatedEntity, string fieldName, bool signalRelatedEntityManyToOne);
		/// <summary>
		/// Marks the entity as changed.
		/// </summary>
		void FlagMeAsChanged();
		/// <summary>
		/// Marks the entity as saved.
		/// </summary>
		void FlagAsSaved();
		/// <summary>
		/// Gets a description of the entity (type and primary key values).
		/// </summary>
		/// <param name="switchFlag">The trace switch flag; nothing is produced when false.</param>
		/// <returns>the description</returns>
		string GetEntityDescription(bool switchFlag);
		/// <summary>
		/// Gets a description of the entity specified (type and primary key values).
		/// </summary>
		/// <param name="switchFlag">The trace switch flag; nothing is produced when false.</param>
		/// <param name="entity">The entity.</param>
		/// <returns>the description</returns>
		string GetEntityDescription(bool switchFlag, IEntityCore entity);
		/// <summary>
		/// Gets the field with the name specified, or null.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>the field</returns>
		IEntityFieldCore GetFieldByName(string fieldName);
		/// <summary>
		/// Checks whether the entity is of the entity type specified or a subtype of it.
		/// </summary>
		/// <param name="typeOfEntity">The entity type value.</param>
		/// <returns>true if so</returns>
		bool CheckIfIsSubTypeOf(int typeOfEntity);
		/// <summary>
		/// Checks whether the entity waits for FK values of entities in the queue specified.
		/// </summary>
		/// <typeparam name="TEntity">The type of the entities in the queue.</typeparam>
		/// <param name="inQueue">The queued entities per object id.</param>
		/// <returns>true if the entity has pending FK syncs</returns>
		bool CheckIfEntityHasPendingFkSyncs<TEntity>(Dictionary<Guid, TEntity> inQueue) where TEntity : IEntityCore;
		/// <summary>
		/// Gets the related entities and collections per navigator.
		/// </summary>
		/// <returns>the related data</returns>
		Dictionary<string, object> GetRelatedData();
		/// <summary>
		/// Gets the relations of the navigator specified.
		/// </summary>
		/// <param name="fieldName">Name of the navigator.</param>
		/// <returns>the relations</returns>
		RelationCollection GetRelationsForFieldOfType(string fieldName);
		/// <summary>
		/// Sets the navigator property specified to the entity specified.
		/// </summary>
		/// <param name="propertyName">Name of the navigator.</param>
		/// <param name="entity">The entity; null marks the navigator fetched (a 1:n navigator then holds an empty collection).</param>
		void SetRelatedEntityProperty(string propertyName, IEntityCore entity);
		/// <summary>
		/// Saves the field values under the name specified.
		/// </summary>
		/// <param name="name">The name.</param>
		void SaveFields(string name);
		/// <summary>
		/// Rolls the field values back to the ones saved under the name specified.
		/// </summary>
		/// <param name="name">The name.</param>
		void RollbackFields(string name);
		/// <summary>
		/// Discards all saved field values.
		/// </summary>
		void DiscardSavedFields();
		/// <summary>
		/// Accepts the current field values as the db values.
		/// </summary>
		void AcceptChanges();
		/// <summary>
		/// Sets the field values back to the db values.
		/// </summary>
		void RejectChanges();
		/// <summary>
		/// Gets the current value of the field with the index specified.
		/// </summary>
		/// <param name="fieldIndex">The index of the field.</param>
		/// <returns>the value</returns>
		object GetCurrentFieldValue(int fieldIndex);
		/// <summary>
		/// Gets the related entities which depend on this entity (this entity is on the PK side of a 1:1 relation with them).
		/// </summary>
		/// <returns>the entities</returns>
		IEnumerable<IEntityCore> GetDependingRelatedEntities();
		/// <summary>
		/// Gets the related entities this entity depends on (on the PK side of a relation with this entity).
		/// </summary>
		/// <returns>the entities</returns>
		IEnumerable<IEntityCore> GetDependentRelatedEntities();
		/// <summary>
		/// Gets the entity collections of this entity's navigators.
		/// </summary>
		/// <returns>the collections</returns>
		IEnumerable<IEntityCollectionCore> GetMemberEntityCollections();
		/// <summary>
		/// Gets the factory of this entity's type.
		/// </summary>
		/// <returns>the factory</returns>
		IEntityFactoryCore GetEntityFactory();
		/// <summary>
		/// Gets the inheritance info provider of the generated layer.
		/// </summary>
		/// <returns>the provider</returns>
		IInheritanceInfoProvider GetInheritanceInfoProvider();
		/// <summary>
		/// Gets the inheritance info of this entity, or null.
		/// </summary>
		/// <returns>the info</returns>
		IInheritanceInfo GetInheritanceInfo();
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the fields of the entity.
		/// </summary>
		IEntityFieldsCore Fields { get; set; }
		/// <summary>
		/// Gets the name of the entity, e.g. CustomersEntity.
		/// </summary>
		string EldeRiaProEntityName { get; }
		/// <summary>
		/// Gets the entity type value of the entity.
		/// </summary>
		int EldeRiaProEntityTypeValue { get; }
		/// <summary>
		/// Gets the type of the inheritance hierarchy the entity is in.
		/// </summary>
		InheritanceHierarchyType EldeRiaProIsInHierarchyOfType { get; }
		/// <summary>
		/// Gets or sets the id of this entity object.
		/// </summary>
		Guid ObjectID { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the entity is marked for deletion.
		/// </summary>
		bool MarkedForDeletion { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the entity is being deserialized.
		/// </summary>
		bool IsDeserializing { get; set; }
		/// <summary>
		/// Gets a value indicating whether the entity can only be updated.
		/// </summary>
		bool IsUpdateOnlyEntity { get; }
		/// <summary>
		/// Gets or sets a value indicating whether the entity is new (not yet stored).
		/// </summary>
		bool IsNew { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether a field of the entity was changed.
		/// </summary>
		bool IsDirty { get; set; }
		/// <summary>
		/// Gets or sets the context the entity is in.
		/// </summary>
		Context ActiveContext { get; set; }
		/// <summary>
		/// Gets or sets the provider of the default values of the types.
		/// </summary>
		ITypeDefaultValue TypeDefaultValueProviderToUse { get; set; }
		/// <summary>
		/// Gets the custom properties of the entity type.
		/// </summary>
		Dictionary<string, string> CustomPropertiesOfType { get; }
		/// <summary>
		/// Gets the custom properties of the fields of the entity type.
		/// </summary>
		Dictionary<string, Dictionary<string, string>> FieldsCustomPropertiesOfType { get; }
		/// <summary>
		/// Gets the primary key fields.
		/// </summary>
		IList PrimaryKeyFields { get; }
		/// <summary>
		/// Gets the definitions of the primary key fields.
		/// </summary>
		List<IFieldInfo> PrimaryKeyFieldInfos { get; }
		#endregion

		#region Events
		/// <summary>
		/// Raised after the entity was saved.
		/// </summary>
		event EventHandler AfterSave;
		#endregion
	}
}
