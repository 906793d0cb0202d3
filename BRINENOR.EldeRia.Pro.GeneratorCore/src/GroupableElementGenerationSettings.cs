using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.GeneratorCore
{
    /// <summary>
    /// Small helper class which holds the join information for a navigator between two aliassed elements
    /// </summary>
    public class JoinInfoForNavigator
    {
        /// <summary>
        /// Holds the navigator and the two aliases without checking any of them, so a null
        /// navigator only fails later when JoinHint is read.
        /// </summary>
        public JoinInfoForNavigator(Navigator navigator, string leftAlias, string rightAlias)
        {
            Navigator = navigator;
            LeftElementAlias = leftAlias;
            RightElementAlias = rightAlias;
        }


        public Navigator Navigator { get; }

        /// <summary>
        /// The alias of the (left) element which contains the navigator.
        /// </summary>
        public string LeftElementAlias { get; }
        /// <summary>
        /// The alias of the (right) element to which the navigator is pointing.
        /// </summary>
        public string RightElementAlias { get; }


        /// <summary>
        /// Generates a joinhint value which can be used to perform a join for this joinInfo
        /// </summary>
        public JoinHint JoinHint => Navigator.IsOptional ? JoinHint.Left : JoinHint.Inner;
    }


    /// <summary>
    /// Small helper class which holds information about a relationship as seen from one of its navigators
    /// </summary>
    public class RelationshipInfo
    {
        /// <summary>
        /// Projects a relationship onto one of its navigators. Passing false gives the view from
        /// the end entity, where every start/end value is mirrored.
        /// </summary>
        public RelationshipInfo(RelationshipEdge relationship, bool viaStartNavigator)
        {
            ArgumentVerifier.CantBeNull(relationship, nameof(relationship));
            ViaStartNavigator = viaStartNavigator;
            Relationship = relationship;
            // The relationship's own type is stated from the start side, so the end side sees its
            // opposite. For example, a ManyToOne relationship seen from the end navigator is
            // OneToMany.
            RelationshipType = ViaStartNavigator ? Relationship.RelationshipType : ApplicationUtils.GetOppositeRelationshipType(Relationship.RelationshipType);
            OppositeRelationshipType = ViaStartNavigator ? ApplicationUtils.GetOppositeRelationshipType(Relationship.RelationshipType) : Relationship.RelationshipType;
            Navigator = ViaStartNavigator ? Relationship.StartEntityNavigator : Relationship.EndEntityNavigator;
            OppositeNavigator = ViaStartNavigator ? Relationship.EndEntityNavigator : Relationship.StartEntityNavigator;
            CamelCasedNavigator = GeneratorUtils.CamelCaseString(Navigator);
            CamelCasedOppositeNavigator = GeneratorUtils.CamelCaseString(OppositeNavigator);
            UniqueAssociationName = Relationship.UniqueAssociationName;
            // These stay null for relationships that aren't NormalRelationshipEdge instances, such
            // as m:n. The optional flags below then fall back to false or are set explicitly.
            Navigator startNav = null;
            Navigator endNav = null;
            if(NormalRelationship != null)
            {
                // startNav is always this info's own navigator and endNav the opposite one,
                // whichever side of the relationship was used.
                if(ViaStartNavigator)
                {
                    startNav = NormalRelationship.GetStartNavigatorAsObject();
                    endNav = NormalRelationship.GetEndNavigatorAsObject();
                }
                else
                {
                    startNav = NormalRelationship.GetEndNavigatorAsObject();
                    endNav = NormalRelationship.GetStartNavigatorAsObject();
                }
            }

            // This switches on the relationship's stored type, not on RelationshipType, so the
            // single/collection flags must flip with ViaStartNavigator. From the start side of
            // ManyToOne, the navigator is a single entity. From the end side, it is a collection.
            switch(Relationship.RelationshipType)
            {
                case EntityRelationshipType.ManyToOne:
                    NavigatorIsSingleEntity = ViaStartNavigator;
                    OppositeNavigatorIsSingleEntity = !ViaStartNavigator;
                    NavigatorIsOptional = startNav?.IsOptional ?? false;
                    OppositeNavigatorIsOptional = endNav?.IsOptional ?? false;
                    break;
                case EntityRelationshipType.OneToMany:
                    NavigatorIsSingleEntity = !ViaStartNavigator;
                    OppositeNavigatorIsSingleEntity = ViaStartNavigator;
                    NavigatorIsOptional = startNav?.IsOptional ?? false;
                    OppositeNavigatorIsOptional = endNav?.IsOptional ?? false;
                    break;
                // Both sides of an m:n are collections and are treated as optional, because no
                // navigator objects were resolved above.
                case EntityRelationshipType.ManyToMany:
                    NavigatorIsSingleEntity = false;
                    OppositeNavigatorIsSingleEntity = false;
                    NavigatorIsOptional = true;
                    OppositeNavigatorIsOptional = true;
                    break;
                case EntityRelationshipType.OneToOne:
                    NavigatorIsSingleEntity = true;
                    OppositeNavigatorIsSingleEntity = true;
                    NavigatorIsOptional = startNav?.IsOptional ?? false;
                    OppositeNavigatorIsOptional = endNav?.IsOptional ?? false;
                    break;
            }
        }


        /// <summary>
        /// Each pair is (field on this navigator's side, field on the related side). On the pk side
        /// the pair is (pk, fk), otherwise (fk, pk). Returns an empty list for non-normal
        /// relationships.
        /// </summary>
        public IEnumerable<Pair<IFieldElementCore, IFieldElementCore>> GetRelationshipFieldPairs()
        {
            if(NormalRelationship == null)
            {
                return new List<Pair<IFieldElementCore, IFieldElementCore>>();
            }

            List<Pair<IFieldElementCore, IFieldElementCore>> toReturn = new List<Pair<IFieldElementCore, IFieldElementCore>>();
            foreach(FieldRelationship relationship in NormalRelationship.FieldRelationships)
            {
                IIdentifyingField fromField = IsOnPkSide ? relationship.PkField : relationship.FkField;
                IIdentifyingField toField = IsOnPkSide ? relationship.FkField : relationship.PkField;
                toReturn.Add(new Pair<IFieldElementCore, IFieldElementCore>((IFieldElementCore)fromField, (IFieldElementCore)toField));
            }
            return toReturn;
        }


        /// <summary>
        /// Despite the name, this returns the fields on this navigator's own side: pk fields when
        /// on the pk side, fk fields otherwise. Empty for non-normal relationships.
        /// </summary>
        public IEnumerable<IFieldElementCore> GetOppositeRelationshipFields()
        {
            if(NormalRelationship == null)
            {
                return new List<IFieldElementCore>();
            }

            return IsOnPkSide
                       ? NormalRelationship.GetPkFieldsFromPkSide().Cast<IFieldElementCore>()
                       : NormalRelationship.GetFkFieldsFromFkSide().Cast<IFieldElementCore>();
        }


        /// <summary>
        /// Creates the opposite variant and returns the created instance.
        /// </summary>
        public RelationshipInfo CreateOppositeVariant()
        {
            // This is a new instance over the same relationship, so calling it twice returns the
            // original view again.
            return new RelationshipInfo(Relationship, !ViaStartNavigator);
        }


        public string GetFkFieldsAsStringFromFkSide(bool useDelimiter)
        {
            // Returns an empty string instead of null for relationships without fk/pk fields
            // (m:n), so templates can concatenate safely.
            return NormalRelationship != null ? NormalRelationship.GetFkFieldsAsStringFromFkSide(useDelimiter) : string.Empty;
        }


        public string GetPkFieldsAsStringFromPkSide(bool useDelimiter)
        {
            return NormalRelationship != null ? NormalRelationship.GetPkFieldsAsStringFromPkSide(useDelimiter) : string.Empty;
        }


        /// <summary>
        /// Returns the entity which contains the navigator this RelationshipInfo obj represents.
        /// </summary>
        public EntityDefinition ForEntity => ViaStartNavigator ? Relationship.StartVertex : Relationship.EndVertex;


        /// <summary>
        /// The relationship type this navigator has, expressed as RelationshipType enum.
        /// </summary>
        public EntityRelationshipType RelationshipType { get; private set; }

        /// <summary>
        /// The relationship type this navigator's opposite has, expressed as RelationshipType enum. 
        /// </summary>
        public EntityRelationshipType OppositeRelationshipType { get; private set; }

        /// <summary>
        /// True if this navigator info is for the navigator at the side of Relationship.StartEntity
        /// </summary>
        public bool ViaStartNavigator { get; private set; }

        /// <summary>
        /// The name of the navigator rObj goes via to get to the related element
        /// </summary>
        public string Navigator { get; private set; }

        /// <summary>
        /// The name of the opposite navigator, rObj goes via to get to the related element
        /// </summary>
        public string OppositeNavigator { get; private set; }

        /// <summary>
        /// Camelcased version of the name of the navigator, rObj goes via to get to the related element
        /// </summary>
        public string CamelCasedNavigator { get; private set; }

        /// <summary>
        /// Camelcased version of the name of the opposite navigator
        /// </summary>
        public string CamelCasedOppositeNavigator { get; private set; }

        /// <summary>
        /// The relationship
        /// </summary>
        public RelationshipEdge Relationship { get; private set; }

        /// <summary>
        /// The navigator instance which resembles this RelationshipInfo. Just a short-cut
        /// </summary>
        public Navigator NavigatorInstance => ViaStartNavigator ? Relationship.GetStartNavigatorAsObject() : Relationship.GetEndNavigatorAsObject();

        /// <summary>
        /// The relationship as NormalRelationshipEdge instance. May be null for m:n relationships.
        /// </summary>
        public NormalRelationshipEdge NormalRelationship => Relationship as NormalRelationshipEdge;

        /// <summary>
        /// The entity the navigator within this info points to.
        /// </summary>
        public EntityDefinition RelatedEntity => ViaStartNavigator ? Relationship.EndVertex : Relationship.StartVertex;

        /// <summary>
        /// True if this navigator represents a single entity. (1:1, 1:n, m:1), false if an entity collection is represented (m:n)
        /// </summary>
        public bool NavigatorIsSingleEntity { get; private set; }

        /// <summary>
        /// True if this navigator is optional, that means that its value can be null.
        /// </summary>
        public bool NavigatorIsOptional { get; private set; }

        /// <summary>
        /// True if the opposite navigator represents a single entity. (1:1, 1:n, m:1), false if an entity collection is represented (m:n)
        /// </summary>
        public bool OppositeNavigatorIsSingleEntity { get; private set; }

        /// <summary>
        /// True if the opposite navigator is optional, that means that its value can be null.
        /// </summary>
        public bool OppositeNavigatorIsOptional { get; private set; }

        /// <summary>
        /// Returns true if this navigator is hidden, i.e. is not available at all to the other end entity. 
        /// </summary>
        public bool NavigatorIsHidden => string.IsNullOrEmpty(Navigator);

        /// <summary>
        /// Returns true if the opposite navigator is hidden, i.e. is not available at all to the other end entity.
        /// </summary>
        public bool OppositeNavigatorIsHidden => string.IsNullOrEmpty(OppositeNavigator);

        /// <summary>
        /// True if the entity from whose point of view the navigator is, is located on the pk side of a pk-fk relationship. False if it's not, so if rel type is m:n or m:1
        /// </summary>
        public bool IsOnPkSide => NormalRelationship != null && (ViaStartNavigator ? NormalRelationship.StartEntityIsPkSide : !NormalRelationship.StartEntityIsPkSide);

        /// <summary>
        /// Copied from the relationship at construction, so both variants of one relationship share
        /// the same value.
        /// </summary>
        public string UniqueAssociationName { get; private set; }
    }


    /// <summary>
    /// Small helper class which holds the mappings per resultset of a stored procedure
    /// </summary>
    public class StoredProcResultsetMappingInfo
    {
        /// <summary>
        /// CTor
        /// </summary>
        /// <param name="owningStoredProc">sp def</param>
        /// <param name="mappingsPerResultset">Collection of mappings per resultset</param>
        public StoredProcResultsetMappingInfo(DBStoredProcedure owningStoredProc, Dictionary<DBStoredProcedureResultset, List<GroupableModelElementMapping>> mappingsPerResultset)
        {
            // Only the sproc is checked. A null mappingsPerResultset fails only when combinations
            // are enumerated.
            ArgumentVerifier.CantBeNull(owningStoredProc, nameof(owningStoredProc));

            StoredProcedureDefinition = owningStoredProc;
            MappingsPerResultset = mappingsPerResultset;
        }


        /// <summary>
        /// Builds all different combinations of mappings over the resultsets, one mapping per resultset in each combination.
        /// </summary>
        public IEnumerable<List<GroupableModelElementMapping>> GetAllDifferentMappingCombinationsOnResultsets()
        {
            // This is not a cartesian product. Combination i takes mapping i from each resultset,
            // or the first mapping when that resultset has fewer. With resultsets holding 3 and 1
            // mappings, it yields [a0,b0], [a1,b0], [a2,b0]. The number of sets equals the largest
            // list size.
            int currentIndex = 0;
            bool resultsetsEmitted;
            // The loop runs at least once. An empty dictionary therefore yields exactly one empty
            // set.
            do
            {
                List<GroupableModelElementMapping> currentSet = new List<GroupableModelElementMapping>();
                resultsetsEmitted = true;
                // Ordered by resultset index so position n in each emitted list matches resultset
                // n, whatever the dictionary order.
                foreach(KeyValuePair<DBStoredProcedureResultset, List<GroupableModelElementMapping>> pair in MappingsPerResultset.OrderBy(p => p.Key.IndexInListOfResultsets))
                {
                    List<GroupableModelElementMapping> list = pair.Value;
                    // Read unconditionally, so every resultset's list must hold at least one
                    // mapping or this throws.
                    GroupableModelElementMapping toEmit = list[0];
                    // use the mapping at currentIndex if available, otherwise the first one
                    if(currentIndex < list.Count)
                    {
                        toEmit = list[currentIndex];
                    }
                    // Stays true only once every list has reached its last entry, so the longest
                    // list decides when iteration stops.
                    resultsetsEmitted &= (currentIndex >= (list.Count - 1));
                    currentSet.Add(toEmit);
                }
                // This is a lazy iterator. The dictionary is re-read for every set, so changing it
                // during enumeration changes the later sets.
                yield return currentSet;
                currentIndex++;
            }
            while(!resultsetsEmitted);
        }


        /// <summary>
        /// The list of found mappings, per resultset. Resultsets selected from the sp definition, mappings as defined on the sp when this info object was constructed.
        /// </summary>
        public Dictionary<DBStoredProcedureResultset, List<GroupableModelElementMapping>> MappingsPerResultset { get; private set; }

        /// <summary>
        /// The sproc definition for which the resultset-index-to-mapping list to extract. 
        /// </summary>
        public DBStoredProcedure StoredProcedureDefinition { get; private set; }
    }


    /// <summary>
    /// Base class for Task Performer instances.
    /// </summary>
    public abstract class TaskPerformerBase : ITaskPerformer
    {
        /// <summary>
        /// Performs the TaskDefinition passed into this taskPerformer, directly without rewriting. Parameters are binded if the template has a parameter section.
        /// </summary>
        /// <param name="executingGenerator">generator instance creating this task</param>
        /// <param name="taskDefinition">the task to perform</param>
        /// <param name="parameters">Dictionary with binding values for the task performed</param>		
        public abstract void Perform(IGenerator executingGenerator, ITask taskDefinition, Dictionary<string, TaskParameter> parameters);

        /// <inheritdoc />
        public virtual void Perform(IGenerator executingGenerator, ITask taskDefinition)
        {
            // With no parameter dictionary, parameters are not bound.
            Perform(executingGenerator, taskDefinition, null);
        }
        
        /// <summary>
        /// Logs the line to the loglinehandler
        /// </summary>
        /// <param name="lineToLog"></param>
        /// <param name="source">The source of the line.</param>
        public void LogLine(string lineToLog, string source)
        {
            LogLine(lineToLog, source, false, true);
        }


        /// <summary>
        /// Logs the line to the loglinehandler
        /// </summary>
        /// <param name="lineToLog"></param>
        /// <param name="source">The source of the line.</param>
        /// <param name="isVerboseMessage">Flag which indicates if the message given is a verbose message or not. Verbose messages are shown only
        /// if verbose logging is turned on.</param>
        public void LogLine(string lineToLog, string source, bool isVerboseMessage)
        {
            LogLine(lineToLog, source, isVerboseMessage, true);
        }
        

        /// <summary>
        /// Logs the line to the loglinehandler
        /// </summary>
        /// <param name="lineToLog"></param>
        /// <param name="source">The source of the line.</param>
        /// <param name="isVerboseMessage">Flag which indicates if the message given is a verbose message or not. Verbose messages are shown only
        /// if verbose logging is turned on.</param>
        /// <param name="appendNewLine">if set to <c>true</c> [append new line].</param>
        public virtual void LogLine(string lineToLog, string source, bool isVerboseMessage, bool appendNewLine)
        {
            // With no handler set, the line is dropped silently.
            LogLineHandlerToUse?.Invoke(lineToLog, source, isVerboseMessage, appendNewLine);
        }


        /// <summary>
        /// Adds the new LogNode node with the parent specified. Messages added get the eventCategory specified.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="typeOfNodeToAdd">Type of the node to add.</param>
        /// <param name="messageFormat">The message format.</param>
        /// <param name="list">The list with parameter values used in format</param>
        /// <returns></returns>
        protected virtual LogNode AddNewLogNode(LogNode parent, LogNodeType typeOfNodeToAdd, string messageFormat, params object[] list)
        {
            // The parent must be non-null, since there is no check here.
            return parent.AddChildNode(typeOfNodeToAdd, messageFormat, list);
        }
        

        /// <summary>
        /// Replaces tokens in the folder format argument with the right values
        /// </summary>
        /// <param name="folderFormat">Format to replace tokens into</param>
        /// <returns>New folder name with replaced tokens</returns>
        protected string HandleDestinationFolder(string folderFormat)
        {
            return HandleDestinationFolder(folderFormat, string.Empty, string.Empty);
        }


        /// <summary>
        /// Replaces tokens in the folder format argument with the right values
        /// </summary>
        /// <param name="folderFormat">Format to replace tokens into</param>
        /// <param name="groupName">name of the group this element is in</param>
        /// <param name="elementName">Name of element in source element container</param>
        /// <returns>New folder name with replaced tokens</returns>
        protected virtual string HandleDestinationFolder(string folderFormat, string groupName, string elementName)
        {
            Project project = ExecutingGenerator.ProjectDefinition;
            string subFolderDbSpecific = project.GetRealStringSettingValue("AdapterDbSpecificSubFolderName");
            string subFolderDbGeneric = project.GetRealStringSettingValue("AdapterDbGenericSubFolderName");
            // Every token is replaced through plain string replacement, in this order. Null
            // element and group names become empty. Both casings of the root namespace token are
            // accepted, and [derivedModelName] takes the group name.
            string toReturn = folderFormat.Replace("[dbspecificSubFolder]", subFolderDbSpecific)
                .Replace("[dbgenericSubFolder]", subFolderDbGeneric)
                .Replace("[elementName]", elementName ?? string.Empty)
                .Replace("[groupName]", groupName ?? string.Empty)
                .Replace("[derivedModelName]", groupName ?? string.Empty)
                .Replace("[rootNameSpace]", ExecutingGenerator.RootNamespaceToUse)
                .Replace("[rootNamespace]", ExecutingGenerator.RootNamespaceToUse);
            // Driver and database tokens are resolved last, so they also apply inside values
            // substituted above.
            toReturn = ReplaceDatabaseDriverShortNames(toReturn);

            // One leading backslash is removed so the result stays relative. For example,
            // "\[elementName]" with an empty element name becomes "". Only a single backslash is
            // stripped.
            return toReturn.StartsWith(@"\") ? toReturn.Substring(1) : toReturn;
        }


        /// <summary>
        /// Creates the filename for a non-source element based filename.
        /// Replaces tokens in the filenameFormat argument with the right values
        /// </summary>
        /// <param name="filenameFormat">Format to replace tokens into</param>
        /// <param name="extension">Extension.</param>
        /// <returns>
        /// New filename with replaced tokens
        /// </returns>
        protected string CreateFilename(string filenameFormat, string extension)
        {
            return CreateFilename(filenameFormat, string.Empty, extension, string.Empty);
        }


        /// <summary>
        /// Creates the filename for a non-source element based filename.
        /// Replaces tokens in the filenameFormat argument with the right values
        /// </summary>
        /// <param name="filenameFormat">Format to replace tokens into</param>
        /// <param name="elementName">Name of element in source element container</param>
        /// <param name="extension">Extension.</param>
        /// <returns>New filename with replaced tokens</returns>
        protected string CreateFilename(string filenameFormat, string elementName, string extension)
        {
            return CreateFilename(filenameFormat, elementName, extension, string.Empty);
        }


        /// <summary>
        /// Creates the type filename based on the ElementFilenameToUse of the KeyValuePair string, * the TypeDefinitionExtension
        /// </summary>
        /// <param name="filenameFormat">Format of filename</param>
        /// <param name="elementName">Name of element in source element container</param>
        /// <param name="extension">extension to use</param>
        /// <param name="groupName">name of the group this element is in</param>
        /// <returns>New filename with replaced tokens</returns>
        protected virtual string CreateFilename(string filenameFormat, string elementName, string extension, string groupName)
        {
            // [time] uses the local clock in yyyyMMdd-HHmmss form, so two calls in different
            // seconds give different names.
            string toReturn = filenameFormat.Replace("[extension]", extension ?? string.Empty)
                                        .Replace("[time]", DateTime.Now.ToString("yyyyMMdd-HHmmss"))
                                        .Replace("[containerName]", ExecutingGenerator.ActiveSourceElementsContainerName ?? string.Empty)
                                        .Replace("[elementName]", elementName ?? string.Empty)
                                        .Replace("[groupName]", groupName ?? string.Empty);
            toReturn = ReplaceDatabaseDriverShortNames(toReturn);

            return toReturn;
        }


        /// <summary>
        /// Replaces the token named [driverShortName] with the driver short name to use, if driverShortName is not empty, and databaseShortName, if databaseShortName
        /// is not empty.
        /// Token will get empty if there's only 1 db in this project.
        /// </summary>
        /// <param name="filenameFormat">Filename with or without the tokens [driverShortName] and [databaseShortName]</param>
        /// <returns>filename with tokens replaced with proper short names</returns>
        protected string ReplaceDatabaseDriverShortNames(string filenameFormat)
        {
            // Fewer than two drivers, including zero, blank out both tokens. A single-database
            // project therefore produces no driver or database part in names.
            int driversToProcessCount = ExecutingGenerator.ProjectDefinition.GetAllDriverIDsOfDatabasesWithMetaDataInProject().Count();
            // in the event of 1 db in the project, token should get empty from it.
            string driverToUse = driversToProcessCount < 2 ? string.Empty : ExecutingGenerator.GetDriverShortNameForDriverID();
            string dbToUse = driversToProcessCount < 2 ? string.Empty : ExecutingGenerator.GetDatabaseShortNameForDriverID();
            return filenameFormat.Replace("[driverShortName]", driverToUse)
                                 .Replace("[databaseShortName]", dbToUse);
        }


        /// <summary>
        /// Checks if the file can be created.
        /// </summary>
        /// <param name="filename">Filename to check file existance for.</param>
        /// <returns>the file can be created</returns>
        protected static bool CheckIfFileCanBeCreated(string filename)
        {
            // If the target directory doesn't exit, return false (only write if the output path is set correctly!)
            bool directoryExistForFilename = System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(filename));
            // Only the directory is checked. An existing file, or missing write rights, still
            // gives true.
            return directoryExistForFilename;
        }


        /// <summary>
        /// Returns the name of the task performer using the type name.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetTaskPerformerName()
        {
            // Derived classes override this so log lines name the actual performer.
            return "TaskPerformerBase";
        }

        /// <summary>
        /// Checks whether the template with the ID, registered in the template manager of the executing generator contains
        /// code or the default or a template binding. If it doesn't, the task will be logged. If this task performer
        /// is configured to create a new file output, false is returned.
        /// </summary>
        /// <param name="templateID">The template ID.</param>
        /// <param name="templateBindingDefinitionName">optional binding to use to look up the template, configured in the project explorer.
        /// If empty, default is used.</param>
        /// <param name="templateIsOptional">Flag indicating if this template is optional, so can have no content</param>
        /// <param name="templateContents">The template contents, if any.</param>
        /// <returns></returns>
        protected bool CheckIfTemplateFileContentsExists(string templateID, string templateBindingDefinitionName, bool templateIsOptional, out string templateContents)
        {
            bool toReturn = true;
            templateContents = ExecutingGenerator.GetTemplateFileContents(templateID, templateBindingDefinitionName);
			// The returned contents must be non-null, since Length is read directly.
			if(templateContents.Length <= 0)
			{
                string warningMsg = "Could not find template '" + templateID + "'. It is not defined in the used templatebindings or is empty. " +
                                    "It can be it's not defined for the current database (e.g. stored procedure templates for SqlServer CE)";
                // Optional templates log as information, others as fatal errors. Either way false
                // is returned and no file is produced.
                LogNodeType logNodeType = templateIsOptional ? LogNodeType.Log4SystemInformationNode : LogNodeType.Log6FatalSystemErrorNode;
				LogLine(warningMsg, GetTaskPerformerName(), true);
				// Requires ActiveTask to be set before this check runs.
				AddNewLogNode(ActiveTask.ElementLogNode, logNodeType, warningMsg);
				// If it's a new file output, don't create the file, don't log this file generation so return here
				toReturn = false;
			}
			return toReturn;
		}

        
        /// <summary>
        /// True if performing the task was a success, otherwise false.
        /// </summary>
        public bool PerformResult { get; protected set; }


        /// <summary>
        /// Delegate for logging a line to application output.
        /// </summary>
        public LogLineInApplicationOutputCallBack LogLineHandlerToUse { get; set; }

        /// <summary>
        /// The executing generator.
        /// </summary>
        public IGenerator ExecutingGenerator { get; protected internal set; }

        /// <summary>
        /// The active task
        /// </summary>
        public ITask ActiveTask { get; protected internal set; }

        /// <summary>
        /// The encoding to use when writing text files.
        /// </summary>
        protected System.Text.Encoding EncodingToUse { get; set; }
    }
}
