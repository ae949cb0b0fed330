/*
 * Infers the static type of expression text, returning type names and generic or array suffixes as
 * strings. Mode flags on AppCore pick the language rules and are only read here. Binary
 * expressions are split at an operator, and each operand is typed by a recursive
 * TryGetExpressionType call before the operand types are combined by promotion rules. Query
 * expressions are typed from their source sequence and any trailing operator call, and `new`
 * expressions are parsed for name, generic arguments and rank. The remaining methods test implicit
 * numeric conversion and type DataTable indexer access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

static partial class ExpressionTypes
{
     /// <summary>
     /// Returns true with typeName set once an operator split settles the type, and false if no
     /// operator does. isSingleOperand is cleared only when a split gives two or more parts that
     /// are not an arrow, so the caller can tell the text was binary. resolveMembers reaches the
     /// operand lookups only in ImplicitArrays or CaseInsensitive mode.
     /// </summary>
     private static bool TryGetBinaryExpressionType(string expression, TypeNaming naming, ref bool isSingleOperand, out string typeName, out string genericPart, out string arrayPart, bool resolveMembers)
     {
          // All three outs start empty so that every early return leaves them defined. The operand
          // lookups below overwrite them, so a return that doesn't restyle typeName passes back
          // the type of the operand that triggered it.
          typeName = "";
          genericPart = "";
          arrayPart = "";
          // Each SignChars character that directly follows '*', '+', '-' or '/' (or '\' in
          // CaseInsensitive mode), as read by CharBehind, is deleted from the text. This keeps the
          // operator split below from seeing a sign as a second operator.
          foreach (char separator in SignChars)
          {
               int position = -1;
               // The search resumes one past the last hit. A hit at index 0 ends the loop, because
               // the condition needs a positive index.
               while ((position = expression.IndexOf(separator, position + 1)) > 0)
               {
                    char previous = TextScanner.CharBehind(expression, position - 1);
                    switch (previous)
                    {
                         case '*':
                         case '+':
                         case '-':
                         case '/':
                              expression = expression.Remove(position, 1);
                              break;
                         case '\\':
                              if (AppCore.CaseInsensitive)
                                   expression = expression.Remove(position, 1);
                              break;
                    }
               }
          }
          // A VB "&H" literal is typed as Int before any splitting. Otherwise its '&' would be
          // taken as the concatenation operator.
          if (AppCore.VbSyntax && expression.Length > 2 && TextUtil.StartsWithOrdinal(expression, "&H"))
          {
               typeName = GetStyledTypeName(BasicType.Int, naming);
               return true;
          }
          // A top-level && outside round brackets makes the whole expression Boolean, whatever its
          // operands are. This check runs before the single-character pass, so '&' never splits a
          // logical and. Example: "a > 0 && b" gives Boolean.
          int andPosition = TextScanner.IndexOfCode(expression, "&&", 0, true);
          if (andPosition > -1 && !Brackets.IsInside(expression, andPosition, BracketType.Round))
          {
               typeName = GetStyledTypeName(BasicType.Boolean, naming);
               return true;
          }
          // || is handled the same way as &&, so "x || y.Any()" is Boolean without its operands
          // being typed.
          int orPosition = TextScanner.IndexOfCode(expression, "||", 0, true);
          if (orPosition > -1 && !Brackets.IsInside(expression, orPosition, BracketType.Round))
          {
               typeName = GetStyledTypeName(BasicType.Boolean, naming);
               return true;
          }
          // The order of this array matters: the first operator that yields a valid split decides
          // the type. Example: in "a * b + c", '+' is tried before '*', which gives the parts "a *
          // b" and "c", and the first part is then typed recursively. Only VbOperators adds '\'
          // for integer division.
          char[] operators;
          if (AppCore.CppOperators)
               operators = new char[] { '-', '+', '/', '|', '^', '%', '*', '&' };
          else if (AppCore.VbOperators)
               operators = new char[] { '-', '+', '/', '\\', '*', '&', '|', '^', '%' };
          else
               operators = new char[] { '-', '+', '/', '*', '&', '|', '^', '%' };
          foreach (char op in operators)
          {
               // The operator's first occurrence must be at index 1 or later, so a leading unary
               // sign such as "-x" doesn't count as binary.
               int operatorPosition = expression.IndexOf(op);
               if (operatorPosition > 0)
               {
                    // In Python mode, a '-' right after an "if" or "else" token is a sign inside a
                    // conditional expression and is not split on. Every other operator, and every
                    // other mode, always reaches the split.
                    if (!AppCore.PythonSyntax || op != '-' || !TextScanner.EndsWithTokenAt(expression, operatorPosition - 1, "if", true, true) && !TextScanner.EndsWithTokenAt(expression, operatorPosition - 1, "else", true, true))
                    {
                         // Fewer than two parts means this operator never split the text where it
                         // counts, so the next operator is tried.
                         string[] parts = TextScanner.SplitTopLevel(expression, op, false);
                         if (parts.Length > 1)
                         {
                              // If any part after the first begins with '>', the '-' belongs to
                              // "->". That operator is skipped and the next one tried, so "p->x"
                              // is never typed as a subtraction.
                              if (op == '-')
                              {
                                   bool isArrow = false;
                                   for (int arrowIndex = 1; arrowIndex < parts.Length; arrowIndex++)
                                   {
                                        if (TextScanner.StartsWithTokenAt(parts[arrowIndex], 0, '>', true))
                                        {
                                             isArrow = true;
                                             break;
                                        }
                                   }
                                   if (isArrow)
                                        continue;
                              }
                              isSingleOperand = false;
                              // An empty side with VB '&' and exactly two parts gives Int. In that
                              // case the text isn't treated as a concatenation.
                              bool hasEmptyPart = false;
                              for (int emptyIndex = 0; emptyIndex < parts.Length; emptyIndex++)
                              {
                                   if (parts[emptyIndex].Trim().Length == 0)
                                   {
                                        hasEmptyPart = true;
                                        break;
                                   }
                              }
                              if (hasEmptyPart && AppCore.VbSyntax && op == '&' && parts.Length == 2)
                              {
                                   typeName = GetStyledTypeName(BasicType.Int, naming);
                                   return true;
                              }
                              // isBitwise is consulted only when an operand can't be typed. &, |
                              // and ^ still give Int in that case.
                              bool isBitwise = false;
                              switch (op)
                              {
                                   case '&':
                                   case '|':
                                   case '^':
                                        isBitwise = true;
                                        break;
                              }
                              // These flags record which numeric kinds appeared among the
                              // operands. widestType is raised through WidenType for integral
                              // operands only. charCount counts Char operands, which later decides
                              // the all-Char case.
                              bool unresolved = false;
                              bool hasDouble = false;
                              bool hasFloat = false;
                              bool hasDecimal = false;
                              bool hasUnsignedInt = false;
                              bool hasUnsignedLong = false;
                              bool hasSByte = false;
                              bool hasShort = false;
                              bool hasInt = false;
                              bool hasLong = false;
                              bool hasIntLiteral = false;
                              int charCount = 0;
                              BasicType widestType = BasicType.None;
                              for (int partIndex = 0; partIndex < parts.Length; partIndex++)
                              {
                                   // On cancellation the method returns false at once, even midway
                                   // through the operands.
                                   if (AppCore.CancelRequested)
                                        return false;
                                   // Each part is trimmed and typed recursively. Member resolution
                                   // is forced off unless ImplicitArrays or CaseInsensitive is
                                   // set, and in those modes the caller's resolveMembers is
                                   // forwarded.
                                   if ((AppCore.ImplicitArrays || AppCore.CaseInsensitive) && TryGetExpressionType(parts[partIndex].Trim(), out typeName, out genericPart, out arrayPart, resolveMembers, false) || !AppCore.ImplicitArrays && !AppCore.CaseInsensitive && TryGetExpressionType(parts[partIndex].Trim(), out typeName, out genericPart, out arrayPart, false, false))
                                   {
                                        // Only plain types without generic or array suffixes take
                                        // part in the arithmetic. Anything else falls through to
                                        // unresolved.
                                        if (genericPart.Length == 0 && arrayPart.Length == 0)
                                        {
                                             BasicType partType = GetBasicType(typeName);
                                             // A String operand with '+' or '&' is concatenation,
                                             // so the method returns at once with that operand's
                                             // string type. With any other operator, String is
                                             // handled below as a non-numeric type.
                                             if (partType == BasicType.String)
                                             {
                                                  if (op == '+' || op == '&')
                                                       return true;
                                             }
                                             // Any Boolean operand returns the Boolean type
                                             // unchanged.
                                             if (partType == BasicType.Boolean)
                                                  return true;
                                             // Floating and decimal operands only set a flag, and
                                             // continue skips the unresolved marker at the end of
                                             // the loop body.
                                             if (partType == BasicType.Double)
                                             {
                                                  hasDouble = true;
                                                  continue;
                                             }
                                             else if (partType == BasicType.Float)
                                             {
                                                  hasFloat = true;
                                                  continue;
                                             }
                                             else if (partType == BasicType.Decimal)
                                             {
                                                  hasDecimal = true;
                                                  continue;
                                             }
                                             else if (IsIntegralType(partType))
                                             {
                                                  // Once a Double or Float has been seen, later
                                                  // integral operands are not tracked, because
                                                  // floating types take precedence in the result.
                                                  if (hasDouble || hasFloat)
                                                       continue;
                                                  WidenType(partType, ref widestType);
                                                  switch (partType)
                                                  {
                                                       case BasicType.Byte:
                                                            break;
                                                       case BasicType.Int:
                                                            hasInt = true;
                                                            // hasIntLiteral records an Int operand written as a
                                                            // literal. It is used by the VB rule that widens
                                                            // UInteger plus a literal to Long.
                                                            if (NumberLiterals.IsIntegerLiteral(parts[partIndex]))
                                                                 hasIntLiteral = true;
                                                            break;
                                                       case BasicType.SByte:
                                                            hasSByte = true;
                                                            break;
                                                       case BasicType.Short:
                                                            hasShort = true;
                                                            break;
                                                       case BasicType.UnsignedInt:
                                                            hasUnsignedInt = true;
                                                            break;
                                                       case BasicType.UnsignedLong:
                                                            hasUnsignedLong = true;
                                                            break;
                                                       case BasicType.Long:
                                                            hasLong = true;
                                                            break;
                                                  }
                                                  continue;
                                             }
                                             else if (partType == BasicType.Char)
                                             {
                                                  // In CaseInsensitive mode, a Char operand turns the
                                                  // expression into String. Otherwise Chars are only
                                                  // counted.
                                                  if (AppCore.CaseInsensitive)
                                                  {
                                                       typeName = GetStyledTypeName(BasicType.String, naming);
                                                       return true;
                                                  }
                                                  charCount++;
                                                  continue;
                                             }
                                             else if (!AppCore.CaseInsensitive)
                                             {
                                                  if (charCount == 0 && !hasDouble && !hasFloat && !hasDecimal && widestType == BasicType.None)
                                                       return true;
                                             }
                                             else
                                             {
                                                  if (!hasDouble && !hasFloat && !hasDecimal && widestType == BasicType.None)
                                                       return true;
                                             }
                                        }
                                   }
                                   // This line is reached by an untyped part, a generic or array
                                   // part, or a type that the checks above rejected. Scanning of
                                   // the remaining parts stops here.
                                   unresolved = true;
                                   break;
                              }
                              // If a part was unresolved, a Double seen earlier still gives
                              // Double, and bitwise operators give Int. Otherwise break leaves the
                              // operator loop and the method returns false.
                              if (unresolved)
                              {
                                   if (hasDouble)
                                   {
                                        typeName = GetStyledTypeName(BasicType.Double, naming);
                                        return true;
                                   }
                                   if (isBitwise)
                                   {
                                        typeName = GetStyledTypeName(BasicType.Int, naming);
                                        return true;
                                   }
                                   break;
                              }
                              // VB integer division: floating operands give Long. An UnsignedLong
                              // or UnsignedInt widest type mixed with any signed operand gives
                              // Long. Long stays Long, and everything else gives Int.
                              if (AppCore.VbRules && op == '\\')
                              {
                                   if (hasDouble || hasFloat)
                                   {
                                        typeName = GetStyledTypeName(BasicType.Long, naming);
                                        return true;
                                   }
                                   if (widestType != BasicType.None)
                                   {
                                        switch (widestType)
                                        {
                                             case BasicType.UnsignedLong:
                                                  typeName = GetStyledTypeName((hasSByte || hasShort || hasInt || hasLong) ? BasicType.Long : BasicType.UnsignedLong, naming);
                                                  break;
                                             case BasicType.Long:
                                                  typeName = GetStyledTypeName(BasicType.Long, naming);
                                                  break;
                                             case BasicType.UnsignedInt:
                                                  typeName = GetStyledTypeName((hasSByte || hasShort || hasInt) ? BasicType.Long : BasicType.UnsignedInt, naming);
                                                  break;
                                             default:
                                                  typeName = GetStyledTypeName(BasicType.Int, naming);
                                                  break;
                                        }
                                   }
                                   else
                                        typeName = GetStyledTypeName(BasicType.Int, naming);
                                   return true;
                              }
                              // Priority is Double, then Float, then Decimal. Example: a Float
                              // part and a Decimal part give Float, because hasFloat is tested
                              // first.
                              if (hasDouble)
                              {
                                   typeName = GetStyledTypeName(BasicType.Double, naming);
                                   return true;
                              }
                              if (hasFloat)
                              {
                                   typeName = GetStyledTypeName(BasicType.Float, naming);
                                   return true;
                              }
                              if (hasDecimal)
                              {
                                   typeName = GetStyledTypeName(BasicType.Decimal, naming);
                                   return true;
                              }
                              // VB '/' on integral operands always gives Double, so "7 / 2" is
                              // Double.
                              if (AppCore.VbRules && op == '/' && widestType != BasicType.None)
                              {
                                   typeName = GetStyledTypeName(BasicType.Double, naming);
                                   return true;
                              }
                              // Under VB rules, ULong mixed with any signed integral type gives
                              // Decimal.
                              if (AppCore.VbRules && hasUnsignedLong && (hasSByte || hasShort || hasInt || hasLong))
                              {
                                   typeName = GetStyledTypeName(BasicType.Decimal, naming);
                                   return true;
                              }
                              // Under VB rules, a UInteger operand combined with an Int literal
                              // gives Long. Example: "u + 1" with u as UInteger is Long.
                              if (AppCore.VbRules && hasUnsignedInt && hasIntLiteral)
                              {
                                   typeName = GetStyledTypeName(BasicType.Long, naming);
                                   return true;
                              }
                              // Under C#, Java or VB rules, arithmetic and bitwise operators on
                              // sbyte, byte, short or ushort are promoted to Int, so byte + byte
                              // is Int. Other rule sets keep the widest type.
                              if (widestType != BasicType.None)
                              {
                                   if (AppCore.CSharpRules || AppCore.JavaRules || AppCore.VbRules)
                                   {
                                        if (widestType == BasicType.SByte || widestType == BasicType.Byte || widestType == BasicType.Short || widestType == BasicType.UnsignedShort)
                                        {
                                             switch (op)
                                             {
                                                  case '/':
                                                  case '%':
                                                  case '*':
                                                  case '+':
                                                  case '-':
                                                  case '&':
                                                  case '^':
                                                  case '|':
                                                       typeName = GetStyledTypeName(BasicType.Int, naming);
                                                       break;
                                                  default:
                                                       typeName = GetStyledTypeName(widestType, naming);
                                                       break;
                                             }
                                        }
                                        else
                                             typeName = GetStyledTypeName(widestType, naming);
                                   }
                                   else
                                        typeName = GetStyledTypeName(widestType, naming);
                                   return true;
                              }
                              // In case-sensitive mode, operands that are all Char give Int, as in
                              // 'a' + 'b'. If no case here returns, the loop moves on to the next
                              // operator.
                              if (!AppCore.CaseInsensitive && charCount == parts.Length)
                              {
                                   typeName = GetStyledTypeName(BasicType.Int, naming);
                                   return true;
                              }
                         }
                    }
               }
          }
          // No operator produced a type. typeName may still hold the last recursive result, but
          // the false return means it is not used.
          return false;
     }
     /// <summary>
     /// Types query-expression text. Generic parts are written as "(Of X)" in VB mode and
     /// "&lt;X&gt;" otherwise. Returns false when the source can't be matched to a rule.
     /// </summary>
     private static bool TryGetQueryExpressionType(string expression, out string typeName, out string genericPart, out string arrayPart)
     {
          typeName = "";
          genericPart = "";
          arrayPart = "";
          // "group" is matched as a whole word, case-sensitively unless CaseInsensitive is set.
          int groupPosition = AppCore.CaseInsensitive ? TextScanner.IndexOfWord(expression, "group", 0, false) : TextScanner.IndexOfWord(expression, "group", 0, true);
          // Text ending in '}', or containing "group" not directly followed by '.', gets an
          // unknown element type. The +5 skips the word itself, so "group.Key" doesn't count. Only
          // VB and C# syntax produce a result here.
          if (TextUtil.EndsWithChar(expression, '}') || (groupPosition > -1 && groupPosition + 5 < expression.Length && expression[groupPosition + 5] != '.'))
          {
               if (AppCore.VbSyntax)
               {
                    typeName = "System.Collections.Generic.IEnumerable";
                    genericPart = "(Of unknown)";
                    return true;
               }
               else if (AppCore.CSharpSyntax)
               {
                    typeName = "System.Collections.Generic.IEnumerable";
                    genericPart = "<unknown>";
                    return true;
               }
               return false;
          }
          // The wrapped form is "(from ...)" followed by a call, and it must end with ')'. It is
          // only tested when the text doesn't start with a bare "from".
          bool startsWithFrom = TextScanner.StartsWithTokenAt(expression, 0, "from", false, !AppCore.CaseInsensitive);
          bool isWrappedQuery = !startsWithFrom && TextScanner.StartsWithTokenAt(expression, 0, "(from", false, !AppCore.CaseInsensitive) && TextUtil.EndsWithChar(expression, ')');
          bool isParallel = false;
          bool isQueryable = false;
          bool isSingleElement = false;
          bool isArray = false;
          bool isList = false;
          if (isWrappedQuery)
          {
               bool hasQuery = false;
               // This finds the '(' that matches the final ')', so the name read backwards from it
               // is the trailing method. Example: "(from x in xs select x).Count()" gives "Count",
               // which returns Int.
               int openPosition = Brackets.FindMatchingBracket(expression, expression.Length - 1);
               if (openPosition > -1)
               {
                    string methodName = Scanner.ReadNameBackwards(expression, openPosition - 1);
                    if (methodName.Length > 0)
                    {
                         // Scalar methods return at once using unstyled GetTypeName. Conversion
                         // and element methods set flags, the listed sequence operators keep the
                         // IEnumerable form, and any other name returns false.
                         switch (methodName)
                         {
                              case "Count":
                                   typeName = GetTypeName(BasicType.Int);
                                   return true;
                              case "LongCount":
                                   typeName = GetTypeName(BasicType.Long);
                                   return true;
                              case "All":
                              case "Any":
                              case "Contains":
                              case "Equals":
                              case "SequenceEqual":
                                   typeName = GetTypeName(BasicType.Boolean);
                                   return true;
                              case "AsParallel":
                                   isParallel = true;
                                   break;
                              case "AsQueryable":
                                   isQueryable = true;
                                   break;
                              case "Aggregate":
                              case "ElementAt":
                              case "Max":
                              case "Min":
                              case "Single":
                              case "LastOrDefault":
                              case "ElementAtOrDefault":
                              case "FirstOrDefault":
                              case "Last":
                              case "SingleOrDefault":
                                   isSingleElement = true;
                                   break;
                              case "ToArray":
                                   isArray = true;
                                   break;
                              case "ToList":
                                   isList = true;
                                   break;
                              default:
                                   return false;
                              case "Union":
                              case "Where":
                              case "Intersect":
                              case "SkipWhile":
                              case "TakeWhile":
                              case "Distinct":
                              case "Concat":
                              case "Except":
                              case "DefaultIfEmpty":
                              case "Skip":
                              case "Take":
                              case "Reverse":
                              case "AsEnumerable":
                                   break;
                         }
                         // The text is replaced by the contents of the bracket at index 0, which
                         // is the bare query without its parentheses. This lets the code below
                         // parse both forms from "from".
                         expression = Brackets.GetContents(expression, 0);
                         if (expression.Length > 0)
                              hasQuery = true;
                    }
               }
               // If no method name or query text was found, the wrapped form is dropped, so only a
               // bare "from" can continue.
               if (!hasQuery)
                    isWrappedQuery = false;
          }
          if (startsWithFrom || isWrappedQuery)
          {
               // The range variable is read from offset 4, right after the keyword. The text now
               // starts with "from" in both the bare and the wrapped case.
               int fromLength = "From".Length;
               string rangeVariable = Scanner.ReadFullyQualifiedIdentifier(expression, fromLength);
               if (rangeVariable.Length > 0)
               {
                    // "in" is searched only after the range variable, so a variable that contains
                    // "in" isn't matched. The source starts two characters after "in".
                    int rangeEnd = TextUtil.IndexOfOrdinal(expression, rangeVariable, fromLength) + rangeVariable.Length;
                    int inPosition = AppCore.CaseInsensitive ? TextScanner.IndexOfWord(expression, "In", rangeEnd, false) : TextScanner.IndexOfWord(expression, "in", rangeEnd, true);
                    if (inPosition > -1)
                    {
                         int sourceStart = inPosition + 2;
                         // The source operand is typed without member resolution. Only its array
                         // or generic suffix matters below, and the projection in the query is not
                         // examined.
                         if (TryGetExpressionType(Code_Conversion_Core.ExpressionScanner.GetRightOperand(expression, sourceStart, OperatorPrecedence.None), out string sourceType, out string sourceGeneric, out string sourceArray, false, false))
                         {
                              // For an array source, the result is IEnumerable of the element
                              // type, whatever trailing method was found.
                              if (sourceArray.Length > 0)
                              {
                                   typeName = "System.Collections.Generic.IEnumerable";
                                   if (AppCore.VbSyntax)
                                        genericPart = "(Of " + sourceType + ")";
                                   else
                                        genericPart = "<" + sourceType + ">";
                                   return true;
                              }
                              // For a generic source, single-element methods give the first
                              // element type argument, and ToArray gives that type with an array
                              // suffix. ToList, AsParallel and AsQueryable wrap the source's
                              // generic part, and anything else gives IEnumerable. Example: a
                              // List<int> source with ToArray gives "int" and "[]".
                              if (sourceGeneric.Length > 0)
                              {
                                   if (isSingleElement)
                                   {
                                        typeName = Util.GetElementTypeArgument(sourceGeneric);
                                   }
                                   else if (isArray)
                                   {
                                        typeName = Util.GetElementTypeArgument(sourceGeneric);
                                        if (AppCore.VbSyntax)
                                             arrayPart = "()";
                                        else
                                             arrayPart = "[]";
                                   }
                                   else if (isList)
                                   {
                                        typeName = "System.Collections.Generic.List";
                                        genericPart = sourceGeneric;
                                   }
                                   else if (isParallel)
                                   {
                                        typeName = "System.Linq.ParallelQuery";
                                        genericPart = sourceGeneric;
                                   }
                                   else if (isQueryable)
                                   {
                                        typeName = "System.Linq.IQueryable";
                                        genericPart = sourceGeneric;
                                   }
                                   else
                                   {
                                        typeName = "System.Collections.Generic.IEnumerable";
                                        genericPart = sourceGeneric;
                                   }
                                   return true;
                              }
                         }
                         else if (AppCore.CSharpSyntax)
                         {
                              typeName = "System.Collections.Generic.IEnumerable";
                              genericPart = "<unknown>";
                              return true;
                         }
                         else if (AppCore.VbSyntax)
                         {
                              typeName = "System.Collections.Generic.IEnumerable";
                              genericPart = "(Of unknown)";
                              return true;
                         }
                    }
               }
          }
          return false;
     }
     /// <summary>
     /// Rejects narrowing between integral types: any signed source into an unsigned target, then
     /// narrowing pairs listed per target. Every pair not listed returns true, including identical
     /// types and non-integral types. Examples: UnsignedInt to Int is false, and Short to Int is
     /// true.
     /// </summary>
     public static bool CanConvertImplicitly(BasicType sourceType, BasicType targetType)
     {
          if (IsSignedType(sourceType) && IsUnsignedType(targetType))
               return false;
          if (targetType == BasicType.SByte)
          {
               if (sourceType == BasicType.Byte || sourceType == BasicType.Short || sourceType == BasicType.Int || sourceType == BasicType.Long || sourceType == BasicType.UnsignedShort || sourceType == BasicType.UnsignedInt || sourceType == BasicType.UnsignedLong)
                    return false;
          }
          else if (targetType == BasicType.Byte)
          {
               if (sourceType == BasicType.UnsignedShort || sourceType == BasicType.UnsignedInt || sourceType == BasicType.UnsignedLong)
                    return false;
          }
          else if (targetType == BasicType.Short)
          {
               if (sourceType == BasicType.Int || sourceType == BasicType.Long || sourceType == BasicType.UnsignedShort || sourceType == BasicType.UnsignedInt || sourceType == BasicType.UnsignedLong)
                    return false;
          }
          else if (targetType == BasicType.UnsignedShort)
          {
               if (sourceType == BasicType.UnsignedInt || sourceType == BasicType.UnsignedLong)
                    return false;
          }
          else if (targetType == BasicType.Int)
          {
               if (sourceType == BasicType.Long || sourceType == BasicType.UnsignedInt || sourceType == BasicType.UnsignedLong)
                    return false;
          }
          else if (targetType == BasicType.UnsignedInt)
          {
               if (sourceType == BasicType.UnsignedLong)
                    return false;
          }
          else if (targetType == BasicType.Long && sourceType == BasicType.UnsignedLong)
               return false;
          return true;
     }
     private static bool TryGetDataTableItemType(string expression, TypeNaming naming, out string typeName)
     {
          typeName = "";
          // Square brackets are rewritten as round ones so that C# indexers and VB calls parse the
          // same way.
          expression = expression.Replace('[', '(').Replace(']', ')');
          if (expression[expression.Length - 1] == ')')
          {
               // indexerStart is the opening of the last bracket group, and target is everything
               // before it.
               int indexerStart = Brackets.FindOpening(expression, expression.Length - 1);
               if (indexerStart == -1)
                    return false;
               string target = expression.Substring(0, indexerStart);
               if (target.Length > 0)
               {
                    // A target ending in ')' or ").Item" is a row-then-column access. The row
                    // bracket is found, and a trailing ".Rows" or
                    // ".AsEnumerable().ElementAtOrDefault" is stripped to reach the table.
                    // Example: "dt.Rows[0][\"Name\"]" becomes "dt.Rows(0)(\"Name\")", the table is
                    // "dt", and the result is Object.
                    if (TextUtil.EndsWithChar(target, ')') || TextUtil.EndsWithOrdinal(target, ").Item"))
                    {
                         // LastIndexOf finds the row index's ')' both in "dt.Rows(0)" and in
                         // "dt.Rows(0).Item".
                         int rowEnd = target.LastIndexOf(')');
                         int rowStart = Brackets.FindOpening(target, rowEnd);
                         if (rowStart == -1)
                              return false;
                         string rowsExpression = target.Substring(0, rowStart);
                         string tableExpression;
                         if (TextUtil.EndsWithOrdinal(rowsExpression, ".Rows"))
                              tableExpression = rowsExpression.Substring(0, rowsExpression.Length - ".Rows".Length);
                         else if (TextUtil.EndsWithOrdinal(rowsExpression, ".AsEnumerable().ElementAtOrDefault"))
                              tableExpression = rowsExpression.Substring(0, rowsExpression.Length - ".AsEnumerable().ElementAtOrDefault".Length);
                         else
                              tableExpression = rowsExpression;
                         string tableType = GetExpressionTypeName(tableExpression, true);
                         // Only the exact names "DataTable" and "System.Data.DataTable" are
                         // matched. A cell value is typed as Object.
                         if (tableType == "DataTable" || tableType == "System.Data.DataTable")
                         {
                              typeName = GetStyledTypeName(BasicType.Object, naming);
                              return true;
                         }
                    }
                    else
                    {
                         // A single indexer applied to a DataTable expression gives a DataRow.
                         string targetType = GetExpressionTypeName(target, true);
                         if (targetType == "DataTable" || targetType == "System.Data.DataTable")
                         {
                              typeName = "System.Data.DataRow";
                              return true;
                         }
                    }
               }
          }
          return false;
     }
     /// <summary>
     /// Parses text such as "new T&lt;...&gt;[...]" or "New T(Of ...)(...)". The type name is read
     /// after the first space. Returns true in most paths, and false on unmatched brackets, member
     /// access after the constructor call, an indexed array initializer, or an empty name outside
     /// ImplicitArrays mode.
     /// </summary>
     private static bool TryGetNewExpressionType(string expression, out string typeName, out string genericPart, out string arrayPart)
     {
          genericPart = "";
          arrayPart = "";
          int spacePosition = expression.IndexOf(' ');
          typeName = Scanner.ReadFullyQualifiedIdentifier(expression, spacePosition + 1);
          // An empty name is allowed only with ImplicitArrays, where the element type comes from
          // the first initializer element.
          if (typeName.Length == 0 && !AppCore.ImplicitArrays)
               return false;
          // nameEnd is the index just past the type name, and it is where the search for suffixes
          // starts.
          int nameEnd = TextUtil.IndexOfOrdinal(expression, typeName, spacePosition) + typeName.Length;
          int position = nameEnd;
          if (nameEnd < expression.Length)
          {
               char next = TextScanner.CharAhead(expression, nameEnd);
               if (next == '<')
               {
                    // The angle-bracket generic part is kept with its brackets. Example: "new
                    // List<int>()" gives "List" and "<int>", and the '(' after it is handled
                    // below.
                    int genericStart = expression.IndexOf('<', nameEnd);
                    int genericEnd = Brackets.FindClosingAngle(expression, genericStart);
                    if (genericEnd == -1)
                         return false;
                    genericPart = expression.Substring(genericStart, 1 + genericEnd - genericStart);
                    if (genericEnd + 1 == expression.Length)
                         return true;
                    position = genericEnd + 1;
                    next = TextScanner.CharAhead(expression, position);
               }
               else if (AppCore.VbOperators && next == '(' && TextScanner.StartsWithTokenAt(expression, nameEnd, "(Of ", true, true))
               {
                    int genericStart = expression.IndexOf('(', nameEnd);
                    int genericEnd = Brackets.FindMatchingBracket(expression, genericStart);
                    if (genericEnd == -1)
                         return false;
                    genericPart = expression.Substring(genericStart, 1 + genericEnd - genericStart);
                    if (genericEnd + 1 == expression.Length)
                         return true;
                    position = genericEnd + 1;
                    next = TextScanner.CharAhead(expression, position);
               }
               // A '[' starts a rank specifier. If an initializer follows and another '[' comes
               // after it, the expression indexes into the new array, so false is returned.
               if (next == '[')
               {
                    int rankStart = expression.IndexOf('[', position);
                    int rankEnd = Brackets.FindClosing(expression, rankStart);
                    if (rankEnd > -1)
                    {
                         if (rankEnd + 1 < expression.Length && TextScanner.CharAhead(expression, rankEnd + 1) == '{')
                         {
                              int initializerStart = expression.IndexOf('{', rankEnd + 1);
                              int initializerEnd = Brackets.FindMatchingBracket(expression, initializerStart);
                              if (initializerEnd == -1)
                                   return false;
                              if (TextScanner.CharAhead(expression, initializerEnd + 1) == '[')
                                   return false;
                         }
                         string rank = expression.Substring(rankStart, 1 + rankEnd - rankStart);
                         // Only '[', ']' and ',' are kept, so the bounds are dropped. Example:
                         // "new int[5, 3]" gives "int" and "[,]".
                         arrayPart = TextUtil.KeepOnly(rank, "[],");
                         // With an implicit array such as "new[] { 1, 2 }", the first top-level
                         // initializer element is typed recursively. True is returned with
                         // typeName as that lookup leaves it, and without an initializer the
                         // result is false.
                         if (AppCore.ImplicitArrays && typeName.Length == 0)
                         {
                              if (rankEnd + 1 < expression.Length && TextScanner.CharAhead(expression, rankEnd + 1) == '{')
                              {
                                   int initializerStart = expression.IndexOf('{', rankEnd + 1);
                                   string initializer = Brackets.GetContents(expression, initializerStart);
                                   if (initializer.Length > 0)
                                   {
                                        TryGetExpressionType(TextScanner.SplitTopLevel(initializer, ',', false)[0].Trim(), out typeName, out _, out _, false, false);
                                        return true;
                                   }
                                   return false;
                              }
                              return false;
                         }
                    }
               }
               else if (next == '(')
               {
                    // A constructor argument list that ends the text is a plain construction. A
                    // '.' after it makes the type that of a member access, so false is returned.
                    int argumentsStart = expression.IndexOf('(', position);
                    int argumentsEnd = Brackets.FindClosing(expression, argumentsStart);
                    if (argumentsEnd > -1)
                    {
                         if (argumentsEnd == expression.Length - 1)
                              return true;
                         if (TextScanner.CharAhead(expression, argumentsEnd + 1) == '.')
                              return false;
                         // In VB, "New T(bounds) { ... }" whose initializer has no top-level '='
                         // is an array. Only "()," is kept from the bounds, so "New Integer(1, 2)
                         // {}" gives "(,)".
                         if (AppCore.VbOperators && TextUtil.EndsWithChar(expression, '}') && argumentsEnd + 1 < expression.Length && TextScanner.CharAhead(expression, argumentsEnd + 1) == '{')
                         {
                              int initializerStart = expression.IndexOf('{', argumentsEnd + 1);
                              int initializerEnd = expression.Length - 1;
                              string initializer = Brackets.GetContents(expression, initializerStart, initializerEnd);
                              if (initializer.Length == 0 || TextScanner.SplitTopLevel(initializer, '=', false).Length == 1)
                              {
                                   string rank = expression.Substring(argumentsStart, 1 + argumentsEnd - argumentsStart);
                                   arrayPart = TextUtil.KeepOnly(rank, "(),");
                              }
                         }
                    }
               }
          }
          // Any other trailing text still reports the name that was read, along with any suffixes
          // already parsed.
          return true;
     }
}
