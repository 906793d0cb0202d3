using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Part of the entity core class which contains the static meta data base class used by generated entity classes.
	/// </summary>
	public partial class EntityCore<TFields>
	{
		#region Class EntityStaticMetaData
		/// <summary>
		/// Base class for EntityStaticMetaData. Should be extended by the generated classes.
		/// </summary>
		protected class EntityStaticMetaDataBase
		{
			#region Members
			/// <summary>
			/// Registration tables filled once by generated code, keyed by navigator name; a
			/// navigator appears in exactly one of the three metadata tables.
			/// </summary>
			private Dictionary<string, SingleInstanceNavigatorMetaData> _singleInstanceNavigators = new Dictionary<string, SingleInstanceNavigatorMetaData>();
			private Dictionary<string, MultiInstanceNavigatorMetaData> _multiInstanceNavigators = new Dictionary<string, MultiInstanceNavigatorMetaData>();
			private Dictionary<string, ManyToManyNavigatorMetaData> _manyToManyNavigators = new Dictionary<string, ManyToManyNavigatorMetaData>();
			private Dictionary<string, RelationType> _relationTypePerNavigator = new Dictionary<string, RelationType>();
			private List<string> _registeredNavigators = new List<string>();
			/// <summary>
			/// An FK field can map to several navigators, for example two relations over the same
			/// field.
			/// </summary>
			private MultiValueDictionary<int, string> _navigatorPerFkFieldIndex = new MultiValueDictionary<int, string>();
			private string _entityName = string.Empty;

			private InheritanceHierarchyType _hierarchyType;
			private bool _isSubType;
			private bool _isUpdateOnlyEntity;
			private bool _hasRelationshipDirectlyWithSelf;
			private int _entityTypeValue;
			private Type _containingEntityType;
			private Type _entityFactoryType;
			#endregion
			
			#region Initialization code
			/// <summary>
			/// Sets the entity core info.
			/// </summary>
			/// <param name="entityName">Name of the entity.</param>
			/// <param name="hierarchyType">Type of the hierarchy.</param>
			/// <param name="isSubType">if set to <c>true</c> [is sub type].</param>
			/// <param name="entityTypeEnumValue">The entity type number.</param>
			/// <param name="containingEntityType">Type of the containing entity.</param>
			/// <param name="entityFactoryType">Type of the entity factory.</param>
			/// <param name="isUpdateOnlyEntity">if set to <c>true</c> [is update only entity].</param>
			public void SetEntityCoreInfo(string entityName, InheritanceHierarchyType hierarchyType, bool isSubType, int entityTypeEnumValue, Type containingEntityType, Type entityFactoryType, bool isUpdateOnlyEntity)
			{
				ArgumentVerifier.CantBeNullOrEmpty(entityName, "entityName");
				this._entityName = entityName;
				this._hierarchyType = hierarchyType;
				this._isSubType = isSubType;
				this._entityTypeValue = entityTypeEnumValue;
				this._containingEntityType = containingEntityType;
				this._entityFactoryType = entityFactoryType;
				this._isUpdateOnlyEntity = isUpdateOnlyEntity;
				// The self-relation flag starts false and is only ever OR-ed in by later navigator
				// registrations.
				_hasRelationshipDirectlyWithSelf = false;
			}
			#endregion
			
			#region Relations handling
			/// <summary>
			/// Gets the relations for the navigator specified.
			/// </summary>
			/// <param name="navigator">The navigator.</param>
			/// <returns>RelationCollection with the relations for this navigator</returns>
			public RelationCollection GetRelationsForNavigator(string navigator)
			{
				RelationCollection toReturn = new RelationCollection();
				RelationType? relationType = GetRelationTypeForNavigator(navigator);
				if(relationType == null)
				{
					return toReturn;
				}
				switch(relationType.Value)
				{
					case RelationType.ManyToMany:
						ManyToManyNavigatorMetaData manyToManyMetaData = GetManyToManyMetaDataForNavigator(navigator);
						// A many-to-many navigator expands into two relations through the
						// intermediate entity, with aliases linking them.
						toReturn.Add(manyToManyMetaData.RelationshipCreatorFunc(), manyToManyMetaData.AliasStartEntity, manyToManyMetaData.AliasIntermediateEntity, JoinHint.None);
						toReturn.Add(manyToManyMetaData.SecondRelationshipCreatorFunc(), manyToManyMetaData.AliasIntermediateEntity, string.Empty, JoinHint.None);
						break;
					case RelationType.OneToOne:
					case RelationType.ManyToOne:
						toReturn.Add(GetSingleInstanceMetaDataForNavigator(navigator).RelationshipCreatorFunc());
						break;
					case RelationType.OneToMany:
						toReturn.Add(GetMultiInstanceMetaDataForNavigator(navigator).RelationshipCreatorFunc());
						break;
				}

				return toReturn;
			}
			#endregion
			
			#region Prefetch Path handling
			/// <summary>
			/// Fills and returns the prefetch path element for this navigator
			/// </summary>
			/// <param name="navigator">the navigator for which the prefetch path element has to be returned</param>
			/// <param name="collection">The collection which will be used as the container for entities referenced by this prefetch path element.</param>
			/// <returns>IPrefetchPathElement2 implementing object which is the prefetch path selection for this element. This object can be used to create a (multi-hop)
			/// prefetch path to be executed all at once (so no seperate function calls for each fetch)</returns>
			public IPrefetchPathElement2 GetPrefetchPathElement(string navigator, IEntityCollection2 collection)
			{
				IPrefetchPathElement2 prefetchPathElement = null;
				RelationType? relationType = GetRelationTypeForNavigator(navigator);
				if(relationType == null)
				{
					return prefetchPathElement;
				}

				switch(relationType.Value)
				{
					case RelationType.ManyToMany:
						ManyToManyNavigatorMetaData manyToManyMetaData = GetManyToManyMetaDataForNavigator(navigator);
						IEntityRelation intermediateRelation = manyToManyMetaData.RelationshipCreatorFunc();
						// use the second alias in the relation. 
						intermediateRelation.SetAliases(string.Empty, manyToManyMetaData.AliasIntermediateEntity);
						prefetchPathElement = new PrefetchPathElement2(collection, intermediateRelation,
																	   this._entityTypeValue, manyToManyMetaData.RelatedEntityEnumTypeValue, 0,
																	   null, null, this.GetRelationsForNavigator(navigator), null, navigator, relationType.Value);
						break;
					case RelationType.OneToMany:
						MultiInstanceNavigatorMetaData navigatorMetaData = GetMultiInstanceMetaDataForNavigator(navigator);
						prefetchPathElement = new PrefetchPathElement2(collection, navigatorMetaData.RelationshipCreatorFunc(),
																	   this._entityTypeValue, navigatorMetaData.RelatedEntityEnumTypeValue, 0,
																	   null, null, null, null, navigator, relationType.Value);
						break;
					case RelationType.OneToOne:
					case RelationType.ManyToOne:
						SingleInstanceNavigatorMetaData singleInstanceMetaData = GetSingleInstanceMetaDataForNavigator(navigator);
						prefetchPathElement = new PrefetchPathElement2(collection, singleInstanceMetaData.RelationshipCreatorFunc(),
																	   this._entityTypeValue, singleInstanceMetaData.RelatedEntityEnumTypeValue, 0,
																	   null, null, null, null, navigator, relationType.Value);
						break;
				}
				return prefetchPathElement;
			}			

			
			/// <summary>
			/// Fills and returns the prefetch path element for this navigator
			/// </summary>
			/// <param name="navigator">the navigator for which the prefetch path element has to be returned</param>
			/// <param name="collection">The collection which will be used as the container for entities referenced by this prefetch path element.</param>
			/// <returns>IPrefetchPathElement implementing object which is the prefetch path selection for this element. This object can be used to create a (multi-hop)
			/// prefetch path to be executed all at once (so no seperate function calls for each fetch)</returns>
			public IPrefetchPathElement GetPrefetchPathElement(string navigator, IEntityCollection collection)
			{
				IPrefetchPathElement prefetchPathElement = null;
				RelationType? relationType = GetRelationTypeForNavigator(navigator);
				if(relationType == null)
				{
					return prefetchPathElement;
				}

				switch(relationType.Value)
				{
					case RelationType.ManyToMany:
						ManyToManyNavigatorMetaData manyToManyMetaData = GetManyToManyMetaDataForNavigator(navigator);
						IEntityRelation intermediateRelation = manyToManyMetaData.RelationshipCreatorFunc();
						// use the second alias in the relation. 
						intermediateRelation.SetAliases(string.Empty, manyToManyMetaData.AliasIntermediateEntity);
						prefetchPathElement = new PrefetchPathElement(collection, intermediateRelation,
																	   this._entityTypeValue, manyToManyMetaData.RelatedEntityEnumTypeValue, 0,
																	   null, null, this.GetRelationsForNavigator(navigator), navigator, relationType.Value);
						break;
					case RelationType.OneToMany:
						MultiInstanceNavigatorMetaData navigatorMetaData = GetMultiInstanceMetaDataForNavigator(navigator);
						prefetchPathElement = new PrefetchPathElement(collection, navigatorMetaData.RelationshipCreatorFunc(),
																	   this._entityTypeValue, navigatorMetaData.RelatedEntityEnumTypeValue, 0,
																	   null, null, null, navigator, relationType.Value);
						break;
					case RelationType.OneToOne:
					case RelationType.ManyToOne:
						SingleInstanceNavigatorMetaData singleInstanceMetaData = GetSingleInstanceMetaDataForNavigator(navigator);
						prefetchPathElement = new PrefetchPathElement(collection, singleInstanceMetaData.RelationshipCreatorFunc(),
																	   this._entityTypeValue, singleInstanceMetaData.RelatedEntityEnumTypeValue, 0,
																	   null, null, null, navigator, relationType.Value);
						break;
				}
				return prefetchPathElement;
			}			
			#endregion

			protected void AddNavigatorMetaData<TContaining, TRelated>(string navigator, string navigatorInRelatedEntity, 
				Action<TContaining, TRelated> memberSetterFunc,
				Func<TContaining, TRelated> memberGetterFunc,
				Action<TContaining, TRelated> propertySetterFunc, 
				IEntityRelation staticRelationship, Func<IEntityRelation> relationshipCreatorFunc,
				string[] forfFieldNames, int[] fkFieldIndices,
				Func<TContaining, PropertyChangedEventHandler> forfPropertyChangedHandlerFunc, 
				bool containingIsOnPkSide, int relatedEntityEnumTypeValue) 		
				where TContaining : IEntityCore
				where TRelated: IEntityCore
			{
				SingleInstanceNavigatorMetaData data = new SingleInstanceNavigatorMetaData
				{
					MemberGetterFunc = a => memberGetterFunc((TContaining)a),
					MemberSetterFunc = (a, b) => memberSetterFunc((TContaining)a, (TRelated)b),
					PropertySetterFunc = (a, b) => propertySetterFunc((TContaining)a, (TRelated)b),
					NavigatorName = navigator,
					NavigatorNameInRelatedEntity = navigatorInRelatedEntity,
					FkFieldIndices = fkFieldIndices ?? new int[0],
					RelationshipCreatorFunc = relationshipCreatorFunc,
					StaticRelationship = staticRelationship,
					ForfFieldNames = forfFieldNames,
					IsOnPkSide = containingIsOnPkSide,
					TypeOfRelatedEntity = typeof(TRelated),
					RelatedEntityEnumTypeValue = relatedEntityEnumTypeValue
				};
				if(forfPropertyChangedHandlerFunc != null)
				{
					data.ForfPropertyChangedHandlerFunc = a => forfPropertyChangedHandlerFunc((TContaining)a);
				}
				// Registering the same navigator again replaces its metadata but adds its name to
				// the list a second time.
				_singleInstanceNavigators[navigator] = data;
				_relationTypePerNavigator[navigator] = staticRelationship.TypeOfRelation;
				_registeredNavigators.Add(navigator);
				if(fkFieldIndices != null)
				{
					for(int i = 0; i < fkFieldIndices.Length; i++)
					{
						// A null index array leaves the navigator unreachable from FK field
						// changes, while FkFieldIndices itself is set to empty for desetup.
						_navigatorPerFkFieldIndex.Add(fkFieldIndices[i], navigator);
					}
				}

				// Only the first field pair is compared, so a relation is treated as
				// self-referencing when both ends use this entity's name.
				_hasRelationshipDirectlyWithSelf |=
					staticRelationship.GetFKEntityFieldCore(0).ActualContainingObjectName == _entityName &&
					staticRelationship.GetPKEntityFieldCore(0).ActualContainingObjectName == _entityName;
			}


			protected void AddNavigatorMetaData<TContaining, TCollection>(string navigator, Func<TContaining, IEntityCollectionCore> memberGetterFunc, Action<TContaining, TCollection> memberSetterFunc,
				Func<TContaining, IEntityCollectionCore> propertyGetterFunc, Func<IEntityRelation> relationshipCreatorFunc, Func<IEntityRelation> secondRelationshipCreatorFunc,
				string aliasStartEntity, string aliasIntermediateEntity, Type typeOfRelatedEntity, int relatedEntityEnumTypeValue) where TContaining : IEntityCore
			{
				_manyToManyNavigators[navigator] = new ManyToManyNavigatorMetaData
				{
					NavigatorName = navigator,
					MemberGetterFunc = a=> memberGetterFunc((TContaining)a),
					MemberSetterFunc = (a, b) => memberSetterFunc((TContaining)a, (TCollection)b), 
					PropertyGetterFunc = a=> propertyGetterFunc((TContaining)a),
					RelationshipCreatorFunc = relationshipCreatorFunc,
					SecondRelationshipCreatorFunc = secondRelationshipCreatorFunc,
					AliasIntermediateEntity = aliasIntermediateEntity,
					AliasStartEntity = aliasStartEntity,
					TypeOfRelatedEntity = typeOfRelatedEntity,
					RelatedEntityEnumTypeValue = relatedEntityEnumTypeValue
				};
				// Many-to-many navigators are kept separate from one-to-many ones, but
				// GetMultiInstanceMetaDataForNavigator falls back to them.
				_relationTypePerNavigator[navigator] = RelationType.ManyToMany;
				_registeredNavigators.Add(navigator);
			}


			protected void AddNavigatorMetaData<TContaining, TCollection>(string navigator, Func<TContaining, IEntityCollectionCore> memberGetterFunc, Action<TContaining, TCollection> memberSetterFunc,
				Func<TContaining, IEntityCollectionCore> propertyGetterFunc, Func<IEntityRelation> relationshipCreatorFunc, Type typeOfRelatedEntity, int relatedEntityEnumTypeValue) where TContaining : IEntityCore
			{
				_multiInstanceNavigators[navigator] = new MultiInstanceNavigatorMetaData
				{
					NavigatorName = navigator,
					MemberGetterFunc = a => memberGetterFunc((TContaining)a),
					MemberSetterFunc = (a, b) => memberSetterFunc((TContaining)a, (TCollection)b), 
					PropertyGetterFunc = a => propertyGetterFunc((TContaining)a),
					RelationshipCreatorFunc = relationshipCreatorFunc,
					TypeOfRelatedEntity = typeOfRelatedEntity,
					RelatedEntityEnumTypeValue = relatedEntityEnumTypeValue
				};
				_relationTypePerNavigator[navigator] = RelationType.OneToMany;
				_registeredNavigators.Add(navigator);
				var relation = relationshipCreatorFunc();
				_hasRelationshipDirectlyWithSelf |=
					relation.GetFKEntityFieldCore(0).ActualContainingObjectName == _entityName &&
					relation.GetPKEntityFieldCore(0).ActualContainingObjectName == _entityName;
			}


			public List<IEntityRelation> GetAllRelations()
			{
				List<IEntityRelation> toReturn = new List<IEntityRelation>();
				// Many-to-many relations are not included in this list.
				foreach(var singleInstance in _singleInstanceNavigators.Values)
				{
					toReturn.Add(singleInstance.RelationshipCreatorFunc());
				}

				foreach(var multiInstance in _multiInstanceNavigators.Values)
				{
					toReturn.Add(multiInstance.RelationshipCreatorFunc());
				}
				
				return toReturn;
			}


			internal SingleInstanceNavigatorMetaData GetSingleInstanceMetaDataForNavigator(string navigator)
			{
				// GetValue is expected to return null for an unknown navigator, which callers such
				// as CheckIfNavigatorIsOneSided test for.
				return _singleInstanceNavigators.GetValue(navigator);
			}


			internal MultiInstanceNavigatorMetaData GetMultiInstanceMetaDataForNavigator(string navigator)
			{
				return (_multiInstanceNavigators.GetValue(navigator) ?? _manyToManyNavigators.GetValue(navigator));
			}


			internal ManyToManyNavigatorMetaData GetManyToManyMetaDataForNavigator(string navigator)
			{
				return _manyToManyNavigators.GetValue(navigator);
			}


			/// <summary>
			/// Gets the type of the relation for the indicated navigator
			/// </summary>
			/// <param name="navigator">The navigator.</param>
			/// <returns></returns>
			internal RelationType? GetRelationTypeForNavigator(string navigator)
			{
				RelationType toReturn;
				if(!_relationTypePerNavigator.TryGetValue(navigator, out  toReturn))
				{
					return null;
				}
				return toReturn;
			}


			internal IEnumerable<string> GetAllNavigatorsOfRelationType(RelationType typeOfRelation)
			{
				// The result is lazy, so it reflects the registrations at the time it is
				// enumerated.
				return _relationTypePerNavigator.Where(kvp => kvp.Value == typeOfRelation).Select(kvp => kvp.Key);
			}


			internal HashSet<string> GetNavigatorsForFkFieldIndex(int fkFieldIndex)
			{
				// May return null when no navigator uses the field; callers check for null and for
				// an empty set.
				return _navigatorPerFkFieldIndex.GetValues(fkFieldIndex, false);
			}


			/// <summary>
			/// Gets the total number of one-sided navigators.
			/// </summary>
			/// <returns>Total number of one sided navigators in this staticmetadata object</returns>
			internal int GetTotalNumberOfOneSidedNavigators()
			{
				// A one-sided navigator has no matching navigator in the related entity.
				return _singleInstanceNavigators.Count(e => string.IsNullOrEmpty(e.Value.NavigatorNameInRelatedEntity));
			}

			
			/// <summary>
			/// Gets the total number of single instance navigators.
			/// </summary>
			/// <returns>Total number of single instance navigators in this staticmetadata object</returns>
			internal int GetTotalNumberOfSingleInstanceNavigators()
			{
				return _relationTypePerNavigator.Count(kvp => kvp.Value == RelationType.ManyToOne || kvp.Value == RelationType.OneToOne);
			}


			/// <summary>
			/// Gets the total number of navigators.
			/// </summary>
			/// <returns>Total number of navigators in this object static metadata object</returns>
			internal int GetTotalNumberOfNavigators()
			{
				return _relationTypePerNavigator.Count;
			}


			/// <summary>
			/// Checks if the navigator is a one-sided single instance navigator.
			/// </summary>
			/// <param name="navigator">The navigator.</param>
			/// <returns>true if the navigator is one-sided</returns>
			internal bool CheckIfNavigatorIsOneSided(string navigator)
			{
				var meta = GetSingleInstanceMetaDataForNavigator(navigator);
				return (meta != null) && string.IsNullOrEmpty(meta.NavigatorNameInRelatedEntity);
			}


			/// <summary>
			/// Gets all registered navigators.
			/// </summary>
			/// <returns></returns>
			internal List<string> GetAllRegisteredNavigators()
			{
				// The internal list itself is returned, so callers must not change it.
				return _registeredNavigators;
			}

			#region class properties
			/// <summary>
			/// Gets the name of the entity.
			/// </summary>
			internal string EntityName
			{
				get{ return _entityName;}
			}

			/// <summary>
			/// Gets the type of the hierarchy.
			/// </summary>
			internal InheritanceHierarchyType HierarchyType
			{
				get { return _hierarchyType; }
			}

			/// <summary>
			/// Gets a value indicating whether this instance is sub type.
			/// </summary>
			/// <value>
			/// 	<c>true</c> if this instance is sub type; otherwise, <c>false</c>.
			/// </value>
			internal bool IsSubType
			{
				get { return _isSubType; }
			}

			/// <summary>
			/// Gets a value indicating whether this instance has relationship directly with self.
			/// </summary>
			/// <value>
			/// 	<c>true</c> if this instance has relationship directly with self; otherwise, <c>false</c>.
			/// </value>
			internal bool HasRelationshipDirectlyWithSelf
			{
				get { return _hasRelationshipDirectlyWithSelf; }
			}

			/// <summary>
			/// Gets a value indicating whether this instance is updateonly entity.
			/// </summary>
			/// <value>
			/// 	<c>true</c> if this instance is update only entity; otherwise, <c>false</c>.
			/// </value>
			internal bool IsUpdateOnlyEntity
			{
				get { return _isUpdateOnlyEntity; }
			}

			/// <summary>
			/// Gets the type of the entity.
			/// </summary>
			internal int EntityTypeValue
			{
				get { return _entityTypeValue; }
			}

			/// <summary>
			/// Gets the type of the containing entity.
			/// </summary>
			internal Type ContainingEntityType
			{
				get { return _containingEntityType; }
			}

			/// <summary>
			/// Gets the type of the entity factory.
			/// </summary>
			internal Type EntityFactoryType
			{
				get { return _entityFactoryType; }
			}
			#endregion
		}
		#endregion
	}
}
