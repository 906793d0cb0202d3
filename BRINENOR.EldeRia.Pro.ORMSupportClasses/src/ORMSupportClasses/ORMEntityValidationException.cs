using System;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception which is used to indicate a validation routine failed to complete succesfully. 
	/// </summary>
	[Serializable()]
	public class ORMEntityValidationException : ORMException
	{
		/// <summary>
		/// Set once in the constructor or from the serialized stream; there is no setter.
		/// </summary>
		private readonly IEntityCore _entityValidated;

		/// <summary> CTor. Passes the passed on message to the base constructor, and control over the entity which failed</summary>
		/// <param name="message">The message.</param>
		/// <param name="entityValidated">The entity which was to be validated.</param>
		public ORMEntityValidationException(string message, IEntityCore entityValidated)
			: this(message, entityValidated, null)
		{
		}


		/// <summary> CTor. Passes the passed on message and inner exception to the base constructor, and control over the entity which failed</summary>
		/// <param name="message">The message.</param>
		/// <param name="entityValidated">The entity which was to be validated.</param>
		/// <param name="innerException">The inner exception.</param>
		public ORMEntityValidationException(string message, IEntityCore entityValidated, Exception innerException)
			: base(message, innerException)
		{
			// The two-argument constructor routes here with a null inner exception, so both paths
			// store the entity the same way.
			_entityValidated = entityValidated;
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ORMEntityValidationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Reads back the value written in GetObjectData under the same key; a null entity
			// round-trips as null.
			_entityValidated = (IEntityCore) info.GetValue("_entityValidated", typeof (IEntityCore));
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("_entityValidated", _entityValidated);
			base.GetObjectData(info, context);
		}


		/// <summary>
		/// Gets the entity which was validated. 
		/// </summary>
		/// <value>The entity which was validated.</value>
		public IEntityCore EntityValidated
		{
			get { return _entityValidated; }
		}
	}
}
