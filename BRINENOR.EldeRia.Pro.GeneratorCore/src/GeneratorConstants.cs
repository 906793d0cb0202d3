namespace BRINENOR.EldeRia.Pro.GeneratorCore
{
	/// <summary>
	/// Contains constants which form parts of cache keys.
	/// </summary>
	public static class GeneratorConstants
	{
		/// <summary>
		/// String value to append to the TaskSourceName for the root NameSpace. Value must be unique.
		/// </summary>
		public static readonly string RootNameSpaceCacheKeySuffix = "_RootNameSpace";

		/// <summary>
		/// Cachekey of the EntityModelRootNameSpace. Uses <see cref="RootNameSpaceCacheKeySuffix"/> appended to the <see cref="ApplicationCore.ApplicationConstants.EntityModelCodeGenerationTaskSourceName"/> value.
		/// </summary>
		public static readonly string EntityModelRootNameSpaceCacheKey = ApplicationCore.ApplicationConstants.EntityModelCodeGenerationTaskSourceName + RootNameSpaceCacheKeySuffix;

		/// <summary>
		/// Cachekey of the EntityClassesNamespace string.
		/// </summary>
		public static readonly string EntityModelEntityClassesNamespaceCacheKey = "EntityClassesNamespace";

		/// <summary>
		/// Cachekey of the EntityModel EntityNameSuffix property.
		/// </summary>
		public static readonly string EntityModelEntityNameSuffixCacheKey = "EntityModelEntityNameSuffix";

		/// <summary>
		/// Cachekey of the EntityModelFkFieldsAreHidden property.
		/// </summary>
		public static readonly string EntityModelFkFieldsAreHiddenCacheKey = "EntityModelFkFieldsAreHidden";

		/// <summary>
		/// Cachekey of the ContainerName (raw) of the required active source elements.
		/// </summary>
		public static readonly string RequiredActiveSourceElementsContainerNameRawCacheKey = "RequiredActiveSourceElementsContainerNameRaw";
	}
}
