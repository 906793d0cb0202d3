// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;

namespace BRINENOR.Tools.Algorithmia.UtilityClasses
{
	/// <summary>
	/// Verifies arguments and throws the matching exception if an argument isn't valid.
	/// </summary>
	public static class ArgumentVerifier
	{
		/// <summary>
		/// Throws an ArgumentNullException if the argument is null.
		/// </summary>
		/// <param name="argument">The argument.</param>
		/// <param name="argumentName">The name of the argument.</param>
		public static void CantBeNull(object argument, string argumentName)
		{
			if(argument == null)
			{
				throw new ArgumentNullException(argumentName);
			}
		}


		/// <summary>
		/// Throws an ArgumentException if the func specified returns false for the argument.
		/// </summary>
		/// <typeparam name="T">The type of the argument.</typeparam>
		/// <param name="checkFunc">The check to run on the argument.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="message">The message of the exception.</param>
		public static void ShouldBeTrue<T>(Func<T, bool> checkFunc, T argument, string message)
		{
			if(!checkFunc(argument))
			{
				throw new ArgumentException(message);
			}
		}
	}
}
