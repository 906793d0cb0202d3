using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// The members of an EntityQuery the fetch methods use without knowing its entity type.
	/// </summary>
	public interface IEntityQueryInternal
	{
		/// <summary>
		/// Resolves the function mappings used in the query with the mappings of the engine which will run it.
		/// </summary>
		/// <param name="mappings">The function mappings of the engine.</param>
		void PrepareForExecution(FunctionMappingStore mappings);

		/// <summary>
		/// Creates the query parameters the engine renders the query from.
		/// </summary>
		/// <param name="fieldsProducer">Produces the fields to select; if null, the fields of the query are used.</param>
		/// <returns>the query parameters</returns>
		QueryParameters GetQueryParameters(Func<QuerySpec, IEntityFieldsCore> fieldsProducer = null);

		/// <summary>
		/// Gets the element creator of the generated layer the query was created with.
		/// </summary>
		IElementCreatorCore Creator { get; }

		/// <summary>
		/// Gets the type of the entities the query returns.
		/// </summary>
		Type EntityType { get; }

		/// <summary>
		/// Gets the context the collection fetched into is added to; null if none.
		/// </summary>
		Context ContextToUse { get; }
	}
}
