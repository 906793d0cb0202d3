using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Helper methods to verify method arguments.
	/// </summary>
	public static class ArgumentVerifier
	{
		/// <summary>
		/// Checks whether the argument specified isn't null.
		/// </summary>
		/// <param name="argument">The argument.</param>
		/// <param name="argumentName">Name of the argument.</param>
		/// <exception cref="ArgumentNullException">if argument is null</exception>
		public static void CantBeNull(object argument, string argumentName)
		{
			if(argument == null)
			{
				throw new ArgumentNullException(argumentName);
			}
		}


		/// <summary>
		/// Checks whether the argument specified isn't null or empty.
		/// </summary>
		/// <param name="argument">The argument.</param>
		/// <param name="argumentName">Name of the argument.</param>
		/// <exception cref="ArgumentException">if argument is null or empty</exception>
		public static void CantBeNullOrEmpty(string argument, string argumentName)
		{
			if(string.IsNullOrEmpty(argument))
			{
				throw new ArgumentException(argumentName + " can't be null or empty", argumentName);
			}
		}


		/// <summary>
		/// Checks whether the argument specified isn't null, empty or white space only.
		/// </summary>
		/// <param name="argument">The argument.</param>
		/// <param name="argumentName">Name of the argument.</param>
		/// <exception cref="ArgumentException">if argument is null, empty or white space only</exception>
		public static void CantBeNullOrWhiteSpace(string argument, string argumentName)
		{
			if(string.IsNullOrWhiteSpace(argument))
			{
				throw new ArgumentException(argumentName + " can't be null, empty or white space", argumentName);
			}
		}
	}
}
