/*
 * Defines the token kinds for statement text: IF, CASE, FOR, WHILE and REPEAT blocks with their
 * closing keywords, the AND, OR, NOT and MOD operators, EXIT and RETURN, plus names, indexes,
 * brackets and comments. Each member carries the same four-string TokenDescription form as
 * DutTokenType. The enum keeps the default int base, and the names it shares with DutTokenType do
 * not share numbers.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem
{
	public enum StTokenType
	{
		[TokenDescription("NOT_KEYWORD", "field", "", "不是Token")]
		NOTHING = 0,

		[TokenDescription("NOT_KEYWORD", "field", "", "不是Token")]
		INVALID,

		[TokenDescription("NOT_KEYWORD", "field", @"\b[a-zA-Z_]([a-zA-Z0-9]+_?){0,41}\b", "變數名稱")]
		TYPE_NAME,

		[TokenDescription("NOT_KEYWORD", "field", @"\b[a-zA-Z_]([a-zA-Z0-9]+_?){0,41}\b", "結構元素名稱")]
		ELEMENT_NAME,

		[TokenDescription("NOT_KEYWORD", "field", @"\b[a-zA-Z_]([a-zA-Z0-9]+_?){0,41}\b", "列舉元素名稱")]
		ENUM_NAME,

		/// <summary>
		/// Here ARRAY_INDEX is 5, while in DutTokenType it is 10, so a stored number only names a
		/// kind when the enum it came from is known.
		/// </summary>
		[TokenDescription("NOT_KEYWORD", "field", @"\b\d+\b", "陣列索引值")]
		ARRAY_INDEX,

		[TokenDescription("(*", "operator", @"\(\*", "區域註解的開始")]
		AREA_COMMENT_BEGIN,

		[TokenDescription("*)", "operator", @"\*\)", "區域註解的結束")]
		AREA_COMMENT_END,

		[TokenDescription("//", "operator", @"\/\/", "行註解的開始")]
		LINE_COMMENT_BEGIN,

		[TokenDescription("OF", "keyword", @"\bOF\b", "OF 字串")]
		OF,

		/// <summary>
		/// Word boundaries keep \bOR\b from matching inside FOR, since F and O are both word
		/// characters.
		/// </summary>
		[TokenDescription("AND", "keyword", @"\bAND\b", "AND 字串")]
		AND,

		[TokenDescription("OR", "keyword", @"\bOR\b", "OR 字串")]
		OR,

		[TokenDescription("NOT", "keyword", @"\bNOT\b", "NOT 字串")]
		NOT,

		[TokenDescription("MOD", "keyword", @"\bMOD\b", "MOD 字串")]
		MOD,

		[TokenDescription("IF", "keyword", @"\bIF\b", "IF 字串")]
		IF,

		[TokenDescription("THEN", "keyword", @"\bTHEN\b", "THEN 字串")]
		THEN,

		[TokenDescription("ELSIF", "keyword", @"\bELSIF\b", "ELSIF 字串")]
		ELSIF,

		[TokenDescription("ELSE", "keyword", @"\bELSE\b", "ELSE 字串")]
		ELSE,

		/// <summary>
		/// Likewise, \bIF\b finds no boundary after the underscore in END_IF, so only a standalone
		/// IF matches as IF.
		/// </summary>
		[TokenDescription("END_IF", "keyword", @"\bEND_IF\b", "END_IF 字串")]
		END_IF,

		[TokenDescription("CASE", "keyword", @"\bCASE\b", "CASE 字串")]
		CASE,

		[TokenDescription("END_CASE", "keyword", @"\bEND_CASE\b", "END_CASE 字串")]
		END_CASE,

		[TokenDescription("FOR", "keyword", @"\bFOR\b", "FOR 字串")]
		FOR,

		[TokenDescription("TO", "keyword", @"\bTO\b", "TO 字串")]
		TO,

		[TokenDescription("BY", "keyword", @"\bBY\b", "BY 字串")]
		BY,

		[TokenDescription("DO", "keyword", @"\bDO\b", "DO 字串")]
		DO,

		[TokenDescription("END_FOR", "keyword", @"\bEND_FOR\b", "END_FOR 字串")]
		END_FOR,

		[TokenDescription("WHILE", "keyword", @"\bWHILE\b", "WHILE 字串")]
		WHILE,

		[TokenDescription("END_WHILE", "keyword", @"\bEND_WHILE\b", "END_WHILE 字串")]
		END_WHILE,

		[TokenDescription("REPEAT", "keyword", @"\bREPEAT\b", "REPEAT 字串")]
		REPEAT,

		[TokenDescription("UNTIL", "keyword", @"\bUNTIL\b", "UNTIL 字串")]
		UNTIL,

		[TokenDescription("END_REPEAT", "keyword", @"\bEND_REPEAT\b", "END_REPEAT 字串")]
		END_REPEAT,

		[TokenDescription("EXIT", "keyword", @"\bEXIT\b", "EXIT 字串")]
		EXIT,

		[TokenDescription("RETURN", "keyword", @"\bRETURN\b", "RETURN 字串")]
		RETURN,

		[TokenDescription(":=", "operator", ":=", "Assgin 符號")]
		ASSIGN,

		[TokenDescription(";", "operator", ";", "結束符號")]
		SEMICOLON,

		[TokenDescription("[", "operator", @"\[", "ARRAY 範圍的開始")]
		ARRAY_SIZE_BEGIN,

		[TokenDescription("]", "operator", "]", "ARRAY 範圍的結束")]
		ARRAY_SIZE_END,

		[TokenDescription("{", "operator", @"{", "ARRAY 值定義的開始")]
		BIG_EMBRACE_BEGIN,

		[TokenDescription("}", "operator", @"}", "ARRAY 值定義的結束")]
		BIG_EMBRACE_END,

		[TokenDescription("(", "operator", @"\(", "ENUM 值定義的開始")]
		EMBRACE_BEGIN,

		[TokenDescription(")", "operator", @"\)", "ENUM 值定義的結束")]
		EMBRACE_END,

		[TokenDescription(",", "operator", @",", "ENUM 值定義的接續符")]
		COMMA
	}
}
