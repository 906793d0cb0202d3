/*
 * Message-only exception that LexicalAnalyzer.Tokenize lets propagate instead of returning null.
 */
using System;

namespace BRINENOR.EldeRia.Pro.TDLParser
{
	public class NoLiteralStringTokenDefinitionSpecifiedException : Exception
	{
		public NoLiteralStringTokenDefinitionSpecifiedException ( string sMessage ) : base ( sMessage ) {}	
	}
}
