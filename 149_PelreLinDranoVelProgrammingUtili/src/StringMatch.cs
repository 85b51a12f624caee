/*
 * Builds find-and-replace Regex objects from an IFindReplaceInfo, checks whether a pattern parses,
 * and cuts a token out of a line between split characters. GetRegEx shapes one search string by
 * the regex, wildcard and whole-word settings, while GetBatchRegEx joins one side of the batch
 * pairs into a single alternation. Both methods take direction and case options from info the same
 * way.
 */
using System;
using System.Linq;

using System.Text.RegularExpressions;

using PelreLin.DranoVel.UIFramework.Modules.SearchResults;


namespace PelreLin.DranoVel.Programming.Utility
{
    public class StringMatch
    {
        /// <summary>
        /// The only difference from SingleVariableSplitChars is that '.' is missing, so a dotted
        /// name stays one token: in "x := ab.cd + e" at offset 5 this set gives "ab.cd", while the
        /// single set gives "ab".
        /// </summary>
        public static readonly char[] SequentialVariableSplitChars =
       new char[] { '\n', '\t', ' ', '(', ')', '[', ']', ':',
                '^', '+', '-', '*', '/', '*', '<', '>', '=',
                '&', ';', ',', '@', '#'
        };

        public static readonly char[] SingleVariableSplitChars =
            new char[] { '.', '\n', '\t', ' ', '(', ')', '[', ']', ':',
                '^', '+', '-', '*', '/', '*', '<', '>', '=',
                '&', ';', ',', '@', '#'
            };

        /// <summary>
        /// Null, empty or all-whitespace patterns give false. Any other pattern is compiled by
        /// matching it against an empty string, and only an ArgumentException from parsing, as for
        /// "(", turns the result to false.
        /// </summary>
        public static bool IsValidRegEx(string pattern)
        {
            var isValid = true;
            if ((pattern != null) &&
                (pattern.Trim().Length > 0))
            {
                try
                {
                    Regex.Match("", pattern);
                }
                catch (ArgumentException)
                {
                    isValid = false;
                }
            }
            else
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// get regexCompareText
        /// </summary>
        public static Regex GetRegEx(IFindReplaceInfo info, bool ForceLeftToRight = false, string specificSearchString = "")
        {
            Regex srcCompareText = null;

            RegexOptions regExOptions = RegexOptions.None;
            // Up adds RightToLeft, which makes the Regex scan from the end of the input, unless
            // ForceLeftToRight is set. info must not be null, because it is read straight away.
            if (info.SearchDirection == SearchDirection.Up && !ForceLeftToRight)
            {
                regExOptions |= RegexOptions.RightToLeft;
            }

            if (!info.IsCheckedMatchCase)
            {
                regExOptions |= RegexOptions.IgnoreCase;
            }


            try
            {
                string innerSearchStr = string.IsNullOrWhiteSpace(specificSearchString) ? info.FindEditorValue : specificSearchString;
                if (info.IsCheckedUserRegularExpressions)
                {
                    // In regex mode the text is used raw, so an invalid pattern throws
                    // ArgumentException out of this method.
                    srcCompareText =
                        new Regex(innerSearchStr, regExOptions);
                }
                else
                {
                    string regExPattern = Regex.Escape(innerSearchStr);
                    if (info.IsCheckedWildcards)
                    {
                        // The text is escaped first, and then only the wildcard forms are turned
                        // back into regex. "a*b?" escapes to "a\*b\?" and becomes "a.*b.", and
                        // "[!xy]" becomes "[^xy]". "\[!" must be replaced before "\[", or "!"
                        // would stay a literal inside the class.
                        regExPattern = regExPattern
                            .Replace("\\*", ".*")
                            .Replace("\\?", ".")
                            .Replace("\\[!", "[^")
                            .Replace("\\[", "[");
                    }
                    if (info.IsCheckedMatchWholeWord)
                    {
                        // The \b anchors need a word boundary on both sides, so "cat" no longer
                        // matches inside "concat".
                        regExPattern = "\\b" + regExPattern + "\\b";
                    }

                    srcCompareText =
                        new Regex(regExPattern,
                                  regExOptions);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return srcCompareText;
        }


        public static Regex GetBatchRegEx(IFindReplaceInfo info, bool ForceLeftToRight = false, bool getTuppleItem2 = false)
        {
            Regex srcCompareText = null;

            RegexOptions regExOptions = RegexOptions.None;
            if (info.SearchDirection == SearchDirection.Up && !ForceLeftToRight)
            {
                regExOptions |= RegexOptions.RightToLeft;
            }

            if (!info.IsCheckedMatchCase)
            {
                regExOptions |= RegexOptions.IgnoreCase;
            }


            try
            {
                // When there are no batch pairs the result is null, so callers must check for a
                // null Regex.
                if (info == null || info.BatchRegisterPairs?.Any() != true) return srcCompareText;

                var searchStrArrsDatas = getTuppleItem2 ? info.BatchRegisterPairs.Select(x => x.Item2)
                                                        : info.BatchRegisterPairs.Select(x => x.Item1);

                // Items are joined unescaped, so regex characters in them keep their meaning.
                // Pairs ("x","y") and ("foo","bar") give "\b(x|foo)\b", or "\b(y|bar)\b" when
                // getTuppleItem2 is set.
                srcCompareText = new Regex("\\b(" + string.Join("|", searchStrArrsDatas.ToArray()) + ")\\b", regExOptions);
            }

            catch (Exception)
            {
                throw;
            }

            return srcCompareText;
        }

        public static string GetStringbyTwowardUntilStopChar(string lineText, int offset, char[] specifcSplitCharacters)
        {

            int len = lineText.Length;
            int startIndex = 0;
            int endIndex = len - 1;

            // An offset outside the line yields an empty string, and lineText itself must not be
            // null.
            if (offset < 0 || offset > len - 1)
            {
                return "";
            }

            // Walks left from the offset, inclusive, to the nearest split character. If there is
            // none, startIndex stays 0, the start of the line.
            for (int i = offset; i >= 0; i--)
            {
                if (specifcSplitCharacters != null)
                {
                    for (int j = 0; j < specifcSplitCharacters.Length; j++)
                    {
                        if (lineText[i] == specifcSplitCharacters[j])
                        {
                            startIndex = i + 1;
                            break;
                        }
                    }
                }

                if (startIndex != 0)
                {
                    break;
                }
            }

            for (int i = offset; i < len; i++)
            {
                if (specifcSplitCharacters != null)
                {
                    for (int j = 0; j < specifcSplitCharacters.Length; j++)
                    {
                        if (lineText[i] == specifcSplitCharacters[j])
                        {
                            endIndex = i - 1;
                            break;
                        }
                    }
                }

                if (endIndex != len - 1)
                {
                    break;
                }
            }

            int fixedCount = endIndex - startIndex + 1;
            // At least two characters are needed. A one-character token such as "e" in "x := ab.cd
            // + e" yields "". So does an offset on a split character, where endIndex falls two
            // below startIndex.
            if (endIndex - startIndex < 1)
            {
                return "";
            }

            return lineText.Substring(startIndex, fixedCount);

        }
    }
}
