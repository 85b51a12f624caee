using PelreLin.DranoVel.Programming.Utility.StringPattern;
using System;

namespace PelreLin.DranoVel.Programming.Utility.SortingMethod
{
    /// <summary>
    /// Natural-order comparison: digit runs compare as numbers, so Item2 sorts before Item10.
    /// </summary>
    public class AlphanumComparatorFast
    {
        public static int Compare(object x, object y)
        {
            //check if they're null
            if (!(x is string s1))
            {
                // Any argument that is not a string, including null, makes the pair compare as
                // equal.
                return 0;
            }

            if (!(y is string s2))
            {
                return 0;
            }

            var len1 = s1.Length;
            var len2 = s2.Length;
            var marker1 = 0;
            var marker2 = 0;

            // Walk through two the strings with two markers.  
            while (marker1 < len1 && marker2 < len2)
            {
                var ch1 = s1[marker1];
                var ch2 = s2[marker2];

                // Some buffers we can build up characters in for each chunk.  
                var space1 = new char[len1];
                var loc1 = 0;
                var space2 = new char[len2];
                var loc2 = 0;

                // Walk through all following characters that are digits or  
                // characters in BOTH strings starting at the appropriate marker.  
                // Collect char arrays.  
                do
                {
                    space1[loc1++] = ch1;
                    marker1++;

                    if (marker1 >= len1)
                    {
                        break;
                    }

                    ch1 = s1[marker1];
                } while (char.IsDigit(ch1) == char.IsDigit(space1[0]));

                do
                {
                    space2[loc2++] = ch2;
                    marker2++;

                    if (marker2 >= len2)
                    {
                        break;
                    }

                    ch2 = s2[marker2];
                } while (char.IsDigit(ch2) == char.IsDigit(space2[0]));


                // If we have collected numbers, compare them numerically.  
                // Otherwise, if we have strings, compare them alphabetically.  
                var str1 = new string(space1);
                var str2 = new string(space2);
                int result;

                if (char.IsDigit(space1[0]) && char.IsDigit(space2[0]))
                {
                    var thisNumericChunk = 0;
                    // A digit run that does not fit in int parses as 0.
                    if (!int.TryParse(str1, out thisNumericChunk))
                    {
                        thisNumericChunk = 0;
                    }
                    var thatNumericChunk = 0;
                    if (!int.TryParse(str2, out thatNumericChunk))
                    {
                        thatNumericChunk = 0;
                    }
                    result = thisNumericChunk.CompareTo(thatNumericChunk);
                }
                else
                {
                    // String.CompareTo is culture-sensitive.
                    result = str1.CompareTo(str2);
                }

                // The first chunk pair that differs decides the order.
                if (result != 0)
                {
                    return result;
                }
            }
            // When every compared chunk is equal, the shorter string sorts first.
            return len1 - len2;
        }
    }
}
