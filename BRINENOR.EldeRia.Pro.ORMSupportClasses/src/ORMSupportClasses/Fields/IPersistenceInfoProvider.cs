namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the provider of the persistence information of the fields of the entities of a generated layer.
	/// </summary>
	public interface IPersistenceInfoProvider
	{
		/// <summary>
		/// Gets the persistence information of the field specified.
		/// </summary>
		/// <param name="elementName">Name of the entity.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>the persistence info, or null if not found</returns>
		IFieldPersistenceInfo GetFieldPersistenceInfo(string elementName, string fieldName);
	}
}
