using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Pass of the provider over a tree. The query expression builder resolves member accesses on entities (fields and navigators) while it builds the query, with the relations they need.
	/// </summary>
	public class MemberAccessEvaluator : GenericExpressionHandler
	{
		/// <summary>CTor</summary>
		public MemberAccessEvaluator(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator,
					MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
		}
	}
}
