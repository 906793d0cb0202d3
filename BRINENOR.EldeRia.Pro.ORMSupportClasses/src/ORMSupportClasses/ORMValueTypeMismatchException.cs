using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception class for value type mismatches
	/// </summary>
	[Serializable()]
	public class ORMValueTypeMismatchException : ORMException
	{
		/// <summary>
		/// Keyed by field name, with the rejected value as the entry; stays null when the
		/// message-only constructor is used.
		/// </summary>
		private Dictionary<string, object> _illegalFieldValues;
		private IEntityCore _targetEntity;


		/// <summary>CTor</summary>
		public ORMValueTypeMismatchException(String message)
			: base(message)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		public ORMValueTypeMismatchException(String message, Dictionary<string, object> illegalFieldValues, IEntityCore targetEntity)
			: base(message)
		{
			_illegalFieldValues = illegalFieldValues;
			_targetEntity = targetEntity;
		}


		/// <summary>
		/// Deserialization constructor; the key names read here must match those written in
		/// GetObjectData or the values come back missing.
		/// </summary>
		protected ORMValueTypeMismatchException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			_illegalFieldValues = (Dictionary<string, object>)SerializationUtils.InfoGetValue(info, "_illegalFieldValues", typeof(Dictionary<string, object>));
			_targetEntity = (IEntityCore)SerializationUtils.InfoGetValue(info, "_targetEntity", typeof(IEntityCore));
		}


		/// <summary>
		/// Implementation of ISerializable
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data goes first so the message and inner exception survive the round trip
			// alongside the two added values.
			base.GetObjectData(info, context);
			info.AddValue("_illegalFieldValues", _illegalFieldValues);
			info.AddValue("_targetEntity", _targetEntity);
		}


		/// <summary>
		/// Gets or sets list with dictionary entries with invalid element types. The key of the dictionary is the name of the field with the
		/// illegal element type, the value of the dictionary is the value entered for that field.
		/// </summary>
		public Dictionary<string, object> IllegalFieldValues
		{
			get { return _illegalFieldValues; }
			set { _illegalFieldValues = value; }
		}
		

		/// <summary>
		/// Gets or sets the target entity.
		/// </summary>
		public IEntityCore TargetEntity
		{
			get { return _targetEntity; }
			set { _targetEntity = value; }
		}
	}
}
