using System;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception which is thrown by the ORM framework, if a concurrent action (insert,update,delete) was the cause of a process failure. 
	/// </summary>
	[Serializable()]
	public class ORMConcurrencyException : ORMException
	{
		/// <summary>
		/// Not readonly, unlike the other entity-carrying exceptions, because EntityWhichFailed has
		/// a setter so the entity can be attached after construction.
		/// </summary>
		private IEntityCore _entityWhichFailed;

		/// <summary> CTor. Passes the passed on message to the base constructor, and control over the entity which failed</summary>
		/// <param name="message">The message.</param>
		/// <param name="entityWhichFailed">The entity which failed.</param>
		public ORMConcurrencyException(string message, IEntityCore entityWhichFailed) : base(message)
		{
			_entityWhichFailed = entityWhichFailed;
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ORMConcurrencyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The entity is serialized with the exception, so it must itself be serializable or
			// serializing the exception fails; a null entity round-trips as null.
			_entityWhichFailed = (IEntityCore) info.GetValue("_entityWhichFailed", typeof (IEntityCore));
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key "_entityWhichFailed" must stay identical to the one read in the
			// serialization constructor.
			info.AddValue("_entityWhichFailed", _entityWhichFailed);
			base.GetObjectData(info, context);
		}


		/// <summary>
		/// Gets or sets the entity which failed. 
		/// </summary>
		/// <value>The entity which failed.</value>
		public IEntityCore EntityWhichFailed
		{
			get { return _entityWhichFailed; }
			set { _entityWhichFailed = value; }
		}
	}
}
