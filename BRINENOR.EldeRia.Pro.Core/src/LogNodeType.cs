using System;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// The type of a log node. Names used for the same type share the same value.
	/// </summary>
	public enum LogNodeType
	{
		/// <summary>
		/// A plain message.
		/// </summary>
		Message = 1,
		/// <summary>
		/// Informational message.
		/// </summary>
		Information = 2,
		/// <summary>
		/// Informational message. Same value as Information.
		/// </summary>
		Informational = Information,
		/// <summary>
		/// Informational message. Same value as Information.
		/// </summary>
		InformationalMessage = Information,
		/// <summary>
		/// Informational message. Same value as Information.
		/// </summary>
		lntInformation = Information,
		/// <summary>
		/// Detail about a parameter passed to an action.
		/// </summary>
		ParameterToActionDetail = 3,
		/// <summary>
		/// System information, e.g. a warning which doesn't stop the process.
		/// </summary>
		Log4SystemInformationNode = 4,
		/// <summary>
		/// Error message.
		/// </summary>
		Error = 5,
		/// <summary>
		/// Error message. Same value as Error.
		/// </summary>
		ErrorMessage = Error,
		/// <summary>
		/// Error message. Same value as Error.
		/// </summary>
		lntError = Error,
		/// <summary>
		/// Fatal error, which stops the process.
		/// </summary>
		FatalError = 6,
		/// <summary>
		/// Fatal error. Same value as FatalError.
		/// </summary>
		Log6FatalSystemErrorNode = FatalError
	}
}
