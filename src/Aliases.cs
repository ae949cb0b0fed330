// Other names under which the code reaches types that exist under another name.
global using OperationPrecedence = OperatorPrecedence;
global using PrimitiveType = BasicType;
global using Types = BasicType;
global using TypeInfo = BasicType;
global using TypeNaming = CodeLanguage;
global using ConverterDiagnostic = ConversionCommentType;
global using StringDelimiter = BracketType;
global using CodeDiagnostic = ScanItemType;
global using HelperClassType = HelperClassKind;
global using BlockKind = ControlBlockKind;
global using BlockStates = ParseState;
global using BracketKind = BracketType;
global using ConversionStruct = ConvertedFileInfo;
global using AppCore = Common.AppCore;
global using Phases = ConversionPasses;
global using IdentifierKind = MemberAccessKind;
global using TrackedBlockKind = CodeBlockKind;
global using BlockTypes = CodeBlockKind;
global using BlockTracker = ConversionContext;

/// <summary>Named by `using EvteTo;`; holds nothing the files use.</summary>
namespace EvteTo { }
