/*
 * Semantic checks on data-unit-type declarations, with each problem added to errorList as an
 * ErrorMessage that carries the token's line, column, offset and length. A derived type must name
 * an existing DUT or a function-block type. Array subranges must use unsigned integer bounds from
 * 0 to 65535, and the lower bound must be zero. Every check does nothing when dut or errorList is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

namespace PelreLin.DranoVel.Programming.Checker.Dut
{
    public class AsDutSemanticAnalyzer: DutSemanticAnalyzerBase
    {
        public AsDutSemanticAnalyzer(KeyWordManager keyWordManager, IEnumerable<BaseType> typeList, DranoVel.Tag.Parser.VarTypeParser varTypeParser, Range stringTypeLengthRange) 
            :base(keyWordManager, typeList, varTypeParser, stringTypeLengthRange)
        {}

        /// <summary>
        /// Reports error 0500.1002 when the type name is neither a DUT in the project nor a
        /// function-block derived type.
        /// </summary>
        protected override void CheckIsSupportDerivedType(DerivedType type, IToken token)
        {
            if(this.dut == null || this.errorList == null)
            {
                return;
            }

            if (!Project.IsDutExist(type.Name) && !Project.IsFbDerivedType(type))
            {
                this.errorList.Add(new ErrorMessage()
                {
                    Source = this.dut.Name,
                    SourceType = SourceType.Dut,
                    Description = this.language.GetString("PRG_E_Var_TypeIsNotDefined") + ": " + type.Name,
                    ErrorCode = "0500.1002",
                    Line = token.Line,
                    Column = token.Column,
                    Offset = token.StartIndex,
                    Length = token.Text.Length
                });
            }
        }

        protected override void CheckArraySubRange(DutParser.ArrayTypeContext arrayType)
        {
            if(this.dut == null || this.errorList == null)
            {
                return;
            }
            
            if (arrayType == null)
             {
                return;
            }
            // In each subrange, signedInteger()[0] is the lower bound and [1] is the upper bound.
            // For ARRAY[1..10] the lower bound parses to 1, so error 0500.1000 is added. A lower
            // bound that fails validation has already been reported by
            // TryGetValidUnsignedIntValue, so the zero-start check is skipped for it.
            foreach (DutParser.SubrangeTypeContext subRange in arrayType.subrangeType())
            {
                int lowLimit = 0;
                DutParser.SignedIntegerContext lowLimitContext = subRange.signedInteger()[0];
                if (this.TryGetValidUnsignedIntValue(lowLimitContext, out lowLimit, 0))
                {
                    if (lowLimit != 0)
                    {
                        this.errorList.Add(new ErrorMessage()
                        {
                            Source = this.dut.Name,
                            SourceType = SourceType.Dut,
                            Description = this.language.GetString("PRG_E_Var_ArrayIndexMustStartFromZero"),
                            ErrorCode = "0500.1000",
                            Line = lowLimitContext.Start.Line,
                            Column = lowLimitContext.Start.Column,
                            Offset = lowLimitContext.Start.StartIndex,
                            Length = lowLimitContext.GetText().Length
                        });
                    }
                }

                int upLimit = 0;
                DutParser.SignedIntegerContext upLimitContext = subRange.signedInteger()[1];
                // The upper bound is only validated for format and range here.
                // TryGetValidUnsignedIntValue records any error itself.
                this.TryGetValidUnsignedIntValue(upLimitContext, out upLimit, 0);
            }
        }

        /// <summary>
        /// Returns true only for an unsigned integer literal that fits 0..65535 and is at least
        /// lowLimit. The error chosen starts as a format error (0500.0245). A leading sign such as
        /// "-1" or "+5" switches it to the range error 0500.1003. A value below lowLimit gives
        /// 0500.1011. A null context gives false with value 0 and adds no error.
        /// </summary>
        protected bool TryGetValidUnsignedIntValue(DutParser.SignedIntegerContext signedInteger, out int value, int lowLimit = 0)
        {
            bool isValid = false;
            value = 0;

            if(this.dut == null || this.errorList == null)
            {
                return false;
            }
           
            string errorMessage = this.language.GetString("PRG_E_DUT_NotValidFormat");
            string errorCode = "0500.0245";
            if (signedInteger != null)
            {
                if (signedInteger.sign() != null) //Not support Minus and Plus
                {
                    errorMessage = this.language.GetString("PRG_E_Var_ExceedArrayRangeBound")
                        + ": 0 ~ 65535";
                    errorCode = "0500.1003";
                }
                else if (signedInteger.NUM_INT() != null) //valid signed integer
                {
                    try
                    {
                        // Convert.ToUInt16 throws on values such as 70000 (overflow) and on
                        // non-numeric text. Both cases land in the catch block and become the
                        // range error.
                        value = Convert.ToUInt16(signedInteger.NUM_INT().GetText());
                        if (value < lowLimit)
                        {
                            errorMessage = this.language.GetString("PRG_E_Var_LessThanArrayLowerBound");
                            errorCode = "0500.1011";
                        }
                        else
                        {
                            isValid = true;
                        }
                    }
                    catch
                    {
                        errorMessage = this.language.GetString("PRG_E_Var_ExceedArrayRangeBound")
                            + ": 0 ~ 65535";
                        errorCode = "0500.1003";
                    }
                }

                if (!isValid)
                {
                    // The error spans the whole literal text, starting from its first token.
                    var start = signedInteger.Start;
                    var stop = signedInteger.Stop;
                    string text = signedInteger.GetText();

                    this.errorList.Add(new ErrorMessage()
                    {
                        Source = this.dut.Name,
                        SourceType = SourceType.Dut,
                        Description = errorMessage,
                        ErrorCode = errorCode,
                        Line = start.Line,
                        Column = start.Column,
                        Offset = start.StartIndex,
                        Length = text.Length
                    });
                }
            }
            else
            {
                value = 0;
            }
            return isValid;
        }
    }
}
