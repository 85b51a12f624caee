/*
 * Turns one line of unified-diff text into a display row holding its line number, a style chosen
 * from the first character, that marker as a prefix and the text after it, and ToString joins
 * prefix and text back together.
 */
using System;

namespace LibGit2SharpDLL
{
    public class DiffLineViewModel
    {
        public string Text { get; set; }
        public DiffContext Style { get; set; }
        public string LineNumber { get; set; }
        public string PrefixForStyle { get; set; }


        public static DiffLineViewModel Create(string lineNumber, string s)
        {
            DiffLineViewModel diff = new DiffLineViewModel();
            diff.LineNumber = lineNumber;

            if (s.StartsWith("+"))
            {
                diff.Style = DiffContext.Added;
                diff.PrefixForStyle = "+";
                diff.Text = s.Substring(1);
            }
            else if (s.StartsWith("-"))
            {
                diff.Style = DiffContext.Deleted;
                diff.PrefixForStyle = "-";
                diff.Text = s.Substring(1);
            }
            else
            {
                diff.Style = DiffContext.Context;
                diff.PrefixForStyle = "";
                // A context line " x" becomes "x" with an empty prefix; a line of length 0 or 1 is
                // kept whole, so a lone space stays a space.
                diff.Text = s.Length > 1 ? s.Substring(1) : s;
            }

            return diff;
        }

        public override string ToString()
        {
            return string.Format("{0}{1}", PrefixForStyle, Text);
        }
    }


    public enum DiffContext
    {
        Added,
        Deleted,
        Context,
        /// <summary>
        /// Create never picks Blank; GitManager builds Blank rows itself as filler so the two
        /// columns line up.
        /// </summary>
        Blank,
    }
}
