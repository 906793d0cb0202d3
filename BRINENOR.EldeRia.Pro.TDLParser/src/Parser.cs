using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BRINENOR.EldeRia.Pro.ApplicationCore;

namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// Parser of TDL templates: pre-processes a template (template includes), tokenizes it with the LexicalAnalyzer and turns
	/// the tokens into the flat list of non-terminals the interpreter runs, with each block start linked to its end
	/// (and each if to its else). The syntax is described in the README next to the example templates: statements are
	/// written between <c>&lt;[</c> and <c>]&gt;</c>, everything else is literal text.
	/// </summary>
	public class Parser
	{
		#region Class Member Declarations
		private readonly string _templateID;
		private readonly IGenerator _executingGenerator;
		private readonly List<string> _templateIDsSeenDuringPreProcess;
		private static readonly List<TDLTokenDefinition> _tokenDefinitions;
		private static readonly TDLTokenDefinition _statementStartDefinition;
		private static readonly Dictionary<string, NonTerminalType> _loopKinds;
		private static readonly Dictionary<string, NonTerminalType> _ifConditions;
		private static readonly HashSet<Token> _nameStatementTokens;
		private static readonly HashSet<Token> _singleTokenStatementTokens;
		private static readonly HashSet<Token> _blockStatementTokens;
		private static readonly Regex _templateIncludeRegex = new Regex(@"<\[\s*IncludeTemplate\s+""(?<id>[^""]*)""\s*\]>", RegexOptions.CultureInvariant);
		private static readonly Regex _lptIncludeRegex = new Regex(@"<\[\s*Include\s+""(?<id>[^""]*)""\s*\]>", RegexOptions.CultureInvariant);
		private const int MaxIncludeDepth = 16;
		#endregion


		/// <summary>
		/// Static CTor: builds the token definitions and the statement tables.
		/// </summary>
		static Parser()
		{
			_statementStartDefinition = new TDLTokenDefinition(Token.StatementStart, @"<\[");
			_tokenDefinitions = new List<TDLTokenDefinition>
			{
				new TDLTokenDefinition(Token.LiteralText, @"[^\x00]+") { IsLiteralText = true },
				new TDLTokenDefinition(Token.EndOfFile, @"$") { IsEOF = true },
				new TDLTokenDefinition(Token.StatementEnd, @"\]>") { IsStatementEnd = true },
				_statementStartDefinition,
				new TDLTokenDefinition(Token.StringLiteral, @"""[^""\r\n]*"""),
				new TDLTokenDefinition(Token.NT_NO, @"Not(?![A-Za-z0-9_])")
			};
			var notKeywords = new HashSet<Token> { Token.StatementStart, Token.StatementEnd, Token.LiteralText, Token.EndOfFile, Token.Word, Token.StringLiteral };
			foreach(Token token in Enum.GetValues(typeof(Token)).Cast<Token>().Distinct())
			{
				if(!notKeywords.Contains(token))
				{
					_tokenDefinitions.Add(new TDLTokenDefinition(token, Regex.Escape(token.ToString()) + "(?![A-Za-z0-9_])"));
				}
			}
			// after the keywords, so a keyword wins over a word of the same length.
			_tokenDefinitions.Add(new TDLTokenDefinition(Token.Word, @"[A-Za-z_][A-Za-z0-9_]*"));

			_loopKinds = new Dictionary<string, NonTerminalType>();
			foreach(NonTerminalType loopType in new[] { NonTerminalType.ActionStoredProcedureCall, NonTerminalType.AdditionalInterfaces,
						NonTerminalType.AdditionalNamespaces, NonTerminalType.Attribute, NonTerminalType.CustomProperty, NonTerminalType.EntityField,
						NonTerminalType.Entity, NonTerminalType.EntityRelation, NonTerminalType.InputParameter, NonTerminalType.OutputParameter,
						NonTerminalType.Parameter, NonTerminalType.PrimaryKeyEntityField, NonTerminalType.RelatedEntityField, NonTerminalType.RelatedEntity,
						NonTerminalType.RelatedEntityPrimaryKeyField, NonTerminalType.RetrievalStoredProcedureCall, NonTerminalType.RelationFieldIsInFkSide,
						NonTerminalType.RelationField, NonTerminalType.SubType, NonTerminalType.TypedListField, NonTerminalType.TypedList,
						NonTerminalType.TypedViewField, NonTerminalType.TypedView, NonTerminalType.ValueType, NonTerminalType.UniqueConstraintEntityField,
						NonTerminalType.UniqueConstraint })
			{
				_loopKinds.Add(loopType.ToString(), loopType);
			}

			// if-statements: the condition is the statement's name without "If" and "Start".
			_ifConditions = new Dictionary<string, NonTerminalType>
			{
				{ "EntityFieldContainedInCurrentEntity", NonTerminalType.IfEntityFieldContainedInCurrentEntity },
				{ "EntityIsAliased", NonTerminalType.IfEntityIsAliased },
				{ "ConvertNulledReferenceTypesToDefaultValue", NonTerminalType.ConvertNulledReferenceTypesToDefaultValueStart },
				{ "HasEntities", NonTerminalType.IfHasEntityIfHasEntitiesStart },
				{ "HasTypedLists", NonTerminalType.IfHasTypedListIfHasTypedListsStart },
				{ "HasTypedViews", NonTerminalType.IfHasTypedViewIfHasTypedViewsStart },
				{ "HasValueTypes", NonTerminalType.IfHasValueTypeIfHasValueTypesStart }
			};
			foreach(NonTerminalType ntType in Enum.GetValues(typeof(NonTerminalType)))
			{
				string name = ntType.ToString();
				if(name.StartsWith("If") && name.EndsWith("Start") && !_ifConditions.ContainsValue(ntType))
				{
					_ifConditions.Add(name.Substring(2, name.Length - 7), ntType);
				}
			}

			// statements of one keyword which write a name.
			_nameStatementTokens = new HashSet<Token>
			{
			Token.NameCurrentEntity, Token.NameCurrentEntityParameter, Token.NameCurrentEntityStoredProcedureCall,
			Token.NameCurrentEntityTypedList, Token.NameCurrentEntityTypedView, Token.NameCurrentEntityValueType,
			Token.NameCurrentField, Token.NameCurrentFieldName, Token.NameCurrentHierarchyRootEntity,
			Token.NameCurrentIntermediateRelatedEntity, Token.NameCurrentNavigatorName,
			Token.NameCurrentRelatedEntityContainingField, Token.NameCurrentRelatedEntityField,
			Token.NameCurrentRelatedEntityRelationField, Token.NameCurrentRelatedEntityValueType,
			Token.NameCurrentRelatedEntityValueTypeField, Token.NameCurrentRelationField, Token.NameCurrentRelationship,
			Token.NameCurrentSourceEntity, Token.NameCurrentSupertypeEntity, Token.NameCurrentTargetEntity,
			Token.NameCurrentTypedListFieldAliassedEntityName, Token.NameCurrentTypedListFieldName,
			Token.NameCurrentTypedViewField, Token.NameType			};
			// statements of one keyword which write a value.
			_singleTokenStatementTokens = new HashSet<Token>
			{
			Token.AdoNetProviderTypeOfCurrentSPParameter, Token.AdoNetProviderTypeOfCurrentSchemaField,
			Token.AggregateFunctionToProject, Token.ArrayIndexOperator, Token.CatalogNameOfCurrentElement,
			Token.CommentOfCurrentSchemaField, Token.CurrentAdditionalInterface, Token.CurrentAdditionalNamespace,
			Token.CurrentCatalog, Token.CurrentConnectionString, Token.CurrentConnectionStringKeyName,
			Token.CurrentCustomProperty, Token.CurrentCustomPropertyName, Token.CurrentCustomPropertyValue,
			Token.CurrentDbObjectName, Token.CurrentDiscriminatorColumnName, Token.CurrentDiscriminatorValue,
			Token.CurrentDotNetTypeOfField, Token.CurrentDotNetTypeOfNullableField, Token.CurrentElementEnumValue,
			Token.CurrentElementName, Token.CurrentEntityFullClassName, Token.CurrentFieldCaption,
			Token.CurrentFieldIsForeignKey, Token.CurrentFieldIsIdentity, Token.CurrentFieldIsOptional,
			Token.CurrentFieldIsPartOfIdentifyingFields, Token.CurrentFieldIsReadOnly, Token.CurrentForeachIndex,
			Token.CurrentForeachIndexZeroBased, Token.CurrentParameterDirection, Token.CurrentResultsetNumber,
			Token.CurrentSchema, Token.CurrentSchemaFieldIsNullable, Token.CurrentStoredProcedureName,
			Token.CurrentSystemTypeConverterToUse, Token.CurrentTableHintTable, Token.CurrentTableHintUsage,
			Token.CurrentTemplateBindingsName, Token.CurrentTemplateBindingsSuffix, Token.CurrentUniqueConstraintIndex,
			Token.DocumentationSummaryForSchemaField, Token.DotNetTypeOfCurrentSchemaFieldInScope,
			Token.DotNetTypeOfCurrentTypedListField, Token.DotNetTypeOfSPParameterInScope, Token.EldeRiaProVersion,
			Token.EndNodeNameOfCurrentUnrelatedRelationship, Token.EntityAliasOfCurrentTypedListField,
			Token.FieldDescription, Token.FieldScript, Token.FieldScriptDefinition, Token.FrameworkNamespaceSuffix,
			Token.InterproductTable, Token.JoinHintOfCurrentUnrelatedRelationship, Token.LastUserRegionName,
			Token.LazyLoadingWithoutResultReturnsNew, Token.LockingInformation, Token.MaxLengthOfCurrentField,
			Token.MaxLengthOfCurrentSPParameter, Token.MaxLengthOfCurrentSchemaField, Token.NameOfCurrentSchemaField,
			Token.NameofContainingEntity, Token.NumberOfHintsForCurrentTable, Token.OrdinalOfCurrentSPParameter,
			Token.PrecisionOfCurrentField, Token.PrecisionOfCurrentSPParameter, Token.PrecisionOfCurrentSchemaField,
			Token.ProjectContextProperty, Token.ReturnTypeOfCurrentStoredProcedure, Token.RootNamespace,
			Token.ScaleOfCurrentField, Token.ScaleOfCurrentSPParameter, Token.ScaleOfCurrentSchemaField,
			Token.SchemaContextProperty, Token.SchemaOwnerOfCurrentElement, Token.SequenceNameOfIdentityField,
			Token.StartNodeNameOfCurrentUnrelatedRelationship, Token.StoredProcedureContextProperty, Token.TheTempResultset,
			Token.TimeDateInfoForGenerationToken, Token.TotalNumberOfEntitiesInProject,
			Token.TotalNumberOfFieldsInEntityOrTypedList, Token.TotalNumberOfFieldsInStoredProcedure,
			Token.TotalNumberOfFieldsInTypedList, Token.TotalNumberOfFieldsInTypedView,
			Token.TotalNumberOfStoredProceduresInProject, Token.TotalNumberOfTypedListsInProject,
			Token.TotalNumberOfTypedViewsInProject, Token.TypedListContextProperty, Token.TypedViewContextProperty,
			Token.UseEntityCollectionLessThanSelect, Token.UsePaging			};
			_blockStatementTokens = new HashSet<Token> { Token.Foreach, Token.NextForeach, Token.If, Token.Else, Token.EndIf };
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="stringToParse">The TDL text to parse.</param>
		/// <param name="templateID">The ID of the template the text is of (used in error messages).</param>
		/// <param name="executingGenerator">The generator, which delivers the contents of included templates.</param>
		public Parser(string stringToParse, string templateID, IGenerator executingGenerator)
		{
			this.StringToParse = stringToParse;
			_templateID = templateID ?? string.Empty;
			_executingGenerator = executingGenerator;
			_templateIDsSeenDuringPreProcess = new List<string>();
		}


		/// <summary>
		/// Pre-processes the given TDL text: every <c>&lt;[IncludeTemplate "ID"]&gt;</c> statement is replaced by the
		/// (pre-processed) contents of the template with that ID, and the IDs of the included templates and of the .lpt
		/// templates called with <c>&lt;[Include "ID"]&gt;</c> are added to <see cref="TemplateIDsSeenDuringPreProcess"/>.
		/// Other text, including other statements, is left as it is.
		/// </summary>
		/// <param name="toPreprocess">The text to pre-process.</param>
		/// <returns>the pre-processed text</returns>
		/// <exception cref="TDLParserException">an included template can't be found or includes itself</exception>
		public string PreProcess(string toPreprocess)
		{
			return PreProcess(toPreprocess, 0);
		}


		/// <summary>
		/// Parses the text in <see cref="StringToParse"/>: pre-processes it, tokenizes it and builds the list of
		/// non-terminals, with the block starts linked to their ends.
		/// </summary>
		/// <returns>the parse tree, as a flat list of non-terminals</returns>
		/// <exception cref="TDLParserException">the template has a syntax error</exception>
		public List<NonTerminal> StartParseProcess()
		{
			string toParse = PreProcess(this.StringToParse ?? string.Empty);
			var analyzer = new LexicalAnalyzer { TokenDefinitions = _tokenDefinitions, StatementToken = _statementStartDefinition };
			Queue<IToken> tokens = analyzer.Tokenize(toParse, true);
			if(tokens == null)
			{
				throw new TDLParserException($"Template '{_templateID}': the template can't be tokenized.");
			}
			List<List<IToken>> statements = GroupIntoStatements(tokens);
			TrimBlockStatementLines(statements);

			var toReturn = new List<NonTerminal>();
			var openBlocks = new Stack<NonTerminal>();
			var elseSeen = new HashSet<NonTerminal>();
			foreach(List<IToken> statement in statements)
			{
				if(statement[0].TokenID != (int)Token.StatementStart)
				{
					if(statement[0].LiteralMatchedTokenText.Length > 0)
					{
						var literalNT = new NonTerminal(NonTerminalType.LiteralText);
						literalNT.Tokens.Add(statement[0]);
						toReturn.Add(literalNT);
					}
					continue;
				}
				NonTerminal nt = CreateNonTerminal(statement, openBlocks, elseSeen, toReturn.Count);
				nt.Tokens.AddRange(statement);
				toReturn.Add(nt);
			}
			if(openBlocks.Count > 0)
			{
				NonTerminal open = openBlocks.Peek();
				throw CreateError(open.Tokens[0], $"the statement '{StatementText(open.Tokens)}' isn't closed.");
			}
			return toReturn;
		}


		/// <summary>
		/// Pre-processes the text, at the given include depth.
		/// </summary>
		private string PreProcess(string toPreprocess, int depth)
		{
			if(string.IsNullOrEmpty(toPreprocess))
			{
				return toPreprocess ?? string.Empty;
			}
			foreach(Match m in _lptIncludeRegex.Matches(toPreprocess))
			{
				AddSeenTemplateID(m.Groups["id"].Value);
			}
			return _templateIncludeRegex.Replace(toPreprocess, m =>
			{
				string includedID = m.Groups["id"].Value;
				if(depth >= MaxIncludeDepth)
				{
					throw new TDLParserException($"Template '{_templateID}': the include of template '{includedID}' nests too deep (does it include itself?).");
				}
				string contents = (_executingGenerator == null) ? null : _executingGenerator.GetTemplateFileContents(includedID);
				if(string.IsNullOrEmpty(contents))
				{
					throw new TDLParserException($"Template '{_templateID}': the included template '{includedID}' isn't found.");
				}
				AddSeenTemplateID(includedID);
				return PreProcess(contents, depth + 1);
			});
		}


		/// <summary>
		/// Adds a template ID to the IDs seen, once.
		/// </summary>
		private void AddSeenTemplateID(string templateID)
		{
			if(!_templateIDsSeenDuringPreProcess.Contains(templateID))
			{
				_templateIDsSeenDuringPreProcess.Add(templateID);
			}
		}


		/// <summary>
		/// Groups the token queue into literal texts (one token each) and statements (start token to end token).
		/// </summary>
		private List<List<IToken>> GroupIntoStatements(Queue<IToken> tokens)
		{
			var toReturn = new List<List<IToken>>();
			List<IToken> current = null;
			foreach(IToken token in tokens)
			{
				if(current == null)
				{
					if(token.TokenID == (int)Token.EndOfFile)
					{
						break;
					}
					if(token.TokenID == (int)Token.StatementStart)
					{
						current = new List<IToken> { token };
					}
					else
					{
						toReturn.Add(new List<IToken> { token });
					}
					continue;
				}
				if(token.TokenID == (int)Token.EndOfFile)
				{
					throw CreateError(current[0], $"the statement '{StatementText(current)}' has no closing ']>'.");
				}
				current.Add(token);
				if(token.TokenID == (int)Token.StatementEnd)
				{
					toReturn.Add(current);
					current = null;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// A block statement (Foreach, NextForeach, If, Else, EndIf) that stands alone on its line takes its line with it: the
		/// indentation before it and the line break after it are removed from the literal text around it.
		/// </summary>
		private static void TrimBlockStatementLines(List<List<IToken>> statements)
		{
			// the literal texts which start at the start of a line: the first one, and those after a trimmed statement.
			var literalsAtLineStart = new HashSet<IToken>();
			if(statements.Count > 0)
			{
				literalsAtLineStart.Add(statements[0][0]);
			}
			for(int i = 0; i < statements.Count; i++)
			{
				List<IToken> statement = statements[i];
				if((statement.Count < 3) || (statement[0].TokenID != (int)Token.StatementStart) || !_blockStatementTokens.Contains((Token)statement[1].TokenID))
				{
					continue;
				}
				TDLToken before = (i > 0) ? statements[i - 1][0] as TDLToken : null;
				TDLToken after = (i < statements.Count - 1) ? statements[i + 1][0] as TDLToken : null;
				if((before != null) && (before.TokenID != (int)Token.LiteralText))
				{
					continue;
				}
				if((after != null) && (after.TokenID != (int)Token.LiteralText))
				{
					continue;
				}
				int lineStart = 0;
				if(before != null)
				{
					string text = before.LiteralMatchedTokenText;
					lineStart = text.LastIndexOf('\n') + 1;
					if(text.Substring(lineStart).Any(c => (c != ' ') && (c != '\t')))
					{
						continue;
					}
					if((lineStart == 0) && !literalsAtLineStart.Contains(before))
					{
						// the text before holds no line break and follows another statement: not alone on its line.
						continue;
					}
				}
				int lineEnd = 0;
				if(after != null)
				{
					string text = after.LiteralMatchedTokenText;
					while((lineEnd < text.Length) && ((text[lineEnd] == ' ') || (text[lineEnd] == '\t') || (text[lineEnd] == '\r')))
					{
						lineEnd++;
					}
					if(lineEnd < text.Length)
					{
						if(text[lineEnd] != '\n')
						{
							continue;
						}
						lineEnd++;
					}
				}
				if(before != null)
				{
					before.LiteralMatchedTokenText = before.LiteralMatchedTokenText.Substring(0, lineStart);
				}
				if(after != null)
				{
					after.LiteralMatchedTokenText = after.LiteralMatchedTokenText.Substring(lineEnd);
					literalsAtLineStart.Add(after);
				}
			}
		}


		/// <summary>
		/// Creates the non-terminal for a statement and links block starts, elses and ends.
		/// </summary>
		/// <param name="statement">The tokens of the statement, including start and end token.</param>
		/// <param name="openBlocks">The blocks opened and not closed yet.</param>
		/// <param name="elseSeen">The if-statements which have an else already.</param>
		/// <param name="index">The index the non-terminal gets in the parse tree.</param>
		private NonTerminal CreateNonTerminal(List<IToken> statement, Stack<NonTerminal> openBlocks, HashSet<NonTerminal> elseSeen, int index)
		{
			if(statement.Count < 3)
			{
				throw CreateError(statement[0], "empty statement.");
			}
			IToken keyword = statement[1];
			int argumentCount = statement.Count - 3;
			NonTerminal toReturn;
			switch((Token)keyword.TokenID)
			{
				case Token.Foreach:
					NonTerminalType loopType;
					if((argumentCount < 1) || !_loopKinds.TryGetValue(statement[2].LiteralMatchedTokenText, out loopType))
					{
						throw CreateError(keyword, $"'{StatementText(statement)}': Foreach needs one of: {string.Join(", ", _loopKinds.Keys)}.");
					}
					CheckWords(statement, 3);
					toReturn = new NonTerminal(loopType);
					openBlocks.Push(toReturn);
					return toReturn;
				case Token.NextForeach:
					toReturn = new NonTerminal(NonTerminalType.NextForeach);
					CloseBlock(openBlocks, keyword, toReturn, index, nt => !(nt is IfNonTerminal) && (nt.Type != NonTerminalType.UserCodeRegionStart));
					return toReturn;
				case Token.If:
					int conditionIndex = ((argumentCount >= 2) && (statement[2].TokenID == (int)Token.NT_NO)) ? 3 : 2;
					NonTerminalType ifType;
					if((argumentCount < conditionIndex - 1) || !_ifConditions.TryGetValue(statement[conditionIndex].LiteralMatchedTokenText, out ifType))
					{
						throw CreateError(keyword, $"'{StatementText(statement)}': If needs a condition, one of: {string.Join(", ", _ifConditions.Keys.OrderBy(k => k))}.");
					}
					CheckWords(statement, conditionIndex + 1);
					toReturn = new IfNonTerminal(ifType);
					openBlocks.Push(toReturn);
					return toReturn;
				case Token.Else:
					var ifNT = (openBlocks.Count > 0) ? openBlocks.Peek() as IfNonTerminal : null;
					if((ifNT == null) || elseSeen.Contains(ifNT))
					{
						throw CreateError(keyword, "Else without an If to belong to.");
					}
					elseSeen.Add(ifNT);
					toReturn = new NonTerminal(NonTerminalType.Else);
					ifNT.RelatedElseNonTerminal = toReturn;
					ifNT.CorrespondingAlternativeNTIndex = index;
					return toReturn;
				case Token.EndIf:
					toReturn = new NonTerminal(NonTerminalType.EndBlock);
					CloseBlock(openBlocks, keyword, toReturn, index, nt => nt is IfNonTerminal);
					return toReturn;
				case Token.UserCodeRegion:
					if((argumentCount < 1) || (argumentCount > 2) || (statement[statement.Count - 2].TokenID != (int)Token.StringLiteral))
					{
						throw CreateError(keyword, $"'{StatementText(statement)}': UserCodeRegion needs a region name as string, optionally after a name keyword.");
					}
					toReturn = new NonTerminal(NonTerminalType.UserCodeRegionStart);
					openBlocks.Push(toReturn);
					return toReturn;
				case Token.EndUserCodeRegion:
					toReturn = new NonTerminal(NonTerminalType.UserCodeRegionEnd);
					CloseBlock(openBlocks, keyword, toReturn, index, nt => nt.Type == NonTerminalType.UserCodeRegionStart);
					return toReturn;
				case Token.CamelCase:
					RequireArgument(statement, argumentCount, t => _nameStatementTokens.Contains(t), "a name keyword");
					return new NonTerminal(NonTerminalType.CasingStatement);
				case Token.AmountOf:
					RequireArgument(statement, argumentCount, t => (t == Token.Entities) || (t == Token.TypedLists) || (t == Token.TypedViews) ||
									(t == Token.ActionProcedures) || (t == Token.RetrievalProcedures) || (t == Token.ValueTypes), "an element set keyword");
					return new NonTerminal(NonTerminalType.AmountOfElementsStatement);
				case Token.Include:
					RequireArgument(statement, argumentCount, t => t == Token.StringLiteral, "a template ID as string");
					return new NonTerminal(NonTerminalType.LptIncludeStatement);
				case Token.SettingValue:
					if((argumentCount != 2) || (statement[3].TokenID != (int)Token.StringLiteral))
					{
						throw CreateError(keyword, $"'{StatementText(statement)}': SettingValue needs an element keyword and a setting name as string.");
					}
					return new NonTerminal(NonTerminalType.SettingValueStatement);
				case Token.CallByFKReference:
					return new NonTerminal(NonTerminalType.CallByFKReference);
				case Token.CallByPKReference:
					return new NonTerminal(NonTerminalType.CallByPKReference);
				case Token.CallByUCReference:
					return new NonTerminal(NonTerminalType.CallByUCReference);
			}
			if(argumentCount == 0)
			{
				if(_nameStatementTokens.Contains((Token)keyword.TokenID))
				{
					return new NonTerminal(NonTerminalType.EntityNameStart);
				}
				if(_singleTokenStatementTokens.Contains((Token)keyword.TokenID))
				{
					return new NonTerminal(NonTerminalType.DataType);
				}
			}
			throw CreateError(keyword, $"unknown statement '{StatementText(statement)}'.");
		}


		/// <summary>
		/// Closes the innermost open block, which has to pass the check given.
		/// </summary>
		private void CloseBlock(Stack<NonTerminal> openBlocks, IToken keyword, NonTerminal endNT, int index, Func<NonTerminal, bool> isMatchingStart)
		{
			if((openBlocks.Count <= 0) || !isMatchingStart(openBlocks.Peek()))
			{
				throw CreateError(keyword, $"{keyword.LiteralMatchedTokenText} doesn't close the innermost open block.");
			}
			NonTerminal start = openBlocks.Pop();
			// for an if this also sets the end index on its else.
			start.CorrespondingEndNTIndex = index;
		}


		/// <summary>
		/// Checks that a statement has exactly one argument, for which the check given holds.
		/// </summary>
		private void RequireArgument(List<IToken> statement, int argumentCount, Func<Token, bool> check, string description)
		{
			if((argumentCount != 1) || !check((Token)statement[2].TokenID))
			{
				throw CreateError(statement[1], $"'{StatementText(statement)}': {statement[1].LiteralMatchedTokenText} needs {description}.");
			}
		}


		/// <summary>
		/// Checks that the tokens of a statement from the index given up to its end are keywords or strings (no unknown words).
		/// </summary>
		private void CheckWords(List<IToken> statement, int startIndex)
		{
			for(int i = startIndex; i < statement.Count - 1; i++)
			{
				if(statement[i].TokenID == (int)Token.Word)
				{
					throw CreateError(statement[i], $"'{StatementText(statement)}': unknown keyword '{statement[i].LiteralMatchedTokenText}'.");
				}
			}
		}


		/// <summary>
		/// Creates the exception for a syntax error at the token given.
		/// </summary>
		private TDLParserException CreateError(IToken at, string message)
		{
			return new TDLParserException($"Template '{_templateID}', line {at.LineNumber}: {message}");
		}


		/// <summary>
		/// Gets the text of a statement, for messages.
		/// </summary>
		private static string StatementText(List<IToken> statement)
		{
			return string.Join(" ", statement.Select(t => t.LiteralMatchedTokenText));
		}

		#region Properties
		/// <summary>
		/// Gets / sets the TDL text to parse.
		/// </summary>
		public string StringToParse { get; set; }

		/// <summary>
		/// Gets the IDs of the templates seen by <see cref="PreProcess(string)"/> (included templates and .lpt templates
		/// called), over all calls on this parser.
		/// </summary>
		public List<string> TemplateIDsSeenDuringPreProcess
		{
			get { return _templateIDsSeenDuringPreProcess; }
		}
		#endregion
	}
}
