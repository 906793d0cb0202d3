using System.Collections.Generic;
using System.Text.RegularExpressions;
using BRINENOR.EldeRia.Pro.ApplicationCore;

namespace BRINENOR.EldeRia.Pro.LptParser
{
	/// <summary>
	/// Parser of .lpt templates: splits the template text into literal text and the code tags the DotNetTemplateEngine turns
	/// into a template class. The tags:
	/// <c>&lt;%= expression %&gt;</c> writes the value of a C#/VB.NET expression;
	/// <c>&lt;% statements %&gt;</c> runs statements;
	/// <c>&lt;~ members ~&gt;</c> adds members (methods, fields) to the template class;
	/// <c>&lt;%@ Import Namespace %&gt;</c>, <c>&lt;%@ Assembly Path %&gt;</c> import a namespace / reference an assembly;
	/// <c>&lt;%@ Include TemplateID %&gt;</c> inserts the parsed parts of another template of the bindings.
	/// Line breaks in literal text are written as CR LF, as the engine expects.
	/// </summary>
	public class LptParser
	{
		#region Class Member Declarations
		private readonly IGenerator _executingGenerator;
		private readonly string _templateCode;
		private readonly string _templateID;
		private static readonly Regex _directiveRegex = new Regex(@"^\s*(?<directive>\w+)\s+(?<argument>.*?)\s*$", RegexOptions.Singleline | RegexOptions.CultureInvariant);
		private static readonly Regex _lineBreakRegex = new Regex(@"\r?\n", RegexOptions.CultureInvariant);
		private const int MaxIncludeDepth = 16;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="executingGenerator">The generator, which delivers the contents of included templates.</param>
		/// <param name="templateCode">The text of the template.</param>
		/// <param name="templateID">The ID of the template (used in error messages).</param>
		public LptParser(IGenerator executingGenerator, string templateCode, string templateID)
		{
			_executingGenerator = executingGenerator;
			_templateCode = templateCode ?? string.Empty;
			_templateID = templateID ?? string.Empty;
		}


		/// <summary>
		/// Parses the template.
		/// </summary>
		/// <returns>the parts of the template, in order</returns>
		/// <exception cref="LptParserException">a tag isn't closed, a directive is unknown or an included template is missing</exception>
		public List<LptNonTerminal> StartParseProcess()
		{
			var toReturn = new List<LptNonTerminal>();
			Parse(_templateCode, _templateID, toReturn, 0);
			return toReturn;
		}


		/// <summary>
		/// Parses the text of a template into the list given.
		/// </summary>
		private void Parse(string code, string templateID, List<LptNonTerminal> parts, int depth)
		{
			int position = 0;
			while(position < code.Length)
			{
				int tagStart = FindNextTag(code, position);
				if(tagStart < 0)
				{
					AddLiteralText(parts, code.Substring(position));
					break;
				}
				if(tagStart > position)
				{
					AddLiteralText(parts, code.Substring(position, tagStart - position));
				}
				bool isMemberBlock = code[tagStart + 1] == '~';
				string openTag = isMemberBlock ? "<~" : ((tagStart + 2 < code.Length) && (code[tagStart + 2] == '@') ? "<%@" : "<%");
				string closeTag = isMemberBlock ? "~>" : "%>";
				int contentsStart = tagStart + openTag.Length;
				int tagEnd = code.IndexOf(closeTag, contentsStart, System.StringComparison.Ordinal);
				if(tagEnd < 0)
				{
					throw new LptParserException($"Template '{templateID}', line {LineOf(code, tagStart)}: the tag '{openTag}' isn't closed with '{closeTag}'.");
				}
				string contents = code.Substring(contentsStart, tagEnd - contentsStart);
				position = tagEnd + closeTag.Length;
				switch(openTag)
				{
					case "<~":
						parts.Add(CreatePart(LptNonTerminalType.CodeBlock, openTag, contents, closeTag));
						break;
					case "<%":
						parts.Add(CreatePart(LptNonTerminalType.CodeSnippet, openTag, contents.Trim(), closeTag));
						break;
					default:
						HandleDirective(code, templateID, tagStart, contents, parts, depth);
						break;
				}
			}
		}


		/// <summary>
		/// Handles a <c>&lt;%@ ... %&gt;</c> directive.
		/// </summary>
		private void HandleDirective(string code, string templateID, int tagStart, string contents, List<LptNonTerminal> parts, int depth)
		{
			Match m = _directiveRegex.Match(contents);
			string directive = m.Success ? m.Groups["directive"].Value : string.Empty;
			string argument = m.Success ? m.Groups["argument"].Value.Trim('"') : string.Empty;
			switch(directive)
			{
				case "Import":
					parts.Add(CreatePart(LptNonTerminalType.NamespaceName, "<%@ Import", argument, "%>"));
					break;
				case "Assembly":
					parts.Add(CreatePart(LptNonTerminalType.AssemblyReference, "<%@ Assembly", argument, "%>"));
					break;
				case "Include":
					string includedCode = (_executingGenerator == null) ? null : _executingGenerator.GetTemplateFileContents(argument);
					if(string.IsNullOrEmpty(includedCode) || (depth >= MaxIncludeDepth))
					{
						throw new LptParserException($"Template '{templateID}', line {LineOf(code, tagStart)}: the included template '{argument}' isn't found or includes itself.");
					}
					parts.Add(CreatePart(LptNonTerminalType.IncludedTemplateMarker, "<%@ Include", argument, "%>"));
					Parse(includedCode, argument, parts, depth + 1);
					break;
				default:
					throw new LptParserException($"Template '{templateID}', line {LineOf(code, tagStart)}: unknown directive '<%@{contents}%>' (known: Import, Assembly, Include).");
			}
		}


		/// <summary>
		/// Finds the start of the next tag (<c>&lt;%</c> or <c>&lt;~</c>) at or after the position given.
		/// </summary>
		private static int FindNextTag(string code, int position)
		{
			for(int i = position; i < code.Length - 1; i++)
			{
				if((code[i] == '<') && ((code[i + 1] == '%') || (code[i + 1] == '~')))
				{
					return i;
				}
			}
			return -1;
		}


		/// <summary>
		/// Adds a literal text part, with its line breaks as CR LF.
		/// </summary>
		private static void AddLiteralText(List<LptNonTerminal> parts, string text)
		{
			var part = new LptNonTerminal(LptNonTerminalType.LiteralTextSnippet);
			part.Tokens.Add(new LptToken(_lineBreakRegex.Replace(text, "\r\n")));
			parts.Add(part);
		}


		/// <summary>
		/// Creates a part of three tokens: opening tag, contents, closing tag.
		/// </summary>
		private static LptNonTerminal CreatePart(LptNonTerminalType type, string openTag, string contents, string closeTag)
		{
			var part = new LptNonTerminal(type);
			part.Tokens.Add(new LptToken(openTag));
			part.Tokens.Add(new LptToken(contents));
			part.Tokens.Add(new LptToken(closeTag));
			return part;
		}


		/// <summary>
		/// Gets the line (1-based) of a position in the text.
		/// </summary>
		private static int LineOf(string code, int position)
		{
			int line = 1;
			for(int i = 0; i < position; i++)
			{
				if(code[i] == '\n')
				{
					line++;
				}
			}
			return line;
		}
	}
}
