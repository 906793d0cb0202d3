using System;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.Frameworks.Validation.NHibernate
{
	/// <summary>
	/// Framework specific validator implementation for the NHibernate support.
	/// </summary>
	public class FrameworkValidator : FrameworkValidatorBase
	{
		private const string _msAccessDriverID = "4F77DEE6-918E-4a53-8B3B-A076B00A3E0D";

		#region Class Member Methods

		/// <summary>
		/// Called when the project has to be validated for the framework this validator instance is for.
		/// </summary>
		/// <param name="toValidate">Project to validate, set in the designer</param>
		/// <returns>
		/// true if the project has no errors, otherwise false
		/// </returns>
		public override bool Validate(Project toValidate)
		{
			// we perform the following validations
			// - report elements without identifying fields
			// - report non pure many-to-many relationships
			// - report binary pk fields
			// - report discriminators in pks
			// - report MSAccess
			// - report typed views mapped onto stored procedure resultsets
			// - report element name conflicts
			// - report stored procedure calls
			// - report tvfs


			bool allOk = true;

			// Report about elements having no identifying fields mapped.
			allOk &= ReportNonPureManyToManyRelationships(toValidate, true);
			// Each check runs regardless of earlier results, so all messages are reported in one
			// pass; &= only accumulates the outcome.
			allOk &= ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(toValidate, true);

			// Report MSAccess usages, as NHibernate doesn't support this database natively. 
			// The project is only considered valid if MSAccess is the only database with mappings in the project.
			foreach(var mappingDataPerDriver in toValidate.MappingData.MappingDataPerDriverID.ToListSafe())
			{
				// The driver ID is compared as an exact, case-sensitive string.
				if(mappingDataPerDriver.DriverID == _msAccessDriverID)
				{
					// determine database name. If we got a driver we can get an object, otherwise we'll use the ID as description.
					DatabaseDriverConfiguration configurationForDriver = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(mappingDataPerDriver.DriverID);
					// Falls back to the raw driver ID when no driver configuration is cached, so
					// the message always names something.
					string databaseShortName = (configurationForDriver == null) 
												? mappingDataPerDriver.DriverID
												: configurationForDriver.DatabaseShortName;
					// Only the count of drivers is checked, so an MS Access mapping is accepted
					// when it is the sole database in the project and fails as soon as any other
					// driver has mappings, e.g. 2 drivers gives isCorrect false.
					bool isCorrect = toValidate.MappingData.MappingDataPerDriverID.Count == 1;
					CreateAndDispatchCorrectableMessage(!isCorrect, "NH0001", 
						"The mappings to meta-data of database '{0}' are not supported as NHibernate doesn't support this database natively",
						databaseShortName);
					allOk &= isCorrect;
				}
			}

			// ToList takes a snapshot of the driver IDs, so removing typed views through a
			// correction cannot change the sequence being enumerated.
			foreach(var currentDriverID in toValidate.GetAllDriverIDsOfDatabasesWithMetaDataInProject().ToList())
			{
				// determine database name. If we got a driver we can get an object, otherwise we'll use the ID as description.
				DatabaseDriverConfiguration configurationForDriver = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(currentDriverID);
				string databaseShortName = (configurationForDriver == null) 
											? currentDriverID
											: configurationForDriver.DatabaseShortName;
				// get all typed views of that database, if a typed view is a stored procedure resultset mapping
				// create correctable message.
				// Report stored procedure resultsets with typedviews not being supported.
				foreach(var offendingGroupableModelElementMapping in 
					toValidate.GetAllTypedViewsWithTheirMappingsForDatabase(currentDriverID).Where(
						kvp => ((kvp.Value.MappedTarget != null) && (kvp.Value.MappedTarget.ElementType == ProjectElementMapTargetElementType.StoredProcedureTableColumn)))
					.Select(kvp => kvp.Value))
				{
					// Any typed view mapped onto a stored procedure resultset makes the whole
					// project invalid, even when the user never applies the offered correction.
					allOk = false;
					// These locals are captured by the correction lambda; the lambda runs later,
					// when the user picks the correction, so it must hold this iteration's typed
					// view and not the loop variable.
					TypedViewDefinition typedViewForClosure = (TypedViewDefinition)offendingGroupableModelElementMapping.MappedElement;
					IProjectElementMapTargetElement targetForClosure = offendingGroupableModelElementMapping.MappedTarget;
					var message = CreateCorrectableMessage(true, string.Empty, true, 
								   "For database '{0}' the typed view '{1}' is mapped onto target '{2}' which is a stored procedure resultset, " +
								   "however mapping a typed view onto a stored procedure resultset isn't supported for NHibernate by EldeRia Pro.",
								   databaseShortName, typedViewForClosure.FullName, targetForClosure.FullNameWithCatalog);
					message.AddCorrection("Remove the typed view '{0}' from the project.".AsFormatted(typedViewForClosure.FullName), 1, 
						() =>
						{
							// The target mapping is removed by the action which removes the typed view 'completely'. So 
							// it is sufficient to remove the typed view from the project and that's it.
							toValidate.RemoveTypedViewDefinition(typedViewForClosure);
							// Returning true reports the correction as performed; the removal is
							// assumed to take the target mapping with it, so nothing else is
							// cleaned up here.
							return true;
						});
					DispatchCorrectableMessage(message);
				}
			}

			// Report calls to stored procedures as not supported by EldeRia Pro for NHibernate. This doesn't make the project invalid: 
			// the result of a project mapped with sp calls will be not be wrong, just different: the sp calls will be ignored.
			if(toValidate.SPCalls.Count > 0)
			{
				// Passed false as the correctness flag, yet allOk is left untouched, so stored
				// procedure calls produce a message without failing validation.
				CreateAndDispatchCorrectableMessage(false, "NH0002", 
					"There is at least one stored procedure call mapped in the project. Stored procedure calls are ignored for NHibernate by EldeRia Pro.");
			}
			
			allOk &= ReportSubElementNameConflictsAsCorrectableMessages(toValidate, true);
			allOk &= ReportDiscriminatorFieldsInPkAsCorrectableMessage(toValidate, true);
			allOk &= ReportBinaryPkFieldsAsCorrectableMessage(toValidate);
			// Setting mismatches are dispatched as messages only and never change allOk.
			ReportAnySettingMisuses(toValidate);
			// tvfs have to be mapped
			allOk &= ReportTvfCallsAsCorrectableMessages(toValidate, true);
			// True only when every check that contributes to allOk passed.
			return allOk;
		}
		
		
		/// <summary>
		/// Reports any setting misuses.
		/// </summary>
		/// <param name="toValidate">To validate project.</param>
		private void ReportAnySettingMisuses(Project toValidate)
		{
			bool emitCatalogNameInMappings = toValidate.GetRealBoolSettingValue("EmitCatalogNameInMappings");
			// Setting the catalog-name flag forces the schema flag on as well, so catalog names
			// are never emitted without schema names; with only the schema flag set, the catalog
			// check below still runs.
			bool emitSchemaNameInMappings = toValidate.GetRealBoolSettingValue("EmitSchemaNameInMappings") || emitCatalogNameInMappings;

			// Both flags are true exactly when EmitCatalogNameInMappings is true, so this early
			// exit depends only on that one setting.
			if((emitSchemaNameInMappings) && (emitCatalogNameInMappings))
			{
				// all setting values set, no need to check for problems.
				return;
			}

			// report mismatches for all database dependencies
			foreach(string currentDriverID in toValidate.GetAllDriverIDsOfDatabasesWithMetaDataInProject().ToList())
			{
				// for each driver, get the targets for which mappings are present in the project, which are tables, views, sp result mappings and tvfs
				// this data is grouped by catalog so we'll end up with rows of catalogs with per row tuples of catalog objects and # schemas.
				var allMappedTargetsGroupedByCatalogWithNumberOfSchemas = 
					(from m in toValidate.GetAllMappedTargets(currentDriverID, true)
						group m by m.ContainingSchema.ParentCatalog into g
						select new {Catalog = g.Key, NumberOfSchemas = (from x in g select x.ContainingSchema).Distinct().Count()}).ToList();
				// Each group is one catalog, so this count is the number of distinct catalogs the
				// mapped targets of this driver live in; e.g. targets in catalogs A and B give 2.
				int numberOfCatalogsInvolved = allMappedTargetsGroupedByCatalogWithNumberOfSchemas.Count;
				// EmitCatalogNameInMappings check.
				if(numberOfCatalogsInvolved > 1)
				{
					// mismatch. 
					// catalog mismatch, inform user. Make a correctable message so it will show up in the message pane with a handy
					// link to the NHib settings page.
					var catalogMessage = CreateCorrectableMessage(false, "NH0003", false, 
									  "The target framework specific setting 'EmitCatalogNameInMappings' is set to false, however " +
									  "the mappings target {0} catalogs from the database '{1}'. " +
									  "Keeping 'EmitCatalogNameInMappings' set to false will cause the mapping files not to contain the catalog names.",
									  numberOfCatalogsInvolved.ToString(), GetDbDescriptionForDriverID(currentDriverID, NameTypeToReturn.Friendly));
					// This action opens the project settings and returns nothing; the message only
					// points the user to the setting rather than changing it.
					catalogMessage.AddCorrection("Open the Project Settings and click the 'NHibernate' node in the tree at the left. At the right, set 'EmitCatalogNameInMappings' to true.", 1, 
						() =>
						{
							// go to project settings
							MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(
								new SourceLocationData(SourceLocationDataType.ProjectSettings));
						});
					DispatchCorrectableMessage(catalogMessage);
				}
				// Reached with the schema flag true only when the catalog flag is false, in which
				// case only the catalog check above applies.
				if(!emitSchemaNameInMappings)
				{
					// check all catalogs which are involved with mappings: if a catalog has more than one schema
					// we have a schema mismatch and report that
					foreach(var offendingCatalogData in allMappedTargetsGroupedByCatalogWithNumberOfSchemas.Where(v => v.NumberOfSchemas > 1))
					{
						// One message per catalog whose mapped targets span more than one distinct
						// schema; a catalog with a single schema is never reported.
						var schemaMessage = CreateCorrectableMessage(false, "NH0004", false, 
							 "The target framework specific setting 'EmitSchemaNameInMappings' is set to false, however for catalog " +
							 "'{0}' in database '{1}' the mappings target {2} schemas. " + 
							 "Keeping 'EmitSchemaNameInMappings' set to false will cause the mapping files not to contain the schema names.", 
							 offendingCatalogData.Catalog.CatalogName, GetDbDescriptionForDriverID(currentDriverID, NameTypeToReturn.Friendly), 
							 offendingCatalogData.NumberOfSchemas.ToString());
						schemaMessage.AddCorrection("Open the Project Settings and click the 'NHibernate' node in the tree at the left. At the right, set 'EmitCatalogNameInMappings' to true.", 1, 
							() =>
							{
								// go to project settings
								MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(
									new SourceLocationData(SourceLocationDataType.ProjectSettings));
							});
						DispatchCorrectableMessage(schemaMessage);
					}
				}
			}
		}

		#endregion
	}
}
