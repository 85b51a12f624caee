/*
 * Turns the comma-separated text of one variant assembly entry into a VariantN object, and
 * resolves its references against the parameter set and assembly list passed in.
 * EdsConvert.GetFieldList splits the text into fields. A counting loop reads the first ten fields
 * by position. A second loop reads any fields after the tenth as value/entry pairs. Every failure
 * returns at once with a Failure result that names the 1-based field number, so the caller only
 * sees the first bad field. FindParamEntry and FindAssemEntry look names up in the given
 * collections, so those collections must already be filled when this method runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utility = SolsaVel.Common.Utility;
using Interface = SolsaVel.Common.Interface;
using Structure = SolsaVel.DescriptionFile.Structure;
using System.Text.RegularExpressions;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    /// <summary>
    /// 電子標記文件檔案 解析類別
    /// </summary>
    public static partial class EdsParser
    {
        /// <summary>
        /// 將裝配類別的第n項文字資料，解析為指定項目
        /// </summary>
        /// <param name="number">裝配類別次分類項的項次 (從1開始)</param>
        /// <param name="allFields">裝配類別該項的所有字串文字</param>
        /// <param name="edsInfoParams">電子標記文件所有參數集合</param>
        /// <param name="assemList">電子標記文件所有裝配資料列表</param>
        /// <returns>傳回共用方法執行結果型別</returns>
        private static Utility.MyResult<Structure.EDS.VariantN> GetAssemblyVariantNEntry(uint number, string allFields, Interface.DescriptionFile.EDS.IParams edsInfoParams, List<Structure.EDS.AssemNBase> assemList)
        {
            // Blank text is not treated as an error. The method returns success with a null entry,
            // so a successful result may carry no VariantN.
            if (string.IsNullOrWhiteSpace(allFields))
            {
                return Utility.MyResult<Structure.EDS.VariantN>.OK(null);
            }
            // The entry is created first with its 1-based number and then filled field by field.
            // It is only returned after every check below has passed.
            Structure.EDS.VariantN resultEntry = new Structure.EDS.VariantN(number);
            IReadOnlyList<string> fieldsList = EdsConvert.GetFieldList(allFields);
            // i is the 1-based field position and selects the branch that handles the current
            // field. It is advanced at the bottom of the loop, not by the foreach.
            uint i = 1;
            foreach (var fieldStr in fieldsList)
            {
                // The name (field 1) is optional. A blank field gives an empty string; otherwise
                // the text must pass EdsConvert.ToEdsString, and its converted value is stored.
                if (i == 1)
                {
                    if (string.IsNullOrWhiteSpace(fieldStr))
                    {
                        resultEntry.Name = string.Empty;
                    }
                    else
                    {
                        Utility.MyResult<string> convertStrFlag = EdsConvert.ToEdsString(fieldStr);
                        if (convertStrFlag.Result == false)
                        {
                            return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Name: {1}", i, convertStrFlag.ErrorMessage));
                        }
                        resultEntry.Name = convertStrFlag.ReturnValue;
                    }
                }
                else if (i == 2)
                {
                    // The help string (field 2) follows the same rule as the name: blank gives an
                    // empty string, and any other text must pass ToEdsString.
                    if (string.IsNullOrWhiteSpace(fieldStr))
                    {
                        resultEntry.HelpString = string.Empty;
                    }
                    else
                    {
                        Utility.MyResult<string> convertStrFlag = EdsConvert.ToEdsString(fieldStr);
                        if (convertStrFlag.Result == false)
                        {
                            return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Help String: {1}", i, convertStrFlag.ErrorMessage));
                        }
                        resultEntry.HelpString = convertStrFlag.ReturnValue;
                    }
                }
                else if (i == 3 || i == 4 || i == 5)
                {
                    //第3~5欄位不解析
                }
                else if (i == 6)
                {
                    // Field 6, the switch selector, is required. It names a parameter or an
                    // assembly, and may be followed by two colon-separated numbers.
                    if (string.IsNullOrWhiteSpace(fieldStr))
                    {
                        return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): This required field is empty.", i, fieldStr));
                    }
                    //Param25:2:3
                    //Assem110:1:1
                    string referencedStr = string.Empty;
                    // A match means the reference carries a bit offset and a bit count. For
                    // Param25:2:3 the split gives Param25, 2 and 3, so BitOffset becomes 2,
                    // BitOffsetNumber becomes 3, and Param25 is the name looked up below.
                    Regex regex = new Regex(@"^(Param[0-9]+:[0-9]+:[0-9]+)|(Assem[0-9]+:[0-9]+:[0-9]+)$");
                    if (regex.IsMatch(fieldStr))
                    {
                        string[] idSubFields = fieldStr.Split(':');
                        //確認位元位移資料
                        Utility.MyResult<uint> convertUDintFlag = EdsConvert.ToEdsUdint(idSubFields[1], 0, uint.MaxValue);
                        // Both numbers are checked against the full uint range. If either fails,
                        // the error message quotes the whole field text.
                        if (convertUDintFlag.Result == false)
                        {
                            return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}", i, fieldStr, convertUDintFlag.ErrorMessage));
                        }
                        //確認位元連續資料
                        Utility.MyResult<uint> convertUsintFlag = EdsConvert.ToEdsUdint(idSubFields[2], 0, uint.MaxValue);
                        if (convertUsintFlag.Result == false)
                        {
                            return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}", i, fieldStr, convertUsintFlag.ErrorMessage));
                        }
                        resultEntry.HaveBitOffset = true;
                        resultEntry.BitOffset = convertUDintFlag.ReturnValue;
                        resultEntry.BitOffsetNumber = convertUsintFlag.ReturnValue;
                        referencedStr = idSubFields[0];
                    }
                    else
                    {
                        // Without a match, the whole field is used as the reference name and
                        // HaveBitOffset is set to false. BitOffset and BitOffsetNumber are not
                        // assigned in this case.
                        resultEntry.HaveBitOffset = false;
                        referencedStr = fieldStr;
                    }

                    //尋找參數索引或裝配索引
                    bool isFindResult = false;
                    // The Param prefix is tried first, and the Assem prefix only if no parameter
                    // was found. isFindResult carries that outcome from one step to the next.
                    if (false == isFindResult)
                    {
                        //尋找Param*索引
                        if (referencedStr.StartsWith("Param"))
                        {
                            // The parameter must resolve in edsInfoParams as a Selector type. A
                            // failed lookup is reported with the original field text, including
                            // any bit suffix.
                            Utility.MyResult<Interface.DescriptionFile.EDS.IParamNBase> findFlag = FindParamEntry(referencedStr, Interface.DescriptionFile.EDS.ParamType.Selector, edsInfoParams, false);
                            if (findFlag.Result == false)
                            {
                                return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}", i, fieldStr, findFlag.ErrorMessage));
                            }
                            // SwitchSelectorField records which kind of object SwitchSelector
                            // holds, so readers of VariantN know whether it is a parameter or an
                            // assembly.
                            resultEntry.SwitchSelectorField = Interface.DescriptionFile.EDS.Assembly_Variant_SwitchSelector.ParamN;
                            resultEntry.SwitchSelector = findFlag.ReturnValue;
                            isFindResult = true;
                        }
                    }
                    if (false == isFindResult)
                    {
                        //尋找Assem*索引
                        if (referencedStr.StartsWith("Assem"))
                        {
                            // The assembly is looked up in assemList as a Normal assembly. Its
                            // failure message is built the same way as for a parameter.
                            Utility.MyResult<Structure.EDS.AssemNBase> findFlag = FindAssemEntry(referencedStr, Interface.DescriptionFile.EDS.AssemType.Normal, assemList);
                            if (findFlag.Result == false)
                            {
                                return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}", i, fieldStr, findFlag.ErrorMessage));
                            }
                            resultEntry.SwitchSelectorField = Interface.DescriptionFile.EDS.Assembly_Variant_SwitchSelector.AssemN;
                            resultEntry.SwitchSelector = findFlag.ReturnValue;
                            isFindResult = true;
                        }
                    }
                    // A name with neither prefix ends here with a Cannot be referenced failure.
                    if (false == isFindResult)
                    {
                        return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): Cannot be referenced.", i, fieldStr));
                    }
                }
                else if (i == 7 || i == 9)
                {
                    // Fields 7 and 9 are the first and second selection values. Both are required
                    // and must fit the ushort range 0 to 65535.
                    string titleStr = (i == 7 ? "First" : "Second");
                    if (string.IsNullOrWhiteSpace(fieldStr))
                    {
                        return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - {1} Selection value: This required field is empty.", i, titleStr));
                    }
                    Utility.MyResult<ushort> convertUintFlag = EdsConvert.ToEdsUint(fieldStr, 0, ushort.MaxValue);
                    if (convertUintFlag.Result == false)
                    {
                        return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - {1} Selection value: {2}", i, titleStr, convertUintFlag.ErrorMessage));
                    }
                    // One branch handles both fields; i decides whether the value goes to the
                    // first or the second property.
                    if (i == 7)
                    {
                        resultEntry.FirstSelectionValue = convertUintFlag.ReturnValue;
                    }
                    else
                    {
                        resultEntry.SecondSelectionValue = convertUintFlag.ReturnValue;
                    }
                }
                else if (i == 8 || i == 10)
                {
                    // Fields 8 and 10 name the selector parameters paired with the values in
                    // fields 7 and 9. They are resolved as Selector parameters in the same way as
                    // a Param switch selector.
                    string titleStr = (i == 8 ? "First" : "Second");
                    if (string.IsNullOrWhiteSpace(fieldStr))
                    {
                        return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - {1} Selection entry: This required field is empty.", i, titleStr));
                    }
                    Utility.MyResult<Interface.DescriptionFile.EDS.IParamNBase> findFlag = FindParamEntry(fieldStr, Interface.DescriptionFile.EDS.ParamType.Selector, edsInfoParams, false);
                    if (findFlag.Result == false)
                    {
                        return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - {1} Selection entry: {2}", i, titleStr, findFlag.ErrorMessage));
                    }
                    if (i == 8)
                    {
                        resultEntry.FirstSelectionEntry = findFlag.ReturnValue;
                    }
                    else
                    {
                        resultEntry.SecondSelectionEntry = findFlag.ReturnValue;
                    }
                }
                else
                {
                    //異常的可能性
                    //1：在變體裝配資料欄位之外出現第n差異欄位
                    break;
                }

                //最後一個項次不再遍歷
                if (i >= fieldsList.Count)
                {
                    break;
                }
                // Counting stops at the list length. A field past the tenth reaches the final else
                // and ends this loop, and the pair loop below handles those fields.
                ++i;
            }

            // Fields after the tenth come in pairs, so a total above ten must be even. With 12
            // fields, one pair (fields 11 and 12) is read; with 11 fields the method fails here,
            // before fieldsList[j + 1] could go past the end. Lists of ten or fewer fields skip
            // both this check and the pair loop.
            if (fieldsList.Count > 10 && fieldsList.Count % 2 == 1)
            {
                return Utility.MyResult<Structure.EDS.VariantN>.Failure("The total number of fields is not even.");
            }
            // The list is assigned even when it is empty, so SubsequentSelectionList becomes an
            // empty list when there are no extra pairs.
            List<Structure.EDS.VariantN.VariantNSubsequentSelection> selections = new List<Structure.EDS.VariantN.VariantNSubsequentSelection>();
            //前10個為固定欄位，之後兩個一組遍歷
            for (int j = 10; j < fieldsList.Count; j = j + 2)
            {
                // j is a 0-based index, so j + 1 and j + 2 in the messages are the 1-based field
                // numbers of the value and the entry.
                string subsequentValStr = fieldsList[j];
                string subsequentEntryStr = fieldsList[j + 1];
                Structure.EDS.VariantN.VariantNSubsequentSelection variantNSubsequentSelection = new Structure.EDS.VariantN.VariantNSubsequentSelection();
                if (string.IsNullOrWhiteSpace(subsequentValStr))
                {
                    return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Subsequent Selection values ({1}): This field is empty.", j + 1, subsequentValStr));
                }
                // Each subsequent value has the same ushort range check as fields 7 and 9.
                Utility.MyResult<ushort> convertUintFlag = EdsConvert.ToEdsUint(subsequentValStr, 0, ushort.MaxValue);
                if (convertUintFlag.Result == false)
                {
                    return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Subsequent Selection values ({1}): {2}", j + 1, subsequentValStr, convertUintFlag.ErrorMessage));
                }
                variantNSubsequentSelection.Value = convertUintFlag.ReturnValue;

                if (string.IsNullOrWhiteSpace(subsequentEntryStr))
                {
                    return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): This field is empty.", j + 2, subsequentEntryStr));
                }
                Utility.MyResult<Interface.DescriptionFile.EDS.IParamNBase> findFlag = FindParamEntry(subsequentEntryStr, Interface.DescriptionFile.EDS.ParamType.Selector, edsInfoParams, false);
                if (findFlag.Result == false)
                {
                    return Utility.MyResult<Structure.EDS.VariantN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): {2}", j + 2, subsequentEntryStr, findFlag.ErrorMessage));
                }
                // The entry is resolved as a Selector parameter, as in fields 8 and 10. The
                // as-cast stores null if the object found is not a Structure.EDS.ParamN.
                variantNSubsequentSelection.Entry = findFlag.ReturnValue as Structure.EDS.ParamN;
                selections.Add(variantNSubsequentSelection);
            }
            resultEntry.SubsequentSelectionList = selections;

            // Success carries the fully filled entry; any failure has already returned before this
            // point.
            return Utility.MyResult<Structure.EDS.VariantN>.OK(resultEntry);
        }
    }
}
