namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using BRINENOR.EldeRia.Pro.Core;
    using BRINENOR.EldeRia.Pro.Core.Attributes;
    using BRINENOR.EldeRia.Pro.Core.EventArguments;
    using BRINENOR.EldeRia.Pro.Core.Exceptions;
    using BRINENOR.EldeRia.Pro.Core.Xml;
    using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
    using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
    using BRINENOR.Tools.Algorithmia.UtilityClasses;
    using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

    /// <summary>
    /// Class representing a foreign key constraint stored in the database.
    /// </summary>
    public class DBForeignKeyConstraint : DBElementBase, ISerializableToXml, IDBRenameableElement
    {
        private	CommandifiedMember<string, DBForeignKeyConstraintChangeType>	_constraintName;
        private CommandifiedMember<ForeignKeyRuleAction, DBForeignKeyConstraintChangeType> _updateRuleAction;
        private CommandifiedMember<ForeignKeyRuleAction, DBForeignKeyConstraintChangeType> _deleteRuleAction;
        private readonly NotifyingKeyedCommandifiedList<DBTableField, string, DBTableFieldChangeType> _primaryKeyFields;
        private readonly NotifyingKeyedCommandifiedList<DBTableField, string, DBTableFieldChangeType> _foreignKeyFields;
        private bool _eventsBound;
        private readonly MetaElementChangeTracker _changeTracker;

        /// <summary>
        /// Initializes a new instance of the <see cref="DBForeignKeyConstraint"/> class.
        /// </summary>
        public DBForeignKeyConstraint()
            : this(string.Empty)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DBForeignKeyConstraint"/> class.
        /// </summary>
        /// <param name="constraintName">Name of the constraint.</param>
        public DBForeignKeyConstraint(string constraintName)
        {
            // NotifyingKeyedCommandifiedList<DBTableField, string, DBTableFieldChangeType>
            _foreignKeyFields = new NotifyingKeyedCommandifiedList<DBTableField, string, DBTableFieldChangeType>(f => f.FieldName, "FieldName");
            _primaryKeyFields = new NotifyingKeyedCommandifiedList<DBTableField, string, DBTableFieldChangeType>(f => f.FieldName, "FieldName");

            // CommandifiedMembers
            _constraintName = new CommandifiedMember<string, DBForeignKeyConstraintChangeType>("ConstraintName", DBForeignKeyConstraintChangeType.ConstraintName, constraintName);
            _updateRuleAction = new CommandifiedMember<ForeignKeyRuleAction, DBForeignKeyConstraintChangeType>("UpdateRuleAction", DBForeignKeyConstraintChangeType.UpdateRuleAction, ForeignKeyRuleAction.NoAction);
            _deleteRuleAction = new CommandifiedMember<ForeignKeyRuleAction, DBForeignKeyConstraintChangeType>("DeleteRuleAction", DBForeignKeyConstraintChangeType.DeleteRuleAction, ForeignKeyRuleAction.NoAction);

            // The change tracker is created with ConstraintName as the flag used for name changes.
            // IsRenamed and OriginalName read that same flag.
            _changeTracker = new MetaElementChangeTracker((int)DBForeignKeyConstraintChangeType.NoChangesMade, (int)DBForeignKeyConstraintChangeType.ConstraintName, true);
            // Binding happens last, after all members exist, so setting the initial values does
            // not count as a change.
            BindEvents();
        }


        /// <summary>
        /// Converts this instance to a <see cref="string"/> instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> instance representing this instance.
        /// </returns>
        public override string ToString()
        {
            // Without PK fields there is no PK table to name, so an empty string is returned
            // rather than failing on index 0. This also applies when FK fields do exist.
            if(this.PrimaryKeyFields.Count <= 0)
            {
                return string.Empty;
            }
            return string.Format("{0}: {1} -> {2} over ({3})-({4})", this.ConstraintName, this.AppliesToTable.FullName, this.PrimaryKeyFields[0].ParentTable.FullName, string.Join(", ", this.ForeignKeyFields.Select(f => f.FullName).ToArray()), string.Join(", ", this.PrimaryKeyFields.Select(f => f.FullName).ToArray()));
        }


        #region ISerializableToXml Members

        /// <summary>
		/// Serializes this object to the supplied XmlWriter using the supplied serializer.
		/// </summary>
		/// <param name="serializer">serializer instance to use to serialize.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
            serializer.Writer.WriteStartElement("ForeignKeyConstraint");
			serializer.Writer.WriteAttributeString("Name", this.FullNameForXml);
            serializer.Writer.WriteOptionalAttributeString("CreatedByDesigner", this.CreatedByDesigner, XmlConvert.ToString(this.CreatedByDesigner));
            serializer.Writer.WriteOptionalAttributeString("MarkedForDeletion", this.MarkedForDeletion, XmlConvert.ToString(this.MarkedForDeletion));
            serializer.Writer.WriteOptionalAttributeString("UpdateRuleAction", (int)this.UpdateRuleAction, XmlConvert.ToString((int)this.UpdateRuleAction));
            serializer.Writer.WriteOptionalAttributeString("DeleteRuleAction", (int)this.DeleteRuleAction, XmlConvert.ToString((int)this.DeleteRuleAction));

            // The change tracker is written before FieldPairs, and reading calls it before
            // scanning for child elements, so the two stay in step.
            _changeTracker.SerializeToWriter(serializer.Writer, this.ConstraintName);
            // Serialize sets of PK - FK field names
            serializer.Writer.WriteStartElement("FieldPairs");
            // Pairs are written by index from the PK list. ForeignKeyFields must therefore be at
            // least as long as PrimaryKeyFields, or the indexer throws.
            for(int i = 0; i < this.PrimaryKeyFields.Count; i++)
            {
                serializer.Writer.WriteStartElement("FieldPair");
                serializer.Writer.WriteAttributeString("PkField", this.PrimaryKeyFields[i].FullNameForXml);
                serializer.Writer.WriteAttributeString("FkField", this.ForeignKeyFields[i].FullNameForXml);
                serializer.Writer.WriteEndElement();
            }
            serializer.Writer.WriteEndElement();
            serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes this object from the XmlReader passed in using the data found there. 
		/// </summary>
		/// <param name="reader">The reader.</param>
        /// <param name="containingCatalog">The catalog which holds the schema, table and field for the fields so the field pairs can be referenced in their objects. </param>
        public void DeserializeFromReader(XmlReader reader, DBCatalog containingCatalog)
        {
            try
            {
                // Events are unbound so that the property and list changes made while reading are
                // not recorded as user changes in the change tracker. They are rebound only when
                // reading succeeds.
                this.Deserializing = true;
                this.UnbindEvents();
                var sourceInfo = reader.GetXmlSourceInfoForCurrentElement();
                
                using(var attributesReader = reader.GetSubtreeReader())
                {
                    try
                    {
                        // The members are rebuilt instead of assigned through their properties, so
                        // no ValueChanged fires and the loaded values become the unchanged
                        // baseline. This means the handlers must be bound to these new instances
                        // afterwards.
                        this._constraintName = new CommandifiedMember<string, DBForeignKeyConstraintChangeType>("ConstraintName", DBForeignKeyConstraintChangeType.ConstraintName, GetFkConstraintNameFromFullNameForXml(attributesReader.GetMandatoryAttribute("Name")));
                        this.CreatedByDesigner = attributesReader.GetOptionalAttribute("CreatedByDesigner", s => XmlConvert.ToBoolean(s));
                        this.MarkedForDeletion = attributesReader.GetOptionalAttribute("MarkedForDeletion", s => XmlConvert.ToBoolean(s));
                        // When an attribute is missing, the optional read gives 0 for the int,
                        // which is cast to a ForeignKeyRuleAction. Writing mirrors this by leaving
                        // out the attribute when the value is 0.
                        this._updateRuleAction = new CommandifiedMember<ForeignKeyRuleAction, DBForeignKeyConstraintChangeType>("UpdateRuleAction", DBForeignKeyConstraintChangeType.UpdateRuleAction, (ForeignKeyRuleAction)attributesReader.GetOptionalAttribute("UpdateRuleAction", s => XmlConvert.ToInt32(s)));
                        this._deleteRuleAction = new CommandifiedMember<ForeignKeyRuleAction, DBForeignKeyConstraintChangeType>("DeleteRuleAction", DBForeignKeyConstraintChangeType.DeleteRuleAction, (ForeignKeyRuleAction)attributesReader.GetOptionalAttribute("DeleteRuleAction", s => XmlConvert.ToInt32(s)));

                        this._changeTracker.DeserializeFromReader(attributesReader);

                        while(attributesReader.ReadNext())
                        {
                            if(attributesReader.LocalName == "FieldPairs")
                            {
                                this.DeserializeFkFieldPairs(attributesReader, containingCatalog);
                            }
                        }
                        // AppliesToTable is taken from the FK fields, not from the Name attribute.
                        // If no field pair resolved, the constraint stays detached from any table.
                        if(this.ForeignKeyFields.Count > 0)
                        {
                            this.AppliesToTable = this.ForeignKeyFields[0].ParentTable;
                            this.ForeignKeyFields[0].ParentTable.ForeignKeyConstraints.Add(this);
                        }
                    }
                    catch(XmlReadException)
                    {
                        throw;
                    }
                    catch(Exception ex)
                    {
                        throw new XmlReadException(ex, sourceInfo);
                    }
                }

                this.BindEvents();
            }
            finally
            {
                // Deserializing is reset even on failure, but events are rebound only on success.
                // After an exception the instance stays unbound.
                this.Deserializing = false;
            }
        }

        #endregion


        /// <summary>
        /// Gets the FK field - PK field sets in this fk. It's guaranteed that the FK field part of the pair returned belongs to this fk and the pk field belongs to the pk field. Note that
        /// the elements in the pairs are returned in no guaranteed order. If you need FK - PK pairs in a specific order, use <see cref="GetFkPkFieldPairs"/>
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> GetFkPkFieldPairs()
        {
            var fkPkPairs = new List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>>();
            for(int i = 0; i < this._primaryKeyFields.Count; i++)
            {
                fkPkPairs.Add(new Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>(this._foreignKeyFields[i], this._primaryKeyFields[i]));
            }
            // The FK and PK fields are paired by index, and the pairs are then sorted by the PK
            // field's ordinal position. The result is in PK column order, not in list order.
            return fkPkPairs.OrderBy(p => p.Value2.OrdinalPosition);
        }


        /// <summary>
        /// This is a linear search by reference on the PK list, and it returns the FK field at the
        /// same index. It returns null when pkField isn't part of this constraint.
        /// </summary>
        public IProjectElementFieldMapTargetElement GetFkFieldRelatedToPkField(IProjectElementFieldMapTargetElement pkField)
        {
            IProjectElementFieldMapTargetElement fkField = null;
            for(int i = 0; i < this.PrimaryKeyFields.Count; i++)
            {
                if(this.PrimaryKeyFields[i] == pkField)
                {
                    fkField = this.ForeignKeyFields[i];
                    break;
                }
            }
            return fkField;
        }
        

        /// <summary>
        /// Used by driver, sets a new pk side for this relationship. Will delete the elements in the current PKFields list and add the fields
        /// with the same name as the field in the PK fields list from the parameter list. If there's a field in the current PKFields list
        /// without a corresponding field in the newPKSide table, the list of PK fields will be empty.
        /// </summary>
        /// <param name="newPkSide"></param>
        public void SetNewPkSide(DBTable newPkSide)
        {
            var currentPKFields = this.PrimaryKeyFields.ToList();
            var tempListNewPKFields = new List<DBTableField>();
            // The old PK list is copied before Clear, so the names can still be looked up
            // afterwards. A null newPkSide leaves the list empty.
            this._primaryKeyFields.Clear();

            if(newPkSide == null)
            {
                return;
            }
            
            foreach(var field in currentPKFields)
            {
                var pkSideField = newPkSide.FindFieldByName(field.FieldName, true);
                if(pkSideField == null)
                {
                    // no such field,clear list
                    tempListNewPKFields.Clear();
                    break;
                }
                tempListNewPKFields.Add(pkSideField);
            }

            // The fields are added in the order of the old PK list, so the index pairing with
            // ForeignKeyFields is kept.
            this._primaryKeyFields.AddRange(tempListNewPKFields);
        }
        
        
        /// <summary>
        /// Releases all resources held by this instance.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // The field lists are cleared after the base dispose, so the fields are no longer
            // referenced by this constraint.
            this.PrimaryKeyFields.Clear();
            this.ForeignKeyFields.Clear();
        }


        /// <summary>
        /// Determines if the content of this element are valid. Invalid fields will lead this function to return false.
        /// </summary>
        /// <returns>True if all contents of this instance are valid, false otherwise</returns>
        /// <remarks>Use this function to determine if you can pass the element to generator as optimization as the generator will check
        /// the same things in this function anyway.</remarks>
        public bool CheckIfIsValid()
        {
            string rejectionReason;
            return (this.IsCorrect(out rejectionReason) && !this.MarkedForDeletion && !this.PrimaryKeyFields.Any(f => f.MarkedForDeletion) && !this.ForeignKeyFields.Any(f => f.MarkedForDeletion));
        }


        internal bool IsCorrect(out string rejectionReason)
        {
            rejectionReason = string.Empty;
            var isCorrect = this.AppliesToTable != null;
            if(!isCorrect)
            {
                rejectionReason = "AppliesToTable isn't set to a valid value by the used driver.";
                return false;
            }

            isCorrect = (this.ForeignKeyFields.Count > 0);
            if(!isCorrect)
            {
                rejectionReason = "No foreign key fields have been specified in this foreign key constraint.";
                return false;
            }

            // Distinct over ParentTable must give exactly one table. With two FK fields from
            // different tables it gives two and the FK is rejected.
            isCorrect = this.ForeignKeyFields.Select(f => f.ParentTable).Distinct().Count() == 1;
            if(!isCorrect)
            {
                rejectionReason = "The foreign key constraint contains fields of more than one table.";
                return false;
            }

            // This runs only after the FK fields are known to share one table, so
            // ForeignKeyFields[0] stands for all of them.
            isCorrect = (this.ForeignKeyFields[0].ParentTable == this.AppliesToTable);
            if(!isCorrect)
            {
                rejectionReason = string.Format("AppliesToTable is set to table '{0}' while the foreign key fields are from table '{1}'", this.AppliesToTable.FullName, this.ForeignKeyFields[0].ParentTable.FullName);
                return false;
            }

            // primary key fields need to be primary key and primary key fields need to be set (primary key fields can be empty if the pk side has been deleted
            isCorrect = this.PrimaryKeyFields.All(f => f.IsPrimaryKey) && (this.PrimaryKeyFields.Count > 0);
            if(!isCorrect)
            {
                rejectionReason = "One or more fields on the PK side of the FK aren't marked as PK in the table. Likely caused by defining the FK on the PK table.";
                return false;
            }

            // the count of PK fields for this fk is the same as the count of pk fields for the pk side's table
            isCorrect &= (this.PrimaryKeyFields[0].ParentTable.PrimaryKeyFields.Count() == this.PrimaryKeyFields.Count);
            if(!isCorrect)
            {
                rejectionReason = "The table of the PK side's fields contains a different number of PK fields than the constraint defines for the PK side. Likely caused by defining the FK on the PK table.";
                return false;
            }

            // SetEqual ignores order, so an FK whose fields are exactly the PK list in any order
            // is rejected; this check runs last, after both lists are known to be non-empty.
            isCorrect &= (!this.PrimaryKeyFields.SetEqual(this.ForeignKeyFields));
            if(!isCorrect)
            {
                rejectionReason = "The FK side points to its own FK fields for the PK, which means it's an invalid FK. Possible created unintentionally by tooling used to create the DB schema";
                return false;
            }
            return isCorrect;
        }


        /// <summary>
        /// Gets the unique constraint which is used by this foreign key constraint. If no such unique constraint is found, null is returned.
        /// </summary>
        /// <returns>unique constraint which is used by this foreign key constraint or null if none found</returns>
        public DBUniqueConstraint GetUniqueConstraintUsedByFk()
        {
            DBUniqueConstraint uqUsedByFk = null;
            if(this.AppliesToTable != null)
            {
                foreach(var uq in this.AppliesToTable.UniqueConstraints)
                {
                    // Equal counts together with an empty Except mean the unique constraint covers
                    // exactly the FK fields, in any order. A unique constraint over a superset or
                    // subset of them does not match.
                    if(uq.Fields.Count == this.ForeignKeyFields.Count && !uq.Fields.Except(this.ForeignKeyFields).Any())
                    {
                        uqUsedByFk = uq;
                        break;
                    }
                }
            }

            return uqUsedByFk;
        }


        /// <summary>
        /// Determines the type of relationship represented by this foreign key constraint, using knowledge of the PK side and
        /// FK side of the relationship
        /// </summary>
        /// <returns>relationship type, or null if there's no PK side or FK side (or both)</returns>
        public DBRelationshipType DetermineRelationshipType()
        {
            // This throws InternalErrorException when AppliesToTable is null, so it must run
            // before the UniqueConstraints access below, which would otherwise fail with a null
            // reference.
            if(this.DetermineIfFkFieldsFormFullPk())
            {
                return DBRelationshipType.OneToOne;
            }
            
            // A table without unique constraints can only give many-to-one once the full-PK test
            // has failed, so the search below is skipped.
            if(this.AppliesToTable.UniqueConstraints.Count <= 0)
            {
                return DBRelationshipType.ManyToOne;
            }

            if(this.GetUniqueConstraintUsedByFk() != null)
            {
                return DBRelationshipType.OneToOne;
            }
            return DBRelationshipType.ManyToOne;
        }


        /// <summary>
        /// Resets the change tracker of this element to the non-modified state. This will cause this element to not be included in any DDL SQL export action until one
        /// of the changes have again been recorded.
        /// </summary>
        internal void ResetChangeTracker()
        {
            this.ChangeTracker.ResetChanges((int)DBForeignKeyConstraintChangeType.NoChangesMade, string.Empty);
        }


        /// <summary>
        /// Determines if a DDL SQL export action will be created for this element, if there's no tracked change, it will return false, otherwise true.
        /// </summary>
        /// <returns>True if the change tracker contains tracked changes for this element and thus a DDL SQL export action will be created for it.</returns>
        internal bool CheckIfDDLSQLExportActionIsRequired()
        {
            // Three cases need DDL: a new designer-made FK that is still kept, any tracked change,
            // or an FK that existed in the database and is now marked for deletion. An FK that the
            // designer created and then marked for deletion needs none.
            return (this.CreatedByDesigner && !this.MarkedForDeletion) || this.ChangeTracker.TrackedChangeFlags != (int)DBForeignKeyConstraintChangeType.NoChangesMade || (this.MarkedForDeletion && !this.CreatedByDesigner);
        }


        /// <summary>
        /// Performs post DDL SQL export actions, i.e. it will set this instance to not in need to do a DDL SQL export action if needed and it
        /// will reset the CreatedByDesigner flag if it's set.
        /// </summary>
        /// <returns>True if post DDL SQL export actions were taken, false if they were not necessary</returns>
        internal bool PerformPostDDLSQLExportActions()
        {
            // The check has to run before the reset, because clearing the tracker and the
            // CreatedByDesigner flag would make it return false.
            var ddlExportActionWasRequired = this.CheckIfDDLSQLExportActionIsRequired();
            if(ddlExportActionWasRequired)
            {
                // After export the element reads as unchanged and as existing in the database, so
                // the next export does not repeat its DDL.
                this.ChangeTracker.ResetChanges();
                this.CreatedByDesigner = false;
            }

            return ddlExportActionWasRequired;
        }


        /// <summary>
        /// Binds the event handlers to the members of this instance, if they're not bound already.
        /// </summary>
        private void BindEvents()
        {
            // The guard makes binding idempotent, so calling it twice never adds the handlers
            // twice. UnbindEvents relies on the same flag.
            if(this._eventsBound)
            {
                return;
            }
            this._constraintName.ValueChanged += _constraintName_ValueChanged;
            this._foreignKeyFields.ContainedElementChanged += _memberCollection_ContainedElementChanged;
            this._foreignKeyFields.ContainedElementAdded += _memberCollection_ContainedElementAdded;
            this._foreignKeyFields.ContainedElementRemoved += _memberCollection_ContainedElementRemoved;
            this._primaryKeyFields.ContainedElementChanged += _memberCollection_ContainedElementChanged;
            this._primaryKeyFields.ContainedElementAdded += _memberCollection_ContainedElementAdded;
            this._primaryKeyFields.ContainedElementRemoved += _memberCollection_ContainedElementRemoved;
            this._updateRuleAction.ValueChanged += _deleteUpdateRuleAction_ValueChanged;
            this._deleteRuleAction.ValueChanged += _deleteUpdateRuleAction_ValueChanged;
            this._eventsBound = true;
        }


        /// <summary>
        /// Unbinds the event handlers from the members of this instance, if they're bound.
        /// </summary>
        private void UnbindEvents()
        {
            if(!this._eventsBound)
            {
                return;
            }
            this._constraintName.ValueChanged -= _constraintName_ValueChanged;
            this._foreignKeyFields.ContainedElementChanged -= _memberCollection_ContainedElementChanged;
            this._foreignKeyFields.ContainedElementAdded -= _memberCollection_ContainedElementAdded;
            this._foreignKeyFields.ContainedElementRemoved -= _memberCollection_ContainedElementRemoved;
            this._primaryKeyFields.ContainedElementChanged -= _memberCollection_ContainedElementChanged;
            this._primaryKeyFields.ContainedElementAdded -= _memberCollection_ContainedElementAdded;
            this._primaryKeyFields.ContainedElementRemoved -= _memberCollection_ContainedElementRemoved;
            this._updateRuleAction.ValueChanged -= _deleteUpdateRuleAction_ValueChanged;
            this._deleteRuleAction.ValueChanged -= _deleteUpdateRuleAction_ValueChanged;
            this._eventsBound = false;
        }


        /// <summary>
        /// Only changes inside a field mark the constraint itself as changed. Adding or removing
        /// fields is only passed on to listeners and sets no change flag.
        /// </summary>
        private void _memberCollection_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
        {
            this.MarkElementAsChanged(DBForeignKeyConstraintChangeType.ContainedField);
            this.OnContainedElementChanged(sender, e);
        }


        private void _memberCollection_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
        {
            this.OnContainedElementAdded(sender, e);
        }


        private void _memberCollection_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
        {
            this.OnContainedElementRemoved(sender, e);
        }


        private void _constraintName_ValueChanged(object sender, MemberChangedEventArgs<DBForeignKeyConstraintChangeType, string> e)
        {
            this.MarkElementAsChanged(e.TypeOfChange);
            this._changeTracker.TrackNameChange(e.NewValue, e.OriginalValue);
        }


        /// <summary>
        /// The update and delete rules share this handler, and e.TypeOfChange tells which flag to
        /// set.
        /// </summary>
        private void _deleteUpdateRuleAction_ValueChanged(object sender, MemberChangedEventArgs<DBForeignKeyConstraintChangeType, ForeignKeyRuleAction> e)
        {
            this.MarkElementAsChanged(e.TypeOfChange);
            this._changeTracker.TrackChangeFlag((int)e.TypeOfChange);
        }


        /// <summary>
        /// Reads the PK - FK field pairs from the reader and adds the fields found to the field lists of this instance.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="containingCatalog">The catalog which holds the fields referenced.</param>
        private void DeserializeFkFieldPairs(XmlReader reader, DBCatalog containingCatalog)
        {
            using(var pairsReader = reader.GetSubtreeReader())
            {
                while(pairsReader.ReadNext())
                {
                    var pkFieldName = pairsReader.GetMandatoryAttribute("PkField");
                    var fkFieldName = pairsReader.GetMandatoryAttribute("FkField");
                    var pkField = FindTableField(pkFieldName, containingCatalog);
                    var fkField = FindTableField(fkFieldName, containingCatalog);
                    // A pair is dropped when either field isn't found in its table. The FK and PK
                    // fields are always added together, so the index pairing holds.
                    if(pkField != null && fkField != null)
                    {
                        this.ForeignKeyFields.Add(fkField);
                        this.PrimaryKeyFields.Add(pkField);
                    }
                }
            }
        }


        /// <summary>
        /// Gets the constraint name from the full name used in Xml, which is the last ':' separated fragment.
        /// </summary>
        private static string GetFkConstraintNameFromFullNameForXml(string fullNameForXml)
        {
            ArgumentVerifier.CantBeNull(fullNameForXml, "fullNameForXml");
            var fragments = fullNameForXml.Split(':');
            // A name without ':' gives a single fragment, so the whole string is returned. For
            // "a:b:FK_X" the result is "FK_X".
            return fragments[fragments.Length - 1];
        }


        /// <summary>
        /// Finds the table field with the name specified, which is in the format schema:table:fieldname, in the catalog specified.
        /// </summary>
        private static DBTableField FindTableField(string fieldName, DBCatalog containingCatalog)
        {
            var fragments = fieldName.Split(':');
            // Exactly three fragments are needed. A field name that itself contains ':' yields
            // more and is rejected here.
            if(fragments.Length != 3)
            {
                throw new XmlException(string.Format("The field name '{0}' isn't in the expected format schema:table:fieldname", fieldName));
            }
            var schema = containingCatalog.FindSchemaByName(fragments[0]);
            if(schema == null)
            {
                throw new XmlException(string.Format("The schema '{0}' wasn't found for field name '{1}'", fragments[0], fieldName));
            }
            var table = schema.FindTableByName(fragments[1]);
            if(table == null)
            {
                throw new XmlException(string.Format("The table '{0}' wasn't found in schema '{1}' for field name '{2}'", fragments[1], fragments[0], fieldName));
            }
            // Unlike a missing schema or table, a missing field does not throw. The method returns
            // whatever FindFieldByName gives, and the caller skips the pair when that is null.
            return table.FindFieldByName(fragments[2]);
        }


        /// <summary>
        /// Determines if the FK fields form the full PK of the table this FK applies to.
        /// </summary>
        private bool DetermineIfFkFieldsFormFullPk()
        {
            if(this.AppliesToTable == null)
            {
                throw new InternalErrorException(MethodBase.GetCurrentMethod(), "AppliesToTable is null");
            }
            // SequenceEqual is order-sensitive. FK fields listed in a different order than the
            // table's PK fields do not count as the full PK, and the relationship then falls
            // through to the unique-constraint test.
            return this.AppliesToTable.PrimaryKeyFields.SequenceEqual(this.ForeignKeyFields);
        }


        #region IDBRenameableElement Members

        bool IDBRenameableElement.IsRenamed
        {
            get
            {
                return this.ChangeTracker.HasTrackedChangesForFlag((int)DBForeignKeyConstraintChangeType.ConstraintName);
            }
        }


        string IDBRenameableElement.OriginalName
        {
            get
            {
                // OriginalName falls back to the current name when no rename is tracked, so
                // renames made since the last reset are reported against the name they started
                // from.
                if(((IDBRenameableElement)this).IsRenamed)
                {
                    return this.ChangeTracker.OriginalName;
                }
                return this.ConstraintName;
            }
        }


        string IDBRenameableElement.NewName
        {
            get
            {
                return this.ConstraintName;
            }
        }

        #endregion


        /// <summary>
        /// Stores the name of the foreign key constraint 
        /// </summary>
        [AllowInFilter(0)]
        public string ConstraintName
        {
            get
            {
                return this._constraintName.MemberValue;
            }
            set
            {
                this._constraintName.MemberValue = value;
            }
        }

        [AllowInFilter(4)]
        public ForeignKeyRuleAction UpdateRuleAction
        {
            get
            {
                return this._updateRuleAction.MemberValue;
            }
            set
            {
                this._updateRuleAction.MemberValue = value;
            }
        }

        [AllowInFilter(5)]
        public ForeignKeyRuleAction DeleteRuleAction
        {
            get
            {
                return this._deleteRuleAction.MemberValue;
            }
            set
            {
                this._deleteRuleAction.MemberValue = value;
            }
        }


        /// <summary>
        /// Stores the table this FK belongs to
        /// </summary>
        [AllowInFilter(1)]
        public DBTable AppliesToTable
        {
            get;
            set;
        }


        /// <summary>
        /// Stores the table on the PK side of the relationship represented by this instance. Can be null if the driver hasn't set it, or if no PK are given.
        /// </summary>
        [AllowInFilter(2)]
        public DBTable PKSide
        {
            get
            {
                // The PK side is derived from the first PK field. It is null when the list is
                // empty, for example after SetNewPkSide found no match.
                return (this.PrimaryKeyFields.Count <= 0) ? null : (this.PrimaryKeyFields[0].ParentTable == null ? null : this.PrimaryKeyFields[0].ParentTable);
            }
        }
        
        
        /// <summary>
        /// Stores the fields of this FK which are also 'pointing' to a PK. The FK fields are matched with the PK fields using the FK field's
        /// index in the fk field collection. (thus in fk field index zero is the fk field bound to the pk field in the pk field collection with index 0).
        /// </summary>
        public IList<DBTableField> ForeignKeyFields
        {
            get
            {
                return this._foreignKeyFields;
            }
        }


        /// <summary>
        /// Stores the PK fields of the side of the relationship of the segment used in this constraint which is the PK side. Can be empty if no PK fields were mapped. Are matched with the FK fields
        /// by index.
        /// </summary>
        public IList<DBTableField> PrimaryKeyFields
        {
            get
            {
                return this._primaryKeyFields;
            }
        }


        /// <summary>
		/// Returns the full name of this object, used in Xml processing. 
		/// </summary>
		public override string FullNameForXml
		{
			get
			{
                // Without a table the XML name is only the constraint name. Reading keeps just the
                // last ':' fragment either way.
                if (this.AppliesToTable == null)
                {
                    return this.ConstraintName;
                }
                else
                {
                    return string.Format("{0}:{1}", this.AppliesToTable.FullNameForXml, this.ConstraintName);
                }
			}
		}


        /// <summary>
        /// Determines if the FK fields specified form the full PK of the table the FK fields are bound to.
        /// </summary>
        [AllowInFilter(3)]
        public bool FkFieldsFormFullPk
        {
            get
            {
                return this.DetermineIfFkFieldsFormFullPk();
            }
        }


       
        /// <summary>
		/// Gets the type of this instance as a ContainedElementType enum value in the ContainedElementType enum instance. 
		/// </summary>
		protected internal override ContainedElementType TypeOfDBElement
		{
			get { return ContainedElementType.ForeignKeyConstraint; }
		}


        /// <summary>
        /// Gets the change tracker instance used by this instance, which tracks changes made to this instance ater being de-serialized.
        /// </summary>
        internal MetaElementChangeTracker ChangeTracker
        {
            get { return this._changeTracker; }
        }
    }
}
