// Stand-in of the designer's application core (not among the sources): the delegate through which the generator and the
// task performers log lines to the program's output.
namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Logs a line to the program's output.
	/// </summary>
	/// <param name="lineToLog">The line to log.</param>
	/// <param name="source">The source of the line.</param>
	/// <param name="isVerboseMessage">If true the line is only shown when verbose output is asked for.</param>
	/// <param name="appendCrLf">If true a line break follows the line.</param>
	public delegate void LogLineInApplicationOutputCallBack(string lineToLog, string source, bool isVerboseMessage, bool appendCrLf);
}
