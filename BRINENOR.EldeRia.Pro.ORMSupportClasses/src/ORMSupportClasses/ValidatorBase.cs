using System;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// base class for IValidator implementations. Empty implementations for all methods.
	/// </summary>
	[Serializable()]
	public abstract class ValidatorBase : IValidator
	{
		/// <summary>
		/// Validates the field value. Gets called when a field value is set.
		/// </summary>
		/// <param name="involvedEntity">The involved entity.</param>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <param name="value">The value to set to the field.</param>
		/// <returns>true if the value is valid, false otherwise. This implementation always returns true.</returns>
		public virtual bool ValidateFieldValue(IEntityCore involvedEntity, int fieldIndex, object value)
		{
			// Every value is accepted by default. An override returns false to reject the value.
			// All other hooks in this class do nothing, so a subclass overrides only the ones it
			// needs and never has to call the base.
			return true;
		}


		/// <summary>
		/// Validates the entity after load. Gets called after an entity has been loaded
		/// </summary>
		/// <param name="involvedEntity">The involved entity.</param>
		public virtual void ValidateEntityAfterLoad(IEntityCore involvedEntity)
		{
		}


		/// <summary>
		/// Validates the entity before save. Gets called before an entity is going to be persisted to the persistent storage
		/// </summary>
		/// <param name="involvedEntity">The involved entity.</param>
		public virtual void ValidateEntityBeforeSave(IEntityCore involvedEntity)
		{
		}


		/// <summary>
		/// Validates the entity after save. Gets called after an entity has been persisted to the persistent storage
		/// </summary>
		/// <param name="involvedEntity">The involved entity.</param>
		public virtual void ValidateEntityAfterSave(IEntityCore involvedEntity)
		{
		}


		/// <summary>
		/// Validates the entity before delete. Gets called before an entity is going to be removed from the persistent storage
		/// </summary>
		/// <param name="involvedEntity">The involved entity.</param>
		public virtual void ValidateEntityBeforeDelete(IEntityCore involvedEntity)
		{
		}


		/// <summary>
		/// Validates the entity. Gets called for all interactions except the special interactions.
		/// </summary>
		/// <param name="involvedEntity">The involved entity.</param>
		public virtual void ValidateEntity(IEntityCore involvedEntity)
		{
		}


		/// <summary>
		/// Gets called when the validator has been assigned to an entity.
		/// </summary>
		/// <param name="involvedEntity">The involved entity.</param>
		public virtual void AssignedToEntity(IEntityCore involvedEntity)
		{
		}


		/// <summary>
		/// Gets called when the validator has been unassigned from an entity.
		/// </summary>
		/// <param name="involvedEntity">The involved entity.</param>
		public virtual void UnassignedFromEntity(IEntityCore involvedEntity)
		{
		}
	}
}
