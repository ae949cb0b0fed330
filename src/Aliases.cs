// Names under which the first-commit files reach types that exist under another name.
global using OperationPrecedence = OperatorPrecedence;
global using _g1973 = OperatorPrecedence;
global using Copyright_LorriVik_g341 = BasicType;
global using PrimitiveType = BasicType;
global using Types = BasicType;
global using TypeInfo = BasicType;
global using _g344 = CodeLanguage;
global using TypeNaming = CodeLanguage;
global using ConverterDiagnostic = ConversionCommentType;
global using _g632 = ConversionCommentType;
global using Msg = _g633;
global using TypeCategory = Copyright_LorriVik_g621;
global using StringDelimiter = BracketType;
global using Copyright_LorriVik_g1516 = ScanItemType;
global using CodeDiagnostic = ScanItemType;
global using HelperClassType = HelperClassKind;
global using BlockKind = ControlBlockKind;
global using BlockStates = ParseState;
global using _g340 = VariableScope;
global using _g338 = CodeOrigin;
global using BracketKind = BracketType;
global using _g259 = BracketType;
global using _g337 = InitializerTargetType;
global using ConversionStruct = ConvertedFileInfo;
global using AppCore = Common.AppCore;
global using Phases = ConversionPasses;
global using IdentifierKind = MemberAccessKind;
global using TrackedBlockKind = CodeBlockKind;
global using BlockTypes = CodeBlockKind;
global using BlockTracker = ConversionContext;
global using _g2620 = ConversionContext;
global using TypeCatalog = _g2670;

/// <summary>Named by `using EvteTo;`; holds nothing the files use.</summary>
namespace EvteTo { }
