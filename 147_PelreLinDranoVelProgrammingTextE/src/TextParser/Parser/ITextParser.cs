/*
 * Parses source text with a PouOrDut object into token and error item lists; Parse returns a bool,
 * while IsValid and IsParsing report the parser's state.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.Parser
{
    public interface ITextParser
    {
        string TextSource { get; }

        List<IParsingItem> TokenList { get; }

        List<IParsingItem> ErrorList { get; }

        bool IsValid { get; }

        bool IsParsing { get; }

        bool Parse(string text, object PouOrDut);
    }
}
