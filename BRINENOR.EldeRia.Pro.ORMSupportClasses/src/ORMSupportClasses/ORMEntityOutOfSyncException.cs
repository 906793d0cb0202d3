using System;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception which is thrown when an operation (like update) is performed on an entity which is out-of-sync.
	/// </summary>
	[Serializable()]
	public class ORMEntityOutOfSyncException : ORMException
	{
		/// <summary>
		/// Set once in the constructor or from the serialized stream; there is no setter.
		/// </summary>
		private readonly IEntityCore _outOfSyncEntity;

		/// <summary> CTor. Passes the passed on message to the base constructor, and control over the entity which failed</summary>
		/// <param name="message">The message.</param>
		/// <param name="outOfSyncEntity">The entity is outofsynch</param>
		public ORMEntityOutOfSyncException(string message, IEntityCore outOfSyncEntity) : base(message)
		{
			_outOfSyncEntity = outOfSyncEntity;
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ORMEntityOutOfSyncException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Reads back the value stored under the same key in GetObjectData; the entity type
			// must be serializable for the round trip to work.
			_outOfSyncEntity = (IEntityCore) info.GetValue("_outOfSyncEntity", typeof (IEntityCore));
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("_outOfSyncEntity", _outOfSyncEntity);
			base.GetObjectData(info, context);
		}


		/// <summary>
		/// Gets the entity which is out-of-sync. 
		/// </summary>
		/// <value>The entity which is out-of-sync.</value>
		public IEntityCore OutOfSyncEntity
		{
			get { return _outOfSyncEntity; }
		}
	}
}
