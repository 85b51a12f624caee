/*
 * A piece of source text tagged with its position, plus an optional API name and a list of child
 * tokens; text and position are fixed at construction, while ApiName and Children stay open to
 * change.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{
    public class StToken
    {
        public StToken(string text, int column, int line, int startIndex)
        {
            this.Text = text;
            this.Column = column;
            this.Line = line;
            this.StartIndex = startIndex;
            this.Children = new List<StToken>();
        }

        public string ApiName { get; set; }
        public string Text { get; private set; }
        public int Column { get; private set; }
        public int Line { get; private set; }
        public int StartIndex { get; private set; }

        public List<StToken> Children { get; protected set; }
    }
}
