/*
 * Finds comments in a string with one regular expression and reports each match as an (index,
 * length) pair. It matches three forms: slash-star blocks and paren-star blocks whose body stays
 * on one line, because . does not cross newlines, and double-slash comments that run to the end of
 * the line.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.Utility.StringPattern
{
    public static class CommentPattern
    {
        public static readonly string CommentRegex = @"(?m)(\/\*(.*)\*\/)|(\(\*(.*)\*\))|(\/\/(.*)$)";

        public static bool HasComment(string input, out IList<Tuple<int, int>> commentLocations)
        {
            bool hasComment = false;
            commentLocations = new List<Tuple<int, int>>();

            Regex regex = new Regex(CommentRegex, RegexOptions.IgnoreCase);
            MatchCollection matches = regex.Matches(input);
            if (matches != null && matches.Count > 0)
            {
                hasComment = true;

                for (int i=0; i< matches.Count; i++)
                    commentLocations.Add(new Tuple<int, int>(matches[i].Index, matches[i].Length));

                commentLocations.OrderBy(tuple => tuple.Item1);
            }

            return hasComment;
        }
    }
}
