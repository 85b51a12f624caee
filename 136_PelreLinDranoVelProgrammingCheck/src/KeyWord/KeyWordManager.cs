/*
 * Holds keyword tables for the Structured Text, SFC, IL, variable-declaration, data-type,
 * configuration and object-oriented vocabularies, and uses them to decide whether a name may be
 * used for an object. The list fields are fixed word lists. The constructor turns five of them
 * into case-insensitive hash sets; the configuration and object-oriented sets are built that way
 * in their own initializers. Three of the constructor-built sets are static, so each new instance
 * replaces the shared sets. IsValidObjectName runs a name through the keyword sets in turn and
 * then lets ValidateNameEvent subscribers reject it, while IsDutKeyword tests only the data-type
 * set.
 */
namespace PelreLin.DranoVel.Programming.Checker.KeyWord
{
    using System;
    using System.Collections.Generic;
    using PelreLin.DranoVel.Programming.Utility.EventArg;

    /// <summary>
    /// KeyWordManager.
    /// </summary>
    public class KeyWordManager
    {
        /// <summary>
        /// DataTypeKeyWordsList.
        /// </summary>
        public static List<string> dutkeyWordsList = new List<string>()
        {
            "TYPE",
            "END_TYPE",
            "STRUCT",
            "END_STRUCT",
            "UNION",
            "END_UNION",
            "OVERLAP",
            "TRUE",
            "FALSE",
        };

        /// <summary>
        /// StKeyWordsList.
        /// </summary>
        public static List<string> stkeyWordsList = new List<string>()
        {
            "IF",
            "THEN",
            "ELSIF",
            "ELSE",
            "END_IF",
            "CASE",
            "OF",
            "END_CASE",
            "FOR",
            "TO",
            "BY",
            "END_FOR",
            "WHILE",
            "DO",
            "END_WHILE",
            "REPEAT",
            "UNTIL",
            "END_REPEAT",
            "CONTINUE",
            "EXIT",
            "RETURN",
            "WITH",
            "NOT",
            "AND",
            "OR",
            "XOR",
            "TRUE",
            "FALSE",
            "MOD",
        };

        /// <summary>
        /// VarKeyWordsList.
        /// </summary>
        public static List<string> varkeyWordsList = new List<string>()
        {
            "VAR",
            "END_VAR",
            "AT",
            "VAR_INPUT",
            "VAR_OUTPUT",
            "VAR_IN_OUT",
            "VAR_EXTERNAL",
            "VAR_GLOBAL",
            "VAR_ACCESS",
            "VAR_TEMP",
            "VAR_CONFIG",
            "GLOBAL",
            "RETAIN",
            "NON_RETAIN",
            "CONSTANT",
            "VAR_RETAIN",
            "PUBLIC",
            "PRIVATE",
            "PROTECTED",
            "INTERNAL",
            "BOOL",
            "BYTE",
            "WORD",
            "DWORD",
            "LWORD",
            "CHAR",
            "WCHAR",
            "SINT",
            "INT",
            "DINT",
            "LINT",
            "USINT",
            "UINT",
            "UDINT",
            "ULINT",
            "REAL",
            "LREAL",
            "REAL48",
            "STRING",
            "WSTRING",
            "TIMER",
            "COUNTER",
            "STEP",
            "TIME",
            "LTIME",
            "DATE",
            "LDATE",
            "TOD",
            "LTOD",
            "TIME_OF_DAY",
            "LTIME_OF_DAY",
            "DT",
            "DATE_AND_TIME",
            "LDT",
            "LDATE_AND_TIME",
            "POINTER",
            "T_POINTER",
            "C_POINTER",
            "HC_POINTER",
            "ANY",
            "ANY_DERIVED",
            "ANY_ELEMENTARY",
            "ANY_MAGNITUDE",
            "ANY_NUM",
            "ANY_REAL",
            "ANY_INT",
            "ANY_UNSIGNED",
            "ANY_SIGNED",
            "ANY_DUTATION",
            "ANY_BIT",
            "ANY_CHARS",
            "ANY_STRING",
            "ANY_CHAR",
            "ANY_DATE",
            "VOID",
            "ARRAY",
            "OF",
            "EN",
            "ENO",
            "TRUE",
            "FALSE",
            "REF_TO",
            "REF",
            "NULL",
        };

