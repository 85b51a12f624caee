/*
 * Produces token-name suggestions from the parser's expected-token sets. On exit from each
 * supported statement kind it asks the parser which tokens may follow within the current rule and
 * stores that set in lastExpectedTokens. Each exit overwrites the previous set, so only the set
 * from the last statement exited survives. GetExpectedResult is meant to be called after the walk
 * and turns that set into symbolic token names through the parser's vocabulary. The result depends
 * on the parser's state at the moment each exit fires.
 */
namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{
    using System;
    using System.Collections.Generic;
    using Antlr4.Runtime;
    using Antlr4.Runtime.Misc;

    /// <summary>
    /// <see cref="StBaseListener"/>衍生類別，用來掃描指定區塊內預期建議結果清單。
    /// </summary>
    public class StExpectedTokenScanner : StBaseListener
    {
        /// <summary>
        /// 上次預期建議清單，上次掃描到得預期建議結果。
        /// </summary>
        private IntervalSet lastExpectedTokens;

        /// <summary>
        /// 當前程式語法分析器。
        /// </summary>
        private StParser parser;

        /// <summary>
        /// Initializes a new instance of the <see cref="StExpectedTokenScanner"/> class.
        /// Token掃描器初始化。
        /// </summary>
        /// <param name="parser">當前程式語法分析器。</param>
        public StExpectedTokenScanner(StParser parser)
        {
            // The parser supplies both the expected-token query and the vocabulary used to name
            // the results.
            this.parser = parser;
        }

        /// <summary>
        /// 取得上次預期建議清單。
        /// </summary>
        /// <returns>回傳上次掃描到得預期建議結果。</returns>
        public List<string> GetExpectedResult()
        {
            // The list stays empty if no supported exit fired or every query threw.
            List<string> result = new List<string>();
            if (this.lastExpectedTokens != null)
            {
                // Intervals are expanded into individual token types in ascending order; for
                // example, the range 5..7 yields 5, 6, 7.
                List<int> tokensList = this.lastExpectedTokens.ToIntegerList();
                foreach (int token in tokensList)
                {
                    // Each entry is the symbolic name from the parser's vocabulary, added exactly
                    // as returned.
                    string tokenName = this.parser.Vocabulary.GetSymbolicName(token);
                    result.Add(tokenName);
                }
            }

            return result;
        }

        /// <summary>
        /// 完成待掃描Token區塊。
        /// 如果程式內有 Repeat...Until，依<paramref name="context"/>掃描區塊內預期建議結果。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void ExitRepeatStatement([NotNull] StParser.RepeatStatementContext context)
        {
            // A failed query keeps the previously stored set instead of clearing it.
            try
            {
                // This replaces the stored set rather than merging with it, so a later statement's
                // exit discards this result.
                this.lastExpectedTokens = this.parser.GetExpectedTokensWithinCurrentRule();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 完成待掃描Token區塊。
        /// 如果程式內有 While...End_while，依<paramref name="context"/>掃描區塊內預期建議結果。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void ExitWhileStatement([NotNull] StParser.WhileStatementContext context)
        {
            // Same capture as the other exits; a nested While exited before its parent is
            // overwritten by the parent.
            try
            {
                this.lastExpectedTokens = this.parser.GetExpectedTokensWithinCurrentRule();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 完成待掃描Token區塊。
        /// 如果程式內有 For...End_for，依<paramref name="context"/>掃描區塊內預期建議結果。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void ExitForStatement([NotNull] StParser.ForStatementContext context)
        {
            // For statements record the parser's expected set at exit, replacing any earlier one.
            try
            {
                this.lastExpectedTokens = this.parser.GetExpectedTokensWithinCurrentRule();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 完成待掃描Token區塊。
        /// 如果程式內有 Case...End_case，依<paramref name="context"/>掃描區塊內預期建議結果。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void ExitCaseStatement([NotNull] StParser.CaseStatementContext context)
        {
            // Case statements follow the same overwrite-on-exit rule.
            try
            {
                this.lastExpectedTokens = this.parser.GetExpectedTokensWithinCurrentRule();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 完成待掃描Token區塊。
        /// 依<paramref name="context"/>掃描區塊內預期建議結果。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void ExitSimpleStatement([NotNull] StParser.SimpleStatementContext context)
        {
            // Simple statements also overwrite, so a simple statement inside a block is superseded
            // when the block exits.
            try
            {
                this.lastExpectedTokens = this.parser.GetExpectedTokensWithinCurrentRule();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 完成待掃描Token區塊。
        /// 依<paramref name="context"/>掃描區塊內預期建議結果。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void ExitAssignmentStatement([NotNull] StParser.AssignmentStatementContext context)
        {
            // Assignment exits capture the expected set the same way.
            try
            {
                this.lastExpectedTokens = this.parser.GetExpectedTokensWithinCurrentRule();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 完成待掃描Token區塊。
        /// 如果程式內有 If...End_if，依<paramref name="context"/>掃描區塊內預期建議結果。
        /// </summary>
        /// <param name="context">包含程式碼資訊。</param>
        public override void ExitIfStatement([NotNull] StParser.IfStatementContext context)
        {
            // If statements record the expected set last among the shown handlers, but the call
            // order follows the tree, not the method order.
            try
            {
                this.lastExpectedTokens = this.parser.GetExpectedTokensWithinCurrentRule();
            }
            catch (Exception)
            {
            }
        }
    }
}
