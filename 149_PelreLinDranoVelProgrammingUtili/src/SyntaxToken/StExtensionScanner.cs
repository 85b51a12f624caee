/*
 * Three ANTLR parse-tree listeners each append what they find to a list owned by the caller, who
 * walks a tree built by StParser with one of them. They work on function designators, and
 * StInstanceScanner also on function block statements. A name is cut from the source text, from
 * the first identifier's start to the last one's stop, so any characters between the identifiers
 * are kept. Exit callbacks run after a node's children, so for f(g(x)) the inner g is added before
 * f.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;


namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{
    /// <summary>
    /// Builds one StFuncInfo per function designator, pairing its name with the raw text of each
    /// actual parameter.
    /// </summary>
    public class StFuncInfoScanner : StBaseListener
    {
        /// <summary>
        /// Shared with the caller, who reads the results after the walk; it is only appended to
        /// here.
        /// </summary>
        private List<StFuncInfo> stFuncInfoList;

        public StFuncInfoScanner(List<StFuncInfo> stFuncInfoList)
        {
            this.stFuncInfoList = stFuncInfoList;
        }

        public override void ExitFunctionDesignator([NotNull] StParser.FunctionDesignatorContext context)
        {
            StParser.IdentifierContext[] identifierContexts = context.identifier();
            StToken funcName;
            List<StToken> paraList = new List<StToken>();
            // 讀取函式名稱
            if (identifierContexts != null && identifierContexts.Any())
            {
                var startToken = identifierContexts.FirstOrDefault().Start;
                var stopToken = identifierContexts.LastOrDefault().Stop;
                // ANTLR intervals include both ends, so StartIndex 0 to StopIndex 6 gives seven
                // characters.
                var funcNameStr = startToken.InputStream.GetText(new Interval(startToken.StartIndex, stopToken.StopIndex));
                funcName = new StToken(funcNameStr, startToken.Column, startToken.Line, startToken.StartIndex);
            }
            else
            {
                // A designator with no identifier is skipped, so it adds no entry.
                return;
            }


            // 讀取函式參數列表
            var oeList = context.parameterList();
            if (oeList != null)
            {
                // Each parameter keeps its source text as written, spacing included, so x + 2
                // stays "x + 2" and is not rebuilt from tokens.
                foreach (StParser.ActualParameterContext actualParameterContext in oeList.actualParameter())
                {
                    var startToken = actualParameterContext.Start;
                    var stopToken = actualParameterContext.Stop;
                    var exprStr = startToken.InputStream.GetText(new Interval(startToken.StartIndex, stopToken.StopIndex));
                    StToken token = new StToken(exprStr, startToken.Column, startToken.Line, startToken.StartIndex);
                    paraList.Add(token);
                }
            }

            // 塞進List內
            StFuncInfo stFuncInfo = new StFuncInfo(funcName, paraList);
            // With no parameter list, the entry is still added, with an empty parameter list.
            stFuncInfoList.Add(stFuncInfo);
        }
    }


    /// <summary>
    /// Collects the lexer token where each function designator's name starts, such as for later
    /// edits at that position.
    /// </summary>
    public class StFunctionNameReplaceScanner : StBaseListener
    {
        private List<IToken> tokenList;

        public StFunctionNameReplaceScanner(List<IToken> tokenList)
        {
            this.tokenList = tokenList;
        }

        public override void ExitFunctionDesignator([NotNull] StParser.FunctionDesignatorContext context)
        {
            try
            {
                StParser.IdentifierContext[] identifierContexts = context.identifier();
                if (identifierContexts != null && identifierContexts.Any())
                {
                    var startToken = identifierContexts.FirstOrDefault().Start;
                    var stopToken = identifierContexts.LastOrDefault().Stop;
                    var funcNameStr = startToken.InputStream.GetText(new Interval(startToken.StartIndex, stopToken.StopIndex));

                    // Only the first identifier's token is stored, not the whole span, so a caller
                    // gets the name's first token.
                    tokenList.Add(startToken);
                }
            }
            catch(Exception ex)
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Gathers name tokens from both function designators and function block statements into one
    /// list, in walk order.
    /// </summary>
    public class StInstanceScanner : StBaseListener
    {
        private List<StToken> stTokenList;

        public StInstanceScanner(List<StToken> stTokenList)
        {
            this.stTokenList = stTokenList;
        }

        /// <summary>
        /// 解析 Function Designator
        /// </summary>
        /// <param name="context"></param>
        public override void ExitFunctionDesignator([NotNull] StParser.FunctionDesignatorContext context)
        {
            StParser.IdentifierContext[] identifierContexts = context.identifier();
            if (identifierContexts != null && identifierContexts.Any())
            {
                var startToken = identifierContexts.FirstOrDefault().Start;
                var stopToken = identifierContexts.LastOrDefault().Stop;
                var funcNameStr = startToken.InputStream.GetText(new Interval(startToken.StartIndex, stopToken.StopIndex));
                StToken funcNameToken = new StToken(funcNameStr, startToken.Column, startToken.Line, startToken.StartIndex);
                stTokenList.Add(funcNameToken);
            }
        }
        /// <summary>
        /// Enter runs before the block's children, so the block's token comes before any designator
        /// tokens found inside it.
        /// </summary>
        public override void EnterFuncBlockStatement([NotNull] StParser.FuncBlockStatementContext context)
        {
            StParser.IdentifierContext[] identifierContexts = context.identifier();
            if (identifierContexts.Length > 0)
            {
                // The first identifier becomes the parent token; the rest become its children, in
                // source order.
                StParser.IdentifierContext firstContext = identifierContexts[0];
                var startToken = firstContext.Start;
                var stopToken = firstContext.Stop;
                var funcNameStr = startToken.InputStream.GetText(new Interval(startToken.StartIndex, stopToken.StopIndex));
                StToken funcToken = new StToken(funcNameStr, startToken.Column, startToken.Line, startToken.StartIndex);
                for (int i = 0; i < identifierContexts.Length; i++)
                {
                    // Index 0 is already the parent, so it is not also added as its own child.
                    if (i != 0)
                    {
                        startToken = identifierContexts[i].Start;
                        stopToken = identifierContexts[i].Stop;
                        funcNameStr = startToken.InputStream.GetText(new Interval(startToken.StartIndex, stopToken.StopIndex));
                        funcToken.Children.Add(new StToken(funcNameStr, startToken.Column, startToken.Line, startToken.StartIndex));
                    }
                }
                // A block with one identifier gives a token with no children; a block with none
                // adds nothing.
                stTokenList.Add(funcToken);
            }
        }
    }
}
