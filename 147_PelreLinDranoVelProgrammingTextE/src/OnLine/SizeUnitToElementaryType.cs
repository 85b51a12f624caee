using PelreLin.DranoVel.Tag.Type;
using System;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    public static class SizeUnitToElementaryType
    {
        /// <summary>
        /// Returns false for any size unit not listed below; type is then still BOOL, so callers
        /// must check the result before using type.
        /// </summary>
        public static bool ToElementaryType(Address.SizeUnit sizeUnit, out BaseType type)
        {
            bool result = false;

            // Out parameters must be assigned on every path, including the unmatched case.
            type = new ElementaryType(ElementaryDataType.BOOL);

            switch (sizeUnit)
            {
                case Address.SizeUnit.Bit:
                    type = new ElementaryType(ElementaryDataType.BOOL);
                    result = true;
                    break;
                case Address.SizeUnit.Byte:
                    type = new ElementaryType(ElementaryDataType.BYTE);
                    result = true;
                    break;
                case Address.SizeUnit.Word:
                    type = new ElementaryType(ElementaryDataType.WORD);
                    result = true;
                    break;
                case Address.SizeUnit.Double:
                    type = new ElementaryType(ElementaryDataType.DWORD);
                    result = true;
                    break;
                case Address.SizeUnit.LReal:
                    type = new ElementaryType(ElementaryDataType.LREAL);
                    result = true;
                    break;
                // String units map to their per-character width (BYTE or WORD) rather than to a
                // string type.
                case Address.SizeUnit.StringByte:
                    type = new ElementaryType(ElementaryDataType.BYTE);
                    result = true;
                    break;
                case Address.SizeUnit.StringWord:
                    type = new ElementaryType(ElementaryDataType.WORD);
                    result = true;
                    break;
            }

            return result;
        }
    }
}
