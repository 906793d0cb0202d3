using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CommonEnums;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
	/// <summary>
	/// Class for producing import data from EldeRia Pro projects
	/// </summary>
	public partial class ImportInformationRetriever : ImportInformationRetrieverBase, ICopyPasteDataProducer
	{
		/// <summary>
		/// Gets the importable for the specified db foreign key constraint.
		/// </summary>
		/// <param name="fkConstraint">The fk constraint.</param>
		/// <returns></returns>
		private ImportableDBForeignKeyConstraint GetImportable(DBForeignKeyConstraint fkConstraint)
		{
			// Without an importable for the owning table the constraint has nothing to attach to,
			// so the whole FK is dropped.
			var table = GetImportable(fkConstraint.AppliesToTable);
			if(table == null)
			{
				return null;
			}
			var importableFK = new ImportableDBForeignKeyConstraint()
			{
				Name = fkConstraint.ConstraintName,
				AppliedToTable = table,
			};
			// Pairs are built by index, so ForeignKeyFields and PrimaryKeyFields are expected to
			// have the same count and order; entry i of one matches entry i of the other.
			for(int i = 0; i < fkConstraint.ForeignKeyFields.Count; i++)
			{
				var foreignKeyField = GetImportable(fkConstraint.ForeignKeyFields[i]);
				if(foreignKeyField == null)
				{
					// A field that yields no importable drops only its own pair; the constraint
					// keeps the remaining pairs, so a partial FK can still be returned.
					continue;
				}
				var primaryKeyField = GetImportable(fkConstraint.PrimaryKeyFields[i]);
				if(primaryKeyField == null)
				{
					continue;
				}
				// Each pair holds the primary key field first and the foreign key field second,
				// the reverse of the order in which they are looked up.
				importableFK.FieldPairs.Add(new Pair<ImportableDBField, ImportableDBField>(primaryKeyField, foreignKeyField));
			}
			if(!importableFK.FieldPairs.Any())
			{
				// no fields gathered, so FK won't be usable. Return null.
				return null;
			}
			importableFK.CustomProperties = fkConstraint.CustomProperties;
			return importableFK;
		}


		/// <summary>
		/// Creates ImportableDBTarget instances for the mapping of the spCall definition into mappingData, also if such an instance was
		/// not made yet for it, into dbData
		/// </summary>
		/// <param name="spCall">The sp call.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="dbData">The db data.</param>
		/// <param name="mappingData">The mapping data.</param>
		private void CreateImportDataForMapping(SPCallDefinition spCall, GroupableModelElementMapping mapping, ImportableDBData dbData, ImportableMappingData mappingData)
		{
			// The call definition must already have an importable in the map; otherwise the
			// mapping is skipped without adding anything.
			var importableSPCall = _spCallToImportable.GetValue(spCall);
			if(importableSPCall == null)
			{
				return;
			}
			var mappedTarget = GetImportable(mapping.MappedTarget);
			if(mappedTarget == null)
			{
				return;
			}

			var importableMapping = GetImportable(mapping, importableSPCall, mappedTarget);
			if(importableMapping == null)
			{
				return;
			}
			// The target is added only after the mapping resolved, so dbData holds no targets
			// without a usable mapping.
			dbData.Add(mappedTarget);
			mappingData.Add(importableMapping);
		}


		/// <summary>
		/// Creates the import data for mapping.
		/// </summary>
		/// <param name="tvfCall">The TVF call.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="dbData">The db data.</param>
		/// <param name="mappingData">The mapping data.</param>
		private void CreateImportDataForMapping(TvfCallDefinition tvfCall, GroupableModelElementMapping mapping, ImportableDBData dbData, ImportableMappingData mappingData)
		{
			// A TVF call not yet turned into an importable is skipped, and nothing goes into
			// either collection.
			var importableTvfCall = _tvfCallToImportable.GetValue(tvfCall);
			if(importableTvfCall == null)
			{
				return;
			}
			var mappedTarget = GetImportable(mapping.MappedTarget);
			if(mappedTarget == null)
			{
				return;
			}

			var importableMapping = GetImportable(mapping, importableTvfCall, mappedTarget);
			if(importableMapping == null)
			{
				return;
			}
			dbData.Add(mappedTarget);
			mappingData.Add(importableMapping);
		}


		/// <summary>
		/// Creates ImportableDBTarget instances for the mapping of the typedView definition into mappingData, also if such an instance was
		/// not made yet for it, into dbData
		/// </summary>
		/// <param name="typedView">The typed view.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="dbData">The db data.</param>
		/// <param name="mappingData">The mapping data.</param>
		private void CreateImportDataForMapping(TypedViewDefinition typedView, GroupableModelElementMapping mapping, ImportableDBData dbData, ImportableMappingData mappingData)
		{
			// A typed view with no importable is skipped, and nothing goes into either collection.
			var importableTypedView = _typedViewToImportable.GetValue(typedView);
			if(importableTypedView == null)
			{
				return;
			}
			var mappedTarget = GetImportable(mapping.MappedTarget);
			if(mappedTarget == null)
			{
				return;
			}

			var importableMapping = GetImportable(mapping, importableTypedView, mappedTarget);
			if(importableMapping == null)
			{
				return;
			}
			dbData.Add(mappedTarget);
			mappingData.Add(importableMapping);
		}


		/// <summary>
		/// Creates ImportableDBTarget instances for the mapping of the entity definition into mappingData, also if such an instance was
		/// not made yet for it, into dbData
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="dbData">The db data.</param>
		/// <param name="mappingData">The mapping data.</param>
		private void CreateImportDataForMapping(EntityDefinition entity, GroupableModelElementMapping mapping, ImportableDBData dbData, ImportableMappingData mappingData)
		{
			// An entity with no importable is skipped, so neither its target nor its mapping is
			// exported.
			var importableEntity = _entityToImportable.GetValue(entity);
			if(importableEntity == null)
			{
				return;
			}
			var mappedTarget = GetImportable(mapping.MappedTarget);
			if(mappedTarget == null)
			{
				return;
			}

			var importableMapping = GetImportable(mapping, importableEntity, mappedTarget);
			if(importableMapping == null)
			{
				return;
			}
			dbData.Add(mappedTarget);
			mappingData.Add(importableMapping);
		}
		
		
		/// <summary>
		/// Gets the importable mapping for the given mappings and mapped elements
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		/// <param name="mappedElement">The mapped element.</param>
		/// <param name="mappedTarget">The mapped target.</param>
		/// <returns></returns>
		private ImportableGroupableModelElementMapping<TElement> GetImportable<TElement>(GroupableModelElementMapping mapping, TElement mappedElement, ImportableDBTarget mappedTarget) where TElement:ImportableGroupableModelElement
		{
			// A missing element or target means the mapping can't be rebuilt, so the caller
			// receives null and adds nothing.
			if(mappedElement == null || mappedTarget == null)
			{
				return null;
			}
			var toReturn = new ImportableGroupableModelElementMapping<TElement>()
			{
				MappedElement = mappedElement,
				MappedTarget = mappedTarget,
				IsAutoCreated = mapping.IsAutoCreated
			};
			foreach(var fieldMapping in mapping.FieldMappings)
			{
				ImportableDBField mappedField = null;
				// A field mapping without a target is kept with a null target, but a target that
				// can't be resolved discards the whole mapping, not just that field.
				if(fieldMapping.MappedTarget != null)
				{
					mappedField = GetImportable(fieldMapping.MappedTarget);
					if(mappedField == null)
					{
						return null;
					}
				}
				// Every field mapping needs its mapped field; losing one discards the entire
				// mapping so no partial mapping is produced.
				var mappedFieldToUse = GetImportable(fieldMapping.MappedFieldWrapper);
				if(mappedFieldToUse == null)
				{
					return null;
				}
				var seqToUse = GetImportable(fieldMapping.SequenceToUse);
				// With no type converter the name is empty rather than null.
				var typeConverterToUse = (fieldMapping.TypeConverterToUse == null) ? string.Empty : fieldMapping.TypeConverterToUse.TypeFullName;
				toReturn.FieldMappings.Add(new ImportableFieldMapping()
											{
												MappedField = mappedFieldToUse,
												MappedTarget = mappedField,
												SequenceToUse = seqToUse,
												TypeConverterToUse = typeConverterToUse
											});
			}
			return toReturn;
		}
		

		/// <summary>
		/// Gets the importable for the specified database field
		/// </summary>
		/// <param name="dbField">The database field.</param>
		/// <returns>Importable for the database field, or null if the database field is null</returns>
		private ImportableDBField GetImportable(IProjectElementFieldMapTargetElement dbField)
		{
			ImportableDBField toReturn = null;
			if(dbField == null)
			{
				return toReturn;
			}
			// Each field kind has its own cache, so one database field always maps to one
			// importable instance and shared elements are reused rather than duplicated.
			switch(dbField.Parent.ElementType)
			{
				case ProjectElementMapTargetElementType.Table:
					var tableField = dbField as DBTableField;		// avoid cast check because we use virtual mode
					if(tableField != null)
					{
						toReturn = _dbTableFieldToImportable.GetValue(tableField);
						if(toReturn != null)
						{
							return toReturn;
						}
						toReturn = new ImportableDBField();
						_dbTableFieldToImportable.Add(tableField, toReturn);
					}
					break;
				case ProjectElementMapTargetElementType.View:
				case ProjectElementMapTargetElementType.SPResultset:
				case ProjectElementMapTargetElementType.TVFResultset:
					var viewField = dbField as DBViewField;		// avoid cast check because we use virtual mode
					if(viewField != null)
					{
						toReturn = _dbViewFieldToImportable.GetValue(viewField);
						if(toReturn != null)
						{
							return toReturn;
						}
						toReturn = new ImportableDBField();
						_dbViewFieldToImportable.Add(viewField, toReturn);
					}
					break;
				case ProjectElementMapTargetElementType.SP:
				case ProjectElementMapTargetElementType.TVF:
					var spField = dbField as DBStoredProcedureParameter; 
					if(spField != null)
					{
						toReturn = _dbParameterToImportable.GetValue(spField);
						if(toReturn != null)
						{
							return toReturn;
						}
						toReturn = new ImportableDBField();
						_dbParameterToImportable.Add(spField, toReturn);
					}
					break;
			}
			// A field whose runtime type doesn't fit its parent's element type still gets an
			// importable, but an uncached one, so repeated calls give separate instances.
			if(toReturn == null)
			{
				toReturn = new ImportableDBField();
			}
			// Properties are copied on every call, including cache hits from earlier calls that
			// returned before this point; they overwrite values on the shared instance.
			toReturn.CustomProperties = dbField.CustomProperties;
			toReturn.DBType = dbField.TypeDefinition.DBType;
			toReturn.DbTypeAsNETType = dbField.TypeDefinition.DBTypeAsNETType;
			toReturn.DbTypeAsString = dbField.TypeDefinition.DBTypeAsString;
			toReturn.DefaultSequence = GetImportable(dbField.DefaultSequence);
			// DefaultValue stays null when the field has no default, even if DefaultValue itself
			// holds something.
			toReturn.DefaultValue = dbField.HasDefaultValue ? dbField.DefaultValue : null;
			toReturn.Direction = dbField.Direction;
			toReturn.FieldName = dbField.FieldName;
			toReturn.IsComputed = dbField.IsComputed;
			toReturn.IsForeignKey = dbField.IsForeignKey;
			toReturn.IsIdentity = dbField.IsIdentity;
			toReturn.IsNullable = dbField.IsNullable;
			toReturn.IsPrimaryKey = dbField.IsPrimaryKey;
			toReturn.IsRowGUID = dbField.IsRowGUID;
			toReturn.IsTimeStamp = dbField.IsTimeStamp;
			toReturn.Length = dbField.Length;
			toReturn.NetTypeSetByUserDefinedType = dbField.TypeDefinition.NetTypeSetByUserDefinedType;
			toReturn.OrdinalPosition = dbField.OrdinalPosition;
			// Resolving the parent here can recurse back into this method for the parent's fields;
			// the parent caches itself before expanding fields, which ends the cycle.
			toReturn.Parent = GetImportable(dbField.Parent);
			toReturn.Precision = dbField.TypeDefinition.Precision;
			toReturn.RequiresInsertValue = dbField.TypeDefinition.RequiresInsertValue;
			toReturn.Scale = dbField.TypeDefinition.Scale;
			toReturn.UserDefinedTypeCatalog = dbField.TypeDefinition.UserDefinedTypeCatalog;
			toReturn.UserDefinedTypeName = dbField.TypeDefinition.UserDefinedTypeName;
			toReturn.UserDefinedTypeOwner = dbField.TypeDefinition.UserDefinedTypeOwner;
			// Only parameters carry the resultset flag; table and view fields leave it at its
			// default.
			var procParam = dbField as DBStoredProcedureParameter;
			if(procParam != null)
			{
				toReturn.IsResultsetParameter = procParam.IsResultsetParameter;
			}
			return toReturn;
		}

		
		/// <summary>
		/// Gets the importable DB sequence for the specified sequence
		/// </summary>
		/// <param name="sequence">The sequence.</param>
		/// <returns>Importable for the DB sequence, or null if the sequence is null</returns>
		private ImportableDBSequence GetImportable(DBSequence sequence)
		{
			if(sequence == null)
			{
				return null;
			}
			var toReturn = _dbSequenceToImportable.GetValue(sequence);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableDBSequence
						{
							IsSystemSequence = (sequence.ContainingSchema == null),
							Name = sequence.Name
						};
			if(!toReturn.IsSystemSequence)
			{
				toReturn.Catalog = GetCatalogName(sequence);
				toReturn.Schema = GetSchemaName(sequence);
			}
			// Cached after it is fully filled; a sequence has no children that could lead back
			// here.
			_dbSequenceToImportable.Add(sequence, toReturn);
			return toReturn;			
		}


		/// <summary>
		/// Gets the importable for the specified db element, which should either be a table, stored procedure, table valued function, resultset or view
		/// </summary>
		/// <param name="dbElement">The db element.</param>
		/// <returns></returns>
		private ImportableDBTarget GetImportable(IProjectElementMapTargetElement dbElement)
		{
			ImportableDBTarget toReturn = null;
			// An element type not listed falls through and yields null, which the callers read as
			// an unusable target.
			switch(dbElement.ElementType)
			{
				case ProjectElementMapTargetElementType.Table:
					toReturn = GetImportable(dbElement as DBTable);		// avoid cast check because we use virtual mode
					break;
				case ProjectElementMapTargetElementType.SP:
					toReturn = GetImportable(dbElement as DBStoredProcedure);		// avoid cast check because we use virtual mode
					break;
				case ProjectElementMapTargetElementType.SPResultset:
				case ProjectElementMapTargetElementType.TVFResultset:
					toReturn = GetImportable(dbElement as DBStoredProcedureResultset);		// avoid cast check because we use virtual mode
					break;
				case ProjectElementMapTargetElementType.TVF:
					toReturn = GetImportable(dbElement as DBTableValuedFunction);		// avoid cast check because we use virtual mode
					break;
				case ProjectElementMapTargetElementType.View:
					toReturn = GetImportable(dbElement as DBView);		// avoid cast check because we use virtual mode
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the importable DB stored procedure for the specified procedure
		/// </summary>
		/// <param name="procedure">The procedure.</param>
		/// <returns>Importable for the stored procedure, or null if the passed in procedure was null</returns>
		private ImportableDBStoredProcedure GetImportable(DBStoredProcedure procedure)
		{
			ImportableDBStoredProcedure toReturn = null;
			if(procedure == null)
			{
				return toReturn;
			}
			toReturn = _dbStoredProcToImportable.GetValue(procedure);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableDBStoredProcedure();
			toReturn.Catalog = GetCatalogName(procedure);
			toReturn.Schema = GetSchemaName(procedure);
			toReturn.Name = procedure.Name;
			toReturn.NumberOfResultsets = procedure.NumberOfResultsets;
			// add before expanding fields so lookups won't lead to recursion
			_dbStoredProcToImportable.Add(procedure, toReturn);
			
			// Parameters are sorted by key so the field order is stable from one run to the next.
			foreach(var parameter in procedure.Parameters.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value))
			{
				var importableField = GetImportable(parameter);
				if(importableField == null)
				{
					continue;
				}
				toReturn.Fields.Add(importableField);
			}
			// Resultsets that come back null, for instance ones without fields, are left out.
			foreach(var resultset in procedure.Resultsets)
			{
				var importableResultset = GetImportable(resultset);
				if(importableResultset != null)
				{
					toReturn.Resultsets.Add(importableResultset);
				}
			}
			toReturn.CustomProperties = procedure.CustomProperties;
			return toReturn;
		}


		/// <summary>
		/// Gets the importable DB stored procedure for the specified table valued function (tvf)
		/// </summary>
		/// <param name="tvf">The table valued function (tvf).</param>
		/// <returns>Importable for the tvf, or null if the passed in tvf was null</returns>
		private ImportableDBTableValuedFunction GetImportable(DBTableValuedFunction tvf)
		{
			ImportableDBTableValuedFunction toReturn = null;
			if(tvf == null)
			{
				return toReturn;
			}
			toReturn = _dbTvfToImportable.GetValue(tvf);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableDBTableValuedFunction();
			toReturn.Catalog = GetCatalogName(tvf);
			toReturn.Schema = GetSchemaName(tvf);
			toReturn.Name = tvf.Name;
			// add before expanding fields so lookups won't lead to recursion
			_dbTvfToImportable.Add(tvf, toReturn);
			
			foreach(var parameter in tvf.Parameters.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value))
			{
				var importableField = GetImportable(parameter);
				if(importableField == null)
				{
					continue;
				}
				toReturn.Fields.Add(importableField);
			}
			// The TVF's resultset may be null when it has no usable fields.
			toReturn.Resultset = GetImportable(tvf.Resultset);
			toReturn.CustomProperties = tvf.CustomProperties;
			return toReturn;
		}


		/// <summary>
		/// Gets the importable DB Stored procedure resultset for the specified resultset
		/// </summary>
		/// <param name="resultset">The resultset.</param>
		/// <returns>Importable for the stored procedure resultset</returns>
		private ImportableDBResultset GetImportable(DBStoredProcedureResultset resultset)
		{
			if(resultset == null)
			{
				return null;
			}
			var toReturn = _dbStoredProcResultsetToImportable.GetValue(resultset);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableDBResultset();
			toReturn.Name = resultset.Name;
			// add before expanding fields so lookups won't lead to recursion
			_dbStoredProcResultsetToImportable.Add(resultset, toReturn);

			ImportableDBTarget parent = null;
			// the owning sp can also be a TVF.
			if(resultset.OwningStoredProcedure is DBTableValuedFunction)
			{
				parent = GetImportable(resultset.OwningStoredProcedure as DBTableValuedFunction);
			}
			else
			{
				parent = GetImportable(resultset.OwningStoredProcedure);
			}
			bool removeFromCollection = false;
			if(parent == null)
			{
				removeFromCollection = true;
			}
			else
			{
				toReturn.ParentStoredProcedure = parent;
				// The resultset is read as a view to reach its fields.
				var viewAsAbstract = resultset as DBView;
				foreach(var field in viewAsAbstract.Fields)
				{
					var importableField = GetImportable(field);
					if(importableField == null)
					{
						continue;
					}
					toReturn.Fields.Add(importableField);
				}
				if(!toReturn.Fields.Any())
				{
					// no fields, don't add
					removeFromCollection = true;
				}
			}
			if(removeFromCollection)
			{
				// Removing the cache entry means a later request for this resultset builds it
				// again from scratch and reaches the same null result, rather than getting a
				// half-built instance.
				_dbStoredProcResultsetToImportable.Remove(resultset);
				toReturn = null;
			}
			else
			{
				toReturn.CustomProperties = resultset.CustomProperties;
			}
			return toReturn;
		}
	}
}
