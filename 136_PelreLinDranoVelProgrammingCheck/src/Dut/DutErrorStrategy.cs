/*
 * Keeps ANTLR's default error recovery but rewrites the report messages using localized strings
 * from the UI language manager. Every report ends in NotifyErrorListeners, so the text reaches
 * whatever listeners the parser has, which for DUT parsing is DutErrorListener. Failed predicates
 * and unwanted tokens both get one generic DUT syntax error text.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.Text;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;

namespace PelreLin.DranoVel.Programming.Checker.Dut
{
    public class DutErrorStrategy : DefaultErrorStrategy
    {
        #region Protected Methods

        /// <summary>
        /// The reported input spans from the token where the decision started to the one where it
        /// failed. When the decision started at end of input, a localized end-of-file placeholder
        /// is used instead. EscapeWSAndQuote escapes whitespace and quotes the text.
        /// </summary>
        protected override void ReportNoViableAlternative(Parser recognizer, NoViableAltException e)
        {
            ITokenStream tokens = (ITokenStream)recognizer.InputStream;
            string input;
            if (tokens != null)
            {
                if (e.StartToken.Type == TokenConstants.EOF)
                    input = "<" + language.GetString("PRG_Compile_Eof") + ">";
                else
                    input = tokens.GetText(e.StartToken, e.OffendingToken);
            }
            else
            {
                input = "<" + language.GetString("PRG_Compile_NoViableAlternative") + ">";
            }
            string msg = language.GetString("PRG_Compile_NoViableAlternative") + " " + EscapeWSAndQuote(input);
            NotifyErrorListeners(recognizer, msg, e);
        }

        protected override void ReportInputMismatch(Parser recognizer, InputMismatchException e)
        {
            string message = language.GetString("PRG_Compile_MisMatchedInput") + " " + GetTokenErrorDisplay(e.OffendingToken);
            NotifyErrorListeners(recognizer, message, e);
        }

        /// <summary>
        /// Only a generic localized syntax error message is reported; no rule or predicate detail
        /// goes into it.
        /// </summary>
        protected override void ReportFailedPredicate(Parser recognizer, FailedPredicateException e)
        {
            string ruleName = recognizer.RuleNames[recognizer.RuleContext.RuleIndex];
            string message = language.GetString("PRG_E_DUT_SyntaxError");
            NotifyErrorListeners(recognizer, message, e);
        }

        protected override void ReportMissingToken(Parser recognizer)
        {
            // While the parser is recovering from an earlier error, further reports are suppressed
            // to avoid cascades. BeginErrorCondition then enters that mode for this error.
            if (InErrorRecoveryMode(recognizer))
                return;

            BeginErrorCondition(recognizer);

            IToken t = recognizer.CurrentToken;
            IntervalSet expecting = GetExpectedTokens(recognizer);
            // The message lists the expected token set by vocabulary name, followed by the current
            // token where the token was missing.
            string msg = language.GetString("PRG_Compile_Missing") + " " + expecting.ToString(recognizer.Vocabulary) + " " + language.GetString("PRG_Compile_At") + " " + GetTokenErrorDisplay(t);
            recognizer.NotifyErrorListeners(t, msg, null);
        }

        protected override void ReportUnwantedToken(Parser recognizer)
        {
            // Same suppression as for a missing token: one report per recovery, with a generic
            // localized message.
            if (InErrorRecoveryMode(recognizer))
                return;

            BeginErrorCondition(recognizer);

            IToken t = recognizer.CurrentToken;
            string tokenName = GetTokenErrorDisplay(t);
            IntervalSet expecting = GetExpectedTokens(recognizer);

            string message = language.GetString("PRG_E_DUT_SyntaxError");
            recognizer.NotifyErrorListeners(t, message, null);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Read once when the strategy is created and then used for all of its messages.
        /// </summary>
        private ILanguageManager language = UIFrameworkManager.LanguageManager;

        #endregion
    }
}
