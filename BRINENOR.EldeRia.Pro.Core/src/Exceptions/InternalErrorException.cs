using System;
using System.Reflection;

namespace BRINENOR.EldeRia.Pro.Core.Exceptions
{
	/// <summary>
	/// Exception thrown when the code detects a state which should never occur.
	/// </summary>
	public class InternalErrorException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InternalErrorException"/> class.
		/// </summary>
		/// <param name="method">The method in which the error was detected.</param>
		/// <param name="message">The description of the error.</param>
		public InternalErrorException(MethodBase method, string message)
			: base(string.Format("Internal error in {0}: {1}", DescribeMethod(method), message))
		{
		}


		/// <summary>
		/// Describes the method as Type.Method.
		/// </summary>
		private static string DescribeMethod(MethodBase method)
		{
			if(method == null)
			{
				return "an unknown method";
			}
			return method.DeclaringType == null ? method.Name : method.DeclaringType.FullName + "." + method.Name;
		}
	}
}
