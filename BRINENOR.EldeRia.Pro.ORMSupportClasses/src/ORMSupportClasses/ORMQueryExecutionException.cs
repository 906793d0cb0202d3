using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using System.Security.Permissions;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Exception which is thrown by the ORM framework, in cases where a query execution failed. 
	/// </summary>
	[Serializable()]
	public class ORMQueryExecutionException : ORMException
	{
		#region Class Member Declarations
		/// <summary>
		/// The query text, exception info and involved entity survive serialization; the parameters
		/// do not.
		/// </summary>
		private string _queryExecuted;
		/// <summary>
		/// Parameter objects are provider-specific and may not be serializable, so they are
		/// excluded; after deserialization Parameters is null.
		/// </summary>
		[NonSerialized]
		private IList _parameters;
		/// <summary>
		/// Values come from the provider exception, such as its error collection, so serializing
		/// the exception requires those values to be serializable.
		/// </summary>
		private Dictionary<ExceptionInfoElement, object> _exceptionInfo;
		/// <summary> Entity which is involved, if any</summary>
		private IEntityCore _involvedEntity;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="queryExecuted">Query which was executed </param>
		/// <param name="parameters">Parameters used with the query</param>
		/// <param name="innerException">inner exception.</param>
		/// <param name="exceptionInfo">Vendor specific exception information/</param>
		public ORMQueryExecutionException(string message, string queryExecuted, IList parameters, Exception innerException, Dictionary<ExceptionInfoElement, object> exceptionInfo)
			: base(message, innerException)
		{
			// The constructor does not take an involved entity; it is attached afterwards through
			// the InvolvedEntity setter and stays null otherwise.
			_queryExecuted = queryExecuted;
			_parameters = parameters;
			_exceptionInfo = exceptionInfo;
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ORMQueryExecutionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			_queryExecuted = info.GetString("_queryExecuted");
			// The cast assumes the stream holds this exact dictionary type or null, as written by
			// GetObjectData.
			_exceptionInfo = (Dictionary<ExceptionInfoElement, object>) info.GetValue("_exceptionInfo", typeof (Dictionary<ExceptionInfoElement, object>));
			_involvedEntity = (IEntityCore) info.GetValue("_involvedEntity", typeof (IEntityCore));
		}


		/// <summary>For serialization support</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("_queryExecuted", _queryExecuted);
			info.AddValue("_exceptionInfo", _exceptionInfo);
			// Every key written here must be read back with the same name in the serialization
			// constructor.
			info.AddValue("_involvedEntity", _involvedEntity);
			base.GetObjectData(info, context);
		}


		/// <summary>
		/// Gets the query executed.
		/// </summary>
		/// <value>The query executed.</value>
		public string QueryExecuted
		{
			get { return _queryExecuted; }
		}


		/// <summary>
		/// Gets the parameters.
		/// </summary>
		/// <value>The parameters.</value>
		public IList Parameters
		{
			get { return _parameters; }
		}


		/// <summary>
		/// Gets or sets the Database specific exception information.
		/// </summary>
		/// <value>The Database specific exception information.</value>
		public Dictionary<ExceptionInfoElement, object> DbSpecificExceptionInfo
		{
			get { return _exceptionInfo; }
			set { _exceptionInfo = value; }
		}

		/// <summary>
		/// Gets or sets the entity involved.
		/// </summary>
		public IEntityCore InvolvedEntity
		{
			get { return _involvedEntity; }
			set { _involvedEntity = value; }
		}
	}
}
