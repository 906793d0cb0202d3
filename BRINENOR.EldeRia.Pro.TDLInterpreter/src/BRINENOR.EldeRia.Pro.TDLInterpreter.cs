/*
 * Holds the model element sets (entities, value types, typed lists, typed views, action and
 * retrieval stored procedure calls) that the interpreter works on. Each setter stores the set it
 * is given and rebuilds a matching sorted list, ordered first by group name and then by name with
 * the application's name-ordering comparer. Those sorted lists are snapshots made at assignment
 * time, so adding to or removing from a set that has already been assigned does not reorder or
 * extend its list until the property is assigned again.
 */
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;

namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
    /// <summary>
    /// Transforms a model into a form that's compatible with the a TDL tree in term of runtime, persistence and custom properties.
    /// Useful to simplify the model before it's passed off to an external tool together with a TDL output tree
    /// </summary>
    public partial class Interpreter
    {
        #region Properties
        /// <summary>
        /// The getter returns the same set that was assigned, so callers can mutate it, but
        /// _sortedEntities only reflects its contents as of the last assignment.
        /// </summary>
        public HashSet<EntityDefinition> Entities
        {
            get { return _entities; }
            set
            {
                _entities = value;
                // Clearing before the null check means that assigning null leaves the sorted list
                // empty rather than holding elements from the previous set.
                _sortedEntities.Clear();
                // A null set is accepted and stored as is. Only the sorted list is emptied, so
                // code reading Entities must still handle null.
                if(null == _entities)
                {
                    return;
                }
                // For example, elements (GroupB, Alpha), (GroupA, Zeta) and (GroupA, Beta) sort to
                // GroupA/Beta, GroupA/Zeta, GroupB/Alpha. ToList builds a new list object instead
                // of refilling the one just cleared.
                _sortedEntities = _entities
                                    .OrderBy(e=>e.GroupName, ApplicationUtils.GetNameOrderingComparer())
                                    .ThenBy(e=>e.Name, ApplicationUtils.GetNameOrderingComparer()).ToList();
            }
        }
        /// <summary>
        /// Follows the same store, clear and sort pattern as Entities, filling _sortedValueTypes.
        /// </summary>
        public HashSet<ValueTypeDefinition> ValueTypes
        {
            get{return _valueTypes;}
            set
            {
                _valueTypes = value;
                _sortedValueTypes.Clear();
                if(null == _valueTypes)
                {
                    return;
                }
                _sortedValueTypes = _valueTypes
                                    .OrderBy(e => e.GroupName, ApplicationUtils.GetNameOrderingComparer())
                                    .ThenBy(e => e.Name, ApplicationUtils.GetNameOrderingComparer()).ToList();
            }
        }
        /// <summary>
        /// Follows the same pattern, filling _sortedTypedLists.
        /// </summary>
        public HashSet<TypedListDefinition> TypedLists
        {
            get{return _typedLists;}
            set
            {
                _typedLists = value;
                _sortedTypedLists.Clear();
                if(null == _typedLists)
                {
                    return;
                }
                _sortedTypedLists = _typedLists
                                    .OrderBy(e => e.GroupName, ApplicationUtils.GetNameOrderingComparer())
                                    .ThenBy(e => e.Name, ApplicationUtils.GetNameOrderingComparer()).ToList();
            }
        }
        /// <summary>
        /// Follows the same pattern, filling _sortedTypedViews.
        /// </summary>
        public HashSet<TypedViewDefinition> TypedViews
        {
            get{return _typedViews;}
            set
            {
                _typedViews = value;
                _sortedTypedViews.Clear();
                if(null == _typedViews)
                {
                    return;
                }
                _sortedTypedViews = _typedViews
                                    .OrderBy(e => e.GroupName, ApplicationUtils.GetNameOrderingComparer())
                                    .ThenBy(e => e.Name, ApplicationUtils.GetNameOrderingComparer()).ToList();
            }
        }
        /// <summary>
        /// Action and retrieval calls share the SPCallDefinition type but are kept in separate
        /// sets, each with its own sorted list, _sortedActionSPCalls here.
        /// </summary>
        public HashSet<SPCallDefinition> ActionProcedures
        {
            get { return _actionProcedures; }
            set
            {
                _actionProcedures = value;
                _sortedActionSPCalls.Clear();
                if(null == _actionProcedures)
                {
                    return;
                }
                _sortedActionSPCalls = _actionProcedures
                                    .OrderBy(e => e.GroupName, ApplicationUtils.GetNameOrderingComparer())
                                    .ThenBy(e => e.Name, ApplicationUtils.GetNameOrderingComparer()).ToList();
            }
        }
        /// <summary>
        /// Follows the same pattern as ActionProcedures but fills _sortedRetrievalSPCalls, so
        /// assigning one procedure set never alters the other's ordering.
        /// </summary>
        public HashSet<SPCallDefinition> RetrievalProcedures
        {
            get { return _retrievalProcedures; }
            set
            {
                _retrievalProcedures = value;
                _sortedRetrievalSPCalls.Clear();
                if(null == _retrievalProcedures)
                {
                    return;
                }
                _sortedRetrievalSPCalls = _retrievalProcedures
                                    .OrderBy(e => e.GroupName, ApplicationUtils.GetNameOrderingComparer())
                                    .ThenBy(e => e.Name, ApplicationUtils.GetNameOrderingComparer()).ToList();
            }
        }
        /// <summary>
        /// Plain auto-property with no validation. It is null until it is assigned.
        /// </summary>
        public string TemplateBindingDefinitionName { get; set; }
        public string TemplateID { get; set; }
        #endregion



        /// <summary>
        /// Class to pass around info of fields about to be looped currently.
        /// </summary>
        private class FieldInfoForFieldLoop
        {
            /// <summary>
            /// The mapping of the field, carried together with the field itself and the element
            /// that contains it so that a field loop can use all three at once.
            /// </summary>
            public FieldMapping MappingOfField { get; set; }
            public GroupableModelElement ContainingElement { get; set; }
            public IFieldElementCore Field { get; set; }
            public bool InlineName { get; set; }
        }
    }
}
