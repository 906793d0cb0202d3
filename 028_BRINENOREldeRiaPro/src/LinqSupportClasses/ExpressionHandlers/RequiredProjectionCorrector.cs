using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Pass of the provider over a tree. The query expression builder makes the projection of every set it reads, so no projection has to be added or dropped before it.
	/// </summary>
	public class RequiredProjectionCorrector : GenericExpressionHandler
	{
		/// <summary>CTor</summary>
		public RequiredProjectionCorrector(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator,
					MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
		}
	}
}
