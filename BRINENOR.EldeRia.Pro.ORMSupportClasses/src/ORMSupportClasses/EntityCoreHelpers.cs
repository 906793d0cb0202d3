using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Configuration;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
 
namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Typed class of the code-generated Entity Core. Contains the functionality used to work with the Entity's data as well as some
	/// helper functions, used through the framework. 
	/// This class is typed to tfields.
	/// </summary>
	[Serializable]
	public abstract partial class EntityCore<TFields> : IEntityCore, IEditableObject, IActiveContextParticipant, ITransactionalElement, INotifyPropertyChanged, IEntityCoreInternal, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, IXmlSerializable, IDataErrorInfo
            where TFields : IEntityFieldsCore
	{
		#region Device specific interface stipulations - these are impl. in the target specific Entity directory.		
		/// <summary>
		/// Removes this entity object from its parent collection. 
		/// </summary>
		protected abstract void RemoveFromParentCollection();
		
		/// <summary>Creates the fields.</summary>
		/// <returns>a new TFields object</returns>
		protected abstract TFields CreateFields();


		/// <summary>
		/// Sets the related entity to this entity. Used for setting up FK to PK relations. This version is called after the related entity is set in this
		/// entity.
		/// </summary>
		/// <param name="relatedEntity">The related entity to set.</param>
		/// <param name="fieldName">Name of the field in the entity used for the relation between both entities</param>
		protected abstract void SetRelatedEntity(IEntityCore relatedEntity, string fieldName);

		/// <summary>
		/// Unsets the related entity in this entity. Used for desetuping of elements in the object graph. This version is called after the related
		/// entity is unset in this entity.		
		/// </summary>
		/// <param name="relatedEntity">The related entity to unset.</param>
		/// <param name="fieldName">Name of the field/navigator in the entity used for the relation between both entities</param>
		/// <param name="signalRelatedEntityManyToOne">if set to <c>true</c> FK fields will also be reset or set to null, depending on the relation between the two entities.</param>
		protected abstract void UnsetRelatedEntity(IEntityCore relatedEntity, string fieldName, bool signalRelatedEntityManyToOne);

		/// <summary>
		/// Creates an instance of the EntityFactoryCore object required to construct this entity.
		/// </summary>
		/// <returns></returns>
		protected abstract IEntityFactoryCore CreateEntityFactoryCore();

		/// <summary>
		/// Gets all entities which depend on this entity through a one to one relation (meaning the entities returned point to this entity). Empty list
		/// if no dependent entities are found.
		/// </summary>
		/// <returns>
		/// A list with all entities directly depending on this entity through a one to one relation. 
		/// </returns>
		protected abstract IEnumerable<IEntityCore> GetDependingRelatedEntityCoreInstances();

		/// <summary>
		/// Gets all entities which this entity depends on through a one to one or many to one relationship (meaning this entity points to the
		/// entities returned). Empty list if no such entities are found.
		/// </summary>
		/// <returns>
		/// A list with all entities this entity directly depends on through a one to one or many to one relation. 
		/// </returns>
		protected abstract IEnumerable<IEntityCore> GetDependentRelatedEntityCoreInstances();

		/// <summary>
		/// Gets all entity collections stored as objects as members. 
		/// </summary>
		/// <returns></returns>
		protected abstract IEnumerable<IEntityCollectionCore> GetMemberEntityCollectionCoreInstances();

		/// <summary>
		/// Assembles the typed EntityStaticMetaData object.
		/// </summary>
		protected abstract EntityStaticMetaDataBase GetEntityStaticMetaData();
	
		/// <summary>
		/// Reads the typed entity from the given Xml node
		/// </summary>
		/// <param name="node">Xml node to read the entity from</param>
		/// <param name="processedObjectIDs">Dictionary for the IEntity objects seen so far when reading the XMl document. Will at most contain the value for entity if entity was referenced by another entity.</param>
		/// <param name="nodeEntityReferences">References from entities read from the XML node to other entities</param>
		protected internal abstract void Xml2Entity(System.Xml.XmlNode node, Dictionary<Guid, IEntityCore> processedObjectIDs, List<NodeEntityReference> nodeEntityReferences);
		#endregion 

		#region Member variables and constants
		private IValidator _validator;
		private bool _isNew;
		private bool _editCycleInProgress;
		private bool _backupIsNew;
		private Guid _objectID;
		private IConcurrencyPredicateFactory _concurrencyPredicateFactoryToUse;
		private string _dataErrorInfoError;
		private ITypeDefaultValue _typeDefaultValueProvider;
		private IAuthorizer _authorizerToUse;
		private IAuditor _auditorToUse;
		private TFields _fields;

		private FastDictionary<Guid, FastDictionary<string, EntitySyncInfo<IEntityCore>>> _relatedEntitySyncInfos;
		private FastDictionary<string, Guid> _field2RelatedEntity;
		private FastDictionary<string, string> _dataErrorInfoErrorsPerField;

		[NonSerialized] private ITransaction _containingTransaction;
		[NonSerialized] private bool _pendingChangedEvent;
		[NonSerialized] private bool _pendingCancelEdit;
		[NonSerialized] private bool _isNewViaDataBinding;
		[NonSerialized] private bool _isDeserializing;
		[NonSerialized] private Context _activeContext;
		[NonSerialized] private ISite _site;
		[NonSerialized] private Dictionary<string, TFields> _savedFields;
		[NonSerialized] private FieldStateBucket[] _backupFieldStates;
		[NonSerialized] private bool _participatesInTransaction;
		[NonSerialized] private EntityState _backupEntityState;
		[NonSerialized] private bool _backupIsDirty;
		[NonSerialized] private bool _markedForDeletion;
		[NonSerialized] private bool _performsPersistenceLogic;
				
		/// <summary>Determines if an invalid field read of a field with default value will be silently discarded or result into an ORMInvalidFieldReadException (which is a fatal exception)</summary>
		public static bool MakeInvalidFieldReadsFatal = false;
		/// <summary>the behavior of the build-in validation bypass mechanism. By default the mechanism is based on the validator,
		/// so when there is a validator present, the build-in validation is bypassed. </summary>
		public static BuildInValidationBypass BuildInValidationBypassMode = BuildInValidationBypass.NoBypass;

		/// <summary>
		/// When entities are refetched from the database during a transaction, all otherwise new or modified entities are marked as Fetched,
		/// so they don't throw exceptions when saved as a result of the fact they are still new or modified since deserialization. Set this
		/// to false to not have this fix in place. 
		/// </summary>
		public static bool MarkSavedEntitiesAsFetched = false;

		/// <summary>
		/// The action to take when scale overflows are detected. 
		/// </summary>
		public static ScaleOverflowCorrectionAction ScaleOverflowCorrectionActionToUse = ScaleOverflowCorrectionAction.Truncate;

		/// <summary>Determines if reads from a deleted entity are denied or not</summary>
		public static bool AllowReadsFromDeletedEntities = false;

		/// <summary>
		/// Determines if setting fields to null is fatal when it's not nullable. If this flag is set to false, 
		/// no exception is thrown and value null is assigned.
		/// </summary>
		public static bool MakeSettingNonNullableFieldsToNullFatal = false;
		
		/// <summary>
		/// Determines if single and double fields will be precision and scale checked. If set to false, single/double precision and scale validation is disabled.
		/// </summary>
		public static bool ValidatePrecisionScaleSingleDoubleValues = true;

		#endregion	
			
		#region Events		
		/// <summary>Event which is raised when the property of an Entity has changed.</summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>Event which is raised when the contents of the Entity has changed. Database updates required.</summary>
		public event System.EventHandler EntityContentsChanged;

		/// <summary>
		/// Event fired after the entity has been saved.
		/// </summary>
		public event System.EventHandler AfterSave;
		
		/// <summary>
		/// Event fired when the entity is initializing. This event can't hook up to the object, as it's thrown during
		/// Init* methods, meaning before the object construcion has finished. 
		/// </summary>
		public event EventHandler Initializing;
		
		/// <summary>
		/// Event fired when the entity has been initialized. This event can be used to construct the object in a different way with
		/// info from the database or to override new default values with what has been already set.
		/// </summary>
		public event EventHandler Initialized;
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the concurrency predicate factory to use.
		/// </summary>
		[Browsable(false)]
		public IConcurrencyPredicateFactory ConcurrencyPredicateFactoryToUse
		{
			get { return _concurrencyPredicateFactoryToUse;}
			set { _concurrencyPredicateFactoryToUse = value;}
		}
		
		/// <summary>
		/// Gets or sets the authorizer to use for this instance
		/// </summary>
		[Browsable(false)]
		public IAuthorizer AuthorizerToUse
		{
			get { return _authorizerToUse;}
			set { _authorizerToUse = value;}
		}
		
		/// <summary>
		/// Gets or sets the auditor to use for this instance
		/// </summary>
		[Browsable(false)]
		public IAuditor AuditorToUse
		{
			get {return _auditorToUse;}
			set { _auditorToUse = value;}
		}
		
		/// <summary>
		/// Gets or sets the validator responsible for validating this entity/its fields
		/// </summary>
		[Browsable(false)]
		public IValidator Validator
		{
			get 
			{ 
				return _validator;
			}
			set
			{
				if(_validator != null)
				{
					_validator.UnassignedFromEntity(this);
				}
				_validator = value;
				if(_validator != null)
				{
					_validator.AssignedToEntity(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the active context, which is the instance of a Context which holds aware about the instances which are read in one batch,
		/// used for fetching related data
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public Context ActiveContext 
		{ 
			get { return _activeContext;}
			set
			{
				if((_activeContext != null) && (value == null))
				{
					// remove it
					bool recursiveRemoval = _activeContext.AllowRecursiveRemoval;
					// The context is read into a local first because clearing the field below
					// would lose it, and Remove may change it on the context.
					_activeContext.Remove(this);
					// remove the entity references in this entity instance. 
					_activeContext = null;		// make sure we do this BEFORE contained objects are removed, as otherwise an endless loop occurs.
					// Related participants inherit the context's recursive-removal choice; when it
					// is false only member collections are detached, single related entities keep
					// their context.
					AddInternalsToContext(recursiveRemoval);
				}
				else
				{
					// Replacing one context with another non-null context is not handled here:
					// both branches are skipped and the old context stays.
					if((_activeContext == null) && (value != null))
					{
						// add it 
						_activeContext = value;
						_activeContext.Add(this);
						// Passing true here is harmless because the context is non-null at this
						// point, so every related participant gets this context.
						AddInternalsToContext(true);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is new or already persisted.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public virtual bool IsNew { get { return _isNew; } set { _isNew = value; } }

		/// <summary>
		/// Gets or sets the Fields property of this Entity
		/// </summary>
		[Browsable(false)]
		public virtual TFields Fields
		{
			get { return _fields; }
			set 
			{
				// A null Fields would break GetHashCode, Equals and every field read, so it is
				// rejected here rather than on use.
				if(value == null)
				{
					throw new InvalidOperationException("Fields can't be set to null");
				}
				_fields = value; 
			}
		}

		/// <summary>
		/// Gets if this object is dirty, i.e. it has to be saved or if this object is new.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public bool IsDirty
		{
			get 
			{ 
				// While deserializing, the fields may be only partly restored, so the entity
				// reports clean rather than reading them.
				if(IsDeserializing || _fields == null)
				{
					return false;
				}
				return _fields.IsDirty;
			}
			set
			{
				if(_fields != null)
				{
					_fields.IsDirty = value;
				}
			}
		}

		/// <summary>
		/// test property for designmode detection
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected bool InDesignMode 
		{
			get { return (Site != null) || DesignTimeTracker.InDesignMode; }
		}		

		/// <summary>
		/// A hook for deriving classes to determine if the entity is an update only entity insofar it doesn't allow inserts. 
		/// If set to true the entity shouldn't be inserted when IsDirty is false. Default implementation returns the value from the static metadata.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected internal virtual bool IsUpdateOnlyEntity
		{
			get
			{
				return GetEntityStaticMetaData().IsUpdateOnlyEntity;
			}
		}

		/// <summary>
		/// Property for binding support, indicating an edit cycle has
		/// ended and newly created data must be visible in the list (otherwise
		/// the underlying list would have to signal the binding list it has new records)
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal bool IsNewViaDataBinding
		{
			get { return _isNewViaDataBinding;}
			set { _isNewViaDataBinding = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this instance is marked for deletion or not. If this instance is marked
		/// for deletion, related entities handed in into the entity and accessed through navigators, are no longer connected
		/// to the save-event of this entity object, which means that saving those entities will not submit FK fields which
		/// are mapped onto PK fields in this entity object (for example: when moving an entity to a deleted parent, this will
		/// preserve the fact the entity sits under the deleted parent as readonly entity). Also, FK field values aren't synched
		/// anymore, so the in-memory graph and the entity relationships aren't kept sync anymore.
		/// </summary>
		[Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal bool MarkedForDeletion
		{
			get { return _markedForDeletion; }
			set { _markedForDeletion = value;}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this {EntityCore{T}} is deserializing.
		/// </summary>
		/// <value><c>true</c> if deserializing; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected bool IsDeserializing
		{
			get { return _isDeserializing; }
			set { _isDeserializing = value; }
		}
			
		/// <summary>
		/// Gets or sets a value indicating whether an EditCycle is in progress (BeginEdit has been called and EndEdit or CancelEdit hasn't been called yet )
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected bool EditCycleInProgress
		{
			get { return _editCycleInProgress; }
			set { _editCycleInProgress = value; }
		}
		
		/// <summary>
		/// Gets or sets the object ID for this object
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected Guid ObjectID
		{
			get 
			{ 
				// The id is created lazily, so an entity that never needs one keeps Guid.Empty;
				// the first read fixes it for the lifetime of the instance and serialization
				// carries it over.
				if(_objectID == Guid.Empty)
				{
					_objectID = Guid.NewGuid();
				}
				return _objectID;
			}
			set 
			{
				_objectID = value;
			}
		}

		/// <summary>
		/// Gets or sets the site this entity lives in, when in designtime. 
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		internal ISite Site
		{
			get { return _site; }
			set { _site = value;}
		}

		/// <summary>
		/// Gets or sets the error messages per field.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected Dictionary<string, string> DataErrorInfoErrorsPerField
		{
			get{ return _dataErrorInfoErrorsPerField; }
			set 
			{
				if(value == null)
				{
					return;
				}
				// A plain Dictionary is copied into a FastDictionary, so later changes to the
				// caller's dictionary are not seen here; a null value leaves the current errors
				// unchanged.
				_dataErrorInfoErrorsPerField = value as FastDictionary<string, string> ?? new FastDictionary<string, string>(value);
			}
		}

		/// <summary>
		/// Gets or sets the entity level data error info (Error). 
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected virtual string DataErrorInfoError
		{
			get { return _dataErrorInfoError; }
			set { _dataErrorInfoError = value; }
		}
		
		/// <summary>
		/// Gets or sets the saved fields dictionary. Used by Transaction and entity authoring code. When you use a transaction, use the transaction
		/// to save current fields instead of the method SaveFields in this class.
		/// </summary>
		protected Dictionary<string, TFields> SavedFields
		{
			get{ return _savedFields; }
			set { _savedFields = value;}
		}
		
		/// <summary>
		/// Gets or sets the transaction this element should participate in. If NULL is assigned to this property,
		/// the element will no longer participate in a transaction. The caller itself is responsible enlisting and delisting
		/// the element from the transaction, so a direct call to SetTransaction per element is required.
		/// </summary>
		protected virtual ITransaction Transaction
		{
			get { return _containingTransaction;}
			set 
			{
				// An entity can belong to only one running transaction; assigning null first is
				// the only way to move it to another.
				if((value != null) && _participatesInTransaction)
				{
					throw new ArgumentException("This object already participates in a transaction and can't be added to another transaction during a running transaction. ");
				}
				_containingTransaction = value;
				_participatesInTransaction = (_containingTransaction != null);
				if(_participatesInTransaction)
				{
					// a transaction containing this element is being committed/rolledback. Save current fields
					if(_fields != null)
					{
						// The backup is taken when the entity joins, so a rollback restores the
						// state from this moment, not from when the transaction began.
						TransactionStart();
					}
				}
			}
		}

		/// <summary>
		/// Gets the default root name to be emitted in the XML generation for this entity.
		/// </summary>
		protected virtual string DefaultRootElementName
		{
			get { return this.GetEntityName(); }
		}
		#endregion
		
		#region class constructors		
		/// <summary>
		/// Static CTor. Reads the global settings from the appSettings section of the config file, if present.
		/// </summary>
		static EntityCore()
		{
			// Reading the settings in the static constructor means they apply once per closed
			// generic type, before the first entity of that type is built; changes to the config
			// file after that are not picked up.
			string configValue = ConfigurationManager.AppSettings["buildInValidationBypassMode"];
			if(configValue != null)
			{
				try
				{
					// Convert.ToInt32 on a non-numeric string throws FormatException, not
					// InvalidCastException, so such a value escapes the catch below unchanged.
					int bypassMode = Convert.ToInt32(configValue);
					// A number that is not a defined member, for example 99, is rejected instead
					// of being cast into an undefined enum value.
					if(!Enum.IsDefined(typeof(BuildInValidationBypass), bypassMode))
					{
						throw new ORMGeneralOperationException("The value defined for 'buildInValidationBypassMode' in the appSettings section of the config file isn't a valid value. The value should be the numeric representation of one of the BuildInValidationBypass enum values.");
					}
					BuildInValidationBypassMode = (BuildInValidationBypass)bypassMode;
				}
				catch(InvalidCastException)
				{
					throw new ORMGeneralOperationException("The value defined for 'buildInValidationBypassMode' in the appSettings section of the config file isn't convertable to Int32.");
				}
			}
			configValue = ConfigurationManager.AppSettings["scaleOverflowCorrectionActionToUse"];
			if(configValue != null)
			{
				try
				{
					int correctionAction = Convert.ToInt32(configValue);
					if(!Enum.IsDefined(typeof(ScaleOverflowCorrectionAction), correctionAction))
					{
						throw new ORMGeneralOperationException("The value defined for 'scaleOverflowCorrectionActionToUse' in the appSettings section of the config file isn't a valid value. The value should be the numeric representation of one of the ScaleOverFlowCorrectionAction enum values.");
					}
					ScaleOverflowCorrectionActionToUse = (ScaleOverflowCorrectionAction)correctionAction;
				}
				catch(InvalidCastException)
				{
					throw new ORMGeneralOperationException("The value defined for 'scaleOverFlowCorrectionActionToUse' in the appSettings section of the config file isn't convertable to Int32.");
				}
			}
			configValue = ConfigurationManager.AppSettings["markSavedEntitiesAsFetched"];
			if(configValue != null)
			{
				// XmlConvert accepts only "true", "false", "1" and "0", so values like "True"
				// throw here and stop the type from loading.
				MarkSavedEntitiesAsFetched = XmlConvert.ToBoolean(configValue);
			}
			configValue = ConfigurationManager.AppSettings["makeSettingNonNullableFieldsToNullFatal"];
			if(configValue != null)
			{
				MakeSettingNonNullableFieldsToNullFatal = XmlConvert.ToBoolean(configValue);
			}
		}


		/// <summary>
		/// CTor
		/// </summary>
		protected EntityCore() : this(false)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="EntityCoreT"/> class.
		/// </summary>
		/// <param name="performsPersistenceLogic">if set to <c>true</c> [performs persistence logic].</param>
		protected EntityCore(bool performsPersistenceLogic)
		{
			_objectID = Guid.Empty;
			_isNew = true;
			_dataErrorInfoError = string.Empty;
			_performsPersistenceLogic = performsPersistenceLogic;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Produces a hashcode for this object
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash comes from the fields, so it changes when field values change; an entity
			// used as a dictionary key must not be edited while it is stored.
			return _fields.GetHashCode();
		}


		/// <summary>
		/// Standard Equals functionality. No Comparare object has to be present
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			IEntityCore toTest = obj as IEntityCore;
			if(toTest == null)
			{
				return false;
			}
			// Entities of different concrete types are never equal, even when their fields hold
			// the same values.
			if(!this.GetType().Equals(obj.GetType()))
			{
				return false;
			}
			if(_fields == null || toTest.Fields == null)
			{
				return false;
			}
			
			// New entities have no persisted key yet, so two new instances with the same values
			// are still different rows; only the same reference counts as equal.
			if(this.IsNew || toTest.IsNew)
			{
				// new rows, equality means having the same reference.
				return (this == toTest);
			}
			else
			{
				return _fields.Equals(toTest.Fields);
			}
		}
		#endregion

		#region Class public methods		
		/// <summary>
		/// Saves the entity's fields under the specified name. This name can be used to roll back to these 
		/// save-point when edits need to be rolled back. 
		/// </summary>
		/// <param name="name">name to save the fields under</param>
		public virtual void SaveFields(string name)
		{
			// Inside a transaction the field backup belongs to the transaction, and mixing in
			// named save points would make rollback ambiguous.
			if(_participatesInTransaction)
			{
				throw new InvalidOperationException("This entity participates in a transaction, which contains its own fields versioning.");
			}

			// A clone is stored so that later edits to the live fields do not change the save
			// point.
			TFields clone = (TFields)_fields.Clone();
			if(_savedFields == null)
			{
				_savedFields = new Dictionary<string, TFields>();
			}
			// Saving twice under the same name overwrites the earlier save point.
			_savedFields[name]=clone;
		}
		

		/// <summary>
		/// Will roll back to the fields saved in the saved point with the given name. Fires property change events for
		/// all fields reverted to their earlier state with the stored values. 
		/// </summary>
		/// <param name="name">name point to roll back to</param>
		public virtual void RollbackFields(string name)
		{
			if(_participatesInTransaction)
			{
				throw new InvalidOperationException("This entity participates in a transaction, which contains its own fields versioning.");
			}

			if(_savedFields == null || !(_savedFields.ContainsKey(name)))
			{
				throw new ArgumentException("No saved fields were found under the name '" + name + "'", "name");
			}
			TFields originalFields = _fields;
			// The stored clone becomes the live fields object, so the save point is used up and
			// the same name cannot be rolled back to twice.
			_fields = _savedFields[name];
			// remove it from the dictionary.
			_savedFields.Remove(name);
			
			// Loop through fields, and notify that they all have been changed.
			foreach(string fieldname in FieldUtilities.GetNamesOfChangedFields(originalFields, _fields))
			{
				OnPropertyChanged(fieldname);
			}
			OnEntityContentsChanged();
		}
		
		
		/// <summary>
		/// Will discard all saved fields. Use this method to clean up all temporary stored data on this instance.
		/// </summary>
		public virtual void DiscardSavedFields()
		{
			if(_savedFields != null)
			{
				_savedFields.Clear();
			}
			_savedFields = null;
		}
		
		/// <summary>
		/// Validates the entity, if a validator is present. Validators are assigned to entity instances through dependency injection. It's up to the user
		/// to set the correct Validator through code or DI.
		/// </summary>
		public virtual void ValidateEntity()
		{
			if(_validator != null)
			{
				_validator.ValidateEntity(this);
			}
		}
		
		/// <summary>
		/// Sets the entity error message.
		/// </summary>
		/// <param name="errorMessage">The error message.</param>
		public virtual void SetEntityError(string errorMessage)
		{
			_dataErrorInfoError = errorMessage;
		}
	
		/// <summary>
		/// Sets the error message for the field indicated by fieldName.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="errorMessage">The error message.</param>
		/// <param name="append">if true, the errorMessage will be appended to any existing error message, if false the error message will overwrite any existing ones.</param>
		public virtual void SetEntityFieldError(string fieldName, string errorMessage, bool append)
		{
			// An empty or null message means "clear the error for this field", never "store an
			// empty error".
			bool errorMessageEmty = string.IsNullOrEmpty(errorMessage);
			if(_dataErrorInfoErrorsPerField == null)
			{
				if(errorMessageEmty)
				{
					// dictionary isn't instantiated yet, nothing to remove 
					return;
				}
				_dataErrorInfoErrorsPerField = new FastDictionary<string, string>();
			}
			
			if(errorMessageEmty)
			{
				// errormessage is empty, remove dictionary item if present
				_dataErrorInfoErrorsPerField.Remove(fieldName);
			}
			else
			{
				if(_dataErrorInfoErrorsPerField.ContainsKey(fieldName) && append)
				{
					// append
					_dataErrorInfoErrorsPerField[fieldName] = _dataErrorInfoErrorsPerField[fieldName] + ";" + errorMessage;
				}
				else
				{
					// not found or not appending, replace
					_dataErrorInfoErrorsPerField[fieldName] = errorMessage;
				}
			}			
		}

		/// <summary>
		/// Gets the current field value for the field with the fieldindex. Any 'SetNewFieldValue'ed
		/// pending values are ignored. 
		/// </summary>
		/// <param name="fieldIndex">Index of the field of which the value to get.</param>
		/// <returns>current field value or null if value is null</returns>
		public object GetCurrentFieldValue(int fieldIndex)
		{
			return GetValue(fieldIndex, false);
		}

		/// <summary>
		/// Tries to set the field specified by fieldname to the new value specified by value if the field exists, isn't readonly, doesn't denote a PK field, the field-value has changed
		/// <b>and</b> validates against the limitations defined by that field. If all are true, it'll set the field
		/// to the value specified. Otherwise the method returns with false. 
		/// </summary>
		/// <param name="fieldName">Name of the field of which the value has to be set</param>
		/// <param name="value">Value to use to set the field to.</param>
		/// <returns>True if value set, otherwise false.</returns>
		public bool SetNewFieldValue(string fieldName, object value)
		{
			// An unknown field name returns false instead of throwing, so callers cannot tell it
			// apart from a rejected value.
			int fieldIndex = _fields.GetFieldIndex(fieldName);
			if(fieldIndex < 0)
			{
				return false;
			}
			return SetNewFieldValue(fieldIndex, value);
		}

		/// <summary>
		/// Tries to set the field specified by fieldIndex to the new value specified by value of the field exists, isn't readonly, doesn't denote a PK field, the field-value has changed
		/// <b>and</b> validates against the limitations defined by that field. If all are true, it'll set the field
		/// to the value specified. Otherwise the method returns with false. 
		/// </summary>
		/// <param name="fieldIndex">Index of the field of which the value has to be set</param>
		/// <param name="value">Value to use to set the field to.</param>
		/// <returns>True if value set, otherwise false.</returns>
		public bool SetNewFieldValue(int fieldIndex, object value)
		{
			return SetValue(fieldIndex, value);
		}
		#endregion

		#region ValidationCallback methods
		/// <summary>
		/// Calls the OnValidateEntityAfterLoad function of this entity instance
		/// </summary>
		internal void CallValidateEntityAfterLoad()
		{
			OnValidateEntityAfterLoad();
		}
		
		/// <summary>
		/// Calls the OnValidateEntityBeforeSave function of this entity instance
		/// </summary>
		internal void CallValidateEntityBeforeSave()
		{
			OnValidateEntityBeforeSave();
		}

		/// <summary>
		/// Calls the OnValidateEntityAfterSave function of this entity instance
		/// </summary>
		internal void CallValidateEntityAfterSave()
		{
			OnValidateEntityAfterSave();
		}

		/// <summary>
		/// Calls the OnValidateEntityBeforeDelete function of this entity instance
		/// </summary>
		internal void CallValidateEntityBeforeDelete()
		{
			OnValidateEntityBeforeDelete();
		}

		/// <summary>
		/// Calls the PerformPostReadXmlFixups function of this entity instance
		/// </summary>
		internal void CallPostReadXmlFixups()
		{
			PerformPostReadXmlFixups();
		}

		/// <summary>
		/// Calls the onGetFetchNewAuthorizationFailureResultHint function of this entity instance
		/// </summary>
		/// <returns>the fetch new authorization failure result hint</returns>
		internal FetchNewAuthorizationFailureResultHint CallOnGetFetchNewAuthorizationFailureResultHint()
		{
			return OnGetFetchNewAuthorizationFailureResultHint();
		}

		#endregion

		/// <summary>
		/// Checks if the entity is dirty and thus requires a save operation or if it doesn't require to be saved.
		/// </summary>
		/// <returns>true if entity should be saved, false otherwise. </returns>
		internal bool CheckIfEntityShouldBeSaved()
		{
			// An unchanged new entity is still saved in a target-per-entity hierarchy, so that the
			// rows for its supertypes get inserted.
			return (this.IsDirty || 
					(!this.IsDirty && this.IsNew && this.GetInheritanceHierarchyType() == InheritanceHierarchyType.TargetPerEntity));
		}


		#region Auditor callback methods
		/// <summary>
		/// Calls the OnRequiresTransactionForAuditEntities function on this instance.
		/// </summary>
		/// <param name="actionToStart">the single statement query action the auditor has to use a transaction or not</param>
		/// <returns>true if the transaction is required for this type of action, false otherwise</returns>
		internal bool CallOnRequiresTransactionForAuditEntities(SingleStatementQueryAction actionToStart)
		{
			return OnRequiresTransactionForAuditEntities(actionToStart);
		}


		/// <summary>
		/// Calls the OnAuditEntityLoad function on this instance.
		/// </summary>
		internal void CallOnAuditLoadOfEntity()
		{
			OnAuditLoadOfEntity();
		}


		/// <summary>
		/// Calls the OnAuditDeleteOfEntity function on this instance.
		/// </summary>
		internal void CallOnAuditDeleteOfEntity()
		{
			OnAuditDeleteOfEntity();
		}


		/// <summary>
		/// Calls the OnAuditDirectUpdateOfEntities function on this instance.
		/// </summary>
		/// <param name="filter">The filter to use for determining the target entities to update.</param>
		/// <param name="relations">NULL or filled with relations object instances to delete entities of which you have to delete referencing entities of first.</param>
		/// <param name="numberOfEntitiesUpdated">The number of entities updated.</param>
		internal void CallOnAuditDirectUpdateOfEntities(IPredicate filter, IRelationCollection relations, int numberOfEntitiesUpdated)
		{
			OnAuditDirectUpdateOfEntities(filter, relations, numberOfEntitiesUpdated);
		}


		/// <summary>
		/// Calls the OnAuditDirectDeleteOfEntities function on this instance.
		/// </summary>
		/// <param name="filter">The filter to use to determine the entities to delete.</param>
		/// <param name="relations">NULL or filled with relations object instances to delete entities of which you have to delete referencing entities of first.</param>
		/// <param name="numberOfEntitiesDeleted">The number of entities deleted.</param>
		internal void CallOnAuditDirectDeleteOfEntities(IPredicate filter, IRelationCollection relations, int numberOfEntitiesDeleted)
		{
			OnAuditDirectDeleteOfEntities(filter, relations, numberOfEntitiesDeleted);
		}


		/// <summary>
		/// Calls the OnAuditDirectInsertOfEntities function on this instance.
		/// </summary>
		/// <param name="numberOfEntitiesInserted">The number of entities inserted.</param>
		/// <param name="selectQuery">The select query used to select the data to insert into the target entities.</param>
		internal void CallOnAuditDirectInsertOfEntities(int numberOfEntitiesInserted, BRINENOR.EldeRia.Pro.QuerySpec.DynamicQuery selectQuery)
		{
			OnAuditDirectInsertOfEntities(numberOfEntitiesInserted, selectQuery);
		}


		/// <summary>
		/// Calls the OnAuditInsertOfNewEntity function on this instance.
		/// </summary>
		internal void CallOnAuditInsertOfNewEntity()
		{
			OnAuditInsertOfNewEntity();
		}


		/// <summary>
		/// Calls the OnAuditUpdateOfExistingEntity function on this instance.
		/// </summary>
		internal void CallOnAuditUpdateOfExistingEntity()
		{
			OnAuditUpdateOfExistingEntity();
		}
		#endregion
		
		#region Authorizer callback methods
		/// <summary>
		/// Calls the OnCanLoadEntity function on this instance.
		/// </summary>
		/// <returns>true if the load is allowed, false otherwise</returns>
		internal bool CallOnCanLoadEntity()
		{
			return OnCanLoadEntity();
		}
		

		/// <summary>
		/// Calls the OnCanSaveNewEntity function on this instance.
		/// </summary>
		/// <returns>true if the save of this new entity is allowed, false otherwise</returns>
		internal bool CallOnCanSaveNewEntity()
		{
			return OnCanSaveNewEntity();
		}
		
		
		/// <summary>
		/// Calls the OnCanSaveExistingEntity function on this instance.
		/// </summary>
		/// <returns>true if the save of this existing entity is allowed, false otherwise</returns>
		internal bool CallOnCanSaveExistingEntity()
		{
			return OnCanSaveExistingEntity();
		}
		
		
		/// <summary>
		/// Calls the OnCanBatchUpdateEntitiesDirectly function on this instance.
		/// </summary>
		/// <returns>true if the batch update of entities through static entity methods is allowed, false otherwise</returns>
		internal bool CallOnCanBatchUpdateEntitiesDirectly()
		{
			return OnCanBatchUpdateEntitiesDirectly();
		}
		
		
		/// <summary>
		/// Calls the OnCanBatchDeleteEntitiesDirectly function on this instance.
		/// </summary>
		/// <returns>true if the batch deletion of entities through static entity methods is allowed, false otherwise</returns>
		internal bool CallOnCanBatchDeleteEntitiesDirectly()
		{
			return OnCanBatchDeleteEntitiesDirectly();
		}


		/// <summary>
		/// Calls the OnCanBatchInsertEntitiesDirectly function on this instance.
		/// </summary>
		/// <returns>true</returns>
		internal bool CallOnCanBatchInsertEntitiesDirectly()
		{
			return OnCanBatchInsertEntitiesDirectly();
		}


		/// <summary>
		/// Calls the OnCanDeleteEntity function on this instance.
		/// </summary>
		/// <returns>true if the delete of this entity is allowed, false otherwise</returns>
		internal bool CallOnCanDeleteEntity()
		{
			return OnCanDeleteEntity();
		}
		#endregion

		/// <summary>
		/// Called before sql is generated to save the entity instance
		/// </summary>
		internal void CallOnBeforeEntitySave()
		{
			OnBeforeEntitySave();
		}

		#region Class Protected Methods
		/// <summary>
		/// Gets the inheritance hierarchy type of the Entity. It's ensured that invalid numbers lead to InheritanceHierarchyType.None.
		/// </summary>
		internal InheritanceHierarchyType GetInheritanceHierarchyType()
		{
			return this.GetEntityStaticMetaData().HierarchyType;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a sub type.
		/// </summary>
		/// <returns></returns>
		internal bool GetIsSubType()
		{
			return this.GetEntityStaticMetaData().IsSubType;
		}


		/// <summary>
		/// Gets the entity name of the instance.
		/// </summary>
		/// <returns>The entity name as defined in the model for the actual entity instance</returns>
		internal string GetEntityName()
		{
			return this.GetEntityStaticMetaData().EntityName;
		}

		/// <summary>
		/// Gets the entity description based on core information only: type of entity and primary key fields. 
		/// </summary>
		/// <param name="switchFlag">if set to true, will perform the core of the description gathering, otherwise will return EntityCore</param>
		/// <returns>description</returns>
		internal string GetEntityDescription(bool switchFlag)
		{
			return GetEntityDescription(switchFlag, this);
		}

		/// <summary>
		/// Checks if the entity has pending fk syncs, so it can't be saved yet.
		/// </summary>
		/// <param name="inQueue">The related entities which are in the save queue (they're added to ActiveContext during the save)</param>
		/// <returns>
		/// true if there are pending FK field syncs, otherwise false
		/// </returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal bool CheckIfEntityHasPendingFkSyncs<TEntity>(Dictionary<Guid, TEntity> inQueue) 
			where TEntity : IEntityCore
		{
			// if we have syncinfos, check if the entities refered to are new entities and were already added to the context:
			// if so, they can/will be added to the queue after this one to save, so we should postpone those sync actions till then.
			bool hasChanged = false;
			// Returns true as soon as any unused sync info points at a queued entity that is new
			// or whose key changed, meaning the FK values this entity needs are not final yet.
			if(this._relatedEntitySyncInfos != null)
			{
				foreach(FastDictionary<string, EntitySyncInfo<IEntityCore>> relatedEntities in this._relatedEntitySyncInfos.Values)
				{
					foreach(EntitySyncInfo<IEntityCore> syncInfo in relatedEntities.Values)
					{
						TEntity queuedEntity;
						// Sync infos already applied (Used) are skipped, and entities not in the
						// queue cannot change before this one is saved, so they do not block it.
						if(!syncInfo.Used && inQueue.TryGetValue(syncInfo.DataSupplyingEntity.ObjectID, out queuedEntity))
						{
							// if the entity is new, we have the first entity OR a following entity NOT in hierarchy yet to be filled with the right FKs
							// from FKs in a parent entity. This means we still can't save this one yet and have to postpone storing it to the database
							// until that point. 
							if(queuedEntity.IsNew)
							{
								// new, can be added to the queue later, postpone
								hasChanged = true;
								// This break only leaves the inner loop; the outer loop checks
								// hasChanged and stops as well.
								break;
							}
							else
							{
								// not new, an existing entity.  
								foreach(IFieldInfo info in queuedEntity.PrimaryKeyFieldInfos)
								{
									if(queuedEntity.Fields.GetIsChanged(info.FieldIndex))
									{
										// changed, by this there's a FK field dependency. 
										hasChanged = true;
										break;
									}
								}
								// After checking the first queued existing entity's keys, the
								// remaining sync infos of that related entity are not examined.
								break;
							}
						}
					}
					if(hasChanged)
					{
						break;
					}
				}
			}
			return hasChanged;
		}


		/// <summary>
		/// Gets the entity description based on core information only, provided with a IEntityCore implementing instance with: type of entity and primary key fields. 
		/// </summary>
		/// <param name="switchFlag">if set to true, will perform the core of the description gathering, otherwise will return EntityCore</param>
		/// <param name="entity">The entity to generate the description for</param>
		/// <returns>description</returns>
		protected internal string GetEntityDescription(bool switchFlag, IEntityCore entity)
		{
			if(!switchFlag || entity == null || entity.IsDeserializing)
			{
				return "EntityCore";
			}
			StringBuilder toReturn = new StringBuilder(256);
			// Reading ObjectID already assigns a new id when it is empty, so this branch only runs
			// when a derived class overrides nothing and the getter is bypassed.
			if(ObjectID == Guid.Empty)
			{
				ObjectID = Guid.NewGuid();
			}
			// The header always shows this instance's ObjectID, even when the description is built
			// for another entity passed in.
			toReturn.AppendFormat("\r\n\tEntity: {0}. ObjectID: {1}\r\n", entity.GetType().FullName, ObjectID);
			foreach(IFieldInfo fieldToUse in entity.PrimaryKeyFieldInfos)
			{
				object valueToAdd = entity.Fields.GetCurrentValue(fieldToUse.FieldIndex);
				// A null key value is printed as a placeholder so a new entity without a key still
				// gives a readable trace line.
				string valueToAddAsString = valueToAdd == null ? "<undefined value>" : valueToAdd.ToString();
				toReturn.AppendFormat("\tPrimaryKey field: {0}. Type: {1}. Value: {2}\r\n", fieldToUse.Name, fieldToUse.DataType.FullName, valueToAddAsString);
			}
			return toReturn.ToString();
		}


		/// <summary>
		/// Gets the inheritance info object of the type of entity this object instance is, which is based on the name as reported by GetEntityName() and the
		/// name of the inheritance provider in the instance of this class which returns it using the provider returned by GetInheritanceInfoProvider(). 
		/// </summary>
		/// <returns>An InheritanceInfo instance with the info about this type of entity or null if this type of instance isn't part of any inheritance hierarchy</returns>
		internal IInheritanceInfo GetInheritanceInfo()
		{
			IInheritanceInfoProvider infoToReturn = GetInheritanceInfoProvider();
			if(infoToReturn == null)
			{
				return null;
			}
			return infoToReturn.GetInheritanceInfo(this.GetEntityName(), false);
		}


		/// <summary>
		/// Gets the entity sync information set for the related entity specified: all fields kept in sync information sets for which
		/// the related entity provided is related to this entity. This method is NOT thread-safe. 
		/// </summary>
		/// <param name="relatedEntity">The entity to get the entity sync information for.</param>
		/// <returns>a dictionary with fields kept in sync for the Entity as 'value' and the fieldname as 'key'.
		/// This dictionary is empty if no sync details were found.</returns>
		protected virtual Dictionary<string, EntitySyncInfo<IEntityCore>> GetEntitySyncInformation(IEntityCore relatedEntity)
		{
			if(_relatedEntitySyncInfos != null)
			{
				if(_relatedEntitySyncInfos.ContainsKey(relatedEntity.ObjectID))
				{
					return _relatedEntitySyncInfos[relatedEntity.ObjectID];
				}
			}
			// A fresh empty dictionary is returned when nothing is known, so callers can iterate
			// without null checks, but changes to it are not stored.
			return new Dictionary<string, EntitySyncInfo<IEntityCore>>();
		}
		
		
		/// <summary>
		/// Removes the fields for the relation specified by fieldname from the related entity sync info. This method is NOT thread-safe. 
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="relation">The relation to add syncinfo for.</param>
		protected virtual void UnsetEntitySyncInformation(string fieldName, IEntityCore relatedEntity, IEntityRelation relation)
		{
			// A field this entity never registered is ignored, so unsetting twice is harmless.
			if((this._field2RelatedEntity != null) && (!_field2RelatedEntity.ContainsKey(fieldName)))
			{
				return;		// we know nothing about it.
			}

			if((_field2RelatedEntity == null) || (_relatedEntitySyncInfos == null))
			{
				return;
			}

			Guid relatedEntityObjectID = _field2RelatedEntity[fieldName];
			// Sync info is removed only when it still points at the given entity; if the field was
			// meanwhile bound to another entity that newer link is kept.
			if(relatedEntityObjectID == relatedEntity.ObjectID)
			{
				// the current entity is the related entity. 
				_relatedEntitySyncInfos[relatedEntityObjectID].Remove(fieldName);
				_field2RelatedEntity.Remove(fieldName);
			}
		}


		/// <summary>
		/// Sets up the relation instance of this entity instance.
		/// </summary>
		protected void SetupSync<T>(string navigator, T relatedEntity) where T : class, IEntityCore
		{
			// compare to the entity set in this entity, if this entity instance isn't NULL. If the current entity isn't NULL, desetup this relation first, then perform the 
			// setup. 
			EntityStaticMetaDataBase staticData = GetEntityStaticMetaData();
			RelationType? relationType = staticData.GetRelationTypeForNavigator(navigator);
			// Navigators without registered metadata are silently ignored.
			if(relationType == null)
			{
				return;
			}

			SingleInstanceNavigatorMetaData navigatorMetaData = staticData.GetSingleInstanceMetaDataForNavigator(navigator);
						
			PropertyChangedEventHandler relatedPropertyChangedhandler = null;
			// it's possible the 'find referenced entity' property is null if the relation
			// and the fetch path don't match, or a custom property is used
			if(navigatorMetaData.ForfPropertyChangedHandlerFunc != null)
			{
				relatedPropertyChangedhandler = navigatorMetaData.ForfPropertyChangedHandlerFunc(this);
			}

			// In a one-to-one relation the entity on the PK side holds no FK fields, so no FK sync
			// info is created for it; every other relation type syncs.
			bool createFKSyncInformation = ((relationType.Value != RelationType.OneToOne) || !navigatorMetaData.IsOnPkSide);

			// compare new with getter to skip setup process if it's already there. 
			if(navigatorMetaData.MemberGetterFunc(this) != relatedEntity)
			{
				// desetup it first: it's different, previous desetup wasn't done (as callee wouldn't call us in that case)
				DesetupSync(navigator, true, true);
				// put relatedEntity into it, this entity will then hold the references.
				navigatorMetaData.MemberSetterFunc(this, relatedEntity);

				// important thing to do on setup is to set the sync information to keep FK and PK fields in both referenced entities in sync if required.
				// this is called if there's a relationship present 
				PerformSetupSyncRelatedEntity(relatedEntity, relatedPropertyChangedhandler, navigator, navigatorMetaData.StaticRelationship, createFKSyncInformation, navigatorMetaData.ForfFieldNames);
			}
		}



		/// <summary>
		/// Desetups the sync.
		/// </summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="signalRelatedEntity">if set to <c>true</c> will call unset on the related entity referenced. If you need to beware of recursion, for example
		///  when you want to recursively call desetups of complete graphs, pass false.</param>
		/// <param name="resetFKFields">if set to <c>true</c> will reset involved fk's. If false will not call unsetup in the related entity.</param>
		protected void DesetupSync(string navigator, bool signalRelatedEntity, bool resetFKFields)
		{
			EntityStaticMetaDataBase staticData = GetEntityStaticMetaData();
			RelationType? relationType = staticData.GetRelationTypeForNavigator(navigator);
			if(relationType == null)
			{
				return;
			}

			SingleInstanceNavigatorMetaData navigatorMetaData = staticData.GetSingleInstanceMetaDataForNavigator(navigator);
						
			PropertyChangedEventHandler relatedPropertyChangedhandler = null;
			// it's possible the 'find referenced entity' property is null if the relation
			// and the fetch path don't match, or a custom property is used
			if(navigatorMetaData.ForfPropertyChangedHandlerFunc != null)
			{
				relatedPropertyChangedhandler = navigatorMetaData.ForfPropertyChangedHandlerFunc(this);
			}

			// Same rule as in SetupSync: only the side that owns the FK fields was hooked to the
			// save event, so only that side is unhooked.
			bool connectToSaveEvent = ((relationType.Value != RelationType.OneToOne) || !navigatorMetaData.IsOnPkSide);
			
			PerformDesetupSyncRelatedEntity(navigatorMetaData.MemberGetterFunc(this), relatedPropertyChangedhandler, navigator, 
				navigatorMetaData.StaticRelationship, connectToSaveEvent, 
				signalRelatedEntity, navigatorMetaData.NavigatorNameInRelatedEntity, resetFKFields, navigatorMetaData.FkFieldIndices);

			// set member var to null.
			navigatorMetaData.MemberSetterFunc(this, null);
		}



		
		/// <summary>
		/// Adds the fields for the relation specified by fieldname to the related entity sync info. This method is NOT thread-safe. 
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="relation">The relation to add syncinfo for.</param>
		protected virtual void SetEntitySyncInformation(string fieldName, IEntityCore relatedEntity, IEntityRelation relation)
		{
			EntitySyncInfo<IEntityCore> syncInfo = null;
			if(_field2RelatedEntity == null)
			{
				// Field-to-entity map: navigator or field name to the ObjectID of the entity that
				// supplies its FK values.
				_field2RelatedEntity = new FastDictionary<string, Guid>(2);	// 2 is the max. in most cases (1:1 on pk) 
			}
			if(_relatedEntitySyncInfos == null)
			{
				// Two-level map: related entity ObjectID, then navigator name, to the sync info
				// for that link.
				_relatedEntitySyncInfos = new FastDictionary<Guid, FastDictionary<string, EntitySyncInfo<IEntityCore>>>(2);
			}
			if(_field2RelatedEntity.ContainsKey(fieldName))
			{
				Guid storedObjectID = _field2RelatedEntity[fieldName];
				FastDictionary<string, EntitySyncInfo<IEntityCore>> specificEntity = _relatedEntitySyncInfos[storedObjectID];
				// A null related entity unlinks a registered field; when the field was not
				// registered a null reaches the creation step below and fails on ObjectID.
				if(relatedEntity == null)
				{
					// object has been unset: get rid of the member
					specificEntity.Remove(fieldName);
					_field2RelatedEntity.Remove(fieldName);
					return;
				}
				// The field was linked to a different entity; the old link is dropped and a fresh
				// one is created below.
				if(storedObjectID != relatedEntity.ObjectID)
				{
					// the link is present but to a different object. Remove the sync info for that object. 
					specificEntity.Remove(fieldName);
					_field2RelatedEntity.Remove(fieldName);
				}
				else
				{
					// get the syncinfo
					syncInfo = specificEntity[fieldName];
				}
			}
			if(syncInfo == null)
			{
				// not present, create it
				FastDictionary<string, EntitySyncInfo<IEntityCore>> specificEntity;
				if(!_relatedEntitySyncInfos.TryGetValue(relatedEntity.ObjectID, out specificEntity))
				{
					specificEntity = new FastDictionary<string, EntitySyncInfo<IEntityCore>>(2);	// 2 is the max. in most cases (1:1 on pk) 
					_relatedEntitySyncInfos.Add(relatedEntity.ObjectID, specificEntity);
				}
				_field2RelatedEntity.Add(fieldName, relatedEntity.ObjectID);
				// set sync info
				syncInfo = new EntitySyncInfo<IEntityCore>(relatedEntity, relation);
				specificEntity.Add(fieldName, syncInfo);
			}
			// The sync runs at once, so the FK fields take the related entity's current key values
			// without waiting for a save.
			SyncFKFields(syncInfo);	// perform sync, so FK fields are kept in sync. 
		}

		
		/// <summary>
		/// Syncs the FK fields in this entity with the specified entity based on the syncinfo supplied. This method is NOT thread-safe. 
		/// </summary>
		/// <param name="syncInfo">The sync info.</param>
		protected virtual void SyncFKFields(EntitySyncInfo<IEntityCore> syncInfo)
		{
			IEntityRelation foreignKey = syncInfo.Relation;
			IEntityCore relatedEntity = syncInfo.DataSupplyingEntity;

			TraceHelper.WriteLineIf(TraceHelper.StateManagementSwitch.TraceVerbose, "EntityCore.SyncFKFields", "Method Enter");
			TraceHelper.WriteIf(TraceHelper.StateManagementSwitch.TraceVerbose, GetEntityDescription(TraceHelper.StateManagementSwitch.TraceVerbose), "Active Entity Description");
			TraceHelper.WriteIf(TraceHelper.StateManagementSwitch.TraceVerbose, GetEntityDescription(TraceHelper.StateManagementSwitch.TraceVerbose, relatedEntity), "Data Supplying Entity Description");

			// A sync info whose supplying entity is gone does nothing.
			if(relatedEntity == null)
			{
				TraceHelper.WriteLineIf(TraceHelper.StateManagementSwitch.TraceVerbose, "EntityCore.SyncFKFields: nothing to sync.", "Method Exit");
				return;
			}
			
			bool entityChanged = false;
			// Change events are collected and raised only after all FK fields are written, so
			// handlers never see a half-updated composite key.
			List<string> managersToSignal = new List<string>();

			// Walk the fields in the FK
			int amountFields = foreignKey.AmountFields;
			for(int i = 0; i < amountFields; i++)
			{
				string fieldName = foreignKey.GetFKEntityFieldCore(i).Name;
				int fieldIndex = this.Fields.GetFieldIndex(fieldName);
				IFieldInfo actualFieldToSync = this.Fields.GetFieldInfo(fieldIndex);
				
				// A PK field that is also an FK is written only while this entity is new; once
				// persisted its key must not change through syncing.
				if(!actualFieldToSync.IsPrimaryKey || this.IsNew)
				{
					// it's a new object and the field is part of the PK: the PK and thus this field can't be assigned a value. 
					// it's also possible this field is also part of the PK and the entity is not new: the field has already been filled with a value
					// but a FK re-assignement is required. So allow it in that situation as well. 

					// determine if the field of this instance has to be synced from the related entity,
					// this is the case if: 
					// - the related entity has a value for its field, while the field of our instance is still empty 
					// or there is a value but it differs from the value present in the field of our instance,
					// AND the relation isn't 1:1 (more specific, this entity is not the one on the PK side (that entity contains the FK)
					// and our instance isn't new or thas a FK field which is not part of the PK. If the field is part of the PK and this instance
					// is new, we're not allowed to set the fieldvalue of the field to change.
					// or 
					// - the field of our instance was already in sync with the related entity but now the related entity's field has a new value, which differs
					// from the value our field has.
					string relatedEntityFieldName = foreignKey.GetPKEntityFieldCore(i).Name;
					int relatedEntityFieldIndex = relatedEntity.Fields.GetFieldIndex(relatedEntityFieldName);
					bool syncRequired = true;

					object thisFieldValue = Fields.GetCurrentValue(fieldIndex);
					object relatedEntityFieldValue = relatedEntity.Fields.GetCurrentValue(relatedEntityFieldIndex);

					if(thisFieldValue != null)
					{
						// OR condition 2: our field is already filled. Is a sync required? Yes if we're new (so the related entity field value always has to be applied to the field
						// of our entity) OR if the value in the related entity is different than the value in our field. In the latter situation the sync is done to keep the
						// values in sync again. 
						syncRequired = IsNew || (!FieldUtilities.ValuesAreEqual(thisFieldValue, relatedEntityFieldValue)) && !IsNew;
					}

					// A new related entity only supplies values once its key field is set; an
					// unset identity key would otherwise copy null into the FK.
					if(relatedEntity.IsNew)
					{
						// related data will be filled into a field of our entity when the following conditions are true: 
						// - the field is changed in the related entity (it's a PK field of a new entity, it's PK field is therefor changed)
						// - the related entity field value (so the PK field value in the related entity) is filled.
						syncRequired &= relatedEntity.Fields.GetIsChanged(relatedEntityFieldIndex) && (relatedEntityFieldValue != null);
					}

					if(syncRequired)
					{
						managersToSignal.Add(fieldName);
						if(actualFieldToSync.IsReadOnly)
						{
							// Read-only FK fields are written past the read-only check, and marked
							// changed by hand so the value still reaches the database on save.
							Fields.ForcedValueWrite(fieldIndex, relatedEntityFieldValue);
							// fields are synced, flag the field which gets new data in this entity instance as 'changed' (not dirty since we didn't change anything yet!) so
							// it will be saved into the database upon call to save. 
							Fields.SetIsChanged(fieldIndex, true);
						}
						else
						{
							Fields.SetCurrentValue(fieldIndex, relatedEntityFieldValue);
						}
						// entity isn't new: remove any existing fieldnames from the dataerrorinfo manager
						// when new, remove error based on field name rather than field index as that's
						// easier. 
						SetEntityFieldError(fieldName, string.Empty, false);

						// if there are cascade addition fields, the field will also be flagged as dirty.
						// so the entity will go to the database.
						this.Fields.IsDirty = true;				
						entityChanged = true;

						TraceHelper.WriteLineIf(TraceHelper.StateManagementSwitch.TraceVerbose, TraceHelper.StateManagementSwitch.TraceVerbose ? string.Format("\tSyncing FK field {0} with PK field {1}", fieldName, relatedEntityFieldName) : string.Empty);
					}
				}
			}
			if(entityChanged)
			{
				// entity has changed, raise the event. 
				foreach(string fieldName in managersToSignal)
				{
					OnPropertyChanged(fieldName);
				}
				// Used is set only when a value was actually copied;
				// CheckIfEntityHasPendingFkSyncs treats an unused link as still pending.
				syncInfo.Used = true;
				OnEntityContentsChanged();
			}

			TraceHelper.WriteLineIf(TraceHelper.StateManagementSwitch.TraceVerbose, "EntityCore.SyncFKFields", "Method Exit");
		}

		/// <summary>
		/// Performs the removal of the toRemove entity from the given collection, 
		/// </summary>
		/// <param name="collection">The collection.</param>
		/// <param name="toRemove">The entity to remove from the collection</param>
		/// <param name="signalRelatedEntityManyToOne">if set to <c>true</c> FK fields will also be reset or set to null, depending on the relation between the two entities.</param>
		protected void PerformRelatedEntityRemoval(IEntityCollectionCore collection, IEntityCore toRemove, bool signalRelatedEntityManyToOne)
		{
			// A missing collection means nothing to remove from.
			if(collection == null)
			{
				return;
			}
			((IEntityCollectionCoreInternal)collection).PerformRelatedEntityRemoval(toRemove, signalRelatedEntityManyToOne);
		}

		/// <summary>
		/// Sets the Discriminator field to this entity's type if present and the value is null OR the value is not null but differs from the 
		/// type requested. 
		/// </summary>
		protected internal void SetDiscriminatorFlagIfRequired()
		{
			// Only a single-table hierarchy stores the subtype in a discriminator column, so other
			// hierarchy types are left alone.
			if(this.GetInheritanceHierarchyType()!=InheritanceHierarchyType.TargetPerEntityHierarchy)
			{
				return;
			}
			// In such a hierarchy this relies on an inheritance info provider being present; a
			// null info would throw on the next line.
			IInheritanceInfo info = this.GetInheritanceInfo();
			((EntityFieldCore)Fields[info.DiscriminatorColumnIndex]).SetDiscriminatorColumnFlag(true);
		}

		/// <summary>
		/// Gets the inheritance info provider to use for this project. May be null if the project doesn't contain any inheritance hierarchies.
		/// </summary>
		/// <returns>A singleton instance of inheritance info class for this project</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual IInheritanceInfoProvider GetInheritanceInfoProvider()
		{
			return null;
		}

		/// <summary>
		/// Deserializes all entity-core related data. 
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected void DeserializeEntityCoreData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Fields are created fresh before their data is read, because TFields comes from the
			// derived class and cannot be deserialized on its own.
			_fields = CreateFields();
			_fields.DeserializeData(info);
			// Keys must match the names written in GetObjectData one for one; renaming either side
			// breaks reading older streams.
			_isNew = info.GetBoolean("_isNew");
			_validator = ((IValidator)SerializationUtils.InfoGetValue(info, "_validator", typeof(IValidator)));
			_objectID = (Guid)info.GetValue("_objectID", typeof(Guid));
			_concurrencyPredicateFactoryToUse = (IConcurrencyPredicateFactory)info.GetValue("_concurrencyPredicateFactoryToUse", typeof(IConcurrencyPredicateFactory));
			_dataErrorInfoErrorsPerField = (FastDictionary<string, string>)info.GetValue("_dataErrorInfoErrorsPerField", typeof(FastDictionary<string, string>));
			_dataErrorInfoError = info.GetString("_dataErrorInfoError");
			_typeDefaultValueProvider = (ITypeDefaultValue)SerializationUtils.InfoGetValue(info, "_typeDefaultValueProvider", typeof(ITypeDefaultValue));
			_authorizerToUse = (IAuthorizer)SerializationUtils.InfoGetValue(info, "_authorizerToUse", typeof(IAuthorizer));
			_auditorToUse = (IAuditor)SerializationUtils.InfoGetValue(info, "_auditorToUse", typeof(IAuditor));
			_relatedEntitySyncInfos = (FastDictionary<Guid, FastDictionary<string, EntitySyncInfo<IEntityCore>>>)info.GetValue("_relatedEntitySyncInfos", typeof(FastDictionary<Guid, FastDictionary<string, EntitySyncInfo<IEntityCore>>>));
			_field2RelatedEntity = (FastDictionary<string, Guid>)info.GetValue("_field2RelatedEntity", typeof(FastDictionary<string, Guid>));
		}


		/// <summary>
		/// Called when [get object data].
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if(_fields != null)
			{
				_fields.SerializeData(info);
			}	
			info.AddValue("_isNew", _isNew);
			info.AddValue("_validator", _validator);
			// The ObjectID getter never returns Guid.Empty, so this branch only matters if the
			// getter is changed.
			if(ObjectID == Guid.Empty)
			{
				ObjectID = Guid.NewGuid();
			}
			// The ObjectID is serialized so that references between entities in one graph still
			// match after deserialization.
			info.AddValue("_objectID", ObjectID);
			info.AddValue("_concurrencyPredicateFactoryToUse", _concurrencyPredicateFactoryToUse);
			info.AddValue("_dataErrorInfoError", _dataErrorInfoError);
			info.AddValue("_dataErrorInfoErrorsPerField", _dataErrorInfoErrorsPerField);
			info.AddValue("_typeDefaultValueProvider", _typeDefaultValueProvider, typeof(ITypeDefaultValue));
			info.AddValue("_authorizerToUse", _authorizerToUse, typeof(IAuthorizer));
			info.AddValue("_auditorToUse", _auditorToUse, typeof(IAuditor));
			// A deleted entity's sync links are not written, so after deserialization it no longer
			// copies key values from or into related entities.
			if(MarkedForDeletion)
			{
				info.AddValue("_relatedEntitySyncInfos", null, typeof(FastDictionary<Guid, FastDictionary<string, EntitySyncInfo<IEntityCore>>>));
				info.AddValue("_field2RelatedEntity", null, typeof(FastDictionary<string, Guid>));
			}
			else
			{
				info.AddValue("_relatedEntitySyncInfos", _relatedEntitySyncInfos, typeof(FastDictionary<Guid, FastDictionary<string, EntitySyncInfo<IEntityCore>>>));
				info.AddValue("_field2RelatedEntity", _field2RelatedEntity, typeof(FastDictionary<string, Guid>));
			}
		}
		
		
		
		/// <summary>
		/// Prepares the additional datastructures in the Entity after the construction.
		/// </summary>
		protected void FixupDeserialization(IFieldInfoProvider fieldProvider)
		{
			// nop: can be used in derived class, is generated when IncludeDeserializationCallbackMethods in templategroup is set to false
		}
		

		/// <summary>
		/// Prepares the additional datastructures in the Entity after the construction.
		/// </summary>
		protected void FixupDeserialization(IFieldInfoProvider fieldProvider, IPersistenceInfoProvider persistenceProvider)
		{
			// nop: can be used in derived class, is generated when IncludeDeserializationCallbackMethods in templategroup is set to false
		}
	

		/// <summary>
		/// Flag all fields as changed. Used in e.g. clone procedures when a new entity is constructed using an existing entity as a copy
		/// </summary>
		protected virtual void FlagAllFieldsAsChanged()
		{
			foreach(string fieldName in _fields.GetFieldNames())
			{
				this.OnPropertyChanged(fieldName);
			}
		}


		/// <summary>
		/// Hook for deriving classes to perform post-xml-read fixups. Method is called after the AfterSave event is fired
		/// after the ReadXml call. 
		/// </summary>
		protected virtual void PerformPostReadXmlFixups()
		{
		}

		
		/// <summary>
		/// Appends the related entities of this instance to the List supplied.
		/// This method will add the entities defined in the relations object of this instance. It will not
		/// add other related instances, as those aren't stored as naive privates but as properties of this instance.
		/// </summary>
		protected internal virtual Dictionary<string, object> GetAdditionalRelatedData(Dictionary<string, object> toAppendTo)
		{
			return toAppendTo;
		}
		

		/// <summary>
		/// Gets all relations the actual entity defines for its generic container.
		/// </summary>
		/// <returns>List of all relations this instance defines</returns>
		protected virtual List<IEntityRelation> GetAllRelations()
		{
			return GetEntityStaticMetaData().GetAllRelations();
		}
				

		/// <summary>
		/// Gets the related data stored in this class as a dictionary with the navigator name and value as the object (either 
		/// an IEntity or IEntityCollection object). The names used for the navigators
		/// are the name used for the property names in the generated code.
		/// </summary>
		/// <returns>Dictionary with all the related data as objects, keyed on the collection name.</returns>
		protected internal virtual Dictionary<string, object> GetRelatedData()
		{
			EntityStaticMetaDataBase staticData = GetEntityStaticMetaData();
			List<string> allNavigators = staticData.GetAllRegisteredNavigators();

			var toReturn = new Dictionary<string, object>(allNavigators.Count);
			foreach(string navigator in allNavigators)
			{
				RelationType? relationType = staticData.GetRelationTypeForNavigator(navigator);
				if(relationType == null)
				{
					continue;
				}
				switch(relationType.Value)
				{
					case RelationType.OneToMany:
					case RelationType.ManyToMany:
						toReturn.Add(navigator, staticData.GetMultiInstanceMetaDataForNavigator(navigator).MemberGetterFunc(this));
						break;
					case RelationType.ManyToOne:
					case RelationType.OneToOne:
						toReturn.Add(navigator, staticData.GetSingleInstanceMetaDataForNavigator(navigator).MemberGetterFunc(this));
						break;
				}
			}
			
			return toReturn;
		}


		/// <summary>
		/// Sets the related entity property value for the property with the name specified.
		/// </summary>
		/// <param name="navigator">The name of the navigator for which the related entity has to be set.</param>
		/// <param name="entity">The new related entity.</param>
		protected virtual void SetRelatedEntityProperty(string navigator, IEntityCore entity)
		{
		}


		/// <summary>
		/// Sets the already fetched value for the navigator with the name provided to newValue in the private structure.
		/// If the entity doesn't have a navigator with navigatorName it's a no-op. Needed because the entity field subsystem
		/// should be able to set an already fetched flag (in the __alreadyFetchedFields structure).
		/// </summary>
		/// <param name="navigator">the navigator for which the already fetched value should be set to the value provided</param>
		/// <param name="newValue">the new value for the already fetched field for the navigator</param>
		/// <param name="resetFetchedData">If set to true, the actual fetched data is removed from the instance</param>
		protected internal virtual void SetAlreadyFetchedValueForNavigator(string navigator, bool newValue, bool resetFetchedData = false)
		{
		}


		/// <summary>
		/// Gets the relations for field with fieldIndex specified.
		/// </summary>
		/// <param name="fieldName">the name of the field of which the relation has to be returned. This field denotes that 
		/// the entity has a in-memory object graph and it can be used to remove objects from that graph when 
		/// e.g. the field is set to a new value or the field is set to null.</param>
		/// <returns>a RelationGroup denoting the relations involved with the field.</returns>
		protected virtual RelationCollection GetRelationsForFieldOfType(string fieldName)
		{
			return GetEntityStaticMetaData().GetRelationsForNavigator(fieldName);
		}

		
		/// <summary>
		/// when IsNew is false, all Field where the state is dirty, are set to changed. When IsNew is true, all Fields which have no default value and have a value set, 
		/// are set to changed. 
		/// </summary>
		protected virtual void MarkFieldsAsDirty()
		{
			// During an edit cycle the change is also recorded per cycle, so CancelEdit can tell
			// which fields to roll back.
			if(_editCycleInProgress)
			{
				_fields.IsChangedInThisEditCycle = true;
			}
			_fields.IsDirty = true;
		}
		
		/// <summary>
		/// Performs the dependency injection inside the current entity.
		/// </summary>
		protected virtual void PerformDependencyInjection()
		{
			// The validator class will not be overriden by the depinject infoprovider, only if it's null. So only a single instance is constructed.
			 if(_validator == null)
			{
				_validator = CreateValidator();
			}
			_concurrencyPredicateFactoryToUse = CreateConcurrencyPredicateFactory();
			_authorizerToUse = CreateAuthorizer();
			_auditorToUse = CreateAuditor();

			// perform dependency injection, using the DI info provider. 
			DependencyInjectionInfoProviderSingleton.PerformDependencyInjection(this);
		}
		
		/// <summary>
		/// Adds the internals to context.
		/// </summary>
		/// <param name="resetWhenNull">if set to <c>true</c> the active context will be reset even if the active context passed in is null</param>
		protected virtual void AddInternalsToContext(bool resetWhenNull)
		{
			var relatedData = GetRelatedData();
			if(relatedData == null)
			{
				return;
			}
			// Related data values are cast to IActiveContextParticipant here; a value that does
			// not implement it throws InvalidCastException.
			foreach(IActiveContextParticipant particpant in relatedData.Values)
			{
				if(particpant == null)
				{ 
					continue;
				}
				
				// On removal with resetWhenNull false, single related entities keep their context
				// and only collections are cleared.
				if(this._activeContext == null)
				{
					if(resetWhenNull)
					{
						particpant.ActiveContext = this._activeContext;
					}
					else if(particpant is IEntityCollectionCore)
					{
						particpant.ActiveContext = this._activeContext;
					}
				}
				else
				{
					particpant.ActiveContext = this._activeContext;
				}
			}
		}


		/// <summary>
		///  Checks whether or not the underlying expression is a typeexpression for the primary entity in the actual adapter <see cref="InheritanceInfoProviderSingleton"/>. This function acts as a call to the
		/// singleton's function <see cref="InheritanceInfoProviderSingleton.CheckIfIsSubTypeOf"/>. This is a helper method for EldeRia Pro internal code. You can use it in your entity class. 
		/// </summary>
		/// <param name="typeOfEntity">The integer representation of the type of entity to test against. </param>
		/// <returns>True if the entity is of the type of entity in the parameter or a subtype of it, false otherwise</returns>
		protected bool CheckIfIsSubTypeOf(int typeOfEntity)
		{
			// Relies on an inheritance info provider; GetInheritanceInfoProvider returns null by
			// default, which throws here.
			return this.GetInheritanceInfoProvider().CheckIfIsSubTypeOf(this.GetEntityStaticMetaData().EntityName, Enum.GetName(this.EldeRiaProEntityTypeEnumType, typeOfEntity));
		}
	
		/// <summary>
		/// Creates a single validator for this entity instance, in case of a per entity usage of an IValidator implementing object.<br/>
		/// The state of the returned validator is freed to the choice of the developer, that is however recommended that the instance has a static state. 
		/// </summary>
		protected virtual IValidator CreateValidator()
		{
			return null;
		}

		
		/// <summary>
		/// Creates a new IAuthorizer instance, which will be used by this entity instance and assigned to AuthorizeToUse. Implement this method in ourcode.cs to produce 
		/// a per instance authorizer. By default this method doesn't construct an authorizer
		/// </summary>
		/// <returns></returns>
		protected virtual IAuthorizer CreateAuthorizer()
		{
			return null;
		}


		/// <summary>
		/// Creates a new IAuditor instance, which will be used by this entity instance and assigned to AuditorToUse. Implement this method in ourcode.cs to produce 
		/// a per instance auditor. By default this method doesn't construct an auditor
		/// </summary>
		/// <returns></returns>
		protected virtual IAuditor CreateAuditor()
		{
			return null;
		}


		/// <summary>
		/// Creates a new ITypeDefaultValue implementing object instance, which will be assigned to TypeDefaultValueProviderToUse. Implement this method in ourcode.cs
		/// to produce a per instance type default value provider. By default this method doesn't construct a typedefaultvalue provider.
		/// </summary>
		/// <returns>A ITypeDefaultValue implementing instance or null, if no per-instance type default value provider is required</returns>
		protected virtual ITypeDefaultValue CreateTypeDefaultValueProvider()
		{
			return null;
		}

		/// <summary>
		/// Creates an optimistic concurrency predicate generator instance which generates optimistic concurrency predicates based on the entity's current values. 
		/// Can be overidden in derived classes to direct the generator process to another object. By default this method doesn't construct a factory.
		/// </summary>
		protected virtual IConcurrencyPredicateFactory CreateConcurrencyPredicateFactory()
		{
			return null;
		}
		#endregion

		#region OnMethods		
		/// <summary>
		/// Called when [get object data].
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected virtual void OnGetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
		}


		/// <summary>
		/// Called when [deserialized].
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected virtual void OnDeserialized(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
		}


		/// <summary>
		/// Called after a related entity is set. Empty by default.
		/// </summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">Name of the field or navigator.</param>
		protected internal virtual void OnRelatedEntitySet(IEntityCore relatedEntity, string fieldName)
		{
		}


		/// <summary>
		/// Called when a related entity is unset. Empty by default.
		/// </summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">Name of the field or navigator.</param>
		protected internal virtual void OnRelatedEntityUnset(IEntityCore relatedEntity, string fieldName)
		{
		}


		/// <summary>
		/// Called when [set related entity property].
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="entity">The entity.</param>
		protected virtual void OnSetRelatedEntityProperty(string propertyName, IEntityCore entity)
		{
		}


		/// <summary>
		/// Called when [get fetch new authorization failure result hint].
		/// </summary>
		/// <returns></returns>
		protected virtual FetchNewAuthorizationFailureResultHint OnGetFetchNewAuthorizationFailureResultHint()
		{
			FetchNewAuthorizationFailureResultHint toReturn = FetchNewAuthorizationFailureResultHint.ThrowAway;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.GetFetchNewAuthorizationFailureResultHint();
			}
			return toReturn;
		}


		/// <summary>
		/// Called when [validate field value].
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		protected virtual bool OnValidateFieldValue(int fieldIndex, object value)
		{
			bool toReturn = true;
			if(_validator != null)
			{
				toReturn = _validator.ValidateFieldValue(this, fieldIndex, value);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Called when [validate entity after load].
		/// </summary>
		protected virtual void OnValidateEntityAfterLoad()
		{
			if(_validator != null)
			{
				_validator.ValidateEntityAfterLoad(this);
			}
		}
		

		/// <summary>
		/// Called when [validate entity before save].
		/// </summary>
		protected virtual void OnValidateEntityBeforeSave()
		{
			if(_validator != null)
			{
				_validator.ValidateEntityBeforeSave(this);
			}
		}
		

		/// <summary>
		/// Called when [validate entity after save].
		/// </summary>
		protected virtual void OnValidateEntityAfterSave()
		{
			if(_validator != null)
			{
				_validator.ValidateEntityAfterSave(this);
			}
		}
		
		
		/// <summary>
		/// Called when [validate entity before delete].
		/// </summary>
		protected virtual void OnValidateEntityBeforeDelete()
		{
			if(_validator != null)
			{
				_validator.ValidateEntityBeforeDelete(this);
			}
		}		


		/// <summary>
		/// Called when [get value].
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="cancel">if true, the field read operation will be skipped</param>
		protected virtual void OnGetValue(int fieldIndex, out bool cancel)
		{
			cancel = false;
		}


		/// <summary>
		/// Called when [get value complete].
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		protected virtual void OnGetValueComplete(int fieldIndex)
		{
		}


		/// <summary>
		/// Called when [set value].
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="valueToSet">The value to set.</param>
		/// <param name="cancel">if set to <c>true</c> [cancel].</param>
		protected virtual void OnSetValue(int fieldIndex, object valueToSet, out bool cancel)
		{
			cancel = false;
		}


	   /// <summary>
		/// Called when [set value complete].
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		protected virtual void OnSetValueComplete(int fieldIndex)
		{
		}


		/// <summary>
		/// Called when [entity after save].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected void OnEntityAfterSave(object sender, EventArgs e)
		{
			var relatedEntity = (IEntityCore)sender;

			// relatedEntity has been saved. Walk all the syncinformation we have about this entity. Keep them in sync as specified: copy fields from 
			// this entity to the other entity as specified by the sync info structure. 
			List<EntitySyncInfo<IEntityCore>> syncInfos = new List<EntitySyncInfo<IEntityCore>>(GetEntitySyncInformation(relatedEntity).Values);
			// A copy of the sync info values is walked because SyncFKFields can raise events whose
			// handlers change the sync structures.
			for(int i = 0; i < syncInfos.Count; i++)
			{
				SyncFKFields(syncInfos[i]);
			}
		}


		/// <summary>
		/// Will be called when a field is retrieved from this entity and the Context is set. This method will be
		/// called only when this involved entity should audit the actual field get.
		/// </summary>
		/// <param name="fieldIndex">Index of the field which has been retrieved.</param>
		protected virtual void OnAuditEntityFieldGet(int fieldIndex)
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditEntityFieldGet(this, fieldIndex);
			}
		}

		
		/// <summary>
		/// Will be called when this instance auditor should audit a field set action on any field in the entity.
		/// </summary>
		/// <param name="fieldIndex">Index of the field of which the value was set.</param>
		/// <param name="originalValue">original value, before the value was set.</param>
		protected virtual void OnAuditEntityFieldSet(int fieldIndex, object originalValue)
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditEntityFieldSet(this, fieldIndex, originalValue);
			}
		}


		/// <summary>
		/// Called when [field value changed].
		/// </summary>
		/// <param name="originalValue">The original value.</param>
		/// <param name="fieldIndex">Index of the field.</param>
		protected virtual void OnFieldValueChanged(object originalValue, int fieldIndex)
		{
		}

		
		/// <summary>
		/// Called when [begin edit].
		/// </summary>
		protected virtual void OnBeginEdit()
		{
		}		
		
		
		/// <summary>
		/// Called when [end edit].
		/// </summary>
		protected virtual void OnEndEdit()
		{
		}
		
		
		/// <summary>
		/// Called when [cancel edit].
		/// </summary>
		protected virtual void OnCancelEdit()
		{
		}
	
	
		/// <summary>
		/// Called when [transaction commit].
		/// </summary>
		protected virtual void OnTransactionCommit()
		{
		}


		/// <summary>
		/// Called when [transaction rollback].
		/// </summary>
		protected virtual void OnTransactionRollback()
		{
		}


		/// <summary>
		/// Handles the Initializing event
		/// </summary>
		protected virtual void OnInitializing()
		{
			if(this.Initializing != null)
			{
				this.Initializing(this, new EventArgs());
			}
		}
		
		
		/// <summary>
		/// Handles the Initialized event
		/// </summary>
		protected virtual void OnInitialized()
		{
			if(this.Initialized != null)
			{
				this.Initialized(this, new EventArgs());
			}	
		}


		/// <summary>
		/// Hook to provide post init fixups. Called by the InitClassXXXX methods in Entity.
		/// </summary>
		protected virtual void OnInitClassMembersComplete()
		{
		}
		
		
		/// <summary>
		/// Called when [before entity save]. Will be called when the harness is building the SQL for this object.
		/// </summary>
		protected virtual void OnBeforeEntitySave()
		{
		}
		
		
		/// <summary>
		/// Called when [requires transaction for auditing entities]. Will be called by the system to check if a auditor instance
		/// for this entity requires a Transaction around it because the auditor will add auditor queries to the batch.
		/// </summary>
		/// <param name="actionToStart">the single statement query action the auditor has to use a transaction or not</param>
		/// <returns>true if a transaction is required, otherwise false</returns>
		protected virtual bool OnRequiresTransactionForAuditEntities(SingleStatementQueryAction actionToStart)
		{
			bool toReturn = false;
			if(_auditorToUse != null)
			{
				toReturn = _auditorToUse.RequiresTransactionForAuditEntities(actionToStart);
			}
			return toReturn;
		}
	

		/// <summary>
		/// Will be called when this entity should audit the dereference of a related entity in a PerformDesetupSyncRelatedEntity call .
		/// </summary>
		/// <param name="relatedEntity">The related entity of which was dereferenced.</param>
		/// <param name="mappedFieldName">Name of the navigator or field in this instance which was mapped on the relation.</param>
		protected virtual void OnAuditDereferenceOfRelatedEntity(IEntityCore relatedEntity, string mappedFieldName)
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditDereferenceOfRelatedEntity(this, relatedEntity, mappedFieldName);
			}
		}


		/// <summary>
		/// Will be called when this entity should audit the reference of a related entity in a PerformSetupSyncRelatedEntity call.
		/// </summary>
		/// <param name="relatedEntity">The related entity which will be referenced.</param>
		/// <param name="mappedFieldName">Name of the navigator or field in this instance which will be mapped on the relation.</param>
		protected virtual void OnAuditReferenceOfRelatedEntity(IEntityCore relatedEntity, string mappedFieldName)
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditReferenceOfRelatedEntity(this, relatedEntity, mappedFieldName);
			}
		}


		/// <summary>
		/// Will be called when this instance auditor should audit an insert of a new entity.
		/// </summary>
		protected virtual void OnAuditInsertOfNewEntity()
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditInsertOfNewEntity(this);
			}
		}


		/// <summary>
		/// Will be called when this instance auditor should audit an update of an existing entity.
		/// </summary>
		protected virtual void OnAuditUpdateOfExistingEntity()
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditUpdateOfExistingEntity(this);
			}
		}


		/// <summary>
		/// Will be called when this instance auditor should audit an directly update of an entity of the type of this instance.
		/// </summary>
		/// <param name="filter">The filter to use for determining the target entities to update.</param>
		/// <param name="relations">NULL or filled with relations object instances to delete entities of which you have to delete referencing entities of first.</param>
		/// <param name="numberOfEntitiesUpdated">The number of entities updated.</param>
		protected virtual void OnAuditDirectUpdateOfEntities(IPredicate filter, IRelationCollection relations, int numberOfEntitiesUpdated)
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditDirectUpdateOfEntities(this, filter, relations, numberOfEntitiesUpdated);
			}
		}


		/// <summary>
		/// Will be called when this instance auditor should audit a deletion of this instance.
		/// </summary>
		protected virtual void OnAuditDeleteOfEntity()
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditDeleteOfEntity(this);
			}
		}


		/// <summary>
		/// Will be called when this instance auditor should audit a load of this instance.
		/// </summary>
		protected virtual void OnAuditLoadOfEntity()
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditLoadOfEntity(this);
			}
		}


		/// <summary>
		/// Will be called when this instance auditor should audit the direct deletion of entities of the type of this instance.
		/// </summary>
		/// <param name="filter">The filter to use to determine the entities to delete.</param>
		/// <param name="relations">NULL or filled with relations object instances to delete entities of which you have to delete referencing entities of first.</param>
		/// <param name="numberOfEntitiesDeleted">The number of entities deleted.</param>
		protected virtual void OnAuditDirectDeleteOfEntities(IPredicate filter, IRelationCollection relations, int numberOfEntitiesDeleted)
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditDirectDeleteOfEntities(this.GetType(), filter, relations, numberOfEntitiesDeleted);
			}
		}


		/// <summary>
		/// Will be called when this instance auditor should audit the direct insertion of entities of the type of this instance.
		/// </summary>
		/// <param name="numberOfEntitiesInserted">The number of entities inserted.</param>
		/// <param name="selectQuery">The select query used to select the data to insert into the target entities.</param>
		protected virtual void OnAuditDirectInsertOfEntities(int numberOfEntitiesInserted, BRINENOR.EldeRia.Pro.QuerySpec.DynamicQuery selectQuery)
		{
			if(_auditorToUse != null)
			{
				_auditorToUse.AuditDirectInsertOfEntities(this.GetType(), selectQuery, numberOfEntitiesInserted);
			}
		}
		#endregion

		#region Authorizer OnMethods
		/// <summary>
		/// Called to check if the requesting caller is allowed to get a field value.
		/// </summary>
		/// <param name="fieldIndex">Index of the field of which the value was requested to set.</param>
		/// <returns>true if the getting of the value is allowed, false otherwise.</returns>
		protected virtual bool OnCanGetFieldValue(int fieldIndex)
		{
			bool toReturn = true;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.CanGetFieldValue(this, fieldIndex);
			}
			return toReturn;
		}


		/// <summary>
		/// Called to check if the requesting caller is allowed to set a field value.
		/// </summary>
		/// <param name="fieldIndex">Index of the field of which the value was requested to set.</param>
		/// <returns>true if the setting of the value is allowed, false otherwise.</returns>
		protected virtual bool OnCanSetFieldValue(int fieldIndex)
		{
			bool toReturn = true;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.CanSetFieldValue(this, fieldIndex);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Called to check if the requesting caller is allowed to load this entity.
		/// </summary>
		/// <returns>true if the load of the entity is allowed, false otherwise</returns>
		protected virtual bool OnCanLoadEntity()
		{
			bool toReturn = true;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.CanLoadEntity(this);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Called to check if the requesting caller is allowed to save this entity, given it's new.
		/// </summary>
		/// <returns>true if it's allowed to save the new entity, false otherwise</returns>
		protected virtual bool OnCanSaveNewEntity()
		{
			bool toReturn = true;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.CanSaveNewEntity(this);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Called to check if the requesting caller is allowed to save this entity, given it's not new.
		/// </summary>
		/// <returns>true if it's allowed to save the existing entity, false otherwise</returns>
		protected virtual bool OnCanSaveExistingEntity()
		{
			bool toReturn = true;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.CanSaveExistingEntity(this);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Called to check if the requesting caller is allowed to perform a batch update of entities of this type.
		/// </summary>
		/// <returns>true if it's allowed to perform the update of entities, false otherwise</returns>
		protected virtual bool OnCanBatchUpdateEntitiesDirectly()
		{
			bool toReturn = true;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.CanBatchUpdateEntitiesDirectly(this);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Called to check if the requesting caller is allowed to perform a batch delete of entities.
		/// </summary>
		/// <returns>true if it's allowed to perform the deletion of entities, false otherwise</returns>
		protected virtual bool OnCanBatchDeleteEntitiesDirectly()
		{
			bool toReturn = true;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.CanBatchDeleteEntitiesDirectly(this.GetType());
			}
			return toReturn;
		}


		/// <summary>
		/// Called to check if the requesting caller is allowed to perform a batch insert of entities. 
		/// </summary>
		/// <returns>true if it's allowed to perform the insertion of entities, false otherwise. </returns>
		protected virtual bool OnCanBatchInsertEntitiesDirectly()
		{
			bool toReturn = true;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.CanBatchInsertEntitiesDirectly(this.GetType());
			}
			return toReturn;
		}


		/// <summary>
		/// Called to check if the requesting caller is allowed to delete this entity.
		/// </summary>
		/// <returns>true if the delete of the entity is allowed, false otherwise</returns>
		protected virtual bool OnCanDeleteEntity()
		{
			bool toReturn = true;
			if(_authorizerToUse != null)
			{
				toReturn = _authorizerToUse.CanDeleteEntity(this);
			}
			return toReturn;
		}
		#endregion
		
		#region Event Invoker code		
		/// <summary>
		/// Calls the protected notify handler OnPropertyChanged, so overriders can signal it when they change a property. 
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		
		/// <summary>
		/// Calls the protected notify handler OnEntityContentsChanged, so overriders can signal it when they change contents of this entity. 
		/// </summary>
		protected void OnEntityContentsChanged()
		{
			if(EntityContentsChanged != null)
			{
				EntityContentsChanged(this, new EventArgs());
			}
		}
		#endregion

		#region methods for template code
		/// <summary>
		/// Gets all entities which depend on this entity through a one to one relation (meaning the entities returned point to this entity). Empty list
		/// if no dependent entities are found.
		/// </summary>
		/// <returns>
		/// A list with all entities directly depending on this entity through a one to one relation. 
		/// </returns>
		protected List<T> GetDependingRelatedEntities<T>() where T : IEntityCore
		{
			// walk the one to one related entities. 
			List<T> toReturn = new List<T>();
			var staticData = this.GetEntityStaticMetaData();
			foreach(string navigator in staticData.GetAllNavigatorsOfRelationType(RelationType.OneToOne))
			{
				var metaData = staticData.GetSingleInstanceMetaDataForNavigator(navigator);
				if(metaData.IsOnPkSide)
				{
					// only when the related entity contains the FK fields.
					IEntityCore relatedEntity = metaData.MemberGetterFunc(this);
					if(relatedEntity != null)
					{
						toReturn.Add((T)relatedEntity);
					}
				}
			}
			return toReturn;
		}

		
		/// <summary>
		/// Gets all entities which this entity depends on through a one to one or many to one relationship (meaning this entity points to the
		/// entities returned). Empty list if no such entities are found.
		/// </summary>
		/// <returns>
		/// A list with all entities this entity directly depends on through a one to one or many to one relation. 
		/// </returns>
		protected List<T> GetDependentRelatedEntities<T>() where T : IEntityCore
		{
			// walk the one to one related entities
			var staticData = this.GetEntityStaticMetaData();
			List<T> toReturn = new List<T>(staticData.GetTotalNumberOfSingleInstanceNavigators());
			foreach(string navigator in staticData.GetAllNavigatorsOfRelationType(RelationType.OneToOne))
			{
				var metaData = staticData.GetSingleInstanceMetaDataForNavigator(navigator);
				if(!metaData.IsOnPkSide)
				{
					// only when this object contains the FK fields.
					IEntityCore relatedEntity = metaData.MemberGetterFunc(this);
					if(relatedEntity != null)
					{
						toReturn.Add((T)relatedEntity);
					}
				}
			}
			// return also all the entities this instance points to by using a many-to-one relation, which means
			// that the other entity will be placed under this entity in the hierarchy. 
			foreach(string navigator in staticData.GetAllNavigatorsOfRelationType(RelationType.ManyToOne))
			{
				var metaData = staticData.GetSingleInstanceMetaDataForNavigator(navigator);
				IEntityCore relatedEntity = metaData.MemberGetterFunc(this);
				if(relatedEntity != null)
				{
					toReturn.Add((T)relatedEntity);
				}
			}
			return toReturn;
		}

		/// <summary>
		/// Performs the desync setup of any entities referenced, connected to their properties as described in the fetchpath if the provided fieldindex is a FK field and a 
		/// property setup is found for the related entities. If the field and the setup aren't linked to each other, a no-op.
		/// </summary>
		/// <param name="fieldindex">Index of the field.</param>
		protected virtual void PerformDesyncSetupFKFieldChange(int fieldindex)
		{
			// when a FK field is set to a new value, the related entities referenced through the navigators mapped onto that FK field
			// no longer match the FK value. Desetup these navigators so the in-memory graph stays in sync with the FK field values.
			HashSet<string> navigatorsToReset = this.GetEntityStaticMetaData().GetNavigatorsForFkFieldIndex(fieldindex);
			if(navigatorsToReset == null || navigatorsToReset.Count <= 0)
			{
				return;
			}

			// for each navigator, call desetup. 
			foreach(var navigatorToReset in navigatorsToReset)
			{
				DesetupSync(navigatorToReset, true, false);
				// reset the 'already fetched' flag so the related entity can be fetched again
				SetAlreadyFetchedValueForNavigator(navigatorToReset, false, false);
			}
		}
		#endregion
		
		#region Conditional Handlebars Code		
		/// <summary>
		/// Method called from SetValue before the value is validated. This method is useful to perform transformations to the value
		/// that has to be validated. The valueToSet reference will be used in both the validating and the assignment logic, so it's
		/// the valueToSet reference which will be used to assign to the field.
		/// </summary>
		/// <param name="fieldInfoOfFieldToSet">The field info for the field to set.</param>
		/// <param name="valueToSet">The value to set, by reference</param>
		protected virtual void PreProcessValueToSet(IFieldInfo fieldInfoOfFieldToSet, ref object valueToSet)
		{
		}


		/// <summary>
		/// Performs some processing of the value just about to be returned by the Entity. Useful to perform late-minute transformations
		/// of the value in the field. 
		/// </summary>
		/// <param name="fieldInfoOfFieldToGet">The field info for the field to get.</param>
		/// <param name="valueToReturn">The value to return, by reference</param>
		protected virtual void PostProcessValueToGet(IFieldInfo fieldInfoOfFieldToGet, ref object valueToReturn)
		{
		}


		/// <summary>
		/// Performs the custom xml emit for the property described by the passed in descriptor, if required. The method is
		/// called after the property value is emitted with the default xml serializer. The method can be implemented
		/// in ourcode.cs and is empty by default. 
		/// </summary>
		/// <param name="descriptor">The property descriptor for the property for which the xml is to be emitted.</param>
		/// <param name="propertyValue">The property value.</param>
		/// <param name="writer">The writer to write the data to.</param>
		/// <param name="aspects">The aspects defined for the Xml formatter.</param>
		protected virtual void PerformCustomXmlSerialization(PropertyDescriptor descriptor, object propertyValue, XmlWriter writer, XmlFormatAspect aspects)
		{
		}
		
		
		/// <summary>
		/// Performs the custom xml read for the property described by the passed in descriptor, if required. The method is
		/// called BEFORE the property is deserialized with the default xml serializer. The method can be implemented
		/// in ourcode.cs and is empty by default. 
		/// </summary>
		/// <param name="descriptor">The property descriptor for the property for which the xml is to be read.</param>
		/// <param name="reader">The reader to read the data from.</param>
		protected virtual void PerformCustomXmlDeserialization(PropertyDescriptor descriptor, XmlReader reader)
		{
		}
		#endregion

		#region Compatibility methods
		/// <summary>
		/// Tests the value of the field specified by fieldIndex to check if it's null. Will perform a refetch
		/// of the entity if required.
		/// </summary>
		/// <param name="fieldIndex">Index of the field to test</param>
		/// <returns>true if the value is NULL, false otherwise</returns>
		[Obsolete(@"Starting with EldeRia Pro v3.5, this method is obsolete. Instead simply use entity.Field==null", false)]
		protected virtual bool CheckIfCurrentFieldValueIsNull(int fieldIndex)
		{
			CheckForRefetch();
			return _fields.GetCurrentValue(fieldIndex) == null;
		}


		/// <summary>
		/// Gets a concurrency predicate generated by this object calling the property ConcurrencyPredicateToUse. If that 
		/// property returned null, this method returns null
		/// </summary>
		/// <param name="predicateTypeToCreate">The predicate type to create.</param>
		/// <returns>Predicate expression if concurrency predicates are created or null if there are none</returns>
		protected virtual IPredicateExpression GetConcurrencyPredicate(ConcurrencyPredicateType predicateTypeToCreate)
		{
			if(_concurrencyPredicateFactoryToUse != null)
			{
				return _concurrencyPredicateFactoryToUse.CreatePredicate(predicateTypeToCreate, this);
			}
			return null;
		}


		/// <summary>
		/// Hook method for generated per-entity code which checks if a refetch operation is required
		/// and performs this refetch.
		/// </summary>
		protected virtual void CheckForRefetch()
		{
		}
		#endregion
		
		#region Conditional generation support handlebar methods
		/// <summary>
		/// Gets the entity type value of this entity instance
		/// </summary>
		/// <returns></returns>
		protected int GetEntityTypeValue()
		{
			return this.GetEntityStaticMetaData().EntityTypeValue;
		}


		/// <summary>
		/// Gets the current value of the field specified by fieldindex
		/// </summary>
		/// <param name="fieldIndex">Index of the field to get the current value of</param>
		/// <param name="returnDefaultIfNull">If this variable is set to true and the 'CurrentValue' is NULL, the actual value returned will be the default value of that
		/// type as generated by the type default value provider</param>
		/// <returns>if NULL, the fieldCore object is not set (null). Otherwise object with the current value</returns>
		protected object GetValue(int fieldIndex, bool returnDefaultIfNull)
		{
			if(_fields == null)
			{
				// no fields are present
				return null;
			}

			// Reading from a deleted entity throws unless AllowReadsFromDeletedEntities is set;
			// nothing else is checked before this.
			if(!AllowReadsFromDeletedEntities && (_fields.State == EntityState.Deleted))
			{
				throw new ORMEntityIsDeletedException("This entity is deleted from the database and can't be used in logic.", this);
			}

			IFieldInfo info = _fields.GetFieldInfo(fieldIndex);
			if(_performsPersistenceLogic)
			{
				CheckForRefetch();
			}
			else
			{
				// No Refetch required, this is required in minimal code gen mode. 
				// check if the entity state is OutOfSync: if so throw an exception.
				if((_fields.State == EntityState.OutOfSync) && !info.IsPrimaryKey)
				{
					throw new ORMEntityOutOfSyncException("The entity is out of sync with its data in the database. Refetch this entity before using this in-memory instance.", this);
				}
			}

			object toReturn = _fields.GetCurrentValue(fieldIndex);
			// With the fatal flag on, reading a new entity's field that was never set throws,
			// instead of returning null as if it were a real value.
			if(MakeInvalidFieldReadsFatal && _isNew && !_fields.GetIsChanged(fieldIndex) && (toReturn == null))
			{
				throw new ORMInvalidFieldReadException(string.Format("The field '{0}' at index {1} isn't set to a value yet, so reading its value leads to invalid results. ",
																																 info.Name, fieldIndex));
			}

			object toReturnToUser = null;

			bool cancel;
			OnGetValue(fieldIndex, out cancel);
			// A cancelled read returns null or the type default, never the stored value.
			if(!cancel)
			{
				toReturnToUser = toReturn;
			}
			bool allowed = OnCanGetFieldValue(fieldIndex);
			if(!allowed)
			{
				// A denied read also returns null; the auditor is then not told about the read.
				toReturnToUser = null;
			}
			// The type default replaces null only when the caller asked for it; for example a null
			// int field read with returnDefaultIfNull gives whatever the provider returns for int.
			if((toReturnToUser == null) && returnDefaultIfNull)
			{
				// get the default value for this type and return that.
				ITypeDefaultValue defaultValueProvider = ((IEntityCore)this).TypeDefaultValueProviderToUse;
				if(defaultValueProvider != null)
				{
					toReturnToUser = defaultValueProvider.DefaultValue(info.DataType);
				}
			}

			OnGetValueComplete(fieldIndex);
	
			if(allowed)
			{
				OnAuditEntityFieldGet(fieldIndex);
			}
			// The post-process hook sees the final value, including a default or a null from a
			// denied read.
			PostProcessValueToGet(info, ref toReturnToUser);
			return toReturnToUser;
		}
		

		/// <summary>
		/// sets the current value of the field specified by the fieldIndex
		/// The valueToSet will be passed along the PreProcessValueToSet method, which can be overridden in objects derived from this class in ourcode.cs.
		/// </summary>
		/// <param name="fieldIndex">Index of the field to set the current value of</param>
		/// <param name="value">value to put into the current value of this field</param>
		/// <returns>true if the field value is set OR true if the field value wasn't set because the (new) value is equal to the current value! Otherwise false</returns>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if the value assigned to the field results in an error</exception>
		protected bool SetValue(int fieldIndex, object value)
		{
			return this.SetValue(fieldIndex, value, true, false);
		}


		/// <summary>
		/// sets the current value of the field specified by the fieldIndex
		/// The valueToSet will be passed along the PreProcessValueToSet method, which can be overridden in objects derived from this class in ourcode.cs.
		/// </summary>
		/// <param name="fieldIndex">Index of the field to set the current value of</param>
		/// <param name="value">value to put into the current value of this field</param>
		/// <param name="checkForRefetch">if set to <b>true</b> checks for a refetch operation, otherwise not.</param>
		/// <returns>true if the field value is set OR true if the field value wasn't set because the (new) value is equal to the current value! Otherwise false</returns>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if the value assigned to the field results in an error</exception>
		protected bool SetValue(int fieldIndex, object value, bool checkForRefetch)
		{
			return this.SetValue(fieldIndex, value, true, checkForRefetch);
		}


		/// <summary>
		/// sets the current value of the field specified by the fieldIndex
		/// The valueToSet will be passed along the PreProcessValueToSet method, which can be overridden in objects derived from this class in ourcode.cs.
		/// </summary>
		/// <param name="fieldIndex">Index of the field to set the current value of</param>
		/// <param name="value">value to put into the current value of this field</param>
		/// <param name="performDesyncForFKFields">if set to <b>true</b> it will perform desetup action on FK relations if the field is a FK field.</param>
		/// <param name="checkForRefetch">if set to <b>true</b> checks for a refetch operation, otherwise not.</param>
		/// <returns>true if the field value is set OR true if the field value wasn't set because the (new) value is equal to the current value! Otherwise false</returns>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if the value assigned to the field results in an error</exception>
		protected bool SetValue(int fieldIndex, object value, bool performDesyncForFKFields, bool checkForRefetch)
		{
			if(_fields == null)
			{
				throw new NullReferenceException("A field's value is tried to be set, but there's no Fields object in this entity");
			}

			IFieldInfo info = _fields.GetFieldInfo(fieldIndex);
			if(info == null)
			{
				throw new ArgumentOutOfRangeException(nameof(fieldIndex), fieldIndex, "The field index passed is not a valid index in the fields collection of this entity.");
			}

			if(checkForRefetch && _performsPersistenceLogic)
			{
				CheckForRefetch();
			}

			bool stateHasChanged = false;
			object valueToSet = value;
			// The old value is taken before any hook runs, so rollback and auditing always refer
			// to the value that was in the field on entry.
			object oldValue = _fields.GetCurrentValue(fieldIndex);

			// The pre-processed value is what gets validated, compared and stored; the raw
			// argument is not used after this.
			PreProcessValueToSet(info, ref valueToSet);

			bool cancel;
			OnSetValue(fieldIndex, valueToSet, out cancel);
			if(cancel)
			{
				// A cancelled or denied set returns false without raising any events and without
				// touching the error info.
				return false;
			}

			bool allowed = OnCanSetFieldValue(fieldIndex);
			if(!allowed)
			{
				return false;
			}

			// which function do we have to use to compare the values?
			Func<object, object, bool> compareFunctor = this.GetFieldValueComparer(fieldIndex);

			// compare the value not as reference, some columns use value types.
			if(FieldUtilities.DetermineIfFieldShouldBeSet(_fields.GetIsChanged(fieldIndex), oldValue, _fields.GetDbValue(fieldIndex), _isNew, valueToSet, compareFunctor))
			{
				// do a quick validation, just for protection's sacke. Is overridable with a flag.
				if(ValidateValue(info, ref valueToSet, fieldIndex))
				{
						// we're ok with the validation. 
						// set new value
						if(_editCycleInProgress)
						{
							// EditCycle is in progress. The fieldsets have been backed up when BeginEdit 
							// has been called. Therefor we don't have to create OriginalFields here as well.
							_fields.SetCurrentValue(fieldIndex, valueToSet);
							MarkFieldsAsDirty();
							stateHasChanged = true;
						}
						else
						{
							// No EditCycle in progress. 
							try
							{
								_fields.SetCurrentValue(fieldIndex, valueToSet);
								MarkFieldsAsDirty();
								stateHasChanged = true;
							}
							catch
							{
								_fields.SetCurrentValue(fieldIndex, oldValue);
								throw;
							}
						}
				}
			}
			else
			{
				// field is already set to that: remove previously set error on that field, if any and nothing is changed, field is set to same value.
				SetEntityFieldError(info.Name, string.Empty, false);
			}
			
			if(stateHasChanged)
			{
				// raise event so clients know the field value has changed. 
				OnAuditEntityFieldSet(fieldIndex, oldValue);
				OnFieldValueChanged(oldValue, fieldIndex);
				// Changing an FK field breaks the link to related entities that no longer match;
				// sync-driven writes pass false to avoid undoing the link they are setting up.
				if(info.IsForeignKey && performDesyncForFKFields)
				{
					PerformDesyncSetupFKFieldChange(fieldIndex);
				}
				PostFieldValueSetAction(true, info.Name);
				SetEntityFieldError(info.Name, string.Empty, false);
			}
			
			OnSetValueComplete(fieldIndex);			
			return stateHasChanged;
		}


		/// <summary>
		/// Gets the field value comparer to use for the field at fieldindex. 
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns></returns>
		protected virtual Func<object, object, bool> GetFieldValueComparer(int fieldIndex)
		{
			// The default comparer is value based, so boxed values such as 5 and 5 compare equal
			// even though the references differ.
			return new Func<object, object, bool>((a, b) => FieldUtilities.ValuesAreEqual(a, b));
		}


		/// <summary>
		/// Performs the post field value set action.
		/// </summary>
		/// <param name="fieldValueSet">if set to <c>true</c> whether or not the value was actually changed by the call to SetValue.</param>
		/// <param name="propertyName">Name of the property whose value was set.</param>
		protected virtual void PostFieldValueSetAction(bool fieldValueSet, string propertyName)
		{
			// If we're in editcycle do not call onChanged but do it
			// later when EndEdit is called. This makes that any 
			// events are fired after the update is applied to the element
			if(fieldValueSet)
			{
				// During an edit cycle the contents-changed event is held back until EndEdit, but
				// PropertyChanged still fires at once for the bound control.
				if(_editCycleInProgress)
				{
					_pendingChangedEvent = true;
				}
				else
				{
					OnEntityContentsChanged();
				}
				OnPropertyChanged(propertyName);
			}
		}


		/// <summary>
		/// Performs the setup sync of the relatedEntity and fixes up the syncing based on the relation. If there is no previous
		/// desetup performed, the results are unknown.
		/// </summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="propertiesChangedHandler">The properties changed handler to put under the related entity's propertyChanged handler.</param>
		/// <param name="navigatorName">Name of the navigator for which this setup has been called.</param>
		/// <param name="relation">The relation over which the relatedEntity is related to this entity.</param>
		/// <param name="connectToSaveEvent">if set to true the entity will be connected to the save event of this entity.</param>
		/// <param name="forfNames">The names of the 'Find referenced entity'-properties used, if any. Used to fire events on these properties. Can be null if no names are involved.</param>
		private void PerformSetupSyncRelatedEntity(IEntityCore relatedEntity, PropertyChangedEventHandler propertiesChangedHandler,  string navigatorName,
																					IEntityRelation relation, bool connectToSaveEvent, string[] forfNames)
		{
			if(relatedEntity == null)
			{
				// Setting a navigator to null clears its fetched flag so a later read can load it
				// again.
				SetAlreadyFetchedValueForNavigator(navigatorName, false, false);
				return;
			}

			if(relatedEntity.ActiveContext == null)
			{
				// can happen when DesetupSync has removed the related entity. A subsequent call to SetupSync can have a previously removed entity.
				relatedEntity.ActiveContext = this.ActiveContext;
			}

			SetAlreadyFetchedValueForNavigator(navigatorName, true, false);

			if(connectToSaveEvent)
			{
				// Only the FK side listens for the related entity's save, because only it has to
				// copy the new key values once they are known.
				relatedEntity.AfterSave += OnEntityAfterSave;
				SetEntitySyncInformation(navigatorName, relatedEntity, relation);
			}
			if(propertiesChangedHandler != null)
			{
				relatedEntity.PropertyChanged += propertiesChangedHandler;
			}
			if(forfNames != null)
			{
				// secondary propertynames are added, fire events on them. 
				foreach(string name in forfNames)
				{
					OnPropertyChanged(name);
				}
			}
			// While deserializing, audit and change events are suppressed; the link itself is
			// still restored.
			if(!IsDeserializing)
			{
				OnAuditReferenceOfRelatedEntity(relatedEntity, navigatorName);
				OnRelatedEntitySet(relatedEntity, navigatorName);
				OnPropertyChanged(navigatorName);
			}
		}


		/// <summary>
		/// Performs the desetup sync of a relation to the entity supplied in relatedEntity. The propertychangedhandler is the handler delegate instance
		/// which was put in the propertychanged event handler of the related entity. This method performs the needed cleanups to make sure the entity is fully
		/// removed from sync/desync logic. 
		/// </summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="propertiesChangedHandler">The properties changed handler which was put under the related entity's propertyChanged handler.</param>
		/// <param name="fieldName">Name of the field in this entity.</param>
		/// <param name="relation">The relation to desetup.</param>
		/// <param name="disconnectFromSaveEvent">if set to true the entity will be disconnected from the save event of this entity.</param>
		/// <param name="signalRelatedEntity">if set to <c>true</c> will call unset on the related entity referenced. If you need to beware of recursion, for example
		///  when you want to recursively call desetups of complete graphs, pass false.</param>
		/// <param name="fieldInRelatedEntity">Name of the field in the relatedEntity which related back to this entity.</param>
		/// <param name="resetFKFields">if set to <c>true</c> will reset involved fk's. If false will not call unsetup in the related entity.</param>
		/// <param name="fkFieldIndexes">The fk field indexes which are mapped onto PK fields in this object and are to be reset if related entity is reset.</param>
		private void PerformDesetupSyncRelatedEntity(IEntityCore relatedEntity, PropertyChangedEventHandler propertiesChangedHandler,  string fieldName, 
																						IEntityRelation relation, bool disconnectFromSaveEvent, bool signalRelatedEntity, string fieldInRelatedEntity, 
																						bool resetFKFields, int[] fkFieldIndexes)
		{
			if(relatedEntity != null)
			{
				if(propertiesChangedHandler != null)
				{
					relatedEntity.PropertyChanged -= propertiesChangedHandler;
				}
				// mark the save event as desetuped, first do the saveevents, if any. 
				if(disconnectFromSaveEvent)
				{
					// The handler is removed before the sync info so no save event can run a sync
					// against half-removed data.
					relatedEntity.AfterSave -= OnEntityAfterSave;

					// remove sync information to prevent infinite recursion when unset is called, for the field name specified.
					this.UnsetEntitySyncInformation(fieldName, relatedEntity, relation);
				}

				if(signalRelatedEntity)
				{
					// For a many-to-one link without FK reset, the related side is told not to
					// reset its FK fields either.
					if(!resetFKFields && (relation.TypeOfRelation == RelationType.ManyToOne))
					{
						// we don't signal the removal of FK field values to the related entity
						relatedEntity.UnsetRelatedEntity(this, fieldInRelatedEntity, false);
					}
					else
					{
						relatedEntity.UnsetRelatedEntity(this, fieldInRelatedEntity, true);
					}
				}

				if(resetFKFields)
				{
					// reset FK fields to NULL value, otherwise they're left as is in this entity instance
					foreach(int fkFieldIndex in fkFieldIndexes)
					{
						// FK fields are cleared with FK desync off, since the navigator is already
						// being taken down here.
						SetValue(fkFieldIndex, null, false, false);
					}
				}

				OnAuditDereferenceOfRelatedEntity(relatedEntity, fieldName);
				OnRelatedEntityUnset(relatedEntity, fieldName);
			}
		}


		/// <summary>
		/// Validates the value specified by the fieldToValidate. The value may be modified if string based fields are validating and string too long.
		/// </summary>
		/// <param name="fieldToValidate">The field to validate the value for.</param>
		/// <param name="value">The value to validate.</param>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>true if the value is valid, otherwise false</returns>
		private bool ValidateValue(IFieldInfo fieldToValidate, ref object value, int fieldIndex)
		{
			bool toReturn = true;
			string message;

			// First, check if the field is readonly and if so, throw an exception
			if(fieldToValidate.IsReadOnly && !fieldToValidate.IsPrimaryKey)
			{
				message = string.Format("The field '{0}' is read-only and can't be changed.", fieldToValidate.Name);
				SetEntityFieldError(fieldToValidate.Name, message, true);
				throw new ORMFieldIsReadonlyException(message);
			}

			// Check if the build-in validator is to be bypassed or not.
			bool applyBuildInValidation = false;

			// The default case covers NoBypass and any undefined value, so validation is applied
			// unless a bypass mode is set explicitly.
			switch(EntityCore<TFields>.BuildInValidationBypassMode)
			{
				case BuildInValidationBypass.AlwaysBypass:
					applyBuildInValidation = false;
					break;
					case BuildInValidationBypass.BypassWhenValidatorPresent:
					applyBuildInValidation = (_validator == null);
					break;
				default:
					applyBuildInValidation = true;
					break;
			}	

			if(applyBuildInValidation)
			{						
				if(value == null)
				{
					// Null on a non-nullable field throws only when the global flag is set;
					// otherwise the value is reported as invalid and, by default, not stored.
					if(!fieldToValidate.IsNullable)
					{
						if(EntityCore<TFields>.MakeSettingNonNullableFieldsToNullFatal)
						{
							message = string.Format("The field '{0}' is set to null while the field is non-nullable.", fieldToValidate.Name);
							SetEntityFieldError(fieldToValidate.Name, message, true);
							throw new ArgumentOutOfRangeException(fieldToValidate.Name, message);
						}
					}
					toReturn &= fieldToValidate.IsNullable;
				}
				else
				{
					// value isn't null. check if its the same type as the field 
					Type valueType = value.GetType();
					// Fields typed object accept anything; other fields accept the exact type or a
					// subtype, so boxed int into a long field throws.
					if((fieldToValidate.DataType != typeof(object)) && (valueType != fieldToValidate.DataType)
					    && (!fieldToValidate.DataType.IsInstanceOfType(value)))
					{
						message = string.Format("The value {0} is of type '{1}' while the field is of type '{2}'", value, valueType, fieldToValidate.DataType);
						SetEntityFieldError(fieldToValidate.Name, message, true);
						throw new ORMValueTypeMismatchException(message);
					}
					
					// now check max. length with the value, based on the type of the value. Also check precision and scale with the value 
					// based on the type and column's properties, if any
					bool valueFitsField = true;
					message = string.Empty;
					Type actualFieldType = fieldToValidate.DataType;
					// if the actual field type is Nullable<..>, use the generic type
					if(GeneralUtils.IsNullableType(actualFieldType))
					{
						// A Nullable<int> field is checked as int.
						actualFieldType = actualFieldType.GetGenericArguments()[0];
					}
					switch(Type.GetTypeCode(actualFieldType))
					{
						case TypeCode.String:
							string stringValueToFill = (string)value;
							// For example, 12 characters into a field with MaxLength 10 fails.
							valueFitsField = ((stringValueToFill.Length >= 0) && (stringValueToFill.Length <= fieldToValidate.MaxLength));
							message = "The value specified will cause an overflow error in the database. Value length: " + stringValueToFill.Length + ". Column max. length: " + fieldToValidate.MaxLength;
							break;
						case TypeCode.Object:
							// This type of object is supported: byte[]. Perform a max length check
							if(fieldToValidate.DataType == typeof(byte[]))
							{
								byte[] blobValueToFill = (byte[])value;
								valueFitsField = ((blobValueToFill.Length >= 0) && (blobValueToFill.Length <= fieldToValidate.MaxLength));
								message = "The value specified will cause an overflow error in the database. Value length: " + blobValueToFill.Length + ". Column max. length: " + fieldToValidate.MaxLength;
							}
							break;
						case TypeCode.DateTime:
							break;
						case TypeCode.SByte:
						case TypeCode.Byte:
						case TypeCode.Int16:
						case TypeCode.Int32:
						case TypeCode.Int64:
							// if the field has a precision defined, perform an overflow check by converting the field value to a string
							// so the length (number of elements) can be used as a mean for overflow checking.
							if(fieldToValidate.Precision > 0)
							{
								string stringIntValueToFill = string.Empty;
								if(value is Enum)
								{
									// should cast to the underlying type 
									stringIntValueToFill = Convert.ToInt64(value).ToString();
								}
								else
								{
									stringIntValueToFill = value.ToString();
								}
								// For example, with precision 3 the value 1234 has four digits and
								// is rejected.
								valueFitsField = FieldUtilities.CheckPrecision(stringIntValueToFill, fieldToValidate.Precision, ref message);
							}
							break;
						case TypeCode.Decimal:
							// if the field has a precision AND scale defined, perform an overflow and/or scale check by converting 
							// the field value to a string
							// so the length (number of elements) can be used as a mean for overflow checking and scale checking
							if(fieldToValidate.Precision > 0)
							{
								// The absolute value is used so a minus sign does not count as a
								// digit; the string uses the current culture's decimal separator.
								string stringDecimalValueToFill = Math.Abs((decimal)(value)).ToString(CultureInfo.CurrentCulture);
								bool overflowError, scaleError;
								// Depending on ScaleOverflowCorrectionActionToUse, a scale
								// overflow may be corrected in value instead of reported.
								FieldUtilities.CheckPrecisionAndScale(stringDecimalValueToFill, ref value,
									EntityCore<TFields>.ScaleOverflowCorrectionActionToUse,
									fieldToValidate.Precision, fieldToValidate.Scale,
									out overflowError, out scaleError, out message);
								valueFitsField = !(overflowError || scaleError);
							}
							break;
						case TypeCode.Single:
						case TypeCode.Double:
							// check precision/scale for single and double if they're not disabled by the global flag. 
							if (EntityCore<TFields>.ValidatePrecisionScaleSingleDoubleValues)
							{
								// only a scale check is performed for single/double values
								if (fieldToValidate.Scale > 0)
								{
									// Only the scale is checked; the result may be a corrected
									// value that replaces the one passed in.
									value=FieldUtilities.CheckPrecisionScaleSingleDouble(value,EntityCore<TFields>.ScaleOverflowCorrectionActionToUse,fieldToValidate.Scale);
								}
							}
							break;
					}

					if(!valueFitsField)
					{
						// is the error already listed? If so don't add it again (may happen when the read action falled back to a different readpath resulting in two setvalue calls
						if(!CheckIfFieldErrorMessageIsAlreadyPresent(fieldToValidate.Name, message))
						{
							SetEntityFieldError(fieldToValidate.Name, message, true);
						}
						throw new ArgumentOutOfRangeException(fieldToValidate.Name, message);
					}
				}
			}

			// value within parameters, if the entity has a validator or there is a check required by the entity (even if the generic build-in validation is disabled)
			// use the validator
			if((applyBuildInValidation && toReturn) ||!applyBuildInValidation)
			{
				// when it returns false, we can't signal this to the user, so we just store it in the field's DataErrorInfo info. 
				toReturn = OnValidateFieldValue(fieldIndex, value);
			}

			return toReturn;
		}


		/// <summary>
		/// Checks if the field error message is already present for the field with the fieldName specified
		/// </summary>
		/// <param name="fieldName">Name of the field whose error messages have to be checked</param>
		/// <param name="errorMessage">The error message to check</param>
		/// <returns>true if the message is already set, otherwise false</returns>
		private bool CheckIfFieldErrorMessageIsAlreadyPresent(string fieldName, string errorMessage)
		{
			if(_dataErrorInfoErrorsPerField == null)
			{
				return false;
			}
			bool toReturn = false;
			string currentErrorMessage;
			if(_dataErrorInfoErrorsPerField.TryGetValue(fieldName, out currentErrorMessage))
			{
				// The check is case-insensitive and matches a substring, so a message that is part
				// of a longer stored message counts as present.
				toReturn = (currentErrorMessage.ToLowerInvariant().IndexOf(errorMessage.ToLowerInvariant())>=0);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Called when the entity is involved in a transaction: it will make a backup of the current state, which is restored when the
		/// transaction is rolled back.
		/// </summary>
		private void TransactionStart()
		{
			// note: we don't need to backup IsDirty flag but we do because entity.AcceptChanges() resets the isDirty flag, which should not be allowed
			// during a transaction.
			_backupIsNew = this.IsNew;
			// IsNew is backed up even without fields, because rollback always restores it.
			if(_fields != null)
			{
				_backupFieldStates = _fields.GetEntityFieldStates();
				_backupEntityState = this.Fields.State;
				_backupIsDirty = this.Fields.IsDirty;
			}
		}
		#endregion
		
		#region ReadXml / WriteXml implementation
		/// <summary>
		/// Serializes this entity to XML and returns the string containing the generated XML document.
		/// </summary>
		/// <param name="entityXml">established string containing this entity as XML</param>
		public void WriteXml(out string entityXml)
		{
			WriteXml(XmlFormatAspect.None, DefaultRootElementName, out entityXml);
		}


		/// <summary>
		/// Serializes this entity to XML using the root element name specified and returns the string containing the generated XML document.
		/// </summary>
		/// <param name="rootNodeName">Name of the root node to use for the XML document.</param>
		/// <param name="entityXml">Entity in Xml</param>
		public void WriteXml(string rootNodeName, out string entityXml)
		{
			WriteXml(XmlFormatAspect.None, rootNodeName, out entityXml);
		}
		
		
		/// <summary>
		/// Serializes this entity to XML and returns the string containing the generated XML document.
		/// </summary>
		/// <param name="aspects">The aspects to use for generating the XML</param>
		/// <param name="entityXml">established string containing this entity as XML</param>
		public void WriteXml(XmlFormatAspect aspects, out string entityXml)
		{
			WriteXml(aspects, DefaultRootElementName, out entityXml);
		}


		/// <summary>
		/// Serializes this entity to XML using the root element name specified and returns the string containing the generated XML document.
		/// </summary>
		/// <param name="aspects">The aspects to use for generating the XML</param>
		/// <param name="rootNodeName">Name of the root node to use for the XML document.</param>
		/// <param name="entityXml">The entity in its XML repreentation.</param>
		public virtual void WriteXml(XmlFormatAspect aspects, string rootNodeName, out string entityXml)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;

			using(MemoryStream stream = new MemoryStream())
			{
				// The writer must be closed before reading back, so all its buffered output has
				// reached the stream.
				using(XmlWriter writer = XmlWriter.Create(stream, settings))
				{
					// write xml
					WriteXml(writer, aspects, rootNodeName);

					// close the writer so data is flushed to the stream
					writer.Close();
				}

				// now create the resultset string to return to the caller from the stream
				stream.Seek(0, SeekOrigin.Begin);
				using(StreamReader reader = new StreamReader(stream))
				{
					entityXml = reader.ReadToEnd();

					// close reader
					reader.Close();
				}

				// close stream
				stream.Close();
			}
		}


		/// <summary>
		/// Adds this entity to the parent document specified, so the node can be embedded in that document.
		/// Ownership of the returned node is NOT transferred, as the node is added to a different owner. 
		/// </summary>
		/// <param name="parentDocument">Parent document ITo extend with this node</param>
		/// <param name="entityNode">The embeddable node containing this entity, with this entity as its root element.</param>
		public void WriteXml(XmlDocument parentDocument, out XmlNode entityNode)
		{
			WriteXml(XmlFormatAspect.None, DefaultRootElementName, parentDocument, out entityNode);
		}

		/// <summary>
		/// Adds this entity to the parent document specified, so the node can be embedded in that document.
		/// Ownership of the returned node is NOT transferred, as the node is added to a different owner. 
		/// </summary>
		/// <param name="aspects">The aspects to use for generating the XML</param>
		/// <param name="parentDocument">Parent document ITo extend with this node</param>
		/// <param name="entityNode">The embeddable node containing this entity, with this entity as its root element.</param>
		public void WriteXml(XmlFormatAspect aspects, XmlDocument parentDocument, out XmlNode entityNode)
		{
			WriteXml(aspects, DefaultRootElementName, parentDocument, out entityNode);
		}


		/// <summary>
		/// Adds this entity to the parent document specified, so the node can be embedded in that document. The element defined by 
		/// rootNodeName is used as the root element of this entity node. 
		/// Ownership of the returned node is NOT transferred, as the node is added to a different owner. 
		/// </summary>
		/// <param name="rootNodeName">Name of the root node to use for the XML document.</param>
		/// <param name="parentDocument">Parent document ITo extend with this node</param>
		/// <param name="entityNode">The embeddable node containing this entity, with this entity as its root element.</param>
		public void WriteXml(string rootNodeName, XmlDocument parentDocument, out XmlNode entityNode)
		{
			WriteXml(XmlFormatAspect.None, rootNodeName, parentDocument, out entityNode);
		}
		

		/// <summary>
		/// Adds this entity to the parent document specified, so the node can be embedded in that document. The element defined by 
		/// rootNodeName is used as the root element of this entity node. 
		/// Ownership of the returned node is NOT transferred, as the node is added to a different owner. 
		/// </summary>
		/// <param name="aspects">The aspects to use for generating the XML</param>
		/// <param name="rootNodeName">Name of the root node to use for the XML document.</param>
		/// <param name="parentDocument">Parent document ITo extend with this node</param>
		/// <param name="entityNode">The embeddable node containing this entity, with this entity as its root element.</param>
		public virtual void WriteXml(XmlFormatAspect aspects, string rootNodeName, XmlDocument parentDocument, out XmlNode entityNode)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;

			using(MemoryStream stream = new MemoryStream())
			{
				using(XmlWriter writer = XmlWriter.Create(stream, settings))
				{
					// write xml
					WriteXml(writer, aspects, rootNodeName);

					// close the writer so data is flushed to the stream
					writer.Close();
				}

				// now create the resultset string to return to the caller from the stream
				stream.Seek(0, SeekOrigin.Begin);

				// create the XML document from the stream.
				XmlDocument tempDoc = new XmlDocument();
				tempDoc.Load(stream);
				// The node is imported into the caller's document, because a node from tempDoc
				// cannot be added there directly; it is not appended to any parent.
				entityNode = parentDocument.ImportNode(tempDoc.FirstChild, true);

				// close stream
				stream.Close();
			}
		}
	
		
		/// <summary>
		/// Serializes this entity to XML using the XML Writer supplied.
		/// </summary>
		/// <param name="writer">The Writer to use for the Xml generation.</param>
		/// <param name="aspects">The aspects to use for generating the XML</param>
		public void WriteXml(System.Xml.XmlWriter writer, XmlFormatAspect aspects)
		{
			WriteXml(writer, aspects, DefaultRootElementName);
		}


		/// <summary>
		/// Serializes this entity to XML using the XML Writer supplied and uses the rootNodeName given 
		/// as the name of the root element.
		/// </summary>
		/// <param name="writer">The Writer to use for the Xml generation.</param>
		/// <param name="aspects">The aspects to use for generating the XML</param>
		/// <param name="rootNodeName">Name of the root node to use for the XML document.</param>
		public void WriteXml(System.Xml.XmlWriter writer, XmlFormatAspect aspects, string rootNodeName)
		{
			this.Entity2Xml(rootNodeName, writer, new Dictionary<Guid, IEntityCore>(), aspects, true, false);
		}


		/// <summary>
		/// Serializes this entity to XML using the XML Writer supplied and uses the rootNodeName given 
		/// as the name of the root element and uses the Dictionary passed in as a dictionary to store
		/// processed object id's. This Dictionary is typed to (Guid/IEntity). This method is useful
		/// for situations in which you want to combine the XML storage of one object instance with a couple
		/// of different object instances. 
		/// </summary>
		/// <param name="writer">The Writer to use for the Xml generation.</param>
		/// <param name="aspects">The aspects to use for generating the XML</param>
		/// <param name="rootNodeName">Name of the root node to use for the XML document.</param>
		/// <param name="processedObjectIDs">The processed object IDs to use in the XML emitting process.</param>
		public void WriteXml(System.Xml.XmlWriter writer, XmlFormatAspect aspects, string rootNodeName, Dictionary<Guid, IEntityCore> processedObjectIDs)
		{
			this.Entity2Xml(rootNodeName, writer, processedObjectIDs, aspects, true, false);
		}
				

		/// <summary>
		/// Serializes this entity into an EldeRia Pro Entity hierarchy and fills this particular instance with the data found in the XML document.
		/// </summary>
		/// <param name="node">XML Node to read the entity's data from.</param>
		public void ReadXml(System.Xml.XmlNode node)
		{
			// use the right method to deserialize the entity
			ReadXml(node.OuterXml);
		}


		/// <summary>
		/// Serializes this entity into an EldeRia Pro entity hierarchy and fills this particular instance with the data found in the XML document.
		/// </summary>
		/// <param name="xmlData">XML source to fill the entity with.</param>
		public void ReadXml(string xmlData)
		{
			// the xml data is written to a stream and an XmlReader is created on it, so the format of the xml can be determined first.
			using(MemoryStream stream = new MemoryStream())
			{
				// The StreamWriter is not disposed before the reader, so the stream stays open for
				// reading.
				StreamWriter writer = new StreamWriter(stream);
				writer.Write(xmlData);
				writer.Flush();
				stream.Seek(0, SeekOrigin.Begin);
				XmlReader reader = XmlReader.Create(stream);
				XmlFormatAspect format = XmlHelper.GetXmlFormat(reader);
				// Compact 2.5 is read straight from the reader; the older formats need a loaded
				// document; any other format is skipped without reading.
				if((format != XmlFormatAspect.None) && (format != XmlFormatAspect.Compact20))
				{
					if(format == XmlFormatAspect.Compact25)
					{
						// read this entity from this document
						ReadXml(reader, format);
					}
				}
				else
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(reader);
					ReadXml(doc.DocumentElement, format);
				}
				reader.Close();
				stream.Close();
				writer.Close();
			}
		}


		/// <summary>
		/// Serializes this entity into an EldeRia Pro entity hierarchy and fills this particular instance with the data found in the XML node.
		/// </summary>
		/// <param name="node">XML Node to read the entity's data from.</param>
		/// <param name="format">the read format, as identified by the settings in the node</param>
		protected void ReadXml(System.Xml.XmlNode node, XmlFormatAspect format)
		{
			// A Compact 2.5 node is read via its outer XML only.
			if(format == XmlFormatAspect.Compact25)
			{
				ReadXml(node);
				return;
			}

			// deserialize entity data from document. 
			List<NodeEntityReference> nodeEntityReferences = new List<NodeEntityReference>();
			Dictionary<Guid, IEntityCore> processedObjectIDs = new Dictionary<Guid, IEntityCore>();
			// Read first, link after: references to entities later in the document can only be
			// resolved once all entities are known.
			Xml2Entity(node, processedObjectIDs, nodeEntityReferences);
			
			// now fixup references between objects
			XmlHelper.SetReadReferences(nodeEntityReferences, processedObjectIDs);
		}


		/// <summary>
		/// Serializes this entity into an EldeRia Pro entity hierarchy and fills this instance with the data found in the XmlReader.
		/// </summary>
		/// <param name="reader">Xml reader to get the data and the format from.</param>
		/// <seealso cref="XmlFormatAspect"/>
		public virtual void ReadXml(System.Xml.XmlReader reader)
		{
			ReadXml(reader, XmlHelper.GetXmlFormat(reader));
		}
		

		/// <summary>
		/// Serializes this entity into an EldeRia Pro entity hierarchy and fills this instance with the data found in the XmlReader. Assumes
		/// the format to be what you provided in the format parameter. 
		/// </summary>
		/// <param name="reader">Xml reader to get the data and the format from.</param>
		/// <param name="format">Format of the xml present in the xmlreader.</param>
		/// <seealso cref="XmlFormatAspect"/>
		public void ReadXml(System.Xml.XmlReader reader, XmlFormatAspect format)
		{
			if((format != XmlFormatAspect.None) && (format != XmlFormatAspect.Compact20))
			{
				if(format == XmlFormatAspect.Compact25)
				{
					// V2.5
					List<NodeEntityReference> nodeEntityReferences = new List<NodeEntityReference>();
					Dictionary<Guid, IEntityCore> processedObjectIDs = new Dictionary<Guid, IEntityCore>();
					Xml2Entity(reader, processedObjectIDs, nodeEntityReferences);
					// now fixup references between objects that we've come across in this document.
					XmlHelper.SetReadReferences(nodeEntityReferences, processedObjectIDs);
				}
			}
			else
			{
				XmlDocument doc = new XmlDocument();
				// read document
				doc.Load(reader);
				ReadXml(doc.DocumentElement, format);
			}
		}

		/// <summary>
		/// Entity2s the XML.
		/// </summary>
		/// <param name="rootNodeName">Name of the root node.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="processedObjectIDs">The processed object Is.</param>
		/// <param name="aspects">The aspects.</param>
		/// <param name="isRootElement">if set to <c>true</c> [is root element].</param>
		/// <param name="emitEntityType">if set to <c>true</c> [emit entity type].</param>
		protected internal virtual void Entity2Xml(string rootNodeName, XmlWriter writer, Dictionary<Guid, IEntityCore> processedObjectIDs, 
												   XmlFormatAspect aspects, bool isRootElement, bool emitEntityType)
		{
		}


		/// <summary>
		/// Xml2s the entity.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="processedObjectIDs">The processed object Is.</param>
		/// <param name="nodeEntityReferences">The node entity references.</param>
		protected internal virtual void Xml2Entity(System.Xml.XmlReader reader, Dictionary<Guid, IEntityCore> processedObjectIDs, List<NodeEntityReference> nodeEntityReferences)
		{
		}
		#endregion
		
		#region IXmlSerializable Members
		/// <summary>
		/// Serializes the data in this class to the xmlWriter supplied, using XML format 2.5 with ML text in CDATA blocks and dates in the xml data type.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public virtual void WriteXml(XmlWriter writer)
		{
			this.WriteXml(writer, XmlFormatAspect.MLTextInCDataBlocks | XmlFormatAspect.DatesInXmlDataType | XmlFormatAspect.Compact25);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		XmlSchema IXmlSerializable.GetSchema()
		{
			// not implemented
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			ReadXmlExplicitImpl(reader);
		}

		/// <summary>
		/// Serializes the data in this class from the xmlReader supplied, using XML format 2.5.
		/// </summary>
		/// <param name="reader">The reader.</param>
		protected virtual void ReadXmlExplicitImpl(XmlReader reader)
		{
			bool atStart = false;
			// When the XML serializer hands over a reader already positioned, it is moved onto the
			// element first.
			if(reader.ReadState != ReadState.Initial)
			{
				reader.Read();
				atStart = true;
			}
					
			string rootElementName = reader.LocalName;
			this.ReadXml(reader, XmlFormatAspect.Compact25);

			// if the reader is left on the end element of the element just read, skip it.
			if((reader.NodeType == XmlNodeType.EndElement) && (reader.LocalName == rootElementName))
			{
				reader.Read();
			}
			if(atStart)
			{
				reader.Read();
			}
		}
		#endregion

		#region IDataErrorInfo Members
		/// <summary>
		/// Gets an error message indicating what is wrong with this object.
		/// </summary>
		/// <returns>The Entity level error info from the DataErrorInfo infrastructure.</returns>
		string IDataErrorInfo.Error
		{
			get { return this.DataErrorInfoError; }
		}
		
		
		/// <summary>
		/// Gets the error message for the property with the given name.
		/// </summary>
		/// <param name="columnName">Name of the column.</param>
		/// <returns>The error message from the dataerrorinfo infrastructure for the field specified, or empty string if none was found.</returns>
		string IDataErrorInfo.this[string columnName]
		{
			get
			{
				string toReturn = string.Empty;
				if(_dataErrorInfoErrorsPerField != null)
				{
					// A missing field leaves toReturn null, so absent errors come back as null
					// rather than the empty string.
					_dataErrorInfoErrorsPerField.TryGetValue(columnName, out toReturn);
					return toReturn;
				}
				return toReturn;
			}
		}
		#endregion

		#region Native member accessor methods to weave in inheritance info. 
		internal FastDictionary<Guid, FastDictionary<string, EntitySyncInfo<IEntityCore>>> RelatedEntitySyncInfosInternal
		{
			get
			{
				// A deleted entity exposes no sync links, in line with GetObjectData not writing
				// them.
				if(this.MarkedForDeletion)
				{
					return null;
				}
				return _relatedEntitySyncInfos;
			}
			set { _relatedEntitySyncInfos = value;}
		}
		
		internal FastDictionary<string, Guid> Field2RelatedEntityInternal
		{
			get
			{
				if(this.MarkedForDeletion)
				{
					return null;
				}
				return _field2RelatedEntity;
			}
			set { _field2RelatedEntity = value;}
		}
		#endregion

		#region Explicit IEntityCoreInternal interface implementation
		/// <summary>
		/// Calls the GetRelatedData method on this instance
		/// </summary>
		/// <returns>the related data dictionary</returns>
		Dictionary<string, object> IEntityCoreInternal.CallGetRelatedData()
		{
			return this.GetRelatedData();
		}


		/// <summary>
		/// Calls the PerformPostReadXmlFixups method on this instance
		/// </summary>
		void IEntityCoreInternal.PerformPostReadXmlFixups()
		{
			this.PerformPostReadXmlFixups();
		}


		/// <summary>
		/// Gets or sets a value indicating whether [is Xml deserializing].
		/// </summary>
		bool IEntityCoreInternal.IsXmlDeserializing { get; set;}


		/// <summary>
		/// Calls the OnCanLoadEntity method on this instance
		/// </summary>
		/// <returns>true if the load is allowed, false otherwise</returns>
		bool IEntityCoreInternal.CallOnCanLoadEntity()
		{
			return this.CallOnCanLoadEntity();
		}


		/// <summary>
		/// Calls the OnGetFetchNewAuthorizationFailureResultHint method on this instance
		/// </summary>
		/// <returns>the hint indicating what the fetch new code should do when resulting entity is not authorized</returns>
		FetchNewAuthorizationFailureResultHint IEntityCoreInternal.CallOnGetFetchNewAuthorizationFailureResultHint()
		{
			return this.CallOnGetFetchNewAuthorizationFailureResultHint();
		}
		
		
		/// <summary>
		/// Gets a value indicating whether this entity instance contains a relationship which relates manifestations of this type with each other
		/// directly.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [has relationship directly with self]; otherwise, <c>false</c>.
		/// </value>
		bool IEntityCoreInternal.HasRelationshipDirectlyWithSelf
		{
			get { return this.GetEntityStaticMetaData().HasRelationshipDirectlyWithSelf; }
		}


		/// <summary>
		/// Gets the total number of navigators.
		/// </summary>
		/// <returns>
		/// Total number of navigators of all types.
		/// </returns>
		int IEntityCoreInternal.GetTotalNumberOfNavigators()
		{
			return this.GetEntityStaticMetaData().GetTotalNumberOfNavigators();
		}

		#endregion

		#region Explicit IEntityCore interface implementation
		/// <summary>
		/// Sets the related entity to this entity. Used for setting up FK to PK relations.
		/// </summary>
		/// <param name="relatedEntity">The related entity to set.</param>
		/// <param name="fieldName">Name of the field/navigator in the entity used for the relation between both entities</param>
		void IEntityCore.SetRelatedEntity(IEntityCore relatedEntity, string fieldName)
		{
			this.SetRelatedEntity(relatedEntity, fieldName);
		}

		/// <summary>
		/// Unsets the related entity in this entity. Used for desetuping of elements in the object graph. Will also unset FK fields, if required, based on this fieldname and relation
		/// </summary>
		/// <param name="relatedEntity">The related entity to unset.</param>
		/// <param name="fieldName">Name of the field/navigator in the entity used for the relation between both entities</param>
		void IEntityCore.UnsetRelatedEntity(IEntityCore relatedEntity, string fieldName)
		{
			this.UnsetRelatedEntity(relatedEntity, fieldName, true);
		}
		

		/// <summary>
		/// Unsets the related entity in this entity. Used for desetuping of elements in the object graph. Will also unset FK fields if required, based on this fieldname and relation
		/// </summary>
		/// <param name="relatedEntity">The related entity to unset.</param>
		/// <param name="fieldName">Name of the field/navigator in the entity used for the relation between both entities</param>
		/// <param name="signalRelatedEntityManyToOne">if set to <c>true</c> FK fields will also be reset or set to null, depending on the relation between the two entities.</param>
		void IEntityCore.UnsetRelatedEntity(IEntityCore relatedEntity, string fieldName, bool signalRelatedEntityManyToOne)
		{
			this.UnsetRelatedEntity(relatedEntity, fieldName, signalRelatedEntityManyToOne);
		}


		/// <summary>
		/// Flags the entity as changed, directly call the right event.
		/// </summary>
		void IEntityCore.FlagMeAsChanged()
		{
			if(this.EntityContentsChanged != null)
			{
				this.EntityContentsChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Flags the entity object as been saved, by firing the AfterSave event.
		/// </summary>
		void IEntityCore.FlagAsSaved()
		{
			if(this.AfterSave != null)
			{
				this.AfterSave(this, new EventArgs());
			}
		}
		
		/// <summary>
		/// Gets the entity core description based on core information only: type of entity and primary key fields. 
		/// </summary>
		/// <param name="switchFlag">if set to true, will perform the core of the description gathering, otherwise will return EntityCore</param>
		/// <returns>description</returns>
		string IEntityCore.GetEntityDescription(bool switchFlag)
		{
			 return this.GetEntityDescription(switchFlag);
		}

		/// <summary>
		/// Gets the entity core description based on core information only, provided with a IEntityCore implementing instance with: type of entity and primary key fields.
		/// </summary>
		/// <param name="switchFlag">if set to true, will perform the core of the description gathering, otherwise will return EntityCore</param>
		/// <param name="entity">The entity to generate the description for</param>
		/// <returns>description</returns>
		string IEntityCore.GetEntityDescription(bool switchFlag, IEntityCore entity)
		{
			 return this.GetEntityDescription(switchFlag, entity);
		}


		/// <summary>
		/// Gets an EntityField object based on its fieldname
		/// </summary>
		/// <param name="fieldName">Name of the field on which an EntityField object instance is required.</param>
		/// <returns>EntityField instance with the fieldname specified</returns>
		/// <exception cref="System.NullReferenceException">Thrown if no fields are defined in this entity</exception>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		IEntityFieldCore IEntityCore.GetFieldByName(string fieldName)
		{
			if(this._fields == null)
			{
				throw new NullReferenceException("There are no Fields defined in this entity, 'Fields' is null");
			}
			return _fields[fieldName];
		}


		/// <summary>
		/// Gets the concurrency predicate given a predicate subtype indicating the type of concurrency predicate to create
		/// </summary>
		/// <param name="predicateTypeToCreate">The predicate type to create.</param>
		/// <returns>Predicate expression if concurrency predicates are created or null if there are none</returns>
		IPredicateExpression IEntityCore.GetConcurrencyPredicate(ConcurrencyPredicateType predicateTypeToCreate)
		{
			return this.GetConcurrencyPredicate(predicateTypeToCreate);
		}
		

		/// <summary>
		/// Check if this entity is a subtype of the given type
		/// </summary>
		/// <param name="typeOfEntity">The integer representation of the type of entity to test against. </param>
		/// <returns>True if the entity is a subtype of the given type, otherwise False</returns>
		bool IEntityCore.CheckIfIsSubTypeOf(int typeOfEntity)
		{
			return this.CheckIfIsSubTypeOf(typeOfEntity);
		}


		/// <summary>
		/// Checks if the entity has pending fk syncs, so it can't be saved yet.
		/// </summary>
		/// <param name="inQueue">The related entities which are in the save queue (they're added to ActiveContext during the save)</param>
		/// <returns>true if there are pending FK field syncs, otherwise false</returns>
		bool IEntityCore.CheckIfEntityHasPendingFkSyncs<TEntity>(Dictionary<Guid, TEntity> inQueue)
		{
			return this.CheckIfEntityHasPendingFkSyncs(inQueue);
		}
		
		
		/// <summary>
		/// Gets all the relations the concrete class defines for its generic container 
		/// </summary>
		/// <returns>List of all relations this instance defines</returns>
		List<IEntityRelation> IEntityCore.GetAllRelations()
		{
			return this.GetAllRelations();
		}	


		/// <summary>
		/// Gets the related data of the relations registered in this object (The in memory graph).
		/// </summary>
		/// <returns>Dictionary with related data, keyed on the name of the fieldname mapped onto the relation. The name in the related data is the same name as was provided while constructing the relation object</returns>
		Dictionary<string, object> IEntityCore.GetRelatedData()
		{
			return this.GetRelatedData();
		}


		/// <summary>
		/// Gets the relations for field of type specified by navigator name
		/// </summary>
		/// <param name="fieldName">Name of the navigator of which the relation collection is required.</param>
		/// <returns>the RelationCollection for the field named fieldName</returns>
		RelationCollection IEntityCore.GetRelationsForFieldOfType(string fieldName)
		{
			return this.GetRelationsForFieldOfType(fieldName);
		}
		

		/// <summary>
		/// Sets a propertyname and related entity to the fetchcontainer, which is associated with this instance.
		/// In other words, it performs two steps: first, a fetchcontainer has to be created and second, property setups for this instance
		/// with object entity are added.
		/// </summary>
		/// <param name="propertyName">Name of the property of the actual entity.</param>
		/// <param name="entity">Related entity.</param>
		void IEntityCore.SetRelatedEntityProperty(string propertyName, IEntityCore entity)
		{
			SetRelatedEntityProperty(propertyName, entity);
		}


		/// <summary>
		/// Saves the entity's fields under the specified name. This name can be used to roll back to these 
		/// save-point when edits need to be rolled back. 
		/// </summary>
		/// <param name="name">name to save the fields under</param>
		void IEntityCore.SaveFields(string name)
		{
			SaveFields(name);
		}


		/// <summary>
		/// Will roll back to the fields saved in the saved point with the given name. Fires property change events for
		/// all fields reverted to their earlier state with the stored values.
		/// </summary>
		/// <param name="name">name point to roll back to</param>
		void IEntityCore.RollbackFields(string name)
		{
			RollbackFields(name);
		}


		/// <summary>
		/// Will discard all saved fields. Use this method to clean up all temporary stored data on this instance.
		/// </summary>
		void IEntityCore.DiscardSavedFields()
		{
			this.DiscardSavedFields();
		}


		/// <summary>
		/// Accepts all changes made to this entity after the last AcceptChanges call or object construction.
		/// </summary>
		void IEntityCore.AcceptChanges()
		{
			_fields.AcceptChanges();
		}


		/// <summary>
		/// Rejects all changes made to this entity after the last AcceptChanges call or object construction.
		/// </summary>
		void IEntityCore.RejectChanges()
		{
			_fields.RejectChanges();
		}
		
		
		/// <summary>
		/// Gets all entities which depend on this entity through a one to one relation (meaning the entities returned point to this entity). Empty list
		/// if no dependent entities are found.
		/// </summary>
		/// <returns>
		/// A list with all entities directly depending on this entity through a one to one relation. 
		/// </returns>
		IEnumerable<IEntityCore> IEntityCore.GetDependingRelatedEntities()
		{
			return GetDependingRelatedEntityCoreInstances();
		}

		/// <summary>
		/// Gets all entities which this entity depends on through a one to one or many to one relationship (meaning this entity points to the
		/// entities returned). Empty list if no such entities are found.
		/// </summary>
		/// <returns>
		/// A list with all entities this entity directly depends on through a one to one or many to one relation. 
		/// </returns>
		IEnumerable<IEntityCore> IEntityCore.GetDependentRelatedEntities()
		{
			return this.GetDependentRelatedEntityCoreInstances();
		}


		/// <summary>
		/// Gets all entity collections stored as objects for collections.
		/// </summary>
		/// <returns></returns>
		IEnumerable<IEntityCollectionCore> IEntityCore.GetMemberEntityCollections()
		{
			return GetMemberEntityCollectionCoreInstances();
		}


		/// <summary>
		/// Gets the entity factory required to create an EntityCollection for this type.
		/// </summary>
		/// <returns></returns>
		IEntityFactoryCore IEntityCore.GetEntityFactory()
		{
			return CreateEntityFactoryCore();
		}


		/// <summary>
		/// Gets an instance of the inheritance info provider to use for this project.
		/// </summary>
		/// <returns>An instance of an inheritance info provider or null, if no infoprovider is available.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		IInheritanceInfoProvider IEntityCore.GetInheritanceInfoProvider()
		{
			return GetInheritanceInfoProvider();
		}


		/// <summary>
		/// Gets the inheritance info object for the entity represented by the current object. 
		/// </summary>
		/// <returns>An IInheritanceInfo instance or null if no inheritance info is available.</returns>
		IInheritanceInfo IEntityCore.GetInheritanceInfo()
		{
			return GetInheritanceInfo();
		}


		/// <summary>
		/// Gets the entity object id.
		/// </summary>
		/// <value>The object id.</value>
		Guid IEntityCore.ObjectID
		{
			get { return ObjectID;}
			set { ObjectID = value; }
		}


		/// <summary>
		/// Gets a value indicating whether this instance is marked for deletion.
		/// </summary>
		bool IEntityCore.MarkedForDeletion
		{
			get { return this.MarkedForDeletion;}
			set { this.MarkedForDeletion = value;}
		}


		/// <summary>
		/// Gets or sets a value indicating whether this instance is deserializing.
		/// </summary>
		/// <value><c>true</c> if this instance is deserializing; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		bool IEntityCore.IsDeserializing
		{
			get{ return this.IsDeserializing;}
			set { this.IsDeserializing = value; }
		}


		/// <summary>
		/// Gets a value indicating whether this instance is an update only entity, insofar it doesn't allow inserts.
		/// If set to true the entity shouldn't be inserted when IsDirty is false.
		/// </summary>
		/// <value><c>true</c> if this entity is an update only entity; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		bool IEntityCore.IsUpdateOnlyEntity 
		{ 
			get { return this.IsUpdateOnlyEntity; }
		}

		/// <summary>
		/// Gets the entity type number of the concrete instance of this EntityTypeEnum. Positioned here to avoid
		/// differences in GUIDs of the used EntityType_EnumDef.cs files.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		int IEntityCore.EldeRiaProEntityTypeValue 
		{ 
			get { return this.GetEntityTypeValue(); }
		}


		/// <summary>
		/// Gets the name of the (concrete type of the) entity as it is defined in the model.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		string IEntityCore.EldeRiaProEntityName 
		{ 
			get { return this.GetEntityName(); }
		}


		/// <summary>
		/// Gets the type of the inheritance hierarchy this entity is in. None if the entity is in no hierarchy.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		InheritanceHierarchyType IEntityCore.EldeRiaProIsInHierarchyOfType
		{
			get { return this.GetInheritanceHierarchyType(); }
		}


		/// <summary>
		/// Gets or sets the type default value provider to use.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		ITypeDefaultValue IEntityCore.TypeDefaultValueProviderToUse 
		{ 
			get 
			{
				// The provider is created on first use and kept; a null result is retried on every
				// read.
				if(this._typeDefaultValueProvider == null)
				{
					this._typeDefaultValueProvider = CreateTypeDefaultValueProvider();
				}
				return this._typeDefaultValueProvider;
			}
			set 
			{
				this._typeDefaultValueProvider = value;
			}
		}
		

		/// <summary>
		/// Gets the descriptive custom properties of the entity.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		Dictionary<string, string> IEntityCore.CustomPropertiesOfType 
		{ 
			get { return this.CustomPropertiesOfType; }
		}
		
		
		/// <summary>
		/// Gets the descriptive custom properties of the fields of this entity.
		/// </summary>
		/// <value>The fields custom properties.</value>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		Dictionary<string, Dictionary<string, string>> IEntityCore.FieldsCustomPropertiesOfType 
		{ 
			get { return this.FieldsCustomPropertiesOfType; }
		}

		
		/// <summary>
		/// Gets the collection of EntityFields which define the PK of this Entity.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		IList IEntityCore.PrimaryKeyFields
		{
			get
			{
				if(_fields != null)
				{
					return _fields.PrimaryKeyFields;
				}
				// Without fields an empty list is returned so callers can iterate safely.
				return new List<IEntityField2>();
			}
		}
		
		/// <summary>
		/// Gets the collection of FieldInfo objects which define the PK of this entity type.
		/// </summary>
		/// <value></value>
		List<IFieldInfo> IEntityCore.PrimaryKeyFieldInfos
		{
			get 
			{
				if(_fields != null)
				{
					return _fields.PrimaryKeyFieldInfos;
				}
				return new List<IFieldInfo>();
			}
		}


		/// <summary>
		/// Test accessor for the entity's field values. returns IEntityFieldsCore. This can be used to
		/// be able to use a generic algorithm which uses the IEntityFieldsCore interface type when an
		/// EntityCore derived object is handed in. 
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		IEntityFieldsCore IEntityCore.Fields
		{
			get { return this.Fields; }
			set { this.Fields = (TFields)value; }
		}
		#endregion

		#region Explicit IEditableObject interface implementation
		/// <summary>Marks the begin point to start a new transaction for this element. If cancelEdit is called during
		/// an edit cycle, all fields are reset to the values as they were when the BeginEdit method is called. Validaing
		/// is not performed.
		/// </summary>
		void IEditableObject.BeginEdit()
		{
			 if(_fields != null)
			{
				// A nested BeginEdit is ignored, so one CancelEdit returns to the state at the
				// first BeginEdit.
				if(!_editCycleInProgress)
				{
					// Tell the fields this is a new transaction
					_fields.BeginEdit();
					_editCycleInProgress = true;
					OnBeginEdit();
				}
			}
		}


		/// <summary>
		/// Cancels an editcycle for this element. All changes made by the user in the context of the current transaction
		/// will be rolled back to the values they were when BeginEdit was called. Be aware that when events are bound
		/// <b>and</b> called during the edit cycle these aren't rolled back. 
		/// </summary>
		void IEditableObject.CancelEdit()
		{
			 if(_fields != null)
			{
				if(_editCycleInProgress)
				{
					// get the current entity states of the entity
					FieldStateBucket[] originalFields = _fields.GetEntityFieldStates();
					// put the values which were present when the edit cycle was required
					_fields.CancelEdit();
					_editCycleInProgress = false;
					if(_isNewViaDataBinding)
					{
						// remove ourselves recursively from any relation we've got.
						if(!_pendingCancelEdit)
						{
							try
							{
								_pendingCancelEdit = true;
								this.RemoveFromParentCollection();
							}
							finally
							{
								_pendingCancelEdit = false;
							}
						}
					}
					FieldStateBucket[] buckedFieldsAfterEdit = _fields.GetEntityFieldStates();
					// Loop through fields, and notify the fields of which the changed state differs.
					for(int i=0; i<originalFields.Length; i++)
					{
						if(originalFields[i].IsChanged != buckedFieldsAfterEdit[i].IsChanged)
						{
							OnPropertyChanged(_fields.GetFieldInfo(i).Name);
						}
					}
					// Pending contents-changed events from the cancelled cycle are dropped.
					_pendingChangedEvent = false;
					OnCancelEdit();
				}
			}
		}


		/// <summary>
		/// Ends the edit cycle for this element instance. All fields are set to the values they currently have and the current
		/// state is confirmed. 
		/// </summary>
		void IEditableObject.EndEdit()
		{
			 if(_fields != null)
			{
				if(_editCycleInProgress)
				{
					_fields.EndEdit();
					_editCycleInProgress = false;
					if(_isNewViaDataBinding)
					{
						_isNewViaDataBinding = false;
					}
					if(_pendingChangedEvent)
					{
						OnEntityContentsChanged();
						_pendingChangedEvent = false;
					}
					OnEndEdit();
				}
			}
		}
		#endregion

		#region ISerializable Members
		/// <summary>
		/// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"></see>) for this serialization.</param>
		/// <exception cref="T:System.Security.Permissions.SecurityPermission"> The caller does not have the required permission. </exception>
		void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			this.GetObjectData(info, context);
		}
		#endregion
		
		#region ITransactionalElement Members
		/// <summary>
		/// Gets or sets the transaction this element should participate in. If NULL is assigned to this property,
		/// the element will no longer participate in a transaction. The caller itself is responsible enlisting and delisting
		/// the element from the transaction, so a direct call to SetTransaction per element is required.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		ITransaction ITransactionalElement.Transaction
		{
			get { return this.Transaction; }
			set { this.Transaction = value; }
		}


		/// <summary>
		/// Indicates if the element participates in a transaction.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		bool ITransactionalElement.ParticipatesInTransaction
		{
			get { return _participatesInTransaction; }
		}


		/// <summary>
		/// Called when the transaction containing this entity commits
		/// </summary>
		void ITransactionalElement.TransactionCommit()
		{
			// Locking the entity stops a commit and a rollback from running on it at the same
			// time.
			lock(this)
			{
				if(_participatesInTransaction)
				{
					// throw away the item states backup.
					_backupFieldStates = null;
					_participatesInTransaction = false;
					// The context is told only when this entity actually took part, not for every
					// commit call.
					if(this.ActiveContext != null)
					{
						this.ActiveContext.EntitySaveCommitted(this);
					}
				}
				
				OnTransactionCommit();
			}
		}


		/// <summary>
		/// Called when the transaction containing this entity rolls back. The state backed up at the start of the transaction is restored
		/// and participation in the transaction is removed.
		/// </summary>
		void ITransactionalElement.TransactionRollback()
		{
			lock(this)
			{
				if(_participatesInTransaction)
				{
					// restore our fields
					if(_fields != null)
					{
						// Field states, dirty flag and entity state are restored together, so a
						// rolled-back save leaves the entity as before the transaction.
						_fields.SetEntityFieldStates(_backupFieldStates); 
						_fields.IsDirty = _backupIsDirty;
						_fields.State = _backupEntityState;
					}
					IsNew = _backupIsNew;
					// The backup is dropped so it cannot be restored a second time.
					_backupFieldStates = null;		//prevent the object from holding references while it's no longer part of the transaction.
					_participatesInTransaction = false;
				}
				
				OnTransactionRollback();
			}
		}
		#endregion
		
		#region Obsolete methods
		/// <summary>
		/// Sets the fieldIndex'th field to the value provided by newValue.
		/// </summary>
		/// <param name="fieldIndex">Index of the field to set.</param>
		/// <param name="value">Value to set the field's value to.</param>
		/// <param name="fireChangeEvent">obsoleted parameter, ignored</param>
		/// <returns>The result of SetValue</returns>
		[Obsolete("This method is obsolete, starting with v2.5. Use SetValue() instead", true)]
		protected bool SetNewFieldValue(int fieldIndex, object value, bool fireChangeEvent)
		{
			return this.SetValue(fieldIndex, value);
		}



		/// <summary>
		/// Obsolete method. Use ValidateEntity in new code.
		/// </summary>
		/// <returns>Fake result; always true</returns>
		[Obsolete("This method is obsolete, starting with v2.6. Please call ValidateEntity() or one of the other validation methods instead.", true)]
		protected virtual bool Validate()
		{
			ValidateEntity();
			return true;
		}
		#endregion

		#region IDeserializationCallback Members
		/// <summary>
		/// This method calls the standard _fields OnDeserialization call. 
		/// </summary>
		/// <param name="sender">The sender.</param>
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			((IDeserializationCallback)this._fields).OnDeserialization(sender);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the descriptive parameters which are entity specific
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected virtual Dictionary<string, string> CustomPropertiesOfType 
		{ 
			get{ return new Dictionary<string, string>(); }
		}
		
		
		/// <summary>
		/// Gets the type of the EldeRiaeratedEntityTypeEnumType.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected virtual Type EldeRiaProEntityTypeEnumType
		{
			get { return typeof(Enum); }
		}
		
		/// <summary>
		/// Gets the descriptive parameters which are entity fields specific
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected virtual Dictionary<string, Dictionary<string, string>> FieldsCustomPropertiesOfType 
		{ 
			get { return new Dictionary<string, Dictionary<string, string>>(); }
		}
		#endregion
	}
}
