using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Handler which re-points the gathered elements of a handled projection at a derived table: each becomes a field of the derived table with the
	/// alias specified, read under the name gathered for it.
	/// </summary>
	public class DerivedTableFieldInjector : GenericExpressionHandler
	{
		#region Class Member Declarations
		private readonly SetAlias _derivedTableAlias;
		private readonly Dictionary<Expression, string> _elementToParameterName;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="generatedCodeElementCreator">The element creator of the generated code.</param>
		/// <param name="frameworkElementCreator">The query object factory.</param>
		/// <param name="trackedMappings">The mappings shared by the passes.</param>
		/// <param name="functionMappings">The function mappings.</param>
		/// <param name="derivedTableAlias">The alias of the derived table.</param>
		/// <param name="elementToParameterName">The elements to re-point, each with the name of the field of the derived table.</param>
		public DerivedTableFieldInjector(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator, MappingTracker trackedMappings,
										 FunctionMappingsContainer functionMappings, SetAlias derivedTableAlias, Dictionary<Expression, string> elementToParameterName)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
			_derivedTableAlias = derivedTableAlias;
			_elementToParameterName = elementToParameterName;
		}

		/// <summary>Replaces a gathered element with the field of the derived table.</summary>
		protected override Expression VisitUnknownExpression(Expression expressionToHandle)
		{
			string fieldName;
			if(_elementToParameterName.TryGetValue(expressionToHandle, out fieldName))
			{
				return new EntityFieldExpression(this.FrameworkElementCreator.CreateDerivedTableReferencingField(fieldName, _derivedTableAlias, expressionToHandle.Type),
												 expressionToHandle.Type, _derivedTableAlias);
			}
			return base.VisitUnknownExpression(expressionToHandle);
		}
	}
}
