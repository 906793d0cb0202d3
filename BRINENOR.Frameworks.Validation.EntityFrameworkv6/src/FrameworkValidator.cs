using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.Frameworks.Validation.EntityFrameworkv6
{
	/// <summary>
	/// Validator class for the EntityFramework v6 dev framework and derived frameworks
	/// </summary>
	public class FrameworkValidator : EntityFrameworkv5.FrameworkValidator
	{
		/// <summary>
		/// Validates the specified Project instance.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <returns>True if the project is valid for this framework, false otherwise</returns>
		public override bool Validate(Project toValidate)
		{
			var baseValidate = base.Validate(toValidate);
			// Runs after the base validation and does not affect the result; the navigator
			// messages passed to CreateCorrectableMessage are not errors.
			this.ReportRelationshipsWithNoNavigatorsAsCorrectableMessage(toValidate);
			return baseValidate;
		}
			
		/// <summary>
		/// Will report the message that there are non-nullable fields which aren't mapped as required
		/// </summary>
		/// <param name="mappingData">The mapping data.</param>
		/// <param name="splitOffEntities">The entities which are split off.</param>
		/// <param name="splitOffEntitiesPerRoot">The split off entities per root.</param>
		/// <param name="computedColumnsIsWarning">Set to <c>true</c> to make the validator give a warning for computed fields.</param>
		/// <returns>
		///   <c>true</c> on success, otherwise <c>false</c>
		/// </returns>
		protected override bool ReportUnmappedNonNullableTableFieldsAsCorrectableMessage(DatabaseMappingData mappingData, HashSet<EntityDefinition> splitOffEntities, MultiValueDictionary<EntityDefinition, EntityDefinition> splitOffEntitiesPerRoot, bool computedColumnsIsWarning)
		{
			// Always passes true, ignoring the caller's flag, so unmapped computed columns are
			// reported as warnings for this framework.
			return base.ReportUnmappedNonNullableTableFieldsAsCorrectableMessage(mappingData, splitOffEntities, splitOffEntitiesPerRoot, true);
		}


		/// <summary>
		/// Reports the typed view mappings and, if typed views are present, a warning that Code First ignores them.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <returns>The result of the base validation.</returns>
		protected override bool ReportTypedViewMappingsAsCorrectableMessage(Project toValidate)
		{
			var baseValidate = base.ReportTypedViewMappingsAsCorrectableMessage(toValidate);
			// The EF0003 warning is only added when the base check passed and at least one typed
			// view exists; an empty TypedViews collection gives no message.
			if(baseValidate && toValidate.TypedViews.Any())
			{
				// file a warning message that typed views aren't used / created in EF
				this.CreateAndDispatchCorrectableMessage(false, "EF0003", "If you choose Code First when generating code, typed views will be ignored, as Code First can't deal with complex types mapped onto TVFs or stored procedures.");
			}

			// The warning never changes the returned value; only the base result decides validity.
			return baseValidate;
		}


		/// <summary>
		/// Reports all (mapped) relationships where the relationship doesn't have any navigators mapped at all.
		/// </summary>
		/// <param name="toValidate">Project to validate</param>
		private void ReportRelationshipsWithNoNavigatorsAsCorrectableMessage(Project toValidate)
		{
			// Only relationships where neither side has a navigator are reported; one navigator on
			// either end is enough to skip it.
			var relationshipsWithNoNavigatorMapping = toValidate.EntityModel.GetEdgesSyncedAsList().Where(r => string.IsNullOrEmpty(r.StartEntityNavigator) && string.IsNullOrEmpty(r.EndEntityNavigator));
			foreach(var relationship in relationshipsWithNoNavigatorMapping)
			{
				// Copied to a local so the correction lambda holds this relationship; the lambda
				// runs after the loop has moved on.
				var relationshipForClosure = relationship;
				var 
				correctableMessage = this.CreateCorrectableMessage(false, "EF0004",true,"The relationship '{0}' has no navigators mapped so it's ignored in Code-first mappings. If the relationship has to be present, map at least one navigator onto the relationship, preferably on the FK side.", relationshipForClosure.FullDescription);
				// The correction is run later, after validation; it raises a go-to request for
				// this relationship so its editor opens.
				correctableMessage.AddCorrection("Open the relationship '{0}' in its editor and map at least one navigator, preferably on the FK side.".AsFormatted(relationshipForClosure.FullDescription),CorrectionActionType.FixAfterValidationTime,() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(relationshipForClosure)));
				this.DispatchCorrectableMessage(correctableMessage);
			}
		}
	}
}
