/*
 * Turns the comma-separated field text of two kinds of assembly entries from an EDS file into
 * structured objects: a VariantExaN and a BitStringVariantN. Both methods split the text with
 * EdsConvert.GetFieldList and read fields by position. They resolve Param, AssemExa, Assem and, in
 * some positions, Array references against the parameter set, assembly list and array list passed
 * in. Any problem ends parsing at once with a MyResult failure, while blank input yields a success
 * that carries null. The BitString method checks the field count before reading any field, whereas
 * the VariantExa method validates fields in one pass and checks the count afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure.EDS;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        #region Static Method

        /// <summary>
        /// Builds a VariantExaN with the given number from the fields of one entry. Fields 1 and 2
        /// give the optional name and help string, and fields 3 to 5 are skipped. Field 6 is the
        /// switch selector, fields 7 and 9 are the first and second selection values, and fields 8
        /// and 10 are the matching selection entries. Any fields after 10 form value/entry pairs.
        /// For example, 12 fields yield one subsequent selection from fields 11 and 12, while 11
        /// fields fail the even-count check.
        /// </summary>
        private static MyResult<VariantExaN> GetAssemblyVariantExaNEntry(
            uint number,
            string allFields,
            IParams edsInfoParams,
            List<AssemNBase> assemList,
            List<ArrayN> arrayList
        )
        {
            // Blank text means the entry is absent, so the result is a success holding null rather
            // than a failure, and callers must check ReturnValue for null.
            if (string.IsNullOrWhiteSpace(allFields))
            {
                return MyResult<VariantExaN>.OK(null);
            }

            var result = new VariantExaN(number);
            var allFieldList = EdsConvert.GetFieldList(allFields);
            // The index is 1-based so that it matches the field numbers in error messages. It is
            // advanced at the end of every pass, including passes that do nothing.
            uint fieldIndex = 1;

            foreach (var field in allFieldList)
            {
                // Each field is matched by its position. If the list is shorter than 10, the
                // required fields 6–10 are not visited here and are reported missing after the loop.
                if (fieldIndex == 1)
                {
                    if (string.IsNullOrWhiteSpace(field))
                    {
                        // An empty name is stored as an empty string rather than left unset,
                        // unlike the BitString method below.
                        result.Name = string.Empty;
                    }
                    else
                    {
                        var myResult1 = EdsConvert.ToEdsString(field);
                        if (!myResult1.Result)
                        {
                            return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - Name: {myResult1.ErrorMessage}");
                        }

                        result.Name = myResult1.ReturnValue;
                    }
                }
                else if (fieldIndex == 2)
                {
                    if (string.IsNullOrWhiteSpace(field))
                    {
                        result.HelpString = string.Empty;
                    }
                    else
                    {
                        var myResult1 = EdsConvert.ToEdsString(field);
                        if (!myResult1.Result)
                        {
                            return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - Help String: {myResult1.ErrorMessage}");
                        }

                        result.HelpString = myResult1.ReturnValue;
                    }
                }
                else if (fieldIndex == 3 || fieldIndex == 4 || fieldIndex == 5)
                {
                    // Do nothing.
                }
                else if (fieldIndex == 6)
                {
                    // The switch selector is required, so an empty value stops parsing before any
                    // reference lookup.
                    if (string.IsNullOrWhiteSpace(field))
                    {
                        return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - Switch selector: This required field is empty.");
                    }

                    var fieldSwitchSelector = string.Empty;
                    // A selector may carry two colon-separated numbers after the reference name.
                    // For example, "Param5:3:1" matches and is split into "Param5", "3" and "1".
                    // That stores BitOffset 3 and BitOffsetNumber 1, while the lookup below uses
                    // only "Param5".
                    var regex = new System.Text.RegularExpressions.Regex(@"^(Param[0-9]+:[0-9]+:[0-9]+)|(Assem[0-9]+:[0-9]+:[0-9]+)|(AssemExa[0-9]+:[0-9]+:[0-9]+)$");
                    if (regex.IsMatch(field))
                    {
                        var subField = field.Split(':');
                        var myResult1 = EdsConvert.ToEdsUdint(subField[1]);
                        if (!myResult1.Result)
                        {
                            return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - {myResult1.ErrorMessage}");
                        }

                        var myResult2 = EdsConvert.ToEdsUdint(subField[2]);
                        if (!myResult2.Result)
                        {
                            return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - {myResult2.ErrorMessage}");
                        }

                        // HaveBitOffset becomes true only after both numbers have parsed, because
                        // a failing number returns before the flag is touched.
                        result.HaveBitOffset = true;
                        result.BitOffset = myResult1.ReturnValue;
                        result.BitOffsetNumber = myResult2.ReturnValue;
                        fieldSwitchSelector = subField[0];
                    }
                    else
                    {
                        // Without the numeric suffix, the whole field is used as the reference
                        // name and the bit offset numbers are not assigned.
                        result.HaveBitOffset = false;
                        fieldSwitchSelector = field;
                    }

                    // isFound turns the prefix checks below into a chain where the first matching
                    // prefix wins and the later checks are skipped.
                    var isFound = false;

                    if (!isFound)
                    {
                        // Param references are resolved through the parameter set as ParamRef and
                        // tagged ParamN.
                        if (fieldSwitchSelector.StartsWith("Param"))
                        {
                            var myResult1 = FindParamEntry(fieldSwitchSelector, ParamType.ParamRef, edsInfoParams);
                            if (!myResult1.Result)
                            {
                                return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - Switch selector ({field}): {myResult1.ErrorMessage}");
                            }

                            result.SwitchSelectorField = Assembly_VariantExa_SwitchSelector.ParamN;
                            result.SwitchSelector = myResult1.ReturnValue;
                            isFound = true;
                        }
                    }

                    // AssemExa must be tested before Assem because every AssemExa name also starts
                    // with Assem. In the other order, such names would be looked up as
                    // AssemblyRef1 and tagged AssemByAddress.
                    if (!isFound)
                    {
                        if (fieldSwitchSelector.StartsWith("AssemExa"))
                        {
                            var myResult1 = FindAssemEntry(fieldSwitchSelector, AssemType.AssemblyRef2, assemList);
                            if (!myResult1.Result)
                            {
                                return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - Switch selector ({field}): {myResult1.ErrorMessage}");
                            }

                            result.SwitchSelectorField = Assembly_VariantExa_SwitchSelector.AssemBySize;
                            result.SwitchSelector = myResult1.ReturnValue;
                            isFound = true;
                        }
                    }

                    if (!isFound)
                    {
                        if (fieldSwitchSelector.StartsWith("Assem"))
                        {
                            var myResult1 = FindAssemEntry(fieldSwitchSelector, AssemType.AssemblyRef1, assemList);
                            if (!myResult1.Result)
                            {
                                return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - Switch selector ({field}): {myResult1.ErrorMessage}");
                            }

                            result.SwitchSelectorField = Assembly_VariantExa_SwitchSelector.AssemByAddress;
                            result.SwitchSelector = myResult1.ReturnValue;
                            isFound = true;
                        }
                    }

                    // A name with none of the accepted prefixes cannot be resolved, so parsing
                    // fails here instead of leaving SwitchSelector unset.
                    if (!isFound)
                    {
                        return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - Switch selector ({field}): Cannot be referenced.");
                    }
                }
                else if (fieldIndex == 7 || fieldIndex == 9)
                {
                    // Fields 7 and 9 share one branch. preText changes only the wording of error
                    // messages, and the field index picks which property receives the parsed
                    // value.
                    var preText = fieldIndex == 7 ? "First" : "Second";
                    if (string.IsNullOrWhiteSpace(field))
                    {
                        return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - {preText} Selection value: This required field is empty.");
                    }

                    // Selection values are parsed with ToEdsUint, while the selector's bit offset
                    // numbers above use ToEdsUdint.
                    var myResult1 = EdsConvert.ToEdsUint(field);
                    if (!myResult1.Result)
                    {
                        return MyResult<VariantExaN>.Failure($@"Field {fieldIndex} - {preText} Selection value: {myResult1.ErrorMessage}");
                    }

                    if (fieldIndex == 7)
                    {
                        result.FirstSelectionValue = myResult1.ReturnValue;
                    }
                    else
                    {
                        result.SecondSelectionValue = myResult1.ReturnValue;
                    }
                }
                else if (fieldIndex == 8 || fieldIndex == 10)
                {
                    // Fields 8 and 10 accept Param, AssemExa and Assem references in the same
                    // prefix order as the switch selector, but they take no bit offset suffix and
                    // no Array reference.
                    var preText = fieldIndex == 8 ? "First" : "Second";
                    if (string.IsNullOrWhiteSpace(field))
                    {
                        return MyResult<VariantExaN>.Failure($"Field {fieldIndex} - {preText} Selection entry: This required field is empty.");
                    }

                    var isFound = false;

                    if (!isFound)
                    {
                        if (field.StartsWith("Param"))
                        {
                            var myResult1 = FindParamEntry(field, ParamType.ParamRef, edsInfoParams);
                            if (!myResult1.Result)
                            {
                                return MyResult<VariantExaN>.Failure($@"Field {fieldIndex} - {preText} Selection entry: {myResult1.ErrorMessage}");
                            }

                            if (fieldIndex == 8)
                            {
                                result.FirstSelectionEntryField = Assembly_VariantExa_SelectionEntry.ParamN;
                                result.FirstSelectionEntry = myResult1.ReturnValue;
                            }
                            else
                            {
                                result.SecondSelectionEntryField = Assembly_VariantExa_SelectionEntry.ParamN;
                                result.SecondSelectionEntry = myResult1.ReturnValue;
                            }

                            isFound = true;
                        }
                    }

                    if (!isFound)
                    {
                        if (field.StartsWith("AssemExa"))
                        {
                            var myResult1 = FindAssemEntry(field, AssemType.AssemblyRef2, assemList);
                            if (!myResult1.Result)
                            {
                                return MyResult<VariantExaN>.Failure($@"Field {fieldIndex} - {preText} Selection entry: {myResult1.ErrorMessage}");
                            }

                            if (fieldIndex == 8)
                            {
                                result.FirstSelectionEntryField = Assembly_VariantExa_SelectionEntry.AssemBySize;
                                result.FirstSelectionEntry = myResult1.ReturnValue;
                            }
                            else
                            {
                                result.SecondSelectionEntryField = Assembly_VariantExa_SelectionEntry.AssemBySize;
                                result.SecondSelectionEntry = myResult1.ReturnValue;
                            }

                            isFound = true;
                        }
                    }

                    if (!isFound)
                    {
                        if (field.StartsWith("Assem"))
                        {
                            var myResult1 = FindAssemEntry(field, AssemType.AssemblyRef1, assemList);
                            if (!myResult1.Result)
                            {
                                return MyResult<VariantExaN>.Failure($@"Field {fieldIndex} - {preText} Selection entry: {myResult1.ErrorMessage}");
                            }

                            if (fieldIndex == 8)
                            {
                                result.FirstSelectionEntryField = Assembly_VariantExa_SelectionEntry.AssemByAddress;
                                result.FirstSelectionEntry = myResult1.ReturnValue;
                            }
                            else
                            {
                                result.SecondSelectionEntryField = Assembly_VariantExa_SelectionEntry.AssemByAddress;
                                result.SecondSelectionEntry = myResult1.ReturnValue;
                            }

                            isFound = true;
                        }
                    }

                    if (!isFound)
                    {
                        // Reached when the entry text has an unrecognised prefix; the method
                        // returns before the first or second entry property is assigned.
                        return MyResult<VariantExaN>.Failure($@"Field {fieldIndex} - {preText} Selection entry: Cannot be referenced.");
                    }
                }
                else
                {
                    // Do nothing.
                }

                // Fields past 10 also reach this increment through the empty else branch, because
                // they are read later by the pair loop, not here.
                fieldIndex++;
            }

            // This check runs after the loop, so an error in a field that is present is reported
            // instead of this count message. For example, a 7-field list with an empty field 6
            // reports the field-6 error.
            if (allFieldList.Count < 10)
            {
                return MyResult<VariantExaN>.Failure($@"This required field size is less than 10.");
            }

            // Exactly 10 fields give no pairs. Above 10, the extra fields must pair up: 12 is
            // accepted while 11 or 13 is rejected, which also keeps index + 1 in range in the loop
            // below.
            if (allFieldList.Count > 10 && allFieldList.Count % 2 == 1)
            {
                return MyResult<VariantExaN>.Failure($@"The total number of fields is not even.");
            }

            var subsequentSelectionList = new List<VariantExaN.VariantExaNSubsequentSelection>();

            // index is 0-based here, so the pair at indexes 10 and 11 is fields 11 and 12. That is
            // why messages use index + 1 for the value and index + 2 for the entry.
            for (int index = 10; index < allFieldList.Count; index += 2)
            {
                var fieldValue = allFieldList[index];
                var fieldEntry = allFieldList[index + 1];
                var subSequent = new VariantExaN.VariantExaNSubsequentSelection();

                // InputValue
                if (string.IsNullOrWhiteSpace(fieldValue))
                {
                    return MyResult<VariantExaN>.Failure($@"Field {index + 1} - Subsequent Selection values ({fieldValue}): This field is empty.");
                }

                var myResult = EdsConvert.ToEdsUint(fieldValue);
                if (!myResult.Result)
                {
                    return MyResult<VariantExaN>.Failure($@"Field {index + 1} - Subsequent Selection values ({fieldValue}): {myResult.ErrorMessage}");
                }

                subSequent.Value = myResult.ReturnValue;

                // InputEntry
                if (string.IsNullOrWhiteSpace(fieldEntry))
                {
                    return MyResult<VariantExaN>.Failure($@"Field {index + 2} - Subsequent Selection entries ({fieldEntry}): This field is empty.");
                }

                // Unlike the first and second entries, a subsequent entry may also point to an
                // Array. That prefix is checked last, after Param, AssemExa and Assem.
                var isFound = false;

                if (!isFound)
                {
                    if (fieldEntry.StartsWith("Param"))
                    {
                        var myResult1 = FindParamEntry(fieldEntry, ParamType.ParamRef, edsInfoParams);
                        if (!myResult1.Result)
                        {
                            return MyResult<VariantExaN>.Failure($@"Field {index + 2} - Subsequent Selection entries ({fieldEntry}): {myResult1.ErrorMessage}");
                        }

                        subSequent.EntryField = Assembly_VariantExa_SelectionEntry.ParamN;
                        subSequent.Entry = myResult1.ReturnValue;

                        isFound = true;
                    }
                }

                if (!isFound)
                {
                    if (fieldEntry.StartsWith("AssemExa"))
                    {
                        var myResult1 = FindAssemEntry(fieldEntry, AssemType.AssemblyRef2, assemList);
                        if (!myResult1.Result)
                        {
                            return MyResult<VariantExaN>.Failure($@"Field {index + 2} - Subsequent Selection entries ({fieldEntry}): {myResult1.ErrorMessage}");
                        }

                        subSequent.EntryField = Assembly_VariantExa_SelectionEntry.AssemBySize;
                        subSequent.Entry = myResult1.ReturnValue;

                        isFound = true;
                    }
                }

                if (!isFound)
                {
                    if (fieldEntry.StartsWith("Assem"))
                    {
                        var myResult1 = FindAssemEntry(fieldEntry, AssemType.AssemblyRef1, assemList);
                        if (!myResult1.Result)
                        {
                            return MyResult<VariantExaN>.Failure($@"Field {index + 2} - Subsequent Selection entries ({fieldEntry}): {myResult1.ErrorMessage}");
                        }

                        subSequent.EntryField = Assembly_VariantExa_SelectionEntry.AssemByAddress;
                        subSequent.Entry = myResult1.ReturnValue;

                        isFound = true;
                    }
                }

                if (!isFound)
                {
                    if (fieldEntry.StartsWith("Array"))
                    {
                        var myResult1 = FindArrayEntry(fieldEntry, arrayList);
                        if (!myResult1.Result)
                        {
                            return MyResult<VariantExaN>.Failure($@"Field {index + 2} - Subsequent Selection entries ({fieldEntry}): {myResult1.ErrorMessage}");
                        }

                        subSequent.EntryField = Assembly_VariantExa_SelectionEntry.ArrayN;
                        subSequent.Entry = myResult1.ReturnValue;

                        isFound = true;
                    }
                }

                if (!isFound)
                {
                    return MyResult<VariantExaN>.Failure($@"Field {index + 2} - Subsequent Selection entries ({fieldEntry}): Cannot be referenced.");
                }

                // A pair is added only after both its value and its entry are resolved, so on
                // success the list order follows the field order.
                subsequentSelectionList.Add(subSequent);
            }

            // With exactly 10 fields, the loop never runs and the stored list is empty rather than
            // null.
            result.SubsequentSelectionList = subsequentSelectionList;
            return MyResult<VariantExaN>.OK(result);
        }

        /// <summary>
        /// Builds a BitStringVariantN from the fields of one entry. Field 1 is the name, field 2
        /// the help string, field 6 the bit switch selector, and from field 7 on, each triple is
        /// handed to GetBitSelection. Fields 3 to 5 are never read. For example, 12 fields give two
        /// bit selections, one from fields 7 to 9 and one from fields 10 to 12.
        /// </summary>
        private static MyResult<BitStringVariantN> GetAssemblyBitStringVariantNEntry(
            uint number,
            string allFields,
            IParams edsInfoParams,
            List<AssemNBase> assemList,
            List<ArrayN> arrayList
        )
        {
            // As in the VariantExa method, blank text returns a success with a null value.
            if (string.IsNullOrWhiteSpace(allFields))
            {
                return MyResult<BitStringVariantN>.OK(null);
            }

            var allFieldList = EdsConvert.GetFieldList(allFields);
            // At least 9 fields are needed so that field 6 and one full triple (fields 7–9) exist.
            // Fields after the first triple must also come in full groups of 3. A trailing
            // incomplete group, such as a total of 10 or 11, is rejected.
            if (allFieldList.Count < 9)
            {
                return MyResult<BitStringVariantN>.Failure($@"This required field size is less than 9.");
            }

            // Subtracting the six leading fields leaves the triple part: 9 leaves 3 and 12 leaves
            // 6, both divisible by 3, while 10 leaves 4 and fails. Together with the minimum of 9,
            // this guarantees that index + 2 stays inside the list in the loop below.
            if ((allFieldList.Count - 6) % 3 != 0)
            {
                return MyResult<BitStringVariantN>.Failure($@"The total number of fields is not a complete group of 3.");
            }

            var result = new BitStringVariantN(number);

            // Name
            var index = 0;
            // index is 0-based, so messages add 1 to report the field number. An empty name or
            // help string is simply not assigned here, rather than being set to string.Empty.
            var field = allFieldList[index];
            if (!string.IsNullOrWhiteSpace(field))
            {
                var myResult = EdsConvert.ToEdsString(field);
                if (!myResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure($"Field {index + 1} - {myResult.ErrorMessage}");
                }

                result.Name = myResult.ReturnValue;
            }

            // HelpString
            index = 1;
            field = allFieldList[index];
            if (!string.IsNullOrWhiteSpace(field))
            {
                var myResult = EdsConvert.ToEdsString(field);
                if (!myResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure($"Field {index + 1} - {myResult.ErrorMessage}");
                }

                result.HelpString = myResult.ReturnValue;
            }

            // Switch selector
            index = 5;
            // Index 5 is field 6. Unlike the VariantExa switch selector, this one takes no
            // colon-separated bit offset suffix, so the whole field is the reference name.
            field = allFieldList[index];
            if (string.IsNullOrWhiteSpace(field))
            {
                return MyResult<BitStringVariantN>.Failure($@"Field {index + 1} - This required field is empty.");
            }

            // AssemExa is tested before Assem for the same reason as in the VariantExa method,
            // since AssemExa names also match the Assem prefix.
            if (field.StartsWith("Param"))
            {
                var myResult = FindParamEntry(field, ParamType.ParamRef, edsInfoParams);
                if (!myResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure($@"Field {index + 1} - {myResult.ErrorMessage}");
                }

                result.BitSwitchSelector = myResult.ReturnValue;
                result.BitSwitchSelectorField = Assembly_BitStringVariant_BitSwitchSelector.ParamN;
            }
            else if (field.StartsWith("AssemExa"))
            {
                var myResult = FindAssemEntry(field, AssemType.AssemblyRef2, assemList);
                if (!myResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure($@"Field {index + 1} - {myResult.ErrorMessage}");
                }

                result.BitSwitchSelector = myResult.ReturnValue;
                result.BitSwitchSelectorField = Assembly_BitStringVariant_BitSwitchSelector.AssemBySize;
            }
            else if (field.StartsWith("Assem"))
            {
                var myResult = FindAssemEntry(field, AssemType.AssemblyRef1, assemList);
                if (!myResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure($@"Field {index + 1} - {myResult.ErrorMessage}");
                }

                result.BitSwitchSelector = myResult.ReturnValue;
                result.BitSwitchSelectorField = Assembly_BitStringVariant_BitSwitchSelector.AssemByAddress;
            }
            else
            {
                // Any other prefix, including Array, is rejected here, and this message carries no
                // field number.
                return MyResult<BitStringVariantN>.Failure($@"Format is wrong.");
            }

            // Bit###:Selection and MeaningString
            var bitSelectionList = new List<BitStringVariantN.BitSelection>();
            // Each pass hands one triple, fields index + 1 to index + 3, to GetBitSelection. The
            // same lookup collections used for the selector are passed along with it.
            for (index = 6; index < allFieldList.Count; index += 3)
            {
                var myResult = GetBitSelection(
                    allFieldList[index],
                    allFieldList[index + 1],
                    allFieldList[index + 2],
                    edsInfoParams,
                    assemList,
                    arrayList
                );
                if (!myResult.Result)
                {
                    // The GetBitSelection message is passed on unchanged, with no field number
                    // added here, and the first failing triple stops parsing.
                    return MyResult<BitStringVariantN>.Failure(myResult.ErrorMessage);
                }

                bitSelectionList.Add(myResult.ReturnValue);
            }

            result.BitSelectionList = bitSelectionList;
            return MyResult<BitStringVariantN>.OK(result);
        }

        #endregion
    }
}
