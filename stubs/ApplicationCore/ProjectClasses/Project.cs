// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// A project: the entity model with its inheritance hierarchies, value types, typed lists, typed views, stored procedure calls, table
	/// valued function calls, type shortcuts and settings, and per database the meta-data (catalogs) and the mappings onto it.
	/// </summary>
	public partial class Project : IOutputSettingValuesTarget
	{
		#region Class Member Declarations
		private static readonly Dictionary<string, Type> _systemTypeShortcuts = new Dictionary<string, Type>(StringComparer.Ordinal)
		{
			{ "bool", typeof(bool) }, { "byte", typeof(byte) }, { "sbyte", typeof(sbyte) }, { "short", typeof(short) }, { "ushort", typeof(ushort) },
			{ "int", typeof(int) }, { "uint", typeof(uint) }, { "long", typeof(long) }, { "ulong", typeof(ulong) }, { "decimal", typeof(decimal) },
			{ "float", typeof(float) }, { "double", typeof(double) }, { "char", typeof(char) }, { "string", typeof(string) },
			{ "DateTime", typeof(DateTime) }, { "DateTimeOffset", typeof(DateTimeOffset) }, { "TimeSpan", typeof(TimeSpan) }, { "Guid", typeof(Guid) },
			{ "byte[]", typeof(byte[]) }, { "object", typeof(object) }
		};
		#endregion


		/// <summary>
		/// CTor. The project starts with the system type shortcuts.
		/// </summary>
		/// <param name="name">The name of the project.</param>
		public Project(string name)
		{
			this.ProjectName = name;
			this.ProjectID = Guid.NewGuid();
			this.EntityModel = new EntityModelGraph();
			this.InheritanceHierarchies = new InheritanceHierarchiesGraph();
			this.ValueTypes = new List<ValueTypeDefinition>();
			this.TypedLists = new List<TypedListDefinition>();
			this.TypedViews = new List<TypedViewDefinition>();
			this.SPCalls = new List<SPCallDefinition>();
			this.TvfCalls = new List<TvfCallDefinition>();
			this.TypeShortcuts = _systemTypeShortcuts.Select(p => new TypeShortcut(p.Key, p.Value, true)).ToList();
			this.MappingData = new ProjectMappingData();
			this.OutputSettingValues = new OutputSettingValues();
			this.TypeConversionDefinitions = new List<TypeConversionDefinition>();
		}


		#region Loading and saving
		/// <summary>
		/// Loads the project from the project file specified. The drivers of the databases the project has meta-data of have to be loaded in
		/// the CoreStateSingleton.
		/// </summary>
		/// <param name="fileName">The project file.</param>
		/// <returns>the project loaded</returns>
		/// <exception cref="Exceptions.ProjectFileException">if the file can't be read or names something which isn't there</exception>
		public static Project Load(string fileName)
		{
			return new ProjectFileReader(fileName).Read();
		}


		/// <summary>
		/// Saves the project into the project file specified, in the format Load reads.
		/// </summary>
		/// <param name="fileName">The project file.</param>
		public void Save(string fileName)
		{
			new ProjectFileWriter(this).Write(fileName);
		}
		#endregion


		#region Model construction
		/// <summary>
		/// Adds the entity specified to the entity model.
		/// </summary>
		public EntityDefinition AddEntity(EntityDefinition toAdd)
		{
			toAdd.ContainingProject = this;
			this.EntityModel.Add(toAdd);
			return toAdd;
		}


		/// <summary>
		/// Adds the relationship specified to the entity model.
		/// </summary>
		public RelationshipEdge AddRelationship(RelationshipEdge toAdd)
		{
			this.EntityModel.Add(toAdd);
			return toAdd;
		}


		/// <summary>
		/// Makes the first entity specified a subtype of the second.
		/// </summary>
		/// <param name="subType">The subtype.</param>
		/// <param name="superType">The supertype.</param>
		/// <exception cref="ArgumentException">if the subtype already has a supertype, or the edge would make a cycle</exception>
		public InheritanceEdge AddInheritanceEdge(EntityDefinition subType, EntityDefinition superType)
		{
			if(subType.SuperType != null)
			{
				throw new ArgumentException(string.Format("The entity '{0}' already has the supertype '{1}'.", subType.FullName, subType.SuperType.FullName));
			}
			if(superType.GetAllEntitiesOnPathToHierarchyRoot().Contains(subType))
			{
				throw new ArgumentException(string.Format("Making '{0}' a subtype of '{1}' makes a cycle.", subType.FullName, superType.FullName));
			}
			var toReturn = new InheritanceEdge(subType, superType);
			this.InheritanceHierarchies.Add(toReturn);
			subType.SuperType = superType;
			return toReturn;
		}
		#endregion


		#region Queries
		/// <summary>
		/// Gets the entities.
		/// </summary>
		public IEnumerable<EntityDefinition> GetAllEntities()
		{
			return this.EntityModel.Vertices;
		}


		/// <summary>
		/// Finds the entity with the full name specified.
		/// </summary>
		/// <returns>the entity, or null if there's none with that name</returns>
		public EntityDefinition FindEntityByFullName(string fullName)
		{
			return this.EntityModel.Vertices.FirstOrDefault(e => e.FullName == fullName);
		}


		/// <summary>
		/// Finds the type shortcut with the name specified.
		/// </summary>
		/// <returns>the shortcut, or null if there's none with that name</returns>
		public TypeShortcut FindTypeShortcut(string shortcut)
		{
			return this.TypeShortcuts.FirstOrDefault(s => s.Shortcut == shortcut);
		}


		/// <summary>
		/// Creates the system type shortcut of the .NET type specified.
		/// </summary>
		/// <returns>the shortcut, or null if the type has no system type shortcut</returns>
		internal static TypeShortcut CreateSystemTypeShortcut(Type systemType)
		{
			var shortcut = _systemTypeShortcuts.Where(p => p.Value == systemType).Select(p => p.Key).FirstOrDefault();
			return shortcut == null ? null : new TypeShortcut(shortcut, systemType, true);
		}


		/// <summary>
		/// Gets copies of the type shortcuts the user defined.
		/// </summary>
		public IEnumerable<TypeShortcut> GetCustomTypeShortcutClones()
		{
			return this.TypeShortcuts.Where(s => !s.IsSystemType).Select(s => s.Clone()).ToList();
		}


		/// <summary>
		/// Gets the IDs of the drivers of the databases of which the project has meta-data.
		/// </summary>
		public IEnumerable<string> GetAllDriverIDsOfDatabasesWithMetaDataInProject()
		{
			return this.MappingData.MappingDataPerDriverID.Where(d => d.Catalogs.Count > 0).Select(d => d.DriverID).ToList();
		}


		/// <summary>
		/// Gets the mapping of the element specified onto the meta-data of the driver specified.
		/// </summary>
		/// <returns>the mapping, or null if the element isn't mapped onto that database</returns>
		public GroupableModelElementMapping GetGroupableModelElementMapping(GroupableModelElement element, string driverID)
		{
			var mappingData = this.MappingData.MappingDataPerDriverID.FindFirstByKey(driverID);
			return mappingData == null ? null : mappingData.GetAllMappings().FirstOrDefault(m => m.MappedElement == element);
		}


		/// <summary>
		/// Gets the entities with their mapping onto the meta-data of the driver specified.
		/// </summary>
		public Dictionary<EntityDefinition, GroupableModelElementMapping> GetAllEntitiesWithTheirMappingsForDatabase(string driverID)
		{
			return this.GetMappingsForDatabase<EntityDefinition>(driverID, d => d.EntityMappings);
		}


		/// <summary>
		/// Gets the typed views with their mapping onto the meta-data of the driver specified.
		/// </summary>
		public Dictionary<TypedViewDefinition, GroupableModelElementMapping> GetAllTypedViewsWithTheirMappingsForDatabase(string driverID)
		{
			return this.GetMappingsForDatabase<TypedViewDefinition>(driverID, d => d.TypedViewMappings);
		}


		/// <summary>
		/// Gets the stored procedure calls with their mapping onto the meta-data of the driver specified.
		/// </summary>
		public Dictionary<SPCallDefinition, GroupableModelElementMapping> GetAllSPCallsWithTheirMappingsForDatabase(string driverID)
		{
			return this.GetMappingsForDatabase<SPCallDefinition>(driverID, d => d.SPCallMappings);
		}


		/// <summary>
		/// Gets the table valued function calls with, per call, the mapping of the call onto its function and the mapping of its return
		/// element (null if none) onto the meta-data of the driver specified.
		/// </summary>
		public Dictionary<TvfCallDefinition, Pair<GroupableModelElementMapping, GroupableModelElementMapping>> GetAllTvfCallsWithTheirMappingsForDatabase(string driverID)
		{
			var toReturn = new Dictionary<TvfCallDefinition, Pair<GroupableModelElementMapping, GroupableModelElementMapping>>();
			foreach(var pair in this.GetMappingsForDatabase<TvfCallDefinition>(driverID, d => d.TvfCallMappings))
			{
				var returnElementMapping = pair.Key.ReturnElement == null ? null : this.GetGroupableModelElementMapping(pair.Key.ReturnElement, driverID);
				toReturn.Add(pair.Key, new Pair<GroupableModelElementMapping, GroupableModelElementMapping>(pair.Value, returnElementMapping));
			}
			return toReturn;
		}


		/// <summary>
		/// Gets per stored procedure the stored procedure calls mapped onto it, in the meta-data of the driver specified.
		/// </summary>
		public MultiValueDictionary<IProjectElementMapTargetElement, SPCallDefinition> GetAllMappedSPCallsPerTarget(string driverID)
		{
			var toReturn = new MultiValueDictionary<IProjectElementMapTargetElement, SPCallDefinition>();
			foreach(var pair in this.GetAllSPCallsWithTheirMappingsForDatabase(driverID).Where(p => p.Value.MappedTarget != null))
			{
				toReturn.Add(pair.Value.MappedTarget, pair.Key);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the targets in the meta-data of the driver specified onto which an element is mapped.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="includeCallTargets">If true, the stored procedures and table valued functions onto which calls are mapped are
		/// included; else only the targets of entities and typed views.</param>
		public IEnumerable<IProjectElementMapTargetElement> GetAllMappedTargets(string driverID, bool includeCallTargets)
		{
			var mappingData = this.MappingData.MappingDataPerDriverID.FindFirstByKey(driverID);
			if(mappingData == null)
			{
				return Enumerable.Empty<IProjectElementMapTargetElement>();
			}
			var mappings = includeCallTargets ? mappingData.GetAllMappings()
											  : mappingData.EntityMappings.Cast<GroupableModelElementMapping>().Concat(mappingData.TypedViewMappings);
			return mappings.Select(m => m.MappedTarget).Where(t => t != null).Distinct().ToList();
		}


		/// <summary>
		/// Gets the split-off entities per root entity, in the meta-data of the driver specified. An entity is split off from another when
		/// both are mapped onto the same target and they're related by a 1:1 relationship whose FK fields form the identifying fields of the
		/// FK side: the FK side is split off from the PK side. The root is the entity of such a chain which isn't split off itself.
		/// </summary>
		public MultiValueDictionary<EntityDefinition, EntityDefinition> GetAllSplitOffEntities(string driverID)
		{
			var toReturn = new MultiValueDictionary<EntityDefinition, EntityDefinition>();
			var mappings = this.GetAllEntitiesWithTheirMappingsForDatabase(driverID);
			var splitOffsPerEntity = new MultiValueDictionary<EntityDefinition, EntityDefinition>();
			var splitOffs = new HashSet<EntityDefinition>();
			foreach(var relationship in this.EntityModel.Edges.OfType<NormalRelationshipEdge>().Where(r => (r.RelationshipType == EntityRelationshipType.OneToOne) && r.FkFieldsFormPkOfFkSide))
			{
				GroupableModelElementMapping pkSideMapping, fkSideMapping;
				if(mappings.TryGetValue(relationship.EntityPkSide, out pkSideMapping) && mappings.TryGetValue(relationship.EntityFkSide, out fkSideMapping) &&
				   (pkSideMapping.MappedTarget != null) && (pkSideMapping.MappedTarget == fkSideMapping.MappedTarget))
				{
					splitOffsPerEntity.Add(relationship.EntityPkSide, relationship.EntityFkSide);
					splitOffs.Add(relationship.EntityFkSide);
				}
			}
			foreach(var root in splitOffsPerEntity.Keys.Where(e => !splitOffs.Contains(e)).ToList())
			{
				var toVisit = new Stack<EntityDefinition>(splitOffsPerEntity[root]);
				while(toVisit.Count > 0)
				{
					var current = toVisit.Pop();
					if(current == root || !toReturn.GetValues(root, true).Add(current))
					{
						continue;
					}
					foreach(var next in splitOffsPerEntity.GetValue(current) ?? new HashSet<EntityDefinition>())
					{
						toVisit.Push(next);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the value of the project setting specified as text; empty if it isn't set.
		/// </summary>
		public string GetRealStringSettingValue(string settingName)
		{
			return this.OutputSettingValues.GetRealStringSettingValue(settingName, this);
		}


		/// <summary>
		/// Gets the value of the boolean project setting specified; false if it isn't set.
		/// </summary>
		public bool GetRealBoolSettingValue(string settingName)
		{
			return this.OutputSettingValues.GetRealBoolSettingValue(settingName, this);
		}
		#endregion


		#region Corrections
		/// <summary>
		/// Removes the entity specified from the project: its relationships (and the m:n relationships over them), its inheritance edges
		/// (its subtypes become roots), its mappings, its uses in typed lists, and it as return element of table valued function calls.
		/// </summary>
		public void RemoveEntityDefinition(EntityDefinition toRemove)
		{
			foreach(var relationship in this.EntityModel.GetEdgesOfVertex(toRemove).ToList())
			{
				this.RemoveRelationship(relationship);
			}
			foreach(var edge in this.InheritanceHierarchies.GetEdgesOfVertex(toRemove).ToList())
			{
				edge.StartVertex.SuperType = null;
			}
			this.InheritanceHierarchies.Remove(toRemove);
			this.EntityModel.Remove(toRemove);
			this.TypedLists.ForEach(t => t.RemoveUsesOf(toRemove, null));
			this.TvfCalls.Where(c => c.ReturnElement == toRemove).ToList().ForEach(c => c.ReturnElement = null);
			this.RemoveMappingsOfElement(toRemove);
		}


		/// <summary>
		/// Removes the relationship specified from the entity model, with the m:n relationships built on it and its uses in typed lists.
		/// </summary>
		public void RemoveRelationship(RelationshipEdge toRemove)
		{
			foreach(var indirect in this.EntityModel.Edges.OfType<IndirectRelationshipEdge>().Where(r => (r.FirstRelationship == toRemove) || (r.SecondRelationship == toRemove)).ToList())
			{
				this.EntityModel.Remove(indirect);
			}
			this.EntityModel.Remove(toRemove);
			this.TypedLists.ForEach(t => t.RemoveUsesOf(null, toRemove));
		}


		/// <summary>
		/// Removes the typed view specified from the project, with its mappings, and it as return element of table valued function calls.
		/// </summary>
		public void RemoveTypedViewDefinition(TypedViewDefinition toRemove)
		{
			this.TypedViews.Remove(toRemove);
			this.TvfCalls.Where(c => c.ReturnElement == toRemove).ToList().ForEach(c => c.ReturnElement = null);
			this.RemoveMappingsOfElement(toRemove);
		}


		/// <summary>
		/// Removes the table valued function call specified from the project, with its mappings.
		/// </summary>
		public void RemoveTvfCallDefinition(TvfCallDefinition toRemove)
		{
			this.TvfCalls.Remove(toRemove);
			this.RemoveMappingsOfElement(toRemove);
		}


		/// <summary>
		/// Creates the definitions of the elements of the kind specified to create from the targets specified.
		/// </summary>
		/// <param name="targets">The targets.</param>
		/// <param name="elementType">The kind of element to create; only StoredProcedureCall is supported, for stored procedures.</param>
		public List<RawProjectElementDefinition> CreateRawElementDefinitionsFromTargets(List<IProjectElementMapTargetElement> targets, ProjectElementType elementType)
		{
			if(elementType != ProjectElementType.StoredProcedureCall)
			{
				throw new NotSupportedException(string.Format("Creating elements of type {0} from targets isn't supported.", elementType));
			}
			var toReturn = new List<RawProjectElementDefinition>();
			foreach(var target in targets)
			{
				var alreadyMapped = this.GetAllMappedSPCallsPerTarget(target.DriverID).ContainsKey(target);
				toReturn.Add(new RawProjectElementDefinition(target, elementType, CreateElementNameFromTargetName(target.Name), alreadyMapped));
			}
			return toReturn;
		}


		/// <summary>
		/// Creates a stored procedure call per definition specified, with a parameter per parameter of the stored procedure, mapped onto it.
		/// </summary>
		/// <param name="definitions">The definitions, made by CreateRawElementDefinitionsFromTargets.</param>
		/// <returns>the calls created</returns>
		public List<SPCallDefinition> CreateNewSPCallDefinitionsFromRawDefinitions(List<RawProjectElementDefinition> definitions)
		{
			var toReturn = new List<SPCallDefinition>();
			foreach(var definition in definitions.Where(d => d.ElementType == ProjectElementType.StoredProcedureCall))
			{
				var name = definition.ElementName;
				for(int i = 2; this.SPCalls.Any(c => c.Name == name); i++)
				{
					name = definition.ElementName + i.ToString(CultureInfo.InvariantCulture);
				}
				var call = new SPCallDefinition(name, string.Empty);
				var mapping = new SPCallMapping(definition.Target.DriverID, call, definition.Target) { IsAutoCreated = true };
				foreach(IProjectElementFieldMapTargetElement parameter in definition.Target.Fields)
				{
					var netType = parameter.TypeDefinition == null ? null : parameter.TypeDefinition.DBTypeAsNETType;
					var shortcut = this.TypeShortcuts.FirstOrDefault(s => s.IsSystemType && (s.SystemType == netType)) ?? this.FindTypeShortcut("object");
					var field = call.AddField(new FieldElement(CreateElementNameFromTargetName(parameter.FieldName), shortcut)
											  {
												  Direction = parameter.Direction,
												  IsOptional = parameter.IsNullable,
												  MaxLength = parameter.Length,
												  Precision = parameter.Precision,
												  Scale = parameter.Scale
											  });
					mapping.FieldMappings.Add(new FieldMapping(field, parameter));
				}
				this.SPCalls.Add(call);
				this.MappingData.GetOrCreateMappingDataForDriver(definition.Target.DriverID).SPCallMappings.Add(mapping);
				toReturn.Add(call);
			}
			return toReturn;
		}
		#endregion


		/// <summary>
		/// Gets the mappings of the elements of a kind onto the meta-data of the driver specified, per element.
		/// </summary>
		private Dictionary<T, GroupableModelElementMapping> GetMappingsForDatabase<T>(string driverID, Func<DatabaseMappingData, IEnumerable<GroupableModelElementMapping>> mappingsFunc)
			where T : GroupableModelElement
		{
			var mappingData = this.MappingData.MappingDataPerDriverID.FindFirstByKey(driverID);
			var toReturn = new Dictionary<T, GroupableModelElementMapping>();
			if(mappingData != null)
			{
				foreach(var mapping in mappingsFunc(mappingData))
				{
					toReturn[(T)mapping.MappedElement] = mapping;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Removes the mappings of the element specified in all databases.
		/// </summary>
		private void RemoveMappingsOfElement(GroupableModelElement element)
		{
			foreach(var mappingData in this.MappingData.MappingDataPerDriverID)
			{
				mappingData.RemoveMappingsOfElement(element);
			}
		}


		/// <summary>
		/// Makes an element name from the name of a relational model element: e.g. "orders_of_customer" becomes "OrdersOfCustomer".
		/// </summary>
		private static string CreateElementNameFromTargetName(string targetName)
		{
			var parts = (targetName ?? string.Empty).Split(new[] { '_', ' ', '@', '.' }, StringSplitOptions.RemoveEmptyEntries);
			return string.Concat(parts.Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1)));
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the project.
		/// </summary>
		public string ProjectName { get; set; }

		/// <summary>
		/// Gets or sets the unique ID of the project.
		/// </summary>
		public Guid ProjectID { get; set; }

		/// <summary>
		/// Gets the entity model: the entities and the relationships between them.
		/// </summary>
		public EntityModelGraph EntityModel { get; private set; }

		/// <summary>
		/// Gets the inheritance hierarchies: an edge from each subtype to its supertype.
		/// </summary>
		public InheritanceHierarchiesGraph InheritanceHierarchies { get; private set; }

		/// <summary>
		/// Gets the value types.
		/// </summary>
		public List<ValueTypeDefinition> ValueTypes { get; private set; }

		/// <summary>
		/// Gets the typed lists.
		/// </summary>
		public List<TypedListDefinition> TypedLists { get; private set; }

		/// <summary>
		/// Gets the typed views.
		/// </summary>
		public List<TypedViewDefinition> TypedViews { get; private set; }

		/// <summary>
		/// Gets the stored procedure calls.
		/// </summary>
		public List<SPCallDefinition> SPCalls { get; private set; }

		/// <summary>
		/// Gets the table valued function calls.
		/// </summary>
		public List<TvfCallDefinition> TvfCalls { get; private set; }

		/// <summary>
		/// Gets the type shortcuts: the system ones and the ones the user defined.
		/// </summary>
		public List<TypeShortcut> TypeShortcuts { get; private set; }

		/// <summary>
		/// Gets the meta-data and the mappings onto it, per database.
		/// </summary>
		public ProjectMappingData MappingData { get; private set; }

		/// <summary>
		/// Gets the values of the project's settings.
		/// </summary>
		public OutputSettingValues OutputSettingValues { get; private set; }

		/// <summary>
		/// Gets the type conversion definitions: which type converter to use for which kind of database field.
		/// </summary>
		public List<TypeConversionDefinition> TypeConversionDefinitions { get; private set; }
		#endregion
	}
}
