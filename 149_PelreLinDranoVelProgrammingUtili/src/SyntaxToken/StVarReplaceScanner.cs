/*
 * Parse-tree listener that appends raw ANTLR tokens to a caller-owned list during a walk: the
 * start token of each variable node, and the start token of the first identifier in each function
 * block statement. Exceptions inside either handler are swallowed, so a failing node is skipped
 * and the walk continues.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{
    public class StVarReplaceScanner : StBaseListener
    {
        List<IToken> tokenList;
        public StVarReplaceScanner(List<IToken> tokenList)
        {
            this.tokenList = tokenList;
        }
        public override void EnterVariable([NotNull] StParser.VariableContext context)
        {
            try
            {
                IToken t1 = context.Start;
                IToken t2 = context.Stop;
                string text = t1.InputStream.GetText(new Interval(t1.StartIndex, t2.StopIndex));

                this.tokenList.Add(t1);
            }
            catch (System.Exception e)
            { }
           
        }

        public override void EnterFuncBlockStatement([NotNull] StParser.FuncBlockStatementContext context)
        {

            try
            {
                StParser.IdentifierContext[] children = context.identifier();

                // A block with no identifier adds nothing.
                if (children.Length < 1)
                {
                    return;
                }
                StParser.IdentifierContext identifier = children[0];

                IToken t1 = identifier.Start;
                this.tokenList.Add(t1);
            }
            catch(System.Exception e)
            { }
        }
    }
}
