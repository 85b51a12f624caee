/*
 * Turns one line of unified-diff style text into a line number, a style, a prefix and display
 * text, and rebuilds the prefixed text for display.
 */
using System;

namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    public class DiffLineViewModel
    {
        public string Text { get; set; }
        public DiffContext Style { get; set; }
        public string LineNumber { get; set; }

        public string PrefixForStyle { get; set; }

        /// <summary>
        /// "+abc" gives Added with prefix "+" and text "abc", and "-x" gives Deleted. Any other
        /// line is Context with its first character dropped only if longer than one, so " foo"
        /// gives "foo" but "x" stays "x". A null s throws on StartsWith.
        /// </summary>
        public static DiffLineViewModel Create(string lineNumber, string s)
        {
            DiffLineViewModel d = new DiffLineViewModel();
            d.LineNumber = lineNumber;
            if (s.StartsWith("+"))
            {
                d.Style = DiffContext.Added;
                d.PrefixForStyle = "+";
                d.Text = s.Substring(1);
            }
            else if (s.StartsWith("-"))
            {
                d.Style = DiffContext.Deleted;
                d.PrefixForStyle = "-";
                d.Text = s.Substring(1);
            }
            else
            {
                d.Style = DiffContext.Context;
                d.PrefixForStyle = "";
                d.Text = s.Length > 1 ? s.Substring(1) : s;
            }
            return d;
        }

        /// <summary>
        /// For context lines the dropped first character is not restored, so " foo" prints as
        /// "foo".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}{1}", PrefixForStyle, Text);
        }
    }
}
