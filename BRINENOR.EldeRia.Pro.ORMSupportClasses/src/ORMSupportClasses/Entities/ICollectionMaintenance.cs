namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Maintenance members of an entity collection.
	/// </summary>
	public interface ICollectionMaintenance
	{
		/// <summary>
		/// Gets a description of the collection for a trace.
		/// </summary>
		/// <param name="switchFlag">The trace switch's flag: no description is made when it's false.</param>
		/// <returns>the description, or an empty string</returns>
		string GetEntityCollectionDescription(bool switchFlag);
	}
}
