using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// The display width and format a monitored value of an elementary type is read in by default
    /// (GetRegisterValue takes both), and the formats it may be switched to.
    /// </summary>
    public static class DisplayFormatConverter
    {
        private static readonly List<DisplayFormat> IntegerFormats = new List<DisplayFormat>
        {
            DisplayFormat.Decimal, DisplayFormat.UnsignDecimal, DisplayFormat.Hexadecimal, DisplayFormat.Binary
        };

        private static readonly List<DisplayFormat> FloatFormats = new List<DisplayFormat>
        {
            DisplayFormat.GeneralFloating, DisplayFormat.ScientificFloating, DisplayFormat.Hexadecimal, DisplayFormat.Binary
        };

        public static bool TryGetDefaultDisplayFormat(ElementaryType type, out DisplayBit displayBit, out DisplayFormat displayFormat)
        {
            displayBit = DisplayBit.WORD;
            displayFormat = DisplayFormat.Decimal;
            if (type == null)
            {
                return false;
            }

            switch (type.DataType)
            {
                case ElementaryDataType.BOOL: displayBit = DisplayBit.BOOL; displayFormat = DisplayFormat.Binary; return true;
                case ElementaryDataType.SINT: displayBit = DisplayBit.BYTE; return true;
                case ElementaryDataType.USINT: displayBit = DisplayBit.BYTE; displayFormat = DisplayFormat.UnsignDecimal; return true;
                case ElementaryDataType.BYTE: displayBit = DisplayBit.BYTE; displayFormat = DisplayFormat.Hexadecimal; return true;
                case ElementaryDataType.INT: return true;
                case ElementaryDataType.UINT: displayFormat = DisplayFormat.UnsignDecimal; return true;
                case ElementaryDataType.WORD: displayFormat = DisplayFormat.Hexadecimal; return true;
                case ElementaryDataType.DINT:
                case ElementaryDataType.TIME:
                case ElementaryDataType.TOD:
                case ElementaryDataType.DATE:
                case ElementaryDataType.DT: displayBit = DisplayBit.DWORD; return true;
                case ElementaryDataType.UDINT: displayBit = DisplayBit.DWORD; displayFormat = DisplayFormat.UnsignDecimal; return true;
                case ElementaryDataType.DWORD: displayBit = DisplayBit.DWORD; displayFormat = DisplayFormat.Hexadecimal; return true;
                case ElementaryDataType.REAL: displayBit = DisplayBit.DWORD; displayFormat = DisplayFormat.GeneralFloating; return true;
                case ElementaryDataType.LINT: displayBit = DisplayBit.LWORD; return true;
                case ElementaryDataType.ULINT: displayBit = DisplayBit.LWORD; displayFormat = DisplayFormat.UnsignDecimal; return true;
                case ElementaryDataType.LWORD: displayBit = DisplayBit.LWORD; displayFormat = DisplayFormat.Hexadecimal; return true;
                case ElementaryDataType.LREAL: displayBit = DisplayBit.LWORD; displayFormat = DisplayFormat.GeneralFloating; return true;
                case ElementaryDataType.STRING:
                case ElementaryDataType.WSTRING: displayFormat = DisplayFormat.ASCII; return true;
                default: return false;
            }
        }

        /// <summary>The formats a value of the type may be shown in; every scope offers the same ones.</summary>
        public static bool TryGetDisplayFormatSupportList(ElementaryType type, out List<DisplayFormat> formats, DisplayScope scope)
        {
            formats = null;
            if (!TryGetDefaultDisplayFormat(type, out DisplayBit displayBit, out DisplayFormat displayFormat))
            {
                return false;
            }

            if (displayBit == DisplayBit.BOOL || displayFormat == DisplayFormat.ASCII)
            {
                formats = new List<DisplayFormat> { displayFormat };
            }
            else if (displayFormat == DisplayFormat.GeneralFloating)
            {
                formats = new List<DisplayFormat>(FloatFormats);
            }
            else
            {
                formats = new List<DisplayFormat>(IntegerFormats);
            }

            return true;
        }

        /// <summary>An enum value is an INT shown by its value.</summary>
        public static bool TryGetEnumDefaultDisplayFormat(out DisplayBit displayBit, out DisplayFormat displayFormat)
        {
            displayBit = DisplayBit.WORD;
            displayFormat = DisplayFormat.Decimal;
            return true;
        }

        public static bool TryGetEnumDisplayFormatSupportList(out List<DisplayFormat> formats)
        {
            formats = new List<DisplayFormat> { DisplayFormat.Decimal };
            return true;
        }

        public static bool IsDisplayFormatExisted(DisplayFormat format, List<DisplayFormat> formats)
        {
            return formats != null && formats.Contains(format);
        }
    }
}
