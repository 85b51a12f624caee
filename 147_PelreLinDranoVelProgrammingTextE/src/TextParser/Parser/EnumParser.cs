/*
 * Checks the tokens of an enumeration type declaration and, on success, stores the parsed
 * enumeration on the given DataType. Parse scans the text with the injected scanner, then walks
 * the token list with a state machine. The expected sequence is TYPE, the type's own name, a
 * colon, a parenthesised comma list of element names (each optionally followed by := and an
 * integer), a closing parenthesis, a semicolon and a final END_TYPE. The walk stops at the first
 * token that does not fit; that token is flagged illegal and added to ErrorList. TokenList,
 * ErrorList, IsValid and IsParsing are instance state rewritten by each call.
 */
using PelreLin.DranoVel.Programming.TextEditor.TextParser.PatternFactory;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.Scanner;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.Parser
{
    public class EnumParser : TextParserBase, ITextParser
    {
        private DutManager dutManager;

        public EnumParser(ITextScanner scanner, DutManager manager)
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

        /// <summary>
        /// Returns true only when every token fits and END_TYPE is the last token. PouOrDut must be
        /// a DataType: the as-cast gives null otherwise, and its Name is read once the type name
        /// token is reached. Its IsValid is set whether or not the parse succeeds.
        /// </summary>
        public bool Parse(string text, object PouOrDut)
        {
            // member variable init
            IsParsing = true;
            // Elements collect in this local object and are copied to the DataType only after the
            // whole text is accepted, so a failed parse leaves the previous BaseType in place.
            EnumType dutInfoTemp = new EnumType();
            DataType dutType = PouOrDut as DataType;

            TextSource = text;
            ErrorList.Clear(); 
            // IsValid stays true during the walk and gets its real value only at the end; the
            // local isValid is what ends the loop early.
            bool isValid = IsValid = true;

            int index = 0;
            IParsingItem tempParsingItem;
            byte tokenValue;
            DutState state = DutState.TYPE_BEGIN;
            string peekedElementName = "";
            EnumValue tempEnumValue;
            int initialValue;

            List<IParsingItem> tempParsingList = Scanner.Scan(text);
            // TokenList is replaced by the scanner's list rather than cleared, so the items
            // flagged below are the same objects callers see through TokenList.
            TokenList = tempParsingList;
            // Items the scanner already rejected start out in ErrorList; the Contains check
            // further down keeps them from being added twice.
            ErrorList.AddRange(tempParsingList.FindAll(x => x.IsLegal == false));


            // An empty token list skips the loop and leaves the state at TYPE_BEGIN, so the parse
            // fails.
            while (index < tempParsingList.Count && isValid != false)
            {
                // Cases that need the following token read ahead. They either keep index on it
                // (++index) or step back, so that the loop increment lands on the token the next
                // state expects.
                tempParsingItem = ReadOneWord(index, tempParsingList, out tokenValue);

                if (tempParsingItem.IsLegal == true)
                {
                    #region Statemaschine
                    // Trace for TYPE Color : ( Red , Green := 5 ) ; END_TYPE with tokens 0 to 11:
                    // 0 TYPE gives TYPE_NAME; 1 Color reads the colon at 2; 3 ( peeks Red; 4 Red
                    // reads the comma at 5; 6 Green reads := at 7; 8 parses 5, reads ) at 9 and
                    // steps back to 8; 9 ) reads ; at 10; 11 END_TYPE is last, so FINISH.
                    switch (state)
                    {
                        #region TYPE_BEGIN
                        case DutState.TYPE_BEGIN:
                            // Every case starts from INVALID and only a matching token moves it
                            // on, so any unexpected token fails the parse.
                            state = DutState.INVALID;
                            if (tokenValue == DutPatternFactory.TOK_KEYWORD_TYPE)
                            {
                                state = DutState.TYPE_NAME;
                            }
                            #endregion
                            break;

                        #region TYPE_NAME
                        case DutState.TYPE_NAME:
                            state = DutState.INVALID;
                            // The name must equal the DataType's Name exactly, case included, and
                            // be no longer than MAX_NAME_LENGTH.
                            if ((tokenValue == DutPatternFactory.TOK_TYPE_NAME) && (tempParsingItem.Length <= MAX_NAME_LENGTH) && (tempParsingItem.Word.Equals(dutType.Name)))
                            {
                                // The colon is consumed here, so the loop increment lands on the
                                // token after it.
                                tempParsingItem = ReadOneWord(++index, tempParsingList, out tokenValue);
                                if (tokenValue == DutPatternFactory.TOK_COLON)
                                {
                                    state = DutState.STRUCT_ENUM_BEGIN;
                                }
                            }
                            #endregion
                            break;

                        #region STRUCT_ENUM_BEGIN
                        case DutState.STRUCT_ENUM_BEGIN:
                            state = DutState.INVALID;
                            if (tokenValue == DutPatternFactory.TOK_PARENTHESIS_BEGIN)
                            {
                                // Peeks at index + 1 without advancing, so the loop increment
                                // lands on that same token and the next state examines it again.
                                // If the peek matches neither case, the peeked token is the one
                                // flagged.
                                tempParsingItem = ReadOneWord(index + 1, tempParsingList, out tokenValue);
                                if (tokenValue == DutPatternFactory.TOK_ELEMENT_NAME)
                                {
                                    state = DutState.ELEMENT_NAME;
                                }
                                else if (tokenValue == DutPatternFactory.TOK_PARENTHESIS_END)
                                {
                                    state = DutState.STRUCT_ENUM_END;
                                }
                            }
                            #endregion
                            break;

                        #region ELEMENT_NAME
                        case DutState.ELEMENT_NAME:
                            state = DutState.INVALID;
                            if ((tokenValue == DutPatternFactory.TOK_ELEMENT_NAME) && (tempParsingItem.Length <= MAX_NAME_LENGTH))
                            {
                                peekedElementName = tempParsingItem.Word;
                                // A name already present in the enum fails the parse, so element
                                // names stay unique.
                                if (!dutInfoTemp.EnumBody.Exists(x => peekedElementName.Equals(x.Name)))
                                {
                                    dutInfoTemp.AddValue(new EnumValue(peekedElementName));
                                    tempParsingItem = ReadOneWord(++index, tempParsingList, out tokenValue);
                                    if (tokenValue == DutPatternFactory.TOK_ASSIGN)
                                    {
                                        state = DutState.INITIAL_VALUE;
                                    }
                                    else if (tokenValue == DutPatternFactory.TOK_COMMA)
                                    {
                                        // After a comma the loop increment lands on the next
                                        // element name.
                                        state = DutState.ELEMENT_NAME;
                                    }
                                    else if (tokenValue == DutPatternFactory.TOK_PARENTHESIS_END)
                                    {
                                        // Steps back so the loop increment lands on the closing
                                        // parenthesis again for STRUCT_ENUM_END to consume.
                                        index--;
                                        state = DutState.STRUCT_ENUM_END;
                                    }
                                }
                            }
                            #endregion
                            break;

                        #region INITIAL_VALUE
                        case DutState.INITIAL_VALUE:
                            state = DutState.INVALID;
                            // Text that is not a decimal Int32, e.g. a value larger than
                            // 2147483647, leaves the state INVALID.
                            if ((tokenValue == DutPatternFactory.TOK_INITIAL_VALUE) && int.TryParse(tempParsingItem.Word, out initialValue))
                            {
                                // The element was added under peekedElementName in the previous
                                // state, so this lookup finds it and sets its value.
                                if (dutInfoTemp.TryGetEnumValueByName(peekedElementName, out tempEnumValue))
                                {
                                    tempEnumValue.ItemValue = initialValue;
                                }

                                tempParsingItem = ReadOneWord(++index, tempParsingList, out tokenValue);
                                if (tokenValue == DutPatternFactory.TOK_COMMA)
                                {
                                    state = DutState.ELEMENT_NAME;
                                }
                                else if (tokenValue == DutPatternFactory.TOK_PARENTHESIS_END)
                                {
                                    index--;
                                    state = DutState.STRUCT_ENUM_END;
                                }
                            }
                            #endregion
                            break;

                        #region STRUCT_ENUM_END
                        case DutState.STRUCT_ENUM_END:
                            state = DutState.INVALID;
                            if (tokenValue == DutPatternFactory.TOK_PARENTHESIS_END)
                            {
                                tempParsingItem = ReadOneWord(++index, tempParsingList, out tokenValue);
                                if (tokenValue == DutPatternFactory.TOK_SEMICOLON)
                                {
                                    state = DutState.TYPE_END;
                                }
                            }
                            #endregion
                            break;

                        #region TYPE_END
                        case DutState.TYPE_END:
                            state = DutState.INVALID;
                            if (tokenValue == DutPatternFactory.TOK_KEYWORD_END_TYPE)
                            {
                                // END_TYPE must be the last token. If more tokens follow, the next
                                // one is read and, since the state stays INVALID, that token is
                                // the one flagged.
                                if (index == tempParsingList.Count - 1)
                                {
                                    state = DutState.FINISH;
                                }
                                else if (index < tempParsingList.Count - 1)
                                {
                                    tempParsingItem = ReadOneWord(++index, tempParsingList, out tokenValue);
                                }
                            }
                            #endregion
                            break;

                        default:
                            break;
                    }
                    #endregion
                }
                else
                {
                    state = DutState.INVALID;
                }


                if (state == DutState.INVALID)
                {
                    // The failing token is marked illegal in place, and isValid turns false, which
                    // ends the loop after the increment below.
                    isValid = tempParsingItem.IsLegal = false;
                    if (!ErrorList.Contains(tempParsingItem))
                    {
                        ErrorList.Add(tempParsingItem);
                    }
                }

                index++;
            }

            // parsing over
            isValid = isValid && (state == DutState.FINISH);
            if (isValid == true)
            {
                // The stored enum is a deep copy, separate from this local temporary.
                dutType.BaseType = dutInfoTemp.DeepCopy();
            }
            dutType.IsValid = IsValid = isValid;

            IsParsing = false;
            return isValid;
        }
    }
}
