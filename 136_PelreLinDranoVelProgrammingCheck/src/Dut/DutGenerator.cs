/*
 * Builds the base type of a DUT declaration from its parse tree as a listener, by creating one
 * struct, union or enum on entry, filling it from each member callback and assigning it to the
 * DataType on exit. The type being built sits in a field shared between these callbacks, so a
 * walker must call Enter before any member callback and Exit after the last one. Member types are
 * resolved through the VarTypeParser from their exact source text. Trailing comments come from the
 * token stream, and enum items left without a value are numbered once the whole list is known.
 */
using Antlr4.Runtime.Misc;
using PelreLin.DranoVel.Tag.Parser;
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System.Linq;
using Antlr4.Runtime;
using PelreLin.DranoVel.Programming.Checker.Tag;

namespace PelreLin.DranoVel.Programming.Checker.Dut
{
    public class DutGenerator : DutBaseListener
    {
        private VarTypeParser typeParser;
        private VarInitialValueChecker varInitialValueChecker;
        /// <summary>
        /// Gives access to hidden-channel tokens for reading trailing comments; when it is null,
        /// members get an empty comment.
        /// </summary>
        private CommonTokenStream tokens;
        /// <summary>
        /// Receives the finished struct, union or enum as its BaseType in the matching Exit
        /// callback.
        /// </summary>
        private DataType dut;
        /// <summary>
        /// These three hold the type under construction between its Enter and Exit callbacks;
        /// member callbacks dereference them, so they rely on the matching Enter having run first.
        /// </summary>
        private EnumType enumType;
        private StructType structType;
        private UnionType unionType;

        public DutGenerator(DataType dut, VarTypeParser typeParser, VarInitialValueChecker varInitialValueChecker, CommonTokenStream tokens)
        {
            this.dut = dut;
            this.typeParser = typeParser;
            this.varInitialValueChecker = varInitialValueChecker;
            this.tokens = tokens;
        }

        public override void EnterStructStatement([NotNull] DutParser.StructStatementContext context)
        {
            this.structType = new StructType();
        }

        public override void EnterStructMemberStatement([NotNull] DutParser.StructMemberStatementContext context)
        {
            BaseType type;
            string identifier = context.identifier().GetText();
            IToken startToken = context.type().Start;
            IToken stopToken = context.type().Stop;
            int tokenSemi = context.SEMI().Symbol.TokenIndex;
            // The type text is cut from the raw input between the first and last character of the
            // type rule, so spacing stays as written, e.g. "ARRAY [0..9] OF INT" rather than the
            // joined token text without spaces.
            string varType = startToken.InputStream.GetText(new Interval(startToken.StartIndex, stopToken.StopIndex));
            // The success flag is ignored, so type is whatever the out parameter holds when the
            // lookup fails.
            typeParser.TryGetVariableTableType(varType, out type);
            // Looks on channel 2 for hidden tokens directly after this member's semicolon, which
            // picks up a comment written on the same line after the declaration.
            IList<IToken> commentList = tokens?.GetHiddenTokensToRight(tokenSemi, 2);
            string comment = string.Empty;
            if (commentList != null && commentList.Count > 0)
            {
                var token = commentList.FirstOrDefault();
                if (token.Type == DutLexer.LINE_COMMENT)
                {
                    comment = token.Text.TrimStart('/').Trim();
                } 
                else if (token.Type == DutLexer.BRACES_COMMENT)
                {
                    comment = token.Text.Replace("(*", string.Empty).Replace("*)", string.Empty).Trim();
                }
                else if (token.Type == DutLexer.BLOCK_COMMENT)
                {
                    comment = token.Text.Replace("/*", string.Empty).Replace("*/", string.Empty).Trim();
                }

                comment = commentList.FirstOrDefault().Text;
            }

            // Every struct member is recorded with VAR_GLOBAL scope.
            Variable variable = new Variable(identifier, type, VarScope.VAR_GLOBAL) { Comment = comment };
            string value = string.Empty;
            // A simple constant is tried first, then a structured initialiser; with neither,
            // InitialValue is left unset.
            if (context?.initValue()?.constant() != null)
            {
                value = context.initValue().constant().GetText();

                // For string members the enclosing single quotes are removed, so 'abc' is stored
                // as abc.
                if (variable.DataType is StringType)
                    value = value.Trim(new[] { '\'' });

                variable.InitialValue = InitialValueParser.SetInitialValue(value);
            }
            else if (context?.initValue()?.structInitValue() != null)
            {
                value = context.initValue().structInitValue().GetText();
                variable.InitialValue = InitialValueParser.SetInitialValue(value);
            }

            structType.AddVariable(variable);

        }

        public override void ExitStructStatement([NotNull] DutParser.StructStatementContext context)
        {
            dut.BaseType = structType;
        }

        public override void EnterUnionStatement([NotNull] DutParser.UnionStatementContext context)
        {
            unionType = new UnionType();
        }

