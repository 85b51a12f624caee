/*
 * Supplies the token codes and regular expression patterns used to classify words in data type
 * declarations. GetPatternByContext decides, from the token kinds on either side of a word, what
 * that word must be and which pattern it must match. The pattern helpers build alternations of
 * elementary type names or enum element names, and literal patterns for initial values of each
 * elementary type. VariableTypeFactory maps a type name, including the short forms TOD, LTOD, DT
 * and LDT, onto VarType, which the VarType overload of InitialValuePattern accepts. All members
 * are static and hold no state.
 */
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.PatternFactory
{
    public class DutPatternFactory
    {
        #region token types
        /// <summary>
        /// EnumParser compares scanned tokens against these codes. The values are distinct and none
        /// is 0, which GetPatternByContext uses for no type.
        /// </summary>
        internal const byte TOK_TYPE_NAME = 2;
        internal const byte TOK_MEMBER_NAME = 3;
        internal const byte TOK_ELEMENT_NAME = 4;
        internal const byte TOK_MEMBER_TYPE = 5;
        internal const byte TOK_BASE_TYPE = 6;
        internal const byte TOK_MEMBER_DUT_TYPE = 7;
        internal const byte TOK_BASE_DUT_TYPE = 8;
        internal const byte TOK_INITIAL_VALUE = 9;
        internal const byte TOK_INDEX = 10;
        internal const byte TOK_KEYWORD_END_TYPE = 14;
        internal const byte TOK_KEYWORD_TYPE = 15;
        internal const byte TOK_KEYWORD_STRUCT = 17;
        internal const byte TOK_KEYWORD_OF = 19;
        internal const byte TOK_ASSIGN = 20;
        internal const byte TOK_COLON = 21;
        internal const byte TOK_SEMICOLON = 22;
        internal const byte TOK_BRACKET_BEGIN = 23;
        internal const byte TOK_BRACKET_END = 24;
        internal const byte TOK_RANGE = 25;
        internal const byte TOK_PARENTHESIS_BEGIN = 28;
        internal const byte TOK_PARENTHESIS_END = 29;
        internal const byte TOK_COMMA = 30;
        #endregion

        /// <summary>
        /// Declaration order matters: ElementaryTypePattern without a list joins these names in
        /// this order, and INVALID is what VariableTypeFactory returns for unknown names.
        /// </summary>
        public enum VarType : byte
        {
            BOOL = 0,
            BYTE,
            WORD,
            DWORD,
            LWORD,
            SINT,
            INT,
            DINT,
            LINT,
            USINT,
            UINT,
            UDINT,
            ULINT,
            REAL,
            LREAL,
            STRING,
            WSTRING,
            TIME,
            LTIME,
            DATE,
            LDATE,
            TIME_OF_DAY,
            LTIME_OF_DAY,
            DATE_AND_TIME,
            LDATE_AND_TIME,
            INVALID,
        }

        /// <summary>
        /// Get type parsing enum by string type
        /// </summary>
        /// <param name="type">PLC variable type in string such as BOOL, BYTE, WORD</param>
        /// <returns>Parsing VarType</returns>
        public static VarType VariableTypeFactory(string type)
        {
            VarType varType;

            // Matching is exact and case-sensitive: bool or BOOL with a space gives INVALID, as
            // does null, which a string switch sends to default. The four long time and date names
            // also accept their short forms.
            switch (type)
            {
                case "BOOL":
                    varType = VarType.BOOL;
                    break;
                case "BYTE":
                    varType = VarType.BYTE;
                    break;
                case "WORD":
                    varType = VarType.WORD;
                    break;
                case "DWORD":
                    varType = VarType.DWORD;
                    break;
                case "LWORD":
                    varType = VarType.LWORD;
                    break;
                case "SINT":
                    varType = VarType.SINT;
                    break;
                case "INT":
                    varType = VarType.INT;
                    break;
                case "DINT":
                    varType = VarType.DINT;
                    break;
                case "LINT":
                    varType = VarType.LINT;
                    break;
                case "USINT":
                    varType = VarType.USINT;
                    break;
                case "UINT":
                    varType = VarType.UINT;
                    break;
                case "UDINT":
                    varType = VarType.UDINT;
                    break;
                case "ULINT":
                    varType = VarType.ULINT;
                    break;
                case "REAL":
                    varType = VarType.REAL;
                    break;
                case "LREAL":
                    varType = VarType.LREAL;
                    break;
                case "STRING":
                    varType = VarType.STRING;
                    break;
                case "WSTRING":
                    varType = VarType.WSTRING;
                    break;
                case "TIME":
                    varType = VarType.TIME;
                    break;
                case "LTIME":
                    varType = VarType.LTIME;
                    break;
                case "DATE":
                    varType = VarType.DATE;
                    break;
                case "LDATE":
                    varType = VarType.LDATE;
                    break;
                case "TIME_OF_DAY":
                case "TOD":
                    varType = VarType.TIME_OF_DAY;
                    break;
                case "LTIME_OF_DAY":
                case "LTOD":
                    varType = VarType.LTIME_OF_DAY;
                    break;
                case "DATE_AND_TIME":
                case "DT":
                    varType = VarType.DATE_AND_TIME;
                    break;
                case "LDATE_AND_TIME":
                case "LDT":
                    varType = VarType.LDATE_AND_TIME;
                    break;
                default:
                    varType = VarType.INVALID;
                    break;
            }

            return varType;
        }

        /// <summary>
        /// Builds a whole-word alternation of type names; for example, BOOL and INT give
        /// \b(BOOL|INT)\b. The word boundaries keep a shorter name from winning inside a longer
        /// one: on TIME_OF_DAY the TIME branch matches first, but \b fails before the underscore,
        /// so the regex moves on to the TIME_OF_DAY branch.
        /// </summary>
        public static string ElementaryTypePattern(IEnumerable<PelreLin.DranoVel.Tag.Type.BaseType> baseTypeList = null)
        {
            string[] varTypesArray;
            StringBuilder elemtTypePattern = new StringBuilder();

            // With a list, only its ElementaryType entries count, each contributing its ToString
            // text. A list with none of them yields \b()\b.
            if (baseTypeList != null)
            {
                List<string> varTypesList = new List<string>();

                foreach (PelreLin.DranoVel.Tag.Type.BaseType structType in baseTypeList.Where(x => x is PelreLin.DranoVel.Tag.Type.ElementaryType))
                {
                    varTypesList.Add(structType.ToString());
                }

                varTypesArray = varTypesList.ToArray();
            }
            else
            {
                // Without a list, every VarType member name is used, in declaration order.
                varTypesArray = Enum.GetNames(typeof(VarType));
            }

            int len = varTypesArray.Length;
            for (int i = 0; i < len; ++i)
            {
                elemtTypePattern.Append(varTypesArray[i]);
                if (i != len - 1)
                    elemtTypePattern.Append("|");
            }

            return "\\b(" + elemtTypePattern.ToString() + ")\\b";
        }

        /// <summary>
        /// Builds a whole-word alternation of the words of all TOK_ELEMENT_NAME items, in ascending
        /// key order of the sorted list. For example, items Red and Green give \b(Red|Green)\b. A
        /// pipe follows each name and the last one is trimmed below.
        /// </summary>
        public static string ElementNamePattern(SortedList<int, IParsingItem> tempTokenList)
        {
            StringBuilder elementNamePattern = new StringBuilder();

            if (tempTokenList != null)
            {
                foreach (IParsingItem parsingItem in tempTokenList.Values)
                {
                    if (parsingItem.TokenType == TOK_ELEMENT_NAME)
                    {
                        elementNamePattern.Append(parsingItem.Word);
                        elementNamePattern.Append("|");
                    }
                }
            }

            // The trim happens only when at least one name was added; a null list or one without
            // element names gives \b()\b.
            if (elementNamePattern.Length > 0)
            {
                elementNamePattern.Remove(elementNamePattern.Length - 1, 1);
            }

            return "\\b(" + elementNamePattern.ToString() + ")\\b";
        }

        /// <summary>
        /// Returns the literal pattern for an initial value of the given type, or an empty string
        /// for INVALID. Unlike the string overload, BOOL accepts lowercase true and false, and the
        /// decimal branches of the bit-string types take any number of digits.
        /// </summary>
        public static string InitialValuePattern(VarType type)
        {
            string initialValuePattern = string.Empty;

            switch (type)
            {
                case VarType.BOOL:
                    initialValuePattern = "\\b(true|false|0|1)\\b";
                    break;
                case VarType.BYTE: // BYTE:= 16#FF¡¢2#0001_1010¡¢8#377¡¢100;
                    // Hex needs exactly 2 digits, binary two 4-bit groups joined by an underscore,
                    // and octal exactly 3 digits. The widths follow the bit count, octal being
                    // bits divided by 3 rounded up: WORD takes 4 hex, 4 groups and 6 octal; DWORD
                    // takes 8, 8 and 11 (32 / 3 = 10.67, so 11); LWORD takes 16, 16 and 22.
                    initialValuePattern = "\\b((16#([0-9a-fA-F]){2})|(2#[0-1]{4}_[0-1]{4})|(8#([0-7]){3})|\\d+)\\b";
                    break;
                case VarType.WORD:
                    initialValuePattern = "\\b((16#([0-9a-fA-F]){4})|(2#([0-1]{4}_){3}[0-1]{4})|(8#([0-7]){6})|\\d+)\\b";
                    break;
                case VarType.DWORD:
                    initialValuePattern = "\\b((16#([0-9a-fA-F]){8})|(2#([0-1]{4}_){7}[0-1]{4})|(8#([0-7]){11})|\\d+)\\b";
                    break;
                case VarType.LWORD:
                    initialValuePattern = "\\b((16#([0-9a-fA-F]){16})|(2#([0-1]{4}_){15}[0-1]{4})|(8#([0-7]){22})|\\d+)\\b";
                    break;
                case VarType.SINT:
                case VarType.INT:
                case VarType.DINT:
                case VarType.LINT:
                    // Signed integers are an optional sign and digits, with no word boundaries and
                    // no length limit.
                    initialValuePattern = @"[+-]?\d+";
                    break;
                case VarType.USINT:
                case VarType.UINT:
                case VarType.UDINT:
                case VarType.ULINT:
                    // Unsigned integers allow only an optional plus sign.
                    initialValuePattern = @"[+]?\d+";
                    break;
                case VarType.REAL:
                case VarType.LREAL:
                    // Examples that match: 1.5, -3.25 and 2.0e+3. The exponent takes only a
                    // lowercase e with an explicit plus sign.
                    initialValuePattern = @"[+-]?\d+[.]?\d+(e[+]\d+)?";
                    break;
                case VarType.STRING:
                    // Single-quoted text. The .* is greedy, so on a line with several quotes the
                    // match runs to the last one.
                    initialValuePattern = "'.*'";
                    break;
                case VarType.WSTRING:
                    // Double-quoted text, greedy as for STRING.
                    initialValuePattern = "\".*\"";
                    break;
                // Prefix T# or TIME#, then an optional sign, then day, hour, minute, second,
                // millisecond, microsecond and nanosecond parts in that order. Each part is
                // optional, may carry a fraction and may be followed by an underscore, as in
                // T#1h_30m or TIME#2.5s.
                case VarType.TIME:
                    //TIME#[+-]3d_2h_3m_5s_6ms_2us_2ns; LTIME#[+-]3d_2h_3m_5s_6ms_2us_2ns;
                    initialValuePattern = "\\b(T|TIME)#[+-]?(\\d+([.]\\d+)?d)?_?(\\d+([.]\\d+)?h)?_?(\\d+([.]\\d+)?m)?_?(\\d+([.]\\d+)?s)?_?(\\d+([.]\\d+)?ms)?_?(\\d+([.]\\d+)?us)?_?(\\d+([.]\\d+)?ns)?\\b";
                    break;
                case VarType.LTIME:
                    // Same layout with the LT# or LTIME# prefix.
                    initialValuePattern = "\\b(LT|LTIME)#[+-]?(\\d+([.]\\d+)?d)?_?(\\d+([.]\\d+)?h)?_?(\\d+([.]\\d+)?m)?_?(\\d+([.]\\d+)?s)?_?(\\d+([.]\\d+)?ms)?_?(\\d+([.]\\d+)?us)?_?(\\d+([.]\\d+)?ns)?\\b";
                    break;
                // Only the digit counts are checked, four-two-two after D# or DATE#.
                case VarType.DATE:
                    //DATE#1970-01-01;LDATE#1970-01-01
                    initialValuePattern = "\\b(D|DATE)#\\d{4}-\\d{2}-\\d{2}\\b";
                    break;
                case VarType.LDATE:
                    initialValuePattern = "\\b(LD|LDATE)#\\d{4}-\\d{2}-\\d{2}\\b";
                    break;
                // The time is hh:mm:ss with an optional fraction whose digit groups may be split
                // by underscores, e.g. TOD#08:15:00.5.
                case VarType.TIME_OF_DAY:
                    //TOD#23:59:45.123_456;TIME_OF_DAY#23:59:45.123_456;
                    initialValuePattern = "\\b(TOD|TIME_OF_DAY)#\\d{2}:\\d{2}:\\d{2}([.](\\d+_)*(\\d+))?\\b";
                    break;
                case VarType.LTIME_OF_DAY:
                    initialValuePattern = "\\b(LTOD|LTIME_OF_DAY)#\\d{2}:\\d{2}:\\d{2}([.](\\d+_)*(\\d+))?\\b";
                    break;
                // A date and a time of day are joined by a hyphen, with the same optional fraction
                // as TIME_OF_DAY.
                case VarType.DATE_AND_TIME:
                    //DT#1970-01-01-23:59:50;DATE_AND_TIME#1970-01-01-23:59:50
                    initialValuePattern = "\\b(DT|DATE_AND_TIME)#\\d{4}-\\d{2}-\\d{2}-\\d{2}:\\d{2}:\\d{2}([.](\\d+_)*(\\d+))?\\b";
                    break;
                case VarType.LDATE_AND_TIME:
                    initialValuePattern = "\\b(LDT|LDATE_AND_TIME)#\\d{4}-\\d{2}-\\d{2}-\\d{2}:\\d{2}:\\d{2}([.](\\d+_)*(\\d+))?\\b";
                    break;
                default:
                    break;
            }

            return initialValuePattern;
        }

        /// <summary>
        /// Get initial value pattern by string type
        /// </summary>
        /// <param name="type">PLC variable type in string such as BOOL, BYTE, WORD</param>
        /// <returns>pattern</returns>
        public static string InitialValuePattern(string type)
        {
            // This overload accepts only the full type names; short forms such as TOD or DT fall
            // through to the empty pattern, unlike in VariableTypeFactory. BOOL here needs
            // uppercase TRUE or FALSE.
            string initialValuePattern = string.Empty;

            switch (type)
            {
                case "BOOL":
                    initialValuePattern = "\\b(TRUE|FALSE|0|1)\\b";
                    break;
                case "BYTE": // BYTE:= 16#FF¡¢2#0001_1010¡¢8#377¡¢100;
                    // Here the plain decimal branch is capped at the digit count of the type's
                    // largest value. 255 has 3 digits, so BYTE allows \d{1,3}; WORD allows 5
                    // (65535), DWORD 10 (4294967295) and LWORD 20 (18446744073709551615).
                    initialValuePattern = "\\b((16#([0-9a-fA-F]){2})|(2#[0-1]{4}_[0-1]{4})|(8#([0-7]){3})|\\d{1,3})\\b";
                    break;
                case "WORD":
                    initialValuePattern = "\\b((16#([0-9a-fA-F]){4})|(2#([0-1]{4}_){3}[0-1]{4})|(8#([0-7]){6})|\\d{1,5})\\b";
                    break;
                case "DWORD":
                    initialValuePattern = "\\b((16#([0-9a-fA-F]){8})|(2#([0-1]{4}_){7}[0-1]{4})|(8#([0-7]){11})|\\d{1,10})\\b";
                    break;
                case "LWORD":
                    initialValuePattern = "\\b((16#([0-9a-fA-F]){16})|(2#([0-1]{4}_){15}[0-1]{4})|(8#([0-7]){22})|\\d{1,20})\\b";
                    break;
                case "SINT":
                case "INT":
                case "DINT":
                case "LINT":
                    initialValuePattern = @"[+-]?\d+";
                    break;
                case "USINT":
                case "UINT":
                case "UDINT":
                case "ULINT":
                    initialValuePattern = @"[+]?\d+";
                    break;
                case "REAL":
                case "LREAL":
                    initialValuePattern = @"[+-]?\d+[.]?\d+(e[+]\d+)?";
                    break;
                case "STRING":
                    initialValuePattern = "'.*'";
                    break;
                case "WSTRING":
                    initialValuePattern = "\".*\"";
                    break;
                case "TIME":
                    //TIME#[+-]3d_2h_3m_5s_6ms_2us_2ns; LTIME#[+-]3d_2h_3m_5s_6ms_2us_2ns;
                    initialValuePattern = "\\b(T|TIME)#[+-]?(\\d+([.]\\d+)?d)?_?(\\d+([.]\\d+)?h)?_?(\\d+([.]\\d+)?m)?_?(\\d+([.]\\d+)?s)?_?(\\d+([.]\\d+)?ms)?_?(\\d+([.]\\d+)?us)?_?(\\d+([.]\\d+)?ns)?\\b";
                    break;
                case "LTIME":
                    initialValuePattern = "\\b(LT|LTIME)#[+-]?(\\d+([.]\\d+)?d)?_?(\\d+([.]\\d+)?h)?_?(\\d+([.]\\d+)?m)?_?(\\d+([.]\\d+)?s)?_?(\\d+([.]\\d+)?ms)?_?(\\d+([.]\\d+)?us)?_?(\\d+([.]\\d+)?ns)?\\b";
                    break;
                case "DATE":
                    //DATE#1970-01-01;LDATE#1970-01-01
                    initialValuePattern = "\\b(D|DATE)#\\d{4}-\\d{2}-\\d{2}\\b";
                    break;
                case "LDATE":
                    initialValuePattern = "\\b(LD|LDATE)#\\d{4}-\\d{2}-\\d{2}\\b";
                    break;
                case "TIME_OF_DAY":
                    //TOD#23:59:45.123_456;TIME_OF_DAY#23:59:45.123_456;
                    initialValuePattern = "\\b(TOD|TIME_OF_DAY)#\\d{2}:\\d{2}:\\d{2}([.](\\d+_)*(\\d+))?\\b";
                    break;
                case "LTIME_OF_DAY":
                    initialValuePattern = "\\b(LTOD|LTIME_OF_DAY)#\\d{2}:\\d{2}:\\d{2}([.](\\d+_)*(\\d+))?\\b";
                    break;
                case "DATE_AND_TIME":
                    //DT#1970-01-01-23:59:50;DATE_AND_TIME#1970-01-01-23:59:50
                    initialValuePattern = "\\b(DT|DATE_AND_TIME)#\\d{4}-\\d{2}-\\d{2}-\\d{2}:\\d{2}:\\d{2}([.](\\d+_)*(\\d+))?\\b";
                    break;
                case "LDATE_AND_TIME":
                    initialValuePattern = "\\b(LDT|LDATE_AND_TIME)#\\d{4}-\\d{2}-\\d{2}-\\d{2}:\\d{2}:\\d{2}([.](\\d+_)*(\\d+))?\\b";
                    break;
                default:
                    break;
            }

            return initialValuePattern;
        }

        /// <summary>
        /// Pattern for variable name
        /// </summary>
        public static string VariableNamePattern
        {
            // An optional leading underscore, then letter-or-digit runs joined by single
            // underscores; for example, _Motor1 and Pump_A_2 match as whole words.
            get { return @"\b_?[a-zA-Z0-9]+(_[a-zA-Z0-9]+)*\b"; }
        }

        /// <summary>
        /// Pattern for IO address
        /// </summary>
        public static string AddressPattern
        {
            // A percent sign, one of the letters X, Y, M, D, S, E, L, T, C or the pair HC, a
            // number and an optional dot-separated second number, e.g. %X0.1 or %HC3.
            get { return "%([XYMDSELTC]|HC)\\d+(\\.\\d+)?"; }
        }

        /// <summary>
        /// Pattern for index of array
        /// </summary>
        public static string ArrayIndexPattern
        {
            // An unsigned whole-word decimal with no sign allowed, such as each bound in [0..10].
            get { return @"\b\d+\b"; }
        }

        /// <summary>
        /// Pattern for value of enum block
        /// </summary>
        public static string EnumValuePattern
        {
            // Same unsigned decimal form as ArrayIndexPattern.
            get { return @"\b\d+\b"; }
        }

        /// <summary>
        /// Classifies the current word from the token kinds before it (preType) and after it
        /// (nextType), and returns the pattern the word must match. It writes the word's kind to
        /// curType and whether the context is known to isValid. Both outputs are reset first, so an
        /// unknown pair yields false, 0 and an empty string. Example: preType TOK_PARENTHESIS_BEGIN
        /// and nextType TOK_COMMA, as for Red in (Red, Green), give TOK_ELEMENT_NAME with
        /// VariableNamePattern.
        /// </summary>
        public static string GetPatternByContext(byte preType,
                                                   byte nextType,
                                                   ref bool isValid,
                                                   ref byte curType,
                                                   string currentWord = "",
                                                   DutManager dutManager = null,
                                                   IEnumerable<PelreLin.DranoVel.Tag.Type.BaseType> baseTypeList = null)
        {
            string pattern = string.Empty;
            isValid = false;
            curType = 0;

            switch (preType)
            {
                // TYPE, word, colon: the word is the declared type name.
                case TOK_KEYWORD_TYPE:
                    if (nextType == TOK_COLON)
                    {
                        isValid = true;
                        curType = TOK_TYPE_NAME;
                        pattern = VariableNamePattern;
                    }
                    break;
                // STRUCT, word, colon: the word is the first member name.
                case TOK_KEYWORD_STRUCT:
                    if (nextType == TOK_COLON)
                    {
                        isValid = true;
                        curType = TOK_MEMBER_NAME;
                        pattern = VariableNamePattern;
                    }
                    break;
                // OF, word, semicolon: the word is a base type, matched against the elementary
                // names unless it is a known data type.
                case TOK_KEYWORD_OF:
                    if (nextType == TOK_SEMICOLON)
                    {
                        isValid = true;
                        curType = TOK_BASE_TYPE;
                        pattern = ElementaryTypePattern(baseTypeList);

                        // user defined type
                        if (currentWord != "" && dutManager != null)
                        {
                            List<string> dutNameList = new List<string>();
                            foreach (DataType dut in dutManager.DataTypeList)
                            {
                                dutNameList.Add(dut.Name);
                            }

                            if (dutNameList.Exists(name => currentWord.Equals(name)))
                            {
                                curType = TOK_BASE_DUT_TYPE;
                                pattern = "\\b" + currentWord + "\\b";
                            }
                        }
                    }
                    break;
                // After := and before a semicolon, comma or closing parenthesis, the word is an
                // initial value. The returned text is not a pattern; the caller must get the real
                // one from InitialValuePattern for the target type.
                case TOK_ASSIGN:
                    if ((nextType == TOK_SEMICOLON) || (nextType == TOK_COMMA) || (nextType == TOK_PARENTHESIS_END))
                    {
                        isValid = true;
                        curType = TOK_INITIAL_VALUE;
                        pattern = "Initial Value need to call factory outside after this function!";
                    }
                    break;
                // Covers name : type ; and name : type := value. The type check mirrors the OF
                // case, but a data type match is marked TOK_MEMBER_DUT_TYPE.
                case TOK_COLON:
                    if ((nextType == TOK_SEMICOLON) || (nextType == TOK_ASSIGN))
                    {
                        isValid = true;
                        curType = TOK_MEMBER_TYPE;
                        pattern = ElementaryTypePattern(baseTypeList);

                        // user defined type
                        if (currentWord != "" && dutManager != null)
                        {
                            List<string> dutNameList = new List<string>();
                            foreach (DataType dut in dutManager.DataTypeList)
                            {
                                dutNameList.Add(dut.Name);
                            }

                            if (dutNameList.Exists(name => currentWord.Equals(name)))
                            {
                                curType = TOK_MEMBER_DUT_TYPE;
                                pattern = "\\b" + currentWord + "\\b";
                            }
                        }
                    }
                    break;
                // After a member's semicolon and before the next colon, the word is the next
                // member name.
                case TOK_SEMICOLON:
                    if (nextType == TOK_COLON)
                    {
                        isValid = true;
                        curType = TOK_MEMBER_NAME;
                        pattern = VariableNamePattern;
                    }
                    break;
                // Between [ and .. the word is the lower bound of an array range.
                case TOK_BRACKET_BEGIN:
                    if (nextType == TOK_RANGE)
                    {
                        isValid = true;
                        curType = TOK_INDEX;
                        pattern = ArrayIndexPattern;
                    }
                    break;
                // Between .. and a comma or ] the word is the upper bound.
                case TOK_RANGE:
                    if ((nextType == TOK_COMMA) || (nextType == TOK_BRACKET_END))
                    {
                        isValid = true;
                        curType = TOK_INDEX;
                        pattern = ArrayIndexPattern;
                    }
                    break;
                // An opening parenthesis followed by the word and then :=, a comma or a closing
                // parenthesis marks the first enum element.
                case TOK_PARENTHESIS_BEGIN:
                    if ((nextType == TOK_ASSIGN) || (nextType == TOK_COMMA) || (nextType == TOK_PARENTHESIS_END))
                    {
                        isValid = true;
                        curType = TOK_ELEMENT_NAME;
                        pattern = VariableNamePattern;
                    }
                    break;
                // After a comma the word is either the next enum element or, when .. follows, the
                // lower bound of another array dimension, e.g. 0 in [0..3, 0..7].
                case TOK_COMMA:
                    if ((nextType == TOK_ASSIGN) || (nextType == TOK_COMMA) || (nextType == TOK_PARENTHESIS_END))
                    {
                        isValid = true;
                        curType = TOK_ELEMENT_NAME;
                        pattern = VariableNamePattern;
                    }
                    else if (nextType == TOK_RANGE)
                    {
                        isValid = true;
                        curType = TOK_INDEX;
                        pattern = ArrayIndexPattern;
                    }
                    break;

                default:
                    break;
            }

            return pattern;
        }
    }
}
