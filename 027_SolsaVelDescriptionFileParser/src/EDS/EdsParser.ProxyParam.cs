/*
 * Reads every ProxyParam entry of one EDS section and turns each into a ProxyParamN object that is
 * appended to the caller's parameter list. For each instance number it reads the raw value through
 * the shared static _edsIni reader, splits it with EdsConvert.GetFieldList, and converts the
 * fields in fixed order with the EdsConvert helpers. The first 12 fields are required and fields
 * 13 to 24 are optional. Matching ProxyEnum and ProxyFixed entries with the same number then
 * attach enum and bit lists. The first bad field stops the whole method with a failure message
 * prefixed by section and entry; parameters appended in earlier iterations stay in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure.EDS;
using EnumClass = SolsaVel.DescriptionFile.Structure.EDS.Enum;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    /// <summary>
    /// EDS Parser (EDS 解析器).
    /// </summary>
    public static partial class EdsParser
    {
        #region Private Method (私有方法)

        /// <summary>
        /// Get parameters proxy param.
        /// </summary>
        /// <param name="section">Section.</param>
        /// <param name="entrys">Entry's list.</param>
        /// <param name="parameterList">Parameter list.</param>
        /// <returns>Result.</returns>
        private static MyResult GetParametersProxyParam(string section, IList<string> entrys,
            List<IParamNBase> parameterList)
        {
            // Collects the digit suffix of each entry that starts with ProxyParam, in the order
            // the entries are given. Only the digits directly after the prefix are captured and
            // any trailing text is not checked, so "ProxyParam3" and "ProxyParam3x" both yield
            // "3".
            var keyList = entrys.Where(x =>
                {
                    var match = Regex.Match(x, @"^ProxyParam([\d]+)");
                    // On success the groups are the whole match plus the single digit group.
                    return match.Success && (match.Groups.Count == 2);
                })
                .Select(y => Regex.Match(y, @"^ProxyParam([\d]+)").Groups[1].Value).ToList();
            // Holds the entry name of the current step so each failure message names the entry
            // being parsed at that moment.
            string entry = null;
            foreach(var key in keyList)
            {
                // The key contains only digits, but a value above uint.MaxValue makes uint.Parse
                // throw instead of returning a failure.
                var instance = uint.Parse(key);
                // The name is rebuilt from the parsed number, so leading zeros are dropped: a
                // listed entry "ProxyParam007" is read back as "ProxyParam7".
                entry = string.Format("ProxyParam{0}", instance);
                // A missing entry reads as an empty string, which then fails the 12-field check
                // below.
                var fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(section, entry, string.Empty));
                // Fields 0 to 11 are indexed unconditionally below, so fewer than 12 would be out
                // of range.
                if(fieldList.Count < 12)
                {
                    return MyResult.Failure($"[{section}] - {entry} - " + "This required field size is less than 12.");
                }

                var appendParameter = new ProxyParamN(instance);
                // Reserved is the only field whose conversion error is ignored: anything outside
                // the 0..255 range or unparsable becomes 0.
                var tempResult = EdsConvert.ToEdsUsint(fieldList[0], 0, 255);
                appendParameter.Reserved = !tempResult.Result ? (byte)0 : tempResult.ReturnValue;
                // A blank LinkPathSize leaves the property at the default set by ProxyParamN.
                if(!string.IsNullOrWhiteSpace(fieldList[1]))
                {
                    tempResult = EdsConvert.ToEdsUsint(fieldList[1], 0, 255);
                    if(!tempResult.Result)
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult.ErrorMessage}");
                    }

                    appendParameter.LinkPathSize = tempResult.ReturnValue;
                }

                if(!string.IsNullOrWhiteSpace(fieldList[2]))
                {
                    // LinkPath is stored as raw text without conversion.
                    appendParameter.LinkPath = fieldList[2];
                }

                // A blank Descriptor is set to 0 explicitly; otherwise it must parse as a WORD in
                // 0..65535.
                if(string.IsNullOrWhiteSpace(fieldList[3]))
                {
                    appendParameter.Descriptor = 0;
                }
                else
                {
                    var tempResult2 = EdsConvert.ToEdsWord(fieldList[3], 0, 65535);
                    if(!tempResult2.Result)
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                    }

                    appendParameter.Descriptor = tempResult2.ReturnValue;
                }

                // A blank data type becomes DataType.Empty, which later steps receive as the type
                // for size and value parsing.
                if(string.IsNullOrWhiteSpace(fieldList[4]))
                {
                    appendParameter.DataType = DataType.Empty;
                }
                else
                {
                    tempResult = EdsConvert.ToEdsUsint(fieldList[4], 0, 255);
                    if(!tempResult.Result)
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult.ErrorMessage}");
                    }

                    // Any byte is accepted and cast to the enum; the cast does not check it
                    // against the defined members.
                    appendParameter.DataType = (DataType)tempResult.ReturnValue;
                }

                // Must run after DataType is set, because the size text is validated against that
                // type.
                tempResult = EdsConvert.ToDataTypeSize(fieldList[5], appendParameter.DataType);
                if(!tempResult.Result)
                {
                    return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult.ErrorMessage}");
                }

                appendParameter.DataSize = tempResult.ReturnValue;
                // Name, units and help text are each converted with ToEdsString, and any failure
                // is fatal.
                var tempResult1 = EdsConvert.ToEdsString(fieldList[6]);
                if(!tempResult1.Result)
                {
                    return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult1.ErrorMessage}");
                }

                appendParameter.ParameterName = tempResult1.ReturnValue;
                tempResult1 = EdsConvert.ToEdsString(fieldList[7]);
                if(!tempResult1.Result)
                {
                    return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult1.ErrorMessage}");
                }

                appendParameter.UnitsString = tempResult1.ReturnValue;
                tempResult1 = EdsConvert.ToEdsString(fieldList[8]);
                if(!tempResult1.Result)
                {
                    return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult1.ErrorMessage}");
                }

                appendParameter.HelpString = tempResult1.ReturnValue;
                // A field accepted by EdsConvert.IsModule only sets the flag and is not parsed as
                // a number; otherwise the minimum is parsed for the data type, and a non-blank
                // error message means failure.
                var result = EdsConvert.IsModule(fieldList[9].Trim());
                appendParameter.IsModuleMinimumValue = result;
                if(!result)
                {
                    var tempValue = EdsConvert.GetMinValue(appendParameter.DataType, fieldList[9],
                        out var tempErrorMessage);
                    if(!string.IsNullOrWhiteSpace(tempErrorMessage))
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + tempErrorMessage);
                    }

                    appendParameter.MinimumValue = tempValue;
                }

                // Same flag-or-parse rule as the minimum, applied to the maximum field.
                result = EdsConvert.IsModule(fieldList[10].Trim());
                appendParameter.IsModuleMaximumValue = result;
                if(!result)
                {
                    var tempValue = EdsConvert.GetMaxValue(appendParameter.DataType, fieldList[10],
                        out var tempErrorMessage);
                    if(!string.IsNullOrWhiteSpace(tempErrorMessage))
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + tempErrorMessage);
                    }

                    appendParameter.MaximumValue = tempValue;
                }

                // The default follows the same rule but is parsed with GetValueInstance instead of
                // a min/max helper.
                result = EdsConvert.IsModule(fieldList[11].Trim());
                appendParameter.IsModuleDefaultValue = result;
                if(!result)
                {
                    var defaultValue = EdsConvert.GetValueInstance(appendParameter.DataType, fieldList[11],
                        out var tempErrorMessage);
                    if(!string.IsNullOrWhiteSpace(tempErrorMessage))
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + tempErrorMessage);
                    }

                    appendParameter.DefaultValue = defaultValue;
                }

                // Each optional field below is read only when the list is long enough, and a blank
                // field keeps the property's default. For example, 14 fields set at most the
                // multiplier and divider.
                if(fieldList.Count >= 13)
                {
                    var fieldValue = fieldList[12];
                    if(!string.IsNullOrWhiteSpace(fieldValue))
                    {
                        // Scaling values are parsed as UINT but limited to 0..65535.
                        var tempResult2 = EdsConvert.ToEdsUint(fieldValue, 0, 65535);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendParameter.ScalingMultiplier = tempResult2.ReturnValue;
                    }
                }

                if(fieldList.Count >= 14)
                {
                    var fieldValue = fieldList[13];
                    if(!string.IsNullOrWhiteSpace(fieldValue))
                    {
                        var tempResult2 = EdsConvert.ToEdsUint(fieldValue, 0, 65535);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendParameter.ScalingDivider = tempResult2.ReturnValue;
                    }
                }

                if(fieldList.Count >= 15)
                {
                    var fieldValue = fieldList[14];
                    if(!string.IsNullOrWhiteSpace(fieldValue))
                    {
                        var tempResult2 = EdsConvert.ToEdsUint(fieldValue, 0, 65535);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendParameter.ScalingBase = tempResult2.ReturnValue;
                    }
                }

                if(fieldList.Count >= 16)
                {
                    var fieldValue = fieldList[15];
                    if(!string.IsNullOrWhiteSpace(fieldValue))
                    {
                        // The offset is the one signed scaling value and may use the full int
                        // range.
                        var tempResult2 = EdsConvert.ToEdsDint(fieldValue, int.MinValue, int.MaxValue);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendParameter.ScalingOffset = tempResult2.ReturnValue;
                    }
                }

                if(fieldList.Count >= 17)
                {
                    var fieldValue = fieldList[16];
                    if(!string.IsNullOrWhiteSpace(fieldValue))
                    {
                        // The link fields use the same 0..65535 UINT rule as the scaling values.
                        var tempResult2 = EdsConvert.ToEdsUint(fieldValue, 0, 65535);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendParameter.MultiplierLink = tempResult2.ReturnValue;
                    }
                }

                if(fieldList.Count >= 18)
                {
                    var fieldValue = fieldList[17];
                    if(!string.IsNullOrWhiteSpace(fieldValue))
                    {
                        var tempResult2 = EdsConvert.ToEdsUint(fieldValue, 0, 65535);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendParameter.DivisorLink = tempResult2.ReturnValue;
                    }
                }

                if(fieldList.Count >= 19)
                {
                    var fieldValue = fieldList[18];
                    if(!string.IsNullOrWhiteSpace(fieldValue))
                    {
                        var tempResult2 = EdsConvert.ToEdsUint(fieldValue, 0, 65535);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendParameter.BaseLink = tempResult2.ReturnValue;
                    }
                }

                if(fieldList.Count >= 20)
                {
                    var fieldValue = fieldList[19];
                    if(!string.IsNullOrWhiteSpace(fieldValue))
                    {
                        var tempResult2 = EdsConvert.ToEdsUint(fieldValue, 0, 65535);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendParameter.OffsetLink = tempResult2.ReturnValue;
                    }
                }

                if(fieldList.Count >= 21)
                {
                    var fieldValue = fieldList[20];
                    if(!string.IsNullOrWhiteSpace(fieldValue))
                    {
                        // Decimal precision is a USINT in 0..255.
                        var tempResult2 = EdsConvert.ToEdsUsint(fieldValue, 0, 255);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendParameter.DecimalPrecision = tempResult2.ReturnValue;
                    }
                }

                // The three international strings are stored as raw field text, blank or not,
                // without ToEdsString conversion.
                if(fieldList.Count >= 22)
                {
                    var fieldValue = fieldList[21];
                    appendParameter.InternationalParameterName = fieldValue;
                }

                if(fieldList.Count >= 23)
                {
                    var fieldValue = fieldList[22];
                    appendParameter.InternationalEngineeringUnits = fieldValue;
                }

                if(fieldList.Count >= 24)
                {
                    var fieldValue = fieldList[23];
                    appendParameter.InternationalHelpString = fieldValue;
                }

                // From here on, entry names the companion entry, so error messages refer to it.
                // The lookup is an exact name match: instance 3 looks only for "ProxyEnum3".
                entry = string.Format("ProxyEnum{0}", instance);
                if(entrys.Contains(entry))
                {
                    fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(section, entry, string.Empty));
                    // Without this check an empty list would pass the even-count test below and
                    // produce an empty enum list.
                    if(fieldList.Count < 2)
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + "This required field size is less than 2.");
                    }

                    // Fields come in number/text pairs, so 4 fields give 2 enum items and 3 fields
                    // fail.
                    if((fieldList.Count % 2) != 0)
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + "The field size doesn't match.");
                    }

                    var appendEnumN = new EnumN();
                    // i steps by 2 and the count is even, so i + 1 is always in range.
                    for(var i = 0; i < fieldList.Count; i += 2)
                    {
                        var strContent1 = fieldList[i];
                        var strContent2 = fieldList[i + 1];
                        var appendEnum = new EnumClass();
                        // The enum number must be a USINT in 0..255.
                        tempResult = EdsConvert.ToEdsUsint(strContent1, 0, 255);
                        if(!tempResult.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult.ErrorMessage}");
                        }

                        appendEnum.Number = tempResult.ReturnValue;
                        tempResult1 = EdsConvert.ToEdsString(strContent2);
                        if(!tempResult1.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult1.ErrorMessage}");
                        }

                        appendEnum.Content = tempResult1.ReturnValue;
                        appendEnumN.EnumList.Add(appendEnum);
                    }

                    appendParameter.EnumN = appendEnumN;
                }

                // The ProxyFixed companion is handled the same way as ProxyEnum but holds
                // bit-number/boolean pairs.
                entry = string.Format("ProxyFixed{0}", instance);
                if(entrys.Contains(entry))
                {
                    fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(section, entry, string.Empty));
                    // As for ProxyEnum, at least one pair is required so an empty entry fails
                    // instead of giving an empty list.
                    if(fieldList.Count < 2)
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + "This required field size is less than 2.");
                    }

                    if((fieldList.Count % 2) != 0)
                    {
                        return MyResult.Failure($"[{section}] - {entry} - " + "The field size doesn't match.");
                    }

                    var appendFixedN = new FixedN();
                    for(var i = 0; i < fieldList.Count; i += 2)
                    {
                        var strBitNumber = fieldList[i];
                        var strValue = fieldList[i + 1];
                        var appendFixed = new Fixed();
                        // The bit number is limited to 0..255.
                        tempResult = EdsConvert.ToEdsUsint(strBitNumber, 0, 255);
                        if(!tempResult.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult.ErrorMessage}");
                        }

                        appendFixed.BitNumber = tempResult.ReturnValue;
                        // The second field of each pair must convert with ToEdsBool or the whole
                        // parse fails.
                        var tempResult2 = EdsConvert.ToEdsBool(strValue);
                        if(!tempResult2.Result)
                        {
                            return MyResult.Failure($"[{section}] - {entry} - " + $"{tempResult2.ErrorMessage}");
                        }

                        appendFixed.Value = tempResult2.ReturnValue;
                        appendFixedN.FixedList.Add(appendFixed);
                    }

                    appendParameter.FixedN = appendFixedN;
                }

                // Appended only after all fields and both companion entries have passed, so a
                // failing instance is never added.
                parameterList.Add(appendParameter);
            }

            // Also returned when the section has no ProxyParam entries, leaving the list
            // unchanged.
            return MyResult.OK();
        }

        #endregion
    }
}
