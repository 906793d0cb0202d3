using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Generated base class for the EntityRelation with dynamic semantics, which implements all requirement functionality. 
	/// </summary>
	[Serializable]
	public abstract class DynamicRelationBase : IDynamicRelation
	{
		#region Class Member Declarations
		private IInheritanceInfo _leftOperandInheritanceInfo, _rightOperandInheritanceInfo;
        private string _aliasLeftOperand, _aliasRightOperand;
		private IPredicate _onClause;
		private object _leftOperand, _rightOperand;
		private IFieldPersistenceInfo _leftOperandPersistenceInfo, _rightOperandPersistenceInfo;
		private bool _leftOperandIsDerivedTable, _rightOperandIsDerivedTable;
		private bool _enableArtificialAliasing;
        private JoinHint _joinType;
		#endregion

		/// <summary>
		/// Inits the class
		/// </summary>
        /// <param name="joinType">The kind of join to use.</param>
		/// <param name="aliasLeftOperand">The alias left operand.</param>
		/// <param name="aliasRightOperand">The alias right operand.</param>
		/// <param name="onClause">The on clause.</param>
		/// <param name="leftOperand">The left operand.</param>
		/// <param name="rightOperand">The right operand.</param>
		protected void InitClass(JoinHint joinType, string aliasLeftOperand, string aliasRightOperand, IPredicate onClause, object leftOperand, object rightOperand)
		{
            // Artificial aliasing starts off and is only turned on through the toggle call made
            // for target per entity hierarchies.
            _enableArtificialAliasing = false;
            _aliasLeftOperand = aliasLeftOperand;
            _aliasRightOperand = aliasRightOperand;
            _onClause = onClause;
		    
		    // The operands are set before the checks below, because those checks read the resolved
		    // right operand and the derived table flag that these calls fill in.
		    SetLeftOperand(leftOperand);
		    SetRightOperand(rightOperand);

            _joinType = joinType;

            // A relation with a right operand but no join kind is treated as an inner join. With
            // no right operand the join kind is left as given.
            if(joinType == JoinHint.None && rightOperand != null)
            {
                _joinType = JoinHint.Inner;
            }

            // Every join except a cross join needs an ON clause once a right operand exists.
            if (_joinType != JoinHint.Cross && onClause == null && _rightOperand!=null)
            {
                throw new ArgumentNullException("onClause", "onClause can't be null");
            }

            // Only a derived table may stand alone as the left operand with nothing joined to it.
            if (_rightOperand == null && !_leftOperandIsDerivedTable)
            {
                throw new ArgumentNullException("rightOperand", "rightOperand can't be null if the left operand isn't a DerivedTableDefinition");
            }
		}


        /// <summary>
        /// Sets a specific field persistence info object for the left operand (so the left operand doesn't have to be
        /// an IEntityField object but can be a normal IEntityFieldCore object and yet be mapped to an actual field inside
        /// an entity.
        /// </summary>
        /// <param name="persistenceInfo">The persistence info.</param>
        /// <remarks>The passed in persistenceInfo object is stored by reference in the class so normally the object isn't stored
        /// by value. Caller has to clone the object first if it needs to store the object separately. This however is the
        /// responsible for the caller of this method: the caller should pass in a cloned persistence info object.</remarks>
        public void SetLeftOperandPersistenceInfo(IFieldPersistenceInfo persistenceInfo)
        {
            _leftOperandPersistenceInfo = persistenceInfo;
        }


        /// <summary>
        /// Sets a specific field persistence info object for the right operand (so the right operand doesn't have to be
        /// an IEntityField object but can be a normal IEntityFieldCore object and yet be mapped to an actual field inside
        /// an entity.
        /// </summary>
        /// <param name="persistenceInfo">The persistence info.</param>
        /// <remarks>The passed in persistenceInfo object is stored by reference in the class so normally the object isn't stored
        /// by value. Caller has to clone the object first if it needs to store the object separately. This however is the
        /// responsible for the caller of this method: the caller should pass in a cloned persistence info object.</remarks>
        public void SetRightOperandPersistenceInfo(IFieldPersistenceInfo persistenceInfo)
        {
            _rightOperandPersistenceInfo = persistenceInfo;
        }


		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		internal DynamicRelationBase Clone()
		{
			// The copy is shallow: operands, ON clause, persistence info and inheritance info are
			// shared with the original.
			return (DynamicRelationBase)this.MemberwiseClone();
		}
        
		/// <summary>
		/// Sets the left operand.
		/// </summary>
		/// <param name="operand">The operand.</param>
		internal void SetLeftOperand(object operand)
		{
			_leftOperand = operand;
			// A derived table is stored as is. Any other operand is reduced to a field, and its
			// inheritance info is read at the same time.
			_leftOperandIsDerivedTable = (operand is DerivedTableDefinition);
			if(!_leftOperandIsDerivedTable)
			{
				// This call can also overwrite the left persistence info when the operand resolves
				// to an IEntityField, so a value set earlier through SetLeftOperandPersistenceInfo
				// is replaced.
				_leftOperand = GetOperandData(_leftOperand, true, out _leftOperandInheritanceInfo);
			}
        }

		/// <summary>
		/// Sets the right operand.
		/// </summary>
		/// <param name="operand">The operand.</param>
		internal void SetRightOperand(object operand)
		{
			_rightOperand = operand;
			_rightOperandIsDerivedTable = (operand is DerivedTableDefinition);
			if(!_rightOperandIsDerivedTable)
			{
				// This call can also overwrite the right persistence info when the operand
				// resolves to an IEntityField.
				_rightOperand = GetOperandData(_rightOperand, false, out _rightOperandInheritanceInfo);
			}
		}

		/// <summary>
		/// Used for target per entity hierarchies with TargetPerEntity aliasing semantics. Used to possibly toggle artificial aliasing
		/// inside all relations inside the inheritanceinfo path so all relations needed to construct the query all have the same
		/// artificial aliases for the same instance.
		/// </summary>
		/// <param name="enable">if set to true, the artificial aliasing in all relations needed are enabled, otherwise disabled.</param>
		void IRelation.ToggleArtificialAliasingForTargetPerEntityRelations(bool enable)
        {
			// The flag is stored here and also passed along every relation on both operands' paths
			// to the hierarchy root, so one instance gets the same artificial alias in all of
			// them.
			_enableArtificialAliasing = enable;
			ToggleArtificialAliasingForTargetPerEntityRelations(enable, _leftOperandInheritanceInfo);
			ToggleArtificialAliasingForTargetPerEntityRelations(enable, _rightOperandInheritanceInfo);
		}


		/// <summary>
		/// Gets a multivalued hashtable with as the key the object alias found in this relation and as the value the set of type
		/// names used in this relation for that alias. Used with the QueryFactory to be able to determine what inheritance filters
		/// are needed to be applied.
		/// </summary>
		/// <param name="entityNamesPerAlias">Multivalued hashtable which is filled with the aliases found in this relation and the 
		/// entity type names belonging to them</param>
		/// <param name="artificialAliasPerEntity">Dictionary with string value pairs, which hold an reference to the artificial alias per entity
		/// used. When the collection returned is filled with entitytypenames, usually the artificial alias should be added in a new entry
		/// to the generated FROM clause because here is where it refers to: the FROM clause is the place where the aliases in the SQL string
		/// occur</param>
		void IRelation.GetUsedEntityTypeNamesAndAliases(MultiValueHashtable<string, string> entityNamesPerAlias, System.Collections.Generic.Dictionary<string, string> artificialAliasPerEntity)
		{
			// determine alias for left operand first
			string alias = AliasLeftOperand;
			// Operands with an empty alias are left out of the map entirely.
			if(alias.Length > 0)
			{
				// add left operand info
				if(!LeftOperandIsDerivedTable)
				{
					if(LeftOperandInheritanceInfo != null)
					{
						// For an inheritance operand, every entity name on the path to the
						// hierarchy root is listed under the alias, so the matching type filters
						// can be applied.
						entityNamesPerAlias.Add(alias, InheritanceInfoProviderBase.GetListOfEntityNamesOnHierarchyPath(LeftOperandInheritanceInfo));
						// Only an artificial alias is recorded per entity, so it can be added as
						// its own entry in the generated FROM clause.
						if(CheckifAliasIsArtificial(true))
						{
							artificialAliasPerEntity[((IEntityFieldCore)LeftOperand).ActualContainingObjectName] = alias;
						}
					}
					else
					{
						// not an inheritance operand, just add the left operand objectname
						entityNamesPerAlias.Add(alias, ((IEntityFieldCore)LeftOperand).ContainingObjectName);
					}
				}
				else
				{
					// Derived tables have no entity name, so a fixed marker is listed under their
					// alias instead.
					entityNamesPerAlias.Add(alias, "_derivedTable");
				}
			}
			// repeat for right operand
			alias = AliasRightOperand;
			if(alias.Length > 0)
			{
				// add right operand info
				if(!RightOperandIsDerivedTable)
				{
					// The right operand is null when a derived table stands alone, and then there
					// is nothing to add.
					if(RightOperand != null)
					{
						if(RightOperandInheritanceInfo != null)
						{
							entityNamesPerAlias.Add(alias, InheritanceInfoProviderBase.GetListOfEntityNamesOnHierarchyPath(RightOperandInheritanceInfo));
							if(CheckifAliasIsArtificial(false))
							{
								artificialAliasPerEntity[((IEntityFieldCore)RightOperand).ActualContainingObjectName] = alias;
							}
						}
						else
						{
							// not an inheritance operand, just add the right operand objectname
							entityNamesPerAlias.Add(alias, ((IEntityFieldCore)RightOperand).ContainingObjectName);
						}
					}
				}
				else
				{
					entityNamesPerAlias.Add(alias, "_derivedTable");
				}
			}
		}
        
		/// <summary>
		/// Gets a value indicating whether the path element which is represented by left operand is the PK side of this relation.
		/// </summary>
		/// <value><c>true</c> if the left operand is the pk side; otherwise, <c>false</c>.</value>
		bool IRelation.StartElementIsPkSide
		{
			// The left operand is always reported as the primary key side, whatever the operands
			// are.
			get {return true;}
		}

		#region Private methods
		/// <summary>
		/// Checks if the alias of the specified operand is an artificial alias or not
		/// </summary>
		/// <param name="leftOperand">if set to <c>true</c> [left operand].</param>
		/// <returns></returns>
		private bool CheckifAliasIsArtificial(bool leftOperand)
		{
			// Artificial aliases are used only when aliasing was switched on, the operand is not a
			// derived table, it is in a target per entity hierarchy, and no explicit alias was
			// given.
			if(!this._enableArtificialAliasing)
			{
				return false;
			}
			bool retval = false;
			if(leftOperand)
			{
				if(this.LeftOperandIsDerivedTable)
				{
					return false;
				}
				if((this.LeftOperandInheritanceInfo != null) && (this.LeftOperandInheritanceInfo.HierarchyType == InheritanceHierarchyType.TargetPerEntity))
				{
					// An explicit alias given by the caller always takes precedence over an
					// artificial one.
					retval = (_aliasLeftOperand.Length <= 0);
				}
			}
			else
			{
				if(this.RightOperandIsDerivedTable)
				{
					return false;
				}
				if((this.RightOperandInheritanceInfo != null) && (this.RightOperandInheritanceInfo.HierarchyType == InheritanceHierarchyType.TargetPerEntity))
				{
					retval = (_aliasRightOperand.Length <= 0);
				}
			}
			return retval;
		}


		/// <summary>
		/// Gets the operand data of the operand passed in. It determines the passed in operand type,
		/// the containing object (or if an inheritance hierarchy is followed, its coupled entity)
		/// and the inheritance info.
		/// </summary>
		/// <param name="operand">The operand.</param>
		/// <param name="isLeftOperand">if set to true, operand is used as left operand.</param>
		/// <param name="inheritanceInfo">The inheritance info.</param>
		/// <returns>The EntityField, if the operand was an EntityField,
		/// otherwise the last field of the operand passed in</returns>
		/// <exception cref="ArgumentException">When operand isn't a field or an entity</exception>
		private IEntityFieldCore GetOperandData(object operand, bool isLeftOperand, out IInheritanceInfo inheritanceInfo)
		{
			inheritanceInfo = null;
			// A null operand gives a null field and no inheritance info. This is the case of a
			// right operand left out next to a derived table.
			if(operand == null)
			{
				return null;
			}

			string containingElementName;
			IEntityFieldCore toReturn;

			// determine type of the operand
			if(operand is DerivedTableDefinition)
			{
				return null;
			}
			else if(operand is IEntityFieldCore)
			{
				toReturn = (IEntityFieldCore)operand;
				containingElementName = toReturn.ActualContainingObjectName;
			}
			else if(operand is IEntity)
			{
				IEntity entity = (IEntity)operand;
				containingElementName = entity.EldeRiaProEntityName;
				// An entity operand stands for its last field, which is used only to find the
				// containing object and the persistence info. An entity with no fields makes the
				// index -1.
				int j = entity.Fields.Count - 1;
				toReturn = entity.Fields[j];
			}
			else if(operand is IEntity2)
			{
				IEntity2 entity = (IEntity2)operand;
				containingElementName = entity.EldeRiaProEntityName;
			    int j = entity.Fields.Count - 1;
			    toReturn = entity.Fields[j];
			}
			else
			{
				// Operands must be a derived table, a field, or an entity of either kind; anything
				// else is rejected.
				throw new ArgumentException("operand isn't an entity", "operand");
			}

            // store persistence info for operand if it's an IEntityField
            if((toReturn != null) && (toReturn is IEntityField))
            {
                if(isLeftOperand)
                {
                    _leftOperandPersistenceInfo = (IFieldPersistenceInfo)toReturn;
                }
                else
                {
                    _rightOperandPersistenceInfo = (IFieldPersistenceInfo)toReturn;
                }
            }
			// The inheritance info is looked up by the containing object name, and the side is
			// passed along as well.
			inheritanceInfo = this.GetInheritanceProvider().GetInheritanceInfo(containingElementName, isLeftOperand);

			return toReturn;
		}


        /// <summary>
        /// Gets the inheritance provider.
        /// </summary>
        /// <returns>A generated InheritanceInfoProvider instance containing the 
        /// inheritance hierarchies used in entity model for which this relation was generated.</returns>
        protected abstract IInheritanceInfoProvider GetInheritanceProvider();


		/// <summary>
		/// Determines either the alias of the left operand or the right operand
		/// </summary>
		/// <param name="leftOperand">if set to <c>true</c> [left operand].</param>
		/// <returns></returns>
		private string DetermineAlias(bool leftOperand)
		{
			// check alias of the operand passed in: if it's a derived table, the alias is the alias of the derived table
			string toReturn;
			if(leftOperand)
			{
				// A derived table's alias always comes from the definition itself, not from the
				// alias passed to InitClass.
				toReturn = (this.LeftOperandIsDerivedTable) ? ((IDerivedTableDefinition)this._leftOperand).Alias : this._aliasLeftOperand;
			}
			else
			{
				// rightoperand can be null
				toReturn = ((this.RightOperand != null) && (this.RightOperandIsDerivedTable)) ? ((IDerivedTableDefinition)this.RightOperand).Alias : this._aliasRightOperand;
			}

			// An empty alias is replaced by one built from the containing object name, but only
			// when that operand uses artificial aliasing. Otherwise it is returned empty.
			if(toReturn.Length <= 0)
			{
				// no alias has been specified. Check if the operand is an operand in an inheritance hierarchy which has TargetPerEntity aliasing
				// so artificial aliases are used for the operand.
				if(leftOperand)
				{
					if(!this.LeftOperandIsDerivedTable && CheckifAliasIsArtificial(true))
					{
						// Because the alias is rebuilt on each call, both properties depend on the
						// current aliasing flag and can change after a toggle.
						toReturn = FieldUtilities.CreateArtificialObjectAlias(((IEntityFieldCore)this.LeftOperand).ActualContainingObjectName);
					}
				}
				else
				{
					if((this.RightOperand != null) && !this.RightOperandIsDerivedTable && CheckifAliasIsArtificial(false))
					{
						toReturn = FieldUtilities.CreateArtificialObjectAlias(((IEntityFieldCore)this.RightOperand).ActualContainingObjectName);
					}
				}
			}
			return toReturn;
		}

		/// <summary>
		/// Walks the specified path and toggles the artificial aliasing via IEntityRelation.EnableArtificialAliasing calls if each inheritanceinfo in the path has
		/// a hierarchytype of TargetPerEntity.
		/// </summary>
		/// <param name="enable">if set to true, the artificial aliasing in all relations needed are enables, otherwise disabled.</param>
		/// <param name="inheritanceInfo">The inheritance info.</param>
		private static void ToggleArtificialAliasingForTargetPerEntityRelations(bool enable, IInheritanceInfo inheritanceInfo)
        {
			if(inheritanceInfo != null)
			{
				foreach (IRelation currentRelation in inheritanceInfo.RelationsToHierarchyRoot)
				{
					currentRelation.ToggleArtificialAliasingForTargetPerEntityRelations(enable);
				}
			}
		}
		#endregion


		#region Class Property Declarations

		/// <summary>
		/// Gets the left operand inheritance info.
		/// </summary>
		/// <value>The left operand inheritance info.</value>
		public IInheritanceInfo LeftOperandInheritanceInfo
		{
			get { return _leftOperandInheritanceInfo;}
		}

		/// <summary>
		/// Gets the right operand inheritance info.
		/// </summary>
		/// <value>The right operand inheritance info.</value>
		public IInheritanceInfo RightOperandInheritanceInfo
		{
			get { return _rightOperandInheritanceInfo;}
		}

		/// <summary>
		/// Gets the alias of the left operand to use when generating a joined FROM clause for a query. If
		/// the alias isn't set for the left operand, this property will return a generated unique alias for that operand, as specified in the 
		/// persistence info. 
		/// </summary>
		/// <value>The alias left operand.</value>
		public string AliasLeftOperand
		{
			get { return this.DetermineAlias(true); }
		}

		/// <summary>
		/// Gets the alias of the right operand to use when generating a joined FROM clause for a query. If
		/// the alias isn't set for the right operand, this property will return a generated unique alias for that
		/// operand, as specified in the
		/// persistence info. 
		/// </summary>
		/// <value>The alias right operand.</value>
		public string AliasRightOperand
		{
			get { return this.DetermineAlias(false); }
		}

		/// <summary>
		/// Gets the ON clause expression which contains the join predicates.
		/// </summary>
		/// <value>The on clause.</value>
		public IPredicate OnClause
		{
			get { return this._onClause; }
		}

		/// <summary>
		/// Gets object which was used to instantiate the left operand. Will return an IEntityFieldCore instance found inside the
		/// instance of the object supplied to this class' constructor, or a DerivedTableDefinition object if that object was
		/// used as the left operand.
		/// </summary>
		public object LeftOperand
		{
			get { return this._leftOperand; }
		}

		/// <summary>
		/// Gets object which was used to instantiate the right operand. Will return an IEntityFieldCore instance found inside the
		/// instance of the object supplied to this class' constructor, or a DerivedTableDefinition object if that object was
		/// used as the right operand.
		/// </summary>
		public object RightOperand
		{
			get { return _rightOperand; }
		}


        /// <summary>
        /// Gets the left field persistence info, if available. If not available, it returns null.
        /// </summary>
        public IFieldPersistenceInfo LeftOperandPersistenceInfo
        {
            get { return _leftOperandPersistenceInfo; }
        }


        /// <summary>
        /// Gets the right field persistence info, if available. If not available, it returns null.
        /// </summary>
        public IFieldPersistenceInfo RightOperandPersistenceInfo
        {
            get { return _rightOperandPersistenceInfo; }
        }


		/// <summary>
		/// Gets a value indicating whether the left operand is a derived table.
		/// </summary>
		public bool LeftOperandIsDerivedTable
		{
			get{ return this._leftOperandIsDerivedTable; }
		}


		/// <summary>
		/// Gets a value indicating whether the right operand is a derived table.
		/// </summary>
		public bool RightOperandIsDerivedTable
		{
			get{ return this._rightOperandIsDerivedTable; }
		}

        /// <summary>
        /// Gets the type of the join to use.
        /// </summary>
        public JoinHint JoinType
        {
            get { return _joinType; }
        }

		#endregion
	}
}
