/*
 * Reads every numbered ProxiedParam entry of one EDS section into ProxiedParamN objects and
 * appends them to a caller-supplied list. Entry names are filtered by a regex, and each number is
 * turned back into a key. The value is read through the shared _edsIni reader and split by
 * EdsConvert.GetFieldList into positional fields. Each field is converted by an EdsConvert helper
 * in a fixed order, because the data-type field decides how the size, minimum, maximum and default
 * fields are read. Any matching ProxiedEnumN and ProxiedFixedN entries are then attached to the
 * same object, and the first bad field ends the whole call with a failure naming the section and
 * key.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EdsEnum = SolsaVel.DescriptionFile.Structure.EDS.Enum;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        /// <summary>
        ///     取得被代理參數
        /// </summary>
        /// <param name="section">Section名稱</param>
        /// <param name="entrys">Entry清單</param>
        /// <param name="parameterList">參數清單</param>
        private static MyResult GetParametersProxiedParam(string section, IList<string> entrys, List<IParamNBase> parameterList)
        {
            // Keeps only entry names that start with ProxiedParam followed by digits and extracts
            // that digit run. The pattern is not anchored at the end, so a name like
            // "ProxiedParam3x" also yields "3". Order follows entrys, and a name listed twice
            // yields two parameters.
            List<string> numberList = entrys
                .Where(x => {
                    Match rm = Regex.Match(x, @"^ProxiedParam([\d]+)");
                    // A successful match of this pattern always has two groups, the whole match
                    // plus the digits, so this test reduces to rm.Success.
                    return !rm.Success || rm.Groups.Count != 2 ? false : true;
                })
                .Select(y => Regex.Match(y, @"^ProxiedParam([\d]+)").Groups[1].Value)
                .ToList();
            // Reused for the ProxiedParam, ProxiedEnum and ProxiedFixed keys of each number, so
            // every failure message names the key being read at that moment.
            string strKey = null;
            foreach (string strNumber in numberList)
            {
                // Only digits reach here, but a run larger than uint.MaxValue makes uint.Parse
                // throw an exception instead of returning a failure result.
                uint uiNumber = uint.Parse(strNumber);
                // The key is rebuilt from the parsed number, so leading zeros are dropped: an
                // entry named "ProxiedParam007" is read back as "ProxiedParam7".
                strKey = $"ProxiedParam{uiNumber}";
                //--------------------------------------------------
                //取得資料
                var entryList = EdsConvert.GetFieldList(_edsIni.ReadString(section, strKey, string.Empty));
                // Fields 0 through 11 are mandatory positions. Fields 12 to 23 are optional, and
                // each is read only when the list is long enough to hold it.
                if (entryList.Count < 12)
                {
                    // Returning here leaves parameters from earlier numbers already in
                    // parameterList, while the current one is never added.
                    return MyResult.Failure($"[{section}] - {strKey} - This required field size is less than 12.");
                }
                ProxiedParamN param = new ProxiedParamN(uiNumber);
                //--------------------------------------------------
                //取得各欄位的值
                //讀取保留位元
                MyResult<Byte> Result = EdsConvert.ToEdsUsint(entryList[0], Byte.MinValue, Byte.MaxValue);
                // Unlike the other numeric fields, an unreadable Reserved value does not fail the
                // parse; it becomes 0.
                if (!Result.Result) 
                {
                    param.Reserved = 0x00;
                }
                else
                {
                    param.Reserved = Result.ReturnValue;
                }

                //取得Link Path Size
                if (!string.IsNullOrWhiteSpace(entryList[1]))
                {
                    // A blank Link Path Size leaves the property at its initial value. A non-blank
                    // value must fit a byte (0–255), or the call fails.
                    Result = EdsConvert.ToEdsUsint(entryList[1], Byte.MinValue, Byte.MaxValue);
                    if (!Result.Result)
                    {
                        return MyResult.Failure($"[{section}] - {strKey} - {Result.ErrorMessage}");
                    }
                    param.LinkPathSize = Result.ReturnValue;
                }
                //--------------------
                //取得Link Path
                if (!string.IsNullOrWhiteSpace(entryList[2]))
                {
                    // The link path text is stored as written, without conversion or any check
                    // against LinkPathSize.
                    param.LinkPath = entryList[2];
                }
                //--------------------
                //取得Descriptor
                if (string.IsNullOrWhiteSpace(entryList[3]))
                {
                    // A blank descriptor means 0x0000; otherwise the field must parse as a 16-bit
                    // word.
                    param.Descriptor = 0x0000;
                }
                else
                {
                    MyResult<UInt16> ResultWord = EdsConvert.ToEdsWord(entryList[3], 0x0000, 0xFFFF);
                    if (!ResultWord.Result)
                    {
                        return MyResult.Failure($"[{section}] - {strKey} - {ResultWord.ErrorMessage}");
                    }
                    param.Descriptor = ResultWord.ReturnValue;
                }
                //--------------------
                //取得資料型態
                if (string.IsNullOrWhiteSpace(entryList[4]))
                {
                    // A blank data type defaults to WORD.
                    param.DataType = DataType.WORD;
                }
                else
                {
                    Result = EdsConvert.ToEdsUsint(entryList[4], Byte.MinValue, Byte.MaxValue);
                    if (!Result.Result)
                    {
                        return MyResult.Failure($"[{section}] - {strKey} - {Result.ErrorMessage}");
                    }
                    // Any byte value is cast straight to the DataType enum, so a code with no
                    // named member is kept as that raw number.
                    param.DataType = (DataType)Result.ReturnValue;
                }
                //--------------------
                //取得資料長度
                Result = EdsConvert.ToDataTypeSize(entryList[5], param.DataType);
                if (!Result.Result)
                {
                    return MyResult.Failure($"[{section}] - {strKey} - {Result.ErrorMessage}");
                }
                param.DataSize = Result.ReturnValue;
                //--------------------
                //取得參數名稱
                MyResult<string> ResultString;
                // Name, units and help string (fields 6–8) all go through ToEdsString, and a
                // failure in any of them ends the call.
                ResultString = EdsConvert.ToEdsString(entryList[6]);
                if (!ResultString.Result)
                {
                    return MyResult.Failure($"[{section}] - {strKey} - {ResultString.ErrorMessage}");
                }
                param.ParameterName = ResultString.ReturnValue;
                //--------------------
                //取得進位單位
                ResultString = EdsConvert.ToEdsString(entryList[7]);
                if (!ResultString.Result)
                {
                    return MyResult.Failure($"[{section}] - {strKey} - {ResultString.ErrorMessage}");
                }
                param.UnitsString = ResultString.ReturnValue;
                //--------------------
                //取得說明字串
                ResultString = EdsConvert.ToEdsString(entryList[8]);
                if (!ResultString.Result)
                {
                    return MyResult.Failure($"[{section}] - {strKey} - {ResultString.ErrorMessage}");
                }
                param.HelpString = ResultString.ReturnValue;
                //--------------------
                //取得最小值
                var MinValueHandle = EdsConvert.GetMinValue(param.DataType, entryList[9], out string MinValueErrMsg);
                if (!string.IsNullOrWhiteSpace(MinValueErrMsg))
                {
                    return MyResult.Failure($"[{section}] - {strKey} - {MinValueErrMsg}");
                }
                param.MinimumValue = MinValueHandle;
                //--------------------
                //取得最大值
                var MaxValueHandle = EdsConvert.GetMaxValue(param.DataType, entryList[10], out string MaxValueErrMsg);
                if (!string.IsNullOrWhiteSpace(MaxValueErrMsg))
                {
                    return MyResult.Failure($"[{section}] - {strKey} - {MaxValueErrMsg}");
                }
                param.MaximumValue = MaxValueHandle;
                //--------------------
                //取得預設值
                var ValueHandle = EdsConvert.GetValueInstance(param.DataType, entryList[11], out string ValueErrMsg);
                if (!string.IsNullOrWhiteSpace(ValueErrMsg))
                {
                    return MyResult.Failure($"[{section}] - {strKey} - {ValueErrMsg}");
                }
                param.DefaultValue = ValueHandle;
                //--------------------
                //取得Scaling Multiplier
                if (entryList.Count >= 13)
                {
                    // Scaling multiplier, divisor and base, and the four link fields after them,
                    // are parsed as 16-bit unsigned values (0–65535). A blank field leaves the
                    // property untouched, so a short or sparse line keeps the initial values.
                    string strScalingMultiplier = entryList[12];
                    if (!string.IsNullOrWhiteSpace(strScalingMultiplier))
                    {
                        MyResult<UInt16> ResultWord = EdsConvert.ToEdsUint(strScalingMultiplier, UInt16.MinValue, UInt16.MaxValue);
                        if (!ResultWord.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {ResultWord.ErrorMessage}");
                        }
                        param.ScalingMultiplier = ResultWord.ReturnValue;
                    }
                }
                //--------------------
                //取得Scaling Divisor
                if (entryList.Count >= 14)
                {
                    string strScalingDivisor = entryList[13];
                    if (!string.IsNullOrWhiteSpace(strScalingDivisor))
                    {
                        MyResult<UInt16> ResultWord = EdsConvert.ToEdsUint(strScalingDivisor, UInt16.MinValue, UInt16.MaxValue);
                        if (!ResultWord.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {ResultWord.ErrorMessage}");
                        }
                        param.ScalingDivider = ResultWord.ReturnValue;
                    }
                }
                //--------------------
                //取得Scaling Base
                if (entryList.Count >= 15)
                {
                    string strScalingBase = entryList[14];
                    if (!string.IsNullOrWhiteSpace(strScalingBase))
                    {
                        MyResult<UInt16> ResultWord = EdsConvert.ToEdsUint(strScalingBase, UInt16.MinValue, UInt16.MaxValue);
                        if (!ResultWord.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {ResultWord.ErrorMessage}");
                        }
                        param.ScalingBase = ResultWord.ReturnValue;
                    }
                }
                //--------------------
                //取得Scaling Offset
                if (entryList.Count >= 16)
                {
                    string strScalingOffset = entryList[15];
                    if (!string.IsNullOrWhiteSpace(strScalingOffset))
                    {
                        // The scaling offset is the only signed field and is accepted across the
                        // whole int range.
                        MyResult<int> ResultDword = EdsConvert.ToEdsDint(strScalingOffset, int.MinValue, int.MaxValue);
                        if (!ResultDword.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {ResultDword.ErrorMessage}");
                        }
                        param.ScalingOffset = ResultDword.ReturnValue;
                    }
                }
                //--------------------
                //取得Multiplier Link
                if (entryList.Count >= 17)
                {
                    // Field 16 is read only with at least 17 fields. For example, a 17-field line
                    // sets MultiplierLink, but leaves DivisorLink, BaseLink, OffsetLink and
                    // everything later at their initial values.
                    string strMultiplierLink = entryList[16];
                    if (!string.IsNullOrWhiteSpace(strMultiplierLink))
                    {
                        MyResult<UInt16> ResultWord = EdsConvert.ToEdsUint(strMultiplierLink, UInt16.MinValue, UInt16.MaxValue);
                        if (!ResultWord.Result)
                        {
                            return MyResult
                                .Failure($"[{section}] - {strKey} - {ResultWord.ErrorMessage}");
                        }
                        else
                        {
                            param.MultiplierLink = ResultWord.ReturnValue;
                        }
                    }
                    
                }
                //--------------------
                //取得Divisor Link
                if (entryList.Count >= 18)
                {
                    string strDivisorLink = entryList[17];
                    if (!string.IsNullOrWhiteSpace(strDivisorLink))
                    {
                        MyResult<UInt16> ResultWord = EdsConvert.ToEdsUint(strDivisorLink, UInt16.MinValue, UInt16.MaxValue);
                        if (!ResultWord.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {ResultWord.ErrorMessage}");
                        }
                        else
                        {
                            param.DivisorLink = ResultWord.ReturnValue;
                        }
                    }
                }
                //--------------------
                //取得Base Link
                if (entryList.Count >= 19)
                {
                    string strBaseLink = entryList[18];
                    if (!string.IsNullOrWhiteSpace(strBaseLink))
                    {
                        MyResult<UInt16> ResultWord = EdsConvert.ToEdsUint(strBaseLink, UInt16.MinValue, UInt16.MaxValue);
                        if (!ResultWord.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {ResultWord.ErrorMessage}");
                        }
                        else
                        {
                            param.BaseLink = ResultWord.ReturnValue;
                        }
                    }
                }
                //--------------------
                //取得Offset Link
                if (entryList.Count >= 20)
                {
                    string strOffsetLink = entryList[19];
                    if (!string.IsNullOrWhiteSpace(strOffsetLink))
                    {
                        MyResult<UInt16> ResultWord = EdsConvert.ToEdsUint(strOffsetLink, UInt16.MinValue, UInt16.MaxValue);
                        if (!ResultWord.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {ResultWord.ErrorMessage}");
                        }
                        else
                        {
                            param.OffsetLink = ResultWord.ReturnValue;
                        }
                    }
                }
                //--------------------
                //取得Decimal Precision
                if (entryList.Count >= 21)
                {
                    string strDecimalPrecision = entryList[20];
                    if (!string.IsNullOrWhiteSpace(strDecimalPrecision))
                    {
                        // Decimal precision is limited to a byte, unlike the word-sized scaling
                        // fields before it.
                        MyResult<Byte> Resultsusint = EdsConvert.ToEdsUsint(strDecimalPrecision, Byte.MinValue, Byte.MaxValue);
                        if (!Resultsusint.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {Resultsusint.ErrorMessage}");
                        }
                        param.DecimalPrecision = Resultsusint.ReturnValue;
                    }
                }
                //--------------------
                //取得Full Parameter Name String
                if (entryList.Count >= 22)
                {
                    string strFullParameterNameString = entryList[21];
                    // The three full strings (fields 21–23) are stored raw, without the
                    // ToEdsString conversion used for fields 6–8, and blank values are assigned
                    // too.
                    param.InternationalParameterName = strFullParameterNameString;
                }
                //--------------------
                //取得Full Unit String
                if (entryList.Count >= 23)
                {
                    string strFullUnitString = entryList[22];
                    param.InternationalEngineeringUnits = strFullUnitString;
                }
                //--------------------
                //取得Full Help String
                if (entryList.Count >= 24)
                {
                    string strFullHelpString = entryList[23];
                    param.InternationalHelpString = strFullHelpString;
                }
                //--------------------------------------------------
                //進行Enum處理
                strKey = $"ProxiedEnum{uiNumber}";
                // This is an exact match against entry names, so it finds the enum only if its
                // number is written the same way as the rebuilt key, without leading zeros.
                if (entrys.Contains(strKey))
                {
                    entryList = EdsConvert.GetFieldList(_edsIni.ReadString(section, strKey, string.Empty));
                    // Fields come in number/text pairs, so the list must be non-empty and even:
                    // four fields give two items, while three fields fail.
                    if (entryList.Count < 2)
                    {
                        return MyResult.Failure($"[{section}] - {strKey} - This required field size is less than 2.");
                    }
                    else if (entryList.Count % 2 != 0)
                    {
                        return MyResult.Failure($"[{section}] - {strKey} - The field size doesn't match.");
                    }
                    EnumN enumInstant = new EnumN();
                    for (int i = 0; i < entryList.Count; i += 2)
                    {
                        string strEnumNumber = entryList[i];
                        string strContent = entryList[i + 1];
                        EdsEnum item = new EdsEnum();
                        // Each enum number must fit a byte, and its text goes through the same
                        // ToEdsString conversion as the parameter name.
                        Result = EdsConvert.ToEdsUsint(strEnumNumber, Byte.MinValue, Byte.MaxValue);
                        if (!Result.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {Result.ErrorMessage}");
                        }
                        item.Number = Result.ReturnValue;
                        ResultString = EdsConvert.ToEdsString(strContent);
                        if (!ResultString.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {ResultString.ErrorMessage}");
                        }
                        item.Content = ResultString.ReturnValue;
                        enumInstant.EnumList.Add(item);
                    }
                    // The enum object is attached only after every pair has converted, so a
                    // failing pair leaves nothing partial on the parameter.
                    param.EnumN = enumInstant;
                }
                //--------------------------------------------------
                //進行Fixed處理
                strKey = $"ProxiedFixed{uiNumber}";
                if (entrys.Contains(strKey))
                {
                    // Fixed entries use the same pair layout: a bit number that must fit a byte,
                    // then a boolean converted by ToEdsBool and stored as a byte.
                    entryList = EdsConvert.GetFieldList(_edsIni.ReadString(section, strKey, string.Empty));
                    if (entryList.Count < 2)
                    {
                        return MyResult.Failure($"[{section}] - {strKey} - This required field size is less than 2.");
                    }
                    else if (entryList.Count % 2 != 0)
                    {
                        return MyResult.Failure($"[{section}] - {strKey} - The field size doesn't match.");
                    }
                    FixedN enumInstant = new FixedN();
                    for (int i = 0; i < entryList.Count; i += 2)
                    {
                        string strBitNumber = entryList[i];
                        string strContent = entryList[i + 1];
                        Fixed item = new Fixed();
                        Result = EdsConvert.ToEdsUsint(strBitNumber, Byte.MinValue, Byte.MaxValue);
                        if (!Result.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {Result.ErrorMessage}");
                        }
                        item.BitNumber = Result.ReturnValue;
                        MyResult<Byte> Resultbool = EdsConvert.ToEdsBool(strContent);
                        if (!Resultbool.Result)
                        {
                            return MyResult.Failure($"[{section}] - {strKey} - {Resultbool.ErrorMessage}");
                        }
                        item.Value = Resultbool.ReturnValue;
                        enumInstant.FixedList.Add(item);
                    }
                    param.FixedN = enumInstant;
                }
                // The parameter is added only after every field and the optional enum and fixed
                // entries succeeded.
                parameterList.Add(param);
            }

            // Also reached when no entry name matched, which leaves parameterList unchanged.
            return MyResult.OK();
        }
    }
}
