/*
 * Maps between variable names and device addresses in a project. The forward path takes a name,
 * possibly dotted or indexed, resolves the first layer in the local sheet or the global sheets,
 * then walks struct, union and array layers, adding word and bit offsets to the base address and
 * formatting the result as "LocationWord" or "LocationWord.Bit". The reverse path takes an
 * address, searches local, POU, FB-instance or global variables, and rebuilds a display name. Two
 * private properties, DimensionString and IsFloatMatch, carry results from the reverse lookup
 * helpers back to TryGetGraphicLangTryGetVarConverter, so they are only meaningful right after
 * that lookup runs.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    public class IspVarAddressManager : VarAddressManager
    {
        /// <summary>
        /// Array index text found by the last reverse lookup (for example "0" or "7"), read when
        /// building "name[index]"; reset at the start of TryGetGraphicLangTryGetVarConverter.
        /// </summary>
        private string DimensionString { get; set; } = String.Empty;

        private AddressManager addressManager;

        /// <summary>
        /// Supplies sizes in words for elementary, struct, union and bool-array types; every offset
        /// computed here is counted in these word units.
        /// </summary>
        private IspVarTypeSizer ispVarTypeSizer;

        /// <summary>
        /// Kept separately from the base class's ProgrammingProject and used for the global
        /// fallback when resolving the first segment of a dotted name.
        /// </summary>
        private ProgrammingProject programmingProject;

        public IspVarAddressManager(ProgrammingProject programmingProject,
                                    AddressManager addressManager,
                                    IspVarTypeSizer ispVarTypeSizer)
            : base(programmingProject)
        {
            this.addressManager = addressManager;
            this.ispVarTypeSizer = ispVarTypeSizer;
            this.programmingProject = programmingProject;
        }

        /// <summary>
        /// True when "X8" is rejected as an address, which the code takes to mean X and Y numbers
        /// are octal; CombineAddressAndWordLength and AddressInArray then count X and Y addresses
        /// in base 8.
        /// </summary>
        protected bool IsSupportXYinOct
        {
            get { return !addressManager.IsValidAddress("X8"); }
        }

        /// <summary>
        /// Returns the address just past a value of the given type stored at baseAddress. A BOOL
        /// whose base address has a bit part is shifted in bits, everything else in words; an
        /// address that fails format validation comes back unchanged.
        /// </summary>
        protected override string GetAddressShiftTypeSize(string baseAddress, string workSheetName, BaseType type)
        {
            int length = ispVarTypeSizer.GetTypeSizeInWords(type);//Word

            if (addressManager.ValidateAddressFormat(baseAddress, out Addressing addressing))
            {
                //Coil
                if (IsBoolType(type) && !string.IsNullOrEmpty(addressing.DecimalPlaceValue))
                {
                    return CombineAddressAndBoolLength(addressing, length);
                }
                //Register
                return CombineAddressAndWordLength(addressing, length);
            }
            return baseAddress;
        }

        /// <summary>
        /// Computes the address of an indexed array element from the array's base address. The
        /// offset is the element size times the index count from TryGetArrayMemberSize. For BOOL
        /// arrays whose base has a bit part, the "C_Tag_Table" sheet treats the offset as whole
        /// words with bit 0, while other sheets add it as bits. On success the element type is
        /// returned.
        /// </summary>
        protected override bool TryGetArrayMemeberAddress(ArrayType arrayType, VarTokenInfo variableInfo, string baseAddress, string workSheetName, out string address, out BaseType type)
        {
            type = null;
            if (addressManager.ValidateAddressFormat(baseAddress, out Addressing addressing))
            {
                int length = 0;
                if (TryGetArrayMemberSize(arrayType, variableInfo, out length))
                {
                    //Coil
                    if (IsBoolType(arrayType.BaseType) && !string.IsNullOrEmpty(addressing.DecimalPlaceValue))
                    {
                        // Worked example: base "Loc5.0", offset 3 gives "Loc8.0" here, but
                        // "Loc5.3" through CombineAddressAndBoolLength.
                        if(workSheetName == "C_Tag_Table")
                        {
                            address = CombineCAddressAndBoolLength(addressing, length);
                        }
                        else
                        {
                            address = CombineAddressAndBoolLength(addressing, length);
                        }
                        
                        type = arrayType.BaseType;
                        return true;
                    }
                    //Register
                    address = CombineAddressAndWordLength(addressing, length);
                    type = arrayType.BaseType;
                    return true;
                }
            }
            else if (string.IsNullOrWhiteSpace(baseAddress))
            {
                int size = 0;
                if (TryGetArrayMemberSize(arrayType, variableInfo, out size))
                {
                    type = arrayType.BaseType;
                }
            }
            address = String.Empty;
            return false;
        }

        /// <summary>
        /// Turns "register address + bit number" into a bit address, only for non-BOOL types. The
        /// bit number selects a word inside the value: bits 0-15 are in word 0, 16-31 in word 1,
        /// and so on up to 63. The value must be at least that many words long. Example: a two-word
        /// type with bit 20 gives word offset 1 and bit 20 % 16 = 4. Bits beyond the type's length,
        /// negative bits, or bits above 63 fail.
        /// </summary>
        protected override bool TryGetAddressWithExtraBitValue(string address, int bitValue, BaseType type, out string result)
        {
            int length = ispVarTypeSizer.GetTypeSizeInWords(type);//Word
            if (IsBoolType(type))
            {
                result = string.Empty;
                return false;
            }
            if (addressManager.ValidateAddressFormat(address, out Addressing addressing))
            {
                if (length >= 1 && bitValue >= 0 && bitValue <= 15)
                {
                    result = CombineAddressAndWordBoolLength(addressing, 0, bitValue);
                    return true;
                }
                else if (length >= 2 && bitValue >= 16 && bitValue <= 31)
                {
                    result = CombineAddressAndWordBoolLength(addressing, 1, bitValue % 16);
                    return true;
                }
                else if (length >= 3 && bitValue >= 32 && bitValue <= 47)
                {
                    result = CombineAddressAndWordBoolLength(addressing, 2, bitValue % 16);
                    return true;
                }
                else if (length >= 4 && bitValue >= 48 && bitValue <= 63)
                {
                    result = CombineAddressAndWordBoolLength(addressing, 3, bitValue % 16);
                    return true;
                }
            }
            result = string.Empty;
            return false;
        }
	    
        /// <summary>
        /// Handles two-layer names whose second layer is a plain number, such as "Var.5". It
        /// resolves "Var" on its own, then applies the bit through TryGetAddressWithExtraBitValue,
        /// and reports the result as BOOL. Any failing step returns false with a null type.
        /// </summary>
        protected override bool TryGetVarAddressWithBit(LocalVarWorkSheet localVarWorkSheet, LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type)
        {
            if (layerVariableInfo.LayerCount == 2
                && !layerVariableInfo.LayerVariables[1].IsArray()
                && int.TryParse(layerVariableInfo.LayerVariables[1].BaseName, out int bitValue)
                && TryGetOneLayerVarAddressWithLocalVarWorkSheet(localVarWorkSheet, layerVariableInfo.LayerVariables[0], out address, out type)
                && TryGetAddressWithExtraBitValue(address, bitValue, type, out address))
            {
                type = new ElementaryType(ElementaryDataType.BOOL);
                return true;
            }
            type = null;
            address = String.Empty;
            return false;
        }

        /// <summary>
        /// Same as the overload above, but passes isEditorMode through to the one-layer lookup of
        /// the first segment.
        /// </summary>
        protected override bool TryGetVarAddressWithBit(LocalVarWorkSheet localVarWorkSheet, LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type, bool isEditorMode = false)
        {
            if (layerVariableInfo.LayerCount == 2
                && !layerVariableInfo.LayerVariables[1].IsArray()
                && int.TryParse(layerVariableInfo.LayerVariables[1].BaseName, out int bitValue)
                && TryGetOneLayerVarAddressWithLocalVarWorkSheet(localVarWorkSheet, layerVariableInfo.LayerVariables[0], out address, out type, isEditorMode)
                && TryGetAddressWithExtraBitValue(address, bitValue, type, out address))
            {
                type = new ElementaryType(ElementaryDataType.BOOL);
                return true;
            }
            type = null;
            address = String.Empty;
            return false;
        }

        /// <summary>
        /// Resolves a member address for a variable of a user data type. The type names "Action",
        /// "Transition" and "Step" (case-insensitive) use the SFC layout in TryGetSfcMemberAddress;
        /// all other data types use TryGetMemberAddress. Unknown type names fail.
        /// </summary>
        protected override bool TryGetVarMemberAddress(string derivedTypeName, LayerVarTokenInfo layerVarInfo, string baseAddress, out string address, out BaseType type)
        {
            type = null;
            if (ProgrammingProject.TryGetDut(derivedTypeName, out DataType dut))
            {
                if (derivedTypeName.EqualsIgnoreCase("Action")
                    || derivedTypeName.EqualsIgnoreCase("Transition")
                    || derivedTypeName.EqualsIgnoreCase("Step"))
                {
                    if (TryGetSfcMemberAddress(dut.BaseType, layerVarInfo, baseAddress, out address, out type))
                    {
                        return true;
                    }
                    address = String.Empty;
                    return false;
                }
                else
                {
                    if (TryGetMemberAddress(dut.BaseType, layerVarInfo, baseAddress, out address, out type))
                    {
                        return true;
                    }
                    address = String.Empty;
                    return false;
                }
            }
            address = String.Empty;
            return false;
        }

        /// <summary>
        /// SFC variant of TryGetMemberAddress: walks layers 1.. through
        /// TryGetSfcVarMemberSizeAndType, which only descends into struct types, so any layer
        /// inside a non-struct fails the whole lookup.
        /// </summary>
        protected bool TryGetSfcMemberAddress(BaseType firstLayerType, LayerVarTokenInfo layerVarInfo, string baseAddress, out string address, out BaseType type)
        {
            int wordSize = 0;
            int bitSize = 0;
            int tempWordSize = 0;
            int tempBitSize = 0;
            type = firstLayerType;
            Addressing addressing;
            for (int i = 1; i < layerVarInfo.LayerCount; i++)
            {
                if (TryGetSfcVarMemberSizeAndType(layerVarInfo.LayerVariables[i], type, out tempWordSize, out tempBitSize, out type))
                {
                    wordSize += tempWordSize;
                    bitSize += tempBitSize;
                }
                else
                {
                    address = String.Empty;
                    type = null;
                    return false;
                }
            }

            if (addressManager.ValidateAddressFormat(baseAddress, out addressing))
            {
                if (IsBoolType(type) || IsBoolArrayType(type))
                {
                    address = CombineAddressAndWordBoolLength(addressing, tempWordSize, tempBitSize);
                }
                else
                {
                    if (tempBitSize != 0)
                    {
                        tempWordSize += ispVarTypeSizer.GetBoolArraySizeInWords(tempBitSize);
                    }
                    address = CombineAddressAndWordLength(addressing, tempWordSize);
                }
                return true;
            }

            address = string.Empty;
            return false;
        }

        /// <summary>
        /// Walks layers 1..LayerCount-1 of a dotted name, starting from the first layer's type. For
        /// each layer it adds that member's word offset and bit offset. The final type chooses the
        /// format: BOOL or BOOL array gives "Word.Bit"; other types round the accumulated bits up
        /// into words and give a word address. Example: base "Loc10" with 3 words and no bits
        /// before an INT member gives "Loc13".
        /// </summary>
        protected override bool TryGetMemberAddress(BaseType firstLayerType, LayerVarTokenInfo layerVarInfo, string baseAddress, out string address, out BaseType type)
        {
            int wordSize = 0;
            int bitSize = 0;
            int tempWordSize = 0;
            int tempBitSize = 0;
            type = firstLayerType;
            Addressing addressing;
            // Each step replaces type with the member type, so the next layer is looked up inside
            // it; a missing member aborts with an empty address and null type.
            for (int i = 1; i < layerVarInfo.LayerCount; i++)
            {
                if (TryGetVarMemberSizeAndType(layerVarInfo.LayerVariables[i], type, out tempWordSize, out tempBitSize, out type))
                {
                    wordSize += tempWordSize;
                    bitSize += tempBitSize;
                }
                else
                {
                    address = String.Empty;
                    type = null;
                    return false;
                }
            }

            if (addressManager.ValidateAddressFormat(baseAddress, out addressing))
            {
                if (IsBoolType(type) || IsBoolArrayType(type))
                {
                    address = CombineAddressAndWordBoolLength(addressing, wordSize, bitSize);
                }
                else
                {
                    // Bits collected from BOOL array offsets are converted to whole words here
                    // before being added to the word offset for a non-bit target.
                    if (bitSize != 0)
                    {
                        wordSize += ispVarTypeSizer.GetBoolArraySizeInWords(bitSize);
                    }
                    address = CombineAddressAndWordLength(addressing, wordSize);
                }
                return true;
            }
            address = String.Empty;
            return false;
        }

        /// <summary>
        /// True only for an ArrayType whose element type is elementary BOOL.
        /// </summary>
        private bool IsBoolArrayType(BaseType baseType)
        {
            if (baseType is ArrayType && IsBoolType((baseType as ArrayType).BaseType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a word offset and a bit offset to an address, carrying whole words out of the bit
        /// index. A base with no bit part starts at bit 0. Example: Length 10, bit part 12,
        /// wordLength 1, bitLength 6 gives bitIndex 18 and wordIndex 11, then carry gives word 12,
        /// bit 2, so the result is "Loc12.2". Integer division also handles bit indexes of 32 and
        /// above.
        /// </summary>
        private string CombineAddressAndWordBoolLength(Addressing addressing,
                                                     int wordLength,
                                                     int bitLength)
        {
            int bitIndex;
            if (String.IsNullOrEmpty(addressing.DecimalPlaceValue))
            {
                bitIndex = bitLength;
            }
            else
            {
                bitIndex = Convert.ToInt32(addressing.DecimalPlaceValue) + bitLength;
            }
            int wordIndex = Convert.ToInt32(addressing.Length) + wordLength;
            if (bitIndex >= 16)
            {
                wordIndex += (bitIndex / 16);
                bitIndex = bitIndex % 16;
            }
            return addressing.Location + wordIndex.ToString() + "." + bitIndex.ToString();
        }
        /// <summary>
        /// Treats length as whole words and always returns bit 0: Length 5 plus length 3 gives
        /// "Loc8.0", even if the base had a bit part.
        /// </summary>
        private string CombineCAddressAndBoolLength(Addressing addressing,
                                                     int length)
        {
            int bitIndex = 0;
            int wordIndex = length;
           
            wordIndex += Convert.ToInt32(addressing.Length);
        
            return addressing.Location + wordIndex.ToString() + "." + bitIndex.ToString();
        }
        /// <summary>
        /// Adds length bits to the base bit number and carries into words. It requires a bit part,
        /// because Convert.ToInt32 is applied to DecimalPlaceValue. Example: "Loc100.14" plus 5
        /// gives bit 19, which becomes word 1, bit 3, so the result is "Loc101.3".
        /// </summary>
        private string CombineAddressAndBoolLength(Addressing addressing,
                                                   int length)
        {
            int bitIndex = Convert.ToInt32(addressing.DecimalPlaceValue) + length;
            int wordIndex = 0;
            if (bitIndex >= 16)
            {
                wordIndex = bitIndex / 16;
                bitIndex = bitIndex % 16;
            }
            wordIndex += Convert.ToInt32(addressing.Length);
            return addressing.Location + wordIndex.ToString() + "." + bitIndex.ToString();
        }


        /// <summary>
        /// Adds a word offset to the numeric part of an address. When X/Y addresses are octal and
        /// the original address validates, the number is parsed and printed in base 8. Example:
        /// "X17" plus 3 gives 15 + 3 = 18, printed as "X22". Otherwise plain decimal addition is
        /// used, so "D100" plus 3 gives "D103".
        /// </summary>
        private string CombineAddressAndWordLength(Addressing addressing,
                                                   int length)
        {
            int lengthValue = Convert.ToInt32(addressing.Length) + length;
            if (IsSupportXYinOct)
            {
                if (addressing.Location == "X" || addressing.Location == "Y")
                {
                    if (addressManager.IsValidAddress(addressing.OriginalString))
                    {
                        int lengthOctValue = Convert.ToInt32(addressing.Length, 8);
                        lengthOctValue += length;
                        return addressing.Location + Convert.ToString(lengthOctValue, 8);
                    }
                }
            }

            return addressing.Location + lengthValue.ToString();
        }

        /// <summary>
        /// Returns the offset in words of an indexed element: element size times the count that
        /// arrayType.TryGetIndexCount gives for the parsed integer indexes. Elements can be
        /// elementary types, or DUTs that are structs, unions or enums; enums are sized as INT.
        /// Other element kinds, non-integer indexes, or indexes rejected by the array all fail with
        /// size 0.
        /// </summary>
        private bool TryGetArrayMemberSize(ArrayType arrayType, VarTokenInfo variableInfo, out int size)
        {
            if (arrayType.BaseType is ElementaryType)
            {
                ElementaryType elementaryType = arrayType.BaseType as ElementaryType;

                int indexCount = 0;
                if (variableInfo.TryGetIntIndexList(out List<int> indexList))
                {
                    if (arrayType.TryGetIndexCount(indexList, out indexCount))
                    {
                        size = ispVarTypeSizer.GetElementaryTypeSizeInWords(elementaryType) * indexCount;
                        return true;
                    }
                    size = 0;
                    return false;
                }
                size = 0;
                return false;
            }
            else if (arrayType.BaseType is DerivedType)
            {
                String derivedTypeName = (arrayType.BaseType as DerivedType).Name;
                if (ProgrammingProject.TryGetDut(derivedTypeName, out DataType dut))
                {
                    if (dut.BaseType is StructType)
                    {
                        StructType structBaseType = dut.BaseType as StructType;

                        int indexCount = 0;
                        if (variableInfo.TryGetIntIndexList(out List<int> indexList))
                        {
                            if (arrayType.TryGetIndexCount(indexList, out indexCount))
                            {
                                size = ispVarTypeSizer.GetStructSizeInWords(structBaseType) * indexCount;
                                return true;
                            }
                            size = 0;
                            return false;
                        }

                        size = 0;
                        return false;
                    }
                    else if (dut.BaseType is UnionType)
                    {
                        UnionType unionBaseType = dut.BaseType as UnionType;

                        int indexCount = 0;
                        if (variableInfo.TryGetIntIndexList(out List<int> indexList))
                        {
                            if (arrayType.TryGetIndexCount(indexList, out indexCount))
                            {
                                size = ispVarTypeSizer.GetUnionSizeInWords(unionBaseType) * indexCount;
                                return true;
                            }
                            size = 0;
                            return false;
                        }
                        size = 0;
                        return false;
                    }
                    else if (dut.BaseType is EnumType)
                    {
                        int indexCount = 0;
                        if (variableInfo.TryGetIntIndexList(out List<int> indexList))
                        {
                            if (arrayType.TryGetIndexCount(indexList, out indexCount))
                            {
                                size = ispVarTypeSizer.GetElementaryTypeSizeInWords(new ElementaryType(ElementaryDataType.INT)) * indexCount;
                                return true;
                            }
                            size = 0;
                            return false;
                        }
                        size = 0;
                        return false;
                    }
                    size = 0;
                    return false;
                }
                else
                {
                    ProgrammingProject.PouManager.TryGetProgramPouByName(derivedTypeName, out POU pou);
                    size = 0;
                    return false;
                }
            }
            size = 0;
            return false;
        }

        /// <summary>
        /// SFC variant: only struct parents are walked; any other parent type yields false with
        /// zero sizes.
        /// </summary>
        private bool TryGetSfcVarMemberSizeAndType(VarTokenInfo variableInfo, BaseType upperLayerType, out int wordSize, out int bitSize, out BaseType memberType)
        {
            wordSize = 0;
            bitSize = 0;
            memberType = null;
            if (upperLayerType is StructType)
            {
                StructType structType = upperLayerType as StructType;
                return TryGetSfcStructMemberSizeAndType(structType, variableInfo, out wordSize, out bitSize, out memberType);
            }
            return false;
        }

        /// <summary>
        /// Finds a member's offsets and type inside upperLayerType. Structs and unions are searched
        /// by name. Derived types are resolved through the project's DUTs and searched again.
        /// Arrays are searched through their element type, so "arr[1].field" can reach a struct
        /// field. For elementary parents, a numeric segment selects that bit: wordSize 0, bitSize =
        /// the number, and the type becomes BOOL.
        /// </summary>
        private bool TryGetVarMemberSizeAndType(VarTokenInfo variableInfo, BaseType upperLayerType, out int wordSize, out int bitSize, out BaseType memberType)
        {
            wordSize = 0;
            bitSize = 0;
            memberType = null;
            if (upperLayerType is StructType)
            {
                StructType structType = upperLayerType as StructType;
                return TryGetStructMemberSizeAndType(structType, variableInfo, out wordSize, out bitSize, out memberType);
            }
            else if (upperLayerType is UnionType)
            {
                UnionType unionType = upperLayerType as UnionType;
                return TryGetUnionMemberSizeAndType(unionType, variableInfo, out wordSize, out bitSize, out memberType);
            }
            else if (upperLayerType is DerivedType)
            {
                String derivedTypeName = (upperLayerType as DerivedType).Name;
                if (ProgrammingProject.TryGetDut(derivedTypeName, out DataType dut))
                {
                    return TryGetVarMemberSizeAndType(variableInfo, dut.BaseType, out wordSize, out bitSize, out memberType);
                }
                ProgrammingProject.PouManager.TryGetProgramPouByName(derivedTypeName, out POU pou);
                return false;
            }
            else if (upperLayerType is ArrayType)
            {
                ArrayType arrayType = upperLayerType as ArrayType;
                return TryGetVarMemberSizeAndType(variableInfo, arrayType.BaseType, out wordSize, out bitSize, out memberType);
            }
            else if (upperLayerType is ElementaryType)
            {
                if (Int32.TryParse(variableInfo.BaseName, out int bitValue))
                {
                    memberType = new ElementaryType(ElementaryDataType.BOOL);
                    wordSize = 0;
                    bitSize = bitValue;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// SFC struct layout: every BOOL member before the target takes one bit and every other
        /// member takes its full word size. The members are counted in declaration order until the
        /// name matches, case-insensitively. An indexed target adds the array element offset, in
        /// bits for BOOL arrays and in words otherwise. Indexing a non-array member fails. The type
        /// returned is the member's declared type.
        /// </summary>
        private bool TryGetSfcStructMemberSizeAndType(StructType structType, VarTokenInfo structMember, out int wordSize, out int bitSize, out BaseType type)
        {
            wordSize = 0;
            bitSize = 0;
            type = null;
            for (int i = 0; i < structType.StructBody.Count; i++)
            {
                if (!structType.StructBody[i].Name.EqualsIgnoreCase(structMember.BaseName))
                {
                    if (IsBoolType(structType.StructBody[i].DataType))
                    {
                        bitSize++;
                    }
                    else
                    {
                        wordSize += ispVarTypeSizer.GetTypeSizeInWords(structType.StructBody[i].DataType);
                    }
                    continue;
                }

                if (structMember.IsArray() && structType.StructBody[i].DataType is ArrayType)
                {
                    ArrayType arrayType = structType.StructBody[i].DataType as ArrayType;
                    if (TryGetArrayMemberSize(arrayType, structMember, out int arraySize))
                    {
                        if (IsBoolType(arrayType.BaseType))
                        {
                            bitSize += arraySize;
                        }
                        else
                        {
                            wordSize += arraySize;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }else if (structMember.IsArray() && !(structType.StructBody[i].DataType is ArrayType))
                {
                    return false;
                }
                type = structType.StructBody[i].DataType;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Union members all start at the union's base, so only an array index on the matched
        /// member adds an offset. When the original token text contains "[", the element type is
        /// returned instead of the array type. Indexing a non-array member, or an unknown name,
        /// fails.
        /// </summary>
        private bool TryGetUnionMemberSizeAndType(UnionType unionType, VarTokenInfo unionMember, out int wordSize, out int bitSize, out BaseType type)
        {
            wordSize = 0;
            bitSize = 0;
            type = null;
            for (int i = 0; i < unionType.UnionBody.Count; i++)
            {
                if (unionType.UnionBody[i].Name.EqualsIgnoreCase(unionMember.BaseName))
                {
                    type = unionType.UnionBody[i].DataType;
                    if (unionMember.IsArray() && type is ArrayType)
                    {
                        ArrayType arrayType = type as ArrayType;
                        if (TryGetArrayMemberSize(arrayType, unionMember, out int arraySize))
                        {
                            if (IsBoolType(arrayType.BaseType))
                            {
                                bitSize += arraySize;
                            }
                            else
                            {
                                wordSize += arraySize;
                            }
                            if (unionMember.OriginalName.Contains("["))
                            {
                                type = arrayType.BaseType;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (unionMember.IsArray() && !(type is ArrayType))
                    {
                        return false;
                    }
                    return true;

                }
            }
            return false;
        }

        /// <summary>
        /// Standard struct layout: the target's word offset is the sum of GetTypeSizeInWords over
        /// every member declared before it. Example: members A, B, C sized 1, 2, 1 words give C an
        /// offset of 3. An array index then adds the element offset, in bits for BOOL arrays, and
        /// the element type replaces the array type when the name was written with "[".
        /// </summary>
        private bool TryGetStructMemberSizeAndType(StructType structType, VarTokenInfo structMember, out int wordSize, out int bitSize, out BaseType type)
        {
            wordSize = 0;
            bitSize = 0;
            type = null;
            for (int i = 0; i < structType.StructBody.Count; i++)
            {
                if (structType.StructBody[i].Name.EqualsIgnoreCase(structMember.BaseName))
                {
                    type = structType.StructBody[i].DataType;
                    if (structMember.IsArray() && type is ArrayType)
                    {
                        ArrayType arrayType = type as ArrayType;
                        if (TryGetArrayMemberSize(arrayType, structMember, out int arraySize))
                        {
                            if (IsBoolType(arrayType.BaseType))
                            {
                                bitSize += arraySize;
                            }
                            else
                            {
                                wordSize += arraySize;
                            }
                            if (structMember.OriginalName.Contains("["))
                            {
                                type = arrayType.BaseType;
                            }
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (structMember.IsArray() && !(structType.StructBody[i].DataType is ArrayType))
                    {
                        return false;
                    }
                    return true;
                }
                // Reached only for members before the match, so wordSize ends as the preceding
                // members' total size.
                wordSize += ispVarTypeSizer.GetTypeSizeInWords(structType.StructBody[i].DataType);
            }
            return false;
        }

        /// <summary>
        /// Set by the address lookups: true when the address matched a variable's own or element
        /// address exactly, false when only the part before "." matched. It decides whether the
        /// ".bit" suffix is kept in the rebuilt name.
        /// </summary>
        private bool IsFloatMatch { set; get; }

        /// <summary>
        /// Converts an address back into a variable name for display. State is reset first, because
        /// the lookup below fills DimensionString and IsFloatMatch. Derived-type variables are
        /// accepted only when their DUT is a union. Arrays become "name[index]", with the last
        /// ".segment" appended when only the word part matched. For a global variable at "D100",
        /// the address "D100.3" matches by its first group, which leaves IsFloatMatch false, so the
        /// result is "Name.3".
        /// </summary>
        public override bool TryGetGraphicLangTryGetVarConverter(LocalVarWorkSheet varWorkSheet, string address, out string varName)
        {
            varName = string.Empty;
            DimensionString = string.Empty;
            IsFloatMatch = false;
            if (TryGetVarInLocalAndGlobalByAddress(varWorkSheet, address, out Variable variable))
            {
                DataType dataType = null;
                ProgrammingProject.DutManager.TryGetDut(variable.DataType.ToString(), out dataType);
                if (variable.DataType is DerivedType)
                {
                    if (!(dataType?.BaseType is UnionType))
                    {
                        return false;
                    }
                }

                if (variable.DataType is ArrayType)
                {
                    if (address.Contains(".") && !IsFloatMatch)
                    {
                        var addresses = address.Split('.');
                        string UnionAddress = addresses.Last();
                        varName = variable.Name + "[" + DimensionString + "]" + "." + UnionAddress;
                    }
                    else
                    {
                        varName = variable.Name + "[" + DimensionString + "]";
                    }
                }
                else if (address.Contains(".") && !IsFloatMatch)
                {
                    var addresses = address.Split('.');
                    string UnionAddress = addresses.Last();
                    varName = variable.Name + "." + UnionAddress;
                }
                else if (address.Contains(".") && IsFloatMatch)
                {
                    Addressing  variableAddress = null;
                    addressManager.ValidateAddressFormat(variable.Address, out variableAddress);
                    Addressing wordAddress = null;
                    if ((addressManager.ValidateAddressFormat(address, out wordAddress))&& 
                        (variableAddress.SizeUnit == wordAddress?.SizeUnit))
                    {
                        varName = variable.Name;
                    }
                    else
                    {
                        var addresses = address.Split('.');
                        string UnionAddress = addresses.Last();
                        varName = variable.Name + "." + UnionAddress;
                    }
                }
                else
                {
                    varName = variable.Name;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// True only for an elementary type whose data type is BOOL.
        /// </summary>
        bool IsBoolType(BaseType baseType)
        {
            if (baseType is ElementaryType && (baseType as ElementaryType).DataType == ElementaryDataType.BOOL)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks one variable against an address. An exact case-insensitive match sets
        /// IsFloatMatch, and array variables get index "0". Otherwise, for arrays, AddressInArray
        /// finds which element the address falls on and stores its index and match kind. The shared
        /// properties are written only on success.
        /// </summary>
        private bool TryGetVariable(Variable variable, string address)
        {
            if (address.EqualsIgnoreCase(variable.Address))
            {
                if (variable.DataType is ArrayType)
                {
                    DimensionString = "0";
                }
                IsFloatMatch = true;
                return true;
            }

            var addressNum = String.Empty;
            bool isFloat = false;

            if (variable.DataType is ArrayType) 
            {
                if (AddressInArray(variable.DataType as ArrayType, variable.Address, address, out addressNum, out isFloat))
                {
                    DimensionString = addressNum;
                    IsFloatMatch = isFloat;
                    return true;
                }
            }

            return false;
        }

        private bool TryGetVariableByNameInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable, bool IsEditorMode = false)
        {
            var isFloat = false;
            var isArrayMember = false;
            variable = null;

            var varSplit = varName.Split('.');
            if (!string.IsNullOrWhiteSpace(varName))
            {
                var firstType = true;

                foreach (var vName in varSplit)
                {
                    string vn = vName;
                    isArrayMember = false;

                    if (vName.Contains("[") && vName.Contains("]"))
                    {
                        vn = vName.Split('[').FirstOrDefault();
                        isArrayMember = true;
                    }

                    if (vn.Contains("@E"))
                        vn = vn.Substring(0, vn.IndexOf("@E"));

                    if (firstType)
                    {
                        if (localVarWorkSheet?.TryGetVariableByName(vn, out variable) != true)
                        {
                            this.programmingProject?.GlobalVarManager?.TryGetVariableByName(vn, out variable);
                        }

                        firstType = false;
                    }
                    else
                    {
                        if (variable != null)
                        {
                            if (variable?.DataType is DerivedType derivedType)
                            {
                                DataType dataType = null;
                                if (base.ProgrammingProject?.TryGetDut(derivedType.Name, out dataType) == true)
                                {
                                    if (dataType.BaseType is StructType structType)
                                    {
                                        structType.TryGetElement(vn, out variable);
                                    }
                                    else if (dataType.BaseType is UnionType unionType)
                                    {
                                        unionType.TryGetElement(vn, out variable);
                                    }
                                }

                            }
                            else if (variable?.DataType is ArrayType arrayType)
                            {
                                if (arrayType.BaseType is DerivedType baseDerType)
                                {
                                    DataType dataType = null;
                                    if (base.ProgrammingProject?.TryGetDut(baseDerType.Name, out dataType) == true)
                                    {
                                        if (dataType.BaseType is StructType structType)
                                        {
                                            structType.TryGetElement(vn, out variable);
                                        }
                                        else if (dataType.BaseType is UnionType unionType)
                                        {
                                            unionType.TryGetElement(vn, out variable);
                                        }

                                    }
                                }
                                else if (arrayType.BaseType is ElementaryType element)
                                {
                                    if (Int32.TryParse(vn, out int idx))
                                    {
                                        // A copy is changed so that the stored variable keeps its
                                        // own data type; isFloat records that the copy already
                                        // exists.
                                        variable = variable.DeepCopy();
                                        variable.DataType = new ElementaryType(ElementaryDataType.BOOL);
                                        isFloat = true;
                                    }
                                    else
                                    {
                                        variable = null;
                                    }
                                }
                            }
                            else if(variable?.DataType is ElementaryType elem)
                            {
                                if (Int32.TryParse(vn, out int idx))
                                {
                                    variable = variable.DeepCopy();
                                    variable.DataType = new ElementaryType(ElementaryDataType.BOOL);
                                    isFloat = true;
                                }
                                else
                                {
                                    variable = null;
                                }
                            }

                        }
                    }
                }
            }

            // For composite names the result is a copy renamed to the full text, with the element
            // type used when the last segment was indexed and with the sub-comment registered for
            // that name, if any. This way the shared declaration is never modified.
            if (variable != null)
            {
                if (varName.Contains(".") || varName.Contains("["))
                {
                    if (!isFloat)
                    {
                        variable = variable.DeepCopy();
                    }


                    variable.Name = varName;
                    if (variable.DataType is ArrayType arrayTp)
                    {
                        if (isArrayMember)
                        {
                            variable.DataType = arrayTp.BaseType;
                        }
                    }

                    var varSubCmt = string.Empty;
                    if (base.ProgrammingProject.VarSubCmtManager.TryGetVarSubCmtInLocalAndGlobal(localVarWorkSheet, varName, out varSubCmt, false))
                    {
                        variable.Comment = varSubCmt;
                    }
                }
            }

            return variable != null;
        }

        private bool CheckDataTypeMatch(BaseType type, bool IsArrayType, bool IsEditorMode = false)
        {
            if (IsEditorMode)
            {
                if (type is ArrayType && IsArrayType)
                {
                    return true;
                }else if(!(type is ArrayType) && !IsArrayType)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool CheckDataTypeMatch(BaseType type, bool IsArrayType)
        {
            if (type is ArrayType && IsArrayType)
            {
                return true;
            }
            else if (!(type is ArrayType) && !IsArrayType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans every global worksheet in order and returns the first variable whose address
        /// equals the given one, contains it as an array element, or equals the part before its
        /// first ".". Only the first two match kinds set DimensionString and IsFloatMatch. When the
        /// AddressManager argument is null, the null-conditional call yields null, which is not
        /// false, so the array check then validates only the variable's own address.
        /// </summary>
        public override bool TryGetVariableByAddress(GlobalVarManager globalVarManager, String address, dynamic AddressManager, out Variable variable)
        {
            if (address == null)
            {
                variable = null;
                return false;
            }

            foreach (GlobalVarWorkSheet workSheet in globalVarManager.GlobalVarWorkSheetList)
            {
                foreach (Variable item in workSheet.VariableWorkSheet)
                {
                    Variable var = item;
                    if (address.EqualsIgnoreCase(var.Address))
                    {
                        if (var.DataType is ArrayType)
                        {
                            DimensionString = "0";
                        }
                        IsFloatMatch = true;
                        variable = var;
                        return true;
                    }
                    var addressNum = String.Empty;
                    bool isFloat = false;
                    if (var.DataType is ArrayType && AddressInArray(var.DataType as ArrayType, var.Address, address, AddressManager, out addressNum, out isFloat) )
                    {
                        DimensionString = addressNum;
                        IsFloatMatch = isFloat;
                        variable = var;
                        return true;

                    }
                    if (address.Contains("."))
                    {
                        var firstGroup = address.Split('.').First();
                        if (firstGroup != string.Empty && firstGroup.EqualsIgnoreCase(var.Address) )
                        {
                            variable = item;
                            return true;
                        }
                    }
                }
            }
            variable = null;
            return false;
        }

        /// <summary>
        /// Lists the addresses of all elements of an array starting at initAddress, stepped by the
        /// unit that GetAddressMapping gives for the element type. It returns the position of the
        /// address, or of its part before ".", as text. If the part before "." is not found, the
        /// full address is tried and, if found, marked as a whole-address match. "-1" means no
        /// match and returns false.
        /// </summary>
        private bool AddressInArray(ArrayType arratType, string initAddress, string address, dynamic AddressManager, out string addressNum, out bool IsFloatMatch)
        {
            var deminsion = string.Empty;
            bool ismatch = false;
            var isFloat = false;
            Addressing initAddressAddressing = null;
            Addressing addressing = null;

            if (addressManager.ValidateAddressFormat(initAddress, out initAddressAddressing) && 
                AddressManager?.ValidateAddressFormat(address, out addressing) != false)
            {
                
                List<string> GenerateRangeAddressList = new List<string>();
                int totalCount = arratType.GetArrayCount();
                GenerateRangeAddressList = initAddressAddressing.GetRangeAddress(totalCount, GetAddressMapping(arratType.BaseType)).ToList();

                if (address.Contains("."))
                {
                    deminsion = GetArrayIndexOf(GenerateRangeAddressList, address.Split('.').First()).ToString();
                }
                else
                {
                    deminsion = GetArrayIndexOf(GenerateRangeAddressList, address).ToString();
                }

                if (deminsion == "-1")
                {
                    deminsion = GetArrayIndexOf(GenerateRangeAddressList, address).ToString();
                    if (deminsion != "-1")
                    {
                        isFloat = true;
                    }
                }

                if (deminsion != "-1")
                {
                    ismatch = true;
                }
            }

            addressNum = deminsion;
            IsFloatMatch = isFloat;
            return ismatch;
        }
        /// <summary>
        /// Linear search using the default, ordinal and case-sensitive, string equality; returns -1
        /// when the value is absent, so callers compare against "-1".
        /// </summary>
        private int GetArrayIndexOf(IEnumerable<string> source, string value)
        {
            int i = 0;
            EqualityComparer<string> comparer = EqualityComparer<string>.Default;
            foreach (var item in source)
            {
                if (comparer.Equals(item, value))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// Chooses the addressing step used to enumerate array element addresses: W for WORD/INT, D
        /// for DWORD/DINT/REAL, X for BOOL, BYTE, SINT, LWORD, non-elementary types and anything
        /// not listed.
        /// </summary>
        private SizeUnit GetAddressMapping(BaseType baseType)
        {
            var elementType = (baseType as ElementaryType)?.DataType;
            if (elementType != null)
            {
                switch (elementType)
                {
                    case ElementaryDataType.BYTE:
                    case ElementaryDataType.LWORD:
                    case ElementaryDataType.SINT:
                        return SizeUnit.X;
                    case ElementaryDataType.BOOL:
                        return SizeUnit.X;
                    case ElementaryDataType.WORD:
                    case ElementaryDataType.INT:
                        return SizeUnit.W;
                    case ElementaryDataType.DWORD:
                    case ElementaryDataType.DINT:
                    case ElementaryDataType.REAL:
                        return SizeUnit.D;
                }
            }
            return SizeUnit.X;
        }

        /// <summary>
        /// The source name picks where to search: a global worksheet name searches all global
        /// sheets, a program POU name searches its actions, transitions and variables, and an FB
        /// instance path searches that instance's local sheet. Names that match none of these fail.
        /// </summary>
        private bool TryGetVarByAddressWithSource(string source, string address, out Variable variable)
        {
            if (ProgrammingProject.GlobalVarManager.IsVarWorkSheetExist(source))
            {
                if (TryGetVariableByAddress(ProgrammingProject.GlobalVarManager, address, null, out variable))
                {
                    return true;
                }
            }
            else if (ProgrammingProject.PouManager.TryGetProgramPouByName(source, out POU pou))
            {
                if (TryGetVariableByAddress(pou, address, out variable))
                {
                    return true;
                }
            }
            else if (ProgrammingProject.FbInstanceManager.TryGetFbInstanceByPath(source, out FbInstance fbInstance))
            {
                LocalVarWorkSheet workSheet = fbInstance.LocalVarWorkSheet;
                if (TryGetVariableByAddress(workSheet, address, out variable))
                {
                    return true;
                }
            }
            variable = null;
            return false;
        }

        /// <summary>
        /// Searches action variables, then transition variables, then the POU's own worksheet, and
        /// returns the first match. Action and transition variables must match the whole address
        /// exactly, case-insensitively.
        /// </summary>
        private bool TryGetVariableByAddress(POU pou, string address, out Variable variable)
        {
            if (address == null)
            {
                variable = null;
                return false;
            }

            if (pou.ActionManager != null)
            {
                if (TryGetVariableByAddress(pou.ActionManager, address, out variable))
                {
                    return true;
                }
            }

            if (pou.TransitionManager != null)
            {
                if (TryGetVariableByAddress(pou.TransitionManager, address, out variable))
                {
                    return true;
                }
            }

            if (TryGetVariableByAddress(pou.GetVarWorkSheet(), address, out variable))
            {
                return true;
            }

            variable = null;
            return false;
        }

        private bool TryGetVariableByAddress(ActionManager actions, string address, out Variable variable)
        {
            foreach (Variable actionVar in actions.ActionVarList)
            {
                if (address.EqualsIgnoreCase(actionVar.Address))
                {
                    variable = actionVar;
                    return true;
                }
            }

            variable = null;
            return false;
        }

        private bool TryGetVariableByAddress(TransitionManager trans, string address, out Variable variable)
        {
            foreach (Variable transVar in trans.TransVarList)
            {
                if (address.EqualsIgnoreCase(transVar.Address))
                {
                    variable = transVar;
                    return true;
                }
            }

            variable = null;
            return false;
        }

        /// <summary>
        /// Same search as the dynamic overload above, with two changes. Both addresses must pass
        /// this class's address manager. When X/Y numbers are octal, X and Y element addresses are
        /// generated one by one through GenerateRangeAddress instead of GetRangeAddress.
        /// </summary>
        private bool AddressInArray(ArrayType arratType, string initAddress, string address, out string addressNum, out bool IsFlocatMatch)
        {
            var deminsion = string.Empty;
            bool ismatch = false;
            var isFloat = false;
            Addressing initAddressAddressing, addressing;
            if (addressManager.ValidateAddressFormat(initAddress, out initAddressAddressing) &&
                addressManager.ValidateAddressFormat(address, out addressing))
            {
                List<string> GenerateRangeAddressList = new List<string>();
                int totalCount = arratType.GetArrayCount();

              
                if (IsSupportXYinOct)
                {
                    if (initAddressAddressing.Location == "X" || initAddressAddressing.Location == "Y")
                    {
                        // Rebuilds the base as Location plus the integer value of LengthNumber
                        // before stepping from it.
                        var xAddress = initAddressAddressing.Location + Convert.ToInt64(initAddressAddressing.LengthNumber).ToString();
                        GenerateRangeAddressList = GenerateRangeAddress(xAddress, totalCount);
                    }
                    else
                    {
                        GenerateRangeAddressList = initAddressAddressing.GetRangeAddress(totalCount, GetAddressMapping(arratType.BaseType)).ToList();
                    }
                }
                else
                {
                    GenerateRangeAddressList = initAddressAddressing.GetRangeAddress(totalCount, GetAddressMapping(arratType.BaseType)).ToList();
                }

                if (address.Contains("."))
                {
                    deminsion = GetArrayIndexOf(GenerateRangeAddressList, address.Split('.').First()).ToString();
                }
                else
                {
                    deminsion = GetArrayIndexOf(GenerateRangeAddressList, address).ToString();
                }

                if (deminsion == "-1")
                {
                    deminsion = GetArrayIndexOf(GenerateRangeAddressList, address).ToString();
                    if (deminsion != "-1")
                    {
                        isFloat = true;
                    }
                }

                if (deminsion != "-1")
                {
                    ismatch = true;
                }


            }

            addressNum = deminsion;
            IsFlocatMatch = isFloat;
            return ismatch;
        }

        /// <summary>
        /// Produces count successive addresses by asking the address manager for the next valid one
        /// after each. A step that fails validation adds nothing and does not advance, so the list
        /// can be shorter than count; GetArrayIndexOf then treats missing elements as not found.
        /// </summary>
        private List<string> GenerateRangeAddress(string address, int count)
        {
            List<string> addresses = new List<string>();
            for (int idx = 0; idx < count; idx++)
            {
                if (idx == 0)
                {
                    addresses.Add(address);
                }
                else
                {
                    if (addressManager.ValidateAddressFormatInTag(address, out Addressing addressing))
                    {
                        if (addressManager.TryGetVarAddressNextValidate(addressing, out string nextAddress))
                        {
                            address = nextAddress;
                            addresses.Add(address);
                        }
                    }
                }
            }

            return addresses;
        }

        private bool GetAddressNumber(string address, out int number)
        {
            var parsenum = 0;
            bool isInt = false;
            if (address.Contains("M"))
            {
                if (int.TryParse(address.Replace("M", ""), out parsenum))
                {
                    isInt = true;
                }
            }


            number = parsenum;
            return isInt;
        }

        private string GetDeminsion(List<Dimension> DimensionList, int addressOffset)
        {
            var deminsioArray = new int[DimensionList.Count];
            var calcCount = 0;
            bool matchCal = false;
            for (int idx = 0; idx < DimensionList.Count; idx++)
            {
                matchCal = false;

                for (int jdx = 0; jdx < DimensionList[idx].Upper; jdx++)
                {
                    if (addressOffset > calcCount)
                    {
                        calcCount++;
                    }
                    else
                    {
                        deminsioArray[idx] = jdx;
                        matchCal = true;
                        break;
                    }
                }
                if (!matchCal)
                {
                    deminsioArray[idx] = DimensionList[idx].Upper;
                }
            }

            return string.Join(",", deminsioArray);
        }

        /// <summary>
        /// For each variable in the sheet, in order, tries the whole address, then the part before
        /// the first "."; the first variable to match either way wins. Matching goes through
        /// TryGetVariable, so the shared index and match-kind properties reflect the winning test.
        /// </summary>
        private bool TryGetVariableByAddress(VarWorkSheet varWorkSheet, string address, out Variable variable)
        {
            if (address == null)
            {
                variable = null;
                return false;
            }

            foreach (Variable var in varWorkSheet.VariableWorkSheet)
            {
                if (TryGetVariable(var, address))
                {
                    variable = var;
                    return true;
                }

                string firstAddress = string.Empty;

                if (address.Contains("."))
                {
                    firstAddress = address.Split('.').First();
                }

                if (firstAddress != string.Empty && TryGetVariable(var, firstAddress))
                {
                    variable = var;
                    return true;
                }
            }

            variable = null;
            return false;
        }

        /// <summary>
        /// A local sheet with no name is searched directly; a named one is treated as a source
        /// (global sheet, POU or FB instance). Global variables, validated with this class's
        /// address manager, are the final fallback.
        /// </summary>
        private bool ProjectTryGetVarInLocalAndGlobalByAddress(LocalVarWorkSheet localVarWorkSheet, string address, out Variable variable)
        {
            if (localVarWorkSheet != null)
            {
                if (string.IsNullOrEmpty(localVarWorkSheet.Name))
                {
                    if (TryGetVariableByAddress(localVarWorkSheet, address, out variable))
                    {
                        return true;
                    }
                }
                else
                {
                    if (TryGetVarByAddressWithSource(localVarWorkSheet.Name, address, out variable))
                    {
                        return true;
                    }
                }
            }
            if (TryGetVariableByAddress(ProgrammingProject.GlobalVarManager, address, this.addressManager, out variable))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 根據來源取得對應的變數位址及型別
        /// </summary>
        public override bool TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type, bool IsEditorMode = false)
        {
            // Resolves a name to its address and type. Enum names inside array indexes are
            // replaced first, and the rewritten name is used as the cache key. With a local sheet,
            // cached results, failures included, are returned before any lookup. Dotted names go
            // through the multi-layer lookup and, on failure, retry as "SheetName.varName". Plain
            // names use the one-layer lookup. Addresses are returned in upper case.
            if (String.IsNullOrEmpty(varName))
            {
                address = String.Empty;
                type = null;
                return false;
            }
            varName = ReplayEnumStringInArrayIdx(ProgrammingProject, varName);
            string catcheKey;
            if (localVarWorkSheet != null && GetCache_TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, varName, out catcheKey, out var cType, IsEditorMode, out var cIsSuccess))
            {
                address = catcheKey;
                type = cType;
                return cIsSuccess;
            }

            var tempAddress = String.Empty;
            if (varName.Contains("."))
            {
                LayerVarTokenInfo layerVarInfo = VarTokenParser.GetLayerVariableInfo(varName);
                var isSuccess = TryGetMultiLayerVarAddressWithLocalVarWorkSheet(localVarWorkSheet, layerVarInfo, out tempAddress, out type, IsEditorMode);

                if (!isSuccess && localVarWorkSheet != null)
                {
                    isSuccess = TryGetVarAddressAndTypeWithSourceAndVarName(localVarWorkSheet.Name + "." + varName, out tempAddress, out type);
                }

                address = tempAddress.ToUpper();
                if (localVarWorkSheet != null)
                {
                    AddCatche_TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, varName, address, type, IsEditorMode, isSuccess);
                }
                return isSuccess;
            }
            VarTokenInfo variableInfo = VarTokenParser.GetVariableInfo(varName);
            var succes = TryGetOneLayerVarAddressWithLocalVarWorkSheet(localVarWorkSheet, variableInfo, out tempAddress, out type, IsEditorMode);
            address = tempAddress.ToUpper();
            if (localVarWorkSheet != null)
            {
                AddCatche_TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, varName, address, type, IsEditorMode, succes);
            }

            return succes;
        }

        /// <summary>
        /// Compares a declared name with the root of a reference, case-insensitively:
        /// "Motor[2].Speed" and "motor.Speed" both reduce to "Motor" before comparing.
        /// </summary>
        public bool CheckSameVariable(string name, string compareName)
        {
            if (compareName.Contains("["))
            {
                compareName = compareName.Split('[').First();
            }

            if (compareName.Contains("."))
            {
                compareName = compareName.Split('.').First();
            }

            if (name.Equals(compareName, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rejects names with invalid members and names that are themselves valid addresses. It
        /// then qualifies the name with the worksheet that declares its root: the local sheet if it
        /// has it, otherwise the last global sheet that does, because the loop does not stop at the
        /// first match. The qualified name is resolved by source and the address is upper-cased.
        /// </summary>
        public override bool TryGetVarAddressInLocalAndGlobalScopeBothMethod(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type, bool IsEditorMode = false)
        {
            var tempAddress = string.Empty;

            if (ValidationNameHelper.HasAnyInValidMemberName(varName))
            {
                address = string.Empty;
                type = null;
                return false;
            }

            if (addressManager.IsValidAddress(varName))
            {
                address = string.Empty;
                type = null;
                return false;
            }

            string languageVarName = "";
            if (localVarWorkSheet.VariableWorkSheet.Any(x => CheckSameVariable(x.Name, varName)))
            {
                languageVarName = localVarWorkSheet.Name + "." + varName;
            }
            else
            {
                foreach (GlobalVarWorkSheet workSheet in ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
                {
                    if (workSheet.VariableWorkSheet.Any(x => CheckSameVariable(x.Name, varName)))
                    {
                        languageVarName = workSheet.Name + "." + varName;
                    }
                }
            }

            var success = TryGetVarAddressAndTypeWithSourceAndVarName(languageVarName, out tempAddress, out type);
            address = tempAddress.ToUpper();

            return success;
        }



        /// <summary>
        /// Address-only form; the resolved type is discarded.
        /// </summary>
        public override bool TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, bool IsEditorMode = false)
        {
            return TryGetVarAddressInLocalAndGlobalScopeBothMethod(localVarWorkSheet, varName, out address, out var _, IsEditorMode);
        }

        public override bool TryGetVarInLocalAndGlobalByAddress(LocalVarWorkSheet localVarWorkSheet, string address, out Variable variable)
        {
            bool isSuccessVarProject = false;
            if (string.IsNullOrEmpty(address))
            {
                variable = null;
            }

            if (ProjectTryGetVarInLocalAndGlobalByAddress(localVarWorkSheet, address, out variable))
            {
                isSuccessVarProject = true;
            }
            else
            {
                variable = null;
            }

            return isSuccessVarProject;
        }

        /// <summary>
        /// Succeeds only with a non-null local sheet; global variables are still reached through
        /// the name walk's global fallback for the first segment.
        /// </summary>
        public override bool TryGetVarInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable, bool IsEditorMode = false)
        {
            variable = null;
            var inProject = false;

            if (localVarWorkSheet != null && TryGetVariableByNameInLocalAndGlobal(localVarWorkSheet, varName, out variable, IsEditorMode))
            {
                inProject = true;
            }

            return inProject;
        }

        /// <summary>
        /// Delegates sizing to the injected sizer so callers see the same word counts used in the
        /// offset calculations above.
        /// </summary>
        public override int GetTypeSizeInWords(BaseType type)
        {
            return ispVarTypeSizer.GetTypeSizeInWords(type);
        }
    }
}
