namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a validator of entities, which the entity calls at the moments of its life cycle.
	/// </summary>
	public interface IValidator
	{
		/// <summary>
		/// Validates the value specified for the field specified.
		/// </summary>
		/// <param name="involvedEntity">The entity.</param>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="value">The value.</param>
		/// <returns>true if the value is valid</returns>
		bool ValidateFieldValue(IEntityCore involvedEntity, int fieldIndex, object value);
		/// <summary>
		/// Validates the entity after it was loaded.
		/// </summary>
		/// <param name="involvedEntity">The entity.</param>
		void ValidateEntityAfterLoad(IEntityCore involvedEntity);
		/// <summary>
		/// Validates the entity before it is saved.
		/// </summary>
		/// <param name="involvedEntity">The entity.</param>
		void ValidateEntityBeforeSave(IEntityCore involvedEntity);
		/// <summary>
		/// Validates the entity after it was saved.
		/// </summary>
		/// <param name="involvedEntity">The entity.</param>
		void ValidateEntityAfterSave(IEntityCore involvedEntity);
		/// <summary>
		/// Validates the entity before it is deleted.
		/// </summary>
		/// <param name="involvedEntity">The entity.</param>
		void ValidateEntityBeforeDelete(IEntityCore involvedEntity);
		/// <summary>
		/// Validates the entity.
		/// </summary>
		/// <param name="involvedEntity">The entity.</param>
		void ValidateEntity(IEntityCore involvedEntity);
		/// <summary>
		/// Called when the validator is assigned to the entity.
		/// </summary>
		/// <param name="involvedEntity">The entity.</param>
		void AssignedToEntity(IEntityCore involvedEntity);
		/// <summary>
		/// Called when the validator is removed from the entity.
		/// </summary>
		/// <param name="involvedEntity">The entity.</param>
		void UnassignedFromEntity(IEntityCore involvedEntity);
	}
}
