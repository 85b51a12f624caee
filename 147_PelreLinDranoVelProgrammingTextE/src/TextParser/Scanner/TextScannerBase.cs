/*
 * Gives scanners shared helpers: reflection lookups that read the Description or the
 * TokenDescriptionAttribute fields attached to an enum member, and comment masking. Masking
 * overwrites comments with spaces of equal length, so token offsets found afterwards still point
 * into the original text. MaskComments first blanks every (* ... *) block, then every // comment
 * up to the line feed. Blocks go first, so a // inside a block is already gone before line
 * comments are sought.
 */
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;
using System;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.Scanner
{
    public abstract class TextScannerBase
    {
        #region extern defined
        protected readonly int NOT_FOUND = -1;
        protected readonly string LINE_FEED = "\n";
        protected readonly string LINE_COMMENT_BEGIN = "//";
        protected readonly string AREA_COMMENT_BEGIN = "(*";
        protected readonly string AREA_COMMENT_END = "*)";
        protected readonly string ALTERNATIVE_AREA_COMMENT_BEGIN = "/*";
        protected readonly string ALTERNATIVE_AREA_COMMENT_END = "*/";
        #endregion

        #region function auxiliary
        /// <summary>
        /// Returns the DescriptionAttribute text of an enum member, the member's name if it has
        /// none, and an empty string for null. TokenDescriptionAttribute derives from
        /// DescriptionAttribute, so it is found here too. The field is looked up by the value's
        /// name, so the value must be a named member.
        /// </summary>
        protected string GetDescription(Enum value)
        {
            string description;

            if (value != null)
            {
                System.ComponentModel.DescriptionAttribute[] attributes =
                    (System.ComponentModel.DescriptionAttribute[])value.GetType().GetField(
                        value.ToString()).GetCustomAttributes(typeof(
                            System.ComponentModel.DescriptionAttribute), false);
                description = attributes.Length == 0 ? value.ToString() : attributes[0].Description;
            }
            else
            {
                description = string.Empty;
            }

            return description;
        }

        /// <summary>
        /// Same lookup as GetDescription, but reads TokenDescriptionAttribute and returns its
        /// Token, falling back to the member name.
        /// </summary>
        protected string GetTokenString(Enum value)
        {
            string description;

            if (value != null)
            {
                TokenDescriptionAttribute[] attributes =
                    (TokenDescriptionAttribute[])value.GetType().GetField(
                        value.ToString()).GetCustomAttributes(typeof(TokenDescriptionAttribute), false);
                description = attributes.Length == 0 ? value.ToString() : attributes[0].Token;
            }
            else
            {
                description = string.Empty;
            }

            return description;
        }

        /// <summary>
        /// Returns the attribute's Type, with the same fallbacks as GetTokenString.
        /// </summary>
        protected string GetTokenType(Enum value)
        {
            string description;

            if (value != null)
            {
                TokenDescriptionAttribute[] attributes =
                    (TokenDescriptionAttribute[])value.GetType().GetField(
                        value.ToString()).GetCustomAttributes(typeof(TokenDescriptionAttribute), false);
                description = attributes.Length == 0 ? value.ToString() : attributes[0].Type;
            }
            else
            {
                description = string.Empty;
            }

            return description;
        }

        /// <summary>
        /// Returns the attribute's Pattern, with the same fallbacks as GetTokenString.
        /// </summary>
        protected string GetPatternString(Enum value)
        {
            string description;

            if (value != null)
            {
                TokenDescriptionAttribute[] attributes =
                    (TokenDescriptionAttribute[])value.GetType().GetField(
                        value.ToString()).GetCustomAttributes(typeof(TokenDescriptionAttribute), false);
                description = attributes.Length == 0 ? value.ToString() : attributes[0].Pattern;
            }
            else
            {
                description = string.Empty;
            }

            return description;
        }

        /// <summary>
        /// Each loop calls MaskComment until no begin token is left; every call blanks at least
        /// that occurrence, so the loop ends. Example: in a (* x *) b the seven characters of the
        /// comment become seven spaces, so b keeps its offset. Null or empty input is returned
        /// unchanged.
        /// </summary>
        protected virtual string MaskComments(string source)
        {
            string masked = source;
            string curTokenBegin;
            string curTokenEnd;
            bool isMasked;

            if (source != null)
            {
                if (!source.Equals(string.Empty))
                {
                    curTokenBegin = AREA_COMMENT_BEGIN;
                    curTokenEnd = AREA_COMMENT_END;
                    do
                    {
                        isMasked = MaskComment(ref masked, curTokenBegin, curTokenEnd);
                    } while (isMasked);

                    curTokenBegin = LINE_COMMENT_BEGIN;
                    curTokenEnd = LINE_FEED;
                    do
                    {
                        isMasked = MaskComment(ref masked, curTokenBegin, curTokenEnd);
                    } while (isMasked);
                }
            }

            return masked;
        }

        /// <summary>
        /// Blanks the first comment that starts with tokenBegin and returns true whenever
        /// tokenBegin occurs at all. The span runs through the end token, so *) and the line feed
        /// of a // comment become spaces too. With no end token the span runs to the end of the
        /// text.
        /// </summary>
        protected virtual bool MaskComment(ref string source, string tokenBegin, string tokenEnd)
        {
            int tokenBeginIndex;
            int tokenEndIndex;
            int maskLength;
            bool isMasked = false;

            if (source != null && !(source.Equals(string.Empty)) && source.Contains(tokenBegin))
            {
                isMasked = true;
                tokenBeginIndex = source.IndexOf(tokenBegin, StringComparison.Ordinal);
                if (tokenBeginIndex >= 0)
                {
                    tokenEndIndex = source.IndexOf(tokenEnd, tokenBeginIndex, StringComparison.Ordinal);
                    if (tokenEndIndex >= 0 && tokenEndIndex >= tokenBeginIndex)
                    {
                        // Example: for // x followed by a line feed, begin is 0 and the end is 4,
                        // so the length is 4 - 0 + 1 = 5.
                        maskLength = tokenEndIndex - tokenBeginIndex + (tokenEnd?.Length ?? 0);
                    }
                    else
                    {
                        maskLength = (source.Length - tokenBeginIndex);
                    }

                    // string.Replace blanks every occurrence of the same comment text, so
                    // identical comments elsewhere are masked in the same call.
                    source = source.Replace(source.Substring(tokenBeginIndex, maskLength), new string(' ', maskLength));
                }
            }

            return isMasked;
        }
        #endregion
    }
}
