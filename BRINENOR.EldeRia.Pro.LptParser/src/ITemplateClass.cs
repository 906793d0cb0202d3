using System.Collections.Generic;
using System.IO;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;

namespace BRINENOR.EldeRia.Pro.LptParser
{
	/// <summary>
	/// Implemented by the classes the DotNetTemplateEngine produces from .lpt templates.
	/// </summary>
	public interface ITemplateClass
	{
		/// <summary>
		/// Runs the template: writes its output for the active object to the writer.
		/// </summary>
		/// <param name="executingGenerator">The generator running the template.</param>
		/// <param name="parameters">The parameters of the task.</param>
		/// <param name="outputWriter">The writer to write the output to.</param>
		/// <param name="activeObject">The element the output is for (for an include called from TDL: a Hashtable of the
		/// interpreter's current elements).</param>
		void ___RUN(IGenerator executingGenerator, Dictionary<string, TaskParameter> parameters, StreamWriter outputWriter, object activeObject);
	}
}
