/*
 * Tests text for being a number in a display format and builds the string that shows a value in a
 * chosen format and size, handing the actual parsing and formatting to the Conversion helpers.
 * TryGetDisplayString turns the DisplayBit into a BitSize with GetDisplaySize, chooses a converter
 * by dispFormat, and stores the text in the ref displayString. GetCorrespondingOnlineValueObject
 * toggles an object type between its edit form and its online-value form. No state is shared
 * between calls, so no call order is required.
 */
using System;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Utility.Conversion
{
    public static class Utilities
    {
        #region Check Methods

        /// <summary>
        /// Succeeds only for text that long.TryParse accepts. "42" and "-3" pass, while "2.5",
        /// numbers beyond the 64-bit range, an empty string and null all return false.
        /// </summary>
        public static bool IsConstants(string text)
        {
            long outTest;
            return long.TryParse(text, out outTest);
        }

        /// <summary>
        /// A check is made only for Binary, UnsignDecimal and Hexadecimal, by converting text to
        /// decimal. All other formats, Decimal among them, give false.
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
        /// Parses text with NumberStyles.Float under IecCulture. A sign, a decimal point and an
        /// exponent are accepted, but group separators are not, so "1,000.5" never passes.
        /// </summary>
        public static bool IsIecFloatingPoint(string text)
        {
            double outTest;
            return Double.TryParse(text, System.Globalization.NumberStyles.Float, Conversion.IecCulture, out outTest);
        }

        #endregion

        /// <summary>
        /// Converts the display size to a bit width: WORD gives Bit16, DWORD gives Bit32 and LWORD
        /// gives Bit64. All other sizes, such as BOOL, BYTE or NONE, stay at the Bit16 default.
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
        /// Fills displayString with value shown in dispFormat at the width from dispSize and
        /// returns the converter's flag. floatCount and isIecDecimalPlace reach only the
        /// floating-point converters. For a format without a case, such as Auto or OCT,
        /// displayString keeps its incoming text and the result is false.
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
                        // For Binary, the decimal text in value is converted by
                        // TryDecimalToBinary. The output is copied to displayString after the
                        // branch even if the conversion failed.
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
                        // For Decimal, value is already in decimal form, so it is shown as is and
                        // reported as a success without parsing.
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
                        // For UnsignDecimal, TryDecimalToUnsignedDecimal converts the decimal text
                        // at bitSize, and the output is copied out below.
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
                        // For Hexadecimal, TryDecimalToHex converts the decimal text at bitSize,
                        // and the output is copied out below.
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
                        // For ASCII, the signed decimal text becomes bytes of bitSize. Those bytes
                        // are then rendered as characters.
                        blCheck = Conversion.TrySingedDecimalToByteArray(value, bitSize, out bytes);
                        blCheck = Conversion.TryByteArrayToASCII(bytes, bitSize, out strValue);
                        displayString = strValue;
                    }
                    break;

                case DisplayFormat.GeneralFloating:
                    if (dispFormat == DisplayFormat.GeneralFloating)
                    {
                        // The decimal separator comes from the current UI language. With
                        // isIecDecimalPlace set, IecCulture's separator replaces it.
                        string separator = UIFramework.UIFrameworkManager.LanguageManager.CurrentDecimalSeparator;
                        if (isIecDecimalPlace)
                        {
                            separator = Conversion.IecCulture.NumberFormat.NumberDecimalSeparator;
                        }

                        // A value with no separator is parsed as a floating value and reformatted
                        // with floatCount. A value that already contains one, such as "0.5" with
                        // ".", is displayed exactly as typed. value must be non-null, or Contains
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

                        // For ScientificFloating, text with no separator is taken as a signed
                        // decimal into bytes, and text with one is parsed as a floating value.
                        // Either byte form is then formatted by TryByteArrayToScientificFloating
                        // with floatCount.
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
        /// Toggles an object type with its online-value form. Contacts, coils, FB triggers and
        /// inline blocks map to their _VALUE or EDT_VALUE type and back, so applying it twice
        /// restores the input. Block input and output values both become OBJECT_ONLINE_INFO, which
        /// does not map back. Every other type is returned as given.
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
