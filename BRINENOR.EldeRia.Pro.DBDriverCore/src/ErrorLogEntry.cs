namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;

	/// <summary>
	/// This class contains relevant information about an error which was logged with the LogError method
	/// from the driver.
	/// </summary>
	[Serializable]
	public class ErrorLogEntry
	{
		// members for this class
		private Exception _cause;
		private string _errorDescription;
		private string _source;

		
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="ex">Exception object which caused this error</param>
		/// <param name="errorDescription">description of the error</param>
		/// <param name="source">Source of the error, i.e. from which driver action did it come from?</param>
		internal ErrorLogEntry(Exception ex, string errorDescription, string source)
		{
			// The arguments are stored as given, and a null exception is allowed. These
			// constructors are internal, so entries are created only inside this assembly.
			_cause = ex;
			_errorDescription = errorDescription;
			_source = source;
		}


		/// <summary>
		/// CTor
		/// </summary>
		internal ErrorLogEntry()
		{
			// Both strings start empty rather than null, so readers can use them without a null
			// check until a setter puts in null.
			_cause = null;
			_errorDescription = string.Empty;
			_source = string.Empty;
		}


		/// <summary>
		/// Property access to the exception object which caused this error.
		/// </summary>
		public Exception Cause
		{
			get { return _cause; }
			set	{ _cause = value; }
		}


		/// <summary>
		/// Property access to description of this error.
		/// </summary>
		public string ErrorDescription
		{
			get { return _errorDescription; }
			set { _errorDescription = value; }
		}


		/// <summary>
		/// Property access to source of this error. This string contains info about which driver action caused the error supplied.
		/// For example: 'ConstructConnectionString'
		/// </summary>
		public string Source
		{
			// Holds the name of the driver action that logged the error, for example
			// 'ConstructConnectionString'.
			get { return _source; }
			set { _source = value; }
		}
	}
}
