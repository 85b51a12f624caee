/*
 * Turns the comma-separated field text of two kinds of EDS entries into structure objects: array
 * entries (ArrayN) and assembly entries (AssemNBase and its ProxyAssemN form). Each method splits
 * the text with EdsConvert.GetFieldList, reads fields by their position, and converts each one
 * with an EdsConvert helper. The first failure ends the method and returns a message carrying the
 * 1-based field number. Fields that name other entries are resolved through FindAssemEntry,
 * FindVariantEntry, FindBitStringVariantEntry or FindParamEntry against the lists and parameter
 * set the caller passes in, so those entries must be in them before these methods run.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        /// <summary>
        /// Builds a new ArrayN from positional fields: 0 name, 1 path, 2 descriptor, 3 help string,
        /// 7 element size, 8 element type, 9 dimension count, and 10 onward one element count per
        /// dimension. Fields 4 to 6 are never read. On success it returns the filled object; on a
        /// conversion or lookup failure it returns a failure message and no object.
        /// </summary>
        private static MyResult<ArrayN> GetAssemblyArrayNEntry(UInt32 number, String allFields, Common.Interface.DescriptionFile.EDS.IParams edsInfoParams, List<AssemNBase> assemList, List<VariantNBase> variantList, List<BitStringVariantN> bitStringVariantList)
        {
            // Blank input counts as success with a null value, so callers have to handle an OK
            // result that holds nothing.
            if (String.IsNullOrWhiteSpace(allFields)) return MyResult<ArrayN>.OK(null);
            IReadOnlyList<String> fields = EdsConvert.GetFieldList(allFields);
            // Fields 0 to 9 are read by index with no further bounds checks, so at least ten
            // fields are needed before any indexing. Fields past the tenth are optional dimension
            // counts.
            if (fields.Count < 10)
            {
                return MyResult<ArrayN>.Failure("This required field size is less than 10.");
            }

            ArrayN result = new ArrayN(number);
            // currFieldIndex is 0-based, and each error message adds 1 to it. A bad help string at
            // index 3, for example, is reported as "Field 4".
            Int16 currFieldIndex = 0;
            String currField = fields[currFieldIndex];

            MyResult<String> parsedName = EdsConvert.ToEdsString(currField);
            if (!parsedName.Result)
                return MyResult<ArrayN>.Failure(String.Format("Field {0} - {1}", currFieldIndex + 1, parsedName.ErrorMessage));
            result.Name = parsedName.ReturnValue;


            // An empty path is stored as an empty string instead of being passed to ToEdsEpath.
            currFieldIndex = 1;
            currField = fields[currFieldIndex];
            if (String.IsNullOrWhiteSpace(currField))
            {
                result.Path = String.Empty;
            }
            else
            {
                MyResult<String> parsedPath = EdsConvert.ToEdsEpath(currField);
                if (!parsedPath.Result)
                    return MyResult<ArrayN>.Failure(String.Format("Field {0} - {1}", currFieldIndex + 1, parsedPath.ErrorMessage));
                result.Path = parsedPath.ReturnValue;
            }


            currFieldIndex = 2;
            currField = fields[currFieldIndex];
            if (String.IsNullOrWhiteSpace(currField))
            {
                // An empty descriptor defaults to 0 and does not fail.
                result.Descriptor = new UInt16?(0);
            }
            else
            {
                MyResult<UInt16> parsedDescriptor = EdsConvert.ToEdsWord(currField, 0, UInt16.MaxValue);
                if (!parsedDescriptor.Result)
                    return MyResult<ArrayN>.Failure(String.Format("Field {0} - {1}", currFieldIndex + 1, parsedDescriptor.ErrorMessage));
                result.Descriptor = parsedDescriptor.ReturnValue;
            }

            // An empty help string leaves HelpString unassigned, unlike the other optional fields
            // here, which get a default.
            currFieldIndex = 3;
            currField = fields[currFieldIndex];
            if (!String.IsNullOrWhiteSpace(currField))
            {
                parsedName = EdsConvert.ToEdsString(currField);
                if (!parsedName.Result)
                    return MyResult<ArrayN>.Failure(String.Format("Field {0} - {1}", currFieldIndex + 1, parsedName.ErrorMessage));
                result.HelpString = parsedName.ReturnValue;
            }

            // Index 7 comes directly after 3 because fields 4 to 6 are skipped. An empty element
            // size defaults to 0.
            currFieldIndex = 7;
            currField = fields[currFieldIndex];
            if (String.IsNullOrWhiteSpace(currField))
            {
                result.ArrayElementSize = new UInt16?(0);
            }
            else
            {
                MyResult<UInt16> parsedSize = EdsConvert.ToEdsUint(currField, 0, UInt16.MaxValue);
                if (!parsedSize.Result)
                    return MyResult<ArrayN>.Failure(String.Format("Field {0} - {1}", currFieldIndex + 1, parsedSize.ErrorMessage));
                result.ArrayElementSize = parsedSize.ReturnValue;
            }

            // The prefix tests run in this order because longer keywords share a start with
            // shorter ones. "AssemNExa…" also starts with "Assem", "VariantExa…" also starts with
            // "Variant", and "ConstructedParam…" would reach the "Param" branch if the two were
            // swapped. An empty field marks the element type as Custom with no referenced object.
            currFieldIndex = 8;
            currField = fields[currFieldIndex];
            if (String.IsNullOrWhiteSpace(currField))
            {
                result.ArrayElementType = null;
                result.ArrayElementTypeField = Assembly_Array_ArrayElementType.Custom;
            }
            else if (currField.StartsWith("AssemNExa"))
            {
                // Lookup failures are passed on with the helper's message alone, without the
                // "Field N" prefix the converters' errors get. A null message becomes an empty
                // string.
                MyResult<AssemNBase> parsedAssemNExa = FindAssemEntry(currField, AssemType.AssemNExa, assemList);
                if (!parsedAssemNExa.Result)
                    return MyResult<ArrayN>.Failure(parsedAssemNExa.ErrorMessage ?? "");
                result.ArrayElementType = parsedAssemNExa.ReturnValue;
                result.ArrayElementTypeField = Assembly_Array_ArrayElementType.AssemNExa;
            }
            else if (currField.StartsWith("Assem"))
            {
                MyResult<AssemNBase> parsedAssemN = FindAssemEntry(currField, AssemType.AssemN, assemList);
                if (!parsedAssemN.Result)
                    return MyResult<ArrayN>.Failure(parsedAssemN.ErrorMessage ?? "");
                result.ArrayElementType = parsedAssemN.ReturnValue;
                result.ArrayElementTypeField = Assembly_Array_ArrayElementType.AssemN;
            }
            else if (currField.StartsWith("VariantExa"))
            {
                MyResult<VariantNBase> parsedVariantNExa = FindVariantEntry(currField, VariantType.VariantExaN, variantList);
                if (!parsedVariantNExa.Result)
                    return MyResult<ArrayN>.Failure(parsedVariantNExa.ErrorMessage ?? "");
                result.ArrayElementType = parsedVariantNExa.ReturnValue;
                result.ArrayElementTypeField = Assembly_Array_ArrayElementType.VariantNExa;
            }
            else if (currField.StartsWith("Variant"))
            {
                MyResult<VariantNBase> parsedVariantN = FindVariantEntry(currField, VariantType.VariantN, variantList);
                if (!parsedVariantN.Result)
                    return MyResult<ArrayN>.Failure(parsedVariantN.ErrorMessage ?? "");
                result.ArrayElementType = parsedVariantN.ReturnValue;
                result.ArrayElementTypeField = Assembly_Array_ArrayElementType.VariantN;
            }
            else if (currField.StartsWith("BitStringVariant"))
            {
                // "BitStringVariant" cannot match the earlier "Variant" test because that test
                // checks the start of the string, so where this branch sits does not matter.
                MyResult<BitStringVariantN> parsedBitStringVariantN = FindBitStringVariantEntry(currField, bitStringVariantList);
                if (!parsedBitStringVariantN.Result)
                    return MyResult<ArrayN>.Failure(parsedBitStringVariantN.ErrorMessage ?? "");
                result.ArrayElementType = parsedBitStringVariantN.ReturnValue;
                result.ArrayElementTypeField = Assembly_Array_ArrayElementType.BitStringVariantN;
            }
            else if (currField.StartsWith("ConstructedParam"))
            {
                MyResult<IParamNBase> parsedConstructedParamN = FindParamEntry(currField, ParamType.ConstructedParamN, edsInfoParams);
                if (!parsedConstructedParamN.Result)
                    return MyResult<ArrayN>.Failure(parsedConstructedParamN.ErrorMessage ?? "");
                result.ArrayElementType = parsedConstructedParamN.ReturnValue;
                result.ArrayElementTypeField = Assembly_Array_ArrayElementType.ConstructedParam;
            }
            else if (currField.StartsWith("Param"))
            {
                MyResult<IParamNBase> parsedParamN = FindParamEntry(currField, ParamType.ParamN, edsInfoParams);
                if (!parsedParamN.Result)
                    return MyResult<ArrayN>.Failure(parsedParamN.ErrorMessage ?? "");
                result.ArrayElementType = parsedParamN.ReturnValue;
                result.ArrayElementTypeField = Assembly_Array_ArrayElementType.Param;
            }
            else
            {
                // Any text that does not start with one of the known keywords is rejected, so an
                // element type cannot be given as a number.
                return MyResult<ArrayN>.Failure("Format is wrong.");
            }

            // The dimension count has no blank-field default. The field is always converted and
            // must fit in a byte.
            currFieldIndex = 9;
            currField = fields[currFieldIndex];
            MyResult<Byte> parsedNumOfDims = EdsConvert.ToEdsUsint(currField, 0, Byte.MaxValue);
            if (!parsedNumOfDims.Result)
                return MyResult< ArrayN>.Failure(String.Format("Field {0} - {1}", currFieldIndex + 1, parsedNumOfDims.ErrorMessage));
            result.NumberOfDimensions = parsedNumOfDims.ReturnValue;

            // Every field from index 10 to the end becomes one 32-bit element count, in order.
            // With 12 fields, for example, indexes 10 and 11 give a two-item list. The count read
            // from field 9 is stored as it is and is not compared with this list's length.
            List<UInt32> listNumOfDimElems = new List<UInt32>();

            currFieldIndex = 10;
            for (; currFieldIndex < fields.Count; currFieldIndex++)
            {
                MyResult<UInt32> parsedNumOfDimElems = EdsConvert.ToEdsUdint(fields[currFieldIndex], 0, UInt32.MaxValue);
                if (!parsedNumOfDimElems.Result)
                    return MyResult<ArrayN>.Failure(String.Format("Field {0} - {1}", currFieldIndex + 1, parsedNumOfDimElems.ErrorMessage));
                listNumOfDimElems.Add(parsedNumOfDimElems.ReturnValue);
            }
            result.NumberOfDimensionElementsList = listNumOfDimElems;

            return MyResult<ArrayN>.OK(result);
        }

        /// <summary>
        /// Fills the caller's AssemNBase in place from fields 0 to 3 (name, path, size,
        /// descriptor), then reads member size/reference pairs from index 6 onward. Both the
        /// success result and the blank-input result carry null, so the caller reads the parsed
        /// data from the object it passed in. Fields assigned before a failure stay on that object.
        /// </summary>
        private static MyResult<AssemNBase> GetAssemblyAssemNEntry(AssemNBase assemNBase, String allFields, Common.Interface.DescriptionFile.EDS.IParams edsInfoParams, List<AssemNBase> assemList)
        {
            // Blank input returns at once and leaves the object untouched, including MemberList.
            if (String.IsNullOrWhiteSpace(allFields)) return MyResult<AssemNBase>.OK(null);
            IReadOnlyList<String> fields = EdsConvert.GetFieldList(allFields);

            // field_Num is 1-based, matching the numbers in the error messages. It counts up once
            // per loop pass until the loop stops after the sixth field.
            UInt32 field_Num = 1;

            foreach (String field in fields)
            {
                // The loop stops at the seventh field or earlier if there are fewer fields, so a
                // short entry simply leaves the later header properties unset.
                if (field_Num == 1)
                {	//Name
                    if (String.IsNullOrWhiteSpace(field))
                    {
                        assemNBase.Name = String.Empty;
                    }
                    else
                    {
                        MyResult<String> result = EdsConvert.ToEdsString(field);
                        if (!result.Result)
                            return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Name: {1}", field_Num, result.ErrorMessage));

                        assemNBase.Name = result.ReturnValue;
                    }
                }
                else if (field_Num == 2)
                {   //Path
                    if (String.IsNullOrWhiteSpace(field))
                    {
                        assemNBase.Path = String.Empty;
                    }
                    else
                    {
                        MyResult<String> result = EdsConvert.ToEdsEpath(field);
                        if (!result.Result)
                            return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Path: {1}", field_Num, result.ErrorMessage));

                        assemNBase.Path = result.ReturnValue;
                    }
                }
                else if (field_Num == 3)
                {   //Size
                    if (String.IsNullOrWhiteSpace(field))
                    {
                        // An empty size becomes null here. The array parser gives an empty size 0
                        // instead.
                        assemNBase.Size = null;
                    }
                    else
                    {
                        MyResult<UInt16> result = EdsConvert.ToEdsUint(field, 0, UInt16.MaxValue);
                        if (!result.Result)
                            return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Size: {1}", field_Num, result.ErrorMessage));

                        assemNBase.Size = result.ReturnValue;
                    }
                }
                else if (field_Num == 4)
                {  //Descriptor
                    // For a proxy assembly, a descriptor field that IsModule accepts only sets
                    // IsModuleDescriptor. Descriptor is then left unassigned, and the field is not
                    // parsed as a number.
                    if (assemNBase is ProxyAssemN && EdsConvert.IsModule(field))
                    {
                        ((assemNBase as ProxyAssemN)).IsModuleDescriptor = true;
                    }
                    else
                    {
                        if (String.IsNullOrWhiteSpace(field))
                        {
                            // An empty descriptor defaults to 0, the same as in the array parser.
                            assemNBase.Descriptor = (0);
                        }
                        else
                        {
                            MyResult<UInt16> result = EdsConvert.ToEdsWord(field, 0, UInt16.MaxValue);
                            if (!result.Result)
                                return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Descriptor: {1}", field_Num, result.ErrorMessage));
                            assemNBase.Descriptor = result.ReturnValue;
                        }
                    }
                }
                else if (field_Num == 5)
                {

                }
                else if (field_Num == 6)
                {

                }
                else break;

                // Only the passes for fields 1 to 6 reach this step. The seventh pass leaves
                // through the break.
                field_Num++;
            }

            // For a proxy assembly whose seventh field passes IsModuleMemberList, the members are
            // not parsed at all and MemberList is left unassigned. All other cases go on to pair
            // parsing.
            if ((assemNBase is ProxyAssemN) && fields.Count > 6 && EdsConvert.IsModuleMemberList(fields[6]))
            {	//IsModuleMemberList
                ((assemNBase as ProxyAssemN)).IsModuleMemberList = true;
            }
            else
            {
                // The parity check also keeps fields[i + 1] in range below. With 9 fields, for
                // example, the last pair would begin at index 8 with no partner, so the entry is
                // rejected first.
                List<AssemNBase.Member> member_List = new List<AssemNBase.Member>();

                // Members come in size/reference pairs, so only an even total number of fields is allowed
                if (fields.Count > 6 && fields.Count % 2 == 1)
                    return MyResult<AssemNBase>.Failure("The total number of fields is not even.");

                // Each pair is size at index i and reference at index i + 1. With 10 fields, i
                // takes the values 6 and 8, giving two members. With six or fewer fields the loop
                // does not run and the member list is empty.
                for (var i = 6; i < fields.Count; i += 2)
                {
                    String memberFieldSize = fields[i];
                    String memberFieldRef = fields[i + 1];

                    AssemNBase.Member member = new AssemNBase.Member();

                    //Members' Size
                    if (String.IsNullOrWhiteSpace(memberFieldSize))
                        member.Size = null;
                    else
                    {
                        // Error messages give the size as field i + 1 and the reference as field i
                        // + 2, both 1-based. For the first pair (i = 6) these are fields 7 and 8.
                        MyResult<UInt16> result = EdsConvert.ToEdsUint(memberFieldSize, 0, UInt16.MaxValue);
                        if (!result.Result)
                            return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Size ({1}): {2}", (i + 1), memberFieldSize, result.ErrorMessage));
                        member.Size = result.ReturnValue;
                    }

                    //Members' Reference
                    if (String.IsNullOrWhiteSpace(memberFieldRef))
                    {
                        // An empty reference is allowed and is recorded as the Null kind, with no
                        // referenced object.
                        member.Reference = null;
                        member.ReferenceField = Assembly_Assem_MemberReference.Null;
                    }
                    else
                    {
                        // Each reference form below is tried only while parsedRef is still false,
                        // so the first form that matches wins. Text that fails every form reaches
                        // the final failure.
                        Boolean parsedRef = false;

                        if (!parsedRef)
                            if (memberFieldRef.StartsWith("Assem"))
                            {
                                // The pattern accepts an entry name, a colon and a bit number,
                                // with optional spaces around the colon. For "Assem5 : 3", for
                                // example, the lookup uses "Assem5" and SpecifyingBit becomes 3.
                                // Text without a colon is used whole as the name to look up.
                                Regex test = new Regex(@"^Assem[0-9]+\s*:\s*[0-9]+$");
                                Boolean haveSpecifyingBit = test.IsMatch(memberFieldRef);
                                // HaveSpecifyingBit is set from the pattern match before the
                                // lookup, so it is already on the member even if the lookup then
                                // fails.
                                member.HaveSpecifyingBit = haveSpecifyingBit;

                                String entryToFind = String.Empty;

                                if (haveSpecifyingBit)
                                {
                                    // The pattern allows only one colon, so the split gives
                                    // exactly two parts. Trimming removes the spaces the pattern
                                    // allows.
                                    String[] spliter = memberFieldRef.Split(new char[] { ':' });
                                    entryToFind = spliter[0].Trim();

                                    MyResult<UInt32> result = EdsConvert.ToEdsUdint(spliter[1].Trim(), 0, UInt32.MaxValue);
                                    if (!result.Result)
                                        return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}): {2}", (i + 2), memberFieldRef, result.ErrorMessage));
                                    member.SpecifyingBit = result.ReturnValue;
                                }
                                else
                                {
                                    entryToFind = memberFieldRef;
                                }

                                // Lookups are always made with the AssemN kind here, and only
                                // against the assembly list the caller passed in.
                                MyResult<AssemNBase> parsedRefAssem = FindAssemEntry(entryToFind, AssemType.AssemN, assemList);
                                if (!parsedRefAssem.Result)
                                    return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}): {2}", (i + 2), memberFieldRef, parsedRefAssem.ErrorMessage));
                                member.ReferenceField = Assembly_Assem_MemberReference.AssemN;
                                member.Reference = parsedRefAssem.ReturnValue;

                                parsedRef = true;
                            }

                        // "ProxyAssem…" does not start with "Assem", so the assembly test above
                        // never takes it. This branch handles it the same way but looks it up as
                        // ProxyAssemN.
                        if (!parsedRef)
                            if (memberFieldRef.StartsWith("ProxyAssem"))
                            {
                                Regex test = new Regex(@"^ProxyAssem[0-9]+\s*:\s*[0-9]+$");
                                Boolean haveSpecifyingBit = test.IsMatch(memberFieldRef);
                                member.HaveSpecifyingBit = haveSpecifyingBit;

                                String entryToFind = String.Empty;

                                if (haveSpecifyingBit)
                                {
                                    String[] spliter = memberFieldRef.Split(new char[] { ':' });
                                    entryToFind = spliter[0].Trim();

                                    MyResult<UInt32> result = EdsConvert.ToEdsUdint(spliter[1].Trim(), 0, UInt32.MaxValue);
                                    if (!result.Result)
                                        return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}): {2}", (i + 2), memberFieldRef, result.ErrorMessage));
                                    member.SpecifyingBit = result.ReturnValue;
                                }
                                else
                                {
                                    entryToFind = memberFieldRef;
                                }

                                MyResult<AssemNBase> parsedRefAssem = FindAssemEntry(entryToFind, AssemType.ProxyAssemN, assemList);
                                if (!parsedRefAssem.Result)
                                    return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}): {2}", (i + 2), memberFieldRef, parsedRefAssem.ErrorMessage));
                                member.ReferenceField = Assembly_Assem_MemberReference.ProxyAssemN;
                                member.Reference = parsedRefAssem.ReturnValue;

                                parsedRef = true;
                            }

                        // "ProxyParam…" likewise does not start with "Param", so the ParamN and
                        // ProxyParamN tests cannot take each other's input.
                        if (!parsedRef)
                            if (memberFieldRef.StartsWith("Param"))
                            {
                                Regex test = new Regex(@"^Param[0-9]+\s*:\s*[0-9]+$");
                                Boolean haveSpecifyingBit = test.IsMatch(memberFieldRef);
                                member.HaveSpecifyingBit = haveSpecifyingBit;

                                String entryToFind = String.Empty;

                                if (haveSpecifyingBit)
                                {
                                    String[] spliter = memberFieldRef.Split(new char[] { ':' });
                                    entryToFind = spliter[0].Trim();

                                    MyResult<UInt32> result = EdsConvert.ToEdsUdint(spliter[1].Trim(), 0, UInt32.MaxValue);
                                    if (!result.Result)
                                        return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}): {2}", (i + 2), memberFieldRef, result.ErrorMessage));
                                    member.SpecifyingBit = result.ReturnValue;
                                }
                                else
                                {
                                    entryToFind = memberFieldRef;
                                }

                                // Parameter references are resolved from edsInfoParams, not from
                                // the assembly list.
                                MyResult<IParamNBase> parsedRefParam = FindParamEntry(entryToFind, ParamType.ParamN, edsInfoParams);
                                if (!parsedRefParam.Result)
                                    return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}): {2}", (i + 2), memberFieldRef, parsedRefParam.ErrorMessage));
                                member.ReferenceField = Assembly_Assem_MemberReference.ParamN;
                                member.Reference = parsedRefParam.ReturnValue;

                                parsedRef = true;
                            }

                        if (!parsedRef)
                            if (memberFieldRef.StartsWith("ProxyParam"))
                            {
                                Regex test = new Regex(@"^ProxyParam[0-9]+\s*:\s*[0-9]+$");
                                Boolean haveSpecifyingBit = test.IsMatch(memberFieldRef);
                                member.HaveSpecifyingBit = haveSpecifyingBit;

                                String entryToFind = String.Empty;

                                if (haveSpecifyingBit)
                                {
                                    String[] spliter = memberFieldRef.Split(new char[] { ':' });
                                    entryToFind = spliter[0].Trim();

                                    MyResult<UInt32> result = EdsConvert.ToEdsUdint(spliter[1].Trim(), 0, UInt32.MaxValue);
                                    if (!result.Result)
                                        return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}): {2}", (i + 2), memberFieldRef, result.ErrorMessage));
                                    member.SpecifyingBit = result.ReturnValue;
                                }
                                else
                                {
                                    entryToFind = memberFieldRef;
                                }

                                MyResult<IParamNBase> parsedRefParam = FindParamEntry(entryToFind, ParamType.ProxyParamN, edsInfoParams);
                                if (!parsedRefParam.Result)
                                    return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}): {2}", (i + 2), memberFieldRef, parsedRefParam.ErrorMessage));
                                member.ReferenceField = Assembly_Assem_MemberReference.ProxyParamN;
                                member.Reference = parsedRefParam.ReturnValue;

                                parsedRef = true;
                            }

                        // These names are matched exactly and case-sensitively. Each one is kept
                        // as its own string under the Reserved kind, without any lookup.
                        if (!parsedRef)
                            if (memberFieldRef.Equals("ExternalID") ||
                                memberFieldRef.Equals("InputSlotMask0") ||
                                memberFieldRef.Equals("InputSlotMask1") ||
                                memberFieldRef.Equals("OutputSlotMask0") ||
                                memberFieldRef.Equals("OutputSlotMask1") ||
                                memberFieldRef.Equals("ConfigSlotMask0") ||
                                memberFieldRef.Equals("ConfigSlotMask1"))
                            {
                                member.ReferenceField = Assembly_Assem_MemberReference.Reserved;
                                member.Reference = memberFieldRef;

                                parsedRef = true;
                            }

                        // A quoted reference is converted by ConvertPackedToPaddedEPATH, and the
                        // converted text is stored under the Path kind.
                        if (!parsedRef)
                            if (memberFieldRef.StartsWith("\"") && memberFieldRef.EndsWith("\""))
                            {
                                MyResult<String> result = EdsConvert.ConvertPackedToPaddedEPATH(memberFieldRef);
                                if (!result.Result)
                                    return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}): {2}", (i + 2), memberFieldRef, result.ErrorMessage));
                                member.ReferenceField = Assembly_Assem_MemberReference.Path;
                                member.Reference = result.ReturnValue;

                                parsedRef = true;
                            }

                        // The last form tried is a plain unsigned 32-bit number. If it does not
                        // convert, that is not an error here; the text just drops through to the
                        // failure below.
                        if (!parsedRef)
                        {
                            MyResult<UInt32> result = EdsConvert.ToEdsUdint(memberFieldRef, 0, UInt32.MaxValue);
                            if (result.Result)
                            {
                                member.ReferenceField = Assembly_Assem_MemberReference.DWord;
                                member.Reference = result.ReturnValue;

                                parsedRef = true;
                            }
                        }

                        // Reached only when no form matched, for example an unquoted word that is
                        // neither a known keyword prefix nor a reserved name nor a number.
                        if (!parsedRef)
                            return MyResult<AssemNBase>.Failure(String.Format("Field {0} - Member Reference ({1}) cannot be referenced.", (i + 2), memberFieldRef));
                    }

                    // Members are added in the order their pairs appear in the field list.
                    member_List.Add(member);
                }
                // MemberList is replaced, not added to, so calling this again on the same object
                // drops the members from the earlier call.
                assemNBase.MemberList = member_List;

            }

            // Success carries no value. The parsed data is the header and member state now set on
            // assemNBase.
            return MyResult<AssemNBase>.OK(null);
        }

	}
}
