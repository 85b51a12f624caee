/*
 * Walks a parse tree as an ANTLR listener and appends an StToken to a caller-supplied list for
 * each variable, function designator and function-block statement it enters. The apiStack records
 * which function designators enclose the current node. EnterFunctionDesignator pushes the
 * designator's name and ExitFunctionDesignator pops it under the same condition. A variable met
 * inside a designator is therefore tagged with the innermost name. This pairing relies on the
 * walker calling Enter and Exit in properly nested order.
 */
namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Antlr4.Runtime;
    using Antlr4.Runtime.Misc;

    /// <summary>
    /// <see cref="StBaseListener"/>衍生類別，用來掃描代碼內的Token清單。
    /// </summary>
    public class StAddVarCandidateScanner : StBaseListener
    {
        /// <summary>
        /// 程式內有API，記錄上一個名稱的類別物件。
        /// </summary>
        private readonly Stack<string> apiStack = new Stack<string>();

        /// <summary>
        /// 掃描器掃描到的Token清單。
        /// </summary>
        private List<StToken> stTokenList;

        /// <summary>
        /// Initializes a new instance of the <see cref="StAddVarCandidateScanner"/> class.
        /// Token掃描器初始化。
        /// </summary>
        /// <param name="stTokenList">掃描器掃描到的Token清單。</param>
        public StAddVarCandidateScanner(List<StToken> stTokenList)
        {
            // Only the reference is stored, so tokens added during the walk land in the caller's
            // list, which the caller reads once the walk ends.
            this.stTokenList = stTokenList;
        }

        /// <summary>
        /// 進入待掃描Token區塊。
        /// 如果程式內有宣告變數，依<paramref name="context"/>掃描區塊內的Token。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void EnterVariable([NotNull] StParser.VariableContext context)
        {
            // If reading the token text or positions throws, that variable is skipped and the walk
            // continues.
            try
            {
                IToken start = context.Start;
                IToken stop = context.Stop;
                // The text runs from the first character of the start token to the last character
                // of the stop token, so characters lying between tokens are kept. Line, column and
                // offset come from the start token.
                StToken variable = new StToken(start.InputStream.GetText(new Interval(start.StartIndex, stop.StopIndex)), start.Column, start.Line, start.StartIndex);
                // Outside any function designator the ApiName is the empty string.
                string currentApi = this.apiStack.Count > 0 ? this.apiStack.Peek() : string.Empty;
                variable.ApiName = currentApi;
                this.stTokenList.Add(variable);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 進入待掃描Token區塊。
        /// 如果程式內有宣告函數，依<paramref name="context"/>掃描區塊內的Token。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void EnterFunctionDesignator([NotNull] StParser.FunctionDesignatorContext context)
        {
            StParser.IdentifierContext[] arrIdentifierContext = context.identifier();
            // An empty identifier array pushes nothing, and ExitFunctionDesignator applies the
            // same test so the stack stays balanced.
            if (arrIdentifierContext != null && arrIdentifierContext.Any())
            {
                IToken start = arrIdentifierContext.FirstOrDefault().Start;
                IToken stop = arrIdentifierContext.LastOrDefault().Stop;

                // Spans the first through last identifier. For example, if the first starts at
                // index 10 and the last ends at index 16, characters 10 to 16 are taken, including
                // what lies between them.
                string variableName = start.InputStream.GetText(new Interval(start.StartIndex, stop.StopIndex));

                StToken variable = new StToken(variableName, start.Column, start.Line, start.StartIndex);
                // The designator's own token gets no ApiName; only nodes entered after this push
                // see the new name.
                this.apiStack.Push(variableName);
                this.stTokenList.Add(variable);
            }
        }

        /// <summary>
        /// 進入待掃描Token區塊。
        /// 掃描<paramref name="context"/>指定的Token。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void EnterFuncBlockStatement([NotNull] StParser.FuncBlockStatementContext context)
        {
            StParser.IdentifierContext[] currentIdentifier = context.identifier();
            IToken start = context.Start;

            // Only the text of the statement's first token is recorded, not the whole statement.
            StToken variable = new StToken(start.Text, start.Column, start.Line, start.StartIndex);
            this.stTokenList.Add(variable);
        }

        /// <summary>
        /// 完成待掃描Token區塊。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void ExitFunctionDesignator([NotNull] StParser.FunctionDesignatorContext context)
        {
            // Pops only when EnterFunctionDesignator pushed, that is when at least one identifier exists.
            StParser.IdentifierContext[] arrIdentifierContext = context.identifier();
            if (arrIdentifierContext != null && arrIdentifierContext.Any())
            {
                // Matches the push in EnterFunctionDesignator, restoring the enclosing
                // designator's name for later siblings.
                this.apiStack.Pop();
            }
        }
    }
}
