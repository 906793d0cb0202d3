using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Frameworks.Validation.EntityFrameworkv4;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.Frameworks.Validation.EntityFrameworkv5
{
	/// <summary>
	/// Entity Framework validator for v5.
	/// </summary>
	public class FrameworkValidator : EntityFrameworkv4.FrameworkValidator
	{
		#region Class Member Methods

		/// <summary>
		/// Reports the enum typed fields as correctable message.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <returns>Bool indicating result.</returns>
		protected override bool ReportEnumTypedFieldsAsCorrectableMessage(Project toValidate)
		{
			// Returning true without reporting means enum-typed fields raise no message for this
			// target.
			return true;
		}

		/// <summary>
		/// Constructs the allowed field types lookup.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <returns>Constructed field type lookup.</returns>
		protected override HashSet<System.Type> ConstructAllowedFieldTypesLookup(Project toValidate)
		{
			// Starts from the v4 allowed types, so this version only ever extends that list and
			// never removes an entry.
			HashSet<System.Type> allowedFieldTypes = base.ConstructAllowedFieldTypesLookup(toValidate);

            // Only custom type shortcuts whose represented type is a non-null enum are taken;
            // shortcuts for other kinds or for non-enum types never widen the allowed set. An
            // empty project adds nothing here.
            List<System.Type> enums = toValidate.GetCustomTypeShortcutClones().Where(ts => (ts.KindOfType == FieldTypeKind.Custom) && (ts.RepresentedType != null) && ts.RepresentedType.IsEnum).Select(ts => ts.RepresentedType).ToList();

            // The lookup is a set, so an enum already allowed by the base is not added twice.
            allowedFieldTypes.AddRange(enums);

            // add spatial types
            allowedFieldTypes.Add(typeof(SpatialGeography));
            allowedFieldTypes.Add(typeof(SpatialGeometry));

            return allowedFieldTypes;
		}

		/// <summary>
		/// Reports the TVF calls as correctable messages.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">Indicates if the related field must reported as error (true) or warning (false).</param>
		/// <returns>Bool indicating result.</returns>
		protected override bool ReportTvfCallsAsCorrectableMessages(Project toValidate, bool error)
		{
			// skip, TVF calls are supported
			return true;
		}

        #endregion Class Member Methods
    }
}
