using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Pass of the provider over a tree. Joins need no rewrite before the query expression builder: it turns a Join of two entity sets into a relation itself.
	/// </summary>
	public class JoinRewriter : GenericExpressionHandler
	{
		/// <summary>CTor</summary>
		public JoinRewriter(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator,
					MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
		}
	}
}
