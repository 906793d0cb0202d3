using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Specialized;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Abstract generic class which holds a collection of IEntityFieldCore implementations of type TField, used as the fields container of an entity.
	/// It keeps track of the primary key fields, the field name to index mappings, the dirty flag and the state of the fields.
	/// </summary>
	[Serializable]
	public abstract class EntityFieldsCore<TField> : IEntityFieldsCore, IEditableObject, IList<IEntityFieldCore>, IList
		where TField : class, IEntityFieldCore
	{
		#region Class Member Declarations
		// IMPORTANT NOTE: when a member is added, make sure setup cloning etc.
		// is modified accordingly. If you add an entity field store, make sure to add the 
		// right check in EntityCore:OnSerializingEntity and OnDeserializedEntity.
		private TField[] _entityFields;
		/// <summary>
		/// Indexes into _entityFields of the primary key fields, in the order they were placed. The
		/// setter replaces this list with a copy before changing it, because a clone made by the
		/// last constructor may share it with another instance.
		/// </summary>
		private List<int> _primaryKeyFieldIndexes;
		private bool _isDirty, _wasDirtyWhenEditStarted, _isChangedInThisEditCycle;
		private EntityState _state;
		[NonSerialized]
		private Dictionary<string, int> _entityFieldIndexes;
		[NonSerialized]
		private bool _entityFieldIndexesIsLocalCopy;
		[NonSerialized]
		private ListDictionary _entityNamesOfFields;
		[NonSerialized]
		private readonly IInheritanceInfoProvider _inheritanceInfoProviderToUse;
		[NonSerialized]
		private bool _entityNamesOfFieldsIsLocalCopy;
		[NonSerialized]
		private List<TField> _pkFieldsCached;
		#endregion


		/// <summary>
		/// CTor. Creates the entity fields object with cells in the array for the amount specified.
		/// </summary>
		/// <param name="amount">The amount of entity fields cells to reserve.</param>
		protected EntityFieldsCore(int amount) : this(amount, null, null)
		{
		}


		/// <summary>
		/// CTor. Creates the entity fields object using the specified amount of fields in the array, an inheritance info provider to use when determining the inheritance hierarchy and a dictionary for aliases
		/// </summary>
		/// <param name="amount">The amount of entity fields cells to reserve.</param>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider to use for this entity field collection</param>
		/// <param name="entityFieldIndexes">A dictionary instance with name/key combinations, which is the content of the static member _fieldIndexMappings in every typed entity class</param>
		protected EntityFieldsCore(int amount, IInheritanceInfoProvider inheritanceInfoProviderToUse, Dictionary<string, int> entityFieldIndexes)
		{
			// A caller-supplied dictionary is treated as shared, so it is not copied or written to
			// here. Only a dictionary created in this constructor counts as a local copy.
			_entityFieldIndexes = entityFieldIndexes;
			_entityFieldIndexesIsLocalCopy = (entityFieldIndexes == null);
			if (_entityFieldIndexes == null)
			{
				// no mapping Dictionary passed in, create one using the default equality comparer for string instances
				_entityFieldIndexes = new Dictionary<string, int>();
			}
			_entityFields = new TField[amount];
			_primaryKeyFieldIndexes = new List<int>(0);
			// Every constructor starts in the New state. Deserialization and callers set the real
			// state later.
			this.State = EntityState.New;
			_entityNamesOfFields = new ListDictionary();
			_entityNamesOfFieldsIsLocalCopy = true;
			_inheritanceInfoProviderToUse = inheritanceInfoProviderToUse;
		}


		/// <summary>
		/// CTor. Creates the entity fields object using the specified array of IEntityFieldCore instances, and an Dictionary with name/index combinations.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="entityFieldIndexes">A dictionary instance with name/key combinations, which is the content of the static member _fieldIndexMappings in every typed entity class</param>
		protected EntityFieldsCore(IEntityFieldCore[] fields, Dictionary<string, int> entityFieldIndexes)
			: this(fields, null, entityFieldIndexes)
		{
		}


		/// <summary>
		/// CTor. Creates the entity fields object using the specified array of IEntityFieldCore instances,
		/// and an Dictionary with name/index combinations, and an inheritance info provider instance
		/// </summary>
		/// <param name="fields">The field array to wrap, which will be cast to TEntityFields</param>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider to use for this entity field collection</param>
		/// <param name="entityFieldIndexes">A dictionary instance with name/key combinations, which is the content of the static member _fieldIndexMappings in every typed entity class</param>
		protected EntityFieldsCore(IEntityFieldCore[] fields, IInheritanceInfoProvider inheritanceInfoProviderToUse, Dictionary<string, int> entityFieldIndexes)
		{
			_entityFieldIndexes = entityFieldIndexes;
			_entityFieldIndexesIsLocalCopy = (entityFieldIndexes == null);
			if (_entityFieldIndexes == null)
			{
				// no mapping Dictionary passed in, create one using the default equality comparer for string instances
				_entityFieldIndexes = new Dictionary<string, int>();
			}

			_entityFields = new TField[fields.Length];
			_primaryKeyFieldIndexes = new List<int>(0);
			this.State = EntityState.New;
			_entityNamesOfFields = new ListDictionary();
			_entityNamesOfFieldsIsLocalCopy = true;
			for (int i = 0; i < fields.Length; i++)
			{
				// Assigning through the indexer rather than the array fills the alias lookup (when
				// local) and the pk index list. The cast throws if an element is not a TField, and
				// a null element throws ArgumentNullException.
				this[i] = (TField)fields[i];
				// Recording the name here as well as in the indexer setter keeps the set complete
				// while the flag is true.
				_entityNamesOfFields[fields[i].ContainingObjectName] = null;
			}
			_inheritanceInfoProviderToUse = inheritanceInfoProviderToUse;
		}


		/// <summary>
		/// CTor. Creates the entity fields object using the specified array of IEntityFieldCore instances 
		/// and the indexes in the array which are part of the primary key fields. This CTor is used for cloning the instance.
		/// </summary>
		/// <param name="fields">The fields to wrap.</param>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider to use for this entity field collection</param>
		/// <param name="entityFieldIndexes">Dictionary with alias to field index mappings.</param>
		/// <param name="pkFieldIndexes">The pk field indexes, pointing into fields.</param>
		/// <param name="entityNamesOfFields">The entity names of fields dictionary to copy</param>
		protected EntityFieldsCore(TField[] fields, IInheritanceInfoProvider inheritanceInfoProviderToUse, Dictionary<string, int> entityFieldIndexes, List<int> pkFieldIndexes, ListDictionary entityNamesOfFields)
		{
			_entityFieldIndexes = entityFieldIndexes;
			_entityFieldIndexesIsLocalCopy = (entityFieldIndexes == null);
			if (_entityFieldIndexes == null)
			{
				// no mapping Dictionary passed in, create one using the default equality comparer for string instances
				_entityFieldIndexes = new Dictionary<string, int>();
			}
			// The arrays and lists passed in are used as they are and not copied, so the caller
			// must not change them afterwards. The local-copy flag for the names set is left
			// false, which means the indexer will not write to a shared set.
			_entityFields = fields;
			_primaryKeyFieldIndexes = pkFieldIndexes;
			this.State = EntityState.New;
			_entityNamesOfFields = entityNamesOfFields;
			_inheritanceInfoProviderToUse = inheritanceInfoProviderToUse;
		}


		/// <summary>
		/// Converts a collection of entity fields to a collection of projectors, so it can e.g. be used in a selection projection.
		/// </summary>
		/// <param name="toConvert">To convert.</param>
		/// <returns>list of projectors, one per unique field name</returns>
		public static List<IEntityPropertyProjector> ConvertToProjectors(IEntityFieldsCore toConvert)
		{
			// we work with duplicates. We enumerate the fields collection and if we encounter a duplicate field name, we skip that field. This is to prevent primary key
			// fields defined in the entity in combination with FK fields which are at the same time entity PF fields.  
			Dictionary<string, object> processedFieldNames = new Dictionary<string, object>();
			// Iterating from the end means that when two fields share a name, the one at the
			// higher index wins. For example, if fields 2 and 5 are both named "Id", only field 5
			// becomes a projector, and the projectors come out in reverse index order.
			List<IEntityPropertyProjector> toReturn = new List<IEntityPropertyProjector>();
			// the order in which we have to add the projectors is important. Later ones overwrite earlier ones. By doing this in reverse, old behavior is preserved.
			for(int i = toConvert.Count - 1; i >= 0; i--)
			{
				// Elements that are not TField are skipped, so the result can hold fewer
				// projectors than toConvert.Count.
				TField fieldToConsider = toConvert[i] as TField;
				if(fieldToConsider == null)
				{
					continue;
				}
				if(processedFieldNames.ContainsKey(fieldToConsider.Name))
				{
					continue;
				}
				toReturn.Add(new EntityPropertyProjector(fieldToConsider, fieldToConsider.Name));
				processedFieldNames.Add(fieldToConsider.Name, fieldToConsider);
			}
			return toReturn;
		}


		/// <summary>
		/// Expands the entity fields array for the amount specified
		/// </summary>
		/// <param name="numberOfNewCells">Number of new cells.</param>
		public void Expand(int numberOfNewCells)
		{
			// The new cells are null. They stay null until they are filled through the indexer or
			// Add, and code that dereferences every cell (Equals, WriteXml, edit cycle,
			// serialization) will throw until then.
			Array.Resize<TField>(ref _entityFields, this._entityFields.Length + numberOfNewCells);
			// Local copies are made so that fields added to the new cells do not write into the
			// dictionaries shared with other instances of the same entity type.
			this.CreateEntityFieldIndexesLocalCopy();
			this.CreateEntityNamesOfFieldsLocalCopy();
		}


		/// <summary>
		/// Tries to contract the array: deletes trailing empty cells and returns the new array size
		/// </summary>
		/// <returns>The new array size.</returns>
		public int Contract()
		{
			// Walks back from the last cell to find the last occupied one. For example, with
			// length 5 and cells 3 and 4 null, the array is cut to 3. Null cells before an
			// occupied cell are kept.
			int newArrayStartIndex = _entityFields.Length-1;
			while(newArrayStartIndex >= 0 && _entityFields[newArrayStartIndex] == null)
			{
				newArrayStartIndex--;
			}
			// An array that is entirely empty keeps its length, so this method never produces a
			// zero-length array.
			if(newArrayStartIndex < 0)
			{
				// not one field occupied. Leave array as is. 
				return _entityFields.Length;
			}

			// fields present. Copy existing items to the new resized array. 
			TField[] newArray = new TField[newArrayStartIndex+1];
			for(int i = 0; i <= newArrayStartIndex; i++)
			{
				newArray[i] = _entityFields[i];
			}
			this._entityFields = newArray;
			return this._entityFields.Length;
		}


		/// <summary>
		/// Removes all empty cells in the array, copying all non-empty cells to the new array. 
		/// </summary>
		/// <remarks>It is more expensive than Contract().</remarks>
		public void Compact()
		{
			// first determine if we have to re-create the array. We do this if there is at least one empty element.
			List<TField> fields = new List<TField>();
			// Only the array is rebuilt. The alias lookup and the pk index list still hold the old
			// positions, so after an actual compaction those indexes may point at the wrong cells.
			for(int i = 0; i < this.Count; i++)
			{
				if(this[i] != null)
				{
					fields.Add(this[i]);
				}
			}
			if(fields.Count == this.Count)
			{
				// compaction not required.
				return;
			}
			this._entityFields = fields.ToArray();
		}



		/// <summary>
		/// GetEnumerator implementation of Ilist.GetEnumerator.
		/// </summary>
		/// <returns>Enumerator over all items in this entity fields collection.</returns>
		public IEnumerator GetEnumerator()
		{
			return _entityFields.GetEnumerator();
		}


		/// <summary>
		/// Returns a hash value based on the primary key fields of this fields collection, if this fields collection contains the primary key fields of the owning object.
		/// If it doesn't the base method value is returned. Override for different behavior. 
		/// </summary>
		/// <returns>Hashcode based on the primary key field values</returns>
		public override int GetHashCode()
		{
			// base the hashcode on the primary key fields. It means the objects which contain the field collection have to make sure the field collection
			// contans the primary key field(s).
			if(_primaryKeyFieldIndexes.Count <= 0)
			{
				return base.GetHashCode();
			}
			// Assumes every pk index points at a non-null field. Each field's own hash code is
			// combined with XOR.
			int toReturn = _entityFields[_primaryKeyFieldIndexes[0]].GetHashCode();
			for(int i = 1; i < _primaryKeyFieldIndexes.Count; i++)
			{
				TField currentField = _entityFields[_primaryKeyFieldIndexes[i]];
				// Stops at the first pk field linked to a supertype field, and ignores all the pk
				// fields after it. The ordering set up by LinkFields() places the supertype pk
				// fields first.
				if(currentField.LinkedSuperTypeField != null)
				{
					// we've encountered a pk field which is a field linked to its supertype field and this supertype field is a pk field, which was already
					// added to the hashcode. We break so we don't add the fields combinations multiple times. 
					break;
				}
				toReturn ^= currentField.GetHashCode();
			}
			return toReturn;
		}


		/// <summary>
		/// Links fields, two fields, indicating the superTypeField is the supertype field for the subTypeField. This is important in hierarchical inheritance scenarios to 
		/// track field state across nested entities. If only one entity uses the super and subtype fields then all work transparently and automatically. However, if
		/// the fields are also prefetched in another entity for example, then two instances of the fields will exists, in two fields collections. Using linking these field instances
		/// can link to each other and will always keep their values and state in sync. 
		/// </summary>
		/// <param name="superTypeFieldIndex">Super type field's fields index.</param>
		/// <param name="subTypeFieldIndex">Sub type field's field index.</param>
		public void LinkFields(int superTypeFieldIndex, int subTypeFieldIndex)
		{
			if(superTypeFieldIndex < 0 || superTypeFieldIndex >= _entityFields.Length)
			{
				throw new ArgumentException("superTypeFieldIndex is out of range of the number of fields: " + superTypeFieldIndex + " with " + _entityFields.Length + " fields in this object.", "superTypeFieldIndex");
			}
			if(subTypeFieldIndex < 0 || subTypeFieldIndex >= _entityFields.Length)
			{
				throw new ArgumentException("subTypeFieldIndex is out of range of the number of fields: " + subTypeFieldIndex + " with " + _entityFields.Length + " fields in this object.", "subTypeFieldIndex");
			}

			TField superTypeField = _entityFields[superTypeFieldIndex];
			TField subTypeField = _entityFields[subTypeFieldIndex];
			// Both cells must be occupied, or this throws NullReferenceException. The link is
			// recorded in both directions.
			superTypeField.AddLinkedSubTypeField(subTypeField);
			subTypeField.LinkedSuperTypeField = superTypeField;
		}


		/// <summary>
		/// Links the primary key fields in this collection automatically. This method will detect which fields are the super/subtype field and link
		/// those together. If there's no hierarchical inheritance or there are no pk fields, the method returns immediately without linking fields. </summary>
		public void LinkFields()
		{
			// The pk fields can have links automatically when hierarchical inheritance is in place. For that to work we have to 
			// find out what are the subtype fields and what are the supertype fields. SubTypefields have the same amount of pk fields as the supertype fields.
			// Traverse the pk fields and link as appropriate. 
			List<TField> pkFields = this.PrimaryKeyFields;
			// When the pk count is a multiple of the per-type count, the pk fields are read as
			// consecutive groups, one per type from supertype down. For example, with 6 pk fields
			// and 2 per type there are 3 groups, and the loop links group 0 to group 1 and group 1
			// to group 2, position by position.
			int numberOfPkFieldsPerType = FieldUtilities.DetermineNumberOfPkFields(pkFields);
			// If all the pk fields belong to a single type, or there are none, there is nothing to
			// link.
			if((numberOfPkFieldsPerType == pkFields.Count) || (numberOfPkFieldsPerType == 0))
			{
				// no hierarchical inheritance, or no pk fields available. Nothing to link.
				return;
			}

			// walk the pk fields per type and link each field to the matching field of the next type down. 
			for(int i = 0; i < (_primaryKeyFieldIndexes.Count / numberOfPkFieldsPerType)-1; i++)
			{
				for(int pkOffset = 0; pkOffset < numberOfPkFieldsPerType; pkOffset++)
				{
					// The link is made through FieldIndex, the index each field holds for itself,
					// not through the position in pkFields. This relies on FieldIndex matching the
					// field's cell in this array.
					TField currentSuperTypeField = pkFields[i*numberOfPkFieldsPerType+pkOffset];
					int superTypeFieldIndex = currentSuperTypeField.FieldIndex;
					TField subTypeField = pkFields[i*numberOfPkFieldsPerType+numberOfPkFieldsPerType+pkOffset];
					LinkFields(superTypeFieldIndex, subTypeField.FieldIndex);
				}
			}
		}


		/// <summary>
		/// Compares two EntityFields objects based on the entity fields and their values contained in it. 
		/// If the entityfields instance contains primary key fields, these are compared, otherwise all
		/// fields are compared.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns>true if both objects are considered equal, false otherwise</returns>
		public override bool Equals(object obj)
		{
			// Only instances with the same TField count as equal. Other IEntityFieldsCore
			// implementations always compare unequal.
			EntityFieldsCore<TField> typedInstance = obj as EntityFieldsCore<TField>;
			if(typedInstance == null)
			{
				return false;
			}
			// Collections with different field counts or different pk counts are never equal. The
			// pk fields are compared position by position, so the order of the pk lists matters as
			// well.
			if((this.Count != typedInstance.Count) ||
				(_primaryKeyFieldIndexes.Count != typedInstance.PrimaryKeyFields.Count))
			{
				return false;
			}
			
			bool toReturn = true;
			if(_primaryKeyFieldIndexes.Count > 0)
			{
				// use primary key fields for comparison
				for(int i = 0; i < _primaryKeyFieldIndexes.Count; i++)
				{
					IEntityFieldCore thisField = _entityFields[_primaryKeyFieldIndexes[i]];
					IEntityFieldCore otherField = typedInstance.PrimaryKeyFields[i];
					// since pk field values can be null, do extra check
					if(thisField.CurrentValue == null)
					{
						toReturn &= (otherField.CurrentValue == null);
					}
					else
					{
						// Equals is called on this side's value, so only this side needs a null
						// check, and a null on the other side gives false.
						toReturn &= thisField.CurrentValue.Equals(otherField.CurrentValue);
					}
					
					if(!toReturn)
					{
						// current pk field isn't the same, break out of the loop
						break;
					}
				}
			}
			else
			{
				// no pk specified. Compare every field.
				for(int i = 0; i < _entityFields.Length; i++)
				{
					// Compared with object.Equals, so boxed value types with the same value compare
					// equal (== on object-typed values would be reference equality).
					toReturn &= object.Equals(_entityFields[i].CurrentValue, typedInstance[i].CurrentValue);
					if(!toReturn)
					{
						// current field isn't the same, break out of the loop
						break;
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the contained fields array as an IEntityFieldCore array.
		/// </summary>
		/// <returns>the array as an IEntityFieldCore array.</returns>
		public IEntityFieldCore[] GetAsEntityFieldCoreArray()
		{
			// Returns the live internal array, not a copy. Writes to it bypass the alias lookup
			// and pk tracking.
			return _entityFields;
		}


		/// <summary>
		/// Defines the specified field at the index in the FieldsCollection object, where it can later be fetched from during form databinding, using
		/// the property of the form.
		/// </summary>
		/// <param name="field">The field to place in the FieldCollection on the specified index.</param>
		/// <param name="indexInFields">The index to place it on.</param>
		public void DefineField(IEntityFieldCore field, int indexInFields)
		{
			DefineField(field, indexInFields, field.Alias, field.ObjectAlias, field.AggregateFunctionToApply);
		}
				

		/// <summary>
		/// Defines the specified field at the index in the FieldsCollection object, where it can later be fetched from during form databinding, using
		/// the property of the form.
		/// </summary>
		/// <param name="field">The field to place in the FieldCollection on the specified index.</param>
		/// <param name="indexInFields">The index to place it on.</param>
		/// <param name="alias">The field's alias.</param>
		public void DefineField(IEntityFieldCore field, int indexInFields, string alias)
		{
			DefineField(field, indexInFields, alias, field.ObjectAlias, field.AggregateFunctionToApply);
		}
				

		/// <summary>
		/// Defines the specified field at the index in the FieldsCollection object, where it can later be fetched from during form databinding, using
		/// the property of the form. The name of the field equals [EntityName].[FieldName]. 
		/// </summary>
		/// <param name="field">The field to place in the FieldCollection on the specified index.</param>
		/// <param name="indexInFields">The index to place it on.</param>
		/// <param name="aggregateFunctionToApply">The aggregate function to apply.</param>
		public void DefineField(IEntityFieldCore field, int indexInFields, AggregateFunction aggregateFunctionToApply)
		{
			DefineField(field, indexInFields, field.Alias, field.ObjectAlias, aggregateFunctionToApply);
		}


		/// <summary>
		/// Defines the specified field at the index in the FieldsCollection object, where it can later be fetched from during form databinding, using
		/// the property of the form. The name of the field equals [EntityName].[FieldName]. 
		/// </summary>
		/// <param name="field">The field to place in the FieldCollection on the specified index.</param>
		/// <param name="indexInFields">The index to place it on.</param>
		/// <param name="alias">The alias for this field.</param>
		/// <param name="aggregateFunctionToApply">The aggregate function to apply.</param>
		public void DefineField(IEntityFieldCore field, int indexInFields, string alias, AggregateFunction aggregateFunctionToApply)
		{
			DefineField(field, indexInFields, alias, field.ObjectAlias, aggregateFunctionToApply);
		}


		/// <summary>
		/// Defines the specified field at the index in the FieldsCollection object, where it can later be fetched from during form databinding, using
		/// the property of the form.
		/// </summary>
		/// <param name="field">The field to place in the FieldCollection on the specified index.</param>
		/// <param name="indexInFields">The index to place it on.</param>
		/// <param name="alias">The field's alias.</param>
		/// <param name="entityAlias">The entity alias.</param>
		public void DefineField(IEntityFieldCore field, int indexInFields, string alias, string entityAlias)
		{
			DefineField(field, indexInFields, alias, entityAlias, field.AggregateFunctionToApply);
		}


		/// <summary>
		/// Defines the specified field at the index in the FieldsCollection object.
		/// </summary>
		/// <param name="field">The field to place in the FieldCollection on the specified index.</param>
		/// <param name="indexInFields">The index to place it on.</param>
		/// <param name="alias">The alias for this field.</param>
		/// <param name="entityAlias">The entity alias.</param>
		/// <param name="aggregateFunctionToApply">The aggregate function to apply.</param>
		public void DefineField(IEntityFieldCore field, int indexInFields, string alias, string entityAlias, AggregateFunction aggregateFunctionToApply)
		{
			// A field that is not a TField is silently ignored, and the collection stays
			// unchanged.
			TField typedField = field as TField;
			if(typedField == null)
			{
				return;
			}
			typedField.Alias = alias;
			typedField.ObjectAlias = entityAlias;
			typedField.AggregateFunctionToApply = aggregateFunctionToApply;
			// The field's own index must be set before it is stored, because LinkFields() and
			// other code read FieldIndex to find the field's cell.
			typedField.SetFieldIndex(indexInFields);
			this[indexInFields] = typedField;
		}


		/// <summary>
		/// Gets the object alias names of the fields in this collection.
		/// </summary>
		/// <returns>IEnumerable set of entity alias names used in the fields</returns>
		internal ICollection<string> GetEntityNamesOfFields()
		{
			// can be null after deserialization
			if(_entityNamesOfFields == null)
			{
				_entityNamesOfFields = new ListDictionary();
				// Every cell must be occupied, or this throws NullReferenceException. The rebuilt
				// set is not marked as a local copy.
				foreach(TField field in _entityFields)
				{
					_entityNamesOfFields[field.ContainingObjectName] = null;
				}
			}

			// copy to list and exclude empty/null strings
			List<string> toReturn = new List<string>();
			foreach(string name in _entityNamesOfFields.Keys)
			{
				if(!string.IsNullOrEmpty(name))
				{
					toReturn.Add(name);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the fields data array, containing the currentvalue and dbvalue as objecs, where the first dimension represents the fields, with the second dimension
		/// containing 2 values: 0 containing the CurrentValue and 1 containing the DbValue. Is used for serialization.
		/// </summary>
		/// <returns>array containing all currentvalues and dbvalues as objects</returns>
		internal object[][] GetFieldsDataArray()
		{
			// Index 0 holds the CurrentValue and index 1 holds the DbValue. For example, 3 fields
			// give object[3][2]. DeserializeData reads this same layout back.
			object[][] fieldsDataCopy = new object[_entityFields.Length][];
			for(int i = 0; i < _entityFields.Length; i++)
			{
				fieldsDataCopy[i] = new object[2];
				fieldsDataCopy[i][0] = _entityFields[i].CurrentValue;
				fieldsDataCopy[i][1] = _entityFields[i].DbValue;
			}
			return fieldsDataCopy;
		}


		/// <summary>
		/// Gets the fields tracking flags array, containing the IsChanged and IsNull boolean values in sequential order. The array dimensions
		/// are fieldcounter*2 and is twice the amount of fields contained. The IsChanged values can be found on even indexes, the IsNull values on odd
		/// indexes. Is used for serialization.
		/// </summary>
		/// <returns>bit array with the IsChanged and IsNull flags of all fields</returns>
		internal BitArray GetFieldsTrackingFlagsArray()
		{
			// The flags for field i are at 2i (IsChanged) and 2i+1 (IsNull). For example, field 2
			// uses bits 4 and 5, and 3 fields need 6 bits.
			BitArray fieldsTrackingFlags = new BitArray(_entityFields.Length * 2);
			for(int i = 0; i < _entityFields.Length; i++)
			{
				fieldsTrackingFlags[i*2] = _entityFields[i].IsChanged;
				fieldsTrackingFlags[(i*2)+1] = _entityFields[i].IsNull;
			}
			return fieldsTrackingFlags;
		}


		/// <summary>
		/// Sets the entity field indexes in this collection.
		/// </summary>
		/// <param name="entityFieldIndexes">Entity field indexes to set</param>
		/// <param name="entityFieldIndexesIsLocalCopy">If set to true, the entity field indexes collection is a local copy</param>
		internal void SetEntityFieldIndexes(Dictionary<string, int> entityFieldIndexes, bool entityFieldIndexesIsLocalCopy)
		{
			this._entityFieldIndexesIsLocalCopy = entityFieldIndexesIsLocalCopy;
			this._entityFieldIndexes = entityFieldIndexes;
		}


		/// <summary>
		/// Sets the entity names of fields in this collection
		/// </summary>
		/// <param name="entityNamesOfFields">To set names of fields.</param>
		/// <param name="entityNamesOfFieldsIsLocalCopy">If set to true, the entity names of fields is a local copy</param>
		internal void SetEntityNamesOfFields(ListDictionary entityNamesOfFields, bool entityNamesOfFieldsIsLocalCopy)
		{
			this._entityNamesOfFields = entityNamesOfFields;
			this._entityNamesOfFieldsIsLocalCopy = entityNamesOfFieldsIsLocalCopy;
		}


		/// <summary>
		/// Sets up the cloning for this instance, by re-initializing the object state to be able to take a new state. 
		/// </summary>
		internal void SetupCloning()
		{
			// Gives the clone new containers, so that filling its fields does not change the
			// original's array, pk list or pk cache, which MemberwiseClone left shared.
			_primaryKeyFieldIndexes = new List<int>(_primaryKeyFieldIndexes.Count);
			_pkFieldsCached = null;
			_entityFields = new TField[_entityFields.Length];
			// This new set is replaced straight away by the shared one in CreateDeepClone, and the
			// false flag stops the clone from writing to that shared set.
			_entityNamesOfFields = new ListDictionary();
		}


		/// <summary>
		/// Performs a commit on all entity fields contained in this fields collection.
		/// </summary>
		public void AcceptChanges()
		{
			for (int i = 0; i < this._entityFields.Length; i++) 
			{
				if (_entityFields[i] != null) 
				{
					_entityFields[i].AcceptChange();
				}
			}
			// The dirty flag is cleared only after every field has accepted its change. Empty
			// cells are skipped.
			this.IsDirty = false;
		}


		/// <summary>
		/// Sets the current values of all fields back to their db values and marks the fields as not dirty.
		/// </summary>
		public void RejectChanges()
		{
			for(int i = 0; i < this._entityFields.Length; i++)
			{
				if(_entityFields[i] != null)
				{
					_entityFields[i].RejectChange();
				}
			}
			this.IsDirty = false;
		}


		/// <summary>
		/// Gets the current value of the field at the index specified.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>the value</returns>
		public object GetCurrentValue(int fieldIndex)
		{
			return this[fieldIndex].CurrentValue;
		}


		/// <summary>
		/// Sets the current value of the field at the index specified, which marks the field as changed.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="value">The value.</param>
		public void SetCurrentValue(int fieldIndex, object value)
		{
			this[fieldIndex].CurrentValue = value;
		}


		/// <summary>
		/// Writes the current value of the field at the index specified, without marking the field as changed.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="value">The value.</param>
		public void ForcedValueWrite(int fieldIndex, object value)
		{
			this[fieldIndex].ForcedCurrentValueWrite(value);
		}


		/// <summary>
		/// Gets the db value of the field at the index specified.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>the value</returns>
		public object GetDbValue(int fieldIndex)
		{
			return this[fieldIndex].DbValue;
		}


		/// <summary>
		/// Gets a value indicating whether the field at the index specified was changed.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>true if changed</returns>
		public bool GetIsChanged(int fieldIndex)
		{
			return this[fieldIndex].IsChanged;
		}


		/// <summary>
		/// Sets the IsChanged flag of the field at the index specified.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="value">The new value of the flag.</param>
		public void SetIsChanged(int fieldIndex, bool value)
		{
			this[fieldIndex].IsChanged = value;
		}


		/// <summary>
		/// Gets the definition of the field at the index specified.
		/// </summary>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>the definition</returns>
		public IFieldInfo GetFieldInfo(int fieldIndex)
		{
			return this[fieldIndex].FieldInfo;
		}


		/// <summary>
		/// Gets the index of the field with the name specified.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>the index, or -1 if there's no such field</returns>
		public int GetFieldIndex(string fieldName)
		{
			int toReturn;
			if(string.IsNullOrEmpty(fieldName) || !_entityFieldIndexes.TryGetValue(fieldName, out toReturn))
			{
				return -1;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the names of the fields.
		/// </summary>
		/// <returns>the names</returns>
		public IEnumerable<string> GetFieldNames()
		{
			foreach(TField field in _entityFields)
			{
				if(field != null)
				{
					yield return field.Name;
				}
			}
		}
		#region Clone related methods

		/// <summary>
		/// Creates a deep clone of the collection. This method is especially needed when an entity is cloned into another entity and both need new EntityFields sets. 
		/// </summary>
		/// <returns>cloned instance in addition to setting the new own object</returns>
		protected virtual EntityFieldsCore<TField> CreateDeepClone()
		{
			// shallow copy the current EntityFields object
			EntityFieldsCore<TField> toReturn = (EntityFieldsCore<TField>)this.MemberwiseClone();

			// re-initialize object state
			toReturn.SetupCloning();

			// share the entity field indexes
			toReturn.SetEntityFieldIndexes(this._entityFieldIndexes, false);
			// Because both dictionaries are marked as shared, the indexer below does not touch
			// them when the cloned fields are assigned, while the pk list is rebuilt from scratch
			// through the setter.
			toReturn.SetEntityNamesOfFields(this._entityNamesOfFields, false);

			// clone the fields
			Dictionary<IEntityFieldCore, IEntityFieldCore> fieldsWhichAreLinkedInOriginal = new Dictionary<IEntityFieldCore, IEntityFieldCore>();
			for(int i = 0; i < toReturn.Count; i++)
			{
				// Each assignment goes through the indexer, which adds the pk indexes again in
				// array order. This needs every cell in the original to be occupied.
				toReturn[i] = (TField)this[i].Clone();
				// Maps each original field to its clone so that links can be pointed at the clones
				// afterwards.
				fieldsWhichAreLinkedInOriginal.Add(this[i], toReturn[i]);
			}

			// take care of the linked fields: the cloned fields still link to the old
			// fields. We have to clone those links too, by looking up the cloned instance of each linked field.
			foreach(TField field in toReturn)
			{
				if(field.LinkedSuperTypeField != null)
				{
					IEntityFieldCore linkedInstanceInClone;
					// A link to a field that is not in this collection is kept as it is and still
					// refers to the original instance.
					if(fieldsWhichAreLinkedInOriginal.TryGetValue(field.LinkedSuperTypeField, out linkedInstanceInClone))
					{
						field.LinkedSuperTypeField = linkedInstanceInClone;
					}
				}
				if(field.LinkedSubTypeFields.Count > 0)
				{
					for(int i = 0; i < field.LinkedSubTypeFields.Count; i++)
					{
						IEntityFieldCore linkedInstanceInClone;
						if(fieldsWhichAreLinkedInOriginal.TryGetValue(field.LinkedSubTypeFields[i], out linkedInstanceInClone))
						{
							field.LinkedSubTypeFields[i] = linkedInstanceInClone;
						}
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Creates a shallow clone of the collection. This method is especially needed when an entity is cloned into another entity, and the fields of the entity are
		/// both used by the original and the clone.
		/// </summary>
		/// <returns>cloned instance</returns>
		protected virtual EntityFieldsCore<TField> CreateShallowClone()
		{
			// shallow copy the current EntityFields object, the fields array is shared with this instance.
			return (EntityFieldsCore<TField>)this.MemberwiseClone();
		}


		/// <summary>
		/// Creates a deep clone of the collection where all fields are flagged as changed
		/// </summary>
		/// <returns>cloned instance with all fields flagged as changed</returns>
		protected virtual EntityFieldsCore<TField> CreateDeepCloneAsDirty()
		{
			// The clone's IsDirty is set after the fields are flagged, so the collection-level
			// flag matches the field flags.
			EntityFieldsCore<TField> toReturn = this.CreateDeepClone();
			foreach(TField field in toReturn)
			{
				field.IsChanged = true;
			}
			toReturn.IsDirty = true;
			return toReturn;
		}
		#endregion



		/// <summary>
		/// Gets the field states of the fields in this collection
		/// </summary>
		/// <returns>the state buckets of the fields</returns>
		private FieldStateBucket[] GetEntityFieldStates()
		{
			return FieldUtilities.GetEntityFieldStates(this._entityFields);
		}


		/// <summary>
		/// Sets the field states of the fields in this object
		/// </summary>
		/// <param name="fieldStates">The field states.</param>
		private void SetEntityFieldStates(FieldStateBucket[] fieldStates)
		{
			for(int i = 0; i < this.Count; i++)
			{
				// Empty cells are skipped. fieldStates must have at least Count entries, lined up
				// with the field indexes.
				if(this._entityFields[i] != null)
				{
					((IEntityFieldCoreInternal)this._entityFields[i]).SetState(fieldStates[i]);
				}
			}
		}
		

		/// <summary>
		/// creates a local copy of entity field indexes, so we don't touch the entity field indexes of other entity field instances. 
		/// </summary>
		private void CreateEntityFieldIndexesLocalCopy()
		{
			// re-create _entityFieldIndexes to a local copy, if it's not yet a local copy
			if(this._entityFieldIndexesIsLocalCopy)
			{
				return;
			}

			// The entries are copied, not the comparer, so a shared dictionary created with a
			// custom comparer becomes a default-comparer copy.
			Dictionary<string, int> tempCopy = new Dictionary<string, int>(this._entityFieldIndexes.Count);
			foreach(KeyValuePair<string, int> entry in this._entityFieldIndexes)
			{
				tempCopy.Add(entry.Key, entry.Value);
			}
			this._entityFieldIndexesIsLocalCopy = true;
			this._entityFieldIndexes = tempCopy;
		}


		/// <summary>
		/// Creates a local copy of the EntityNamesOfFields collection, so we don't touch the collection of other entity field instances.
		/// </summary>
		private void CreateEntityNamesOfFieldsLocalCopy()
		{
			if(this._entityNamesOfFieldsIsLocalCopy)
			{
				return;
			}
			ListDictionary toCopy = new ListDictionary();
			foreach(DictionaryEntry field in this._entityNamesOfFields)
			{
				toCopy.Add(field.Key, field.Value);
			}
			this._entityNamesOfFields = toCopy;
			this._entityNamesOfFieldsIsLocalCopy = true;
		}


		private void WriteXml(XmlWriter writer, XmlFormatAspect aspects)
		{
			// loop over fields, add name only once (field name and property name can be the same, which can lead to multiple 
			// appearances of a field with the same name in the EntityFields array)
			Hashtable fieldNamesCovered = new Hashtable();
			for(int i = 0; i < this._entityFields.Length; i++)
			{
				TField field = this[i];
		
				// export only once using the name of the field.
				if(!fieldNamesCovered.ContainsKey(field.Name))
				{
					fieldNamesCovered.Add(field.Name, null);
					field.WriteXml(writer, aspects);
				}
			}
		}


		private void ReadXml(XmlNode fieldsElement)
		{
			XmlHelper helper = new XmlHelper();
			XmlNodeList fieldsNodes = fieldsElement.ChildNodes;
			XmlNamespaceManager manager;
			string xmlNamespacePrefix;

			XmlHelper.CreateXmlNamespaceManagerInfo(fieldsElement, out manager, out xmlNamespacePrefix);

			for(int i = 0; i < fieldsNodes.Count; i++)
			{
				// The XML element name is looked up as an alias. An unknown name gives null, and
				// the field accesses below then throw.
				TField field = this[fieldsNodes[i].Name];

				// current value
				XmlNode currentValueNode = fieldsNodes[i].SelectSingleNode(xmlNamespacePrefix + "CurrentValue", manager);
				// The Type attribute wins. Without it, the field's declared type name is used,
				// with a special full name for enums.
				string typeNameOfValue = ((currentValueNode.Attributes != null) && (currentValueNode.Attributes.GetNamedItem("Type") != null)) ? currentValueNode.Attributes["Type"].Value : field.DataType.IsEnum ? BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldUtilities.CreateFullTypeName(field.DataType):  field.DataType.UnderlyingSystemType.FullName;
				string currentValueText = currentValueNode.InnerText;
				// A Type of "Unknown" stands for a null current value.
				if(typeNameOfValue == "Unknown")
				{
					field.ForcedCurrentValueWrite(null);
				}
				else
				{
					field.ForcedCurrentValueWrite(helper.XmlValueToObject(typeNameOfValue, currentValueText));
				}
				
				// db value.
				XmlNode dbValueNode = fieldsNodes[i].SelectSingleNode(xmlNamespacePrefix + "DbValue", manager);
				typeNameOfValue = ((dbValueNode.Attributes != null) && (dbValueNode.Attributes.GetNamedItem("Type") != null)) ? dbValueNode.Attributes["Type"].Value : field.DataType.IsEnum ? BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldUtilities.CreateFullTypeName(field.DataType):  field.DataType.UnderlyingSystemType.FullName;
				string dbValueText = dbValueNode.InnerText;
				// An empty DbValue text is read as null, as well as a Type of "Unknown".
				if((typeNameOfValue != "Unknown") && (dbValueText.Length > 0))
				{
					field.SetDbValue(helper.XmlValueToObject(typeNameOfValue, dbValueText));
				}
				else
				{
					field.SetDbValue(null);
				}
				
				// null flag
				XmlNode isNullNode = fieldsNodes[i].SelectSingleNode(xmlNamespacePrefix + "IsNull", manager);
				// IsNull is applied after the value writes, so those writes cannot overwrite the
				// flag read from the XML.
				field.IsNull = (bool)helper.XmlValueToObject("System.Boolean", isNullNode.InnerText);

				// changed flag
				XmlNode isChangedNode = fieldsNodes[i].SelectSingleNode(xmlNamespacePrefix + "IsChanged", manager);
				field.ForcedChangedWrite((bool)helper.XmlValueToObject("System.Boolean", isChangedNode.InnerText));
			}
		}

		#region Class Property Declarations

		/// <summary>
		/// Gets the allocated array of concrete typed fields. This array is a protected field and therefore not available to customers code. This property is
		/// available in support of expanding the EntityFields object and should be used with caution.
		/// </summary>
		[XmlIgnore]
		protected TField[] WrappedFieldsArray { get { return _entityFields; } }


		/// <summary>
		/// Gets the inheritance info provider used for this field collection.
		/// </summary>
		[XmlIgnore]
		internal IInheritanceInfoProvider InheritanceInfoProviderToUse { get { return this._inheritanceInfoProviderToUse; } }


		/// <summary>
		/// Gets the amount of entity fields contained in this object.
		/// </summary>
		public int Count { get { return _entityFields.Length; } }

	
		/// <summary>
		/// Get the list of primary key fields in this Entity fields collection. Empty if no primary key fields are present. 
		/// </summary>
		public List<TField> PrimaryKeyFields
		{
			get
			{
				// The cache is built on first access and cleared by any change to the pk index
				// list. The returned list is the cache itself, so callers must not change it.
				if(_pkFieldsCached == null)
				{
					_pkFieldsCached = new List<TField>();
					foreach(int pkIndex in _primaryKeyFieldIndexes)
					{
						_pkFieldsCached.Add(_entityFields[pkIndex]);
					}
				}
				return _pkFieldsCached;
			}
		}


		/// <summary>
		/// Gets the Entity field with the index specified. If the index is invalid, an IndexOutOfRangeExecption is thrown
		/// </summary>
		public TField this[int index] 
		{
			get 
			{ 
				if(index < 0 || index >= _entityFields.Length)
				{
					throw new System.IndexOutOfRangeException(string.Format("The specified index '{0}' is not in the range of known indexes", index));
				}
				return _entityFields[index]; 
			}
			set 
			{
				// If the index is invalid, throw IndexOutOfRangeException. We don't expand the array with new cells, because that would create empty cells, which would confuse the collection internals.
				if(index < 0)
				{
					throw new System.IndexOutOfRangeException("The index on which the object should be placed cannot be smaller than 0.");
				}
				if(index >= this._entityFields.Length)
				{
					throw new System.IndexOutOfRangeException("The index on which the object should be placed is outside the specified range of indexes.");
				}
				if(value == null)
				{
					throw new System.ArgumentNullException("value");
				}
				
				// keep the old value, so we can check if we have to update _primaryKeyFieldIndexes
				TField oldValue = _entityFields[index];
				// The lookup is updated only while it is local. On a shared dictionary, adding an
				// alias that is already there would throw and would also affect every other
				// instance of the type.
				if(this._entityFieldIndexesIsLocalCopy)
				{
					// remove the previous entry in the inverse lookup Dictionary at the current index, add a new entry with the new key. 
					if(this[index] != null)
					{
						_entityFieldIndexes.Remove(this[index].Alias);
					}
					// Add throws if another cell already uses this alias.
					_entityFieldIndexes.Add(value.Alias, index);
				}
				_entityFields[index] = value;
				if(this._entityNamesOfFieldsIsLocalCopy)
				{
					this._entityNamesOfFields[value.ContainingObjectName] = null;
				}

				// check if we have to update the _primaryKeyFieldIndexes array. This is only the case
				// if someone wants to set a field on a specific entity. 
				if(value.IsPrimaryKey)
				{
					// The index is added only when this cell changes from non-pk to pk, so putting
					// a pk field over a pk field does not add a duplicate index.
					if(oldValue == null || !oldValue.IsPrimaryKey)
					{
						// value placed is a pk field. Check if the index is already in the collection of pk field indexes. If it's not, we have to add it to the
						// collection. Create a copy first.
						this._primaryKeyFieldIndexes = new List<int>(this._primaryKeyFieldIndexes);
						this._primaryKeyFieldIndexes.Add(index);
						_pkFieldsCached = null;
					}
				}
				else
				{
					// value placed isn't a pk field. Check if we have to remove this index from the pk index list
					if(oldValue != null && oldValue.IsPrimaryKey)
					{
						this._primaryKeyFieldIndexes = new List<int>(this._primaryKeyFieldIndexes);
						this._primaryKeyFieldIndexes.Remove(index);
						_pkFieldsCached = null;
					}
				} 
			} 
		}


		/// <summary>
		/// Gets the entity field for the name specified. If the name isn't known, default(TField) is returned. If the name is empty or null, an ArgumentException is thrown.
		/// </summary>
		public TField this[string name]
		{
			get
			{
				if(String.IsNullOrEmpty(name))
				{
					throw new ArgumentException("Name is empty/null");
				}

				int tempIndex;
				// An unknown name returns null rather than throwing.
				if(_entityFieldIndexes.TryGetValue(name, out tempIndex))
				{
					return this[tempIndex];
				}
				return default(TField);
			}
		}
		

		/// <summary>
		/// Gets boolean value indicating the dirty flag of this collection
		/// </summary>
		public bool IsDirty
		{
			get { return this._isDirty; }
			set { this._isDirty = value; }
		}


		/// <summary>
		/// Gets or sets the state of the entity field collection. 
		/// </summary>
		public EntityState State
		{
			get { return this._state; }
			set { this._state = value; }
		}


		/// <summary>
		/// Gets or sets the editing state for this collection, set by BeginEdit and EndEdit
		/// </summary>
		public bool IsChangedInThisEditCycle
		{
			get { return this._isChangedInThisEditCycle; }
			set { this._isChangedInThisEditCycle = value; }
		}
		#endregion


		#region IList<IEntityFieldCore> Members

		int IList<IEntityFieldCore>.IndexOf(IEntityFieldCore item)
		{
			return IndexOf(item);
		}

		void IList<IEntityFieldCore>.Insert(int index, IEntityFieldCore item)
		{
			Insert(index, item);
		}

		void IList<IEntityFieldCore>.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		IEntityFieldCore IList<IEntityFieldCore>.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// A value that is not a TField becomes null, and the setter then throws
				// ArgumentNullException.
				this[index] = value as TField;
			}
		}

		#endregion

		#region ICollection<IEntityFieldCore> Members

		void ICollection<IEntityFieldCore>.Add(IEntityFieldCore item)
		{
			Add(item);
		}

		void ICollection<IEntityFieldCore>.Clear()
		{
			Clear();
		}

		bool ICollection<IEntityFieldCore>.Contains(IEntityFieldCore item)
		{
			return Contains(item);
		}

		void ICollection<IEntityFieldCore>.CopyTo(IEntityFieldCore[] array, int arrayIndex)
		{
			CopyTo(array, arrayIndex);
		}

		int ICollection<IEntityFieldCore>.Count
		{
			get { return Count; }
		}

		bool ICollection<IEntityFieldCore>.IsReadOnly
		{
			get { return IsReadOnly; }
		}

		bool ICollection<IEntityFieldCore>.Remove(IEntityFieldCore item)
		{
			throw new NotSupportedException("Remove is not supported");
		}

		#endregion

		#region IEnumerable<IEntityFieldCore> Members

		IEnumerator<IEntityFieldCore> IEnumerable<IEntityFieldCore>.GetEnumerator()
		{
			foreach(IEntityFieldCore field in _entityFields)
			{
				yield return field;
			}
		}

		#endregion
		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region IEditableObject Members
		void IEditableObject.EndEdit()
		{
			// Fields are told to finish editing only if something changed in this cycle. Every
			// cell must be occupied.
			if(this._isChangedInThisEditCycle)
			{
				for(int i = 0; i < this._entityFields.Length; i++)
				{
					_entityFields[i].EndEdit();
				}
				this._isChangedInThisEditCycle = false;
			}
		}

		void IEditableObject.CancelEdit()
		{
			if(this._isChangedInThisEditCycle)
			{
				for(int i = 0; i < this._entityFields.Length; i++)
				{
					_entityFields[i].CancelEdit();
				}
				// Restores the collection dirty flag saved in BeginEdit. The cycle flag is left as
				// it is.
				this._isDirty = this._wasDirtyWhenEditStarted;
			}
		}

		void IEditableObject.BeginEdit()
		{
			for(int i = 0; i < this._entityFields.Length; i++)
			{
				_entityFields[i].BeginEdit();
			}
			// Saves the dirty flag so that CancelEdit can restore it, and starts the cycle as
			// unchanged.
			this._wasDirtyWhenEditStarted = this._isDirty;
			this._isChangedInThisEditCycle = false;
		}

		#endregion
		#region IList Members

		/// <summary>
		/// Implementation of IList.Add.
		/// </summary>
		/// <param name="value">The IEntityFieldCore object to add to the collection.</param>
		/// <returns>index where the field was added at</returns>
		public int Add(object value)
		{
			TField field = GeneralUtils.CheckIfInputIsValid<TField>(value, "value", false);
			int index = -1;
			// Finds the first cell of the trailing run of empty cells. For example, with cells [a,
			// null, b, null, null] the index is 3. An empty cell in the middle is never reused.
			for(int i = _entityFields.Length - 1; i >= 0 && _entityFields[i] == null; i--)
			{
				index = i;
			}
			if(index < 0)
			{
				// no empty trailing cell available, expand the array with one cell and use that one.
				Expand(1);
				// After Expand(1), the new last cell is always empty.
				index = _entityFields.Length - 1;
			}
			this.DefineField(field, index);
			return index;
		}


		/// <summary>
		/// Implementation of IList.Clear. Throws a NotSupportedException.
		/// </summary>
		public void Clear()
		{
			throw new NotSupportedException("Clear isn't supported");
		}


		/// <summary>
		/// Determines whether the specified object is contained in this object.
		/// </summary>
		/// <param name="value">The value of the object to find. It should be an IEntityFieldCore object.</param>
		/// <returns>true if the entity field is contained in this collection, false otherwise.</returns>
		public bool Contains(object value)
		{
			return (this.IndexOf(value) >= 0);
		}


		/// <summary>
		/// Implementation for IList.IndexOf.
		/// </summary>
		/// <param name="value">The IEntityFieldCore object of which to return the index for.</param>
		/// <returns>Index where the specified entivity field is placed at. If not found, -1 is returned.</returns>
		public int IndexOf(object value)
		{
			TField toFind = GeneralUtils.CheckIfInputIsValid<TField>(value, "value", false);
			int toReturn;
			// The lookup is by the field's Name, while the dictionary is filled by Alias. A field
			// whose alias differs from its name may therefore not be found.
			if(!this._entityFieldIndexes.TryGetValue(toFind.Name, out toReturn))
			{
				toReturn = -1;
			}
			return toReturn;
		}

	
		/// <summary>
		/// Implementation of IList.Insert. It is not supported.
		/// </summary>
		/// <param name="index">The zero based index at which value should be inserted.</param>
		/// <param name="value">The IEntityFieldCore object to insert into the IList.</param>
		public void Insert(int index, object value)
		{
			throw new NotSupportedException("Insert isn't supported");
		}
		
			
		/// <summary>
		/// Gets a value indicating whether this object uses a fixed size or not.
		/// </summary>
		public bool IsFixedSize { get { return true; } }


		/// <summary>
		/// Gets a value indicating whether this object is read-only or not. Is always false. 
		/// </summary>
		public bool IsReadOnly { get { return false; } }

	
		/// <summary>
		/// Not supported, will throw a NotSupportedException.
		/// </summary>
		/// <param name="value">the IEntityFieldCore object to remove. It's not supported.</param>
		public void Remove(object value)
		{
			throw new NotSupportedException("Remove is not supported");
		}

			/// <summary>
		/// Not supported, will throw a NotSupportedException.
		/// </summary>
		/// <param name="index">zero based index of the IEntityFieldCore object to remove. It's not supported.</param>
		public void RemoveAt(int index)
		{
			throw new NotSupportedException("Remove is not supported");
		}


		/// <summary>
		/// Gets or sets the field at the index specified.
		/// </summary>
		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = GeneralUtils.CheckIfInputIsValid<TField>(value, "Item", false);
			}
		}
		#endregion


		#region ICollection Members

		/// <summary>
		/// Copies the entity fields to the array specified, beginning at the specified index in the array.
		/// </summary>
		/// <param name="array">The Array object that is the destination of the elements copied from the IList object. The Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo(Array array, int index)
		{
			_entityFields.CopyTo(array, index);
		}

		/// <summary>
		/// Gets a boolean value indicating whether access to the IEntityFieldsCore object is synchronized. Is always false. 
		/// </summary>
		public bool IsSynchronized { get { return false; } }


		/// <summary>
		/// gets an object that can be used to synchronize access to the IEntityFieldsCore object. Not supported.
		/// </summary>
		public Object SyncRoot
		{
			get
			{
				throw new NotSupportedException("SyncRoot is not supported");
			}
		}
		#endregion

		#region IEntityFieldsCore Members
		void IEntityFieldsCore.SerializeData(System.Runtime.Serialization.SerializationInfo info)
		{
			info.AddValue("_fieldsData", this.GetFieldsDataArray());
			info.AddValue("_fieldsFlags", this.GetFieldsTrackingFlagsArray());
			info.AddValue("_fieldsState", this.State);
			info.AddValue("_fieldsIsDirty", this.IsDirty);
		}


		void IEntityFieldsCore.DeserializeData(System.Runtime.Serialization.SerializationInfo info)
		{
			object[][] fieldsDataCopy = (object[][])info.GetValue("_fieldsData", typeof(object[][]));
			BitArray fieldsTrackingFlags = (BitArray)info.GetValue("_fieldsFlags", typeof(BitArray));
			// Relies on the array having the same length and order as when it was serialized, with
			// every cell occupied.
			for(int i = 0; i < this.Count; i++)
			{
				this[i].ForcedCurrentValueWrite(fieldsDataCopy[i][0], fieldsDataCopy[i][1]);
				this[i].ForcedChangedWrite(fieldsTrackingFlags[i*2]);
				this[i].ForcedIsNullWrite(fieldsTrackingFlags[(i*2)+1]);
			}

			// IsDirty and State are both only set for the Entity object, not for the fields, which simply store the isdirty flag
			this.State = (EntityState)info.GetValue("_fieldsState", typeof(EntityState));
			this.IsDirty = info.GetBoolean("_fieldsIsDirty");
		}


		void IEntityFieldsCore.Expand(int numberOfNewCells)
		{
			Expand(numberOfNewCells);
		}


		int IEntityFieldsCore.Contract()
		{
			return Contract();
		}


		void IEntityFieldsCore.Compact()
		{
			Compact();
		}


		IEntityFieldsCore IEntityFieldsCore.Clone()
		{
			return CreateDeepClone();
		}
		

		ICollection<string> IEntityFieldsCore.GetEntityNamesOfFields()
		{
			return GetEntityNamesOfFields();
		}


		IEntityFieldsCore IEntityFieldsCore.ShallowClone()
		{
			return CreateShallowClone();
		}


		IEntityFieldsCore IEntityFieldsCore.CloneAsDirty()
		{
			return CreateDeepCloneAsDirty();
		}


		int IEntityFieldsCore.GetHashCode()
		{
			return GetHashCode();
		}


		IEntityFieldCore[] IEntityFieldsCore.GetAsEntityFieldCoreArray()
		{
			return GetAsEntityFieldCoreArray();
		}


		void IEntityFieldsCore.ReadXml(XmlNode fieldsElement)
		{
			ReadXml(fieldsElement);
		}
		

		void IEntityFieldsCore.WriteXml(XmlWriter writer, XmlFormatAspect aspects)
		{
			WriteXml(writer, aspects);
		}


		void IEntityFieldsCore.LinkFields(int superTypeFieldIndex, int subTypeFieldIndex)
		{
			LinkFields(superTypeFieldIndex, subTypeFieldIndex);
		}


		void IEntityFieldsCore.LinkFields()
		{
			LinkFields();
		}


		FieldStateBucket[] IEntityFieldsCore.GetEntityFieldStates()
		{
			return GetEntityFieldStates();
		}


		void IEntityFieldsCore.SetEntityFieldStates(FieldStateBucket[] fieldStates)
		{
			SetEntityFieldStates(fieldStates);
		}


		bool IEntityFieldsCore.IsDirty
		{
			get
			{
				return this.IsDirty;
			}
			set
			{
				this.IsDirty = value;
			}
		}


		IEntityFieldCore IEntityFieldsCore.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = value as TField;
			}
		}


		IEntityFieldCore IEntityFieldsCore.this[string name]
		{
			get
			{
				return this[name];
			}
		}


		/// <summary>
		/// Gets the definitions of the primary key fields.
		/// </summary>
		public List<IFieldInfo> PrimaryKeyFieldInfos
		{
			get { return this.PrimaryKeyFields.ConvertAll(f => f.FieldInfo); }
		}


		System.Collections.IList IEntityFieldsCore.PrimaryKeyFields
		{
			get
			{
				return this.PrimaryKeyFields;
			}
		}


		BRINENOR.EldeRia.Pro.ORMSupportClasses.EntityState IEntityFieldsCore.State
		{
			get
			{
				return this.State;
			}
			set
			{
				this.State = value;
			}
		}


		bool IEntityFieldsCore.IsChangedInThisEditCycle
		{
			get
			{
				return this.IsChangedInThisEditCycle;
			}
			set
			{
				this.IsChangedInThisEditCycle = value;
			}
		}


		int IEntityFieldsCore.Count
		{
			get { return this.Count; }
		}
		#endregion

	}
}
