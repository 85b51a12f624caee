/*
 * Plain holder for an opening character and begin and end positions; the only constructor sets all
 * three, replacing the '\0' and 0 initializers.
 */
namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{
    public  class TokenPos
    {
        public char OpenToken { get; set; } = '\0';
        public int BgPos { get; set; } = 0;
        public int EdPos { get; set; }  = 0;

        public TokenPos(char openToken, int bgPos, int edPos)
        {
            OpenToken = openToken;
            BgPos = bgPos;
            EdPos = edPos;
        }
    }
}
