using System;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Exception which is thrown when the system can't recover from a transient error.
	/// </summary>
	public class TransientErrorRecoveryException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TransientErrorRecoveryException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public TransientErrorRecoveryException(string message)
			: this(message, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TransientErrorRecoveryException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public TransientErrorRecoveryException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
