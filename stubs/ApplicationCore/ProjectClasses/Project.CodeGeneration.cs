// Stand-in of the designer's application core (not among the sources): the project queries the code generator, the TDL
// interpreter and the templates call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// The project: the members the code generator uses.
	/// </summary>
	public partial class Project : ITargetFrameworkHolder, IOutputSettingValuesTarget
	{
		#region Class Member Declarations
		private ProjectProperties _properties;
		private List<ModelView> _modelViews;
		private List<DerivedModelDefinition> _derivedModels;
		private TargetFrameworkInstance _targetFrameworkInstance;
		#endregion


		/// <summary>
		/// Makes a folder absolute: a relative folder is taken relative to the program's current folder.
		/// </summary>
		/// <param name="folder">The folder.</param>
		public string MakeFolderAbsolute(string folder)
		{
			return Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
		}


		/// <summary>
		/// Gets the type converters of the system with the names of their assemblies. The stand-in ships none.
		/// </summary>
		public Dictionary<TypeConverterDefinition, string> GetSystemTypeConverters()
		{
			return new Dictionary<TypeConverterDefinition, string>();
		}


		/// <summary>
		/// Gets the catalogs of the meta-data of the driver given.
		/// </summary>
		/// <param name="driverID">The driver.</param>
		public HashSet<DBCatalog> GetAllPopulatedCatalogsFromMetaData(string driverID)
		{
			var mappingData = this.MappingData.MappingDataPerDriverID.FindFirstByKey(driverID);
			return (mappingData == null) ? new HashSet<DBCatalog>() : new HashSet<DBCatalog>(mappingData.Catalogs);
		}


		/// <summary>
		/// Gets the fields of a mapping's target which no field is mapped onto.
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllUnmappedTargetFieldsForGroupableModelElementMapping(GroupableModelElementMapping mapping)
		{
			return (mapping == null) ? Enumerable.Empty<IProjectElementFieldMapTargetElement>() : mapping.GetAllUnmappedTargetElements();
		}


		/// <summary>
		/// Gets the mapping of an element for a driver; with <paramref name="includeCallTargets"/> a typed view's mapping onto a
		/// stored procedure resultset counts too (the stand-in keeps both in the typed view mappings).
		/// </summary>
		public GroupableModelElementMapping GetGroupableModelElementMapping(GroupableModelElement element, string driverID, bool includeCallTargets)
		{
			return this.GetGroupableModelElementMapping(element, driverID);
		}


		/// <summary>
		/// Gets the mapping of a field of an element for a driver.
		/// </summary>
		/// <param name="subElement">The field.</param>
		/// <param name="containingElement">The element the field is in (for a field inherited from a supertype: the subtype).</param>
		/// <param name="driverID">The driver.</param>
		public FieldMapping GetGroupableModelSubElementMapping(IFieldElementCore subElement, GroupableModelElement containingElement, string driverID)
		{
			var field = subElement as FieldElement;
			if((field == null) || (containingElement == null))
			{
				return null;
			}
			var elementToCheck = containingElement;
			while(elementToCheck != null)
			{
				var mapping = this.GetGroupableModelElementMapping(elementToCheck, driverID);
				var toReturn = (mapping == null) ? null : mapping.GetFieldMappingOfField(field);
				if(toReturn != null)
				{
					return toReturn;
				}
				elementToCheck = (elementToCheck as EntityDefinition)?.SuperType;
			}
			return null;
		}


		/// <summary>
		/// Gets the relationships of an entity of the types given, as seen from the entity, with whether the entity is the
		/// relationship's start entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="includeInherited">If true the relationships of its supertypes are included.</param>
		/// <param name="typesToInclude">The relationship types (as seen from the entity).</param>
		public IEnumerable<Pair<RelationshipEdge, bool>> GetAllRelationshipsOfSpecificTypesForEntity(EntityDefinition entity, bool includeInherited, HashSet<EntityRelationshipType> typesToInclude)
		{
			var toReturn = new List<Pair<RelationshipEdge, bool>>();
			var entities = includeInherited ? entity.GetAllEntitiesOnPathToHierarchyRoot() : new List<EntityDefinition> { entity };
			foreach(var current in entities)
			{
				foreach(var edge in this.EntityModel.GetEdgesOfVertex(current))
				{
					if((edge.StartVertex == current) && typesToInclude.Contains(edge.RelationshipType))
					{
						toReturn.Add(new Pair<RelationshipEdge, bool>(edge, true));
					}
					if((edge.EndVertex == current) && typesToInclude.Contains(ApplicationUtils.GetOppositeRelationshipType(edge.RelationshipType)))
					{
						toReturn.Add(new Pair<RelationshipEdge, bool>(edge, false));
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the entity and its supertypes, from the entity up to the root of its hierarchy.
		/// </summary>
		public List<EntityDefinition> GetAllEntitiesOnPathToHierarchyRoot(EntityDefinition entity)
		{
			return entity.GetAllEntitiesOnPathToHierarchyRoot();
		}


		/// <summary>
		/// Gets the supertype of an entity (null if none).
		/// </summary>
		public EntityDefinition GetSupertypeForEntity(EntityDefinition entity)
		{
			return entity.SuperType;
		}


		/// <summary>
		/// Gets the direct subtypes of an entity.
		/// </summary>
		public IEnumerable<EntityDefinition> GetAllDirectSubtypesForEntity(EntityDefinition entity)
		{
			return this.GetAllEntities().Where(e => e.SuperType == entity).ToList();
		}


		/// <summary>
		/// Gets all supertypes of the entities given.
		/// </summary>
		public IEnumerable<EntityDefinition> GetAllSuperTypesForEntities(IEnumerable<EntityDefinition> entities)
		{
			return entities.SelectMany(e => e.GetAllEntitiesOnPathToHierarchyRoot().Skip(1)).Distinct().ToList();
		}


		/// <summary>
		/// Gets the root of the part of an entity's hierarchy which has the entity's inheritance type.
		/// </summary>
		public EntityDefinition GetSubHierarchyRootForEntity(EntityDefinition entity)
		{
			var toReturn = entity;
			while((toReturn.SuperType != null) && (toReturn.SuperType.InheritanceType == entity.InheritanceType) && (toReturn.SuperType != entity))
			{
				toReturn = toReturn.SuperType;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the sub-hierarchy an entity is in.
		/// </summary>
		public SubHierarchyInfo GetSubHierarchyForEntity(EntityDefinition entity)
		{
			return new SubHierarchyInfo { HierarchyRoot = this.GetSubHierarchyRootForEntity(entity) };
		}


		/// <summary>
		/// Gets the unique constraints a 1:1 relationship implies on an entity: the foreign key fields of each 1:1 relationship
		/// whose FK side is the entity and whose FK fields aren't its primary key.
		/// </summary>
		public IEnumerable<UniqueConstraint> GetAllRelationshipBasedUniqueConstraintsForEntity(EntityDefinition entity)
		{
			var toReturn = new List<UniqueConstraint>();
			foreach(var relationship in this.EntityModel.GetEdgesOfVertex(entity).OfType<NormalRelationshipEdge>()
											.Where(r => (r.RelationshipType == EntityRelationshipType.OneToOne) && (r.EntityFkSide == entity) && !r.FkFieldsFormPkOfFkSide))
			{
				var constraint = new UniqueConstraint("UC_" + string.Join("_", relationship.GetFkFieldsFromFkSide().Select(f => f.Name)));
				constraint.Fields.AddRange(relationship.GetFkFieldsFromFkSide());
				toReturn.Add(constraint);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the connection string of the database of a driver. The stand-in's project file holds no connection data, so
		/// this is empty.
		/// </summary>
		public string CreateConnectionStringForDatabase(string driverID)
		{
			return string.Empty;
		}


		/// <summary>
		/// Gets the name of the key the connection string of the database of a driver is stored under in a config file.
		/// </summary>
		public string CreateConnectionStringKeyNameForDatabase(string driverID)
		{
			var configuration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverID);
			return "ConnectionString." + ((configuration == null) ? driverID : configuration.DatabaseShortName);
		}

		#region Class Property Declarations
		/// <summary>Gets the project properties the code generator reads.</summary>
		public ProjectProperties Properties
		{
			get { return _properties ?? (_properties = new ProjectProperties()); }
		}

		/// <summary>Gets the model views.</summary>
		public List<ModelView> ModelViews
		{
			get { return _modelViews ?? (_modelViews = new List<ModelView>()); }
		}

		/// <summary>Gets the derived models.</summary>
		public List<DerivedModelDefinition> DerivedModels
		{
			get { return _derivedModels ?? (_derivedModels = new List<DerivedModelDefinition>()); }
		}

		/// <summary>Gets the target framework the project generates for.</summary>
		public TargetFrameworkInstance TargetFrameworkInstance
		{
			get { return _targetFrameworkInstance ?? (_targetFrameworkInstance = new TargetFrameworkInstance()); }
		}
		#endregion
	}
}
