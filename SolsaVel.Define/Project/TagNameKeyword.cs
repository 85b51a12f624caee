using System.Collections.Generic;

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// Words of the programming languages (IEC 61131-3) that a tag may not be named; held in upper case.
    /// </summary>
    public static class TagNameKeyword
    {
        public static readonly HashSet<string> Keywords = new HashSet<string>
        {
            "ABS", "ACOS", "ACTION", "ADD", "AND", "ANDN", "ANY", "ARRAY", "ASIN", "AT", "ATAN", "BOOL", "BY", "BYTE",
            "CAL", "CALC", "CALCN", "CASE", "CD", "CDT", "CLK", "CONCAT", "CONFIGURATION", "CONSTANT", "COS", "CTD",
            "CTU", "CTUD", "CU", "CV", "D", "DATE", "DATE_AND_TIME", "DELETE", "DINT", "DIV", "DO", "DS", "DT", "DWORD",
            "ELSE", "ELSIF", "END_ACTION", "END_CASE", "END_CONFIGURATION", "END_FOR", "END_FUNCTION",
            "END_FUNCTION_BLOCK", "END_IF", "END_PROGRAM", "END_REPEAT", "END_RESOURCE", "END_STEP", "END_STRUCT",
            "END_TRANSITION", "END_TYPE", "END_VAR", "END_WHILE", "EN", "ENO", "EQ", "ET", "EXIT", "EXP", "EXPT",
            "FALSE", "F_EDGE", "F_TRIG", "FIND", "FOR", "FROM", "FUNCTION", "FUNCTION_BLOCK", "GE", "GT", "IF", "IN",
            "INITIAL_STEP", "INSERT", "INT", "INTERVAL", "JMP", "JMPC", "JMPCN", "L", "LD", "LDN", "LE", "LEFT", "LEN",
            "LIMIT", "LINT", "LN", "LOG", "LREAL", "LT", "LWORD", "MAX", "MID", "MIN", "MOD", "MOVE", "MUL", "MUX",
            "N", "NE", "NEG", "NOT", "OF", "ON", "OR", "ORN", "P", "PRIORITY", "PROGRAM", "PT", "PV", "Q", "Q1", "QU",
            "QD", "R", "R1", "R_EDGE", "R_TRIG", "READ_ONLY", "READ_WRITE", "REAL", "REPEAT", "REPLACE", "RESOURCE",
            "RET", "RETAIN", "RETC", "RETCN", "RETURN", "RIGHT", "ROL", "ROR", "RS", "S", "S1", "SD", "SEL", "SEMA",
            "SHL", "SHR", "SIN", "SINGLE", "SINT", "SL", "SQRT", "SR", "ST", "STEP", "STN", "STRING", "STRUCT", "SUB",
            "TAN", "TASK", "THEN", "TIME", "TIME_OF_DAY", "TO", "TOD", "TOF", "TON", "TP", "TRANSITION", "TRUE",
            "TYPE", "UDINT", "UINT", "ULINT", "UNTIL", "USINT", "VAR", "VAR_ACCESS", "VAR_CONFIG", "VAR_EXTERNAL",
            "VAR_GLOBAL", "VAR_IN_OUT", "VAR_INPUT", "VAR_OUTPUT", "VAR_TEMP", "WHILE", "WITH", "WORD", "WSTRING",
            "XOR", "XORN",
        };
    }
}
