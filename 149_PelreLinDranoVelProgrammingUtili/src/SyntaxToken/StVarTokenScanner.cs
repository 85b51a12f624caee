/*
 * Listener that turns each variable node into an StToken appended to a caller-owned list, and
 * silently drops the node on any exception.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{
    public class StVarTokenScanner : StBaseListener
    {
        List<StToken> stTokenList;
        public StVarTokenScanner(List<StToken> stTokenList)
        {
            this.stTokenList = stTokenList;
        }
        public override void EnterVariable([NotNull] StParser.VariableContext context)
        {
            try
            {
                IToken t1 = context.Start;
                IToken t2 = context.Stop;
                // The inclusive interval covers the raw input from the first token's start to the
                // last token's stop, so any spacing between the node's tokens, as in "a . b",
                // stays in the text.
                string text = t1.InputStream.GetText(new Interval(t1.StartIndex, t2.StopIndex));
                StToken stToken = new StToken(text, t1.Column, t1.Line, t1.StartIndex);

                this.stTokenList.Add(stToken);
            }
            catch (System.Exception e)
            { }
        }
    }
}
