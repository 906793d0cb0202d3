// Stand-in of the designer's application core (not among the sources): the target framework a project generates for, as
// far as the code generator asks it about type names.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// The target framework of a project.
	/// </summary>
	public class TargetFrameworkInstance
	{
		/// <summary>
		/// Gets the name the target framework uses for a .NET type, if it uses another name than the type's own. The
		/// stand-in's frameworks use the .NET names.
		/// </summary>
		/// <param name="typeToConvert">The type.</param>
		/// <param name="driverID">The driver generated for.</param>
		/// <returns>null: no other name</returns>
		public string GetExternalTypeNameForTypeIfAny(Type typeToConvert, string driverID)
		{
			return null;
		}
	}
}
