/*
 * Checks whether text is a number in a given format and turns a value into the text shown for a
 * display format and size, with the parsing and formatting done by the Conversion helpers.
 * TryGetDisplayString first maps the DisplayBit size to a BitSize through GetDisplaySize, then
 * picks a converter by dispFormat and writes the converter's text to the ref displayString.
 * GetCorrespondingOnlineValueObject switches an object type between its edit form and the form
 * that shows its online value. The class keeps no state, so its methods can be called in any
 * order.
 */
using System;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Utility.Conversion
{
    public static class Utilities
    {
        #region Check Methods

        /// <summary>
        /// True when text parses as a 64-bit signed integer. "12" and "-7" pass, while "1.5", a
        /// value outside long's range, an empty string or null fail.
        /// </summary>
        public static bool IsConstants(string text)
        {
            long outTest;
            return long.TryParse(text, out outTest);
        }

        /// <summary>
        /// Only Binary, UnsignDecimal and Hexadecimal are checked, each by trying to turn text into
        /// decimal. Every other format, Decimal included, returns false.
        /// </summary>
        public static bool IsConstantsExpression(string text, DisplayFormat dispFormat)
        {
            bool blCheck = false;
            string strDispVal = String.Empty;

            switch (dispFormat)
            {
                case DisplayFormat.Binary: if (Conversion.TryBinaryToDecimal(text, out strDispVal)) blCheck = true; break;
                case DisplayFormat.UnsignDecimal: if (Conversion.TryUnsignedDecimalToDecimal(text, out strDispVal)) blCheck = true; break;
                case DisplayFormat.Hexadecimal: if (Conversion.TryHexToDecimal(text, out strDispVal)) blCheck = true; break;
            }

            return blCheck;
        }

        /// <summary>
        /// True when text parses as a floating-point number under IecCulture with
        /// NumberStyles.Float. That style accepts a sign, a decimal point and an exponent but no
        /// group separators, so "1,000.5" fails whatever the culture.
        /// </summary>
        public static bool IsIecFloatingPoint(string text)
        {
            double outTest;
            return Double.TryParse(text, System.Globalization.NumberStyles.Float, Conversion.IecCulture, out outTest);
        }

        #endregion

        /// <summary>
        /// Maps a display size to a bit width: WORD to Bit16, DWORD to Bit32 and LWORD to Bit64.
        /// Any other value, such as BOOL, BYTE or NONE, keeps the Bit16 set on the next line.
        /// </summary>
        public static BitSize GetDisplaySize(DisplayBit dispBit)
        {
            BitSize dispSize = BitSize.Bit16;

            switch (dispBit)
            {
                case DisplayBit.WORD: dispSize = BitSize.Bit16; break;
                case DisplayBit.DWORD: dispSize = BitSize.Bit32; break;
                case DisplayBit.LWORD: dispSize = BitSize.Bit64; break;
            }

            return dispSize;
        }

        /// <summary>
        /// Writes into displayString the text of value in dispFormat, at the width that dispSize
        /// maps to, and returns the converter's success flag. floatCount and isIecDecimalPlace go
        /// only to the floating-point converters. A format with no case here, such as Auto or OCT,
        /// leaves displayString as passed in and returns false.
        /// </summary>
        public static bool TryGetDisplayString(string value, DisplayFormat dispFormat, DisplayBit dispSize, int floatCount, ref string displayString, bool isIecDecimalPlace = false)
        {
            bool blCheck = false;
            byte[] bytes;
            BitSize bitSize = GetDisplaySize(dispSize);
            string strValue;

            switch (dispFormat)
            {
                case DisplayFormat.Binary:
                    if (dispFormat == DisplayFormat.GeneralFloating)
                    {
                        blCheck = Conversion.TryGeneralFloatingToByteArray(value, bitSize, out bytes, isIecDecimalPlace);
                        blCheck = Conversion.TryByteArrayToBinary(bytes, bitSize, out strValue);
                    }
                    else if (dispFormat == DisplayFormat.ASCII)
                    {
                        blCheck = Conversion.TryASCIIToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToBinary(bytes, bitSize, out strValue);
                    }
                    else
                    {
                        // For Binary, value is read as decimal text and converted by
                        // TryDecimalToBinary. The result is copied to displayString after the
                        // branch whether or not the conversion succeeded.
                        blCheck = Conversion.TryDecimalToBinary(value, bitSize, out strValue);
                    }
                    displayString = strValue;
                    break;

                case DisplayFormat.Decimal:
                    if (dispFormat == DisplayFormat.GeneralFloating)
                    {
                        blCheck = Conversion.TryGeneralFloatingToByteArray(value, bitSize, out bytes, isIecDecimalPlace);
                        blCheck = Conversion.TryByteArrayToSingedDecimal(bytes, bitSize, out displayString);
                    }
                    else if (dispFormat == DisplayFormat.ASCII)
                    {
                        blCheck = Conversion.TryASCIIToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToSingedDecimal(bytes, bitSize, out displayString);
                    }
                    else
                    {
                        // For Decimal, value is already decimal text, so it is shown unchanged and
                        // counts as a success without any parsing.
                        displayString = value;
                        blCheck = true;
                    }
                    break;

                case DisplayFormat.UnsignDecimal:
                    if (dispFormat == DisplayFormat.GeneralFloating)
                    {
                        blCheck = Conversion.TryGeneralFloatingToByteArray(value, bitSize, out bytes, isIecDecimalPlace);
                        blCheck = Conversion.TryByteArrayToUnsignedDecimal(bytes, bitSize, out strValue);
                    }
                    else if (dispFormat == DisplayFormat.ASCII)
                    {
                        blCheck = Conversion.TryASCIIToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToUnsignedDecimal(bytes, bitSize, out strValue);
                    }
                    else
                    {
                        // For UnsignDecimal, the decimal text is converted at bitSize by
                        // TryDecimalToUnsignedDecimal, and the result is copied out below.
                        blCheck = Conversion.TryDecimalToUnsignedDecimal(value, bitSize, out strValue);
                    }
                    displayString = strValue;
                    break;

                case DisplayFormat.Hexadecimal:
                    if (dispFormat == DisplayFormat.GeneralFloating)
                    {
                        blCheck = Conversion.TryGeneralFloatingToByteArray(value, bitSize, out bytes, isIecDecimalPlace);
                        blCheck = Conversion.TryByteArrayToHex(bytes, bitSize, out strValue);
                    }
                    else if (dispFormat == DisplayFormat.ASCII)
                    {
                        blCheck = Conversion.TryASCIIToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToHex(bytes, bitSize, out strValue);
                    }
                    else
                    {
                        // For Hexadecimal, the decimal text goes through TryDecimalToHex at
                        // bitSize, and the result is copied out below.
                        blCheck = Conversion.TryDecimalToHex(value, bitSize, out strValue);
                    }
                    displayString = strValue;
                    break;

                case DisplayFormat.ASCII:
                    if (dispFormat == DisplayFormat.GeneralFloating)
                    {
                        blCheck = Conversion.TryGeneralFloatingToByteArray(value, bitSize, out bytes, isIecDecimalPlace);
                        blCheck = Conversion.TryByteArrayToASCII(bytes, bitSize, out strValue);
                        displayString = strValue;
                    }
                    else if (dispFormat != DisplayFormat.ASCII)
                    {
                        displayString = value;
                        blCheck = true;
                    }
                    else
                    {
                        // For ASCII, value is read as signed decimal into bytes of bitSize. Those
                        // bytes are then rendered as characters.
                        blCheck = Conversion.TrySingedDecimalToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToASCII(bytes, bitSize, out strValue);
                        displayString = strValue;
                    }
                    break;

                case DisplayFormat.GeneralFloating:
                    if (dispFormat == DisplayFormat.GeneralFloating)
                    {
                        // The separator to look for follows the current UI language. When
                        // isIecDecimalPlace is set, IecCulture's separator is used instead.
                        string separator = UIFramework.UIFrameworkManager.LanguageManager.CurrentDecimalSeparator;
                        if (isIecDecimalPlace)
                        {
                            separator = Conversion.IecCulture.NumberFormat.NumberDecimalSeparator;
                        }

                        // Text without the separator is parsed as a floating value and formatted
                        // again with floatCount. Text that already has one, such as "3.25" with
                        // ".", is shown exactly as typed. value must not be null here, or Contains
                        // throws.
                        if (!value.Contains(separator))
                        {
                            blCheck = Conversion.TryGeneralFloatingToByteArray(value, bitSize, out bytes, isIecDecimalPlace);
                            blCheck = Conversion.TryByteArrayToGeneralFloating(bytes, bitSize, floatCount, out strValue, isIecDecimalPlace);
                            displayString = strValue;
                        }
                        else
                        {
                            displayString = value;
                            blCheck = true;
                        }
                    }
                    else if (dispFormat == DisplayFormat.ASCII)
                    {
                        blCheck = Conversion.TryASCIIToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToGeneralFloating(bytes, bitSize, floatCount, out strValue, isIecDecimalPlace);
                        displayString = strValue;
                    }
                    else
                    {
                        blCheck = Conversion.TrySingedDecimalToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToGeneralFloating(bytes, bitSize, floatCount, out strValue, isIecDecimalPlace);
                        displayString = strValue;
                    }
                    break;

                case DisplayFormat.ScientificFloating:
                    if (dispFormat == DisplayFormat.ScientificFloating)
                    {
                        string separator = UIFramework.UIFrameworkManager.LanguageManager.CurrentDecimalSeparator;
                        if (isIecDecimalPlace)
                        {
                            separator = Conversion.IecCulture.NumberFormat.NumberDecimalSeparator;
                        }

                        // For ScientificFloating, text without the separator is read as a signed
                        // decimal into bytes, and text with it is read as a floating value. Both
                        // byte forms then go through TryByteArrayToScientificFloating with
                        // floatCount.
                        if (!value.Contains(separator))
                        {
                            blCheck = Conversion.TrySingedDecimalToByteArray(value, bitSize, out bytes);
                        }
                        else
                        {
                            blCheck = Conversion.TryGeneralFloatingToByteArray(value, bitSize, out bytes, isIecDecimalPlace);
                        }

                        blCheck = Conversion.TryByteArrayToScientificFloating(bytes, bitSize, floatCount, out strValue, isIecDecimalPlace);
                        displayString = strValue;
                    }
        
                    else if (dispFormat == DisplayFormat.ASCII)
                    {
                        blCheck = Conversion.TryASCIIToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToScientificFloating(bytes, bitSize, floatCount, out strValue, isIecDecimalPlace);
                        displayString = strValue;
                    }
                    else
                    {
                        blCheck = Conversion.TrySingedDecimalToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToScientificFloating(bytes, bitSize, floatCount, out strValue, isIecDecimalPlace);
                        displayString = strValue;
                    }
                    break;
            }

            return blCheck;
        }

        /// <summary>
        /// Switches an object type with its online-value counterpart. A contact, coil, FB trigger
        /// or inline block maps to its _VALUE or EDT_VALUE form and back, so two calls return the
        /// first type. Block input and output values both map to OBJECT_ONLINE_INFO, which is not
        /// mapped back. Any other type is returned unchanged.
        /// </summary>
        public static OBJECT_TYPE GetCorrespondingOnlineValueObject(OBJECT_TYPE objType)
        {
            OBJECT_TYPE newObjType = objType;

            switch (objType)
            {
                case OBJECT_TYPE.OBJECT_CONTACT: newObjType = OBJECT_TYPE.OBJECT_CONTACT_VALUE; break;
                case OBJECT_TYPE.OBJECT_CONTACT_VALUE: newObjType = OBJECT_TYPE.OBJECT_CONTACT; break;
                case OBJECT_TYPE.OBJECT_COIL: newObjType = OBJECT_TYPE.OBJECT_COIL_VALUE; break;
                case OBJECT_TYPE.OBJECT_COIL_VALUE: newObjType = OBJECT_TYPE.OBJECT_COIL; break;
                case OBJECT_TYPE.OBJECT_FB_TRIGGER: newObjType = OBJECT_TYPE.OBJECT_FB_TRIGGER_VALUE; break;
                case OBJECT_TYPE.OBJECT_FB_TRIGGER_VALUE: newObjType = OBJECT_TYPE.OBJECT_FB_TRIGGER; break;
                case OBJECT_TYPE.OBJECT_BLOCK_INPUT_VALUE:
                case OBJECT_TYPE.OBJECT_BLOCK_OUTPUT_VALUE: newObjType = OBJECT_TYPE.OBJECT_ONLINE_INFO; break;
                case OBJECT_TYPE.OBJECT_INLINE_BLOCK: newObjType = OBJECT_TYPE.OBJECT_INLINE_BLOCK_EDT_VALUE; break;
                case OBJECT_TYPE.OBJECT_INLINE_BLOCK_EDT_VALUE: newObjType = OBJECT_TYPE.OBJECT_INLINE_BLOCK; break;
            }

            return newObjType;
        }
    }
}
