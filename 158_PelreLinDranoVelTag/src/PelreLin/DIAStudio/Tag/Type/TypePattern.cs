/*
 * Resolves a data type, matched by its ToString text, to one of the shared ElementaryType
 * instances, and picks the default display format and bit size a value of that type is shown with.
 * Every lookup compares type.ToString() against the text of the static instances below, so two
 * types match when their text matches, whatever their references. Array types are first reduced to
 * their element type in both display methods. For COUNTER and HC_POINTER, the display size also
 * depends on the address text, which is checked by IsHCounter.
 */
using PelreLin.DIAStudio.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DIAStudio.Tag.Type
{
    public static class TypePattern
    {
        /// <summary>
        /// Text forms of the two boolean states.
        /// </summary>
        public static string BOOL_STATE_TRUE = "True";

        public static string BOOL_STATE_FALSE = "False";

        #region IEC 61131 data types

        /// <summary>
        /// Shared instances that GetElementaryType returns as they are, so a caller can compare its
        /// result against these fields by reference as well as by text.
        /// </summary>
        public static ElementaryType typeBoolean = new ElementaryType(ElementaryDataType.BOOL);

        public static ElementaryType typeByte = new ElementaryType(ElementaryDataType.BYTE);

        public static ElementaryType typeWord = new ElementaryType(ElementaryDataType.WORD);

        public static ElementaryType typeDWord = new ElementaryType(ElementaryDataType.DWORD);

        public static ElementaryType typeLWord = new ElementaryType(ElementaryDataType.LWORD);

        public static ElementaryType typeSInt = new ElementaryType(ElementaryDataType.SINT);

        public static ElementaryType typeInt = new ElementaryType(ElementaryDataType.INT);

        public static ElementaryType typeDInt = new ElementaryType(ElementaryDataType.DINT);

        public static ElementaryType typeLInt = new ElementaryType(ElementaryDataType.LINT);

        public static ElementaryType typeUSInt = new ElementaryType(ElementaryDataType.USINT);

        public static ElementaryType typeUInt = new ElementaryType(ElementaryDataType.UINT);

        public static ElementaryType typeUDInt = new ElementaryType(ElementaryDataType.UDINT);

        public static ElementaryType typeULInt = new ElementaryType(ElementaryDataType.ULINT);

        public static ElementaryType typeReal = new ElementaryType(ElementaryDataType.REAL);

        public static ElementaryType typeLReal = new ElementaryType(ElementaryDataType.LREAL);

        public static ElementaryType typeReal48 = new ElementaryType(ElementaryDataType.REAL48);

        public static ElementaryType typeString = new ElementaryType(ElementaryDataType.STRING);

        public static ElementaryType typeWString = new ElementaryType(ElementaryDataType.WSTRING);

        public static ElementaryType typeTimer = new ElementaryType(ElementaryDataType.TIMER);

        public static ElementaryType typeCounter = new ElementaryType(ElementaryDataType.COUNTER);

        public static ElementaryType typeStep = new ElementaryType(ElementaryDataType.STEP);

        public static ElementaryType typeTime = new ElementaryType(ElementaryDataType.TIME);

        public static ElementaryType typeDate = new ElementaryType(ElementaryDataType.DATE);

        public static ElementaryType typeTod = new ElementaryType(ElementaryDataType.TOD);

        public static ElementaryType typeDT = new ElementaryType(ElementaryDataType.DT);

        public static ElementaryType typePointer = new ElementaryType(ElementaryDataType.POINTER);

        public static ElementaryType typeTPointer = new ElementaryType(ElementaryDataType.T_POINTER);

        public static ElementaryType typeCPointer = new ElementaryType(ElementaryDataType.C_POINTER);

        public static ElementaryType typeHCPointer = new ElementaryType(ElementaryDataType.HC_POINTER);

        /// <summary>
        /// Plain names rather than ElementaryType instances, and none of the methods here test for
        /// them.
        /// </summary>
        public static string typeUnion32 = "Union32";

        public static string typeUnion16 = "Union16";

        /// <summary>
        /// Walks the chain of text comparisons below and returns the first shared instance that
        /// matches. TIME, DATE, TOD, DT, STEP, pointers and any other unmatched type fall back to
        /// typeWord. Unlike the display methods there is no null check, so a null type throws at
        /// the first ToString call.
        /// </summary>
        public static ElementaryType GetElementaryType(BaseType type)
        {
            // WORD is the fallback result when no branch matches.
            ElementaryType elementaryType = typeWord;

            if (type.ToString() == typeBoolean.ToString())
            {
                elementaryType = typeBoolean;
            }
            else if (type.ToString() == typeByte.ToString())
            {
                elementaryType = typeByte;
            }
            else if (type.ToString() == typeWord.ToString())
            {
                elementaryType = typeWord;
            }
            else if (type.ToString() == typeDWord.ToString())
            {
                elementaryType = typeDWord;
            }
            else if (type.ToString() == typeLWord.ToString())
            {
                elementaryType = typeLWord;
            }
            else if (type.ToString() == typeSInt.ToString())
            {
                elementaryType = typeSInt;
            }
            else if (type.ToString() == typeInt.ToString())
            {
                elementaryType = typeInt;
            }
            else if (type.ToString() == typeDInt.ToString())
            {
                elementaryType = typeDInt;
            }
            else if (type.ToString() == typeLInt.ToString())
            {
                elementaryType = typeLInt;
            }
            else if (type.ToString() == typeUSInt.ToString())
            {
                elementaryType = typeUSInt;
            }
            else if (type.ToString() == typeUInt.ToString())
            {
                elementaryType = typeUInt;
            }
            else if (type.ToString() == typeUDInt.ToString())
            {
                elementaryType = typeUDInt;
            }
            else if (type.ToString() == typeULInt.ToString())
            {
                elementaryType = typeULInt;
            }
            else if (type.ToString() == typeTimer.ToString())
            {
                elementaryType = typeTimer;
            }
            else if (type.ToString() == typeCounter.ToString())
            {
                elementaryType = typeCounter;
            }
            else if (type.ToString() == typeReal.ToString())
            {
                elementaryType = typeReal;
            }
            else if (type.ToString() == typeLReal.ToString())
            {
                elementaryType = typeLReal;
            }
            else if (type.ToString() == typeReal48.ToString())
            {
                elementaryType = typeReal48;
            }
            else if (type.ToString().Contains(typeString.ToString()))
            {
                // STRING is tested last and by containment rather than equality, so any type text
                // that includes the STRING type's text maps here once no exact match has been
                // found earlier in the chain.
                elementaryType = typeString;
            }

            return elementaryType;
        }

        #endregion

        #region Display

        /// <summary>
        /// Returns MODERN for a null type and for any type no branch names, such as TIME, DATE or
        /// STEP. For an array, the format of its element type is used, so an array of REAL is shown
        /// in EXPONENT like a single REAL.
        /// </summary>
        public static DisplayFormat GetDefaultDisplayFormat(BaseType type)
        {
            DisplayFormat displayFormat = DisplayFormat.MODERN;

            if (type == null)
            {
                return displayFormat;
            }

            var dataType = type.ToString();

            if (type is ArrayType)
            {
                // Only the element type's text is kept, so every later comparison sees the element
                // type and never the array type.
                dataType = ((ArrayType)type).BaseType.ToString();
            }

            if (dataType == typeBoolean.ToString() || dataType == typeByte.ToString())
            {
                // BOOL and BYTE are shown as unsigned values.
                displayFormat = DisplayFormat.UNSIGNED;
            }
            else if (dataType == typeByte.ToString() || dataType == typeUSInt.ToString() ||
                     dataType == typeUInt.ToString() || dataType == typeUDInt.ToString() ||
                     dataType == typeULInt.ToString()
                     || dataType == typeTimer.ToString() || dataType == typeCounter.ToString() ||
                     dataType == typePointer.ToString() || dataType == typeTPointer.ToString() ||
                     dataType == typeCPointer.ToString() || dataType == typeHCPointer.ToString())
            {
                // Unsigned integers, timers, counters and every pointer kind are shown in
                // hexadecimal.
                displayFormat = DisplayFormat.HEXADECIMAL;
            }
            else if (dataType == typeWord.ToString() || dataType == typeDWord.ToString() ||
                     dataType == typeLWord.ToString()
                     || dataType == typeSInt.ToString() || dataType == typeInt.ToString() ||
                     dataType == typeDInt.ToString() || dataType == typeLInt.ToString())
            {
                // The bit-string types WORD, DWORD and LWORD share the signed format with the
                // signed integers.
                displayFormat = DisplayFormat.SIGNED;
            }
            else if (dataType == typeReal.ToString() || dataType == typeLReal.ToString() ||
                     dataType == typeReal48.ToString())
            {
                displayFormat = DisplayFormat.EXPONENT;
            }
            else if (dataType.Contains(typeString.ToString()))
            {
                // Containment, as in GetElementaryType, so any type text that includes the STRING
                // type's text is shown as ASCII.
                displayFormat = DisplayFormat.ASCII;
            }

            return displayFormat;
        }

        /// <summary>
        /// The address is read only for COUNTER and HC_POINTER types and is ignored for every other
        /// type. A null type, and any type no branch names, gets BIT1.
        /// </summary>
        public static DisplayBit GetDefaultDisplaySize(BaseType type, string address = "")
        {
            DisplayBit displayBit = DisplayBit.BIT1;

            if (type == null)
            {
                return displayBit;
            }

            var dataType = type.ToString();
            if (type is ArrayType)
            {
                dataType = ((ArrayType)type).BaseType.ToString();
            }

            if (dataType == typeBoolean.ToString())
            {
                displayBit = DisplayBit.BIT1;
            }
            else if (dataType == typeByte.ToString() || dataType == typeSInt.ToString() ||
                     dataType == typeUSInt.ToString())
            {
                displayBit = DisplayBit.BIT8;
            }
            else if (dataType == typeWord.ToString() || dataType == typeInt.ToString() ||
                     dataType == typeUInt.ToString()
                     || dataType == typeTimer.ToString() || dataType == typePointer.ToString() ||
                     dataType == typeTPointer.ToString()
                     || dataType == typeCPointer.ToString() || dataType.Contains(typeString.ToString()))
            {
                // A type whose text contains the STRING type's text is caught here at 16 bits,
                // because this branch comes before the 64-bit one.
                displayBit = DisplayBit.BIT16;
            }
            else if (dataType == typeCounter.ToString() || dataType == typeHCPointer.ToString())
            {
                // The width follows the address rather than the type: "HC12" gives 32 bits, while
                // "C5" or an empty address gives 16.
                if (IsHCounter(address))
                {
                    displayBit = DisplayBit.BIT32;
                }
                else
                {
                    displayBit = DisplayBit.BIT16;
                }
            }
            else if (dataType == typeDWord.ToString() || dataType == typeDInt.ToString() ||
                     dataType == typeUDInt.ToString() || dataType == typeReal.ToString())
            {
                displayBit = DisplayBit.BIT32;
            }
            else if (dataType == typeReal48.ToString()) { }
            else if (dataType == typeLWord.ToString() || dataType == typeLInt.ToString() ||
                     dataType == typeULInt.ToString() || dataType == typeLReal.ToString() ||
                     dataType == typeString.ToString())
            {
                // LWORD, LINT, ULINT and LREAL take 64 bits.
                displayBit = DisplayBit.BIT64;
            }

            return displayBit;
        }

        /// <summary>
        /// Returns true only when the address has more than two characters, starts with "HC" in any
        /// letter case, and its third character is numeric. "hc3" and "HC1abc" pass, while "HC",
        /// "HCx1" and a null or blank address do not. Only the third character is checked, and
        /// char.IsNumber also accepts numeric characters outside the ASCII digits.
        /// </summary>
        public static bool IsHCounter(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }

            return address.Length > 2 &&
                   address.StartsWith("HC", System.StringComparison.InvariantCultureIgnoreCase) &&
                   char.IsNumber(address[2]);
        }

        #endregion
    }
}
