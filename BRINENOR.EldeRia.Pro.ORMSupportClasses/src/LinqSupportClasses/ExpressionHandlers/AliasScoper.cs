using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Pass of the provider which finds the sets of a tree and records them in the outermost alias scope (InitialContainer).
	/// </summary>
	public class AliasScoper : GenericExpressionHandler
	{
		/// <summary>CTor</summary>
		public AliasScoper(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator,
						   MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
			this.InitialContainer = new AliasContainer(new SetAlias());
		}

		/// <summary>Handles the tree within the outermost scope.</summary>
		public override Expression HandleExpression(Expression expressionToHandle)
		{
			this.TrackedMappings.PushAliasContainer(this.InitialContainer);
			try
			{
				return base.HandleExpression(expressionToHandle);
			}
			finally
			{
				this.TrackedMappings.PopAliasContainer();
			}
		}

		/// <summary>Records the alias of an entity set in the current scope.</summary>
		protected override Expression HandleEntityExpression(EntityExpression expressionToHandle)
		{
			expressionToHandle.ContainedAliases = this.InitialContainer;
			this.InitialContainer.AddAlias(expressionToHandle.Alias);
			return expressionToHandle;
		}

		/// <summary>Gets the outermost alias scope.</summary>
		public AliasContainer InitialContainer { get; private set; }
	}
}
