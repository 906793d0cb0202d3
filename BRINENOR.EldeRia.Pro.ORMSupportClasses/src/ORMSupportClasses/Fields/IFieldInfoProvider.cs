namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the provider of the field definitions of the entities of a generated layer.
	/// </summary>
	public interface IFieldInfoProvider
	{
		/// <summary>
		/// Gets the definition of the field with the index specified in the entity specified.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>the field definition, or null if not found</returns>
		IFieldInfo GetFieldInfo(string entityName, int fieldIndex);
		/// <summary>
		/// Gets the definition of the field with the name specified in the entity specified.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>the field definition, or null if not found</returns>
		IFieldInfo GetFieldInfo(string entityName, string fieldName);
	}
}
