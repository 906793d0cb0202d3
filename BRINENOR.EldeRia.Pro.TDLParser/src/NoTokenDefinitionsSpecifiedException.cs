/*
 * Exception that LexicalAnalyzer.Tokenize lets escape, unlike other failures, which yield null.
 */
using System;

namespace BRINENOR.EldeRia.Pro.TDLParser
{
	public class NoTokenDefinitionsSpecifiedException : Exception
	{
		public NoTokenDefinitionsSpecifiedException ( string sMessage ) : base ( sMessage ) {}	
	}
}
