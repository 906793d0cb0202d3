using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the SelfServicing entities: an entity which fetches, saves and deletes itself through the DAO of its type. The generated
	/// entity supplies its factory (CreateEntityFactory), its DAO (CreateDAOInstance) and its static meta data (GetEntityStaticMetaData); its
	/// field properties read and write through GetValue / SetValue.
	/// </summary>
	[Serializable]
	public abstract class EntityBase : EntityCore<IEntityFields>, IEntity
	{
		#region Class Member Declarations
		[NonSerialized]
		private IEntityCollection _parentCollection;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor: the entity is new, with the empty fields of its type, its validator, concurrency predicate factory, authorizer and auditor
		/// (CreateValidator, ... and dependency injection).
		/// </summary>
		protected EntityBase() : base(true)
		{
			OnInitializing();
			this.Fields = CreateFields();
			this.Fields.State = EntityState.New;
			this.IsNew = true;
			PerformDependencyInjection();
			OnInitialized();
		}


		/// <summary>
		/// Deserialization CTor
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected EntityBase(SerializationInfo info, StreamingContext context) : base(true)
		{
			DeserializeEntityCoreData(info, context);
		}
		#endregion

		#region Persistence methods
		/// <summary>
		/// Saves the entity: inserts it when it's new (the identity value is read back into its field), otherwise updates its changed fields.
		/// The entity runs in the transaction it was added to, if any. After the save the entity is out of sync: the next read of a field
		/// refetches it, unless MarkSavedEntitiesAsFetched is set.
		/// </summary>
		/// <returns>true if the save succeeded or there was nothing to save</returns>
		public bool Save()
		{
			return Save(null);
		}


		/// <summary>
		/// Saves the entity; an update only succeeds when the row also matches the restriction specified.
		/// </summary>
		/// <param name="updateRestriction">An extra filter for the update (e.g. a concurrency predicate). Can be null.</param>
		/// <returns>true if the save succeeded or there was nothing to save</returns>
		/// <exception cref="ORMEntityIsDeletedException">when the entity was deleted.</exception>
		public virtual bool Save(IPredicate updateRestriction)
		{
			if(this.Fields.State == EntityState.Deleted)
			{
				throw new ORMEntityIsDeletedException("This entity is deleted from the database and can't be saved.", this);
			}
			if(!this.IsNew && !this.IsDirty)
			{
				return true;
			}
			bool isNew = this.IsNew;
			if(isNew ? !CallOnCanSaveNewEntity() : !CallOnCanSaveExistingEntity())
			{
				return false;
			}
			CallOnBeforeEntitySave();
			CallValidateEntityBeforeSave();
			IDao dao = CreateDAOInstance();
			bool succeeded;
			if(isNew)
			{
				succeeded = dao.AddNew(this.Fields, this.Transaction);
			}
			else
			{
				if(updateRestriction == null)
				{
					updateRestriction = GetConcurrencyPredicate(ConcurrencyPredicateType.Save);
				}
				succeeded = dao.UpdateExisting(this.Fields, this.Transaction, updateRestriction);
			}
			if(!succeeded)
			{
				return false;
			}
			if(isNew)
			{
				CallOnAuditInsertOfNewEntity();
			}
			else
			{
				CallOnAuditUpdateOfExistingEntity();
			}
			this.IsNew = false;
			this.Fields.AcceptChanges();
			this.Fields.State = EntityCore<IEntityFields>.MarkSavedEntitiesAsFetched ? EntityState.Fetched : EntityState.OutOfSync;
			CallValidateEntityAfterSave();
			OnEntityAfterSave(this, EventArgs.Empty);
			return true;
		}


		/// <summary>
		/// Deletes the entity from the database.
		/// </summary>
		/// <returns>true if the row was deleted</returns>
		public bool Delete()
		{
			return Delete(null);
		}


		/// <summary>
		/// Deletes the entity from the database; the delete only succeeds when the row also matches the restriction specified.
		/// </summary>
		/// <param name="deleteRestriction">An extra filter (e.g. a concurrency predicate). Can be null.</param>
		/// <returns>true if the row was deleted</returns>
		/// <exception cref="ORMGeneralOperationException">when the entity is new.</exception>
		public virtual bool Delete(IPredicate deleteRestriction)
		{
			if(this.IsNew)
			{
				throw new ORMGeneralOperationException("A new entity isn't in the database and can't be deleted.");
			}
			if(!CallOnCanDeleteEntity())
			{
				return false;
			}
			CallValidateEntityBeforeDelete();
			if(deleteRestriction == null)
			{
				deleteRestriction = GetConcurrencyPredicate(ConcurrencyPredicateType.Delete);
			}
			bool succeeded = CreateDAOInstance().DeleteExisting(this.Fields, this.Transaction, deleteRestriction);
			if(succeeded)
			{
				CallOnAuditDeleteOfEntity();
				this.Fields.State = EntityState.Deleted;
			}
			return succeeded;
		}


		/// <summary>
		/// Fetches the entity again from the database, by its primary key.
		/// </summary>
		/// <returns>true if the row was found</returns>
		public virtual bool Refetch()
		{
			return Fetch(null);
		}


		/// <summary>
		/// Fetches the row of the primary key values the fields of this entity hold into this entity, with the related entities of the prefetch
		/// path specified. When no row is found, the entity stays new.
		/// </summary>
		/// <param name="prefetchPathToUse">The prefetch path. Can be null.</param>
		/// <returns>true if the row was found</returns>
		protected bool Fetch(IPrefetchPath prefetchPathToUse)
		{
			if(!CallOnCanLoadEntity())
			{
				return false;
			}
			bool found = CreateDAOInstance().FetchExisting(this, this.Transaction, prefetchPathToUse);
			if(found)
			{
				CallOnAuditLoadOfEntity();
				CallValidateEntityAfterLoad();
			}
			else
			{
				this.IsNew = true;
				this.Fields.State = EntityState.New;
			}
			return found;
		}


		/// <summary>
		/// Fetches the entity with the primary key values specified (in the order of the primary key fields) into this entity.
		/// </summary>
		/// <param name="prefetchPathToUse">The prefetch path. Can be null.</param>
		/// <param name="primaryKeyValues">The values of the primary key fields.</param>
		/// <returns>true if the row was found</returns>
		protected bool FetchUsingPKValues(IPrefetchPath prefetchPathToUse, params object[] primaryKeyValues)
		{
			List<IFieldInfo> primaryKeyFields = this.Fields.PrimaryKeyFieldInfos;
			for(int i = 0; (i < primaryKeyFields.Count) && (i < primaryKeyValues.Length); i++)
			{
				this.Fields[primaryKeyFields[i].FieldIndex].ForcedCurrentValueWrite(primaryKeyValues[i]);
			}
			return Fetch(prefetchPathToUse);
		}


		/// <summary>
		/// Refetches the entity when it's out of sync (saved, not yet read back), before a field is read.
		/// </summary>
		protected override void CheckForRefetch()
		{
			if(!this.IsNew && !this.IsDeserializing && (this.Fields != null) && (this.Fields.State == EntityState.OutOfSync))
			{
				Refetch();
			}
		}
		#endregion

		#region Generated entity members
		/// <summary>
		/// Creates the DAO of the entity type.
		/// </summary>
		/// <returns>a new DAO</returns>
		protected abstract IDao CreateDAOInstance();


		/// <summary>
		/// Creates the factory of the entity type.
		/// </summary>
		/// <returns>a new factory</returns>
		protected abstract IEntityFactory CreateEntityFactory();


		/// <summary>
		/// Gets the factory of the entity type.
		/// </summary>
		/// <returns>the factory</returns>
		public IEntityFactory GetEntityFactory()
		{
			return CreateEntityFactory();
		}


		/// <summary>
		/// Creates the fields of the entity type, through its factory.
		/// </summary>
		/// <returns>new fields</returns>
		protected override IEntityFields CreateFields()
		{
			return CreateEntityFactory().CreateFields();
		}


		/// <summary>
		/// Creates the factory of the entity type.
		/// </summary>
		/// <returns>a new factory</returns>
		protected override IEntityFactoryCore CreateEntityFactoryCore()
		{
			return CreateEntityFactory();
		}


		/// <summary>
		/// Removes this entity from the collection it was fetched or added into.
		/// </summary>
		protected override void RemoveFromParentCollection()
		{
			if(_parentCollection != null)
			{
				_parentCollection.Remove(this);
				_parentCollection = null;
			}
		}


		/// <summary>
		/// Sets the related entity of the navigator specified; the generated entity overrides this for its navigators.
		/// </summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">The navigator.</param>
		protected override void SetRelatedEntity(IEntityCore relatedEntity, string fieldName)
		{
		}


		/// <summary>
		/// Unsets the related entity of the navigator specified; the generated entity overrides this for its navigators.
		/// </summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">The navigator.</param>
		/// <param name="signalRelatedEntityManyToOne">if set to <c>true</c> the FK fields are reset as well.</param>
		protected override void UnsetRelatedEntity(IEntityCore relatedEntity, string fieldName, bool signalRelatedEntityManyToOne)
		{
		}


		/// <summary>
		/// Gets the related entities this entity depends on; the generated entity overrides this for its navigators.
		/// </summary>
		/// <returns>the entities</returns>
		protected override IEnumerable<IEntityCore> GetDependingRelatedEntityCoreInstances()
		{
			return new List<IEntityCore>();
		}


		/// <summary>
		/// Gets the related entities which depend on this entity; the generated entity overrides this for its navigators.
		/// </summary>
		/// <returns>the entities</returns>
		protected override IEnumerable<IEntityCore> GetDependentRelatedEntityCoreInstances()
		{
			return new List<IEntityCore>();
		}


		/// <summary>
		/// Gets the collections of the navigators of this entity; the generated entity overrides this for its navigators.
		/// </summary>
		/// <returns>the collections</returns>
		protected override IEnumerable<IEntityCollectionCore> GetMemberEntityCollectionCoreInstances()
		{
			return new List<IEntityCollectionCore>();
		}


		/// <summary>
		/// Reads the entity from the XML node specified; the generated entity overrides this.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="processedObjectIDs">The entities read so far.</param>
		/// <param name="nodeEntityReferences">The references to resolve afterwards.</param>
		protected internal override void Xml2Entity(System.Xml.XmlNode node, Dictionary<Guid, IEntityCore> processedObjectIDs, List<NodeEntityReference> nodeEntityReferences)
		{
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the collection this entity was fetched or added into.
		/// </summary>
		internal IEntityCollection ParentCollection
		{
			get { return _parentCollection; }
			set { _parentCollection = value; }
		}

		/// <summary>
		/// Gets or sets the transaction the entity runs its actions in; set by ITransaction.Add.
		/// </summary>
		public new ITransaction Transaction
		{
			get { return base.Transaction; }
			set { base.Transaction = value; }
		}
		#endregion
	}
}
