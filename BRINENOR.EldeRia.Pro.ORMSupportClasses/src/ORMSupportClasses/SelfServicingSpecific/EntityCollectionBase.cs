using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the SelfServicing entity collections: a list of entities which fetches, saves and deletes through the DAO of its entity
	/// type. The generated collection supplies the DAO (CreateDAOInstance) and the transaction type (CreateTransaction).
	/// </summary>
	/// <typeparam name="TEntity">The type of the entities.</typeparam>
	[Serializable]
	public abstract partial class EntityCollectionBase<TEntity> : IEntityCollection, IList<TEntity>, ISerializable, IEntityCollectionCoreInternal, ICollectionMaintenance
		where TEntity : EntityBase, IEntity
	{
		#region Class Member Declarations
		private readonly List<TEntity> _contents;
		private IEntityFactory _entityFactoryToUse;
		private long _maxNumberOfItemsToReturn;
		private ISortExpression _sortClauses;
		private bool _suppressClearInGetMulti;
		[NonSerialized]
		private ITransaction _transaction;
		[NonSerialized]
		private Context _activeContext;
		[NonSerialized]
		private IEntityCore _containingEntity;
		[NonSerialized]
		private string _containingEntityNavigator;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="entityFactoryToUse">The factory of the entities.</param>
		protected EntityCollectionBase(IEntityFactory entityFactoryToUse)
		{
			_contents = new List<TEntity>();
			_entityFactoryToUse = entityFactoryToUse;
		}


		/// <summary>
		/// Deserialization CTor
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected EntityCollectionBase(SerializationInfo info, StreamingContext context)
		{
			_contents = (List<TEntity>)info.GetValue("_contents", typeof(List<TEntity>));
			_entityFactoryToUse = (IEntityFactory)info.GetValue("_entityFactoryToUse", typeof(IEntityFactory));
			_maxNumberOfItemsToReturn = info.GetInt64("_maxNumberOfItemsToReturn");
			_sortClauses = (ISortExpression)info.GetValue("_sortClauses", typeof(ISortExpression));
			_suppressClearInGetMulti = info.GetBoolean("_suppressClearInGetMulti");
		}
		#endregion

		#region Persistence methods
		/// <summary>
		/// Fetches the entities matching the filter specified into this collection (with MaxNumberOfItemsToReturn and SortClauses).
		/// </summary>
		/// <param name="selectFilter">The filter. Can be null (all entities).</param>
		/// <returns>true if the fetch succeeded</returns>
		public bool GetMulti(IPredicate selectFilter)
		{
			return GetMulti(selectFilter, _maxNumberOfItemsToReturn, _sortClauses, null, 0, 0);
		}


		/// <summary>
		/// Fetches the entities matching the filter specified into this collection. Unless SuppressClearInGetMulti is set, the collection is
		/// cleared first.
		/// </summary>
		/// <param name="selectFilter">The filter. Can be null (all entities).</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of entities; 0 means all.</param>
		/// <param name="sortClauses">The sort clauses. Can be null.</param>
		/// <param name="relations">The relations the filter uses. Can be null.</param>
		/// <param name="pageNumber">The page number (1-based); 0 means no paging.</param>
		/// <param name="pageSize">The page size; 0 means no paging. A page size above 0 overrules the maximum number of entities.</param>
		/// <returns>true if the fetch succeeded</returns>
		public bool GetMulti(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			if(!_suppressClearInGetMulti)
			{
				Clear();
			}
			return CreateDAOInstance().GetMulti(_transaction, this, maxNumberOfItemsToReturn, sortClauses, _entityFactoryToUse, selectFilter, relations, pageNumber, pageSize);
		}


		/// <summary>
		/// Fetches the entities matching the filter specified into this collection, with the related entities of the prefetch path.
		/// </summary>
		/// <param name="selectFilter">The filter. Can be null (all entities).</param>
		/// <param name="prefetchPathToUse">The prefetch path.</param>
		/// <returns>true if the fetch succeeded</returns>
		public bool GetMulti(IPredicate selectFilter, IPrefetchPath prefetchPathToUse)
		{
			if(!_suppressClearInGetMulti)
			{
				Clear();
			}
			return CreateDAOInstance().GetMulti(_transaction, this, _maxNumberOfItemsToReturn, _sortClauses, _entityFactoryToUse, selectFilter, null, prefetchPathToUse);
		}


		/// <summary>
		/// Saves all new and changed entities of the collection, in the transaction of the collection or, without one, in a new transaction
		/// which is committed when all saves succeeded and rolled back otherwise.
		/// </summary>
		/// <returns>the number of saved entities</returns>
		public int SaveMulti()
		{
			ITransaction transactionToUse = _transaction;
			bool ownsTransaction = (transactionToUse == null);
			if(ownsTransaction)
			{
				transactionToUse = CreateTransaction(IsolationLevel.ReadCommitted, "SaveMulti");
			}
			int saved = 0;
			try
			{
				foreach(TEntity entity in _contents.ToArray())
				{
					if(!entity.IsNew && !entity.IsDirty)
					{
						continue;
					}
					if(ownsTransaction)
					{
						transactionToUse.Add(entity);
					}
					if(entity.Save())
					{
						saved++;
					}
				}
				if(ownsTransaction)
				{
					transactionToUse.Commit();
				}
			}
			catch
			{
				if(ownsTransaction)
				{
					transactionToUse.Rollback();
				}
				throw;
			}
			return saved;
		}


		/// <summary>
		/// Deletes the rows of the entity type matching the filter specified, without loading them.
		/// </summary>
		/// <param name="deleteFilter">The filter. Can be null (all rows).</param>
		/// <returns>the number of deleted rows; 0 when the authorizer of the entity type denies it</returns>
		public int DeleteMulti(IPredicate deleteFilter)
		{
			// the authorizer and auditor of the entity type are those of a new entity of it.
			TEntity entityOfType = (TEntity)this.EntityFactoryToUse.Create();
			if(!entityOfType.CallOnCanBatchDeleteEntitiesDirectly())
			{
				return 0;
			}
			int deleted = CreateDAOInstance().DeleteMulti(_transaction, deleteFilter);
			entityOfType.CallOnAuditDirectDeleteOfEntities(deleteFilter, null, deleted);
			return deleted;
		}


		/// <summary>
		/// Sets the changed fields of the entity specified in the rows of the entity type matching the filter specified, without loading them.
		/// </summary>
		/// <param name="entityWithNewValues">The entity with the new values.</param>
		/// <param name="updateFilter">The filter. Can be null (all rows).</param>
		/// <returns>the number of updated rows; 0 when the authorizer of the entity specified denies it</returns>
		public int UpdateMulti(TEntity entityWithNewValues, IPredicate updateFilter)
		{
			if(!entityWithNewValues.CallOnCanBatchUpdateEntitiesDirectly())
			{
				return 0;
			}
			int updated = CreateDAOInstance().UpdateMulti(entityWithNewValues, _transaction, updateFilter);
			entityWithNewValues.CallOnAuditDirectUpdateOfEntities(updateFilter, null, updated);
			return updated;
		}


		void IEntityCollectionCore.Add(IEntityCore toAdd)
		{
			Add((TEntity)toAdd);
		}


		int IEntityCollection.UpdateMulti(IEntity entityWithNewValues, IPredicate updateFilter)
		{
			return UpdateMulti((TEntity)entityWithNewValues, updateFilter);
		}


		/// <summary>
		/// Gets a description of the collection for a trace: its type and number of entities.
		/// </summary>
		/// <param name="switchFlag">The trace switch's flag: no description is made when it's false.</param>
		/// <returns>the description, or an empty string</returns>
		public string GetEntityCollectionDescription(bool switchFlag)
		{
			return switchFlag ? string.Format("\tEntity collection: {0}. Number of entities: {1}", GetType().FullName, this.Count) : string.Empty;
		}


		/// <summary>
		/// Creates the DAO of the entity type.
		/// </summary>
		/// <returns>a new DAO</returns>
		protected abstract IDao CreateDAOInstance();


		/// <summary>
		/// Creates a transaction of the generated layer.
		/// </summary>
		/// <param name="levelOfIsolation">The isolation level.</param>
		/// <param name="name">The name of the transaction.</param>
		/// <returns>a new transaction</returns>
		protected abstract ITransaction CreateTransaction(IsolationLevel levelOfIsolation, string name);
		#endregion

		#region List methods
		/// <summary>
		/// Adds the entity specified.
		/// </summary>
		/// <param name="item">The entity.</param>
		public void Add(TEntity item)
		{
			ArgumentVerifier.CantBeNull(item, "item");
			_contents.Add(item);
			item.ParentCollection = this;
			if(_activeContext != null)
			{
				item.ActiveContext = _activeContext;
			}
			LinkToContainingEntity(item);
		}


		/// <summary>
		/// Adds the entities specified.
		/// </summary>
		/// <param name="items">The entities.</param>
		public void AddRange(IEnumerable<TEntity> items)
		{
			if(items == null)
			{
				return;
			}
			foreach(TEntity item in items)
			{
				Add(item);
			}
		}


		/// <summary>
		/// Removes all entities.
		/// </summary>
		public void Clear()
		{
			foreach(TEntity item in _contents)
			{
				item.ParentCollection = null;
			}
			_contents.Clear();
		}


		/// <summary>
		/// Tells whether the entity specified is in the collection.
		/// </summary>
		/// <param name="item">The entity.</param>
		/// <returns>true if so</returns>
		public bool Contains(TEntity item)
		{
			return _contents.Contains(item);
		}


		/// <summary>
		/// Gets the index of the entity specified, or -1.
		/// </summary>
		/// <param name="item">The entity.</param>
		/// <returns>the index</returns>
		public int IndexOf(TEntity item)
		{
			return _contents.IndexOf(item);
		}


		/// <summary>
		/// Inserts the entity specified at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The entity.</param>
		public void Insert(int index, TEntity item)
		{
			ArgumentVerifier.CantBeNull(item, "item");
			_contents.Insert(index, item);
			item.ParentCollection = this;
			LinkToContainingEntity(item);
		}


		/// <summary>
		/// Makes this collection the 1:n navigator of the entity specified: an entity added to it gets that entity set as its related entity
		/// of the navigator specified (so its FK fields follow that entity).
		/// </summary>
		/// <param name="containingEntity">The entity whose navigator this collection is.</param>
		/// <param name="navigatorInRelatedEntity">The m:1 navigator of the added entities which refers to the containing entity.</param>
		public void SetContainingEntityInfo(IEntityCore containingEntity, string navigatorInRelatedEntity)
		{
			_containingEntity = containingEntity;
			_containingEntityNavigator = navigatorInRelatedEntity;
		}


		/// <summary>
		/// Sets the containing entity, if any, as the related entity of the entity specified.
		/// </summary>
		private void LinkToContainingEntity(TEntity item)
		{
			if(_containingEntity != null)
			{
				((IEntityCore)item).SetRelatedEntity(_containingEntity, _containingEntityNavigator);
			}
		}


		/// <summary>
		/// Removes the entity specified.
		/// </summary>
		/// <param name="item">The entity.</param>
		/// <returns>true if it was in the collection</returns>
		public bool Remove(TEntity item)
		{
			bool removed = _contents.Remove(item);
			if(removed && (item.ParentCollection == this))
			{
				item.ParentCollection = null;
			}
			if(removed && !item.IsNew && (this.RemovedEntitiesTracker != null))
			{
				((IList)this.RemovedEntitiesTracker).Add(item);
			}
			return removed;
		}


		/// <summary>
		/// Removes the entity at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		public void RemoveAt(int index)
		{
			Remove(_contents[index]);
		}


		/// <summary>
		/// Copies the entities into the array specified.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="arrayIndex">The index to start at.</param>
		public void CopyTo(TEntity[] array, int arrayIndex)
		{
			_contents.CopyTo(array, arrayIndex);
		}


		/// <summary>
		/// Gets the enumerator of the entities.
		/// </summary>
		/// <returns>the enumerator</returns>
		public IEnumerator<TEntity> GetEnumerator()
		{
			return _contents.GetEnumerator();
		}


		/// <summary>
		/// Adds the values of the collection to the serialization info specified.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("_contents", _contents);
			info.AddValue("_entityFactoryToUse", _entityFactoryToUse);
			info.AddValue("_maxNumberOfItemsToReturn", _maxNumberOfItemsToReturn);
			info.AddValue("_sortClauses", _sortClauses);
			info.AddValue("_suppressClearInGetMulti", _suppressClearInGetMulti);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _contents.GetEnumerator();
		}

		int IList.Add(object value)
		{
			Add((TEntity)value);
			return _contents.Count - 1;
		}

		bool IList.Contains(object value)
		{
			return (value is TEntity) && Contains((TEntity)value);
		}

		int IList.IndexOf(object value)
		{
			return (value is TEntity) ? IndexOf((TEntity)value) : -1;
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (TEntity)value);
		}

		void IList.Remove(object value)
		{
			if(value is TEntity)
			{
				Remove((TEntity)value);
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)_contents).CopyTo(array, index);
		}

		void IEntityCollectionCoreInternal.PerformRelatedEntityRemoval(IEntityCore toRemove, bool signalRelatedEntityManyToOne)
		{
			TEntity item = toRemove as TEntity;
			if((item != null) && _contents.Remove(item) && (item.ParentCollection == this))
			{
				item.ParentCollection = null;
			}
		}

		ITransaction IEntityCollectionCoreInternal.CreateTransaction(IsolationLevel levelOfIsolation, string name)
		{
			return CreateTransaction(levelOfIsolation, name);
		}

		void ITransactionalElement.TransactionCommit()
		{
		}

		void ITransactionalElement.TransactionRollback()
		{
		}
		#endregion

		#region Xml methods
		/// <summary>
		/// Writes the collection as XML: an element of the collection type's name, with the aspects in its Format attribute, holding an element
		/// per entity in the format the aspects specify (see EntityBase.Entity2Xml).
		/// </summary>
		/// <param name="aspects">The format aspects.</param>
		/// <param name="collectionXml">The XML written.</param>
		public void WriteXml(XmlFormatAspect aspects, out string collectionXml)
		{
			StringWriter output = new StringWriter(CultureInfo.InvariantCulture);
			using(XmlWriter writer = XmlWriter.Create(output, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				writer.WriteStartElement(GetType().Name);
				writer.WriteAttributeString("Format", ((int)aspects).ToString(CultureInfo.InvariantCulture));
				Dictionary<Guid, IEntityCore> processedObjectIDs = new Dictionary<Guid, IEntityCore>();
				foreach(TEntity entity in _contents)
				{
					entity.Entity2Xml(entity.EldeRiaProEntityName, writer, processedObjectIDs, aspects, false, true);
				}
				writer.WriteEndElement();
			}
			collectionXml = output.ToString();
		}


		/// <summary>
		/// Replaces the contents of this collection with the entities in the XML specified, written by WriteXml: a new entity per element, made
		/// by the entity factory of the collection.
		/// </summary>
		/// <param name="xmlData">The XML.</param>
		public void ReadXml(string xmlData)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xmlData);
			XmlFormatAspect aspects = EntityBase.GetXmlFormatAspects(document.DocumentElement);
			Dictionary<Guid, IEntityCore> processedObjectIDs = new Dictionary<Guid, IEntityCore>();
			Clear();
			foreach(XmlNode node in document.DocumentElement.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if(element == null)
				{
					continue;
				}
				TEntity entity = (TEntity)this.EntityFactoryToUse.Create();
				entity.ReadXmlElement(element, processedObjectIDs, aspects);
				Add(entity);
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the entity at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		public TEntity this[int index]
		{
			get { return _contents[index]; }
			set { _contents[index] = value; }
		}

		/// <summary>
		/// Gets the number of entities.
		/// </summary>
		public int Count
		{
			get { return _contents.Count; }
		}

		/// <summary>
		/// Gets or sets the collection which receives the entities removed from this collection which exist in the database. Can be null.
		/// </summary>
		public IEntityCollectionCore RemovedEntitiesTracker { get; set; }

		/// <summary>
		/// Gets or sets the factory of the entities.
		/// </summary>
		public IEntityFactory EntityFactoryToUse
		{
			get { return _entityFactoryToUse; }
			set { _entityFactoryToUse = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of entities GetMulti fetches; 0 means all.
		/// </summary>
		public long MaxNumberOfItemsToReturn
		{
			get { return _maxNumberOfItemsToReturn; }
			set { _maxNumberOfItemsToReturn = value; }
		}

		/// <summary>
		/// Gets or sets the sort clauses GetMulti sorts with.
		/// </summary>
		public ISortExpression SortClauses
		{
			get { return _sortClauses; }
			set { _sortClauses = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether GetMulti leaves the entities already in the collection.
		/// </summary>
		public bool SuppressClearInGetMulti
		{
			get { return _suppressClearInGetMulti; }
			set { _suppressClearInGetMulti = value; }
		}

		/// <summary>
		/// Gets or sets the transaction the collection runs its actions in.
		/// </summary>
		public ITransaction Transaction
		{
			get { return _transaction; }
			set { _transaction = value; }
		}

		/// <summary>
		/// Gets or sets the context the entities of the collection are added to.
		/// </summary>
		public Context ActiveContext
		{
			get { return _activeContext; }
			set { _activeContext = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get { return false; }
		}

		bool ITransactionalElement.ParticipatesInTransaction
		{
			get { return _transaction != null; }
		}

		IEntityFactoryCore IEntityCollectionCore.EntityFactoryToUse
		{
			get { return _entityFactoryToUse; }
		}

		IEntityCore IEntityCollectionCore.this[int index]
		{
			get { return _contents[index]; }
		}

		IEntity IEntityCollection.this[int index]
		{
			get { return _contents[index]; }
		}

		object IList.this[int index]
		{
			get { return _contents[index]; }
			set { _contents[index] = (TEntity)value; }
		}

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return ((ICollection)_contents).SyncRoot; }
		}
		#endregion
	}
}
