/*
 * Defines the token kinds for type-declaration text: TYPE and END_TYPE blocks, STRUCT bodies,
 * ARRAY ranges, enum value lists and comments. Each member carries a TokenDescription with four
 * strings: the literal word (NOT_KEYWORD for kinds that are not fixed words), a category of field,
 * operator or keyword, a regular expression, and a label. Kinds with an empty pattern, such as
 * NOTHING and INVALID, cannot be matched by spelling alone.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem
{
	/// <summary>
	/// The byte base matches the byte TokenType of IParsingItem, and values run from 0 in
	/// declaration order, so inserting a member shifts the number of every member after it.
	/// </summary>
	public enum DutTokenType : byte
	{
		[TokenDescription("NOT_KEYWORD", "field", "", "不是Token")]
		NOTHING = 0,

		[TokenDescription("NOT_KEYWORD", "field", "", "不是Token")]
		INVALID,

		/// <summary>
		/// A name starts with a letter or underscore, and after that an underscore may only come
		/// right after a letter or digit, so "Motor_1" matches while "a__b" matches nowhere.
		/// </summary>
		[TokenDescription("NOT_KEYWORD", "field", @"\b[a-zA-Z_]([a-zA-Z0-9]+_?){0,41}\b", "變數名稱")]
		TYPE_NAME,

		[TokenDescription("NOT_KEYWORD", "field", @"\b[a-zA-Z_]([a-zA-Z0-9]+_?){0,41}\b", "結構元素名稱")]
		ELEMENT_NAME,

		[TokenDescription("NOT_KEYWORD", "field", @"\b[a-zA-Z_]([a-zA-Z0-9]+_?){0,41}\b", "列舉元素名稱")]
		ENUM_NAME,

		[TokenDescription("NOT_KEYWORD", "field", "", "基本元素型態")]
		BASIC_ELEMENT_TYPE,

		[TokenDescription("NOT_KEYWORD", "field", "", "陣列元素型態")]
		ARRAY_ELEMENT_TYPE,

		[TokenDescription("NOT_KEYWORD", "field", "", "基本元素型態(已存在的DUT)")]
		BASIC_EXISTED_DUT_TYPE,

		[TokenDescription("NOT_KEYWORD", "field", "", "陣列元素型態(已存在的DUT)")]
		ARRAY_EXISTED_DUT_TYPE,

		[TokenDescription("NOT_KEYWORD", "field", "", "初始值")]
		INITIAL_VALUE,

		/// <summary>
		/// Only digit runs match, so in "[-1..5]" just "1" and "5" match and the sign is left out.
		/// </summary>
		[TokenDescription("NOT_KEYWORD", "field", @"\b\d+\b", "陣列索引值")]
		ARRAY_INDEX,

		[TokenDescription("(*", "operator", @"\(\*", "區域註解的開始")]
		AREA_COMMENT_BEGIN,

		[TokenDescription("*)", "operator", @"\*\)", "區域註解的結束")]
		AREA_COMMENT_END,

		[TokenDescription("//", "operator", @"\/\/", "行註解的開始")]
		LINE_COMMENT_BEGIN,

		/// <summary>
		/// Underscore is a word character, so \bTYPE\b finds no boundary inside END_TYPE and
		/// matches only the standalone word; STRUCT and END_STRUCT behave the same way.
		/// </summary>
		[TokenDescription("END_TYPE", "keyword", @"\bEND_TYPE\b", "END_TYPE 字串")]
		TYPE_END,

		[TokenDescription("TYPE", "keyword", @"\bTYPE\b", "TYPE 字串")]
		TYPE_BEGIN,

		[TokenDescription("END_STRUCT", "keyword", @"\bEND_STRUCT\b", "END_STRUCT 字串")]
		STRUCT_END,

		[TokenDescription("STRUCT", "keyword", @"\bSTRUCT\b", "STRUCT 字串")]
		STRUCT_BEGIN,

		[TokenDescription("ARRAY", "keyword", @"\bARRAY\b", "ARRAY 字串")]
		ARRAY,

		[TokenDescription("OF", "keyword", @"\bOF\b", "OF 字串")]
		OF,

		[TokenDescription(":=", "operator", ":=", "Assgin 符號")]
		ASSIGN,

		/// <summary>
		/// This pattern also matches the first character of ":=", so the colon and assign kinds
		/// overlap on that text.
		/// </summary>
		[TokenDescription(":", "operator", ":", "Type 或 Element 的定義符")]
		COLON,

		[TokenDescription(";", "operator", ";", "結束符號")]
		SEMICOLON,

		[TokenDescription("[", "operator", @"\[", "ARRAY 範圍的開始")]
		ARRAY_SIZE_BEGIN,

		[TokenDescription("]", "operator", "]", "ARRAY 範圍的結束")]
		ARRAY_SIZE_END,

		[TokenDescription("..", "operator", @"\.\.", "ARRAY 範圍的接續符")]
		ARRAY_SIZE_RANGE,

		[TokenDescription("{", "operator", @"{", "ARRAY 值定義的開始")]
		BIG_EMBRACE_BEGIN,

		[TokenDescription("}", "operator", @"}", "ARRAY 值定義的結束")]
		BIG_EMBRACE_END,

		[TokenDescription("(", "operator", @"\(", "ENUM 值定義的開始")]
		EMBRACE_BEGIN,

		[TokenDescription(")", "operator", @"\)", "ENUM 值定義的結束")]
		EMBRACE_END,

		[TokenDescription(",", "operator", @",", "ENUM 值定義的接續符")]
		COMMA,

		// Kinds the scanners test for when a word's pattern depends on the token two places back
		// (a name that must not repeat, an enum case, an enum or structure value); the DUT pattern
		// factory gives none of them yet.
		[TokenDescription("NOT_KEYWORD", "field", "", "不可重複的名稱")]
		DurNoneDuplicate,

		[TokenDescription("NOT_KEYWORD", "field", "", "列舉的 case")]
		PropertyEnumCase,

		[TokenDescription("NOT_KEYWORD", "field", "", "列舉或結構的值")]
		EnumStructValue
	}
}