        /// <summary>
        /// SfcKeyWordsList.
        /// </summary>
        protected static List<string> sfckeyWordsList = new List<string>()
        {
            "STEP",
            "END_STEP",
            "INITIAL_STEP",
            "TRANSITION",
            "END_TRANSITON",
            "FROM",
            "TO",
            "ACTION",
            "END_ACTION",
        };

        /// <summary>
        /// IlKeyWordsList.
        /// </summary>
        protected static List<string> ilkeyWordsList = new List<string>()
        {
            "LD",
            "ST",
            "S",
            "R",
            "AND",
            "XOR",
            "OR",
            "NOT",
            "ADD",
            "SUB",
            "MUL",
            "DIV",
            "MOD",
            "GT",
            "GE",
            "EQ",
            "NE",
            "LE",
            "LT",
            "JMP",
            "CAL",
            "RET",
        };

        /// <summary>
        /// ObjectOrientedKeyWords.
        /// </summary>
        protected static HashSet<string> objectOrientedKeyWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "CLASS",
            "END_CLASS",
            "EXTENDS",
            "METHOD",
            "END_METHOD",
            "INTERFACE",
            "END_INTERFACE",
            "EXTENDS",
            "PUBLIC",
            "PRIVATE",
            "INTERNAL",
            "PROTECTED",
            "FINAL",
            "IMPLEMENTS",
            "OVERRIDE",
            "ABSTRACT",
            "THIS",
            "SUPER",
        };

