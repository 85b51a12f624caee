/*
 * Maps a data type to the default number format and bit width used to display its value. Both
 * methods turn the given type into text with ToString and compare that text with the text of
 * shared ElementaryType instances held in static fields. They take the first branch that matches
 * and fall back to a fixed default when none does. GetDefaultDisplayFormat is an extension method
 * on BaseType, while GetDefaultDisplaySize is called as an ordinary static method.
 */
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;


namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The fields are static but not readonly, so reassigning one changes what both methods match
    /// against.
    /// </summary>
    public static class TypePattern
    {
        public static string     BOOL_STATE_TRUE  = "True";
        public static string     BOOL_STATE_FALSE = "False";
        /// <summary>
        /// These instances are only compared through their ToString text, so a type matches when
        /// its text equals one of these, whether or not it is the same object.
        /// </summary>
        public static ElementaryType   typeBoolean      = new ElementaryType(ElementaryDataType.BOOL);
        public static ElementaryType   typeByte         = new ElementaryType(ElementaryDataType.BYTE);
        public static ElementaryType   typeWord         = new ElementaryType(ElementaryDataType.WORD);
        public static ElementaryType   typeDWord        = new ElementaryType(ElementaryDataType.DWORD);
        public static ElementaryType   typeLWord        = new ElementaryType(ElementaryDataType.LWORD);
        public static ElementaryType   typeSInt         = new ElementaryType(ElementaryDataType.SINT);
        public static ElementaryType   typeInt          = new ElementaryType(ElementaryDataType.INT);
        public static ElementaryType   typeDInt         = new ElementaryType(ElementaryDataType.DINT);
        public static ElementaryType   typeLInt         = new ElementaryType(ElementaryDataType.LINT);
        public static ElementaryType   typeUSInt        = new ElementaryType(ElementaryDataType.USINT);
        public static ElementaryType   typeUInt         = new ElementaryType(ElementaryDataType.UINT);
        public static ElementaryType   typeUDInt        = new ElementaryType(ElementaryDataType.UDINT);
        public static ElementaryType   typeULInt        = new ElementaryType(ElementaryDataType.ULINT);
        public static ElementaryType   typeReal         = new ElementaryType(ElementaryDataType.REAL);
        public static ElementaryType   typeLReal        = new ElementaryType(ElementaryDataType.LREAL);
        public static ElementaryType   typeReal48       = new ElementaryType(ElementaryDataType.REAL48);
        public static ElementaryType   typeString       = new ElementaryType(ElementaryDataType.STRING);
        public static ElementaryType   typeWString      = new ElementaryType(ElementaryDataType.WSTRING);
        public static ElementaryType   typeTimer        = new ElementaryType(ElementaryDataType.TIMER);
        public static ElementaryType   typeCounter      = new ElementaryType(ElementaryDataType.COUNTER);
        public static ElementaryType   typeStep         = new ElementaryType(ElementaryDataType.STEP);
        public static ElementaryType   typeTime         = new ElementaryType(ElementaryDataType.TIME);
        public static ElementaryType   typeDate         = new ElementaryType(ElementaryDataType.DATE);
        public static ElementaryType   typeTod          = new ElementaryType(ElementaryDataType.TOD);
        public static ElementaryType   typeDT           = new ElementaryType(ElementaryDataType.DT);
        public static ElementaryType   typeTPointer     = new ElementaryType(ElementaryDataType.T_POINTER);
        public static ElementaryType   typeCPointer     = new ElementaryType(ElementaryDataType.C_POINTER);

        /// <summary>
        /// A null type throws a NullReferenceException at the ToString call. For example, INT
        /// matches the second branch and gives Decimal, LREAL gives GeneralFloating, and WSTRING
        /// gives ASCII.
        /// </summary>
        public static DisplayFormat GetDefaultDisplayFormat(this BaseType type)
        {
            // Binary is also the result for every type that no branch names, such as TIME, DATE,
            // TOD, DT, STEP, T_POINTER and C_POINTER.
            DisplayFormat   display = DisplayFormat.Binary;
            string          typeType = type.ToString();

            // BOOL and BYTE set the same value as the default; this branch only keeps them from
            // reaching the later tests.
            if (( typeType == typeBoolean.ToString() ) || ( typeType == typeByte.ToString() ))
                display = DisplayFormat.Binary;
            else if ( ( typeType == typeWord.ToString() )
                || ( typeType == typeDWord.ToString() )
                || ( typeType == typeLWord.ToString() )
                || ( typeType == typeSInt.ToString() )
                || ( typeType == typeInt.ToString() )
                || ( typeType == typeDInt.ToString() )
                || ( typeType == typeLInt.ToString() )
                || ( typeType == typeUSInt.ToString() )
                || ( typeType == typeUInt.ToString() )
                || ( typeType == typeUDInt.ToString() )
                || ( typeType == typeULInt.ToString() )
                || ( typeType == typeTimer.ToString() )
                || ( typeType == typeCounter.ToString() ) )
                display = DisplayFormat.Decimal;
            else if ( ( typeType == typeReal.ToString() )
                || ( typeType == typeLReal.ToString() )
                || ( typeType == typeReal48.ToString() ) )
                display = DisplayFormat.GeneralFloating;
            else if ( ( typeType == typeString.ToString() ) || ( typeType == typeWString.ToString() ) )
                display = DisplayFormat.ASCII;
            return display;
        }

        /// <summary>
        /// Unlike GetDefaultDisplayFormat, this method lacks the this modifier, so it cannot be
        /// called with extension syntax. For example, UDINT fails the BOOL, BYTE and WORD tests and
        /// matches the DWORD branch.
        /// </summary>
        public static DisplayBit GetDefaultDisplaySize(BaseType type)
        {
            // BOOL is returned for any type not listed below, including REAL48, TIME, DATE, TOD,
            // DT, STEP and both pointer types.
            DisplayBit   dispBit = DisplayBit.BOOL;
            string          typeType = type.ToString();

            // SINT and USINT fall in the WORD group rather than BYTE. REAL sits with the 32-bit
            // types, while LREAL, STRING and WSTRING get LWORD.
            if ( typeType == typeBoolean.ToString() )
                dispBit = DisplayBit.BOOL;
            else if ( typeType == typeByte.ToString() )
                dispBit = DisplayBit.BYTE;
            else if ( ( typeType == typeWord.ToString() )
                || ( typeType == typeSInt.ToString() )
                || ( typeType == typeInt.ToString() )
                || ( typeType == typeUSInt.ToString() )
                || ( typeType == typeUInt.ToString() )
                || ( typeType == typeTimer.ToString() )
                || ( typeType == typeCounter.ToString() ) )
                dispBit = DisplayBit.WORD;
            else if ( ( typeType == typeDWord.ToString() )
                || ( typeType == typeDInt.ToString() )
                || ( typeType == typeUDInt.ToString() )
                || ( typeType == typeReal.ToString() ) )
                dispBit = DisplayBit.DWORD;
            else if ( ( typeType == typeLWord.ToString() )
                || ( typeType == typeLInt.ToString() )
                || ( typeType == typeULInt.ToString() )
                || ( typeType == typeLReal.ToString() )
                || ( typeType == typeString.ToString() )
                || ( typeType == typeWString.ToString() ) )
                dispBit = DisplayBit.LWORD;
            return dispBit;
        }
    }
}
