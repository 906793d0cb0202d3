/*
 * Converts database views, tables and unique constraints from the loaded project into importable
 * counterparts, and picks the second-level elements (type shortcuts, fields mapped onto related
 * fields, inheritance edges, relationships, stored procedure calls, table valued function calls
 * and typed views) to put into an ImportableData set. The view and table GetImportable overloads
 * cache each result in a per-kind dictionary, so a source object converted twice yields the same
 * importable instance. The Determine methods add an element only when what it refers to is already
 * in the matching dictionary. Entities, fields and normal relationships therefore have to be
 * collected before these methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using DBCL = BRINENOR.EldeRia.Pro.DBDriverCore;
using EntityModel = BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using TypedViews = BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using StoredProcedureCalls = BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using TvfCalls = BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;

namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
	public partial class ImportInformationRetriever : ImportInformationRetrieverBase, ICopyPasteDataProducer
	{
		#region Private code
		
		private ImportableDBView GetImportable(DBCL.DBView view)
		{
			ImportableDBView toReturn = null;
			if(view == null)
			{
				return toReturn;
			}
			// A null result from the cache means the view hasn't been converted yet; otherwise the
			// instance made on an earlier call is returned unchanged.
			toReturn = _dbViewToImportable.GetValue(view);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableDBView() {Catalog = GetCatalogName(view), Schema = GetSchemaName(view), Name=view.Name};
			// The view is registered before its fields are converted, so a lookup of this view
			// made while converting them finds this instance instead of building a second one.
			_dbViewToImportable.Add(view, toReturn);
			// Fields are added in OrdinalPosition order, so the importable keeps the column order;
			// fields whose conversion returns null are left out.
			foreach(DBCL.DBViewField field in view.Fields.OrderBy(f => f.OrdinalPosition))
			{
				ImportableDBField importableField = GetImportable(field);
				if(importableField != null)
				{
					toReturn.Fields.Add(importableField);
				}
			}
			toReturn.CustomProperties = view.CustomProperties;
			return toReturn;
		}
		
		
		private ImportableDBTable GetImportable(DBCL.DBTable table)
		{
			ImportableDBTable toReturn = null;
			if(table == null)
			{
				return toReturn;
			}
			toReturn = _dbTableToImportable.GetValue(table);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableDBTable() {Catalog = GetCatalogName(table), Schema = GetSchemaName(table), Name=table.Name};
			// The same caching order as for views: register first, then fill in fields and unique
			// constraints.
			_dbTableToImportable.Add(table, toReturn);
			foreach(DBCL.DBTableField field in table.Fields.OrderBy(f => f.OrdinalPosition))
			{
				ImportableDBField importableField = GetImportable(field);
				if(importableField != null)
				{
					toReturn.Fields.Add(importableField);
				}
			}
			foreach(DBCL.DBUniqueConstraint uc in table.UniqueConstraints)
			{
				// A unique constraint with no convertible fields comes back as null and is not
				// added to the table.
				ImportableDBUniqueConstraint importableUC = GetImportable(uc);
				if(importableUC != null)
				{
					toReturn.UniqueConstraints.Add(importableUC);
				}
			}
			toReturn.CustomProperties = table.CustomProperties;
			return toReturn;
		}
		
		
		private ImportableDBUniqueConstraint GetImportable(DBCL.DBUniqueConstraint uc)
		{
			// This result is not cached, so every call creates a new instance; uc is dereferenced
			// at once and must not be null.
			ImportableDBUniqueConstraint toReturn = new ImportableDBUniqueConstraint() {Name = uc.ConstraintName};
			foreach(DBCL.DBTableField field in uc.Fields)
			{
				ImportableDBField importableField = GetImportable(field);
				if(importableField != null)
				{
					toReturn.Add(importableField);
				}
			}
			// no fields are applicable for export, so there are no fields in the UC we can export
			if(!toReturn.Any())
			{
				return null;
			}
			toReturn.CustomProperties = uc.CustomProperties;
			return toReturn;
		}
		
		
		private void DetermineTypeShortcutsToImport(ImportableData secondLevelInfo)
		{
			// Holds the system types that project shortcuts already map, so shortcuts for those
			// types are left out of the import.
			HashSet<Type> systemTypes = new HashSet<Type>(_loadedProject.TypeShortcuts.Where(ts => ts.IsSystemType).Select(ts => ts.SystemType));

			// Distinct collapses a shortcut used by several imported fields into one entry; the
			// indexer keyed by Shortcut replaces any earlier entry with the same key.
			foreach(EntityModel.TypeShortcut ts in 
						_fieldToImportable.Keys.Select(f => new { Field=f, Shortcut = f.TypeShortcut}).Where(
												x => (x.Shortcut != null) && !systemTypes.Contains(x.Shortcut.SystemType))
											.Select(x => x.Shortcut).Distinct())
			{
				secondLevelInfo.TypeShortcuts[ts.Shortcut] = new ImportableTypeShortcut(ts);
			}
		}
			
			
		private void DetermineForfsToImport(ImportableData secondLevelInfo)
		{
			// only fields mapped onto related fields of entities which are imported as well have to be exported.
			foreach(EntityModel.EntityDefinition entity in _entityToImportable.Keys.Where(e => 
									e.FieldsMappedOntoRelatedFields.Any(f => (f.MappedField != null) && 
										_entityToImportable.ContainsKey((EntityModel.EntityDefinition)f.MappedField.Field.ContainingElement))))
			{
				// Repeats the outer predicate so that only the qualifying fields of this entity
				// are turned into forfs.
				IEnumerable<EntityModel.FieldMappedOntoRelatedField> fieldsToImport = entity.FieldsMappedOntoRelatedFields.Where(f => 
																(f.MappedField != null) && 
																_entityToImportable.ContainsKey((EntityModel.EntityDefinition)f.MappedField.Field.ContainingElement)); 
				ImportableEntity importable = GetImportable(entity);
				foreach(EntityModel.FieldMappedOntoRelatedField field in fieldsToImport)
				{
					// The related field and the used relationship are stored as their importable
					// versions, taken from the same conversion routines used elsewhere.
					ImportableForf importableForf = new ImportableForf()
					{
						IsReadOnly = field.IsReadOnly,
						Name = field.Name,
						RelatedField = GetImportable(field.MappedField.Field),
						UsedRelationship = GetImportable(field.MappedField.RelationshipUsed),
						ViaStartNavigator = field.MappedField.ViaStartNavigator
					};
					importable.Forfs.Add(importableForf);
				}
			}
		}
		
		
		private void DetermineInheritanceEdgesToImport(ImportableData secondLevelINfo)
		{
			foreach(EntityModel.InheritanceEdge edge in _loadedProject.InheritanceHierarchies.Edges)
			{
				// StartVertex is the subtype and EndVertex the supertype; the edge is imported
				// only when both ends are imported entities.
				if(_entityToImportable.ContainsKey(edge.StartVertex) && 
					_entityToImportable.ContainsKey(edge.EndVertex))
				{
					// import it.
					ImportableInheritanceEdge importable = new ImportableInheritanceEdge()
					{
						SubType = this.GetImportable(edge.StartVertex),
						SuperType = this.GetImportable(edge.EndVertex)
					};
					secondLevelINfo.InheritanceEdges.Add(importable);
				}
			}
		}
		
		
		private void DetermineIndirectRelationshipsToImport(ImportableData secondLevelInfo)
		{
			// An indirect relationship is kept only when both of the relationships it is built
			// from are in _normalRelationshipToImportable.
			foreach(EntityModel.IndirectRelationshipEdge edge in _loadedProject.EntityModel.Edges.OfType<EntityModel.IndirectRelationshipEdge>()
															.Where(e=>_normalRelationshipToImportable.ContainsKey(e.FirstRelationship) &&
																_normalRelationshipToImportable.ContainsKey(e.SecondRelationship)))
			{
				secondLevelInfo.Relationships.Add(this.GetImportable(edge));
			}
		}
		
		
		private void DetermineNormalRelationshipsToImport(ImportableData secondLevelInfo)
		{
			// A normal relationship is kept only when both entities it connects are being
			// imported.
			foreach(EntityModel.NormalRelationshipEdge edge in _loadedProject.EntityModel.Edges.OfType<EntityModel.NormalRelationshipEdge>()
													.Where(e=>_entityToImportable.ContainsKey(e.StartVertex) && 
																_entityToImportable.ContainsKey(e.EndVertex)) )
			{
				secondLevelInfo.Relationships.Add(this.GetImportable(edge));
			}
		}
		
		
		private void DetermineSPCallsToImport(ImportableData secondLevelInfo, List<RawImportableElementDefinition> elementsToImport)
		{
			foreach(RawImportableElementDefinition raw in elementsToImport.Where(re => re.ElementType == ImportableElementType.Procedure))
			{
				// The raw element is resolved through its ObjectID; an ID with no matching call is
				// skipped.
				StoredProcedureCalls.SPCallDefinition spCall = _spCallPerRawElementObjectID.GetValue(raw.ObjectID);
				if(spCall == null)
				{
					// not defined.
					continue;
				}
				ImportableSPCall importable = this.GetImportable(spCall);
				// Plain assignment, so the flag reflects this raw element alone, unlike the typed
				// view path which ORs it.
				importable.IsIncludedDirectly = raw.IsIncludedDirectly;
				// The cast assumes every procedure raw element is a
				// RawImportableEntityModelElementDefinition; any other kind throws
				// InvalidCastException.
				importable.Group = ((RawImportableEntityModelElementDefinition)raw).DestinationGroupName;
				secondLevelInfo.StoredProcedureCalls.Add(importable);
			}
		}


		private void DetermineTvfCallsToImport(ImportableData secondLevelInfo, List<RawImportableElementDefinition> elementsToImport)
		{
			foreach(RawImportableElementDefinition raw in elementsToImport.Where(re => re.ElementType == ImportableElementType.TableValuedFunction))
			{
				// Same lookup and skip rule as for stored procedure calls, keyed by ObjectID.
				TvfCalls.TvfCallDefinition tvfCall = _tvfCallPerRawElementObjectID.GetValue(raw.ObjectID);
				if(tvfCall == null)
				{
					// not defined.
					continue;
				}
				ImportableTvfCall importable = this.GetImportable(tvfCall);
				importable.IsIncludedDirectly = raw.IsIncludedDirectly;
				// The raw element's destination group becomes the group of the importable call.
				importable.Group = ((RawImportableEntityModelElementDefinition)raw).DestinationGroupName;
				secondLevelInfo.TvfCalls.Add(importable);
			}
		}
		

		private void DetermineTypedViewsToImport(ImportableData secondLevelInfo, List<RawImportableElementDefinition> elementsToImport)
		{
			// all typed views collected so far are included
			foreach(ImportableTypedView importable in _typedViewToImportable.Values)
			{
				secondLevelInfo.TypedViews.Add(importable);
			}
			foreach(RawImportableElementDefinition raw in elementsToImport.Where(re => re.ElementType == ImportableElementType.TypedViewStruct))
			{
				TypedViews.TypedViewDefinition typedView = _typedViewPerRawElementObjectID.GetValue(raw.ObjectID);
				if(typedView == null)
				{
					// not defined.
					continue;
				}
				ImportableTypedView importable = this.GetImportable(typedView);
				// ORing keeps a typed view marked as directly included once any raw element, or an
				// earlier pass, has marked it so.
				importable.IsIncludedDirectly |= raw.IsIncludedDirectly;
				importable.Group = ((RawImportableEntityModelElementDefinition)raw).DestinationGroupName;
				// a typed view already reached through a table valued function call is in the list already.
				if(!secondLevelInfo.TypedViews.Contains(importable))
				{
					// The Contains check keeps a typed view from being listed twice when it was
					// already added from the cached values above.
					secondLevelInfo.TypedViews.Add(importable);
				}
			}
		}
		#endregion
	}
}
