/*
 * Turns a keyword list into one alternation regex for a highlighting rule. Subclasses fill
 * Keywords and call UpdateRegex, which rebuilds the pattern, swaps in a new Regex that keeps the
 * old options, and raises HighlightingRegexChanged so listeners can react.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ICSharpCode.AvalonEdit.Highlighting;

namespace PelreLin.DranoVel.Programming.TextEditor.Colorizer
{
    public abstract class HighlightRuleBase
    {
        public HighlightingRule HighlightingRule { get; protected set;}

        protected List<string> Keywords;

        public event Action HighlightingRegexChanged;

        /// <summary>
        /// Does nothing and raises no event while HighlightingRule is unset; Keywords must not be
        /// null here, because GetKeywordsPattern reads its Count.
        /// </summary>
        protected void UpdateRegex()
        {
            if (HighlightingRule != null)
            {
                var options = HighlightingRule.Regex.Options;
                var pattern = GetKeywordsPattern(Keywords);
                HighlightingRule.Regex = new Regex(pattern, options);
                HighlightingRegexChanged?.Invoke();
            }
        }

        protected string GetKeywordsPattern(List<string> keywords)
        {
            // An empty list yields an empty pattern, which KeywordColorizerBase.ColorizeLine
            // treats as nothing to match.
            if (keywords.Count > 0)
            {
                var keywordPattern = new StringBuilder();
                keywordPattern.Append('(');
                var i = 0;
                foreach (var keyword in keywords)
                {
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        if (i++ > 0)
                            keywordPattern.Append('|');

                        // Word boundaries are added only on sides that are a letter or digit:
                        // "Foo" becomes \bFoo\b, while "+=" becomes \+= with none, so symbol
                        // keywords still match next to other text.
                        if (char.IsLetterOrDigit(keyword[0]))
                        {
                            keywordPattern.Append("\\b");
                        }
                        keywordPattern.Append(Regex.Escape(keyword));
                        if (char.IsLetterOrDigit(keyword[keyword.Length - 1]))
                        {
                            keywordPattern.Append("\\b");
                        }
                    }
                }
                keywordPattern.Append(')');
                return keywordPattern.ToString();
            }
            else
                return string.Empty;
        }
    }
}
