/*
 * Fills an assembly entry object, passed in by the caller, from the text of one entry. The text is
 * split into fields with EdsConvert.GetFieldList. The first four fields give name, path, size and
 * descriptor, and the fifth and sixth are skipped. Every later field is read as a size/reference
 * pair that becomes one member. References are resolved by the Find*Entry helpers against the
 * parameter, assembly, variant, bit-string variant and array collections the caller passes in, so
 * those must already hold the target entries. Each error returns at once with a message naming the
 * field, which can leave the object partly filled.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    /// <summary>
    /// EDS 解析器。
    /// </summary>
    public static partial class EdsParser
    {
        /// <summary>
        /// Works on assemExaNBase in place and returns OK with a null value on success, so the
        /// caller reads the parsed data through its own reference rather than from ReturnValue.
        /// </summary>
        private static MyResult<AssemExaNBase> GetAssemblyAssemExaNEntry(AssemExaNBase assemExaNBase, string allFields, IParams edsInfoParams, List<AssemNBase> assemList, List<VariantNBase> variantList, List<BitStringVariantN> bitStringVariantList, List<ArrayN> arrayList)
        {
            // Blank or whitespace-only text counts as success and leaves every property of the
            // object untouched.
            if (string.IsNullOrWhiteSpace(allFields))
            {
                return MyResult<AssemExaNBase>.OK(null);
            }

            // Positions 0 to 5 of this list are the header fields handled by the loop below;
            // positions 6 and up are the member pairs handled after it.
            IReadOnlyList<string> fieldLsit = EdsConvert.GetFieldList(allFields);
            //----------------------------------------------------------------
            uint fieldIndex = 1;
            // These three result holders are reused by every header field in the loop.
            MyResult<uint> tempHexaResult;
            MyResult<ushort> tempWordResult;
            MyResult<string> tempResult;

            // fieldIndex is 1-based so that it matches the "Field N" numbers in the error
            // messages.
            foreach (string curStr in fieldLsit)
            {
                // Field 1 is the name; a blank name becomes an empty string, not null.
                if (fieldIndex == 1)
                {
                    if (string.IsNullOrWhiteSpace(curStr))
                    {
                        assemExaNBase.Name = string.Empty;
                    }
                    else
                    {
                        tempResult = EdsConvert.ToEdsString(curStr);
                        if (!tempResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {fieldIndex} - Name: {tempResult.ErrorMessage}"); }

                        assemExaNBase.Name = tempResult.ReturnValue;

                    }
                }
                else if (fieldIndex == 2)
                {
                    // Field 2 is the path; blank gives an empty string, otherwise it is converted
                    // by ToEdsEpath and a conversion error aborts the parse.
                    if (string.IsNullOrWhiteSpace(curStr))
                    {
                        assemExaNBase.Path = string.Empty;
                    }
                    else
                    {
                        tempResult = EdsConvert.ToEdsEpath(curStr);
                        if (!tempResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {fieldIndex} - Path: {tempResult.ErrorMessage}"); }

                        assemExaNBase.Path = tempResult.ReturnValue;
                    }
                }
                else if (fieldIndex == 3)
                {
                    // Field 3 may name a ParamN entry instead of giving a literal size. The
                    // pattern is anchored only at the start and captures the digits right after
                    // "Param", so "Param5" yields number 5.
                    string pattern = "^Param([\\d]+)";
                    Match tagMatch = Regex.Match(curStr, pattern);
                    if (tagMatch.Success && tagMatch.Groups.Count == 2)
                    {
                        // The null-conditional access makes a missing edsInfoParams and a missing
                        // ParameterList give the same failure.
                        IReadOnlyList<IParamNBase> paramList = edsInfoParams?.ParameterList;
                        if (paramList == null)
                        {
                            return MyResult<AssemExaNBase>.Failure("Not any Param entry.");
                        }

                        // The captured digits must parse as a UDINT (0 to uint.MaxValue); that
                        // error message carries no field prefix.
                        tempHexaResult = EdsConvert.ToEdsUdint(tagMatch.Groups[1].Value, 0, uint.MaxValue);
                        if (!tempHexaResult.Result) { return MyResult<AssemExaNBase>.Failure(tempHexaResult.ErrorMessage); }

                        uint paramNumber = tempHexaResult.ReturnValue;
                        // Only objects of type ParamN are searched, and the first one with the
                        // number wins; other parameter kinds with the same number are passed over.
                        IParamNBase paramVal = paramList.FirstOrDefault(x => x is ParamN && x.Number == paramNumber);
                        if (paramVal == null)
                        {
                            return MyResult<AssemExaNBase>.Failure($"Cannot be referenced.");
                        }

                        // The size comes from the referenced parameter's DataSize instead of from
                        // the text.
                        assemExaNBase.Size = paramVal.DataSize;
                    }
                    else
                    {
                        // A literal size that is blank becomes null. Any other literal is parsed
                        // by ToEdsUint within 0 to 65535, and a value outside that range fails.
                        if (string.IsNullOrWhiteSpace(curStr))
                        {
                            assemExaNBase.Size = null;
                        }
                        else
                        {
                            tempWordResult = EdsConvert.ToEdsUint(curStr, 0, ushort.MaxValue);
                            if (!tempWordResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {fieldIndex} - Size: {tempWordResult.ErrorMessage}"); }

                            assemExaNBase.Size = tempWordResult.ReturnValue;
                        }
                    }
                }
                else if (fieldIndex == 4)
                {
                    // A ProxyAssemExaN whose fourth field is the module keyword only gets
                    // IsModuleDescriptor set, and its Descriptor stays as it was. Any other entry
                    // type, or any other text, is parsed as a number.
                    if ((assemExaNBase is ProxyAssemExaN) && EdsConvert.IsModule(curStr))
                    {
                        (assemExaNBase as ProxyAssemExaN).IsModuleDescriptor = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(curStr))
                        {
                            // A blank descriptor becomes 0, unlike a blank size, which becomes
                            // null.
                            assemExaNBase.Descriptor = 0;
                        }
                        else
                        {
                            // The descriptor is parsed with ToEdsWord, not ToEdsUint as the size
                            // is, and is limited to 0 to 65535.
                            tempWordResult = EdsConvert.ToEdsWord(curStr, 0, ushort.MaxValue);
                            if (!tempWordResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {fieldIndex} - Descriptor: {tempWordResult.ErrorMessage}"); }

                            assemExaNBase.Descriptor = tempWordResult.ReturnValue;
                        }
                    }
                }
                else if (fieldIndex == 5 || fieldIndex == 6)
                {
                    //Ignored
                }
                else
                {
                    // fieldIndex reaches 7 only after six fields have been read. The loop stops
                    // here, and the member fields are read by position in the code after it.
                    break;
                }
                // fieldIndex advances only for fields 1 to 6, because every error returns and
                // field 7 breaks first.
                fieldIndex++;
            }
            //----------------------------------------------------------------
            if ((assemExaNBase is ProxyAssemExaN) && fieldLsit.Count > 6 && EdsConvert.IsModuleMemberList(fieldLsit[6]))
            {
                (assemExaNBase as ProxyAssemExaN).IsModuleMemberList = true;
            }
            else
            {
                // Members are built for every non-proxy entry. A proxy entry also gets them unless
                // its seventh field is the module member list keyword, in which case MemberList is
                // not assigned at all.
                List<AssemExaNBase.Member> memberList = new List<AssemExaNBase.Member>();

                // Members come in size/reference pairs after six header fields, so a count above
                // six must be even. For example, 8 fields give one member and 9 fields fail. This
                // also keeps i + 1 in range below. With six or fewer fields the loop does not run
                // and MemberList becomes an empty list.
                if (fieldLsit.Count > 6 && (fieldLsit.Count % 2) == 1)
                {
                    return MyResult<AssemExaNBase>.Failure("The total number of fields is not even.");
                }

                // These result holders are reused for every member pair.
                MyResult<uint> tempResult_UInt32, iResult_UInt32;
                MyResult<ushort> iResult_UInt16;
                MyResult<string> tempResult_String;
                // i is zero-based, so i = 6 is the seventh field. Messages report i + 1 for the
                // size and i + 2 for the reference; for i = 6 that is field 7 and field 8.
                for (int i = 6; i < fieldLsit.Count; i += 2)
                {
                    string strMemberSize = fieldLsit[i];
                    string strMemberReference = fieldLsit[i + 1];
                    AssemExaNBase.Member member = new AssemExaNBase.Member();

                    // A blank member size is stored as null; otherwise it must parse within 0 to
                    // 65535.
                    if (string.IsNullOrWhiteSpace(strMemberSize))
                    {
                        member.Size = null;
                    }
                    else
                    {
                        iResult_UInt16 = EdsConvert.ToEdsUint(strMemberSize, 0, ushort.MaxValue);
                        if (!iResult_UInt16.Result)
                        {
                            return MyResult<AssemExaNBase>.Failure($"Field {i + 1} - Member Size ({strMemberSize}): {iResult_UInt16.ErrorMessage}");
                        }

                        member.Size = iResult_UInt16.ReturnValue;
                    }

                    // A blank reference gives ReferenceField None and a null Reference, but the
                    // member is still added.
                    if (string.IsNullOrWhiteSpace(strMemberReference))
                    {
                        member.Reference = null;
                        member.ReferenceField = Assembly_AssemExa_MemberReference.None;
                    }
                    else
                    {
                        // tempBool records that a branch has handled the reference. Every later
                        // branch tests it, so only the first branch whose prefix matches applies.
                        bool tempBool = false;

                        //Check AssemExa(X)
                        if (!tempBool && (strMemberReference.StartsWith("AssemExa")))
                        {
                            // AssemExa is tested before Assem because a name such as "AssemExa3"
                            // also starts with "Assem". The pattern accepts a name, a colon and a
                            // bit number with optional spaces, so "AssemExa3 : 4" gives the name
                            // "AssemExa3" and bit 4.
                            Regex regex = new Regex(@"^AssemExa[0-9]+\s*:\s*[0-9]+$");
                            bool specifyingBit = regex.IsMatch(strMemberReference);
                            // HaveSpecifyingBit is set in both cases; SpecifyingBit is only
                            // written when the colon form matched.
                            member.HaveSpecifyingBit = specifyingBit;

                            string strEntryName = string.Empty;
                            if (specifyingBit)
                            {
                                // The regex has already proven that there is exactly one colon, so
                                // fields has two parts, and each part is trimmed before use.
                                string[] fields = strMemberReference.Split(':');
                                strEntryName = fields[0].Trim();

                                iResult_UInt32 = EdsConvert.ToEdsUdint(fields[1].Trim(), 0, uint.MaxValue);
                                if (!iResult_UInt32.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {iResult_UInt32.ErrorMessage}"); }

                                member.SpecifyingBit = iResult_UInt32.ReturnValue;
                            }
                            else
                            {
                                // Without the bit form the whole text is passed to the lookup as
                                // the name, and whether it is accepted is up to FindAssemEntry.
                                strEntryName = strMemberReference;
                            }

                            // The lookup is limited to AssemExa-type entries in assemList, so the
                            // target must already be in that list.
                            MyResult<AssemNBase> myResult = FindAssemEntry(strEntryName, AssemType.AssemExa, assemList);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            // ReferenceField tells later code which kind of object Reference
                            // holds, because Reference itself is stored untyped.
                            member.ReferenceField = Assembly_AssemExa_MemberReference.AssemExaN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check Assem(X)
                        if (!tempBool && (strMemberReference.StartsWith("Assem")))
                        {
                            // This branch is reached only when the text did not start with
                            // "AssemExa"; otherwise it parses the same way as the AssemExa branch.
                            Regex regex = new Regex(@"^Assem[0-9]+\s*:\s*[0-9]+$");
                            bool specifyingBit = regex.IsMatch(strMemberReference);
                            member.HaveSpecifyingBit = specifyingBit;

                            string strEntryName = string.Empty;
                            if (specifyingBit)
                            {
                                string[] fields = strMemberReference.Split(':');
                                strEntryName = fields[0].Trim();

                                iResult_UInt32 = EdsConvert.ToEdsUdint(fields[1].Trim(), 0, uint.MaxValue);
                                if (!iResult_UInt32.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {iResult_UInt32.ErrorMessage}"); }

                                member.SpecifyingBit = iResult_UInt32.ReturnValue;
                            }
                            else
                            {
                                strEntryName = strMemberReference;
                            }

                            // The lookup is restricted to the Assem type.
                            MyResult<AssemNBase> myResult = FindAssemEntry(strEntryName, AssemType.Assem, assemList);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.AssemN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check ProxyAssemExa(X)
                        if (!tempBool && (strMemberReference.StartsWith("ProxyAssemExa")))
                        {
                            // ProxyAssemExa is tested before ProxyAssem for the same shared-prefix
                            // reason as AssemExa before Assem.
                            Regex regex = new Regex(@"^ProxyAssemExa[0-9]+\s*:\s*[0-9]+$");
                            bool specifyingBit = regex.IsMatch(strMemberReference);
                            member.HaveSpecifyingBit = specifyingBit;

                            string strEntryName = string.Empty;
                            if (specifyingBit)
                            {
                                string[] fields = strMemberReference.Split(':');
                                strEntryName = fields[0].Trim();

                                iResult_UInt32 = EdsConvert.ToEdsUdint(fields[1].Trim(), 0, uint.MaxValue);
                                if (!iResult_UInt32.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {iResult_UInt32.ErrorMessage}"); }

                                member.SpecifyingBit = iResult_UInt32.ReturnValue;
                            }
                            else
                            {
                                strEntryName = strMemberReference;
                            }

                            // The lookup uses the ProxyAssemExa type in the same assemList.
                            MyResult<AssemNBase> myResult = FindAssemEntry(strEntryName, AssemType.ProxyAssemExa, assemList);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.ProxyAssemExaN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check ProxyAssem(X)
                        if (!tempBool && (strMemberReference.StartsWith("ProxyAssem")))
                        {
                            // This branch is reached only when the text did not start with
                            // "ProxyAssemExa", and it resolves within the ProxyAssem type.
                            Regex regex = new Regex(@"^ProxyAssem[0-9]+\s*:\s*[0-9]+$");
                            bool specifyingBit = regex.IsMatch(strMemberReference);
                            member.HaveSpecifyingBit = specifyingBit;

                            string strEntryName = string.Empty;
                            if (specifyingBit)
                            {
                                string[] fields = strMemberReference.Split(':');
                                strEntryName = fields[0].Trim();

                                iResult_UInt32 = EdsConvert.ToEdsUdint(fields[1].Trim(), 0, uint.MaxValue);
                                if (!iResult_UInt32.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {iResult_UInt32.ErrorMessage}"); }

                                member.SpecifyingBit = iResult_UInt32.ReturnValue;
                            }
                            else
                            {
                                strEntryName = strMemberReference;
                            }

                            MyResult<AssemNBase> myResult = FindAssemEntry(strEntryName, AssemType.ProxyAssem, assemList);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.ProxyAssemN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check Param(X)
                        if (!tempBool && (strMemberReference.StartsWith("Param")))
                        {
                            // "ProxyParam" and "ConstructedParam" do not start with "Param", so
                            // this branch does not catch them even though it comes first.
                            Regex regex = new Regex(@"^Param[0-9]+\s*:\s*[0-9]+$");
                            bool specifyingBit = regex.IsMatch(strMemberReference);
                            member.HaveSpecifyingBit = specifyingBit;

                            string strEntryName = string.Empty;
                            if (specifyingBit)
                            {
                                string[] fields = strMemberReference.Split(':');
                                strEntryName = fields[0].Trim();

                                iResult_UInt32 = EdsConvert.ToEdsUdint(fields[1].Trim(), 0, uint.MaxValue);
                                if (!iResult_UInt32.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {iResult_UInt32.ErrorMessage}"); }

                                member.SpecifyingBit = iResult_UInt32.ReturnValue;
                            }
                            else
                            {
                                strEntryName = strMemberReference;
                            }

                            // The parameter lookup goes through edsInfoParams, not the lists, with
                            // the ParamN kind and the flag false.
                            MyResult<IParamNBase> myResult = FindParamEntry(strEntryName, ParamType.ParamN, edsInfoParams, false);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.ParamN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check ProxyParam(X)
                        if (!tempBool && (strMemberReference.StartsWith("ProxyParam")))
                        {
                            // Same bit syntax as above; the lookup uses the ProxyParamN kind.
                            Regex regex = new Regex(@"^ProxyParam[0-9]+\s*:\s*[0-9]+$");
                            bool specifyingBit = regex.IsMatch(strMemberReference);
                            member.HaveSpecifyingBit = specifyingBit;

                            string strEntryName = string.Empty;
                            if (specifyingBit)
                            {
                                string[] fields = strMemberReference.Split(':');
                                strEntryName = fields[0].Trim();

                                iResult_UInt32 = EdsConvert.ToEdsUdint(fields[1].Trim(), 0, uint.MaxValue);
                                if (!iResult_UInt32.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {iResult_UInt32.ErrorMessage}"); }

                                member.SpecifyingBit = iResult_UInt32.ReturnValue;
                            }
                            else
                            {
                                strEntryName = strMemberReference;
                            }

                            // Resolved against edsInfoParams as a ProxyParamN.
                            MyResult<IParamNBase> myResult = FindParamEntry(strEntryName, ParamType.ProxyParamN, edsInfoParams, false);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.ProxyParamN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check ConstructedParam(X)
                        if (!tempBool && (strMemberReference.StartsWith("ConstructedParam")))
                        {
                            // Same bit syntax; the lookup uses the ConstructedParamN kind.
                            Regex regex = new Regex(@"^ConstructedParam[0-9]+\s*:\s*[0-9]+$");
                            bool specifyingBit = regex.IsMatch(strMemberReference);
                            member.HaveSpecifyingBit = specifyingBit;

                            string strEntryName = string.Empty;
                            if (specifyingBit)
                            {
                                string[] fields = strMemberReference.Split(':');
                                strEntryName = fields[0].Trim();

                                iResult_UInt32 = EdsConvert.ToEdsUdint(fields[1].Trim(), 0, uint.MaxValue);
                                if (!iResult_UInt32.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {iResult_UInt32.ErrorMessage}"); }

                                member.SpecifyingBit = iResult_UInt32.ReturnValue;
                            }
                            else
                            {
                                strEntryName = strMemberReference;
                            }

                            // Resolved against edsInfoParams as a ConstructedParamN.
                            MyResult<IParamNBase> myResult = FindParamEntry(strEntryName, ParamType.ConstructedParamN, edsInfoParams, false);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.ConstructedParamN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check VariantExa(X)
                        if (!tempBool && (strMemberReference.StartsWith("VariantExa")))
                        {
                            // Variant references take no bit suffix, and the whole text goes to
                            // the lookup. VariantExa is tested before Variant because of their
                            // shared prefix.
                            MyResult<VariantNBase> myResult = FindVariantEntry(strMemberReference, VariantType.VariantExaN, variantList);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.VariantExaN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check Variant(X)
                        if (!tempBool && (strMemberReference.StartsWith("Variant")))
                        {
                            // This branch is reached only when the text did not start with
                            // "VariantExa".
                            MyResult<VariantNBase> myResult = FindVariantEntry(strMemberReference, VariantType.VariantN, variantList);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.VariantN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check BitStringVariant(X)
                        if (!tempBool && (strMemberReference.StartsWith("BitStringVariant")))
                        {
                            // "BitStringVariant" does not start with "Variant", so the variant
                            // branches above never take it; it is looked up in
                            // bitStringVariantList.
                            MyResult<BitStringVariantN> myResult = FindBitStringVariantEntry(strMemberReference, bitStringVariantList);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.BitStringVariantN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check Array(X)
                        if (!tempBool && (strMemberReference.StartsWith("Array")))
                        {
                            // Array references also take the whole text as the name and are looked
                            // up in arrayList.
                            MyResult<ArrayN> myResult = FindArrayEntry(strMemberReference, arrayList);
                            if (!myResult.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {myResult.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.ArrayN;
                            member.Reference = myResult.ReturnValue;

                            tempBool = true;
                        }

                        //Check 特殊資料
                        if (!tempBool)
                        {
                            // These keywords need an exact, case-sensitive match of the whole
                            // text. A match is stored as the string itself with ReferenceField
                            // Other.
                            bool tempVal =
                                strMemberReference.Equals("ExternalID") ||
                                strMemberReference.Equals("InputSlotMask0") ||
                                strMemberReference.Equals("InputSlotMask1") ||
                                strMemberReference.Equals("OutputSlotMask0") ||
                                strMemberReference.Equals("OutputSlotMask1") ||
                                strMemberReference.Equals("ConfigSlotMask0") ||
                                strMemberReference.Equals("ConfigSlotMask1");
                            if (tempVal)
                            {
                                member.ReferenceField = Assembly_AssemExa_MemberReference.Other;
                                member.Reference = strMemberReference;

                                tempBool = true;
                            }
                        }

                        //Check "Data String"
                        if (!tempBool && strMemberReference.StartsWith("\"") && (strMemberReference.EndsWith("\"")))
                        {
                            //"Data String"
                            tempResult_String = EdsConvert.ConvertPackedToPaddedEPATH(strMemberReference);
                            // A text quoted at both ends is converted by
                            // ConvertPackedToPaddedEPATH; the converted string, not the raw text,
                            // becomes the Reference.
                            if (!tempResult_String.Result) { return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}): {tempResult_String.ErrorMessage}"); }

                            member.ReferenceField = Assembly_AssemExa_MemberReference.ConstantString;
                            member.Reference = tempResult_String.ReturnValue;


                            tempBool = true;
                        }

                        //Check Constant(X)
                        if (!tempBool)
                        {
                            // A numeric constant is the last thing tried. A failed parse does not
                            // return here; it falls through to the unknown-reference error below.
                            tempResult_UInt32 = EdsConvert.ToEdsUdint(strMemberReference, 0, uint.MaxValue);
                            if (tempResult_UInt32.Result)
                            {
                                // The parsed uint is stored in the untyped Reference, so readers
                                // must unbox it as uint.
                                member.ReferenceField = Assembly_AssemExa_MemberReference.ConstantValue;
                                member.Reference = tempResult_UInt32.ReturnValue;

                                tempBool = true;
                            }
                        }

                        //未知
                        if (!tempBool)
                        {
                            // Text that no branch handled fails with the 1-based number of its
                            // reference field.
                            return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({strMemberReference}) cannot be referenced.");
                        }
                    }

                    // Members are added in field order, including those with a blank size or a
                    // blank reference.
                    memberList.Add(member);
                }

                // The new list replaces whatever MemberList held before.
                assemExaNBase.MemberList = memberList;
            }

            // Success carries no value; the parsed data lives in assemExaNBase.
            return MyResult<AssemExaNBase>.OK(null);
        }
    }
}
