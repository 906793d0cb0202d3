using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.SystemRelated;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.Tools.Algorithmia.Graphs;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;

namespace BRINENOR.Frameworks.Validation.LinqToSql
{
	/// <summary>
	/// FrameworkValidator. This class validates the project against the rules which are in affect for
	/// the Linq To Sql target framework. 
	/// </summary>
	public class FrameworkValidator : FrameworkValidatorBase
	{
		/// <summary>
		/// The driver ID is compared as a string against the keys in the mapping data, so its text
		/// must match them exactly.
		/// </summary>
		private const string _sqlServerDriverID = "2D18D138-1DD2-467E-86CC-4838250611AE";

		/// <summary>
		/// Validates the specified project' mappings. Reports problems which are correctable encountered to the IAMessageReporter
		/// rendered in the constructor.
		/// </summary>
		/// <param name="toValidate">Project to validate</param>
		/// <returns>True if project is validated successfully against the target framework rules, false otherwise.</returns>
		public override bool Validate(Project toValidate)
		{
			// it's possible to do the validation globally so we won't have to do this
			// in the validation methods below.
			bool toReturn = true;

			// we ignore all mappings which aren't sql server.
			if(toValidate.MappingData.MappingDataPerDriverID.FindFirstByKey(_sqlServerDriverID)==null)
			{
				// no mappings to sql server. 
				this.CreateAndDispatchCorrectableMessage(true, string.Empty, "There are no mappings present to SQL Server metadata. Linq to Sql only supports SQL Server.");
				// Without SQL Server mappings there is nothing to validate, so the rule checks
				// below are skipped.
				return false;
			}

			// ToList takes a snapshot of the per-driver mappings, so the loop reads a fixed list
			// while messages are dispatched.
			foreach(DatabaseMappingData mappingData in toValidate.MappingData.MappingDataPerDriverID.ToList())
			{
				// SQL Server mappings are the only ones validated; every other driver only gets a
				// non-blocking notice.
				if(mappingData.DriverID == _sqlServerDriverID)
				{
					// ignore
					continue;
				}

				// The configuration is used only for the display name in the notice.
				DatabaseDriverConfiguration driverInfo = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(mappingData.DriverID);
				// The raw driver ID is shown when no driver configuration is cached for it, so the
				// message never has an empty database name.
				string databaseName = driverInfo == null ? mappingData.DriverID : driverInfo.DatabaseShortName;
				CreateAndDispatchCorrectableMessage(false, string.Empty, "The mappings to relational model data of database '{0}' are ignored as Linq to Sql doesn't support this database", databaseName);
			}

			// 1. No entity definition without identifying fields allowed
			toReturn &= ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(toValidate, true);
			
			// 2. Value type usage
			toReturn &= ReportValueTypeUsageAsCorrectableMessage(toValidate, true);
			
			// 3. Report non system sequence usage. Not supported
			toReturn &= ReportNonSystemSequenceUsageAsCorrectableMessage(toValidate, _sqlServerDriverID);
			
			// 4. Report discriminator fields which are in the PK.
			toReturn &= ReportDiscriminatorFieldsInPkAsCorrectableMessage(toValidate, true);
			
			// 5. Report non optional fields of split-off entities not mapped onto a column in the main target
			toReturn &= ReportNonOptionalFieldsInSplitOffEntitiesAsCorrectableMessage(toValidate, true);
			
			// 6. Report target per entity inheritance hierarchies. This isn't supported by LinqToSql
			foreach(EntityDefinition entity in toValidate.InheritanceHierarchies.GetVerticesSyncedAsList().Where(e => e.InheritanceType == InheritanceHierarchyType.TargetPerEntity))
			{
				// Each entity matched by the filter makes validation fail, and each gets its own
				// message and correction.
				toReturn = false;

				CorrectableMessage corrMessage = CreateCorrectableMessage(true, string.Empty, true, 
										"The entity definition '{0}' is in an inheritance hierarchy of type 'Target per Entity' (Each entity is mapped onto a separate target). This isn't supported by Linq to Sql", 
										entity.FullName);

				// The locator is built once per entity and captured by the correction lambda, so
				// running the correction later opens this entity's editor on its control view.
				SourceLocationData sourceLocator = entity.CreateSourceLocationDataObject();
				sourceLocator.EditorHint = SourceLocationEditorHintType.ControlView;
				// The correction is a user action: it only navigates to the entity, and the
				// inheritance has to be changed by hand.
				corrMessage.AddCorrection(StringExtensionMethods.AsFormatted("Open entity '{0}' in its editor and manually correct the inheritance situation.", entity.FullName), 
						 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(sourceLocator), CorrectionActionType.UserAction);
				DispatchCorrectableMessage(corrMessage);
			}

			// 7. warn if a typed view of a stored procedure is mapped onto a stored procedure resultset but the
			// other resultsets in the same stored procedure are not mapped, generating non-matching code errors.
			foreach(var procedureResultsetMappingGroup in toValidate.GetAllTypedViewsWithTheirMappingsForDatabase(_sqlServerDriverID)
				.Where(kvp=>kvp.Value.MappedTarget!=null && kvp.Value.MappedTarget.ElementType == ProjectElementMapTargetElementType.StoredProcedureResultset)
				.Select(kvp=>kvp.Value)
				.GroupBy(m=>((DBStoredProcedureResultset)m.MappedTarget).OwningStoredProcedure))
			{
				// Each group key is one mapped resultset of the procedure, so several typed views
				// mapped onto the same resultset end up in a single group.
				var mappedResultsets = procedureResultsetMappingGroup.GroupBy(m=>m.MappedTarget).ToList();
				var mappedResultsetsDictionary = new Dictionary<DBStoredProcedureResultset, List<GroupableModelElementMapping>>();
				foreach(var procedureRsMappingGroup in mappedResultsets)
				{
					// The keys are the distinct resultsets from the grouping, so Add cannot meet a
					// duplicate key here.
					mappedResultsetsDictionary.Add((DBStoredProcedureResultset)procedureRsMappingGroup.Key, procedureRsMappingGroup.ToList());
				}
				
				// loop through all resultsets of the procedure and check them
				var sp = procedureResultsetMappingGroup.Key;
				foreach(DBStoredProcedureResultset resultset in sp.Resultsets)
				{
					// A resultset without any typed view mapping fails validation, but only for
					// procedures where at least one other resultset is mapped; procedures with no
					// mapped resultsets never reach this loop.
					if(!mappedResultsetsDictionary.ContainsKey(resultset))
					{
						// Unlike the checks combined with &=, this sets the result directly, and
						// later steps cannot set it back to true.
						toReturn = false;
						DBStoredProcedureResultset dummy = resultset;
						CorrectableMessage corrMessage = CreateCorrectableMessage(true, string.Empty, false, 
												"The resultset '{0}' of the stored procedure '{1}' is not mapped by any project element, yet other resultsets of this stored procedure are mapped by at least one typedview. For Linq to Sql all resultsets of a stored procedure have to have a typedview mapping if at least one resultset has a typedview mapping.",
												dummy.Name, dummy.OwningStoredProcedure.FullNameWithCatalog);
						// No callback is given, so this correction only tells the user what to
						// map.
						corrMessage.AddCorrection(StringExtensionMethods.AsFormatted("Manually map a typed view onto the resultset '{0}' of stored procedure '{1}'", dummy.Name, dummy.OwningStoredProcedure.FullNameWithCatalog), 
													1, CorrectionActionType.UserAction);
						this.DispatchCorrectableMessage(corrMessage);
					}
				}
			}
			
			// 8. Report name conflicts between entities, TV's etc. names in this language.
			toReturn &= ReportSubElementNameConflictsAsCorrectableMessages(toValidate, true);
			
			// done, return
			return toReturn;
		}

		/// <summary>
		/// This override is needed as with this framework, we don't have a dependency on hierarchies, so we ignore this method
		/// by just returning always true.
		/// </summary>
		/// <param name="containingProject"></param>
		/// <returns></returns>
		protected override bool ReportNotUtilizedInheritanceHierarchies(BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses.Project containingProject)
		{
			// Returning true means unused hierarchies never cause validation to fail for this
			// framework.
			return true;
		}
	}
}
