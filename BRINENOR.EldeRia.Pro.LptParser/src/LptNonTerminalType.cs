namespace BRINENOR.EldeRia.Pro.LptParser
{
	/// <summary>
	/// The kinds of parts an .lpt template is split into.
	/// </summary>
	public enum LptNonTerminalType
	{
		/// <summary>Text outside the tags, written to the output as it is. Tokens[0] holds the text.</summary>
		LiteralTextSnippet,
		/// <summary><c>&lt;% statements %&gt;</c> or <c>&lt;%= expression %&gt;</c>: code run in the template's run method.
		/// Tokens[1] holds the code (an expression keeps its leading '=').</summary>
		CodeSnippet,
		/// <summary><c>&lt;~ members ~&gt;</c>: code placed in the template class itself. Tokens[1] holds the code.</summary>
		CodeBlock,
		/// <summary><c>&lt;%@ Import Namespace %&gt;</c>: a namespace to import. Tokens[1] holds the name.</summary>
		NamespaceName,
		/// <summary><c>&lt;%@ Assembly Path %&gt;</c>: an assembly to reference. Tokens[1] holds the path.</summary>
		AssemblyReference,
		/// <summary><c>&lt;%@ Include TemplateID %&gt;</c>: marks where the parts of the included template start.
		/// Tokens[1] holds the template ID.</summary>
		IncludedTemplateMarker
	}
}
