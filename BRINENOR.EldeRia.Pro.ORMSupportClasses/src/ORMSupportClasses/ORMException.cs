using System;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception which is thrown by the ORM framework. 
	/// </summary>
	[Serializable()]
	public class ORMException : ApplicationException
	{
		/// <summary>
		/// RuntimeVersion is added into the exception object to keep track of which runtime version
		/// generated the exception
		/// </summary>
		private readonly string _runtimeVersion;
		private readonly string _runtimeBuild;

		/// <summary> CTor. Passes string.empty as the error message</summary>
		public ORMException()
			: this(string.Empty, null)
		{
		}


		/// <summary> CTor. Passes the passed on message to the base constructor </summary>
		/// <param name="message">The message.</param>
		public ORMException(string message)
			: this(message, null)
		{
		}


		/// <summary>CTor. Passes the passed on message and innerException to the base constructor </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public ORMException(string message, Exception innerException)
			: base(message, innerException)
		{
			// Stamped once at construction so an exception that crossed a process boundary still
			// reports the runtime that raised it, not the one that deserialized it.
			_runtimeVersion = RuntimeLibraryVersion.Version;
			_runtimeBuild = RuntimeLibraryVersion.Build;
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ORMException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key names must match those written in GetObjectData; renaming the fields without
			// updating both sides breaks deserialization of older streams.
			_runtimeVersion = info.GetString("_runtimeVersion");
			_runtimeBuild = info.GetString("_runtimeBuild");
		}


		/// <summary>
		/// For serialization. 
		/// Add's the runtimeversion and runtimebuild files to the serialized stream.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Derived classes add their own values and then call this, so the base values are
			// always written whatever subclass is serialized.
			info.AddValue("_runtimeVersion", _runtimeVersion);
			info.AddValue("_runtimeBuild", _runtimeBuild);
			base.GetObjectData(info, context);

		}


		/// <summary>
		/// Gets the runtime version which generated the exception.
		/// </summary>
		public string RuntimeVersion
		{
			get { return _runtimeVersion; }
		}

		/// <summary>
		/// Gets the runtime build which generated the exception.
		/// </summary>
		public string RuntimeBuild
		{
			get { return _runtimeBuild; }
		}
	}
}
