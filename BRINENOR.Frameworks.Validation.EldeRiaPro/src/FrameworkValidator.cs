/*
 * Checks a project against the EldeRia Pro runtime framework's rules, reports each problem as a
 * correctable message and returns whether the checks that count toward the result passed. Validate
 * first runs the base class's shared checks. It then walks the typed view mappings of the first
 * driver's mapping data, then the relationship navigators, and finally checks discriminator fields
 * in primary keys. Each problem gets a message with a correction delegate that either changes the
 * project or asks for an editor to open, and the message is dispatched through the message manager
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using SourceLocationDataClasses = BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.Frameworks.Validation.EldeRiaPro
{
	/// <summary>
	/// This class validates the project for the EldeRia Pro runtime framework
	/// </summary>
	public class FrameworkValidator : FrameworkValidatorBase
	{
		/// <summary>
		/// Validates the specified project.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <returns>
		///   true if the project passed validation, false otherwise
		/// </returns>
		public override bool Validate(Project toValidate)
		{
			// Starts as true and is ANDed with the base checks or set to false by the typed view
			// checks, so any single failure makes the final result false.
			bool successful = true;
			// Value type usage is only reported when value typed fields aren't inlined.
			if(!toValidate.GetRealBoolSettingValue("InlineValueTypedFields"))
			{
				successful &= ReportValueTypeUsageAsCorrectableMessage(toValidate, true);
			}
			successful &= ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(toValidate, true);
			successful &= ReportMultipleInheritanceTypesPerHierarchyAsCorrectableMessage(toValidate, true);
			successful &= ReportNonOptionalFieldsInSplitOffEntitiesAsCorrectableMessage(toValidate, true);
			// Only the first driver's mapping set is inspected; with no mapping data at all, the
			// typed view checks are skipped entirely.
			var mappings = toValidate.MappingData.MappingDataPerDriverID.FirstOrDefault();
			if(mappings != null)
			{
				// check whether all typed views which are mapped onto stored procedure resultsets, which are mapped onto Stored Procedures
				// which also have a Stored Procedure call. 
				foreach(var typedViewMapping in mappings.TypedViewMappings.ToListSafe().Cast<TypedViewMapping>().Where(m=>m.MappedTarget!=null))
				{
					// Only typed views mapped onto a stored procedure resultset are checked; other
					// targets pass untouched.
					if(typedViewMapping.MappedTarget.ElementType == ProjectElementMapTargetElementType.DBStoredProcedureResultSet)
					{
						var resultset = (DBStoredProcedureResultset)typedViewMapping.MappedTarget;
						// Passes only when the mapped calls for this driver include an entry keyed
						// on the resultset's owning procedure that holds at least one call.
						if(!toValidate.GetAllMappedSPCallsPerTarget(typedViewMapping.DriverID).Any(kvp => kvp.Key == resultset.OwningStoredProcedure && (kvp.Value.Count > 0)))
						{
							successful = false;
							// missing Stored Procedure Call on Stored Procedure mapped on resultset. Auto-add it. 
							CorrectableMessage message = new ErrorMessage("{0} mapping".AsFormatted(typedViewMapping.MappedElement.FullName), true,
																		  "The typed view '{0}' is mapped onto a stored procedure resultset, returned by the stored procedure '{1}', however there's no stored procedure call mapped on '{1}'. It's required by EldeRia Pro runtime framework that a stored procedure call is mapped on any stored procedure owning a resultset which is the target of a mapping",
																		  typedViewMapping.MappedElement.FullName, resultset.OwningStoredProcedure.FullNameWithCatalog);
							// Copies of the loop variables and the project are captured so the
							// correction delegate works on this iteration's values.
							var typedViewMappingForClosure = typedViewMapping;
							var resultsetForClosure = resultset;
							var projectInstanceForClosure = toValidate;
							message.AddCorrection("Auto-map a stored procedure call on stored procedure '{0}'".AsFormatted(resultset.OwningStoredProcedure.FullNameWithCatalog),
												  CorrectionExceptionImpact.Majorly,
												  () => {
													  // The correction builds raw definitions for the
													  // owning procedure only.
													  var red = projectInstanceForClosure.CreateRawElementDefinitionsFromTargets(new List<IProjectElementMapTargetElement>() { resultsetForClosure.OwningStoredProcedure }, ProjectElementType.StoredProcedureCall);
													  // Targets that already have an element mapped are
													  // dropped, so the correction never adds a second
													  // call.
													  var right = red.Where(red1 => !red1.TargetHasAlreadyElementMapped).ToList();
													  var result = projectInstanceForClosure.CreateNewSPCallDefinitionsFromRawDefinitions(right);
													  // The correction reports success only if at least
													  // one call definition was created.
													  return result.Count > 0;
												  });
							MessageManagerSingleton.GetInstance().DispatchMessage(message);
						}
						
						// The mapped element is expected to be a typed view definition here.
						var td = typedViewMapping.MappedElement as TypedViewDefinition;
						// A PocoWithLinqQuery output type can't be combined with a stored
						// procedure resultset mapping, so validation fails and the correction only
						// opens the editor.
						if(td.OutputSettingValues.GetRealStringSettingValue("OutputType", toValidate) == "PocoWithLinqQuery")
						{
							successful = false;
							// opt. settings not supported, raise messages
							var sourceLocator = td.CreateSourceLocationDataObject();
							// Makes the editor jump to the advanced settings page, where
							// OutputType is set.
							sourceLocator.EditorHint = SourceLocationEditorHintType.TypedViewsAdvancedSettings;
							var message = this.CreateCorrectableMessage(true, string.Empty, true,
								  "The typed view '{0}' has for its setting 'OutputType' the value 'PocoWithLinqQuery', however the typed view is mapped onto the resultset of a stored procedure call. Linq queries for stored procedure calls aren't supported for stored procedure calls.",
								  td.FullName);
							message.AddCorrection("Open the typed view'{0}' in its editor and set the setting 'OutputType' to a different value than 'PocoWithLinqQuery'.".AsFormatted(td.FullName), CorrectionExceptionImpact.Majorly, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(sourceLocator));
							DispatchCorrectableMessage(message);
						}
					}
				}
			}

			// Selects edges where exactly one navigator is null or empty, for example start
			// "Orders" with end "": both empty or both named is not flagged.
			var edgesWithInvalidNavigatorSettings = toValidate.EntityModel.GetEdgesSyncedAsList().Where(e =>
				(String.IsNullOrEmpty(e.StartEntityNavigator) && !String.IsNullOrEmpty(e.EndEntityNavigator)) ||
				(!String.IsNullOrEmpty(e.StartEntityNavigator) && String.IsNullOrEmpty(e.EndEntityNavigator))).ToList();

			if(edgesWithInvalidNavigatorSettings.Count > 0)
			{
				foreach(var edge in edgesWithInvalidNavigatorSettings)
				{
					// These messages are dispatched but never set successful to false, so they
					// don't change the return value.
					var message = CreateCorrectableMessage(false, "LP0001", true, "The relationship '{0}' has one navigator which is empty, which could lead to problems with SelfServicing", edge.FullDescription);
					var edgeVar = edge;
					message.AddCorrection("Open the relationship in its own editor and specify a name for the empty navigator", CorrectionExceptionImpact.Majorly,
						() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new SourceLocationDataClasses.RelationshipSourceLocationData(edgeVar)));
					DispatchCorrectableMessage(message);
				}
			}
			// The result of this check isn't folded into successful, so it reports messages
			// without affecting the return value.
			ReportDiscriminatorFieldsInPkAsCorrectableMessage(toValidate, false);
			return successful;
		}
	}
}
