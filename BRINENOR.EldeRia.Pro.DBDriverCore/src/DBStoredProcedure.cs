/*
 * Models a database stored procedure inside a schema: its parameters keyed by ordinal position,
 * its resultsets keyed by name, and a change-tracked resultset count. The count lives in a
 * commandified member whose ValueChanged event leads to a NumberOfResultsets property change
 * notification, but not while deserializing. SerializeToWriter writes the name, the count, the
 * parameters sorted by ordinal, the resultsets and the custom properties, and
 * DeserializeFromReader reads them back. Events are unbound during reading and rebound afterwards.
 * The class also presents the procedure as a project element map target, where the parameters act
 * as fields and there are no constraints or primary key fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Attributes;
using BRINENOR.EldeRia.Pro.Core.Exceptions;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
    public class DBStoredProcedure : DBSchemaElement, ISerializableToXml, IProjectElementMapTargetElement
    {
        #region Class Member Declarations
        /// <summary>
        /// Keyed by each parameter's ordinal position. Deserialization uses Add, so two parameters
        /// with the same ordinal throw, and DeserializeFromReader reports that as an
        /// XmlReadException.
        /// </summary>
        private readonly Dictionary<int, DBStoredProcedureParameter> _parameters;
        /// <summary>
        /// Not readonly because DeserializeFromReader swaps in a new instance built from the XML.
        /// The handler must be detached from the old instance first and attached to the new one
        /// afterwards, which is why UnbindEvents and BindEvents surround that swap.
        /// </summary>
        private CommandifiedMember<int, DBStoredProcedureChangeType> _numberOfResultsets;
        /// <summary>
        /// Resultsets keyed on their Name through the selector given in the constructor.
        /// </summary>
        private readonly KeyedCommandifiedList<DBStoredProcedureResultset, string> _resultsets;
        /// <summary>
        /// Tracks whether _member_ValueChanged is attached, so BindEvents and UnbindEvents can each
        /// be called repeatedly without attaching the handler twice or detaching it when absent.
        /// </summary>
        private bool _eventsBound;
        #endregion

        #region Class Constructors
        public DBStoredProcedure(DBSchema containingSchema)
            : this(containingSchema, string.Empty)
        { }

        /// <summary>
        /// A null elementName gives an empty name. A non-blank description is stored as the
        /// "Description" custom property.
        /// </summary>
        public DBStoredProcedure(DBSchema containingSchema, DBElementName elementName)
            : this(containingSchema, elementName == null ? string.Empty : elementName.Name)
        {
            if(elementName != null)
            {
                var description = elementName.Description;
                // The Trim check also rejects whitespace-only descriptions, so "   " is not
                // stored.
                if(!string.IsNullOrEmpty(description) && description.Trim().Length > 0)
                {
                    CustomProperties.Add("Description", elementName.Description);
                }
            }
        }

        /// <summary>
        /// Every other constructor chains to this one, so the collections and the count member are
        /// always created and the event handler is always bound.
        /// </summary>
        public DBStoredProcedure(DBSchema containingSchema, string storedProcedureName)
            : base(containingSchema)
        {
            _parameters = new Dictionary<int, DBStoredProcedureParameter>();
            Name = storedProcedureName;
            _numberOfResultsets = new CommandifiedMember<int, DBStoredProcedureChangeType>("NumberOfResultsets",
                DBStoredProcedureChangeType.NumberOfResultsets);
            _resultsets = new KeyedCommandifiedList<DBStoredProcedureResultset, string>(r => r.Name, "Name");
            BindEvents();
        }
        #endregion

        #region Class Property Declarations
        public IList<DBStoredProcedureResultset> Resultsets
        {
            get
            {
                return _resultsets;
            }
        }

        /// <summary>
        /// Prefixes the schema owner, e.g. owner "dbo" and name "GetOrders" give "dbo.GetOrders".
        /// </summary>
        public override string FullName
        {
            get
            {
                return ContainingSchema.SchemaOwner + "." + Name;
            }
        }

        [AllowInFilter]
        public virtual int NumberOfResultsets
        {
            get
            {
                return _numberOfResultsets.MemberValue;
            }
            // Once resultsets exist, a value that differs from their count is silently ignored.
            // With 2 resultsets, setting 3 does nothing and setting 2 is stored. With no
            // resultsets any value is accepted.
            set
            {
                // this should imo not occur
                if(_resultsets.Count > 0 && (_resultsets.Count != value))
                {
                    return;
                }
                _numberOfResultsets.MemberValue = value;
            }
        }

        public Dictionary<int, DBStoredProcedureParameter> Parameters
        {
            get
            {
                return _parameters;
            }
        }

        public override bool CreatedByDesigner
        {
            get
            {
                return base.CreatedByDesigner;
            }
            // The incoming value is ignored; the base flag is always set to false.
            set
            {
                base.CreatedByDesigner = false;
            }
        }

        protected internal override ContainedElementType TypeOfDBElement
        {
            get
            {
                return ContainedElementType.StoredProcedure;
            }
        }
        #endregion

        #region Class Public Methods
        /// <summary>
        /// Only the resultset element type can yield true, and only when at least one resultset
        /// exists. Every other type returns false.
        /// </summary>
        public bool ContainsAnyElementOfType(DBElementType typeOfElement)
        {
            var toReturn = false;
            if(typeOfElement == DBElementType.StoredProcedureResultset)
            {
                toReturn = _resultsets.Count > 0;
            }
            return toReturn;
        }

        /// <summary> Adds the Metadata resultset to the collection of this storedprocedure</summary>
        /// <param name="toAdd">To add.</param>
        /// <exception cref="System.ArgumentNullException">toAdd is null (Nothing in VB)</exception>
        /// <remarks>can also be used when the number of resultsets was unknown at analysis-time.</remarks>
        public virtual void AddResultset(DBStoredProcedureResultset toAdd)
        {
            ArgumentVerifier.CantBeNull(toAdd, "toAdd");

            _resultsets.Add(toAdd);
            // The count is updated after Add, so the setter's guard sees a value equal to the new
            // count and accepts it.
            NumberOfResultsets = _resultsets.Count;
        }

        /// <summary> Clears the resultsets</summary>
        /// <remarks>can also be used when the number of resultsets was unknown at analysis-time.</remarks>
        public void ClearResultsets()
        {
            _resultsets.Clear();
            // The list is cleared first, so the count is zero and the setter's guard lets 0
            // through.
            NumberOfResultsets = 0;
        }

        /// <summary>Marks the element as removed. All resulteset elements are marked as removed as well.</summary>
        public override void MarkElementAsRemoved()
        {
            base.MarkElementAsRemoved();
            // Iterates a snapshot, so changes to Resultsets while each resultset is marked don't
            // disturb the loop.
            foreach(var resultset in Resultsets.ToList())
            {
                resultset.MarkElementAsRemoved();
            }
        }

        /// <summary>
        /// Serializes this object to the writer of the specified serializer.
        /// </summary>
        /// <param name="serializer">The serializer to use</param>
        public void SerializeToWriter(ISerializer serializer)
        {
            // The element name comes from the virtual ElementNameForXml, so a derived type can
            // write a different tag.
            serializer.Writer.WriteStartElement(ElementNameForXml());
            serializer.Writer.WriteAttributeString("Name", Name);
            serializer.Writer.WriteOptionalAttributeString("NumberOfResultsets", NumberOfResultsets,
                XmlConvert.ToString(NumberOfResultsets));

            // The children are written in the order parameters, resultsets, custom properties.
            // Empty parameter and resultset collections produce no element at all.
            SerializeParameters(serializer);
            SerializeResultsets(serializer);
            CustomProperties.SerializeToWriter(serializer);
            serializer.Writer.WriteEndElement();
        }

        /// <summary>
        /// Deserializes this instance from the specified XmlReader.
        /// </summary>
        /// <param name="reader">The reader to use.</param>
        /// <param name="driverInstance">The Driver instance which initiated the deserialization of this column.
        /// The instance is used to check if a missing value is acceptable or needs to be substituted with a default.</param>
        public void DeserializeFromReader(XmlReader reader, DBDriverBase driverInstance)
        {
            try
            {
                // Deserializing stays true for the whole read, so MarkElementAsChanged raises no
                // notifications. The finally block resets it even when reading throws.
                Deserializing = true;
                UnbindEvents();
                // Captured before reading, so any wrapped error points at this StoredProcedure
                // element.
                var sourceInfo = reader.GetXmlSourceInfoForCurrentElement();
                using(var subtree = reader.GetSubtreeReader())
                {
                    try
                    {
                        Name = subtree.GetMandatoryAttribute("Name");
                        // Replaces the member directly, bypassing the NumberOfResultsets setter
                        // and its guard, so the stored count is whatever the attribute holds.
                        _numberOfResultsets = new CommandifiedMember<int, DBStoredProcedureChangeType>("NumberOfResultsets",
                            DBStoredProcedureChangeType.NumberOfResultsets,
                            subtree.GetOptionalAttribute<int>("NumberOfResultsets", s => XmlConvert.ToInt32(s)));

                        // Dispatches on child element names. Elements with any other name are
                        // skipped.
                        while(subtree.ReadNext())
                        {
                            switch(subtree.LocalName)
                            {
                                case "Parameters":
                                    DeserializeParameters(subtree, driverInstance);
                                    break;
                                case "Resultsets":
                                    DeserializeResultsets(subtree, driverInstance);
                                    break;
                                case "CustomProperties":
                                    CustomProperties.DeserializeFromReader(subtree);
                                    break;
                            }
                        }
                    }
                    catch(XmlReadException)
                    {
                        // Already-mapped read errors are rethrown unchanged so they are not
                        // wrapped a second time.
                        throw;
                    }
                    catch(Exception ex)
                    {
                        // error mapping
                        throw new XmlReadException(ex, sourceInfo);
                    }
                }
                // Rebinds the handler to the newly created count member. This line is reached only
                // when reading succeeds.
                BindEvents();
            }
            finally
            {
                Deserializing = false;
            }
        }
        #endregion

        #region Class Private Methods
        /// <summary>
        /// Called from the constructor and after deserialization. It attaches the change handler to
        /// whichever count member is current.
        /// </summary>
        internal void BindEvents()
        {
            if(_eventsBound)
            {
                return;
            }
            _numberOfResultsets.ValueChanged += _member_ValueChanged;
            _eventsBound = true;
        }

        internal void UnbindEvents()
        {
            if(!_eventsBound)
            {
                return;
            }
            _numberOfResultsets.ValueChanged -= _member_ValueChanged;
            _eventsBound = false;
        }

        protected virtual string ElementNameForXml()
        {
            return "StoredProcedure";
        }

        protected virtual ProjectElementMapTargetElementType GetElementType()
        {
            return ProjectElementMapTargetElementType.StoredProcedure;
        }

        private void SerializeParameters(ISerializer serializer)
        {
            if(Parameters.Count <= 0)
            {
                return;
            }
            serializer.Writer.WriteStartElement("Parameters");
            // order them by ordinalposition in increasing order.
            foreach(var entry in Parameters.OrderBy(kvp => kvp.Key))
            {
                entry.Value.SerializeToWriter(serializer);
            }
            serializer.Writer.WriteEndElement();
        }

        private void SerializeResultsets(ISerializer serializer)
        {
            if(Resultsets.Count <= 0)
            {
                return;
            }
            serializer.Writer.WriteStartElement("Resultsets");
            foreach(var resultset in _resultsets)
            {
                resultset.SerializeToWriter(serializer);
            }
            serializer.Writer.WriteEndElement();
        }

        private void DeserializeParameters(XmlReader reader, DBDriverBase driverInstance)
        {
            using(var subtree = reader.GetSubtreeReader())
            {
                while(subtree.ReadNext())
                {
                    var newParameter = new DBStoredProcedureParameter();
                    newParameter.DeserializeFromReader(subtree, driverInstance);
                    // Uses the ordinal read from the XML as the key, so it must be unique within
                    // this procedure.
                    Parameters.Add(newParameter.OrdinalPosition, newParameter);
                    // The parent link is set only after the parameter was read and added.
                    newParameter.ParentStoredProcedure = this;
                }
            }
        }

        private void DeserializeResultsets(XmlReader reader, DBDriverBase driverInstance)
        {
            using(var subtree = reader.GetSubtreeReader())
            {
                while(subtree.ReadNext())
                {
                    // Starts with an empty name that the resultset's own deserialization fills in.
                    // It is added straight to _resultsets rather than through AddResultset, so the
                    // count read from the attribute is left untouched.
                    var newResultSet = new DBStoredProcedureResultset(this, string.Empty);
                    newResultSet.DeserializeFromReader(subtree, driverInstance);
                    _resultsets.Add(newResultSet);
                }
            }
        }

        private void MarkElementAsChanged(DBStoredProcedureChangeType typeOfChange)
        {
            // Only a NumberOfResultsets change outside deserialization raises a property change;
            // other change types do nothing here.
            if(!Deserializing && typeOfChange == DBStoredProcedureChangeType.NumberOfResultsets)
            {
                OnPropertyChanged("NumberOfResultsets");
            }
        }
        #endregion

        #region Event handlers
        private void _member_ValueChanged(object sender, MemberChangedEventArgs<DBStoredProcedureChangeType, int> e)
        {
            MarkElementAsChanged(e.TypeOfChange);
        }
        #endregion

        #region IProjectElementFieldTargetElement Members

        IProjectElementFieldMapTargetElement IProjectElementMapTargetElement.FindFieldByName(string fieldName)
        {
            // Exact ordinal match on ParameterName. Returns the first match in dictionary
            // enumeration order, or null when none matches.
            return _parameters.Values.Where(p => p.ParameterName == fieldName).FirstOrDefault();
        }

        IProjectElementFieldMapTargetElement IProjectElementMapTargetElement.FindFieldByName(string fieldName, bool caseInsensitiveComparison)
        {
            // The case-insensitive option uses OrdinalIgnoreCase, so no culture rules are applied.
            var comparison = caseInsensitiveComparison ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return _parameters.Values.Where(p => string.Equals(p.ParameterName, fieldName, comparison)).FirstOrDefault();
        }

        #endregion
        #region IProjectElementMapTargetElement Members

        string IProjectElementMapTargetElement.Name
        {
            get
            {
                return Name;
            }
        }

        string IProjectElementMapTargetElement.FullName
        {
            get
            {
                return FullName;
            }
        }

        string IProjectElementMapTargetElement.FullNameWithCatalog
        {
            get
            {
                return FullNameWithCatalog;
            }
        }

        string IProjectElementMapTargetElement.FullNameForXml
        {
            get
            {
                return FullNameForXml;
            }
        }

        DBSchema IProjectElementMapTargetElement.ContainingSchema
        {
            get
            {
                return ContainingSchema;
            }
        }

        string IProjectElementMapTargetElement.DriverID
        {
            get
            {
                // The driver ID comes from the catalog that owns the containing schema.
                return ContainingSchema.ParentCatalog.UsedDriverID;
            }
        }

        System.Collections.IList IProjectElementMapTargetElement.Fields
        {
            get
            {
                // Builds a new list on each call, with parameters ordered by ordinal like
                // SerializeParameters, so the caller gets a copy rather than the dictionary.
                return Parameters.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value).ToList(); 
            }
        }

		IEnumerable<DBForeignKeyConstraint> IProjectElementMapTargetElement.ForeignKeyConstraints
        {
			get
			{
				// A stored procedure has no foreign keys here; each call returns a new empty list.
				// The unique constraint and primary key field members below do the same.
				return new List<DBForeignKeyConstraint>();
			}
		}

        IEnumerable<DBUniqueConstraint> IProjectElementMapTargetElement.UniqueConstraints
        {
            get
            {
                return new List<DBUniqueConstraint>();
            }
        }

        IEnumerable<IProjectElementFieldMapTargetElement> IProjectElementMapTargetElement.PrimaryKeyFields
        {
            get
            {
                return new List<IProjectElementFieldMapTargetElement>();
            }
        }

		CustomProperties IProjectElementMapTargetElement.CustomProperties
		{
			get
			{
				return CustomProperties;
			}
		}

		ProjectElementMapTargetElementType IProjectElementMapTargetElement.ElementType
		{
			get
			{
				// Goes through the virtual GetElementType so a derived type can report a different
				// target type.
				return GetElementType();
			}
		}

		string IProjectElementMapTargetElement.FullNameForXmlWithCatalog
		{
			get
			{
				return FullNameForXmlWithCatalog;
			}
		}

		#endregion
    }
}
