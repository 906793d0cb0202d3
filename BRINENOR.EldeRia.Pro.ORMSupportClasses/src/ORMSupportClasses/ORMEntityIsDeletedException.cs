using System;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception which is thrown when an operation on an entity is performed which can not be processed due to the entity beeing in deleted state. 
	/// </summary>
	[Serializable()]
	public class ORMEntityIsDeletedException : ORMException
	{
		/// <summary>
		/// Set once in the constructor or from the serialized stream; there is no setter.
		/// </summary>
		private readonly IEntityCore _deletedEntity;

		/// <summary> CTor. Passes the passed on message to the base constructor, and control over the entity which failed</summary>
		/// <param name="message">The message.</param>
		/// <param name="deletedEntity">The entity is deleted</param>
		public ORMEntityIsDeletedException(string message, IEntityCore deletedEntity) : base(message)
		{
			_deletedEntity = deletedEntity;
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ORMEntityIsDeletedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Reads back the value stored under the same key in GetObjectData; the entity type
			// must be serializable for the round trip to work.
			_deletedEntity = (IEntityCore) info.GetValue("_deletedEntity", typeof (IEntityCore));
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("_deletedEntity", _deletedEntity);
			base.GetObjectData(info, context);
		}


		/// <summary>
		/// Gets the entity which is deleted. 
		/// </summary>
		/// <value>The entity which is deleted.</value>
		public IEntityCore DeletedEntity
		{
			get { return _deletedEntity; }
		}
	}
}
