using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Handler which clones a handled tree: the field and expression nodes in it get new instances (the fields cloned), so the clone can be
	/// re-pointed at other sets without changing the original.
	/// </summary>
	public class Cloner : GenericExpressionHandler
	{
		/// <summary>CTor</summary>
		/// <param name="generatedCodeElementCreator">The element creator of the generated code.</param>
		/// <param name="frameworkElementCreator">The query object factory.</param>
		/// <param name="trackedMappings">The mappings shared by the passes.</param>
		/// <param name="functionMappings">The function mappings.</param>
		public Cloner(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator, MappingTracker trackedMappings,
					  FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
			this.CopyRelationsInEntityFieldExpressionClones = true;
		}

		/// <summary>Clones the field and expression nodes; other nodes of the provider are handled as by any handler.</summary>
		protected override Expression VisitUnknownExpression(Expression expressionToHandle)
		{
			switch(expressionToHandle.NodeType.GetEldeRiaProExpressionType())
			{
				case EldeRiaProExpressionType.EntityField:
					var asField = (EntityFieldExpression)expressionToHandle;
					var fieldClone = new EntityFieldExpression(LinqUtils.CloneField(asField.FieldObject), asField.Type, asField.AliasOfContainingSet);
					if(this.CopyRelationsInEntityFieldExpressionClones)
					{
						fieldClone.RelationsToUse.AddRange((System.Collections.ICollection)asField.RelationsToUse);
					}
					return fieldClone;
				case EldeRiaProExpressionType.EldeRiaProExpression:
					var asExpression = (EldeRiaProExpressionExpression)expressionToHandle;
					var expressionClone = new EldeRiaProExpressionExpression(asExpression.Type, asExpression.ExpressionObject)
										  {
											  RequiresWrappingInProjectionIfBoolean = asExpression.RequiresWrappingInProjectionIfBoolean
										  };
					expressionClone.AddQueryHints(asExpression.QueryHints);
					if(this.CopyRelationsInEntityFieldExpressionClones)
					{
						expressionClone.AddRelations(asExpression.RelationsToUse);
					}
					return expressionClone;
				default:
					return base.VisitUnknownExpression(expressionToHandle);
			}
		}

		#region Class Property Declarations
		/// <summary>Gets / sets whether the clones of field and expression nodes get the relations of the originals.</summary>
		public bool CopyRelationsInEntityFieldExpressionClones { get; set; }
		#endregion
	}
}
