/*
 * Runs semantic checks over a parsed DUT (data unit type) definition: enums, structs and unions.
 * As the ANTLR tree walker enters each declaration or member rule, the matching override checks
 * names, base types, array shapes, string lengths and literal initial values. Each check builds an
 * ErrorMessage tied to the offending token and appends it to the caller's list. The walk state is
 * the DUT being checked, that error list and the member names seen so far. ResetBeforeWalk must
 * set it before each walk, because every check returns at once while the DUT or the list is null.
 * Subclasses supply the array subrange check and the derived-type check.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.Collections.Generic;
using System.Linq;
using static DutParser;

namespace PelreLin.DranoVel.Programming.Checker.Dut
{
    /// <summary>
    /// Base listener shared by the concrete DUT checkers. It adds errors only to the list passed to
    /// ResetBeforeWalk, so one instance can be reused for many DUTs if it is reset between walks.
    /// </summary>
    public abstract class DutSemanticAnalyzerBase : DutBaseListener
    {
        public ProgrammingProject Project { set; get; }

        /// <summary>
        /// Elementary types the target accepts. A resolved type counts as supported when its
        /// DataType equals the DataType of any ElementaryType in this sequence. Support checks and
        /// initial-value checks both rely on this test.
        /// </summary>
        public IEnumerable<BaseType> TypeList { get; protected set; }

        /// <summary>
        /// Source of the reserved words that CheckIsKeyWord rejects as DUT, enum, struct, union or
        /// member names.
        /// </summary>
        public KeyWordManager KeyWordManager { get; protected set; }

        /// <summary>
        /// Turns the source text of a type into a BaseType. When it cannot resolve the text, the
        /// out value fails every type test below, and no type error is raised for that member here.
        /// </summary>
        public VarTypeParser VarTypeParser { get; protected set; }

        /// <summary>
        /// Not set by the constructor. If it stays null, the null-conditional call yields null,
        /// which is not true, so every initial value on a supported type is reported invalid.
        /// </summary>
        public VarInitialValueChecker VarInitialValueChecker { get; set; }

        /// <summary>
        /// Optional inclusive bounds for STRING[n] lengths. When it is null, only the presence and
        /// parsing of n are checked.
        /// </summary>
        public Range StringTypeLengthRange { get; protected set; }

        /// <summary>
        /// Localizes every error description through a resource key.
        /// </summary>
        protected ILanguageManager language = UIFrameworkManager.LanguageManager;
        /// <summary>
        /// Member names already seen in the current walk, compared with exact, case-sensitive
        /// Contains. Enum, struct and union members share this one list, and only ResetBeforeWalk
        /// clears it.
        /// </summary>
        protected List<string> memberList = new List<string>();
        /// <summary>
        /// Base types an enum may declare, compared ignoring case, so "int" and "INT" are both
        /// accepted.
        /// </summary>
        protected List<string> enumSupportTypes = new List<string>
            {
              "INT"
            };
        /// <summary>
        /// DUT under check. Its Name is the Source of every error and the name each type
        /// declaration must match.
        /// </summary>
        protected DataType dut;
        /// <summary>
        /// The caller's list, held by reference. Errors are appended and never removed.
        /// </summary>
        protected List<ErrorMessage> errorList;

        /// <summary>
        /// Stores the collaborators only. Project and VarInitialValueChecker are set separately,
        /// and the walk state waits for ResetBeforeWalk.
        /// </summary>
        public DutSemanticAnalyzerBase(
            KeyWordManager keyWordManager,
            IEnumerable<BaseType> typeList,
            VarTypeParser varTypeParser,
            Range stringTypeLengthRange = null)
        {
            this.KeyWordManager = keyWordManager;
            this.TypeList = typeList;
            this.VarTypeParser = varTypeParser;
            this.StringTypeLengthRange = stringTypeLengthRange;
        }

        /// <summary>
        /// Checks an enum's own name, then its declared base type. The checks run in this order, so
        /// errors for one name token are appended in this order.
        /// </summary>
        public override void EnterEnumStatement([NotNull] EnumStatementContext context)
        {
            if (dut == null || errorList == null) return;

            if (context.identifier() != null)
            {
                IToken nameToken = context.identifier().Start;
                CheckDutNameMatched(nameToken);
                CheckIsKeyWord(nameToken);
                CheckTrailingUnderscores(nameToken);
                CheckMultipleUnderscores(nameToken);
                CheckIdLength(nameToken);
            }

            if (context.enumSupportType() != null)
            {
                IToken nameToken = context.enumSupportType().Start;
                CheckEnumTypeMatched(nameToken);
            }
        }

        /// <summary>
        /// Checks an enum member's name for duplicates and naming rules, then checks its explicit
        /// value, if one is given, against the 16-bit range.
        /// </summary>
        public override void EnterEnumMemberStatement([NotNull] EnumMemberStatementContext context)
        {
            if (dut == null || errorList == null) return;

            if (context.identifier() != null)
            {
                IToken nameToken = context.identifier().Start;
                // Records the name on first sight. A second member with the same text is reported
                // and is not recorded again.
                CheckMemeberNameDuplicated(nameToken);
                CheckIsKeyWord(nameToken);
                CheckTrailingUnderscores(nameToken);
                CheckMultipleUnderscores(nameToken);
                CheckIdLength(nameToken);
            }

            if (context.constant() != null)
            {
                // Only members written with an explicit value reach the range check. Members
                // without a value are not checked here.
                CheckValidEnumValue(context.constant());
            }
        }

        /// <summary>
        /// Checks a struct's own name with the same rules used for enums and unions.
        /// </summary>
        public override void EnterStructStatement([NotNull] StructStatementContext context)
        {
            if (dut == null || errorList == null) return;

            if (context.identifier() != null)
            {
                IToken nameToken = context.identifier().Start;
                CheckDutNameMatched(nameToken);
                CheckIsKeyWord(nameToken);
                CheckTrailingUnderscores(nameToken);
                CheckMultipleUnderscores(nameToken);
                CheckIdLength(nameToken);
            }
        }

        /// <summary>
        /// Checks a struct member's name, then branches on its type: a named type, an array or a
        /// sized string. Each branch may also validate a literal initial value.
        /// </summary>
        public override void EnterStructMemberStatement([NotNull] StructMemberStatementContext context)
        {
            if (dut == null || errorList == null) return;

            if (context.identifier() != null)
            {
                IToken nameToken = context.identifier().Start;
                CheckMemeberNameDuplicated(nameToken);
                CheckIsKeyWord(nameToken);
                CheckTrailingUnderscores(nameToken);
                CheckMultipleUnderscores(nameToken);
                CheckIdLength(nameToken);
            }

            if (context.type() != null)
            {
                if (context.type().typeIdentifier() != null)
                {
                    // The type name is rebuilt from the raw input between the first and last
                    // tokens, so a name made of several tokens keeps its text as written.
                    IToken startToken = context.type().typeIdentifier().Start;
                    IToken endToken = context.type().typeIdentifier().Stop;
                    string text = startToken.Text;
                    // When the stop token lies before the start token, as ANTLR leaves it for a
                    // rule that matched nothing, the start token's text alone is used.
                    if (endToken.StopIndex >= startToken.StartIndex)
                    {
                        text = startToken.InputStream.GetText(new Interval(startToken.StartIndex, endToken.StopIndex));
                    }
                    // The return value is ignored. A name that does not resolve leaves type
                    // matching neither branch below, so no support error is raised for it here.
                    VarTypeParser.TryGetVariableTableType(text, out BaseType type);
                    if (type is ElementaryType)
                    {
                        ElementaryType elementaryType = type as ElementaryType;
                        CheckIsSupportType(elementaryType, startToken);

                        ConstantContext constantContext = context?.initValue()?.constant();
                        if (constantContext != null)
                        {
                            // Sets the literal text on the resolved type object before validation,
                            // because CheckIsValidInitValue reads the value from the type itself.
                            elementaryType.InitialValue = new SimpleValue() { Value = constantContext.GetText() };
                            // Resolves at compile time to the ElementaryType overload, because
                            // elementaryType is statically an ElementaryType.
                            CheckIsValidInitValue(elementaryType, constantContext.Start);
                        }
                    }
                    else if (type is DerivedType)
                    {
                        DerivedType derivedType = type as DerivedType;
                        CheckIsSupportDerivedType(derivedType, startToken);
                    }
                }
                else if (context.type().arrayType() != null)
                {
                    // The whole array type text, from ARRAY to the element type, gives the error
                    // span for the dimension check.
                    IToken startToken = context.type().arrayType().Start;
                    IToken endToken = context.type().arrayType().Stop;
                    string text = startToken.InputStream.GetText(new Interval(startToken.StartIndex, endToken.StopIndex));
                    // The subclass checks each subrange first. The dimension count check below
                    // then runs whatever that check found.
                    CheckArraySubRange(context.type().arrayType());
                    // Reports more than three dimensions. For example, ARRAY[0..1,0..1,0..1,0..1]
                    // has four subranges and is reported once, spanning the whole array type.
                    if (context.type().arrayType().subrangeType().Count() > 3)
                    {
                        ErrorMessage errorMessage = new ErrorMessage();
                        errorMessage.Source = dut.Name;
                        errorMessage.SourceType = SourceType.Dut;
                        errorMessage.Description = language.GetString("PRG_E_Var_MaxArrayDimensionIsThree");
                        errorMessage.ErrorCode = "0500.1004";
                        errorMessage.Line = startToken.Line;
                        errorMessage.Column = startToken.Column;
                        errorMessage.Offset = startToken.StartIndex;
                        errorMessage.Length = text.Length;
                        errorList.Add(errorMessage);
                    }

                    // The element type is resolved and checked the same way as a plain named
                    // member type.
                    if (context.type().arrayType().typeIdentifier() != null)
                    {
                        IToken typeStartToken = context.type().arrayType().typeIdentifier().Start;
                        IToken typeEndToken = context.type().arrayType().typeIdentifier().Stop;
                        string typeText = typeStartToken.Text;
                        if (typeEndToken.StopIndex >= typeStartToken.StartIndex)
                        {
                            typeText = typeStartToken.InputStream.GetText(new Interval(typeStartToken.StartIndex, typeEndToken.StopIndex));
                        }
                        VarTypeParser.TryGetVariableTableType(typeText, out BaseType type);
                        if (type is ElementaryType)
                        {
                            CheckIsSupportType(type as ElementaryType, typeStartToken);
                        }
                        else if (type is DerivedType)
                        {
                            CheckIsSupportDerivedType(type as DerivedType, typeStartToken);
                        }

                        // Only a bracketed list of initializers is checked against the array. A
                        // single constant initializer on an array member is not examined here.
                        if (context.initValue()?.structInitValue()?.structInitValueMember() != null)
                        {
                            StructInitValueContext structInitValue = context.initValue().structInitValue();
                            CheckStructInitValue(structInitValue, context.type().arrayType());
                        }

                    }
                }
                else if (context.type().stringType() != null)
                {
                    // Checks the declared length first. The initial value below is checked whether
                    // or not the length passed.
                    CheckStringTypeLength(context.type().stringType());

                    // 参数 initValue
                    string typeName = context.type().stringType().GetText();
                    BaseType type = null;
                    VarTypeParser.TryGetVariableTableType(typeName, out type);

                    ConstantContext constantContext = context?.initValue()?.constant();
                    // The initial value is checked only when the text resolves to a StringType and
                    // the initializer is a single constant.
                    if (constantContext != null && type is StringType)
                    {
                        StringType stringType = type as StringType;

                        // 去掉单引号获取initial element
                        string text = constantContext.GetText();
                        // Only quoted literals are validated. Trim removes every leading and
                        // trailing single quote, so 'abc' becomes abc before the length and
                        // content check.
                        if (text.StartsWith("'") && text.EndsWith("'"))
                        {
                            stringType.InitialValue = new SimpleValue() { Value = text.Trim('\'') };
                            // Resolves to the StringType overload, because stringType is
                            // statically a StringType.
                            CheckIsValidInitValue(stringType, constantContext.Start);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks a union's own name with the same rules as enums and structs.
        /// </summary>
        public override void EnterUnionStatement([NotNull] UnionStatementContext context)
        {
            if (dut == null || errorList == null) return;

            if (context.identifier() != null)
            {
                IToken nameToken = context.identifier().Start;
                CheckDutNameMatched(nameToken);
                CheckIsKeyWord(nameToken);
                CheckTrailingUnderscores(nameToken);
                CheckMultipleUnderscores(nameToken);
                CheckIdLength(nameToken);
            }
        }

        /// <summary>
        /// Mirrors the struct member checks for names, named types, array dimensions and element
        /// types, but no initial value is inspected for union members.
        /// </summary>
        public override void EnterUnionMemberStatement([NotNull] UnionMemberStatementContext context)
        {
            if (dut == null || errorList == null) return;

            if (context.identifier() != null)
            {
                IToken nameToken = context.identifier().Start;
                CheckMemeberNameDuplicated(nameToken);
                CheckIsKeyWord(nameToken);
                CheckTrailingUnderscores(nameToken);
                CheckMultipleUnderscores(nameToken);
                CheckIdLength(nameToken);
            }

            if (context.type() != null)
            {
                if (context.type().typeIdentifier() != null)
                {
                    IToken startToken = context.type().typeIdentifier().Start;
                    IToken endToken = context.type().typeIdentifier().Stop;
                    string text = startToken.Text;
                    if (endToken.StopIndex >= startToken.StartIndex)
                    {
                        text = startToken.InputStream.GetText(new Interval(startToken.StartIndex, endToken.StopIndex));
                    }
                    VarTypeParser.TryGetVariableTableType(text, out BaseType type);
                    if (type is ElementaryType)
                    {
                        CheckIsSupportType(type as ElementaryType, startToken);
                    }
                    else if (type is DerivedType)
                    {
                        CheckIsSupportDerivedType(type as DerivedType, startToken);
                    }
                }
                else if (context.type().arrayType() != null)
                {
                    IToken startToken = context.type().arrayType().Start;
                    IToken endToken = context.type().arrayType().Stop;
                    string text = startToken.InputStream.GetText(new Interval(startToken.StartIndex, endToken.StopIndex));
                    CheckArraySubRange(context.type().arrayType());
                    if (context.type().arrayType().subrangeType().Count() > 3)
                    {
                        ErrorMessage errorMessage = new ErrorMessage();
                        errorMessage.Source = dut.Name;
                        errorMessage.SourceType = SourceType.Dut;
                        errorMessage.Description = language.GetString("PRG_E_Var_MaxArrayDimensionIsThree");
                        errorMessage.ErrorCode = "0500.1004";
                        errorMessage.Line = startToken.Line;
                        errorMessage.Column = startToken.Column;
                        errorMessage.Offset = startToken.StartIndex;
                        errorMessage.Length = text.Length;
                        errorList.Add(errorMessage);
                    }

                    if (context.type().arrayType().typeIdentifier() != null)
                    {
                        IToken typeStartToken = context.type().arrayType().typeIdentifier().Start;
                        IToken typeEndToken = context.type().arrayType().typeIdentifier().Stop;
                        string typeText = typeStartToken.Text;
                        if (typeEndToken.StopIndex >= typeStartToken.StartIndex)
                        {
                            typeText = typeStartToken.InputStream.GetText(new Interval(typeStartToken.StartIndex, typeEndToken.StopIndex));
                        }
                        VarTypeParser.TryGetVariableTableType(typeText, out BaseType type);
                        if (type is ElementaryType)
                        {
                            CheckIsSupportType(type as ElementaryType, typeStartToken);
                        }
                        else if (type is DerivedType)
                        {
                            CheckIsSupportDerivedType(type as DerivedType, typeStartToken);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts an enum value only if it converts to a 16-bit signed integer. If the constant
        /// fits no numeric form handled below, a format error (0500.0245) is raised. If a
        /// conversion throws, a range error (0500.0243) is raised instead. A valid value returns
        /// before any error is built.
        /// </summary>
        public void CheckValidEnumValue(ConstantContext constant)
        {
            if (dut == null || errorList == null) return;

            string description = language.GetString("PRG_E_DUT_NotValidFormat");
            string errorCode = "0500.0245";
            string sign = string.Empty;
            if (constant != null)
            {
                // The minus sign is applied only to the decimal form. Binary, octal and hex texts
                // are converted without it.
                if (constant.sign() != null && constant.sign().MINUS() != null)
                {
                    sign = "-";
                }

                if (constant.unsignedNumber() != null)
                {
                    if (constant.unsignedNumber().unsignedInteger() != null)
                    {
                        try
                        {
                            // For example, -32768 and 32767 convert and return, while 32768 throws
                            // OverflowException and is reported as out of range.
                            System.Convert.ToInt16(sign + constant.unsignedNumber().unsignedInteger().GetText());
                            return;
                        }
                        catch
                        {
                            description = language.GetString("PRG_E_DUT_EnumMemberValueRangeError");
                            errorCode = "0500.0243";
                        }
                    }
                }
                else if (constant.binary() != null)
                {
                    string text = constant.binary().BINARY().GetText();
                    // Drops the leading characters of the literal token so that only the digits
                    // reach Convert. The base-2 conversion then reads up to 16 bits as two's
                    // complement, so a 16-digit value with the top bit set gives a negative number
                    // rather than an error.
                    text = text.Substring(2);
                    try
                    {
                        // Any exception lands in the catch, including one for digits that Convert
                        // rejects, so such a literal is reported as out of range rather than as
                        // badly formatted.
                        System.Convert.ToInt16(text, 2);
                        return;
                    }
                    catch
                    {
                        description = language.GetString("PRG_E_DUT_EnumMemberValueRangeError");
                        errorCode = "0500.0243";
                    }
                }
                else if (constant.octal() != null)
                {
                    string text = constant.octal().OCTAL().GetText();
                    // Same as the binary case, but in base 8: the leading characters are dropped
                    // and the remaining digits are converted.
                    text = text.Substring(2);
                    try
                    {
                        System.Convert.ToInt16(text, 8);
                        return;
                    }
                    catch
                    {
                        description = language.GetString("PRG_E_DUT_EnumMemberValueRangeError");
                        errorCode = "0500.0243";
                    }
                }
                else if (constant.hex() != null)
                {
                    string text = constant.hex().HEX().GetText();
                    // Three leading characters are dropped here before the base-16 conversion. For
                    // example, four hex digits FFFF convert to -1 and pass, while five or more
                    // significant digits overflow.
                    text = text.Substring(3);
                    try
                    {
                        System.Convert.ToInt16(text, 16);
                        return;
                    }
                    catch
                    {
                        description = language.GetString("PRG_E_DUT_EnumMemberValueRangeError");
                        errorCode = "0500.0243";
                    }
                }

                // Reached only when no conversion succeeded. The error spans the full constant
                // text, sign included.
                IToken startToken = constant.Start;
                IToken endToken = constant.Stop;
                string text2 = constant.GetText();

                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.Description = description;
                errorMessage.ErrorCode = errorCode;
                errorMessage.Line = startToken.Line;
                errorMessage.Column = startToken.Column;
                errorMessage.Offset = startToken.StartIndex;
                errorMessage.Length = text2.Length;
                errorList.Add(errorMessage);
            }
        }

        /// <summary>
        /// Expands a bracketed array initializer list into individual values and compares their
        /// count with the number of elements the declared dimensions allow. Each constant is also
        /// checked against the element type when that type is elementary. Only too many values is
        /// reported; fewer are accepted.
        /// </summary>
        protected void CheckStructInitValue(StructInitValueContext structInitValue, ArrayTypeContext arrayType)
        {
            if (dut == null || errorList == null) return;

            if (arrayType == null)
            {
                return;
            }

            if (structInitValue?.structInitValueMember() != null)
            {
                StructInitValueMemberContext[] members = structInitValue.structInitValueMember();
                if (members != null && members.Any())
                {
                    List<string> initValues = new List<string>();

                    uint repeatCount = 0;
                    string repeatInitValue = "";

                    // The caller ensures the element type identifier exists before calling, so
                    // this text is the element type used to check each constant.
                    string typeName = arrayType.typeIdentifier().GetText();
                    VarTypeParser.TryGetVariableTableType(typeName, out BaseType type);

                    foreach (var member in members)
                    {
                        if (type is ElementaryType)
                        {
                            ElementaryType elementaryType = type as ElementaryType;

                            ConstantContext constantContext = member?.constant();
                            if (constantContext != null)
                            {
                                // The same type object is given each member's value in turn, so
                                // after the loop it holds the last member's constant.
                                elementaryType.InitialValue = new SimpleValue() { Value = constantContext.GetText() };
                                CheckIsValidInitValue(elementaryType, constantContext.Start);
                            }
                        }

                        // A member without a constant still counts, as an empty string, so nested
                        // initializers take up element slots too.
                        repeatInitValue = member?.constant()?.GetText() ?? "";
                        if (member.unsignedInteger() != null)
                        {
                            // A repeat count such as 3(0) adds three entries. A count of 0, or one
                            // that does not parse as uint, adds none.
                            if (uint.TryParse(member.unsignedInteger().GetText(), out repeatCount))
                            {
                                for (int i = 0; i < repeatCount; i++)
                                {
                                    initValues.Add(repeatInitValue);
                                }
                            }
                        }
                        else
                        {
                            initValues.Add(repeatInitValue);
                        }
                    }

                    // With no subranges there is nothing to compare against, so the count check is
                    // skipped.
                    if (arrayType.subrangeType().Count() > 0)
                    {
                        int expectedMemberCount = 1;
                        int min = 0;
                        int max = 0;
                        foreach (var signedIntegers in arrayType.subrangeType())
                        {
                            // Only dimensions whose two bounds both parse as int are multiplied
                            // in. Any other dimension contributes a factor of 1.
                            if (signedIntegers.signedInteger() != null
                                && signedIntegers.signedInteger().Length == 2
                                && int.TryParse(signedIntegers.signedInteger()[0].GetText(), out min)
                                && int.TryParse(signedIntegers.signedInteger()[1].GetText(), out max))
                            {
                                // Bounds are inclusive. For example, [0..2, 1..2] gives 3 * 2 = 6
                                // elements. If max is below min, size is zero or negative, so any
                                // non-empty initializer exceeds it.
                                int size = max - min + 1;
                                expectedMemberCount = expectedMemberCount * size;
                            }
                        }

                        // For example, ARRAY[0..1] OF INT := [3(0)] expands to three values
                        // against two elements, so one error spanning the whole initializer is
                        // raised.
                        if (initValues.Count > expectedMemberCount)
                        {
                            ErrorMessage errorMessage = new ErrorMessage();
                            errorMessage.Source = dut.Name;
                            errorMessage.SourceType = SourceType.Dut;
                            errorMessage.Description = language.GetString("PRG_E_Var_ExceedArrayRangeBound");
                            errorMessage.ErrorCode = "0500.1003";
                            errorMessage.Line = structInitValue.Start.Line;
                            errorMessage.Column = structInitValue.Start.Column;
                            errorMessage.Offset = structInitValue.Start.StartIndex;
                            errorMessage.Length = structInitValue.GetText().Length;
                            errorList.Add(errorMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports a string type whose length is missing, does not parse as int, or falls outside
        /// StringTypeLengthRange. A plain STRING with no bracketed length is therefore reported.
        /// Subclasses may override this rule.
        /// </summary>
        protected virtual void CheckStringTypeLength(StringTypeContext stringType)
        {
            if (dut == null || errorList == null) return;

            var strLength = stringType.unsignedInteger()?.NUM_INT()?.Symbol?.Text;

            // The range is inclusive at both ends. With a lower bound of 1, STRING[0] is reported
            // and STRING[1] passes.
            if (string.IsNullOrEmpty(strLength)
                || !int.TryParse(strLength, out int length)
                || (StringTypeLengthRange != null && (length < StringTypeLengthRange.LowerBound || length > StringTypeLengthRange.UpperBound)))
            {
                IToken startToken = stringType.Start;
                IToken endToken = stringType.Stop;
                // The error spans the full string type text, including its bracketed length.
                string text = startToken.InputStream.GetText(new Interval(startToken.StartIndex, endToken.StopIndex));

                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.Description = language.GetString("COM_E_SDO_INVALID_DATA_LENGTH");
                errorMessage.ErrorCode = "0500.1004";
                errorMessage.Line = startToken.Line;
                errorMessage.Column = startToken.Column;
                errorMessage.Offset = startToken.StartIndex;
                errorMessage.Length = text.Length;
                errorList.Add(errorMessage);
            }
        }

        /// <summary>
        /// Reports an elementary type whose DataType is missing from TypeList. String types are
        /// never reported here, whatever TypeList holds.
        /// </summary>
        private void CheckIsSupportType(ElementaryType type, IToken token)
        {
            if (dut == null || errorList == null) return;

            bool isSupport = TypeList.OfType<ElementaryType>()?.Any(x => x.DataType == type.DataType) == true;
            if (!isSupport && !(type is StringType))
            {
                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.Description = language.GetString("PRG_E_Var_TypeIsNotSupported") + ": " + type.ToString();
                errorMessage.ErrorCode = "0500.1001";
                errorMessage.Line = token.Line;
                errorMessage.Column = token.Column;
                errorMessage.Offset = token.StartIndex;
                errorMessage.Length = token.Text.Length;
                errorList.Add(errorMessage);
            }
        }

        /// <summary>
        /// Holds the first occurrence of each name and reports every later one. The comparison is
        /// case-sensitive, so A and a are treated as different members.
        /// </summary>
        private void CheckMemeberNameDuplicated(IToken memberToken)
        {
            if (dut == null || errorList == null) return;

            string text = memberToken.Text;
            if (memberList.Contains(text))
            {
                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.Description = language.GetString("PRG_E_DUT_DuplicateMember") + ": " + text;
                errorMessage.ErrorCode = "0500.0244";
                errorMessage.Line = memberToken.Line;
                errorMessage.Column = memberToken.Column;
                errorMessage.Offset = memberToken.StartIndex;
                errorMessage.Length = memberToken.Text.Length;
                errorList.Add(errorMessage);
            }
            else
            {
                memberList.Add(text);
            }
        }

        /// <summary>
        /// The limit itself lives in IdentifierPattern. Only the pass or fail result is used here.
        /// </summary>
        private void CheckIdLength(IToken nameToken)
        {
            if (dut == null || errorList == null) return;

            string text = nameToken.Text;
            if (!IdentifierPattern.IsLengthUnderLimit(text))
            {
                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.Description = language.GetString("PRG_E_IdentifierTooLong") + ": " + text;
                errorMessage.ErrorCode = "0500.0330";
                errorMessage.Line = nameToken.Line;
                errorMessage.Column = nameToken.Column;
                errorMessage.Offset = nameToken.StartIndex;
                errorMessage.Length = nameToken.Text.Length;
                errorList.Add(errorMessage);
            }
        }

        /// <summary>
        /// Any run of two or more underscores anywhere in the name triggers this, for example A__B,
        /// and ___ is reported once.
        /// </summary>
        private void CheckMultipleUnderscores(IToken nameToken)
        {
            if (dut == null || errorList == null) return;

            string text = nameToken.Text;
            if (text.Contains("__"))
            {
                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.Description = language.GetString("PRG_E_IdentifierWithMultipleUnderscoresIsNotAllowed") + ": " + text;
                errorMessage.ErrorCode = "0500.0329";
                errorMessage.Line = nameToken.Line;
                errorMessage.Column = nameToken.Column;
                errorMessage.Offset = nameToken.StartIndex;
                errorMessage.Length = nameToken.Text.Length;
                errorList.Add(errorMessage);
            }
        }

        /// <summary>
        /// Only the final character is tested. The token is expected to be non-empty, because Last
        /// throws on an empty string.
        /// </summary>
        private void CheckTrailingUnderscores(IToken nameToken)
        {
            if (dut == null || errorList == null) return;

            string text = nameToken.Text;
            if (text.Last() == '_')
            {
                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.Description = language.GetString("PRG_E_IdentifierWithTrailingUnderscoreIsNotAllowed") + ": " + text;
                errorMessage.ErrorCode = "0500.0328";
                errorMessage.Line = nameToken.Line;
                errorMessage.Column = nameToken.Column;
                errorMessage.Offset = nameToken.StartIndex;
                errorMessage.Length = nameToken.Text.Length;
                errorList.Add(errorMessage);
            }
        }

        /// <summary>
        /// Whether a name is reserved is decided entirely by KeyWordManager.IsDutKeyword.
        /// </summary>
        private void CheckIsKeyWord(IToken nameToken)
        {
            if (dut == null || errorList == null) return;

            string text = nameToken.Text;
            if (KeyWordManager.IsDutKeyword(text))
            {
                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.Description = language.GetString("PRG_E_KeyWordIsNotAllowed") + ": " + text;
                errorMessage.ErrorCode = "0500.0331";
                errorMessage.Line = nameToken.Line;
                errorMessage.Column = nameToken.Column;
                errorMessage.Offset = nameToken.StartIndex;
                errorMessage.Length = nameToken.Text.Length;
                errorList.Add(errorMessage);
            }
        }

        /// <summary>
        /// The name in the source must match the DUT's own Name, compared with EqualsIgnoreCase.
        /// The message template is formatted with the expected name and followed by the text
        /// actually found.
        /// </summary>
        private void CheckDutNameMatched(IToken nameToken)
        {
            if (dut == null || errorList == null) return;

            string text = nameToken.Text;
            if (!dut.Name.EqualsIgnoreCase(text))
            {
                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.ErrorCode = "0500.0241";
                errorMessage.Description = string.Format(language.GetString("PRG_E_DUT_DutNodeNameSyncError"), dut.Name) + ": " + text;
                errorMessage.Line = nameToken.Line;
                errorMessage.Column = nameToken.Column;
                errorMessage.Offset = nameToken.StartIndex;
                errorMessage.Length = nameToken.Text.Length;
                errorList.Add(errorMessage);
            }
        }

        /// <summary>
        /// Reports an enum base type not listed in enumSupportTypes. With the list as initialized,
        /// only INT passes, in any letter case.
        /// </summary>
        protected void CheckEnumTypeMatched(IToken nameToken)
        {
            if (dut == null || errorList == null) return;

            string enumType = nameToken.Text;
            if (!enumSupportTypes.Any(x => x.EqualsIgnoreCase(enumType)))
            {
                ErrorMessage errorMessage = new ErrorMessage();
                errorMessage.Source = dut.Name;
                errorMessage.SourceType = SourceType.Dut;
                errorMessage.Description = language.GetString("PRG_E_EnumTypeNotAllowed") + ": " + enumType;
                errorMessage.ErrorCode = "0500.0233";
                errorMessage.Line = nameToken.Line;
                errorMessage.Column = nameToken.Column;
                errorMessage.Offset = nameToken.StartIndex;
                errorMessage.Length = nameToken.Text.Length;
                errorList.Add(errorMessage);
            }
        }

        /// <summary>
        /// Only types found in TypeList are validated. Unsupported types are already reported by
        /// CheckIsSupportType, so the same token does not also get an initial-value error. The
        /// error length is the initial value's text length, not the token's.
        /// </summary>
        protected virtual void CheckIsValidInitValue(ElementaryType elementaryType, IToken token)
        {
            if (dut == null || errorList == null) return;

            bool isSupport = TypeList.OfType<ElementaryType>()?.Any(x => x.DataType == elementaryType.DataType) == true;
            if (isSupport)
            {
                if (VarInitialValueChecker?.IsValidInitialValue(elementaryType) != true)
                {
                    string initValue = (elementaryType.InitialValue as SimpleValue)?.Value ?? string.Empty;
                    ErrorMessage errorMessage = new ErrorMessage();
                    errorMessage.Source = dut.Name;
                    errorMessage.SourceType = SourceType.Dut;
                    errorMessage.Description = language.GetString("PRG_E_Var_InitialValueIsNotValid") + ": " + elementaryType.ToString() + " := " + initValue;
                    errorMessage.ErrorCode = "0500.1009";
                    errorMessage.Line = token.Line;
                    errorMessage.Column = token.Column;
                    errorMessage.Offset = token.StartIndex;
                    errorMessage.Length = initValue.Length;
                    errorList.Add(errorMessage);
                }
            }
        }

        /// <summary>
        /// Same flow as the ElementaryType overload, but chosen for string-typed members, so a
        /// subclass can override string validation on its own. Validation runs only when the
        /// string's DataType is listed in TypeList.
        /// </summary>
        protected virtual void CheckIsValidInitValue(StringType stringType, IToken token)
        {
            if (dut == null || errorList == null) return;

            bool isSupport = TypeList.OfType<ElementaryType>()?.Any(x => x.DataType == stringType.DataType) == true;
            if (isSupport)
            {
                if (VarInitialValueChecker?.IsValidInitialValue(stringType) != true)
                {
                    string initValue = (stringType.InitialValue as SimpleValue)?.Value ?? string.Empty;
                    ErrorMessage errorMessage = new ErrorMessage();
                    errorMessage.Source = dut.Name;
                    errorMessage.SourceType = SourceType.Dut;
                    errorMessage.Description = language.GetString("PRG_E_Var_InitialValueIsNotValid") + ": " + stringType.ToString() + " := " + initValue;
                    errorMessage.ErrorCode = "0500.1009";
                    errorMessage.Line = token.Line;
                    errorMessage.Column = token.Column;
                    errorMessage.Offset = token.StartIndex;
                    errorMessage.Length = initValue.Length;
                    errorList.Add(errorMessage);
                }
            }
        }

        protected virtual void CheckIsValidInitValue(ArrayType arrayType, IToken token)
        {
            if (dut == null || errorList == null) return;

            bool isSupport = (arrayType.BaseType is ElementaryType)
                && (TypeList.OfType<ElementaryType>()?.Any(x => x.DataType == (arrayType.BaseType as ElementaryType).DataType) == true);
            if (isSupport)
            {
                if (VarInitialValueChecker?.IsValidInitialValue(arrayType) != true)
                {
                    ErrorMessage errorMessage = new ErrorMessage();
                    errorMessage.Source = dut.Name;
                    errorMessage.SourceType = SourceType.Dut;
                    errorMessage.Description = language.GetString("PRG_E_Var_InitialValueIsNotValid") + ": " + arrayType.ToString() + " := " + token.Text;
                    errorMessage.ErrorCode = "0500.1009";
                    errorMessage.Line = token.Line;
                    errorMessage.Column = token.Column;
                    errorMessage.Offset = token.StartIndex;
                    errorMessage.Length = token.Text.Length;
                    errorList.Add(errorMessage);
                }
            }
        }

        /// <summary>
        /// Must be called before each walk. It binds the DUT and the caller's error list that every
        /// check requires, and it clears the member names so duplicates are not carried over from a
        /// previous DUT. The error list is kept as given and is not cleared.
        /// </summary>
        public void ResetBeforeWalk(DataType dut, List<ErrorMessage> errorList)
        {
            this.dut = dut;
            this.errorList = errorList;
            this.memberList.Clear();
        }

        /// <summary>
        /// Subclass rule for the bounds of each array dimension. It runs for struct and union array
        /// members before the dimension count check.
        /// </summary>
        protected abstract void CheckArraySubRange(ArrayTypeContext arrayType);

        /// <summary>
        /// Subclass rule for member or element types that resolve to a DerivedType rather than an
        /// elementary type.
        /// </summary>
        protected abstract void CheckIsSupportDerivedType(DerivedType type, IToken token);
    }
}
