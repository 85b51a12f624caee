/*
 * Computes how many words a variable type occupies by dispatching on the type's runtime class.
 * Structs add up their members, derived type names resolve through the project's data type
 * definitions, arrays multiply the element size by the element count, and elementary types map to
 * fixed sizes of 1, 2 or 4 words. GetTypeSizeInWords is the entry point, and nested structs,
 * derived types and non-elementary array elements recurse back through it, so a deeply nested type
 * is sized by walking its whole tree. BOOL arrays are packed 16 to a word, while a lone BOOL takes
 * a full word. The project is only used to look up derived type names.
 */
using System;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Function;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    public class IspSfcVarTypeSizer
    {
        private ProgrammingProject programmingProject;
        public IspSfcVarTypeSizer(ProgrammingProject programmingProject)
        {
            this.programmingProject = programmingProject;
        }

        /// <summary>
        /// A null type matches none of the branches and yields 0, as does any unmatched class.
        /// </summary>
        public int GetTypeSizeInWords(BaseType baseType)
        {
            if (baseType is StructType)
            {
                return GetStructSizeInWords(baseType as StructType);
            }
            else if (baseType is EnumType)
            {
                return GetEnumSizeInWords(baseType as EnumType);
            }
            else if (baseType is DerivedType)
            {
                string typeName = (baseType as DerivedType).Name;
                Tag.DataType dut;
                // A derived type name is sized through its definition's base type, so a chain of
                // aliases is followed down to a concrete type. A name with no definition sizes as
                // 0.
                if(programmingProject.TryGetDut(typeName, out dut))
                {
                    return GetTypeSizeInWords(dut.BaseType);
                }
                else
                {
                    Programming.Project.Type.POU pou;
                    programmingProject.PouManager.TryGetProgramPouByName(typeName, out pou);
                    return 0;
                }
            }
            else if (baseType is ArrayType)
            {
                return GetArrayTypeSizeInWords(baseType as ArrayType);
            }
            else if (baseType is StringType)
            {
                return DataTypeUtility.GetIspStringTypeSizeInWords(baseType as StringType);
            }
            else if (baseType is ElementaryType)
            {
                return GetElementaryTypeSizeInWords(baseType as ElementaryType);
            }
            return 0;
        }

        /// <summary>
        /// Any data type not listed in the switch leaves sizeInWords at 0.
        /// </summary>
        public int GetElementaryTypeSizeInWords(ElementaryType elementaryType)
        {
            int sizeInWords = 0;
            switch (elementaryType.DataType)
            {
                // A single BOOL variable gets a whole word; bit packing happens only inside BOOL
                // arrays.
                case ElementaryDataType.BOOL:
                    sizeInWords = 1;
                    break;
                case ElementaryDataType.BYTE:
                case ElementaryDataType.WORD:
                case ElementaryDataType.USINT:
                case ElementaryDataType.UINT:
                case ElementaryDataType.SINT:
                case ElementaryDataType.INT:
                    sizeInWords = 1;
                    break;
                case ElementaryDataType.DWORD:
                case ElementaryDataType.UDINT:
                case ElementaryDataType.DINT:
                case ElementaryDataType.REAL:
                    sizeInWords = 2;
                    break;
                case ElementaryDataType.LWORD:
                case ElementaryDataType.ULINT:
                case ElementaryDataType.LINT:
                case ElementaryDataType.LREAL:
                    sizeInWords = 4;
                    break;
            }

            return sizeInWords;
        }

        /// <summary>
        /// Rounds arrayCount / 16 up, with a minimum of one word. For example, 10 gives an integer
        /// part of 0 and returns 1, 16 returns 1, 17 gives 1 remainder 1 and returns 2, and 0 also
        /// returns 1.
        /// </summary>
        private int GetBoolArraySizeInWords(int arrayCount)
        {
            int intPartValue = arrayCount / 16;
            int remainderValue = arrayCount % 16;
            if (intPartValue < 1)
            {
                return 1;
            }
            else
            {
                if (remainderValue > 0)
                {
                    return intPartValue + 1;
                }
                else
                {
                    return intPartValue;
                }
            }
        }

        public int GetEnumSizeInWords(EnumType enumType)
        {
            return 1;
        }

        /// <summary>
        /// Members are summed with no padding or alignment, and each BOOL member takes a whole
        /// word. For example, BOOL + DINT + LREAL = 1 + 2 + 4 = 7 words.
        /// </summary>
        public int GetStructSizeInWords(StructType structType)
        {
            int structSizeInWords = 0;
            foreach (Variable v in structType.StructBody)
            {
                structSizeInWords += GetTypeSizeInWords(v.DataType);
            }
            return structSizeInWords;
        }

        /// <summary>
        /// The element count comes from GetArrayCount. Nested arrays multiply the inner array's
        /// size by the outer count, so packing applies only within the innermost BOOL array. For
        /// example, 3 rows of 20 BOOLs give 2 words per row times 3, which is 6 words, not
        /// ceil(60/16) = 4.
        /// </summary>
        public int GetArrayTypeSizeInWords(ArrayType arrayType)
        {
            int arrayCount = arrayType.GetArrayCount();
            if (arrayType.BaseType is ArrayType)
            {
                return GetArrayTypeSizeInWords(arrayType.BaseType as ArrayType) * arrayCount;
            }
            else if (arrayType.BaseType is ElementaryType)
            {
                if (IsBoolType(arrayType.BaseType))
                {
                    return GetBoolArraySizeInWords(arrayCount);
                }
                else { 
                    return GetElementaryTypeSizeInWords(arrayType.BaseType as ElementaryType) * arrayCount;
                }
            }
            else
            {
                return GetTypeSizeInWords(arrayType.BaseType) * arrayCount;
            }
        }

        /// <summary>
        /// True only for an elementary type whose data type is BOOL.
        /// </summary>
        private bool IsBoolType(BaseType baseType)
        {
            if (baseType is ElementaryType)
            {
                if ((baseType as ElementaryType).DataType == ElementaryDataType.BOOL)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
