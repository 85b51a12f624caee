/*
 * Parser for structured text whose Parse records the source text, empties TokenList and ErrorList
 * and returns false without reading any tokens. It leaves IsValid false. The scanner and the POU
 * manager given to the constructor are stored, but Parse does not use them.
 */
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.Scanner;
using PelreLin.DranoVel.Programming.Project.Type;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.Parser
{
    public class StParser : TextParserBase, ITextParser
    {
        private PouManager pouManager;

        public StParser(ITextScanner scanner, PouManager manager)
        {
            Scanner = scanner;
            TokenList = new List<IParsingItem>();
            ErrorList = new List<IParsingItem>();
            pouManager = manager;
        }

        public string TextSource { get; private set; }
        public List<IParsingItem> TokenList { get; private set; }
        public List<IParsingItem> ErrorList { get; private set; }
        public bool IsValid { get; private set; }
        public bool IsParsing { get; private set; }

        /// <summary>
        /// IsParsing is true only between its two assignments inside this synchronous call.
        /// </summary>
        public bool Parse(string text, object PouOrDut)
        {
            // member variable init
            IsParsing = true;
            TextSource = text;
            TokenList.Clear();
            ErrorList.Clear();

            bool isValid = false;
            IsParsing = false;

            return isValid;
        }
    }
}
