/*
 * Exception that LexicalAnalyzer.Tokenize rethrows to its caller rather than returning null.
 */
using System;

namespace BRINENOR.EldeRia.Pro.TDLParser
{
	public class NoEOFTokenDefinitionSpecifiedException : Exception
	{
		public NoEOFTokenDefinitionSpecifiedException ( string sMessage ) : base ( sMessage ) {}	
	}
}
