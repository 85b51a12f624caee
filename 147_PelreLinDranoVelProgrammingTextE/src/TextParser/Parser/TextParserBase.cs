/*
 * Base for parsers that read tokens produced by a scanner, giving subclasses a name-length limit
 * and an overridable way to fetch one token with its type.
 */
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.Scanner;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.Parser
{
    public abstract class TextParserBase
    {
        protected readonly int MAX_NAME_LENGTH = 42;

        protected ITextScanner Scanner { get; set; }

        /// <summary>
        /// Returns the token at index and gives its type through tokenType; an index outside
        /// tokenList makes the list indexer throw ArgumentOutOfRangeException.
        /// </summary>
        protected virtual IParsingItem ReadOneWord(int index, List<IParsingItem> tokenList, out byte tokenType)
        {
            IParsingItem _token = tokenList[index];
            tokenType = _token.TokenType;

            return _token;
        }
    }
}
