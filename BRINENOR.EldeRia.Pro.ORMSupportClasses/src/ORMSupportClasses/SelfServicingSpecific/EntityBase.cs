using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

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
		/// <exception cref="ORMConcurrencyException">when an update under the concurrency predicate (no restriction given) touched no row.</exception>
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
			if(RequiresOwnTransaction(isNew ? SingleStatementQueryAction.NewEntityInsert : SingleStatementQueryAction.ExistingEntityUpdate))
			{
				return RunInOwnTransaction(() => Save(updateRestriction));
			}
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
				bool restrictedByConcurrencyPredicate = false;
				if(updateRestriction == null)
				{
					updateRestriction = GetConcurrencyPredicate(ConcurrencyPredicateType.Save);
					restrictedByConcurrencyPredicate = (updateRestriction != null);
				}
				succeeded = dao.UpdateExisting(this.Fields, this.Transaction, updateRestriction);
				if(!succeeded && restrictedByConcurrencyPredicate)
				{
					throw new ORMConcurrencyException("The entity wasn't updated: its row no longer matches the concurrency predicate (it was changed or deleted by another party).", this);
				}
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
			((IEntityCore)this).FlagAsSaved();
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
		/// <exception cref="ORMConcurrencyException">when a delete under the concurrency predicate (no restriction given) touched no row.</exception>
		public virtual bool Delete(IPredicate deleteRestriction)
		{
			if(this.IsNew)
			{
				throw new ORMGeneralOperationException("A new entity isn't in the database and can't be deleted.");
			}
			if(RequiresOwnTransaction(SingleStatementQueryAction.SingleEntityDelete))
			{
				return RunInOwnTransaction(() => Delete(deleteRestriction));
			}
			if(!CallOnCanDeleteEntity())
			{
				return false;
			}
			CallValidateEntityBeforeDelete();
			bool restrictedByConcurrencyPredicate = false;
			if(deleteRestriction == null)
			{
				deleteRestriction = GetConcurrencyPredicate(ConcurrencyPredicateType.Delete);
				restrictedByConcurrencyPredicate = (deleteRestriction != null);
			}
			bool succeeded = CreateDAOInstance().DeleteExisting(this.Fields, this.Transaction, deleteRestriction);
			if(!succeeded && restrictedByConcurrencyPredicate)
			{
				throw new ORMConcurrencyException("The entity wasn't deleted: its row no longer matches the concurrency predicate (it was changed or deleted by another party).", this);
			}
			if(succeeded)
			{
				CallOnAuditDeleteOfEntity();
				this.Fields.State = EntityState.Deleted;
			}
			return succeeded;
		}


		/// <summary>
		/// Tells whether the action specified needs a transaction of its own: the entity isn't in a transaction and its auditor asks for one
		/// for this action (so that what the auditor does in its audit call runs in the same transaction).
		/// </summary>
		/// <param name="actionToStart">The action.</param>
		/// <returns>true if the action has to run in a transaction of its own</returns>
		private bool RequiresOwnTransaction(SingleStatementQueryAction actionToStart)
		{
			return (this.Transaction == null) && CallOnRequiresTransactionForAuditEntities(actionToStart);
		}


		/// <summary>
		/// Runs the action specified in a new transaction of the generated layer (made by the collection of the entity's type), which is
		/// committed after the action and rolled back when the action throws.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <returns>the result of the action</returns>
		private bool RunInOwnTransaction(Func<bool> action)
		{
			ITransaction transaction = ((IEntityCollectionCoreInternal)CreateEntityFactory().CreateEntityCollection())
												.CreateTransaction(System.Data.IsolationLevel.ReadCommitted, "AuditedAction");
			try
			{
				transaction.Add(this);
				bool succeeded = action();
				transaction.Commit();
				return succeeded;
			}
			catch
			{
				transaction.Rollback();
				throw;
			}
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
		/// Sets the related entity of the m:1 navigator specified (the setter of a generated navigator property): links it and syncs the FK
		/// fields with it (also once it gets its identity on save), and adds this entity to the related entity's navigator back to this
		/// entity, if any. Null unlinks the related entity and resets the FK fields.
		/// </summary>
		/// <param name="relatedEntity">The related entity. Can be null.</param>
		/// <param name="navigator">The navigator.</param>
		protected void SetSingleRelatedEntityNavigator(IEntityCore relatedEntity, string navigator)
		{
			if(relatedEntity == null)
			{
				DesetupSync(navigator, true, true);
				return;
			}
			SetupSync(navigator, relatedEntity);
			string navigatorInRelatedEntity = GetEntityStaticMetaData().GetSingleInstanceMetaDataForNavigator(navigator).NavigatorNameInRelatedEntity;
			if(!string.IsNullOrEmpty(navigatorInRelatedEntity))
			{
				relatedEntity.SetRelatedEntity(this, navigatorInRelatedEntity);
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
		/// Gets the related entities which depend on this entity; the generated entity overrides this for its navigators.
		/// </summary>
		/// <returns>the entities</returns>
		protected override IEnumerable<IEntityCore> GetDependingRelatedEntityCoreInstances()
		{
			return new List<IEntityCore>();
		}


		/// <summary>
		/// Gets the related entities this entity depends on; the generated entity overrides this for its navigators.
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


		#endregion

		#region Xml methods
		/// <summary>
		/// Writes the entity as an element of the name specified: its object id, type and state, and per field its value. In the compact format
		/// (Compact25) a field is an element holding its value (flagged IsChanged / IsNull); otherwise it holds the current value and the db value
		/// with their types, and the IsChanged and IsNull flags. The root element carries the aspects in its Format attribute.
		/// </summary>
		/// <param name="rootNodeName">The name of the element.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="processedObjectIDs">The entities written so far, per object id.</param>
		/// <param name="aspects">The format aspects.</param>
		/// <param name="isRootElement">if set to <c>true</c> the element is the root of the document.</param>
		/// <param name="emitEntityType">not used: the type is always written.</param>
		protected internal override void Entity2Xml(string rootNodeName, XmlWriter writer, Dictionary<Guid, IEntityCore> processedObjectIDs, XmlFormatAspect aspects,
													bool isRootElement, bool emitEntityType)
		{
			writer.WriteStartElement(rootNodeName);
			if(isRootElement)
			{
				writer.WriteAttributeString("Format", ((int)aspects).ToString(CultureInfo.InvariantCulture));
			}
			writer.WriteAttributeString("Type", GetType().FullName);
			writer.WriteAttributeString("ObjectID", this.ObjectID.ToString());
			processedObjectIDs[this.ObjectID] = this;
			bool isCompact = (aspects & XmlFormatAspect.Compact25) == XmlFormatAspect.Compact25;
			if(isCompact)
			{
				writer.WriteAttributeString("IsNew", XmlConvert.ToString(this.IsNew));
				writer.WriteAttributeString("IsDirty", XmlConvert.ToString(this.Fields.IsDirty));
				writer.WriteAttributeString("State", this.Fields.State.ToString());
			}
			else
			{
				writer.WriteStartElement("Fields");
			}
			for(int i = 0; i < this.Fields.Count; i++)
			{
				IEntityField field = this.Fields[i];
				writer.WriteStartElement(field.Name);
				if(isCompact)
				{
					if(field.IsChanged)
					{
						writer.WriteAttributeString("IsChanged", XmlConvert.ToString(true));
					}
					if(field.CurrentValue == null)
					{
						writer.WriteAttributeString("IsNull", XmlConvert.ToString(true));
					}
					WriteXmlValue(writer, field.CurrentValue, aspects);
				}
				else
				{
					WriteXmlValueElement(writer, "CurrentValue", field.CurrentValue, aspects);
					WriteXmlValueElement(writer, "DbValue", field.DbValue, aspects);
					writer.WriteElementString("IsChanged", XmlConvert.ToString(field.IsChanged));
					writer.WriteElementString("IsNull", XmlConvert.ToString(field.IsNull));
				}
				writer.WriteEndElement();
			}
			if(!isCompact)
			{
				writer.WriteEndElement();
				writer.WriteElementString("IsNew", XmlConvert.ToString(this.IsNew));
				writer.WriteElementString("IsDirty", XmlConvert.ToString(this.Fields.IsDirty));
				writer.WriteElementString("EntityState", this.Fields.State.ToString());
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// Reads the entity from the XML node specified (written with a non-compact format).
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="processedObjectIDs">The entities read so far, per object id.</param>
		/// <param name="nodeEntityReferences">The references to resolve afterwards.</param>
		protected internal override void Xml2Entity(XmlNode node, Dictionary<Guid, IEntityCore> processedObjectIDs, List<NodeEntityReference> nodeEntityReferences)
		{
			ReadXmlElement((XmlElement)node, processedObjectIDs, GetXmlFormatAspects((XmlElement)node));
		}


		/// <summary>
		/// Reads the entity from the element the reader is on (written with the compact format).
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="processedObjectIDs">The entities read so far, per object id.</param>
		/// <param name="nodeEntityReferences">The references to resolve afterwards.</param>
		protected internal override void Xml2Entity(XmlReader reader, Dictionary<Guid, IEntityCore> processedObjectIDs, List<NodeEntityReference> nodeEntityReferences)
		{
			reader.MoveToContent();
			XmlElement element = (XmlElement)new XmlDocument().ReadNode(reader);
			ReadXmlElement(element, processedObjectIDs, GetXmlFormatAspects(element));
		}


		/// <summary>
		/// Reads the entity from the element specified, written by Entity2Xml with the aspects specified: new fields with the values, flags and
		/// state read.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="processedObjectIDs">The entities read so far, per object id.</param>
		/// <param name="aspects">The format aspects the element was written with.</param>
		internal void ReadXmlElement(XmlElement element, Dictionary<Guid, IEntityCore> processedObjectIDs, XmlFormatAspect aspects)
		{
			bool isCompact = (aspects & XmlFormatAspect.Compact25) == XmlFormatAspect.Compact25;
			IEntityFields fields = CreateFields();
			XmlNode fieldsNode = isCompact ? element : element["Fields"];
			foreach(XmlNode node in fieldsNode.ChildNodes)
			{
				XmlElement fieldElement = node as XmlElement;
				IEntityFieldCore field = (fieldElement == null) ? null : fields[fieldElement.LocalName];
				if(field == null)
				{
					continue;
				}
				object currentValue;
				object dbValue;
				bool isChanged;
				bool isNull;
				if(isCompact)
				{
					isChanged = fieldElement.HasAttribute("IsChanged") && XmlConvert.ToBoolean(fieldElement.GetAttribute("IsChanged"));
					isNull = fieldElement.HasAttribute("IsNull") && XmlConvert.ToBoolean(fieldElement.GetAttribute("IsNull"));
					currentValue = isNull ? null : ReadXmlValue(field.DataType, fieldElement.InnerText, aspects);
					dbValue = isChanged ? null : currentValue;
				}
				else
				{
					currentValue = ReadXmlValueElement(fieldElement["CurrentValue"], aspects);
					dbValue = ReadXmlValueElement(fieldElement["DbValue"], aspects);
					isChanged = XmlConvert.ToBoolean(fieldElement["IsChanged"].InnerText);
					isNull = XmlConvert.ToBoolean(fieldElement["IsNull"].InnerText);
				}
				field.ForcedCurrentValueWrite(currentValue, dbValue);
				field.IsChanged = isChanged;
				field.IsNull = isNull;
			}
			this.Fields = fields;
			this.IsNew = XmlConvert.ToBoolean(isCompact ? element.GetAttribute("IsNew") : element["IsNew"].InnerText);
			this.Fields.IsDirty = XmlConvert.ToBoolean(isCompact ? element.GetAttribute("IsDirty") : element["IsDirty"].InnerText);
			this.Fields.State = (EntityState)Enum.Parse(typeof(EntityState), isCompact ? element.GetAttribute("State") : element["EntityState"].InnerText);
			if(element.HasAttribute("ObjectID"))
			{
				processedObjectIDs[new Guid(element.GetAttribute("ObjectID"))] = this;
			}
		}


		/// <summary>
		/// Gets the format aspects the element specified was written with (its Format attribute; none when absent).
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>the aspects</returns>
		internal static XmlFormatAspect GetXmlFormatAspects(XmlElement element)
		{
			return element.HasAttribute("Format") ? (XmlFormatAspect)int.Parse(element.GetAttribute("Format"), CultureInfo.InvariantCulture) : XmlFormatAspect.None;
		}


		/// <summary>
		/// Writes the value specified as an element of the name specified with its type in the Type attribute.
		/// </summary>
		private static void WriteXmlValueElement(XmlWriter writer, string elementName, object value, XmlFormatAspect aspects)
		{
			writer.WriteStartElement(elementName);
			writer.WriteAttributeString("Type", (value == null) ? XmlHelper.UnknownTypeName : value.GetType().FullName);
			WriteXmlValue(writer, value, aspects);
			writer.WriteEndElement();
		}


		/// <summary>
		/// Writes the value specified as text: a string in a CDATA block with MLTextInCDataBlocks, a date in the xml data type with
		/// DatesInXmlDataType (otherwise as its ticks).
		/// </summary>
		private static void WriteXmlValue(XmlWriter writer, object value, XmlFormatAspect aspects)
		{
			if((value is string) && ((aspects & XmlFormatAspect.MLTextInCDataBlocks) == XmlFormatAspect.MLTextInCDataBlocks))
			{
				writer.WriteCData((string)value);
			}
			else if((value is DateTime) && ((aspects & XmlFormatAspect.DatesInXmlDataType) != XmlFormatAspect.DatesInXmlDataType))
			{
				writer.WriteString(((DateTime)value).Ticks.ToString(CultureInfo.InvariantCulture));
			}
			else if(value != null)
			{
				writer.WriteString(XmlHelper.ObjectToXmlValue(value));
			}
		}


		/// <summary>
		/// Reads the value of the element specified, written by WriteXmlValueElement.
		/// </summary>
		private static object ReadXmlValueElement(XmlElement element, XmlFormatAspect aspects)
		{
			string typeName = element.GetAttribute("Type");
			if(typeName == XmlHelper.UnknownTypeName)
			{
				return null;
			}
			return ReadXmlValue(XmlHelper.FindType(typeName), element.InnerText, aspects);
		}


		/// <summary>
		/// Reads a value of the type specified from the text specified, written by WriteXmlValue.
		/// </summary>
		private static object ReadXmlValue(Type valueType, string text, XmlFormatAspect aspects)
		{
			Type type = Nullable.GetUnderlyingType(valueType) ?? valueType;
			if((type == typeof(DateTime)) && ((aspects & XmlFormatAspect.DatesInXmlDataType) != XmlFormatAspect.DatesInXmlDataType))
			{
				return new DateTime(long.Parse(text, CultureInfo.InvariantCulture));
			}
			return new XmlHelper().XmlValueToObject(type.FullName, text);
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
