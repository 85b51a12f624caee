/*
 * Holds one scanned token of a data type declaration: its token code, text, offset, length and
 * whether it is legal. Word, Offset and Length are fixed at construction. TokenType and IsLegal
 * stay writable, so a parser can reclassify or flag a token in place. Clone copies all five
 * values.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem
{
    public class DutParsingItem : IParsingItem
    {
        public byte TokenType
        {
            get; set;
        }

        public string Word
        {
            get;
        }
        public int? Offset
        {
            get;
        }
        public int? Length
        {
            get;
        }


        public bool IsLegal
        {
            get; set;
        }

        public DutParsingItem(byte tokenType, string word, int? offset, int? length, bool isLegal = true)
        {
            TokenType = tokenType;
            Word = word;
            Offset = offset;
            Length = length;
            IsLegal = isLegal;
        }

        public IParsingItem Clone()
        {
            return new DutParsingItem(TokenType, Word, Offset, Length, IsLegal);
        }
    }

}
