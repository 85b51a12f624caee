/*
 * Makes the name after TYPE in a DUT's code text match the DUT's name, by re-lexing CodeSection
 * and rewriting that one token.
 */
using Antlr4.Runtime;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Checker.Dut
{
    public class DutNameRewriter
    {
        public DutNameRewriter()
        {

        }

        /// <summary>
        /// Type x .. END_TYPE
        /// 当x跟dut名称不一致, 则直接重命名x
        /// </summary>
        public void ReplaceDutNameInCode(DataType dut)
        {
            var tokenStreamSet = new CommonTokenStream(new DutLexer(CharStreams.fromstring(dut.CodeSection)));
            var parser = new DutParser(tokenStreamSet);
            parser.RemoveErrorListeners();
            parser.typeStatement();
            // Parsing fills the token stream; filtering to channel 0 drops hidden tokens, so index
            // 0 is TYPE and index 1 is the declared name.
            List<IToken> tokens = tokenStreamSet.GetTokens().Where(t => t.Channel == 0).ToList();

            if (tokens.Count > 2 && tokens[0].Type == DutParser.TYPE)
            {
                var rewriter = new TokenStreamRewriter(tokenStreamSet);
                // The comparison ignores case, so "foo" against "Foo" leaves the code unchanged.
                if (!tokens[1].Text.EqualsIgnoreCase(dut.Name))
                {
                    rewriter.Replace(tokens[1], dut.Name);
                    dut.CodeSection = rewriter.GetText();
                }
            }
        }
    }
}
