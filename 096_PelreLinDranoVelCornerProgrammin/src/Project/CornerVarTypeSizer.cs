/*
 * Computes byte and word sizes and struct member byte offsets for the Corner target.
 * GetTypeSizeInBytes dispatches on the kind of type and recurses. Structs sum their members,
 * unions take their largest member, and arrays multiply element size by element count. Derived
 * types resolve through a project DUT. Member offsets are running sums of the sizes of the members
 * before them, with no padding added anywhere.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Corner.Model;
using Corner;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.CornerProgramming.Project
{
    public class CornerVarTypeSizer : ITagTypeSizer
    {
        #region Memeber
        private ProgrammingProject programmingProject;
        #endregion Memeber

        #region Property

        public ProgrammingProject ProgrammingProject
        {
            get { return programmingProject; }
            set { programmingProject = value; }
        }

        #endregion

        #region Method

        public CornerVarTypeSizer(ProgrammingProject programmingProject)
        {
            this.programmingProject = programmingProject;
        }

        public Offset GetOffSet(string name, string memberName)
        {
            Offset result = new Offset(0, 0);
            IecType iecType = null;
            if (IecTypeTable.TryFind(name, out iecType))
            {
                var iecMemberVariables = (iecType as IIecMemberVariables).MemberVariables;
            }
            return result;
        }

        public Offset GetOffSet(POU fb, string memberName)
        {
            Offset byteOffset = new Offset(0, 0);

            return GetOffSet(fb.Name, memberName);
        }

        public Offset GetOffSet(string name, StructType type, string memberName)
        {
            Offset byteOffset = new Offset(0, 0);

            return GetOffSet(type, memberName);
        }

        /// <summary>
        /// Adds up the sizes of the members before the first case-insensitive name match. For BOOL
        /// a, INT b, DINT c, the offset of c is 1 + 2 = 3. An unknown member name gives the size of
        /// the whole struct.
        /// </summary>
        public Offset GetOffSet(StructType type, string memberName)
        {
            Offset byteOffset = new Offset(0, 0);
            StructType structType = type as StructType;

            foreach (Variable member in structType.StructBody)
            {
                if (member.Name.EqualsIgnoreCase(memberName))
                    break;
                byteOffset.ByteOffset += GetTypeSizeInBytes(member.DataType);
            }
            return byteOffset;
        }

        /// <summary>
        /// Check if this type is a kindof some specific datatype like BOOL, INT32 ...
        /// </summary>
        /// <param name="baseType"></param>
        /// <param name="datatype"></param>
        /// <returns></returns>
        public bool IsKindOfType(BaseType baseType, ElementaryDataType datatype)
        {
            if (baseType is ElementaryType)
            {
                if ((baseType as ElementaryType).DataType == datatype)
                    return true;
            }
            else if (baseType is ArrayType)
            {
                return IsKindOfType((baseType as ArrayType).BaseType, datatype);
            }
            return false;
        }

        public bool IsBoolType(BaseType baseType)
        {
            return IsKindOfType(baseType, ElementaryDataType.BOOL);
        }

        public int GetTypeSizeInWords(BaseType baseType)
        {
            // Rounds bytes up to whole 2-byte words: 0 → 0, 1 → 1, 3 → 2, 4 → 2.
            return (GetTypeSizeInBytes(baseType) + 1) / 2;
        }

        public int GetSpecialTagSupportTypeByteSizeOPCUA(BaseType baseType)
        {
            return GetTypeSizeInBytes(baseType);
        }

        public int GetTypeSizeInBytes(string name, BaseType baseType)
        {
            IecType iectype = null;

            IecTypeTable.TryFind(name, out iectype);
            return 0;
        }
        /// <summary>
        /// String is tested before Elementary so that a string type gets the 80-byte default from
        /// GetStringTypeSizeInBytes instead of its raw length.
        /// </summary>
        public int GetTypeSizeInBytes(BaseType baseType)
        {
            #region 宣告變數
            if (baseType is StructType) //structType
            {
                StructType structType = baseType as StructType;
                return GetStructSizeInBytes(structType);
            }

            if (baseType is UnionType) //unionType
            {
                UnionType unionType = baseType as UnionType;
                return GetUnionSizeInBytes(unionType);
            }

            if (baseType is EnumType) //enumType
            {
                EnumType enumType = baseType as EnumType;
                return GetEnumSizeInBytes(enumType);
            }

            if (baseType is DerivedType)
            {
                DerivedType derivedType = baseType as DerivedType;
                string name = derivedType.Name;
                DataType dut;
                // A DUT resolves to the size of its underlying base type, recursively.
                if (programmingProject.TryGetDut(name, out dut))
                {
                    return GetTypeSizeInBytes(dut.BaseType);
                }

                POU pOU;
                // An FB type gets the fixed size 999. A name that is neither a DUT nor an FB gets
                // 0, whether or not it is a program.
                if (programmingProject.TryGetFbPouByName(name, out pOU))
                {
                    return 999;
                }
                else
                {
                    programmingProject.PouManager.TryGetProgramPouByName(name, out pOU);
                    return 0; // XWF AP SIZE UNKNOWN
                }
            }
            if (baseType is ArrayType) //ArrayType
            {
                ArrayType arrayType = baseType as ArrayType;
                return GetArrayTypeSizeInBytes(arrayType);
            }

            if (baseType is StringType) //stringType
            {
                StringType type = baseType as StringType;
                return GetStringTypeSizeInBytes(type);
            }

            if (baseType is ElementaryType) //EnementaryType
            {
                ElementaryType type = baseType as ElementaryType;
                return GetElementaryTypeSizeInBytes(type);
            }

            return 0;

            #endregion
        }

        public int GetStructSizeInBytes(StructType structType)
        {
            int structSize = 0;

            foreach (Variable member in structType.StructBody)
            {
                structSize += GetTypeSizeInBytes(member.DataType);
            }
            return structSize;
        }

        public int GetUnionSizeInBytes(UnionType unionType)
        {
            int unionSize = 0;

            foreach (Variable member in unionType.UnionBody)
            {
                int memberSize = GetTypeSizeInBytes(member.DataType);
                if (memberSize > unionSize)
                {
                    unionSize = memberSize;
                }
            }
            return unionSize;
        }

        /// <summary>
        /// Every enum counts as 1 byte, whatever values it holds.
        /// </summary>
        private int GetEnumSizeInBytes(EnumType enumType)
        {
            return 1;
        }

        /// <summary>
        /// Nested arrays multiply: an array with count 3 of arrays with count 4 of INT gives (2 ×
        /// 4) × 3 = 24. Non-string elementary elements are sized directly; strings and composite
        /// elements go through GetTypeSizeInBytes, so strings get the 80-byte default.
        /// </summary>
        public int GetArrayTypeSizeInBytes(ArrayType arrayType)
        {
            int arraySize = arrayType.GetArrayCount();

            if (arrayType.BaseType is ArrayType)
            {
                return GetArrayTypeSizeInBytes(arrayType.BaseType as ArrayType) * arraySize;
            }
            else if (arrayType.BaseType is ElementaryType && !(arrayType.BaseType is StringType))
            {
                return GetElementaryTypeSizeInBytes(arrayType.BaseType as ElementaryType) * arraySize;
            }
            else
            {
                return GetTypeSizeInBytes(arrayType.BaseType) * arraySize;
            }
        }

        /// <summary>
        /// A length of 0 means undeclared and counts as 80 bytes; otherwise the declared length is
        /// used with no extra terminator byte.
        /// </summary>
        private int GetStringTypeSizeInBytes(StringType type)
        {
            if (type.Length == 0)
            {
                return 80;
            }

            return type.Length;
        }

        public int GetElementaryTypeSizeInBytes(ElementaryType elementaryType)
        {
            #region 宣告變數
            int result = 0;
            #endregion
            switch (elementaryType.DataType)
            {
                // BOOL takes a whole byte, not a bit, so eight BOOL struct members add 8 bytes.
                case ElementaryDataType.BOOL:
                    result = 1;
                    break;
                case ElementaryDataType.SINT: // SINT
                case ElementaryDataType.USINT: // USINT
                case ElementaryDataType.BYTE: // BYTE
                    result = 1;
                    break;
                case ElementaryDataType.INT: // INT
                case ElementaryDataType.UINT: // UINT
                case ElementaryDataType.WORD: // WORD
                    result = 2;
                    break;
                case ElementaryDataType.DINT: // DINT
                case ElementaryDataType.UDINT: // UDINT
                case ElementaryDataType.DWORD: // DWORD
                case ElementaryDataType.REAL: // REAL
                    result = 4;
                    break;
                case ElementaryDataType.LINT: // LINT
                case ElementaryDataType.ULINT: // ULINT
                case ElementaryDataType.LWORD: // LWORD
                case ElementaryDataType.LREAL: // LREAL
                    result = 8;
                    break;
                case ElementaryDataType.STRING:
                    // Here a StringType gives its raw Length, so a zero length stays 0 instead of
                    // 80. Types not listed also give 0.
                    result = elementaryType is StringType ? (elementaryType as StringType).Length : 0;
                    break;
                default:
                    break;
            }
            return result;
        }
        #endregion
    }
}
