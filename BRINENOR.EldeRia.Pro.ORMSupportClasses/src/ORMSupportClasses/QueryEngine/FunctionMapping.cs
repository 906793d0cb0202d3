using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Maps a .NET method (defining type, method name, number of parameters) to the SQL pattern to use for it in a query. In the pattern, {0} is
	/// the object the method is called on (for instance methods and properties) or the first argument, {1} the next one, etc.
	/// </summary>
	[Serializable]
	public class FunctionMapping
	{
		#region Class Member Declarations
		private readonly string _definingTypeFullName;
		private readonly string _methodName;
		private readonly int _numberOfInputParameters;
		private readonly string _pattern;
		#endregion


		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="definingType">The type which defines the method.</param>
		/// <param name="methodName">Name of the method (property getters as get_Name).</param>
		/// <param name="numberOfInputParameters">The number of input parameters of the method.</param>
		/// <param name="pattern">The SQL pattern.</param>
		public FunctionMapping(Type definingType, string methodName, int numberOfInputParameters, string pattern)
			: this(definingType == null ? string.Empty : definingType.FullName, methodName, numberOfInputParameters, pattern)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="definingTypeFullName">Full name of the type which defines the method.</param>
		/// <param name="methodName">Name of the method (property getters as get_Name).</param>
		/// <param name="numberOfInputParameters">The number of input parameters of the method.</param>
		/// <param name="pattern">The SQL pattern.</param>
		public FunctionMapping(string definingTypeFullName, string methodName, int numberOfInputParameters, string pattern)
		{
			_definingTypeFullName = definingTypeFullName ?? string.Empty;
			_methodName = methodName ?? string.Empty;
			_numberOfInputParameters = numberOfInputParameters;
			_pattern = pattern;
		}
		#endregion


		#region Class Method Declarations
		/// <summary>
		/// Creates the key under which a mapping for the method specified is stored.
		/// </summary>
		/// <param name="definingTypeFullName">Full name of the defining type.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="numberOfInputParameters">The number of input parameters.</param>
		/// <returns>the key</returns>
		internal static string CreateKey(string definingTypeFullName, string methodName, int numberOfInputParameters)
		{
			return string.Concat(definingTypeFullName, "|", methodName, "|", numberOfInputParameters.ToString());
		}


		/// <summary>
		/// Returns a readable form of this mapping.
		/// </summary>
		/// <returns>the defining type, method and pattern</returns>
		public override string ToString()
		{
			return string.Format("{0}.{1}({2}) : {3}", _definingTypeFullName, _methodName, _numberOfInputParameters, _pattern);
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the full name of the type which defines the method.
		/// </summary>
		public string DefiningTypeFullName
		{
			get { return _definingTypeFullName; }
		}


		/// <summary>
		/// Gets the name of the method.
		/// </summary>
		public string MethodName
		{
			get { return _methodName; }
		}


		/// <summary>
		/// Gets the number of input parameters of the method.
		/// </summary>
		public int NumberOfInputParameters
		{
			get { return _numberOfInputParameters; }
		}


		/// <summary>
		/// Gets the SQL pattern.
		/// </summary>
		public string Pattern
		{
			get { return _pattern; }
		}


		/// <summary>
		/// Gets the key of this mapping in a <see cref="FunctionMappingStore"/>.
		/// </summary>
		internal string Key
		{
			get { return CreateKey(_definingTypeFullName, _methodName, _numberOfInputParameters); }
		}
		#endregion
	}
}
