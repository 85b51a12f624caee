/*
 * Maps an address size unit to the elementary data type used for tags. X maps to BOOL, B and ASCII
 * map to BYTE, W to WORD, D to DWORD and L to LREAL. It returns true only when one of these cases
 * matched.
 */
using PelreLin.DranoVel.Tag.Type;
using System;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    using Address = PelreLin.DIAStudio.Programming.Address;

    public static class SizeUnitToElementaryType
    {
        public static bool ToElementaryType(Address.SizeUnit sizeUnit, out BaseType type)
        {
            bool result = false;

            // The out parameter must be assigned on every path, so an unmatched unit yields false
            // with a BOOL type rather than null.
            type = new ElementaryType(ElementaryDataType.BOOL);

            switch (sizeUnit)
            {
                case Address.SizeUnit.X:
                    type = new ElementaryType(ElementaryDataType.BOOL);
                    result = true;
                    break;
                case Address.SizeUnit.B:
                    type = new ElementaryType(ElementaryDataType.BYTE);
                    result = true;
                    break;
                case Address.SizeUnit.W:
                    type = new ElementaryType(ElementaryDataType.WORD);
                    result = true;
                    break;
                case Address.SizeUnit.D:
                    type = new ElementaryType(ElementaryDataType.DWORD);
                    result = true;
                    break;
                case Address.SizeUnit.L:
                    type = new ElementaryType(ElementaryDataType.LREAL);
                    result = true;
                    break;
                // ASCII produces the same type as B, so callers cannot tell these two units apart
                // from the returned type.
                case Address.SizeUnit.ASCII:
                    type = new ElementaryType(ElementaryDataType.BYTE);
                    result = true;
                    break;
                // SizeUnit has no word-wide text unit; a StringWord case (WORD) stood here.
            }

            // Callers should check this flag, because the out type is always non-null even when no
            // case matched.
            return result;
        }
    }
}