        /// <summary>
        /// ConfigKeyWords.
        /// </summary>
        protected static HashSet<string> configKeyWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "CONFIGURATION",
            "END_CONFIGURATION",
            "ON",
            "RESOURCE",
            "END_RESOURCE",
            "TASK",
            "PROGRAM",
            "FUNCTION",
            "FUNCTION_BLOCK",
            "NAMESPACE",
            "END_NAMESPACE",
            "USING",
        };

        /// <summary>
        /// DutKeyWords.
        /// </summary>
        public static HashSet<string> dutkeyWords = null;

        /// <summary>
        /// KeyWords.
        /// </summary>
        public static List<string> ckeyWordsList = new List<string>()
        {
            "auto",
            "register",
            "static",
            "extern",
            "inline",
            "const",
            "restrict",
            "volatile",
            "typedef",
            "sizeof",
            "enum",
            "struct",
            "union",
            "signed",
            "unsigned",
            "long",
            "char",
            "float",
            "short",
            "void",
            "double",
            "int",
            "bool",
            "true",
            "false",
            "if",
            "else",
            "for",
            "switch",
            "case",
            "break",
            "continue",
            "default",
            "do",
            "while",
            "goto",
            "return",
        };

        /// <summary>
        /// CKeyWords.
        /// </summary>
        public static HashSet<string> ckeyWords;

        /// <summary>
        /// StKeyWords.
        /// </summary>
        public static HashSet<string> stkeyWords = null;

        /// <summary>
        /// VarKeyWords.
        /// </summary>
        public HashSet<string> varkeyWords;

        /// <summary>
        /// SfcKeyWords.
        /// </summary>
        protected HashSet<string> sfckeyWords;

        /// <summary>
        /// IlKeyWords.
        /// </summary>
        protected static HashSet<string> ilkeyWords;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyWordManager"/> class.
        /// </summary>
        public KeyWordManager()
        {
            // Every set here uses OrdinalIgnoreCase, so lookups ignore letter case and "end_if"
            // matches "END_IF". The SFC and variable sets belong to this instance, but the ST, IL
            // and data-type sets are static fields. Each constructor call overwrites them with
            // fresh sets built from the same static lists, and every other user of the class sees
            // the new sets.
            this.sfckeyWords = new HashSet<string>(sfckeyWordsList, StringComparer.OrdinalIgnoreCase);
            stkeyWords = new HashSet<string>(stkeyWordsList, StringComparer.OrdinalIgnoreCase);
            ilkeyWords = new HashSet<string>(ilkeyWordsList, StringComparer.OrdinalIgnoreCase);
            this.varkeyWords = new HashSet<string>(varkeyWordsList, StringComparer.OrdinalIgnoreCase);
            // dutkeyWords is declared as null, so code that reads the static field before any
            // KeyWordManager has been constructed gets null instead of a set.
            dutkeyWords = new HashSet<string>(dutkeyWordsList, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// ValidateNameEvent.
        /// </summary>
        public event EventHandler<ValidateNameEventArgs> ValidateNameEvent;

        /// <summary>
        /// 是否為合法變數名稱.
        /// </summary>
        /// <param name="name">name.</param>
        /// <returns>bool.</returns>
        public bool IsValidObjectName(string name)
        {
            // Null and empty names are rejected at once, so they never reach the keyword sets or
            // the event handlers.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            // 變數名稱不可以是關鍵字
            if (this.varkeyWords.Contains(name))
            {
                // Words that several sets share, such as TRUE, are rejected at the first set that
                // contains them. Changing the order of these checks changes only which return is
                // reached, not the result. Declaration words and type names such as VAR_INPUT, INT
                // or TIMER end here.
                return false;
            }

            // 名稱不可以是ST關鍵字
            if (stkeyWords.Contains(name))
            {
                // Example: "end_if" is not in the variable set, but the case-insensitive comparer
                // matches it to END_IF in the ST set, so the method returns false here.
                return false;
            }

            // 名稱不可以是SFC關鍵字
            if (this.sfckeyWords.Contains(name))
            {
                return false;
            }

            // 名稱不可以是IL關鍵字
            if (ilkeyWords.Contains(name))
            {
                // Short IL words are in this set, so single-letter names such as "S" or "R" and
                // names such as "LD" or "ADD" are refused as object names.
                return false;
            }

            // 配置名稱不可以是關鍵字
            if (configKeyWords.Contains(name))
            {
                // configKeyWords and objectOrientedKeyWords are static sets filled by their
                // initializers. They do not depend on the constructor, and they also compare
                // ignoring case.
                return false;
            }

            // 物件導向名稱不可以是關鍵字
            if (objectOrientedKeyWords.Contains(name))
            {
                return false;
            }

            // 名稱不可以是資料型別關鍵字
            if (dutkeyWords.Contains(name))
            {
                // The data-type set covers TYPE, STRUCT and UNION and their END_ forms, plus
                // OVERLAP, TRUE and FALSE.
                return false;
            }

            // 透過事件進行額外的名稱檢查
            ValidateNameEventArgs args = new ValidateNameEventArgs(name);
            // Only names that passed every keyword set reach the event. All subscribed handlers
            // receive the same args object, and the outcome is read from its IsNotValid after they
            // have all run.
            this.ValidateNameEvent?.Invoke(this, args);

            if (args.IsNotValid)
            {
                // Any handler that left the args marked invalid vetoes the name, even though it
                // passed every keyword set.
                return false;
            }

            // Example: "Motor1" is in none of the sets, so the method returns true unless an event
            // handler marked it invalid.
            return true;
        }

        /// <summary>
        /// IsDutKeyword.
        /// </summary>
        /// <param name="name">name.</param>
        /// <returns>bool.</returns>
        public bool IsDutKeyword(string name)
        {
            // 變數名稱不可以是關鍵字
            return dutkeyWords.Contains(name.ToUpper());
        }
    }
}
