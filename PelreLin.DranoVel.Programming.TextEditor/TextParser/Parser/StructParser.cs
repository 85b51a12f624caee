using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.PatternFactory;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.Scanner;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.Parser
{
    /// <summary>
    /// Checks a STRUCT type definition token by token, as EnumParser does for an ENUM:
    /// TYPE name : STRUCT member : type [:= value]; member : ARRAY [a..b] OF type; ... END_STRUCT [;] END_TYPE.
    /// When valid, the members become the data type's structure.
    /// </summary>
    public class StructParser : TextParserBase, ITextParser
    {
        private readonly DutManager dutManager;

        public StructParser(ITextScanner scanner, DutManager manager)
        {
            Scanner = scanner;
            TokenList = new List<IParsingItem>();
            ErrorList = new List<IParsingItem>();
            dutManager = manager;
        }

        public string TextSource { get; private set; }
        public List<IParsingItem> TokenList { get; private set; }
        public List<IParsingItem> ErrorList { get; private set; }
        public bool IsValid { get; private set; }
        public bool IsParsing { get; private set; }

        /// <summary>PouOrDut must be a DataType.</summary>
        public bool Parse(string text, object PouOrDut)
        {
            IsParsing = true;
            DataType dutType = PouOrDut as DataType;
            StructType structTemp = new StructType();
            TextSource = text;
            ErrorList.Clear();

            List<IParsingItem> tokens = Scanner.Scan(text);
            TokenList = tokens;
            ErrorList.AddRange(tokens.FindAll(x => x.IsLegal == false));
            bool isValid = ErrorList.Count == 0;

            int index = 0;
            string memberName = null;
            List<Dimension> dimensions = null;
            DutState state = DutState.TYPE_BEGIN;
            IParsingItem item = null;

            while (isValid && index < tokens.Count)
            {
                item = ReadOneWord(index, tokens, out byte token);
                DutState next = DutState.INVALID;
                switch (state)
                {
                    case DutState.TYPE_BEGIN:
                        if (token == DutPatternFactory.TOK_KEYWORD_TYPE) next = DutState.TYPE_NAME;
                        break;
                    case DutState.TYPE_NAME:
                        // The type name is the data type's own name, then ": STRUCT".
                        if (token == DutPatternFactory.TOK_TYPE_NAME && item.Length <= MAX_NAME_LENGTH && item.Word.Equals(dutType?.Name)
                            && Next(tokens, ref index) == DutPatternFactory.TOK_COLON && Next(tokens, ref index) == DutPatternFactory.TOK_KEYWORD_STRUCT)
                        {
                            next = DutState.ELEMENT_NAME;
                        }
                        break;
                    case DutState.ELEMENT_NAME:
                        if (token == DutPatternFactory.TOK_MEMBER_NAME && item.Length <= MAX_NAME_LENGTH
                            && !structTemp.TryGetElement(item.Word, out _) && Next(tokens, ref index) == DutPatternFactory.TOK_COLON)
                        {
                            memberName = item.Word;
                            dimensions = null;
                            next = DutState.BASIC_ELEMENT_TYPE;
                        }
                        else if (token == (byte)DutTokenType.STRUCT_END)
                        {
                            next = DutState.TYPE_END;
                        }
                        break;
                    case DutState.BASIC_ELEMENT_TYPE:
                        if (token == (byte)DutTokenType.ARRAY)
                        {
                            dimensions = new List<Dimension>();
                            next = DutState.ARRAY_SIZE;
                        }
                        else if (TryGetType(token, item.Word, dimensions, out BaseType type))
                        {
                            structTemp.AddVariable(new Variable(memberName, type, VarScope.VAR));
                            next = DutState.ARRAY_ELEMENT_END;
                        }
                        break;
                    case DutState.ARRAY_SIZE:
                        // [lower..upper{, lower..upper}] OF
                        if ((token == DutPatternFactory.TOK_BRACKET_BEGIN || token == DutPatternFactory.TOK_COMMA)
                            && TryReadRange(tokens, ref index, out Dimension dimension))
                        {
                            dimensions.Add(dimension);
                            next = DutState.ARRAY_SIZE;
                        }
                        else if (token == DutPatternFactory.TOK_BRACKET_END && dimensions.Count > 0 && Next(tokens, ref index) == DutPatternFactory.TOK_KEYWORD_OF)
                        {
                            next = DutState.BASIC_ELEMENT_TYPE;
                        }
                        break;
                    case DutState.ARRAY_ELEMENT_END:
                        // "; " ends the member; ":= value;" gives it an initial value first.
                        if (token == DutPatternFactory.TOK_SEMICOLON)
                        {
                            next = DutState.ELEMENT_NAME;
                        }
                        else if (token == DutPatternFactory.TOK_ASSIGN && Next(tokens, ref index) == DutPatternFactory.TOK_INITIAL_VALUE)
                        {
                            structTemp.TryGetElement(memberName, out Variable member);
                            member.InitialValue = PelreLin.DranoVel.Tag.Parser.InitialValueParser.SetInitialValue(tokens[index].Word);
                            next = DutState.ARRAY_ELEMENT_END;
                        }
                        break;
                    case DutState.TYPE_END:
                        if (token == DutPatternFactory.TOK_SEMICOLON)
                        {
                            next = DutState.TYPE_END;
                        }
                        else if (token == DutPatternFactory.TOK_KEYWORD_END_TYPE && index == tokens.Count - 1)
                        {
                            next = DutState.FINISH;
                        }
                        break;
                }

                state = next;
                if (state == DutState.INVALID)
                {
                    isValid = item.IsLegal = false;
                    if (!ErrorList.Contains(item))
                    {
                        ErrorList.Add(item);
                    }
                }

                index++;
            }

            // Text that stops before END_TYPE is not a definition either.
            if (isValid && state != DutState.FINISH)
            {
                isValid = false;
                if (item != null && !ErrorList.Contains(item))
                {
                    ErrorList.Add(item);
                }
            }

            if (isValid)
            {
                dutType.BaseType = structTemp.DeepCopy();
            }

            if (dutType != null)
            {
                dutType.IsValid = isValid;
            }

            IsValid = isValid;
            IsParsing = false;
            return isValid;
        }

        /// <summary>Moves to the next token and gives its type (0 past the end).</summary>
        private byte Next(List<IParsingItem> tokens, ref int index)
        {
            index++;
            return index < tokens.Count ? tokens[index].TokenType : (byte)0;
        }

        private bool TryReadRange(List<IParsingItem> tokens, ref int index, out Dimension dimension)
        {
            dimension = null;
            int start = index;
            if (Next(tokens, ref index) == DutPatternFactory.TOK_INDEX && int.TryParse(tokens[index].Word, out int lower)
                && Next(tokens, ref index) == DutPatternFactory.TOK_RANGE
                && Next(tokens, ref index) == DutPatternFactory.TOK_INDEX && int.TryParse(tokens[index].Word, out int upper) && lower <= upper)
            {
                dimension = new Dimension(lower, upper);
                return true;
            }

            index = start;
            return false;
        }

        /// <summary>An elementary type by its name, a data type of the project by its name; an array of it when dimensions are given.</summary>
        private bool TryGetType(byte token, string word, List<Dimension> dimensions, out BaseType type)
        {
            type = null;
            if ((token == DutPatternFactory.TOK_MEMBER_TYPE || token == DutPatternFactory.TOK_BASE_TYPE)
                && Enum.TryParse(word, true, out ElementaryDataType dataType))
            {
                type = new ElementaryType(dataType);
            }
            else if ((token == DutPatternFactory.TOK_MEMBER_DUT_TYPE || token == DutPatternFactory.TOK_BASE_DUT_TYPE)
                && dutManager?.IsDutExist(word) == true)
            {
                type = new DerivedType(word);
            }

            if (type != null && dimensions != null)
            {
                type = new ArrayType(dimensions, type);
            }

            return type != null;
        }
    }
}
