// Stand-in of the designer's application core (not among the sources): a target platform of the generator, read from the
// platforms data file.
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// A platform code is generated for, with its aspects (e.g. "supportsPartialClasses").
	/// </summary>
	public class Platform
	{
		#region Class Member Declarations
		private readonly Dictionary<string, string> _aspects = new Dictionary<string, string>();
		#endregion


		/// <summary>
		/// Gets the value of the aspect with the name given.
		/// </summary>
		/// <param name="name">The name of the aspect.</param>
		/// <returns>the value, or null if the platform doesn't define it</returns>
		public string GetAspectValue(string name)
		{
			string toReturn;
			return _aspects.TryGetValue(name, out toReturn) ? toReturn : null;
		}


		/// <summary>
		/// Sets the value of the aspect with the name given.
		/// </summary>
		/// <param name="name">The name of the aspect.</param>
		/// <param name="value">The value.</param>
		public void SetAspectValue(string name, string value)
		{
			_aspects[name] = value;
		}

		/// <summary>Gets / sets the name of the platform.</summary>
		public string Name { get; set; }
	}
}
