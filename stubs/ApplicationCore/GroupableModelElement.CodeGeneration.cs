// Stand-in of the designer's application core (not among the sources): the members of model elements the code generator
// and the TDL interpreter call.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// A model element: the members the code generator uses.
	/// </summary>
	public abstract partial class GroupableModelElement : IGroupableElement, IOutputSettingValuesTarget
	{
		/// <summary>
		/// Gets the fields of the element; with <paramref name="includeFieldsOfValueTypes"/> the fields of value-typed fields'
		/// value types come in place of those fields.
		/// </summary>
		public virtual IEnumerable<IFieldElementCore> GetAllFieldsInElement(bool includeFieldsOfValueTypes)
		{
			return ExpandValueTypedFields(this.Fields, includeFieldsOfValueTypes);
		}


		/// <summary>
		/// Gets the additional interfaces the element's generated class implements.
		/// </summary>
		public IEnumerable<string> GetAdditionalInterfaces(ITargetFrameworkHolder frameworkHolder)
		{
			return OutputSettingValuesTargetExtensions.GetAdditionalInterfaces(this, frameworkHolder);
		}


		/// <summary>
		/// Gets the additional namespaces the element's generated class imports.
		/// </summary>
		public IEnumerable<string> GetAdditionalNamespaces(ITargetFrameworkHolder frameworkHolder)
		{
			return OutputSettingValuesTargetExtensions.GetAdditionalNamespaces(this, frameworkHolder);
		}


		/// <summary>
		/// Gets fields, the fields of value types in place of value-typed fields if asked for.
		/// </summary>
		protected static IEnumerable<IFieldElementCore> ExpandValueTypedFields(IEnumerable<FieldElement> fields, bool includeFieldsOfValueTypes)
		{
			foreach(var field in fields)
			{
				var valueType = includeFieldsOfValueTypes ? field.FieldType as ValueTypeDefinition : null;
				if(valueType == null)
				{
					yield return field;
					continue;
				}
				foreach(var valueTypeField in valueType.GetAllFieldsInElement(true))
				{
					yield return valueTypeField;
				}
			}
		}
	}
}
