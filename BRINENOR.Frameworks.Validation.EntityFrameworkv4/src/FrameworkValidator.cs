using System;
using System.Linq;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.Frameworks.Validation.EntityFrameworkv4
{
	/// <summary>
	/// Framework validator for the Entity Framework version 4.0 and higher.
	/// </summary>
	public class FrameworkValidator : EntityFrameworkv1.FrameworkValidator
	{
		#region Class Member Methods

		/// <summary>
		/// [V3.5, V4.x implementation] Reports the binary pk fields as correctable message, with corrections. V4.0 implementation though doesn't report any, so always returns with true;
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <returns>true if no issue was found, false otherwise</returns>
		protected override bool ReportBinaryPkFieldsAsCorrectableMessage(Project toValidate)
		{
			// Binary PK fields are accepted by this framework version, so this check reports
			// nothing and always passes.
			return true;
		}

		
		/// <summary>
		/// The Entity Framework doesn't support FK/UC based 1:1 relationships with FK fields. Also it doesn't support 1:1 relationships where there's a PK and FK end (IF there's data to assign).
		/// This method detects any 1:1-FK/UC with FK fields and allows corrections for it. Called after managed entity mapping has taken place.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <returns>
		/// true if no issue occurred, false otherwise
		/// </returns>
		protected override bool ReportOneToOneFkUcPKRelationshipsAsCorrectableMessage(Project toValidate)
		{
			bool toReturn = true;
			// The check only applies when foreign key fields are emitted; with the setting off
			// every 1:1 relationship passes, which is why correction 3 switches it off.
			if(toValidate.GetRealBoolSettingValue("EmitForeignKeyFields"))
			{
				// find any 1:1 relationships, FK/PK where the FK field are emitted in the entities as fields and FK/UC. PK/FK is also unsupported but handled due to management of relationships: those are not created.
				foreach(NormalRelationshipEdge relationship in toValidate.EntityModel.GetEdgesSyncedAsList().OfType<NormalRelationshipEdge>().Where(r => r.RelationshipType == EntityRelationshipType.OneToOne && !r.FkFieldsFormPkOfFkSide))
				{
					toReturn = false;
					// A local copy per iteration is captured so each correction closure acts on
					// its own relationship, since the corrections run later when the user picks
					// them.
					NormalRelationshipEdge relationshipForClosure = relationship;
					CorrectableMessage toDispatch = CreateCorrectableMessage(true, string.Empty, true, "The relationship '{0}' is a 1:1 relationship which isn't supported by the Entity Framework. The Entity Framework doesn't support a 1:1 relationship based on a FK/UC combination for the FK side (only 1:1 pk-pk relationships) and having FK fields emitted.", relationshipForClosure.FullDescription);
					// This correction only navigates to the relationship editor; the change itself
					// is left to the user.
					toDispatch.AddCorrection("Open the relationship '{0}' in its editor and change the relationship type to 1 (pk side) : many (fk/uc side)".AsFormatted(relationshipForClosure.FullDescription), 1,
											 new Action(() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(relationshipForClosure)); }));
					toDispatch.AddCorrection("Remove the relationship '{0}' from the project".AsFormatted(relationshipForClosure.FullDescription), 2,
											 () => { toValidate.RemoveRelationship(relationshipForClosure); return true; });
					// This correction changes a project-wide output setting, so it clears the
					// message for every reported relationship at once, not only this one.
					toDispatch.AddCorrection("Set the target framework specific setting 'EmitForeignKeyFields' to false (it's now set to true)", 3, () => { toValidate.OutputSettingValues.SetSettingValue("EmitForeignKeyFields", false, true); return true; });
					DispatchCorrectableMessage(toDispatch);
				}
			}
			return toReturn;
		}
		

		/// <summary>
		/// The Entity Framework doesn't support multiple types being projected onto the same target (type per hierarchy for 1 target) and doesn't support facade typed views.
		/// Also it doesn't support typed views being projected onto a target which has multiple result sets (EF bug).
		/// This method reports any typed views found which are projected onto a table or view or a stored procedure fields mapping
		/// and will allow the user to correct this.
		/// The method will search for 1) typed views mapped onto sp result sets and pick out the duplicates.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <returns>
		/// true if no issue was recorded, false otherwise
		/// </returns>
		protected override bool ReportTypedViewMappingsAsCorrectableMessage(Project toValidate)
		{
			bool toReturn = true;
			
			foreach(var driverID in toValidate.GetAllDriverIDsOfDatabasesWithMetaDataInProject().ToList())
			{
				var driverItem = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverID);
				// Falls back to the driver ID as display name when no configuration for the driver
				// is cached.
				string databaseName = driverItem == null ? driverID : driverItem.DatabaseShortName;

				// 1) the typed views over tables/views query mappings, e.g. view only supported facade target, everything else isn't.
				foreach(var typedViewFromTableMapping in toValidate.GetAllTypedViewsWithTheirMappingsForDatabase(driverID).Where(kvp => kvp.Value.MappedTarget!=null && kvp.Value.MappedTarget.ElementType!=ProjectElementMapTargetElementType.FacadeTarget))
				{
					// Any reported typed view makes the method return false, while every issue is
					// still dispatched instead of stopping at the first.
					toReturn = false;
					var mapTarget = typedViewFromTableMapping.Value.MappedTarget;
					var typedViewForClosure = typedViewFromTableMapping.Key;
					CorrectableMessage toDispatch = CreateCorrectableMessage(true, string.Empty, true, "For database '{0}' the typed view '{1}' is mapped onto the target '{2}', which is a {3}. " +
																											"A typed view mapped onto targets of type '{3}' aren't supported as the Entity Framework can't deal with types without a PK, multiple types mapped onto the same target."
																											,databaseName, typedViewFromTableMapping.Key.FullName, mapTarget.FullNameWithCatalog, mapTarget.ElementType.ToString());
					toDispatch.AddCorrection("Remove the typed view '{0}' from the project.".AsFormatted(typedViewFromTableMapping.Key.FullName), 1,
											() => { toValidate.RemoveTypedViewDefinition(typedViewForClosure); return true; });
					DispatchCorrectableMessage(toDispatch);
				}

				// 2) the typed views over stored procedure fields mapping. If there's a facade map, we can't map over them (EF only supports the entire result set). In all other situations potentially duplicate typed views are mapped onto the same type, which is unsupported.
				// First fetch all stored procedures used for mapping.
				foreach(var spGroup in toValidate.GetAllTypedViewsWithTheirMappingsForDatabase(driverID).Where(kvp => kvp.Value.MappedTarget != null && kvp.Value.MappedTarget.ElementType==ProjectElementMapTargetElementType.FacadeTarget).Select(kvp => kvp.Value).GroupBy(m => ((DBStoredProcedureResultset)m.MappedTarget).OwningStoredProcedure))
				{
					// check the stored procedure for # result sets, if it's 1, we allow it
					if(spGroup.Key.NumberOfResultsets==1)
					{
						// A stored procedure with exactly one result set is accepted even when
						// several typed views map onto that result set; only procedures returning
						// more than one result set are reported below.
						continue;
					}

					// group by target. Now all duplicate type mappings are found.
					HashSet<GroupableModelElementMapping> mappings = new HashSet<GroupableModelElementMapping>();
					// Grouping by target only reorders the mappings; every mapping of this
					// procedure ends up in the set, not only the targets shared by several typed
					// views.
					foreach(var typedViewMappings in spGroup.GroupBy(m => m.MappedTarget))
					{
						mappings.AddRange(typedViewMappings);
					}

					// create a message for each found mapping
					foreach(var mapping in mappings)
					{
						toReturn = false;
						var typedViewForClosure = (TypedViewDefinition)mapping.MappedElement;
						var mapTarget = mapping.MappedTarget;
						var spForClosure = spGroup.Key;
						CorrectableMessage toDispatch = CreateCorrectableMessage(true, string.Empty, true, "For database '{0}' the typed view '{1}' is mapped onto target '{2}' which is a stored procedure resultset of stored procedure '{3}', however this stored procedure returns multiple resultsets, which isn't supported by the Entity Framework.", 
																								databaseName, typedViewForClosure.FullName, mapTarget.FullNameWithCatalog, spForClosure.FullNameWithCatalog);
						toDispatch.AddCorrection("Remove the typed view '{0}' from the project.".AsFormatted(typedViewForClosure.FullName), 1,
												 () => { toValidate.RemoveTypedViewDefinition(typedViewForClosure); return true; });
						DispatchCorrectableMessage(toDispatch);
					}
				}
			}
			return toReturn;
		}

		#endregion
	}
}
