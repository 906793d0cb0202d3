namespace BRINENOR.EldeRia.Pro.GeneratorCore {
    using BRINENOR.EldeRia.Pro.ApplicationCore;
    using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
    using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
    using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
    using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
    using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
    using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
    using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
    using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
    using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
    using BRINENOR.EldeRia.Pro.Core;
    using BRINENOR.EldeRia.Pro.DBDriverCore;
    using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
    using BRINENOR.Tools.Algorithmia.Graphs;
    using BRINENOR.Tools.Algorithmia.Graphs.Algorithms;
    using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Class containing all the generator methods which are general, and needed more than once.
    /// </summary>
    public static class GeneratorUtils
    {
        /// <summary>
        /// Curates the string to the passed in string so it will produce a folder name which doesn't contain
        /// invalid chars.
        /// </summary>
        /// <param name="toCurate">The string to curate, which represents a folder path or folder path fragment.</param>
        /// <returns>the curated path which is safe to use as a folder path or folder path fragment</returns>
        /// <remarks>isn't used in all generators to prevent errors in existing projects</remarks>
        public static string CurateStringForFolderName(string toCurate)
        {
            // Whitespace becomes '_' and every other character that is not a letter or digit is
            // dropped, so "My Folder/v2.0" gives "My_Foldervs20". Input made only of punctuation
            // gives an empty string, and a null input throws.
            return new string(toCurate.Where(c => char.IsWhiteSpace(c) || char.IsLetterOrDigit(c)).Select(c => char.IsWhiteSpace(c) ? '_' : c).ToArray());
        }


        /// <summary>
        /// Performs a topological sort on the passed in list of tables so the tables are sorted on dependency, so how
        /// they are listed doesn't really matter as long as the list contains all the tables needed to produce a correct ordering.
        /// </summary>
        /// <param name="toSort">The tables to sort.</param>
        /// <returns>The dependency sorted list of tables</returns>
        public static IEnumerable<DBTable> TopologicalSortTablesOnDependency(IEnumerable<DBTable> toSort)
        {
            // Each edge runs from the FK-side table to the PK-side table, so the sorter output is
            // ordered by that dependency. Tables are added as vertices even when they have no
            // foreign keys, so they still appear in the result.
            DirectedGraph<DBTable, DirectedEdge<DBTable>> topologicalSortGraph = new DirectedGraph<DBTable, DirectedEdge<DBTable>>();
            foreach(DBTable tableToSort in toSort)
            {
                topologicalSortGraph.Add(tableToSort);
                // Constraints whose PK side lies outside toSort still add that table to the graph
                // through the edge, so it can appear in the result even though it was not passed
                // in.
                foreach(DBForeignKeyConstraint fkConstraint in tableToSort.ForeignKeyConstraints)
                {
                    // The tests here are required so the tables per relationship are sorted on dependency but all end up in the sorted list in the right order, from
                    // high-level relationship order (e.g. on PK-side) to low-level (e.g. on the FK-side) and a relationship is in the right order as well.
                    // Because we just sort on table level, the tables will contain all the relationships the entity fields will contain as well and by sorting
                    // tables on dependency, we can safely assume the entities are sorted on dependency as well.
                    if(fkConstraint.AppliesToTable != fkConstraint.PKSide)
                    {
                        // A self-referencing foreign key is skipped because an edge from a table
                        // to itself would form a cycle the topological sort cannot order.
                        topologicalSortGraph.Add(new DirectedEdge<DBTable>(fkConstraint.AppliesToTable, fkConstraint.PKSide));
                    }
                }
            }
            TopologicalSorter<DBTable, DirectedEdge<DBTable>> topologicalSorter = new TopologicalSorter<DBTable, DirectedEdge<DBTable>>(topologicalSortGraph);
            // The edge direction set above decides which end of a relationship comes first in
            // SortResults. Swapping it reverses the dependency order for every caller.
            topologicalSorter.Sort();

            return topologicalSorter.SortResults;
        }


        /// <summary>
        /// Returns the list of all target elements which are present in the DBStructure but not referenced by a fieldmapping within 
        /// the ProjectDefinition
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <param name="entity">The entity.</param>
        /// <returns>A list with unmapped target fields for an entity</returns>
        public static List<IProjectElementFieldMapTargetElement> GetUnmappedTargetFields(IGenerator executingGenerator, string driverID, EntityDefinition entity)
        {
            // Typed views and other non-entity mappings, or a missing mapping, give an empty list
            // rather than null, so callers can always enumerate the result.
            if(!(executingGenerator.ProjectDefinition.GetGroupableModelElementMapping(entity, driverID) is EntityMapping entityMapping))
            {
                return new List<IProjectElementFieldMapTargetElement>();
            }

            // fetch all split-off entities which have entity as their owner. 
            MultiValueDictionary<EntityDefinition, EntityDefinition> splitOffAssingments = executingGenerator.ProjectDefinition.GetAllSplitOffEntities(driverID);
            // if there is a mapping for entity in the mapping across all entities, entity is a split-off destination. In that case
            // we have to find it's owner and on that mapping, find the fields which are NOT present in the current enttiy mapping. By taking
            // it the other way around, we vastly reduce the amount of checks we would have to do.
            // If it's however a owner, we take the unmapped target fields to find fields which are unmapped but not in the split-off
            // entities mapped targets. This reduction in work only applies to splitoffs because the mappings might not be equal
            // so we don't need to do this for fields which are mapped to a target which isn't part of this class, e.g. if in an owner entity
            // the mapping has field X not mapped but in one of the split-off entities field X is mapped, if not checked, we'll assume field X is 
            // unmapped. 
            // this also cannot be done for in-hierarchy classes as they're the same root entity (e.g. mapping is the same 'class all' and thus the fields the
            // in-hierarchy entities define are unmapped in the base entities mapping. 
            if(splitOffAssingments.ContainsKey(entity))
            {
                // it's an owner, get the mapped targets of the split-off entities and subtract them from the list of available targets.
                HashSet<EntityDefinition> splitOffEntities = splitOffAssingments.GetValues(entity, true);
                // Targets mapped by any split-off entity are collected here so they are not
                // reported as unmapped on the owner, even though the owner's own mapping leaves
                // them unmapped.
                HashSet<IProjectElementFieldMapTargetElement> fieldsToSubtract = new HashSet<IProjectElementFieldMapTargetElement>();
                foreach(EntityDefinition splitOffEntity in splitOffEntities)
                {
                    fieldsToSubtract.AddRange(executingGenerator.ProjectDefinition.GetGroupableModelElementMapping(splitOffEntity, driverID).GetAllMappedFieldTargets());
                }
                // An owner entity returns here and never reaches the hierarchy check below, even
                // if it is itself part of a TargetPerEntityHierarchy.
                return entityMapping.GetAllUnmappedTargetElements().Except(fieldsToSubtract).ToList();
            }

            // Entities in a hierarchy share the root's mapping, so the project works out the
            // unmapped fields across the whole hierarchy instead of this single mapping.
            if(entity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy)
            {
                // part of a hierarchy which shares the mapping, let the project determine the unmapped fields for this mapping
                return executingGenerator.ProjectDefinition.GetAllUnmappedTargetFieldsForGroupableModelElementMapping(entityMapping).ToList();
            }

            // This scan is linear in the number of owners. It only tells whether the entity is
            // some owner's split-off destination.
            if(!splitOffAssingments.Any(kvp => kvp.Value.Contains(entity)))
            {
                // not a split off, get the unmapped targets
                return entityMapping.GetAllUnmappedTargetElements().ToList();
            }

            // A split-off entity reports no unmapped fields; its owner's mapping accounts for
            // those targets.
            return new List<IProjectElementFieldMapTargetElement>();
        }


        /// <summary>
        /// Determines the elements for query spec projection from the passed in <i>document</i>. The result is stored in the DocumentProjectionData instance created to
        /// hold results while collecting them. The instance is returned. If a value is passed in for <i>parentData</i>, this is reused, otherwise a new one is created
        /// and initial construction is done. This is called by the DQE query generators to define the projection of an emitted query. Upon completion the aliases are 
        /// generated and the joins need for the projection are stored. 
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="pathToExclude">The path in the document to exclude so any field mapped on a path starting with the passed in path will be correctly rebased to
        /// the start of the entity in the document. Pass null if the document target has to be used as the basis for the projection</param>
        /// <param name="inlineValueTypeFields">if set to true, fields which are part of valuetypes are directly projected and not projected as part of their value type,
        /// otherwise all fields are projected with their valuetype if the field element is part of a value type.</param>
        /// <param name="parentData">The parent data to reuse with the creation of this recursive set of projections. A new instance is created if not set.</param>
        /// <param name="nestingLevel">The nesting level.</param>
        /// <returns>
        /// The populated DocumentProjectionData instance determining the FQFN of the DocumentFieldDefinition instances in the <i>document</i> and the joins for the
        /// projection of the <i>document</i>
        /// </returns>
        public static DocumentProjectionData DetermineElementsForQuerySpecProjectionFromDocument(DocumentDefinitionBase document, SourceNavigatorPath pathToExclude, bool inlineValueTypeFields, DocumentProjectionData parentData = null, int nestingLevel = 0)
        {
            // When recursing, the parent's projection data is shared, so all nested documents add
            // their aliases and joins to one instance.
            DocumentProjectionData projectionData = parentData;
            if(parentData == null)
            {
                // Only a non-root document with cardinality Many is flagged this way, so a root
                // document is never given that flag even when it holds many elements.
                projectionData = new DocumentProjectionData(
                        ((document.Cardinality == CardinalityType.Many) && !(document is RootDocumentDefinition)),
                        pathToExclude, nestingLevel);
            }

            bool addedFields = false;
            foreach(DocumentFieldDefinition objectMember in document.Fields)
            {
                if(objectMember.Source == null)
                {
                    // no source for this field, ignore it.
                    continue;
                }

                // Embedded documents recurse using their own root entity path as the path to
                // exclude. The nesting level passed on is unchanged, not incremented.
                if(objectMember.Source.SourceType == DocumentFieldSourceType.SubElement)
                {
                    // equivalent for objectMember is a document. Get fields for the embedded document as well.
                    var embeddedDocument = (EmbeddedDocumentDefinition)objectMember.Source;
                    var pathToUse = embeddedDocument.RootElement.ReferencedEntity.Path;
                    DetermineElementsForQuerySpecProjectionFromDocument(embeddedDocument, pathToUse, inlineValueTypeFields,
                        projectionData, nestingLevel);
                }
                else
                {
                    // View-column sources are skipped and never projected from here.
                    if(objectMember.Source.SourceType == DocumentFieldSourceType.ViewColumn)
                    {
                        // ignore this one ambiguous field object, must be entered as ViewFroms
                        continue;
                    }

                    var fieldSource = objectMember.Source as EntityFieldSource;
                    if(fieldSource == null)
                    {
                        continue;
                    }

                    // The inlined name is the first hop of the value-type path joined directly to
                    // the element name with no separator, e.g. hop "Address" and element "City"
                    // give "AddressCity". With no hop the name is just the element name.
                    if(inlineValueTypeFields && !fieldSource.SourceElement.NoValueType)
                    {
                        // set the value type in the inlineaddedfieldnames dictionary
                        string firstHop = fieldSource.SourceElement.ReferencedValueType.Path.PathElements.FirstOrDefault()?.Name ?? string.Empty;
                        string inlineName = $"{firstHop}{fieldSource.ElementName}";
                        projectionData.SetInlinedFieldNameForField(objectMember, inlineName);
                    }

                    // determine the path to use. The path to use should be rebased so the path starts at the first common entity between the document and the
                    // path to exclude. 
                    var pathToUse = (parentData == null)
                                                ? fieldSource.SourceElement.ReferencedEntity.Path.NewFromIndex(pathToExclude != null ? pathToExclude.Length - 1 : 0)
                                                : fieldSource.SourceElement.ReferencedEntity.Path;

                    // Every prefix of the path is tracked, e.g. A.B.C tracks A, A.B and A.B.C, so
                    // each intermediate entity gets an alias and a join.
                    var tempNavStack = new List<Navigator>();
                    // track all paths from root to the source element, not just the full path.
                    foreach(var navigator in pathToUse.PathElements)
                    {
                        tempNavStack.Add(navigator);
                        projectionData.TrackForAlias(new SourceNavigatorPath(tempNavStack));
                    }

                    // Only the top-level call rebases the path. Recursive calls keep the full
                    // path, because the paths of nested documents are excluded through their own
                    // root path.
                    projectionData.SetSourceAliasForField(objectMember, pathToUse);
                    addedFields = true;
                }
            }

            // Without this, a non-root document that projected no fields would reserve no alias
            // for its root entity, and joins that treat that root as a to-one side would break.
            if(!addedFields && !(document is RootDocumentDefinition))
            {
                // we didn't add any fields, so the alias which has been reserved for the root entity of document won't be used for a field to be emitted.
                // This is trouble if there are joins present which consider the root entity to be one with a maximum cardinality of 1. To avoid this, 
                // we'll force this to be tracked: we track all fragments of the path but skip tracking the full path because the path has to collapse
                // with fragment to use for an actual field.
                List<Navigator> tempNavStack = new List<Navigator>();
                foreach(var navigator in document.RootElement.ReferencedEntity.Path.PathElements)
                {
                    tempNavStack.Add(navigator);
                    projectionData.TrackForAlias(new SourceNavigatorPath(tempNavStack));
                }
            }

            // Joins and aliases are built once, only in the outermost call, after every nested
            // document has added its tracking.
            if(parentData == null)
            {
                // start query building
                projectionData.BuildJoinsList();
                projectionData.BuildFieldAliases();
            }
            return projectionData;
        }


        /// <summary>
        /// Determines the name of the FQFN in the Document to emit in the DQE SelectSpecs. 
        /// </summary>
        /// <param name="fieldSource">The field source.</param>
        /// <param name="pathToExclude">The path in the document to exclude so any field mapped on a path starting with the passed in path will be correctly rebased to
        /// the start of the entity in the document. Pass null if the document target has to be used as the basis for the projection</param>
        /// <param name="inlineValueTypeFields">if set to true, fields which are part of valuetypes are directly projected and not projected as part of their value type,
        /// otherwise all fields are projected with their valuetype if the field element is part of a value type.</param>
        /// <param name="fkFieldsAreHidden">if true, fk fields to target are defined but to be reprojected to their original PK field. When false, FK fields are to be emitted
        /// as defined. Is used when there are foreign calls to an identity in the document. E.g. Order.Customer.CustomerID where CustomerID is the FK field containing the originating CustomerID</param>
        /// <returns>the full path to add in the SelectSpec</returns>
        public static string DetermineFullFieldNameForFieldSource(EntityFieldSource fieldSource, SourceNavigatorPath pathToExclude, bool inlineValueTypeFields, bool fkFieldsAreHidden)
        {
            // the path with the path to exclude already rebased
            string fieldPath = (inlineValueTypeFields && !fieldSource.SourceElement.NoValueType) ?
                                            fieldSource.SourceElement.ReferencedEntity.Path.ToString(pathToExclude) :
                                            fieldSource.SourceElement.GetCombinedPathAsStringExcludingStartPath(pathToExclude);
            // The dot separator is added only when a path exists, so a field on the base entity
            // has no leading dot.
            if(!string.IsNullOrWhiteSpace(fieldPath))
            {
                fieldPath += ".";
            }

            // now the fieldname, which may have to be rebased from the FK to PK vs. target entity
            string fieldName = fieldSource.SourceField.Name;
            // When FK fields are hidden, the FK field is projected as the PK field reached through
            // the FK-side navigator, e.g. "Customer.CustomerID" instead of the FK field name. If
            // no relationship has an FK-side navigator, the FK name is kept.
            if (fkFieldsAreHidden && fieldSource.SourceField.IsForeignKeyField)
            {
                // and it's a fk, we have to current end-fknavigator to determine the target entity for the fk field, so we can project the PK value of that one
                // instead
                var indirectFromStartRelationshipsOfFkField = fieldSource.SourceElement.ReferencedEntity.Entity.GetAllRelationshipsContainingFkField(fieldSource.SourceField, true);
                // we're interested in the relationship which has a navigator on the FK side
                var sourceRelationship = indirectFromStartRelationshipsOfFkField.FirstOrDefault(r => r != null && !string.IsNullOrWhiteSpace(r.NavigatorFkSide));
                if(sourceRelationship != null)
                {
                    var fkFieldMap = sourceRelationship.GetPkFieldAssignedToFkField(fieldSource.SourceField);
                    if(fkFieldMap != null)
                    {
                        fieldName = $"{sourceRelationship.NavigatorFkSide}.{fkFieldMap.Name}";
                    }
                }
            }

            // This matches the inlined name built in
            // DetermineElementsForQuerySpecProjectionFromDocument: the first value-type hop
            // followed directly by the field name.
            if(inlineValueTypeFields && !fieldSource.SourceElement.NoValueType)
            {
                string firstHop = fieldSource.SourceElement.ReferencedValueType.Path.PathElements.FirstOrDefault()?.Name ?? string.Empty;
                return $"{fieldPath}{firstHop}{fieldName}";
            }

            return $"{fieldPath}{fieldName}";
        }


        /// <summary>
        /// Gets the .net type as the string to emit, using the external .net types, translates the type coming in using the translation table
        /// coming in. A string representing the type to be emitted is returned.
        /// </summary>
        /// <param name="typeToEmit">The type to emit.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns> A string representing the type to be emitted.</returns>
        public static string GetDotNetTypeAsString(Type typeToEmit, IGenerator executingGenerator)
        {
            // "{0}" leaves the type name unchanged; nullable wrapping is turned off here anyway.
            return GetDotNetTypeAsString(typeToEmit, executingGenerator, "{0}", false);
        }


        /// <summary>
        /// Gets the .net type as the string to emit, using the external .net types, translates the type coming in using the translation table
        /// coming in. A string representing the type to be emitted is returned.
        /// </summary>
        /// <param name="typeToEmit">The type to emit.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="nullableTypeWrapper">The nullable type wrapper, with which the typename is wrapped if it's a value type and 
        /// <i>wrapInNullableType</i> is true</param>
        /// <param name="wrapInNullableType">if set to true the result will be produced in the nullable type wrapper parameter.</param>
        /// <returns> A string representing the type to be emitted.</returns>
        public static string GetDotNetTypeAsString(Type typeToEmit, IGenerator executingGenerator, string nullableTypeWrapper, bool wrapInNullableType)
        {
            // A null type or generator gives an empty string, not an exception.
            if((typeToEmit == null) || (executingGenerator == null))
            {
                return string.Empty;
            }

            string toReturn = string.Empty;
            if(typeToEmit.IsArray)
            {
                // Array types skip the external-type lookup and nullable wrapping. Brackets are
                // swapped for the language's index characters, so System.Int32[] becomes
                // System.Int32() for a language that uses parentheses.
                toReturn = typeToEmit.ToString().Replace("[", executingGenerator.LanguageToUse.ArrayIndexOperatorOpenChar).Replace("]", executingGenerator.LanguageToUse.ArrayIndexOperatorCloseChar);
            }
            else
            {
                // A registered external type name takes priority over the friendly name built from
                // the type.
                string externalTypeName = executingGenerator.GetExternalTypeNameForTypeIfAny(typeToEmit);
                toReturn = string.IsNullOrEmpty(externalTypeName) ? ProduceDotNetTypeName(typeToEmit, wrapInNullableType, nullableTypeWrapper) : externalTypeName;
            }
            return toReturn;
        }


        /// <summary>
        /// Gets the types to inherit from and/or implement from the passed in element, for a C# element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="baseClassSettingName">Name of the base class setting to read from the element</param>
        /// <param name="frameworkHolder">The framework holder used to resolve serialized code generation level values (e.g. childHierarchies)</param>
        /// <returns>A comma separated string with the types to inherit from and will be applied after the ':'</returns>
        public static string GetInheritedTypesAsStringCSharp(IOutputSettingValuesTarget element, string baseClassSettingName, ITargetFrameworkHolder frameworkHolder)
        {
            var toInherit = new List<string>();
            // The base class goes first, so after the ':' it comes before the interfaces, as C#
            // requires. An empty setting is removed by the filter below.
            toInherit.Add((element.GetRealStringSettingValueWithMacrosResolved(baseClassSettingName, frameworkHolder) ?? string.Empty).Trim());
            toInherit.AddRange(element.GetAdditionalInterfaces(frameworkHolder));
            // Entries that are empty or all whitespace are dropped, so no stray ", " is emitted
            // when there is no base class or no interface.
            return string.Join(", ", toInherit.Where(s => s.Trim().Length > 0).ToArray());
        }


        /// <summary>
        /// Gets the types to inherit from and/or implement from the passed in element, for a VB.net element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="baseClassSettingName">Name of the base class setting to read from the element</param>
        /// <param name="frameworkHolder">The framework holder used to resolve serialized code generation level values (e.g. childHierarchies)</param>
        /// <returns>A string with Inherits and Implements statements to produce as a whole.</returns>
        public static string GetInheritedTypesAsStringVBNet(IOutputSettingValuesTarget element, string baseClassSettingName, ITargetFrameworkHolder frameworkHolder)
        {
            var toInherit = new StringBuilder();
            string baseClass = (element.GetRealStringSettingValueWithMacrosResolved(baseClassSettingName, frameworkHolder) ?? string.Empty).Trim();
            if(!string.IsNullOrEmpty(baseClass))
            {
                // base class  available according to the user
                toInherit.AppendFormat("\t\tInherits {0}", baseClass);
            }

            // Each statement starts with two tabs and is put on its own line; no line break
            // follows the last statement.
            foreach(var ifc in element.GetAdditionalInterfaces(frameworkHolder).Where(s => s.Trim().Length > 0))
            {
                toInherit.AppendFormat("{0}\t\tImplements {1}", toInherit.Length > 0 ? Environment.NewLine : string.Empty, ifc);
            }

            return toInherit.ToString();
        }


        /// <summary>
        /// Gets the custom property name to emit in code, from the custom property passed in, with which the property can be added to a peristent entity. 
        /// The string is already stripped from quotes, newlines and otherwise not handy characters.
        /// </summary>
        /// <param name="customProperty">The custom property.</param>
        /// <returns>value of the custom property, stripped of needless chars.</returns>
        public static string GetCustomPropertyName(KeyValuePair<string, string> customProperty) => customProperty.Key.Replace(Environment.NewLine, "\\n").Replace("\"", "'");


        /// <summary>
        /// Gets the custom property value to emit in code, from the custom property passed in, with which the property can be added to a persistent entity. 
        /// The string is already stripped from quotes, newlines and otherwise not handy characters.
        /// </summary>
        /// <param name="customProperty">The custom property.</param>
        /// <returns>value of the custom property, stripped of needless chars.</returns>
        public static string GetCustomPropertyValue(KeyValuePair<string, string> customProperty) => GeneratorUtils.StripFromCLRFs(customProperty.Value, true, true);


        /// <summary>
        /// Strips the passed in string from CLR fs. If <i>convertDoublequotes</i> is set to true, double quotes are also preplaced with single quotes. If <i>limitLength</i> is
        /// set to true, the string is truncated if it's length is greater than 2000.
        /// </summary>
        /// <param name="toStrip">To strip.</param>
        /// <param name="convertDoubleQuotes">if set to <c>true</c> double quotes are convert to single quotes.</param>
        /// <param name="limitLength">if set to <c>true</c> trim the string to 2000 characters.</param>
        /// <returns>Stripped string.</returns>
        public static string StripFromCLRFs(string toStrip, bool convertDoubleQuotes, bool limitLength)
        {
            var toReturn = toStrip;
            // The platform newline is replaced first so a "\r\n" pair becomes one space rather
            // than two. The lone "\n" and "\r" left over are replaced after it.
            toReturn = toReturn.Replace(Environment.NewLine, " ");
            toReturn = toReturn.Replace("\n", " ");
            toReturn = toReturn.Replace("\r", " ");
            if(convertDoubleQuotes)
            {
                toReturn = toReturn.Replace("\"", "'");
            }
            // The cut happens after the replacements, so the 2000-character limit applies to the
            // converted text.
            if(limitLength && toReturn.Length > 2000)
            {
                toReturn = toReturn.Substring(0, 2000);
            }

            return toReturn;
        }


        /// <summary>
        /// Gets the discriminator field for the given entity, which will be retrieved from the subhierarchy the entity is a member of. If the entity isn't
        /// a member of an inheritance hierarchy which uses a discriminator, null is returned
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="currentProject">The current project.</param>
        /// <returns>the discriminator field of the subhierarchy the entity is a member of and which is used to differentiate entities, or null if the entity
        /// isn't a member of an inheritance hierarchy which uses a discriminator.</returns>
        public static IFieldElementCore GetDiscriminatorField(EntityDefinition entity, Project currentProject)
        {
            // Only TargetPerEntityHierarchy entities have a discriminator. Any other inheritance
            // type, or a null argument, gives null.
            if((entity == null) || (currentProject == null) || (entity.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy))
            {
                return null;
            }

            var subhierarchy = currentProject.GetSubHierarchyForEntity(entity);
            return subhierarchy?.HierarchyRoot.DiscriminatorField;
        }


        /// <summary>
        /// Gets the discriminator field mapping for the given entity, which will be retrieved from the subhierarchy the entity is a member of and will
        /// be from the mapping of the driver of the executing generator. If the entity isn't a member of a subhierarchy which uses a discriminator or the
        /// field encapsulating the discriminator for the subhierarchy the entity is a member of isn't mapped or available, null is returned
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>The fieldmapping for the discriminator field of the subhierarchy the entity is a member of and which is used to differentiate entities,
        /// or null if the entity isn't a member of an inheritance hierarchy or the field isn't mapped or not available.</returns>
        public static FieldMapping GetDiscriminatorFieldMapping(EntityDefinition entity, IGenerator executingGenerator)
        {
            return GetDiscriminatorFieldMapping(entity, executingGenerator, executingGenerator.DriverID);
        }


        /// <summary>
        /// Gets the discriminator field mapping for the given entity, which will be retrieved from the subhierarchy the entity is a member of and will
        /// be from the mapping of the driver of the executing generator. If the entity isn't a member of a subhierarchy which uses a discriminator or the
        /// field encapsulating the discriminator for the subhierarchy the entity is a member of isn't mapped or available, null is returned
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>
        /// The fieldmapping for the discriminator field of the subhierarchy the entity is a member of and which is used to differentiate entities,
        /// or null if the entity isn't a member of an inheritance hierarchy or the field isn't mapped or not available.
        /// </returns>
        public static FieldMapping GetDiscriminatorFieldMapping(EntityDefinition entity, IGenerator executingGenerator, string driverID)
        {
            // Unlike the project-based overload, a null executingGenerator is not checked here and
            // throws.
            if((entity == null) || (entity.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy))
            {
                return null;
            }

            var project = executingGenerator.ProjectDefinition;
            EntityDefinition hierarchyRoot = project.GetSubHierarchyRootForEntity(entity);
            if(hierarchyRoot == null)
            {
                return null;
            }

            // get the discriminator field from the root. This can be null, if a root with no discriminator field is used, therefore no discriminator value
            // is available.
            var discriminatorField = hierarchyRoot.DiscriminatorField;
            if(discriminatorField == null)
            {
                return null;
            }

            // find the mapping of the root
            var hierarchyRootMapping = project.GetGroupableModelElementMapping(hierarchyRoot, driverID);
            // The field mapping is taken from the root's mapping because all entities in the
            // hierarchy share the root's target.
            if(hierarchyRootMapping == null)
            {
                return null;
            }

            // find the mapping for the field
            return hierarchyRootMapping.GetFieldMappingOfField(discriminatorField);
        }


        /// <summary>
        /// Gets the discriminator value of the given entity as a string to emit in code. The discriminator value is retrieved from the subhierarchy
        /// the entity is a member of and the value is translated to a string to emit in code. If the entity is not a member of an inheritance
        /// hierarchy which uses a discriminator, an empty string is returned.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>the discriminator value of the subhierarchy the entity is a member of and which is used to differentiate entities (as a string), or null 
        /// if the entity isn't a member of an inheritance hierarchy which uses a discriminator.</returns>
        public static string GetDiscriminatorValueAsString(EntityDefinition entity, IGenerator executingGenerator)
        {
            return GetDiscriminatorValueAsString(entity, executingGenerator, true);
        }


        /// <summary>
        /// Gets the discriminator value of the given entity as a string to emit in code. The discriminator value is retrieved from the subhierarchy
        /// the entity is a member of and the value is translated to a string to emit in code. If the entity is not a member of an inheritance
        /// hierarchy which uses a discriminator, an empty string is returned. If includeTypeCast is set to true, the discriminator value with a cast
        /// is returned.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="includeTypeCast">if set to true, the value is returned with a cast, otherwise without</param>
        /// <returns>the discriminator value of the subhierarchy the entity is a member of and which is used to differentiate entities (as a string), or null 
        /// if the entity isn't a member of an inheritance hierarchy which uses a discriminator.</returns>
        /// <remarks>Used for filters (uses includeTypeCast equals false)</remarks>
        public static string GetDiscriminatorValueAsString(EntityDefinition entity, IGenerator executingGenerator, bool includeTypeCast)
        {
            // The default pattern wraps string values in double quotes, e.g. value abc is emitted
            // as "abc".
            return GetDiscriminatorValueAsString(entity, executingGenerator, includeTypeCast, @"""{0}""");
        }


        /// <summary>
        /// Gets the discriminator value of the given entity as a string to emit in code. The discriminator value is retrieved from the subhierarchy
        /// the entity is a member of and the value is translated to a string to emit in code. If the entity is not a member of an inheritance
        /// hierarchy which uses a discriminator, an empty string is returned. If includeTypeCast is set to true, the discriminator value with a cast
        /// is returned. <i>stringPattern</i> is a stringpattern (String.Format) used to emit the actual string in code. This is used to wrap the
        /// discriminator value enclosed in quotes with a type-cast to the string type.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="includeTypeCast">if set to true, the value is returned with a cast, otherwise without</param>
        /// <param name="stringPattern">Pattern to use to emit discriminator value if the type is string.</param>
        /// <returns>
        /// the discriminator value of the subhierarchy the entity is a member of and which is used to differentiate entities (as a string), or null 
        /// if the entity isn't a member of an inheritance hierarchy which uses a discriminator.
        /// </returns>
        public static string GetDiscriminatorValueAsString(EntityDefinition entity, IGenerator executingGenerator, bool includeTypeCast, string stringPattern)
        {
            if((entity == null) || (executingGenerator == null))
            {
                return string.Empty;
            }

            if(entity.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy)
            {
                return string.Empty;
            }

            // retrieve the value and check the .net type of it.
            var discriminatorValue = entity.DiscriminatorValue;
            // GetDiscriminatorField returns null for a sub-hierarchy root without a discriminator
            // field, and this dereference then throws.
            var discriminatorFieldType = GeneratorUtils.GetDiscriminatorField(entity, executingGenerator.ProjectDefinition).FieldType.RepresentedType;
            // String and Guid values use the pattern whatever includeTypeCast is, so the quotes
            // are always present. A Guid is emitted as new Guid("...").
            if(discriminatorFieldType == typeof(string))
            {
                return string.Format(stringPattern, discriminatorValue);
            }
            if(discriminatorFieldType == typeof(Guid))
            {
                return string.Format("new Guid(" + stringPattern + ")", discriminatorValue);
            }

            // Int values are emitted bare, since an int literal needs no cast.
            if(discriminatorFieldType == typeof(int))
            {
                return discriminatorValue.ToString();
            }

            if(includeTypeCast)
            {
                // cast the value. Use the cast shortcut if the language is C#, otherwise use the VB.NET conversion function
                bool languageIsCSharp = executingGenerator.LanguageToUse.Name == "C#";
                switch(Type.GetTypeCode(discriminatorFieldType))
                {
                    case TypeCode.Boolean:
                        return languageIsCSharp ? string.Format("(bool){0}", discriminatorValue) : string.Format("CBool({0})", discriminatorValue);
                    case TypeCode.Byte:
                        return languageIsCSharp ? string.Format("(byte){0}", discriminatorValue) : string.Format("CByte({0})", discriminatorValue);
                    case TypeCode.Char:
                    // Char and SByte values are emitted without a cast in both languages.
                    case TypeCode.SByte:
                        return discriminatorValue.ToString();
                    case TypeCode.Int16:
                        return languageIsCSharp ? string.Format("(short){0}", discriminatorValue) : string.Format("CShort({0})", discriminatorValue);
                    case TypeCode.Decimal:
                        return languageIsCSharp ? string.Format("(decimal){0}", discriminatorValue) : string.Format("CDec({0})", discriminatorValue);
                    case TypeCode.Int64:
                        return languageIsCSharp ? string.Format("(long){0}", discriminatorValue) : string.Format("CLng({0})", discriminatorValue);
                    default:
                        return discriminatorValue.ToString();
                }
            }

            return discriminatorValue.ToString();
        }


        /// <summary>
        /// Processes the code generation option macros in the passed in string. Usually the macros are located in the filename
        /// items to produce during code generation.
        /// </summary>
        /// <param name="toProcess">To process.</param>
        /// <param name="currentElement">The current element to use to replace {$ElementName}.</param>
        /// <param name="executingGenerator">The executing generator, used to retrieve the specifyable macro values.</param>
        /// <returns>the string specified with all code gen option macro's replaced with their applicable values. If currentelement
        /// or executingGenerator is null, toProcess is returned as-is.</returns>
        public static string ProcessCodeGenerationOptionMacros(string toProcess, IGroupableElement currentElement, IGenerator executingGenerator)
        {
            // With no element or generator, the string is returned unchanged and its macros are
            // left in place.
            if((currentElement == null) || (executingGenerator == null))
            {
                return toProcess;
            }

            // The replacement is exact and case-sensitive, so only the literal tokens
            // {$ElementName} and {$RootNamespace} are replaced.
            return toProcess.Replace(@"{$ElementName}", currentElement.Name).Replace(@"{$RootNamespace}", executingGenerator.RootNamespaceToUse);
        }


        /// <summary>
        /// Gets all relationships present in the mapping out of the pairs coming in which which have an entity as spcified in the relationship present in the <i>executingGenerator</i>
        /// as a key and the entities (one per relationship) as values. If <i>executingGenerator</i> is null, an empty map is returned.
        /// </summary>
        /// <param name="relationshipsToExamine">The relationships to examine.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns></returns>
        public static Dictionary<Pair<RelationshipEdge, bool>, EntityDefinition> GetRelationshipsWithRelatedEntity(IEnumerable<Pair<RelationshipEdge, bool>> relationshipsToExamine, IGenerator executingGenerator)
        {
            if(executingGenerator == null)
            {
                return new Dictionary<Pair<RelationshipEdge, bool>, EntityDefinition>();
            }

            Dictionary<Pair<RelationshipEdge, bool>, EntityDefinition> validRelationshipsBaseMap = new Dictionary<Pair<RelationshipEdge, bool>, EntityDefinition>();
            foreach(Pair<RelationshipEdge, bool> relationship in relationshipsToExamine)
            {
                // Value2 chooses which end of the edge is the related entity: true means
                // EndVertex, false means StartVertex. Only relationships whose related entity is
                // in the generator's scope are kept.
                if((relationship.Value2 && executingGenerator.Entities.Contains(relationship.Value1.EndVertex)) ||
                    (!relationship.Value2 && executingGenerator.Entities.Contains(relationship.Value1.StartVertex)))
                {
                    // Add throws if the same pair appears twice in the input.
                    validRelationshipsBaseMap.Add(relationship, relationship.Value2 ? relationship.Value1.EndVertex : relationship.Value1.StartVertex);
                }
            }

            return validRelationshipsBaseMap;
        }


        /// <summary>
        /// Gets all relationships in the project which are in scope of the generation process.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>all relationships in the project which are in the scope of the generation process (e.g. both sides are in the collection)</returns>
        public static IEnumerable<RelationshipEdge> GetAllRelationshipsInScope(IGenerator executingGenerator)
        {
            return executingGenerator.ProjectDefinition.EntityModel.Edges.Where(r => executingGenerator.Entities.Contains(r.StartVertex) && executingGenerator.Entities.Contains(r.EndVertex));
        }


        /// <summary>
        /// Gets the relationships to walk, in the proper specification, which is wrapped in a Pair, telling the generator if the end-fk navigator 
        /// has to be emitted as well, if includeInherited is set to true. The relationships are fetched using the project and which relationship
        /// types to to filter are enumerable present on.
        /// </summary>
        /// <param name="includeInheritedSpecified">if set to true, the inherited relationships are included</param>
        /// <param name="relationshipTypesToFilterOn">The relationship types to filter on.</param>
        /// <param name="executingGenerator">The current chunk manager.</param>
        /// <param name="entity">The entity.</param>
        /// <returns>
        /// the list of relationships to walk, all filtered on relationship type
        /// </returns>
        public static List<KeyValuePair<Pair<RelationshipEdge, bool>, EntityDefinition>> GetRelationshipsToWalk(bool includeInheritedSpecified, HashSet<EntityRelationshipType> relationshipTypesToFilterOn, IGenerator executingGenerator, EntityDefinition entity)
        {
            if((executingGenerator == null) || (entity == null))
            {
                return new List<KeyValuePair<Pair<RelationshipEdge, bool>, EntityDefinition>>();
            }
            // The result is sorted by the related entity's full name so the emitted order is
            // deterministic.
            return GetRelationshipsWithRelatedEntity(executingGenerator.ProjectDefinition.GetAllRelationshipsOfSpecificTypesForEntity(entity, includeInheritedSpecified, relationshipTypesToFilterOn), executingGenerator)
                .Where(kvp => executingGenerator.Entities.Contains(kvp.Value))
                .OrderBy(kvp => kvp.Value.FullName, ApplicationUtils.GetNameOrderingComparer()).ToList();
        }


        /// <summary>
        /// Gets the SP call for element target.
        /// </summary>
        /// <param name="sourceElement">The source element.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>an SPCallDefinition instance if the target for the element mapping is an SP target, otherwise null is returned.</returns>
        public static SPCallDefinition GetSPCallForElementTarget(GroupableModelElement sourceElement, IGenerator executingGenerator)
        {
            if((sourceElement == null) || (executingGenerator == null))
            {
                return null;
            }

            var mapping = executingGenerator.ProjectDefinition.GetGroupableModelElementMapping(sourceElement, executingGenerator.DriverID);
            SPCallDefinition toReturn = null;
            // Only mappings to a stored-procedure resultset give a call. The first call by name
            // ordering is chosen when several calls target the same procedure.
            if((mapping.MappedTarget != null) && (mapping.MappedTarget.ElementType == ProjectElementMapTargetElementType.StoreProcedure))
            {
                var targetStoredProcedure = ((DBStoredProcedureResultset)mapping.MappedTarget);
                // GetValues is given true, presumably so a procedure with no mapped calls returns
                // an empty set and not null; FirstOrDefault then gives null.
                toReturn = executingGenerator.ProjectDefinition.GetAllMappedSPCallsPerTarget(executingGenerator.DriverID).GetValues(targetStoredProcedure.OwningStoredProcedure, true).OrderBy(sc => sc.Name, ApplicationUtils.GetNameOrderingComparer()).FirstOrDefault();
            }
            return toReturn;
        }


        /// <summary>
        /// Gets the real length of the maximum.
        /// </summary>
        /// <param name="specifiedLength">Length of the specified.</param>
        /// <param name="type">The type.</param>
        /// <returns>
        /// real max-length, aware of empty values.
        /// </returns>
        public static int GetRealMaxLength(int specifiedLength, Type type)
        {
            int toReturn = specifiedLength;
            // A length of 0 means unlimited only for strings and arrays, e.g. (0, string) gives
            // int.MaxValue. For other types 0 is kept.
            if(toReturn == 0)
            {
                // empty length, check type, if it's a string, it's max
                if((type == typeof(string)) || (typeof(Array).IsAssignableFrom(type)))
                {
                    toReturn = int.MaxValue;
                }
            }
            return toReturn;
        }


        /// <summary>
        /// Gets the storedprocedure parameters to walk, using the sp call definition and the executing generator passed in. 
        /// </summary>
        /// <param name="noCursors">if set to true, only non cursor parameters are returned.</param>
        /// <param name="cursorsOnly">if set to true, only cursor parameters are returned. noCursors takes precedence over cursorsOnly</param>
        /// <param name="spCall">The sp call.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>
        /// an IEnumerable with the filtered and ordered parameters
        /// </returns>
        public static IEnumerable<SPCallParameterDefinition> GetStoredProcedureParametersToWalk(bool noCursors, bool cursorsOnly, SPCallDefinition spCall, IGenerator executingGenerator)
        {
            if((spCall == null) || (executingGenerator == null))
            {
                return new List<SPCallParameterDefinition>();
            }

            var spCallMapping = executingGenerator.ProjectDefinition.GetGroupableModelElementMapping(spCall, executingGenerator.DriverID);
            // With no mapped procedure there are no parameters to walk, and the cast below would
            // fail on a null target.
            if(spCallMapping.MappedTarget == null)
            {
                // No procedure mapped
                return new List<SPCallParameterDefinition>();
            }

            // find out if the proc is a 'data retrieval' proc and if so, and the calledprocedure emits its result sets using output parameters these
            // have to be filtered out.
            bool isRetrievalProc = (((DBStoredProcedure)spCallMapping.MappedTarget).NumberOfResultsets > 0);
            bool outputParametersDefineResultset = executingGenerator.DriverSupportsRdbmsFunctionalityAspect(RdbmsFunctionalityAspect.OutputParametersDefineResultsets);

            // With both flags true, noCursors wins for non-cursor parameters, but cursor
            // parameters still pass through the cursorsOnly branch, so both kinds are returned.
            var toReturn = spCallMapping.FieldMappings.Select(pm => new { pm = pm, targetParam = ((DBStoredProcedureParameter)pm.MappedTarget) })
                                .Where(c => (noCursors && !c.targetParam.IsResultsetParameter) ||
                                            (cursorsOnly && c.targetParam.IsResultsetParameter) ||
                                            (!noCursors && !cursorsOnly))
                                .Where(c => !outputParametersDefineResultset || !isRetrievalProc || (outputParametersDefineResultset && isRetrievalProc && (c.targetParam.Direction != ParameterDirection.Output)))
                                .OrderBy(c => c.targetParam.OrdinalPosition)
                                .Select(c => (SPCallParameterDefinition)c.pm.MappedFieldInstance);
            return toReturn;
        }


        /// <summary>
        /// Gets all field mappings to traverse for entity. In case of a class hierarchy, all mappings of the entities up the class hierarchy to the root have to be
        /// emitted to be able to create the entity object to persist.
        /// </summary>
        /// <param name="currentProject">The current project.</param>
        /// <param name="mapping">The mapping.</param>
        /// <returns></returns>
        public static IEnumerable<FieldMapping> GetAllFieldMappingsToTraverseForEntity(Project currentProject, GroupableModelElementMapping mapping)
        {
            if((mapping == null) || (currentProject == null))
            {
                return new List<FieldMapping>();
            }

            // Non-entity mappings, and entities outside a TargetPerEntityHierarchy, return their
            // own field mappings directly.
            if(!(mapping is EntityMapping entityMapping) || (entityMapping.MappedEntity.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy))
            {
                // not a hierarchy or not based on entities (but typed views, in that case which are dynamic); all fields can be mapped directly,
                // emit them all
                return mapping.FieldMappings;
            }

            var fieldMappingsToReturn = new List<FieldMapping>();
            // it's a mapping of an entity which is using class per hierarchy. We have to write all fields defined in it plus in the fields of the entities
            // up the class hierarchy.
            // get the root of the hierarchy
            EntityDefinition hierarchyRoot = currentProject.GetSubHierarchyRootForEntity(entityMapping.MappedEntity);
            if(hierarchyRoot == entityMapping.MappedEntity)
            {
                // we're fetching the mapping for the hierarchyRoot, simply return this
                return mapping.FieldMappings;
            }

            // root is elsewhere, so add the mapping we have, plus all mappings we also going to use.
            var parentEntities = currentProject.GetAllEntitiesOnPathToHierarchyRoot(entityMapping.MappedEntity);
            // The entity's own mappings come first, then each parent's mappings in order toward
            // the root.
            fieldMappingsToReturn.AddRange(entityMapping.FieldMappings);
            foreach(EntityDefinition parentEntity in parentEntities)
            {
                var parentEntityMapping = currentProject.GetGroupableModelElementMapping(parentEntity, mapping.DriverID);
                fieldMappingsToReturn.AddRange(parentEntityMapping.FieldMappings);
                // The loop stops once the root's mappings are added, in case the list goes past
                // the root.
                if(parentEntity == hierarchyRoot)
                {
                    break;
                }
            }

            return fieldMappingsToReturn;
        }


        /// <summary>
        /// Gets the storedprocedure parameter mappings to walk, using the sp call definition and the executing generator passed in. Similar to
        /// GetStoredProcedureParametersToWalk except this method returns the fieldmapping
        /// instance instead of the invidiual fieldMappingInstance
        /// </summary>
        /// <param name="noCursors">if set to true, only non cursor parameters are returned.</param>
        /// <param name="cursorsOnly">if set to true, only cursor parameters are returned. noCursors takes precedence over cursorsOnly</param>
        /// <param name="spCall">The sp call.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>
        /// an IEnumerable with the filtered and ordered parameters
        /// </returns>
        public static IEnumerable<FieldMapping> GetStoredProcedureParameterMappingsToWalk(bool noCursors, bool cursorsOnly, SPCallDefinition spCall, IGenerator executingGenerator)
        {
            // Parameters are filtered and ordered by the shared walker, so the mappings come out
            // in ordinal order.
            var parameters = GetStoredProcedureParametersToWalk(noCursors, cursorsOnly, spCall, executingGenerator);
            var spCallMapping = executingGenerator.ProjectDefinition.GetGroupableModelElementMapping(spCall, executingGenerator.DriverID);
            foreach(var parameter in parameters)
            {
                // Because this is an iterator, argument checks and lookups run only when the
                // result is enumerated. A null spCall with a non-null generator fails at that
                // point, not at the call.
                yield return spCallMapping.GetFieldMappingOfField(parameter);
            }
        }


        /// <summary>
        /// Checks if the passed in SP has input parameters. If a SP call wasn't passed in, defined, or otherwise something is missing
        /// to execute the call, false is returned.
        /// </summary>
        /// <param name="spCall">The sp call.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>true if the Sp call has input parameters, otherwise false</returns>
        public static bool CheckIfCurrentSPCallHasInputParameters(SPCallDefinition spCall, IGenerator executingGenerator)
        {
            // Input-output parameters are not counted here; only parameters with direction Input
            // are.
            return GetStoredProcedureParametersToWalk(true, false, spCall, executingGenerator).Any(p => p.Direction == ParameterDirection.Input);
        }


        /// <summary>
        /// Checks if the current passed in SP call definition has output parameters. If a SP call wasn't
        /// passed in, defined, or otherwise something is missing to execute the call, false is returned.
        /// </summary>
        /// <param name="noCursors">if set to true, cursor output parameters are filtered out of the result.</param>
        /// <param name="spCall">The sp call.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>true if the current sp call has output parameters, otherwise false.</returns>
        public static bool CheckIfCurrentSPCallHasOutputParameters(bool noCursors, SPCallDefinition spCall, IGenerator executingGenerator)
        {
            var parameters = GetStoredProcedureParametersToWalk(noCursors, false, spCall, executingGenerator);
            var mapping =  executingGenerator.ProjectDefinition.GetGroupableModelElementMapping(spCall, executingGenerator.DriverID);
            // This counts Output, InputOutput and ReturnValue parameters. Cursor parameters are
            // excluded only when noCursors is true.
            return parameters.Any(p => (p.Direction != ParameterDirection.Input) && (!noCursors || (noCursors && 
                    !((DBStoredProcedureParameter)mapping.GetFieldMappingOfField(p).MappedTarget).IsResultsetParameter)));
        }


        /// <summary>
        /// Checks if the current passed in SP call definition has cursor parameters (resultsets). If a SP call wasn't
        /// passed in, defined, or otherwise something is missing to execute the call, false is returned.
        /// </summary>
        /// <param name="spCall">The sp call.</param>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>true if the current sp call has cursor parameters, otherwise false.</returns>
        public static bool CheckIfCurrentSPCallHasCursorParameters(SPCallDefinition spCall, IGenerator executingGenerator)
        {
            var parameters = GetStoredProcedureParametersToWalk(false, true, spCall, executingGenerator);
            var mapping = executingGenerator.ProjectDefinition.GetGroupableModelElementMapping(spCall, executingGenerator.DriverID);
            return parameters.Any(p => ((DBStoredProcedureParameter)mapping.GetFieldMappingOfField(p).MappedTarget).IsResultsetParameter);
        }


        /// <summary>
        /// Ensures the string coming in starts with a lowercase character, but uses a slightly different way than
        /// MakeFirstLowerCase does: if the string contains just 1 char, the result is the single char coming in, but 
        /// lowercased, instead of capitalized when using MakeFirstLowerCase.
        /// </summary>
        /// <param name="toCamelCase">To camel case.</param>
        /// <returns></returns>
        public static string CamelCaseString(string toCamelCase)
        {
            // An empty string gives an empty string, and one character is lowercased, e.g. "A"
            // becomes "a". A null input throws.
            if(toCamelCase.Length <= 1)
            {
                // 1 char, simply return the string, but lowercased
                return toCamelCase.ToLowerInvariant();
            }

            // make the first character lowercase
            return toCamelCase.Substring(0, 1).ToLowerInvariant() + toCamelCase.Substring(1, toCamelCase.Length - 1);
        }


        /// <summary>
        /// Uses the singular to plural transformer instance to pluralize the string coming in, and return a pluralized version of
        /// the string.
        /// </summary>
        /// <param name="toPluralize">The string to pluralize.</param>
        /// <returns>a pluralized version of toPluralize.</returns>
        public static string PluralizeString(string toPluralize)
        {
            return DesignerEventController.OnNameSingularToPluralConversion(toPluralize);
        }


        /// <summary>
        /// Uses the singular to plural transformer instance to singularize the string coming in, and return an singularized version of
        /// the string.
        /// </summary>
        /// <param name="toSingularize">The string to singularize.</param>
        /// <returns>a singularized version of toSingularize.</returns>
        public static string SingularizeString(string toSingularize)
        {
            return DesignerEventController.OnNamePluralToSingularConversion(toSingularize);
        }


        /// <summary>
        /// Converts the string given as input to a string with the words delimited by spaces.
        /// </summary>
        /// <param name="toDelimit">To delimit.</param>
        /// <returns></returns>
        public static string SpaceDelimitString(string toDelimit)
        {
            return string.Join(" ", CoreUtils.FragmentizeString(toDelimit, true, true).ToArray());
        }


        /// <summary>
        /// Returns back the keyword for the boolean value passed in to be used in code.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="value">if set to true, the value is emitted, otherwise false.</param>
        /// <returns>
        /// Keyword representing value
        /// </returns>
        public static string BooleanToKeyword(IGenerator executingGenerator, bool value)
        {
            return executingGenerator.LanguageToUse.GetKeyword(value ? @"trueKeyword" : @"falseKeyword");
        }


        /// <summary>
        /// Gets the name of the sequence based on the isidentity setting in the sub element mapping.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="subElementMapping">The sub element mapping.</param>
        /// <returns></returns>
        public static string GetSequenceName(IGenerator executingGenerator, FieldMapping subElementMapping)
        {
            string toReturn = string.Empty;
            if(subElementMapping.SequenceToUse != null)
            {
                // The checks run in this order: a driver whose sequences have no schema gets the
                // bare name, one with catalogs and schemas gets the name with catalog, and any
                // other gets the full name.
                if(executingGenerator.DriverSupportsRdbmsFunctionalityAspect(RdbmsFunctionalityAspect.SequencesHaveNoSchema))
                {
                    toReturn = subElementMapping.SequenceToUse.Name;
                }
                else if(executingGenerator.DriverSupportsRdbmsFunctionalityAspect(RdbmsFunctionalityAspect.CatalogRelatedFunctionality) && executingGenerator.DriverSupportsRdbmsFunctionalityAspect(RdbmsFunctionalityAspect.SchemaRelatedFunctionality))
                {
                    toReturn = subElementMapping.SequenceToUse.FullNameWithCatalog;
                }
                else
                {
                    toReturn = subElementMapping.SequenceToUse.FullName;
                }
            }
            return toReturn;
        }


        /// <summary>
        /// Gets the typeconverter type to emit in code, found based on the mapping coming in and the element from which the typeconverter
        /// related data has to be found. Can return a system registered typeconverter or a custom typeconverter.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="subElementMapping">The field mapping.</param>
        /// <returns>typename of the type converter to emit, or empty if no typeconverter is to be emitted</returns>
        public static string GetTypeConverterTypeName(IGenerator executingGenerator, FieldMapping subElementMapping)
        {
            string toReturn = string.Empty;
            if(subElementMapping.TypeConverterToUse != null)
            {
                string typeConverterType = subElementMapping.TypeConverterToUse.TypeFullName;
                // A system type converter registered on the generator replaces the converter's own
                // type name.
                string overrideTypeConverter = executingGenerator.SystemTypeConverters.GetValue(subElementMapping.TypeConverterToUse);
                if(!string.IsNullOrEmpty(overrideTypeConverter))
                {
                    typeConverterType = overrideTypeConverter;
                }
                toReturn = typeConverterType;
            }
            return toReturn;
        }


        /// <summary>
        /// Produces the type name for the field given in, using the system keywords provided in the Project instance or the external datatypename definitions.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="currentProject">The current project.</param>
        /// <param name="typePattern">The type pattern.</param>
        /// <returns>string containing the .NET type which matches SqlType and size as much as possible</returns>
        public static string ProduceDotNetTypeName(IFieldElementCore field, Project currentProject, string typePattern)
        {
            if((field == null) || (field.FieldType == null))
            {
                return string.Empty;
            }

            // Value-type fields return the value type's name, and the nullable pattern is not
            // applied.
            if(field.FieldType.KindOfType == FieldTypeKind.ValueType)
            {
                return ((ValueTypeDefinition)field.FieldType).Name;
            }

            // no valuetype, native type
            if(field.FieldType.RepresentedType == null)
            {
                // no type found
                return string.Empty;
            }

            // The nullable pattern is applied only when the field is optional and its
            // GenerateAsNullableType setting is on.
            return ProduceDotNetTypeName(field.FieldType.RepresentedType, 
                                            field.OutputSettingValues.GetRealBoolSettingValue("GenerateAsNullableType", currentProject) && field.IsOptional, typePattern);
        }


        /// <summary>
        /// Produces the name of the .net type given as <i>dotNetType</i>, which will be used in emitting code for this .net type and use the <i>typePattern</i>
        /// to generate in case of a nullable type.
        /// </summary>
        /// <param name="dotNetType">Type of the .net.</param>
        /// <param name="generateAsNullableType">if set to <c>true</c> [generate as nullable type].</param>
        /// <param name="typePattern">The type pattern.</param>
        /// <returns>string containing the .NET type which matches SqlType and size as much as possible</returns>
        public static string ProduceDotNetTypeName(Type dotNetType, bool generateAsNullableType, string typePattern)
        {
            string toReturn = dotNetType.ToFriendlyName(typePattern);
            // Reference types are never wrapped, since they can already hold null.
            if(generateAsNullableType && dotNetType.IsValueType)
            {
                toReturn = string.Format(typePattern, toReturn);
            }
            return toReturn;
        }
        

        /// <summary>
        /// Gets all relationship infos for entity, uses the passed in generator to determine what relationships are mapped for this entity,
        /// either below or above. The infos are created and added to the list of infos which is to be returned as the result of the method.
        /// </summary>
        /// <param name="executingGenerator">the generator instance that is executing</param>
        /// <param name="entity">the entity to collect the relationship infos for</param>
        /// <returns></returns>
        public static List<RelationshipInfo> GetAllRelationshipInfosForEntity(IGenerator executingGenerator, EntityDefinition entity)
        {
            // get the relationships
            // collect the valid relationships from the entities also specified in the collection. Only collect the relationships which can be emitted based
            // on the mappings present in the project. If for an entity in the relationship there is no mapping, a navigator for this entity shouldn't
            // be emitted.
            var toReturn = GeneratorUtils.GetRelationshipsToWalk(false, 
                                                                    new HashSet<EntityRelationshipType>
                                                                    {
                                                                        EntityRelationshipType.OneToOne, 
                                                                        EntityRelationshipType.OneToMany,
                                                                        EntityRelationshipType.ManyToMany, 
                                                                        EntityRelationshipType.ManyToOne
                                                                    }, 
                                                                    executingGenerator, 
                                                                    entity)
                .Select(kvp => new RelationshipInfo(kvp.Key.Value1, kvp.Key.Value2))
                .ToList();
            return toReturn;
        }


        /// <summary>
        /// Gets all typed view mappings in scope.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>IEnumerable with the typed view mappings which are defined in the project</returns>
        public static IEnumerable<GroupableModelElementMapping> GetAllTypedViewMappingsInScope(IGenerator executingGenerator)
        {
            return GetAllTypedViewMappingsInScope(executingGenerator, executingGenerator.DriverID);
        }


        /// <summary>
        /// Gets all typed view mappings in scope.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>IEnumerable with the typed view mappings which are defined in the project</returns>
        public static IEnumerable<GroupableModelElementMapping> GetAllTypedViewMappingsInScope(IGenerator executingGenerator, string driverID)
        {
            return executingGenerator.ProjectDefinition.GetAllTypedViewsWithTheirMappingsForDatabase(driverID).Where(kvp => executingGenerator.TypedViews.Contains(kvp.Key)).Select(kvp => kvp.Value);
        }


        /// <summary>
        /// Gets all table valued function call mappings in scope.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>IEnumerable with the table valued function call mappings which are defined in the project</returns>
        public static IEnumerable<Pair<GroupableModelElementMapping, GroupableModelElementMapping>> GetAllTvfCallMappingsInScope(IGenerator executingGenerator)
        {
            return GetAllTvfCallMappingsInScope(executingGenerator, executingGenerator.DriverID);
        }


        /// <summary>
        /// Gets all table valued function call mappings in scope.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>IEnumerable with the table valued function call mappings which are defined in the project</returns>
        public static IEnumerable<Pair<GroupableModelElementMapping, GroupableModelElementMapping>> GetAllTvfCallMappingsInScope(IGenerator executingGenerator, string driverID)
        {
            return executingGenerator.ProjectDefinition.GetAllTvfCallsWithTheirMappingsForDatabase(driverID).Where(kvp => executingGenerator.TvfCalls.Contains(kvp.Key)).Select(kvp => kvp.Value);
        }


        /// <summary>
        /// Gets all SP call mappings in scope.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>IEnumerable with the SP call mappings which are defined in the project</returns>
        public static IEnumerable<GroupableModelElementMapping> GetAllSPCallMappingsInScope(IGenerator executingGenerator)
        {
            return GetAllSPCallMappingsInScope(executingGenerator, executingGenerator.DriverID);
        }


        /// <summary>
        /// Gets all SP call mappings in scope.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>IEnumerable with the SP call mappings which are defined in the project</returns>
        /// <remarks>This method doesn't check the completeness of the mapping</remarks>
        public static IEnumerable<GroupableModelElementMapping> GetAllSPCallMappingsInScope(IGenerator executingGenerator, string driverID)
        {
            return executingGenerator.ProjectDefinition.GetAllSPCallsWithTheirMappingsForDatabase(driverID).Where(kvp => executingGenerator.SPCalls.Contains(kvp.Key)).Select(kvp => kvp.Value);
        }


        /// <summary>
        /// Gets all entity mappings in scope.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>IEnumerable with the entity mappings which are defined in the project</returns>
        public static IEnumerable<GroupableModelElementMapping> GetAllEntityMappingsInScope(IGenerator executingGenerator)
        {
            return GetAllEntityMappingsInScope(executingGenerator, executingGenerator.DriverID);
        }


        /// <summary>
        /// Gets all entity mappings in scope.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>enumerable with the entity mappings present in the project</returns>
        /// <remarks>This method doesn't check the completeness of the mapping</remarks>
        public static IEnumerable<GroupableModelElementMapping> GetAllEntityMappingsInScope(IGenerator executingGenerator, string driverID)
        {
            return executingGenerator.ProjectDefinition.GetAllEntitiesWithTheirMappingsForDatabase(driverID).Where(kvp => executingGenerator.Entities.Contains(kvp.Key)).Select(kvp => kvp.Value);
        }


        /// <summary>
        /// Gets all mapped targets in scope, which are both target elements for entities and typed views
        /// in the scope of the executing generator with the default database driver.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <returns>all mapped default targets in the current scope, also including target elements targeted by SP's</returns>
        public static IEnumerable<IProjectElementMapTargetElement> GetAllMappedTargetsInScope(IGenerator executingGenerator)
        {
            return GetAllMappedTargetsInScope(executingGenerator, executingGenerator.DriverID);
        }


        /// <summary>
        /// Gets all mapped targets in scope, which are both target elements for entities and typed views
        /// in the scope of the executing generator.
        /// </summary>
        /// <param name="executingGenerator">The executing generator.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>all mapped targets in the current scope</returns>
        public static IEnumerable<IProjectElementMapTargetElement> GetAllMappedTargetsInScope(IGenerator executingGenerator, string driverID)
        {
            // Union drops targets shared by several mappings, so each target appears only once.
            return GetAllEntityMappingsInScope(executingGenerator, driverID).Select(m => m.MappedTarget)
                        .Union(GetAllTypedViewMappingsInScope(executingGenerator, driverID).Select(m => m.MappedTarget))
                        .Union(GetAllSPCallMappingsInScope(executingGenerator, driverID).Select(m => m.MappedTarget));
        }

        
        /// <summary>
        /// Gets the all SP resultset mapping infos.
        /// </summary>
        /// <param name="executingGenerator">The generator.</param>
        /// <returns>List filled with infos regarding which targets are mapped with which entities and typed views.</returns>
        public static List<StoredProcResultsetMappingInfo> GetAllSPResultsetMappingInfos(IGenerator executingGenerator)
        {
            return GetAllSPResultsetMappingInfos(executingGenerator, executingGenerator.DriverID);
        }


        /// <summary>
        /// Gets all SP resultset mapping infos.
        /// </summary>
        /// <param name="executingGenerator">The generator.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>List filled with infos regarding which targets are mapped with which entities and typed views.</returns>
        public static List<StoredProcResultsetMappingInfo> GetAllSPResultsetMappingInfos(IGenerator executingGenerator, string driverID)
        {
            // First check all typedview mappings for mappings to stored procedures
            
            // typedviews
            IEnumerable<IGrouping<DBStoredProcedure, GroupableModelElementMapping>> tvSpMappings = GetAllTypedViewMappingsInScope(executingGenerator, driverID)
                                .Where(t => t.MappedTarget.ElementType == ProjectElementMapTargetElementType.StoreProcedure)
                                .GroupBy(m => ((DBStoredProcedureResultset)m.MappedTarget).OwningStoredProcedure);

            // now we've got typed views mapped on stored procedures, determine per typed view which targets 
            List<StoredProcResultsetMappingInfo> toReturn = new List<StoredProcResultsetMappingInfo>();
            // Typed views are grouped by procedure and then by resultset, so each info holds one
            // procedure with the typed views mapped to each of its resultsets.
            foreach(var spMappingData in tvSpMappings)
            {
                // get all mappings groups by resultset
                IEnumerable<IGrouping<IProjectElementMapTargetElement, GroupableModelElementMapping>> mappingsPerResultset = spMappingData.GroupBy(m => m.MappedTarget);
                var resultsetToMappingTypedViewsPerResultset = new Dictionary<DBStoredProcedureResultset, List<GroupableModelElementMapping>>();
                foreach(var resultsetData in mappingsPerResultset)
                {
                    // Each key is unique within a group, so Add cannot collide here.
                    resultsetToMappingTypedViewsPerResultset.Add((DBStoredProcedureResultset)resultsetData.Key, resultsetData.ToList());
                }
                StoredProcResultsetMappingInfo mappingInfo = new StoredProcResultsetMappingInfo(spMappingData.Key, resultsetToMappingTypedViewsPerResultset);
                toReturn.Add(mappingInfo);
            }

            return toReturn;
        }
        
        /// <summary>
        /// Method that will fetch the linqchunk query info for the current typedlist. It fetches all relationships which are interesting for
        /// producing the queries for calls and when there is a hint to split, it creates a new chunk.
        /// </summary>
        /// <param name="typedList">The typed list.</param>
        /// <returns>the list of query chunk info instances</returns>
        public static List<TypedListLinqQueryChunkInfo> GetLinqChunkInfosForTypedList(TypedListDefinition typedList)
        {
            List<TypedListLinqQueryChunkInfo> toReturn = new List<TypedListLinqQueryChunkInfo>();
            // Without any edges there are no chunks, and an empty list is returned.
            if(typedList.Edges.Count() <= 0)
            {
                return toReturn;
            }
            TypedListLinqQueryChunkInfo currentChunkInfo = null;
            foreach(TypedListRelationshipEdge relationship in typedList.GetAllRelationshipsForQueryConstruction())
            {
                // The first relationship always opens a chunk, and each SplitQuery hint starts a
                // new one, so a chunk begins at a split relationship and includes it.
                if((relationship.HintForJoins == JoinHint.SplitQuery) || (currentChunkInfo == null))
                {
                    currentChunkInfo = new TypedListLinqQueryChunkInfo();
                    toReturn.Add(currentChunkInfo);
                }
                currentChunkInfo.Add(relationship);
            }
            return toReturn;
        }
    }
}