        public override void EnterUnionMemberStatement([NotNull] DutParser.UnionMemberStatementContext context)
        {
            BaseType type;
            string identifier = context.identifier().GetText();
            IToken startToken = context.type().Start;
            IToken stopToken = context.type().Stop;
            int tokenSemi = context.SEMI().Symbol.TokenIndex;
            // Type text and comment are read the same way as for struct members.
            string varType = startToken.InputStream.GetText(new Interval(startToken.StartIndex, stopToken.StopIndex));
            typeParser.TryGetVariableTableType(varType, out type);

            IList<IToken> commentList = tokens?.GetHiddenTokensToRight(tokenSemi, 2);
            var comment = string.Empty;
            if (commentList != null && commentList.Count > 0)
            {
                var token = commentList.FirstOrDefault();
                if (token.Type == DutLexer.LINE_COMMENT)
                {
                    comment = token.Text.TrimStart('/').Trim();
                }
                else if (token.Type == DutLexer.BRACES_COMMENT)
                {
                    comment = token.Text.Replace("(*", string.Empty).Replace("*)", string.Empty).Trim();
                }
                else if (token.Type == DutLexer.BLOCK_COMMENT)
                {
                    comment = token.Text.Replace("/*", string.Empty).Replace("*/", string.Empty).Trim();
                }

                comment = commentList.FirstOrDefault().Text;
            }

            Variable variable = new Variable(identifier, type, VarScope.VAR_GLOBAL) { Comment = comment };
            string value = string.Empty;
            if (context?.initValue()?.constant() != null)
            {
                value = context.initValue().constant().GetText();
                // No quote trimming is done on this path, so a string constant is passed on with
                // its quotes.
                variable.InitialValue = InitialValueParser.SetInitialValue(value);
            }
            else if (context?.initValue()?.structInitValue() != null)
            {
                value = context.initValue().structInitValue().GetText();
                variable.InitialValue = InitialValueParser.SetInitialValue(value);
            }

            unionType.AddVariable(variable);

            // Records where the member name starts (column, line and character index), adding it
            // to MemberTokens in the same order as the variables.
            var member = context.identifier().Start;
            var stMember = new Programming.Utility.SyntaxToken.StToken(identifier, member.Column, member.Line, member.StartIndex);
            unionType.MemberTokens.Add(stMember);
        }

        public override void ExitUnionStatement([NotNull] DutParser.UnionStatementContext context)
        {
            dut.BaseType = unionType;
        }

        public override void EnterEnumStatement([NotNull] DutParser.EnumStatementContext context)
        {
            enumType = new EnumType();
        }

        public override void EnterEnumMemberStatement([NotNull] DutParser.EnumMemberStatementContext context)
        {
            var enumValue = new EnumValue(context.identifier().GetText());
            // Without an explicit value ItemValue stays null here and is filled in by
            // SetUpNoneAssignEnumValue on exit.
            if (context.constant() != null)
                enumValue.ItemValue = GetEnumValue(context.constant());

            enumType.AddValue(enumValue);
        }

        /// <summary>
        /// Turns an enum constant into a number; Convert.ToInt16 limits results to -32768..32767
        /// and throws OverflowException outside it.
        /// </summary>
        private int GetEnumValue(DutParser.ConstantContext constant)
        {
            string sign = string.Empty;

            // The minus sign is only prepended in the decimal branch below.
            if (constant.sign() != null && constant.sign().MINUS() != null)
                sign = "-";

            if (constant.unsignedNumber() != null)
            {
                if (constant.unsignedNumber().unsignedInteger() != null)
                {
                    // Decimal text with its sign, e.g. "-3" gives -3.
                    return Convert.ToInt16(sign + constant.unsignedNumber().unsignedInteger().GetText());
                }
            }
            else
            {
                if (constant.binary() != null)
                {
                    // The two-character prefix is cut off before parsing in base 2, e.g. "2#101"
                    // becomes "101", which is 5.
                    return Convert.ToInt16(constant.binary().BINARY().GetText().Substring(2), 2);
                }
                else if (constant.octal() != null)
                {
                    // Same for base 8, e.g. "8#17" becomes "17", which is 15.
                    return Convert.ToInt16(constant.octal().OCTAL().GetText().Substring(2), 8);
                }
                else if (constant.hex() != null)
                {
                    // The three-character prefix is cut off before parsing in base 16, e.g.
                    // "16#FF" becomes "FF", which is 255.
                    return Convert.ToInt16(constant.hex().HEX().GetText().Substring(3), 16);
                }
            }

            // Any other constant form, including a non-integer unsigned number, yields 0.
            return 0;
        }

        public override void ExitEnumStatement([NotNull] DutParser.EnumStatementContext context)
        {
            // Unassigned items must be numbered before the enum is published.
            SetUpNoneAssignEnumValue(enumType);
            dut.BaseType = enumType;
        }

        /// <summary>
        /// 判断方式如下:
        /// <para>1. 当前是否定义了赋值 </para>
        /// <para>2. 如果没定义赋值则设置上一个数字 + 1 </para>
        /// </summary>
        private void SetUpNoneAssignEnumValue(EnumType enumType)
        {
            // Walks items in order, counting on from the last explicit value; e.g. A, B := 5, C
            // gives A = 0, B = 5, C = 6.
            var prevItemValue = (short)0;
            foreach (EnumValue item in enumType.EnumBody)
            {
                if (!item.ItemValue.HasValue)
                {
                    item.ItemValue = prevItemValue;
                }
                else
                {
                    prevItemValue = (short) item.ItemValue.Value;
                }

                // The counter is bumped after both branches so the next unassigned item follows
                // whichever value was just used.
                prevItemValue++;
            }
        }


    }
}
