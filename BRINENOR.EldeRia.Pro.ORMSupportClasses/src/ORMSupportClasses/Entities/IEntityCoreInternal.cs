using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface with the entity members only the runtime calls.
	/// </summary>
	public interface IEntityCoreInternal
	{
		/// <summary>
		/// Calls GetRelatedData on the entity.
		/// </summary>
		/// <returns>the related data per navigator</returns>
		Dictionary<string, object> CallGetRelatedData();
		/// <summary>
		/// Performs the fix-ups after the entity was read from XML.
		/// </summary>
		void PerformPostReadXmlFixups();
		/// <summary>
		/// Calls OnCanLoadEntity on the entity.
		/// </summary>
		/// <returns>true if the entity may be loaded</returns>
		bool CallOnCanLoadEntity();
		/// <summary>
		/// Calls OnGetFetchNewAuthorizationFailureResultHint on the entity.
		/// </summary>
		/// <returns>the hint</returns>
		FetchNewAuthorizationFailureResultHint CallOnGetFetchNewAuthorizationFailureResultHint();
		/// <summary>
		/// Gets the total number of navigators.
		/// </summary>
		/// <returns>the number</returns>
		int GetTotalNumberOfNavigators();

		/// <summary>
		/// Gets or sets a value indicating whether the entity is being read from XML.
		/// </summary>
		bool IsXmlDeserializing { get; set; }
		/// <summary>
		/// Gets a value indicating whether the entity has a relation with its own type.
		/// </summary>
		bool HasRelationshipDirectlyWithSelf { get; }
	}
}
