/*
 * Turns the raw element definitions chosen for import into the second-level ImportableData, one
 * method per kind: value types, typed lists, root documents and entities. Each of these methods
 * filters elementsToImport by ElementType and looks up the loaded project object by ObjectID in a
 * per-kind dictionary. A raw element with no match is skipped; each match is converted through a
 * GetImportable overload and added to the matching collection. Value types and entities also pull
 * in dependencies through transitive closures, and both read _entityToImportable, so their result
 * depends on what that dictionary holds when they run. The remaining GetImportable overloads
 * recursively convert root documents, embedded documents, fields and references, and the derived
 * model conversions are cached in _derivedModelToImportable.
 */
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
using BRINENOR.Tools.Algorithmia.Graphs;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
	/// <summary>
	/// Import info retriever implementation which imports an EldeRia Pro project file.
	/// </summary>
	public partial class ImportInformationRetriever : ImportInformationRetrieverBase, ICopyPasteDataProducer
	{
		/// <summary>
		/// Collects the selected value types, the value types used by fields of entities in
		/// _entityToImportable, and every value type those depend on, then emits one importable per
		/// value type.
		/// </summary>
		private void DetermineValueTypesToImport(ImportableData secondLevelInfo, List<RawImportableElementDefinition> elementsToImport)
		{
			var valueTypesToProcess = new HashSet<ValueTypeDefinition>();
			var valueTypeToGroup = new Dictionary<ValueTypeDefinition, string>();
			// Remembers which value types were picked directly, so the flag can be carried onto
			// their importables after the dependency expansion.
			var directlyIncludedValueTypeImportables = new HashSet<ValueTypeDefinition>();

			foreach(var rawElement in elementsToImport.Where(re => re.ElementType == ImportableElementType.ValueType))
			{
				var valueType = _valueTypePerRawElementObjectID.GetValue(rawElement.ObjectID);
				if(valueType == null)
				{
					continue;
				}
				valueTypesToProcess.Add(valueType);
				if(rawElement.IsIncludedDirectly)
				{
					directlyIncludedValueTypeImportables.Add(valueType);
				}
				// Dictionary.Add throws on a duplicate key, so each value type may be reached by
				// only one raw element here.
				valueTypeToGroup.Add(valueType, ((RawImportableEntityModelElementDefinition)rawElement).DestinationGroupName);
			}
			// add the value types used in fields which have a value type. Fields without a value type aren't dependencies.
			valueTypesToProcess.AddRange(_entityToImportable.Keys
									   .SelectMany(entity => entity.Fields, (entity, field) => new {entity, field})
									   .Where(a => a.field.FieldType != null && a.field.FieldType.KindOfType == FieldTypeKind.ValueType)
									   .Select(a => a.field.FieldType as ValueTypeDefinition));

			// get the transitive closure of all imported value types, so we can determine which value types are used by entities to import. That way we include
			// value types which are not directly used, but also not point system types
			var valueTypeDependencies = _loadedProject.ValueTypes.GetTransitiveClosureOfDependencyGraph();
			// Uses closure edges starting at value types already in the set and keeps end vertices
			// not yet in it; e.g. if A uses B and B uses C, the closure holds A->B and A->C, so B
			// and C are both added in this single pass.
			var dependencies =
				valueTypesToProcess.SelectMany(v => valueTypeDependencies.GetEdgesFromStartVertex(v), (v, e) => new {v, e})
								   .Where(a => !valueTypesToProcess.Contains(a.e.EndVertex)).Select(a => a.e.EndVertex).ToList();
			valueTypesToProcess.AddRange(dependencies);

			// now we'll create the importable information from all value types.
			foreach(var toImport in valueTypesToProcess)
			{
				var valueTypeImportable = GetImportable(toImport);
				// The |= keeps a direct-inclusion flag that is already set; it is only ever
				// switched on here, never cleared.
				valueTypeImportable.IsIncludedDirectly |= directlyIncludedValueTypeImportables.Contains(toImport);
				// Only explicitly selected value types have a group entry; those pulled in as
				// field types or dependencies keep whatever group GetImportable gave them.
				var group = valueTypeToGroup.GetValue(toImport);
				if(group != null)
				{
					valueTypeImportable.Group = group;
				}
				secondLevelInfo.ValueTypes.Add(valueTypeImportable);
			}
		}


		/// <summary>
		/// Typed lists get no dependency expansion: each matched one is added once per raw element,
		/// with that element's destination group.
		/// </summary>
		private void DetermineTypedListsToImport(ImportableData secondLevelInfo, List<RawImportableElementDefinition> elementsToImport)
		{
			foreach(var rawElement in elementsToImport.Where(re => re.ElementType == ImportableElementType.TypedList))
			{
				var typedList = _typedListPerRawElementObjectID.GetValue(rawElement.ObjectID);
				if(typedList == null)
				{
					continue;
				}
				var toAdd = GetImportable(typedList);
				toAdd.Group = ((ApplicationCore.Extensibility.DataImport.RawImportableEntityModelElementDefinition)rawElement).DestinationGroupName;
				secondLevelInfo.TypedLists.Add(toAdd);
			}
		}



		/// <summary>
		/// Root documents go to a derived model rather than a group, hence the cast to the
		/// derived-model raw element type for the destination name.
		/// </summary>
		private void DetermineRootDocumentsToImport(ImportableData secondLevelInfo, List<RawImportableElementDefinition> elementsToImport)
		{
			foreach(var rawElement in elementsToImport.Where(re => re.ElementType == ImportableElementType.RootDocument))
			{
				var rootDocument = _rootDocumentPerRawElementObjectID.GetValue(rawElement.ObjectID);
				if(rootDocument == null)
				{
					continue;
				}
				var toAdd = GetImportable(rootDocument);
				toAdd.DestinationDerivedModelName = ((ApplicationCore.Extensibility.DataImport.RawImportableDerivedModelElementDefinition)rawElement).DestinationDerivedModelName;
				secondLevelInfo.RootDocuments.Add(toAdd);
			}
		}



		private void DetermineEntitiesToImport(ImportableData secondLevelInfo, List<RawImportableElementDefinition> elementsToImport)
		{
			// Seeds the list with every importable already in _entityToImportable, before any
			// selected entity is looked at.
			foreach(var toAdd in _entityToImportable.Values)
			{
				secondLevelInfo.Entities.Add(toAdd);
			}
			foreach(var rawElement in elementsToImport.Where(re => re.ElementType == ImportableElementType.Entity))
			{
				var entity = _entityPerRawElementObjectID.GetValue(rawElement.ObjectID);
				if(entity == null)
				{
					continue;
				}
				var toAdd = GetImportable(entity);
				// The |= keeps a direct flag set earlier, for example by the seeding loop above.
				toAdd.IsIncludedDirectly |= rawElement.IsIncludedDirectly;
				toAdd.Group = ((RawImportableEntityModelElementDefinition)rawElement).DestinationGroupName;
				// an entity already reached through another element is in the list already.
				if(!secondLevelInfo.Entities.Contains(toAdd))
				{
					secondLevelInfo.Entities.Add(toAdd);
				}
			}
			if(ImportSuperTypesAutomatically)
			{
				// also import the complete inheritance tree
				var inheritanceEntities = new HashSet<EntityDefinition>(from kvp in _entityToImportable where !kvp.Value.IsInheritanceHierarchyMemberIncluded select kvp.Key);
				// For each edge in the transitive closure of the inheritance hierarchies whose start
				// vertex (the subtype) is an entity not yet marked as a hierarchy member, its end
				// vertex (a supertype) is added, once.
				foreach(var extraEntity in _loadedProject.InheritanceHierarchies.TransitiveClosure().Edges.Where(e => inheritanceEntities.Contains(e.StartVertex)).Select(e => e.EndVertex).Distinct().ToList())
				{
					var toAdd = GetImportable(extraEntity);
					if(!secondLevelInfo.Entities.Contains(toAdd))
					{
						secondLevelInfo.Entities.Add(toAdd);
					}
				}
			}
		}



		/// <summary>
		/// A null root document gives null; otherwise its root element and containing model are
		/// converted first, then its fields are appended.
		/// </summary>
		private ImportableRootDocumentDefinition GetImportable(RootDocumentDefinition rootDoc)
		{
			if(rootDoc == null)
			{
				return null;
			}
			var toReturn = new ImportableRootDocumentDefinition {Name = rootDoc.Name, RootElement = GetImportable(rootDoc.RootElement), ContainingModel = GetImportable(rootDoc.ContainingModel)};
			GetImportableFields(toReturn.Fields, rootDoc);
			return toReturn;
		}


		/// <summary>
		/// Appends one importable field per source field, in source order; a source that cannot be
		/// converted ends up as a null Source.
		/// </summary>
		private void GetImportableFields(ICollection<ImportableDocumentField> destinationFields, DocumentDefinitionBase source)
		{
			foreach(var fieldDef in source.Fields)
			{
				destinationFields.Add(new ImportableDocumentField
									  {
										  Name = fieldDef.Name,
										  Source = GetImportable(fieldDef.Source)
									  });
			}
		}


		/// <summary>
		/// Dispatches on SourceType. Only entity-field and embedded-document (single or array)
		/// sources are converted; any other type yields null.
		/// </summary>
		private ImportableIDocumentFieldSource GetImportable(IDocumentFieldSource documentFieldSource)
		{
			if(documentFieldSource == null)
			{
				return null;
			}
			switch(documentFieldSource.SourceType)
			{
				case DocumentFieldSourceType.EntityField:
					return GetImportable((EntityFieldSource)documentFieldSource);
				case DocumentFieldSourceType.EmbeddedDocument:
				case DocumentFieldSourceType.EmbeddedDocumentArray:
					return GetImportable((EmbeddedDocumentDefinition)documentFieldSource);
			}
			return null;
		}



		private ImportableEntityFieldSource GetImportable(EntityFieldSource fieldSource)
		{
			return new ImportableEntityFieldSource {SourceElement = GetImportable(fieldSource.SourceElement), SourceField = GetImportable(fieldSource.SourceField)};
		}


		/// <summary>
		/// No null check here, unlike the other overloads. Nested embedded documents are converted
		/// through GetImportableFields, which calls back into the dispatcher, so the recursion runs
		/// as deep as the document nesting.
		/// </summary>
		private ImportableEmbeddedDocumentDefinition GetImportable(EmbeddedDocumentDefinition embeddedDoc)
		{
			var toReturn = new ImportableEmbeddedDocumentDefinition
						{
							RootElement = GetImportable(embeddedDoc.RootElement),
							Name = embeddedDoc.Name,
							SourceType = embeddedDoc.SourceType
						};
			GetImportableFields(toReturn.Fields, embeddedDoc);
			foreach(var subType in embeddedDoc.SetOfSubtypes)
			{
				toReturn.SetOfSubtypes.Add(GetImportable(subType));
			}
			return toReturn;
		}



		/// <summary>
		/// Returns one shared importable per derived model definition, so all root documents in the
		/// same model point at the same instance.
		/// </summary>
		private ImportableDerivedModel GetImportable(DerivedModelDefinition derivedModelDefinition)
		{
			if(derivedModelDefinition == null)
			{
				return null;
			}
			var toReturn = _derivedModelToImportable.GetValue(derivedModelDefinition);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableDerivedModel
					   {
						   ObjectID = derivedModelDefinition.ObjectID,
						   Name = derivedModelDefinition.Name,
						   TargetFrameworkName = derivedModelDefinition.TargetFrameworkName,
						   SettingDataXml = GetSettingDataXmlForDerivedModel(derivedModelDefinition)
					   };
			// Stored before returning so every later call for this definition hits the cache
			// instead of building and serializing again.
			_derivedModelToImportable[derivedModelDefinition] = toReturn;
			return toReturn;
		}



		/// <summary>
		/// A null reference gives null; otherwise both the entity and the value type parts are
		/// converted, and either may come back null.
		/// </summary>
		private ImportableReferencedElement GetImportable(ReferencedElement referencedElement)
		{
			if(referencedElement == null)
			{
				return null;
			}
			return new ImportableReferencedElement
				   {
					   ReferencedEntity = GetImportable(referencedElement.ReferencedEntity),
					   ReferenceValueType = GetImportable(referencedElement.ReferencedValueType)
				   };
		}



		private ImportableReferencedValueType GetImportable(ReferencedValueType referencedValueType)
		{
			if(referencedValueType == null)
			{
				return null;
			}

			var toReturn = new ImportableReferencedValueType {ValueType = GetImportable(referencedValueType.ValueType)};
			// Path elements whose conversion yields null are dropped, so SourcePath can be shorter
			// than Path.PathElements.
			foreach(var pathElement in referencedValueType.Path.PathElements)
			{
				var element = GetImportable(pathElement);
				if(element != null)
				{
					toReturn.SourcePath.Add(element);
				}
			}
			return toReturn;
		}
	}
}
