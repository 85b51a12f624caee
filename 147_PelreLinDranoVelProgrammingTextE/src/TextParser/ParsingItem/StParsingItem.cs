/*
 * Token record for structured text with all five IParsingItem values settable; its Clone returns
 * null.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem
{
    public class StParsingItem : IParsingItem
    {
        public byte TokenType { get; set; }
        public int? Length { get; set; }
        public int? Offset { get; set; }
        public string Word { get; set; }
        public bool IsLegal { get; set; }

        public IParsingItem Clone()
        {
            return null;
        }
    }
}
