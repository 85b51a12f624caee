/*
 * Computes how much memory variables of the project's data types occupy, counting in words of two
 * bytes each. GetTypeSizeInWords picks a rule for each kind of type. Structs, unions and arrays
 * call back into it for their members or elements, so nested types are sized by recursion. Derived
 * type names are looked up through the held ProgrammingProject. Byte sizes and struct member
 * offsets are built on the word sizes, while the OPC UA byte count uses its own per-type table and
 * bit packing.
 */
using System;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    /// <summary>
    /// Implements ITagTypeSizer, so callers can use it through that interface wherever type sizes
    /// and member offsets are needed.
    /// </summary>
    public class IspVarTypeSizer : ITagTypeSizer
    {
        /// <summary>
        /// Only the DerivedType branch of GetTypeSizeInWords reads this, so after the parameterless
        /// constructor it must be set through the property before a derived type is sized, or that
        /// branch throws NullReferenceException.
        /// </summary>
        ProgrammingProject programmingProject;
        public IspVarTypeSizer() { }
        public IspVarTypeSizer(ProgrammingProject programmingProject)
        {
            this.programmingProject = programmingProject;
        }
        public ProgrammingProject ProgrammingProject
        {
            set { this.programmingProject = value; }
            get { return programmingProject; }
        }
        /// <summary>
        /// 取得該資料型態變數佔用byte數
        /// </summary>
        /// <param name="baseType">資料型態</param>
        /// <returns>佔用byte數</returns>
        public int GetTypeSizeInBytes(string name, BaseType baseType)
        {
            // The name is not used; the size depends on the type alone.
            return GetTypeSizeInBytes(baseType);
        }
        /// <summary>
        /// 取得該資料型態變數佔用byte數
        /// </summary>
        /// <param name="baseType">資料型態</param>
        /// <returns>佔用byte數</returns>
        public int GetTypeSizeInBytes(BaseType baseType)
        {
            //以word為最小單位,去計算變數佔用byte數
            return GetTypeSizeInWords(baseType) * 2;
        }
        /// <summary>
        /// 取得該FB中某member的offset
        /// </summary>
        /// <param name="fb">該fb的實例資訊</param>
        /// <param name="memberName">該member名稱</param>
        /// <returns>該member的位址偏移量,bit部分一定為0</returns>
        public Offset GetOffSet(PelreLin.DranoVel.Programming.Project.Type.POU fb, string memberName)
        {
            return new Offset(0, 0);
        }
        /// <summary>
        /// 取得該struct型態資料中某member的offset
        /// </summary>
        /// <param name="name">struct型態資料名稱</param>
        /// <param name="type">struct型態資料type</param>
        /// <param name="memberName">該member名稱</param>
        /// <returns>該member的位址偏移量,bit部分一定為0</returns>
        public Offset GetOffSet(string name, StructType type, string memberName)
        {
            // The offset is the sum of the byte sizes of the members that come before memberName;
            // BitOffset is never changed. For members INT, DINT, BOOL, the offset of the BOOL is
            // (1 + 2) words * 2 = 6 bytes. If no member matches, the loop runs to the end and the
            // whole struct size is returned.
            Offset offset = new Offset(0, 0);
            foreach (Variable variable in type.StructBody)
            {
                // Names are compared with EqualsIgnoreCase, so a case-only difference still
                // matches, and the first match in declaration order stops the sum.
                if (variable.Name.EqualsIgnoreCase(memberName))
                    break;
                //Byte
                offset.ByteOffset = offset.ByteOffset + GetTypeSizeInBytes(variable.DataType);
            }

            return offset;
        }
        /// <summary>
        /// 取得該struct型態資料中某member的offset
        /// </summary>
        /// <param name="type">struct型態資料type</param>
        /// <param name="memberName">該member名稱</param>
        /// <returns>該member的位址偏移量,bit部分一定為0</returns>
        public Offset GetOffSet(StructType type, string memberName)
        {
            // Works the same way as the overload that also takes a name; that name is not needed
            // to find the offset.
            Offset offset = new Offset(0, 0);
            foreach (Variable variable in type.StructBody)
            {
                if (variable.Name.EqualsIgnoreCase(memberName))
                    break;
                //Byte
                offset.ByteOffset = offset.ByteOffset + GetTypeSizeInBytes(variable.DataType);
            }

            return offset;
        }
        /// <summary>
        /// 取得指定資料型態變數佔用的word數
        /// </summary>
        /// <param name="baseType">資料型態</param>
        /// <returns>變數佔用的word數</returns>
        public int GetTypeSizeInWords(BaseType baseType)
        {
            // StringType is tested before ElementaryType, so a type that passes both checks is
            // sized by the string rule in this method. Any kind not listed here gives 0.
            if (baseType is StructType)
            {
                return GetStructSizeInWords(baseType as StructType);
            }
            else if (baseType is UnionType)
            {
                return GetUnionSizeInWords(baseType as UnionType);
            }
            else if (baseType is EnumType)
            {
                return GetEnumSizeInWords(baseType as EnumType);
            }
            else if (baseType is DerivedType)
            {
                // A derived type is only a name. If the project has a DUT of that name, the size
                // of that DUT's base type is used, recursing through chains of named types.
                string name = (baseType as DerivedType).Name;
                DataType dataType;
                if (programmingProject.TryGetDut(name, out dataType))
                    return GetTypeSizeInWords(dataType.BaseType);

                // When no DUT matches, the size is 0 whatever this lookup finds, since its result
                // is not read.
                PelreLin.DranoVel.Programming.Project.Type.POU pou;
                programmingProject.PouManager.TryGetProgramPouByName(name, out pou);
                return 0;
            }
            else if (baseType is ArrayType)
            {
                return GetArrayTypeSizeInWords(baseType as ArrayType);
            }
            else if (baseType is StringType)
            {
                //為因應Isp架構,暫時回傳小字串的個數
                return DataTypeUtility.GetIspStringTypeSizeInWords(baseType as StringType);
            }
            else if (baseType is ElementaryType)
            {
                return GetElementaryTypeSizeInWords(baseType as ElementaryType);
            }
            return 0;
        }
        /// <summary>
        /// 取得指定旣有資料型態變數佔用的word數
        /// </summary>
        /// <param name="elementaryType">資料型態</param>
        /// <returns>變數佔用的word數</returns>
        public int GetElementaryTypeSizeInWords(ElementaryType elementaryType)
        {
            int iResult = 0;
            // Every elementary type takes at least one whole word, so BOOL and the 16-bit types
            // both count as 1. 32-bit types count as 2 and 64-bit types as 4, so LREAL becomes 8
            // bytes through GetTypeSizeInBytes.
            switch (elementaryType.DataType)
            {
                case ElementaryDataType.BOOL:
                    iResult = 1;
                    break;
                case ElementaryDataType.WORD:
                case ElementaryDataType.INT:
                case ElementaryDataType.UINT:
                case ElementaryDataType.TIME:
                case ElementaryDataType.TOD:
                    iResult = 1;
                    break;
                case ElementaryDataType.DWORD:
                case ElementaryDataType.DINT:
                case ElementaryDataType.UDINT:
                case ElementaryDataType.REAL:
                    iResult = 2;
                    break;
                case ElementaryDataType.LWORD:
                case ElementaryDataType.LINT:
                case ElementaryDataType.ULINT:
                case ElementaryDataType.LREAL:
                    iResult = 4;
                    break;
                case ElementaryDataType.STRING:
                    //為因應Isp架構,暫時回傳小字串的個數
                    iResult = DataTypeUtility.GetIspStringTypeSizeInWords(elementaryType as StringType);
                    break;
                // Types not listed keep the starting value 0.
                default:
                    break;
            }
            return iResult;
        }
        /// <summary>
        /// 計算Boolean Array佔用Word數
        /// </summary>
        /// <param name="arrayCount">陣列誇度</param>
        /// <returns>佔用word數</returns>
        public int GetBoolArraySizeInWords(int arrayCount)
        {
            // BOOL elements are packed 16 to a word, and a partial last word is counted whole.
            // Counts of 5 or 0 give 1 (the minimum), 20 gives 1 + 1 = 2, and 32 gives exactly 2.
            int Array16 = arrayCount / 16;
            int remain = arrayCount % 16;

            //以ibox.revb.4為準，Bool Array的WordSize最小為1
            if (Array16 < 1)
                return 1;
            else if (remain > 0)//非16進位的, 還需要以word為單位一置放剩下的
                return Array16 + 1;

            return Array16;
        }
        /// <summary>
        /// 取得指定Enumtype型態變數佔用的word數
        /// </summary>
        /// <param name="enumType">enum型態type</param>
        /// <returns>變數佔用的word數</returns>
        int GetEnumSizeInWords(EnumType enumType)
        {
            // Every enum takes a single word, whatever its values.
            return 1;
        }
        /// <summary>
        /// 取得指定structtype型態變數佔用的word數
        /// </summary>
        /// <param name="structType">struct型態type</param>
        /// <returns>變數佔用的word數</returns>
        public int GetStructSizeInWords(StructType structType)
        {
            // Members are laid end to end with no padding, so the size is the plain sum of member
            // sizes; an empty struct is 0.
            int iWordSize = 0;
            foreach (Variable variable in structType.StructBody)
            {
                iWordSize += GetTypeSizeInWords(variable.DataType);
            }
            return iWordSize;
        }
        /// <summary>
        ///  取得指定union型態變數佔用的word數
        /// </summary>
        /// <param name="unionType">union型態型態type</param>
        /// <returns>變數佔用的word數</returns>
        public int GetUnionSizeInWords(UnionType unionType)
        {
            // Members share one storage area, so the size is that of the largest member; an empty
            // union is 0.
            int iWordSize = 0;
            foreach (Variable variable in unionType.UnionBody)
            {
                int size = GetTypeSizeInWords(variable.DataType);
                if (size > iWordSize)
                    iWordSize = size;
            }
            return iWordSize;
        }
        /// <summary>
        ///  取得指定陣列型態變數佔用的word數
        /// </summary>
        /// <param name="arrayType">陣列型態型態type</param>
        /// <returns>變數佔用的word數</returns>
        public int GetArrayTypeSizeInWords(ArrayType arrayType)
        {
            // The element count comes from GetArrayCount and multiplies the size of one element.
            int arrayCount = arrayType.GetArrayCount();

            if (arrayType.BaseType is ArrayType)
            {
                // For nested arrays the inner array is sized first, including its BOOL packing,
                // then multiplied. ARRAY[1..3] OF ARRAY[1..20] OF BOOL gives 2 words per inner
                // array * 3 = 6, not the 4 words a flat packing of 60 bits would take.
                return GetArrayTypeSizeInWords(arrayType.BaseType as ArrayType) * arrayCount;
            }
            else if (arrayType.BaseType is ElementaryType)
            {
                // BOOL elements are packed, so the count goes to GetBoolArraySizeInWords instead
                // of being multiplied by 1.
                if (IsBoolType(arrayType.BaseType))
                    return GetBoolArraySizeInWords(arrayCount);
                else
                    return GetElementaryTypeSizeInWords(arrayType.BaseType as ElementaryType) * arrayCount;
            }
            else
                return GetTypeSizeInWords(arrayType.BaseType) * arrayCount;
        }
        /// <summary>
        /// Check this type is bool type
        /// </summary>
        /// <param name="baseType"></param>
        /// <returns>
        /// true:是Bool Type
        /// false:不是Bool Type
        /// </returns>
        public bool IsBoolType(BaseType baseType)
        {
            // Arrays are looked through to their innermost element type, so an array of arrays of
            // BOOL also counts as BOOL. Types that are neither elementary nor array give false.
            if (baseType is ElementaryType)
            {
                if ((baseType as ElementaryType).DataType == ElementaryDataType.BOOL)
                {
                    return true;
                }
            }
            else if (baseType is ArrayType)
            {
                return IsBoolType((baseType as ArrayType).BaseType);
            }
            return false;
        }
        /// <summary>
        /// Check this type is of the given elementary type
        /// </summary>
        /// <param name="baseType"></param>
        /// <returns>
        /// true:是指定的Type
        /// false:不是指定的Type
        /// </returns>
        public bool IsKindOfType(BaseType baseType, ElementaryDataType datatype)
        {
            // Same walk as IsBoolType, but it compares against the given elementary type instead
            // of BOOL.
            if (baseType is ElementaryType)
            {
                if ((baseType as ElementaryType).DataType == datatype)
                {
                    return true;
                }
            }
            else if (baseType is ArrayType)
            {
                return IsKindOfType((baseType as ArrayType).BaseType, datatype);
            }
            return false;
        }
        /// <summary>
        /// 取得該資料型態變數於OPCUA上所佔用的byte數
        /// </summary>
        /// <param name="baseType">資料型態</param>
        /// <returns>佔用byte數</returns>
        public int GetSpecialTagSupportTypeByteSizeOPCUA(BaseType baseType)
        {
            //由於OPCUA中,若Tag屬Bit形態者,都會以BOOL型態存於Slave中
            //所以如果原本型態是Bit種類的ElemnetryType或者是 Array時,將以ArrayType先求得ArrayCount,再直接以Bool計算
            int wordPerTag = 0;

            // The values here are bytes per elementary tag: 1 for BOOL, 2 for 16-bit, 4 for 32-bit
            // and 8 for 64-bit types. Other elementary types and non-array kinds give 0.
            if (baseType is ElementaryType)
            {
                ElementaryDataType dataType = (baseType as ElementaryType).DataType;
                switch (dataType)
                {
                    case ElementaryDataType.BOOL: wordPerTag = 1; break;
                    case ElementaryDataType.WORD:
                    case ElementaryDataType.INT:
                    case ElementaryDataType.UINT:
                    case ElementaryDataType.TIME:
                    case ElementaryDataType.TOD:
                        wordPerTag = 2; break;
                    case ElementaryDataType.DWORD:
                    case ElementaryDataType.DINT:
                    case ElementaryDataType.UDINT:
                    case ElementaryDataType.REAL:
                        wordPerTag = 4; break;
                    case ElementaryDataType.LWORD:
                    case ElementaryDataType.LINT:
                    case ElementaryDataType.ULINT:
                    case ElementaryDataType.LREAL:
                        wordPerTag = 8; break;
                    default: break;
                }
            }
            else if (baseType is ArrayType)
            {
                ArrayType arrayType = (baseType as ArrayType);
                int count = arrayType.GetArrayCount();
                // IsBoolType is called on the array itself and walks to its element, while the
                // first test limits this path to a one-level array of BOOL. Nested BOOL arrays
                // fall to the multiplying branch.
                if ((arrayType).BaseType is ElementaryType && IsBoolType(baseType))
                {
                    // BOOL elements are packed eight per byte with the last byte rounded up; 20
                    // elements give 2 + 1 = 3 bytes, and 16 give exactly 2.
                    return (count / 8) + ((count % 8) == 0 ? 0 : 1);
                }
                else
                {
                    // Other arrays are the element's byte size times the count, recursing for
                    // arrays of arrays; ARRAY[1..4] OF DINT gives 4 * 4 = 16.
                    return GetSpecialTagSupportTypeByteSizeOPCUA(arrayType.BaseType) * count;
                }
            }
            return wordPerTag;
        }

    }
}
