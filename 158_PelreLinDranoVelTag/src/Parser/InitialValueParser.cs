/*
 * Turns the text of a declaration's initial value into a tree of value objects. Text wrapped in
 * square brackets becomes an ArrayValue, text wrapped in parentheses becomes a StructValue, and
 * any other text becomes a SimpleValue holding the original text. Most failures the code detects
 * also end in that SimpleValue. SetInitialValue is the entry point. Arrays go through
 * SetArrayValue, which sends plain item lists to AddArrayValue and bracketed struct lists to
 * AddDerivedTypeArrayValue; that method cuts the list into groups, expands repeat prefixes such as
 * 2(...), and tokenises each group for the recursive SetStructValue and SetDerivedTypeInitialValue
 * pair. A top-level struct goes instead to TryGetStructValue, which works on comma-separated
 * pieces, recurses for nested structs and calls SetArrayValue for array members. The token parser
 * shares three static fields: a cursor, a flag that ends one struct level, and an error flag that
 * callers reset before falling back.
 */
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Tag.InitialValue;

namespace PelreLin.DranoVel.Tag.Parser
{
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.Tag.Helper;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// InitialValueParser is a class responsible for parsing the Initial Value which is declared for each Declaration type.
    /// Initial value can either be a simple value, array value or struct value
    /// </summary>
    public class InitialValueParser
    {
        /// <summary>
        /// Cursor into the token array, shared by SetStructValue and SetDerivedTypeInitialValue.
        /// Recursive calls move this same cursor, so when a nested struct returns, its caller
        /// carries on from the token where the nested level stopped.
        /// </summary>
        private static int stringIndex;
        /// <summary>
        /// Set when a value token closes a struct with ')'. The first SetStructValue loop that sees
        /// it clears it and stops, so one set flag ends exactly one nesting level.
        /// </summary>
        private static bool isReturn;
        /// <summary>
        /// Set by the token parser on any token that fails its pattern. It is static, so it keeps
        /// its value between calls. SetDerivedTypeArrayValue reads it after each group and sets it
        /// back to false on every fallback path.
        /// </summary>
        private static bool isErrorParse;

        /// <summary>
        /// SetInitialValue is a static method to set initial value to the base class initial value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static BaseInitialValue SetInitialValue(string value)
        {
            // Null or empty text skips the bracket checks, which read value[0] and would throw on
            // an empty string. Such text falls through and becomes a SimpleValue holding that null
            // or empty value.
            if (!string.IsNullOrEmpty(value))
            {
                // Square brackets are tested first, so "[(a:=1)]" takes the array path even though
                // its inner text has parentheses.
                if (InitialValueParser.HasSquareBracketsAtStartAndEnd(value))
                {
                    return InitialValueParser.SetArrayValue(value);
                }
                else if (InitialValueParser.HasBracketsAtStartAndEnd(value))
                {
                    // For "(...)" text the result is a StructValue, or a SimpleValue of the same
                    // text if TryGetStructValue rejects it.
                    return InitialValueParser.SetStructValue(value);
                }
            }

            // Reached for plain text and for text whose first and last characters are not both
            // from one bracket pair, such as "(a:=1" or "[1,2".
            return (new SimpleValue() { Value = value });
        }

        /// <summary>
        /// Walks the tokens from index onward. Each pass reads one member name, which may carry a
        /// leading '(' that opens the struct, and then calls SetDerivedTypeInitialValue, which
        /// moves onto and consumes the value token. The loop ends when a value closes the struct
        /// (isReturn), when an error is flagged, or when the tokens run out. Trace for tokens
        /// ["(a","1","b","2)"]: a=1 is added, then b=2 is added, and "2)" sets isReturn, which ends
        /// the loop.
        /// </summary>
        private static void SetStructValue(StructValue structValue, string[] stringList, int index)
        {
            // The cursor is set from index, so a recursive call starts on the "(name" token that
            // its caller has just reached.
            stringIndex = index;
            while (stringIndex < stringList.Count())
            {
                if (stringList[stringIndex].Contains("("))
                {
                    // A name token holding '(' must be exactly '(' followed by letters, an
                    // optional underscore, digit and letter, e.g. "(a" or "(speed_1". Anything
                    // else, such as "((a" or "(1", flags an error.
                    if (Regex.Match(stringList[stringIndex], @"^\([A-Za-z]+(_)?[0-9]?[A-Za-z]?$").Success)
                    {
                        // The '(' is trimmed in place in the shared array, so
                        // SetDerivedTypeInitialValue reads the bare name from
                        // stringList[stringIndex - 1].
                        stringList[stringIndex] = stringList[stringIndex].Trim(new char[] { '(' });
                        SetDerivedTypeInitialValue(structValue, stringList);
                    }
                    else
                    {
                        isErrorParse = true;
                    }
                    // An error from this level or from any nested level stops this loop at once,
                    // and the flag stays set for the caller to read.
                    if (isErrorParse)
                    {
                        return;
                    }
                }
                else
                {
                    // A ')' in a name position means a struct closed with no value after its last
                    // name, so an error is flagged.
                    if (stringList[stringIndex].Contains(")"))
                    {
                        isErrorParse = true;
                        break;
                    }

                    SetDerivedTypeInitialValue(structValue, stringList);
                    if (isErrorParse)
                    {
                        return;
                    }
                }

                // The flag is cleared here so that outer levels keep scanning. With tokens
                // ["(a","(b","1))"], the inner loop stops on "1))" and the outer loop ends only
                // because the tokens run out.
                if (isReturn == true)
                {
                    isReturn = false;
                    break;
                }

                // After SetDerivedTypeInitialValue the cursor sits on the value token; this step
                // moves it to the next name.
                stringIndex++;
            }
        }

        /// <summary>
        /// Advances the shared cursor from a name token to its value token and adds one member to
        /// structValue. The member name is the token just before the new cursor position, so each
        /// name must be followed by a value token. The value token picks the case: it opens a
        /// nested struct, ends with ")," or ")" (a value that closes the struct), or is a plain
        /// value.
        /// </summary>
        private static void SetDerivedTypeInitialValue(StructValue structValue, string[] stringList)
        {
            stringIndex++;
            // A value token holding '(' starts a nested struct, and the text after the bracket is
            // that struct's first member name, e.g. the value token "(b" in "(a:=(b:=1))".
            if (stringList[stringIndex].Contains("("))
            {
                if (Regex.Match(stringList[stringIndex], @"^\([A-Za-z]+[0-9]?[A-Za-z]?$").Success)
                {
                    // The member is added to the parent before the recursive call fills its empty
                    // StructValue. The recursion starts on the "(b" token, so it reads that token
                    // again as its own first name.
                    var structMemberValue = new StructMemberValue(stringList[stringIndex - 1]) { MemberValue = new StructValue() };
                    structValue.AddStructMemberValue(structMemberValue);
                    SetStructValue(structMemberValue.MemberValue as StructValue, stringList, stringIndex);
                }
                else
                {
                    isErrorParse = true;
                }
            }
            else if (stringList[stringIndex].Contains("),"))
            {
                // Allowed value forms are letters only, an integer, a decimal like 1.5, or two
                // names joined by a dot like Obj.Field. Values such as -1 or a_1 match none of
                // these and flag an error.
                if (Regex.Match(stringList[stringIndex], @"^(([A-Za-z]+)|([0-9]+)|([0-9]+\.[0-9]+)|([A-Za-z]+(_)?[0-9]?[A-Za-z]?\.[A-Za-z]+(_)?[0-9]?[A-Za-z]?))\)\,$").Success)
                {
                    // Trim strips ')' and ',' from both ends, leaving the bare value.
                    stringList[stringIndex] = stringList[stringIndex].Trim(new char[] { ')', ',' });
                    structValue.AddStructMemberValue(new StructMemberValue(stringList[stringIndex - 1]) { MemberValue = new SimpleValue() { Value = stringList[stringIndex] } });
                    // The value closed its struct, so the SetStructValue loop at this level stops
                    // after this member.
                    isReturn = true;
                }
                else
                {
                    isErrorParse = true;
                }
            }
            else if (stringList[stringIndex].Contains(")"))
            {
                // The pattern is anchored only at the start, so "1))" passes, and Trim removes
                // every trailing ')', giving "1". Either way only one level is closed through
                // isReturn.
                if (Regex.Match(stringList[stringIndex], @"^(([A-Za-z]+)|([0-9]+)|([0-9]+\.[0-9]+)|([A-Za-z]+(_)?[0-9]?[A-Za-z]?\.[A-Za-z]+(_)?[0-9]?[A-Za-z]?))\)").Success)
                {
                    stringList[stringIndex] = stringList[stringIndex].Trim(new char[] { ')' });
                    structValue.AddStructMemberValue(new StructMemberValue(stringList[stringIndex - 1]) { MemberValue = new SimpleValue() { Value = stringList[stringIndex] } });
                    isReturn = true;
                }
                else
                {
                    isErrorParse = true;
                }
            }
            else
            {
                // A token with no brackets must match a whole value form from the list above, e.g.
                // "1" or "Obj.Field". The member is added, and the loop goes on to the next name.
                if (Regex.Match(stringList[stringIndex], @"^(([A-Za-z]+)|([0-9]+)|([0-9]+\.[0-9]+)|([A-Za-z]+(_)?[0-9]?[A-Za-z]?\.[A-Za-z]+(_)?[0-9]?[A-Za-z]?))$").Success)
                {
                    structValue.AddStructMemberValue(new StructMemberValue(stringList[stringIndex - 1]) { MemberValue = new SimpleValue() { Value = stringList[stringIndex] } });
                }
                else
                {
                    isErrorParse = true;
                }
            }
        }

        /// <summary>
        /// Check For Parenthesis For Starting And Ending Characters In Declaration Value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected static bool HasBracketsAtStartAndEnd(string value)
        {
            // Reads value[0] and so throws on an empty string; the callers shown test for empty
            // text before calling. A single "(" returns false, because the same character cannot
            // also be ')'.
            return value[0] == '(' && value[value.Length - 1] == ')';
        }

        /// <summary>
        /// Check For Square Brackets For Starting And Ending Characters In Declaration Value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected static bool HasSquareBracketsAtStartAndEnd(string value)
        {
            // Same rule as the parenthesis check, and it also needs non-empty text.
            return value[0] == '[' && value[value.Length - 1] == ']';
        }

        /// <summary>
        /// Check If Value Contains Square Brackets Or Not
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected static bool ExistSquareBrackets(string value)
        {
            // Counts both kinds of square bracket. Any bracket left inside the outer pair gives
            // true, e.g. "[[1],[2]]" has inner text "[1],[2]", and SetArrayValue then keeps the
            // whole value as a SimpleValue.
            int countRightBracket = value.Cast<char>().Where(index => index == '[').Count();
            int countLeftBracket = value.Cast<char>().Where(index => index == ']').Count();

            return (countRightBracket != 0 || countLeftBracket != 0) ? true : false;
        }

        /// <summary>
        /// Remove Square Brackets From Starting And Ending Characters In Declaration Value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected static string RemoveSquareBracketsAtStartAndEnd(string value)
        {
            // Drops the first and last characters without looking at them, so it expects text that
            // is already known to be wrapped in a bracket pair.
            value = value.Remove(0, 1);
            value = value.Remove(value.Length - 1, 1);

            return value;
        }

        /// <summary>
        /// Remove String Empty Or Whitespace Character
        /// </summary>
        /// <param name="stringList"></param>
        private static void RemoveStringEmptyOrWhiteSpace(List<string> stringList)
        {
            // A null or empty list is left alone. The loop runs over a copy, so removing from the
            // original list does not break the enumeration. Only null or empty strings are
            // removed; whitespace-only entries stay.
            if (stringList != null && stringList.Any())
            {
                foreach (var item in stringList.ToList())
                {
                    if (string.IsNullOrEmpty(item))
                    {
                        stringList.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Cuts one middle group out of the struct list. The group begins at its first '(' (ordinal
        /// end) and ends at the ')' with ordinal start-1, which is the last ')' before the next
        /// group's '('. The substring also keeps up to three non-space characters just before the
        /// '(' so that a repeat prefix like "2(" or "12(" stays attached. When the '(' sits within
        /// the first four characters, the substring starts at index 0 and has length
        /// ends[start-1]+1, so it runs from the start of the text through that ')'.
        /// </summary>
        private static string GetDerivedTypeString(List<int> findStartBracketsIndexes, List<int> findEndBracketsIndexes, int start, int end, string stringValue)
        {
            string result;
            if (findStartBracketsIndexes[end] == 0)
            {
                result = stringValue.Substring(findStartBracketsIndexes[end], findEndBracketsIndexes[start - 1] + 1);
            }
            else if (findStartBracketsIndexes[end] == 1)
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 1, findEndBracketsIndexes[start - 1] + 1);
            }
            else if (findStartBracketsIndexes[end] == 2)
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 2, findEndBracketsIndexes[start - 1] + 1);
            }
            else if (findStartBracketsIndexes[end] == 3)
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 3, findEndBracketsIndexes[start - 1] + 1);
            }
            else if (stringValue.ElementAt(findStartBracketsIndexes[end] - 1) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 2) == ' ')
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 1, findEndBracketsIndexes[start - 1] - findStartBracketsIndexes[end] + 2);
            }
            else if (stringValue.ElementAt(findStartBracketsIndexes[end] - 1) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 2) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 3) == ' ')
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 2, findEndBracketsIndexes[start - 1] - findStartBracketsIndexes[end] + 3);
            }
            else if (stringValue.ElementAt(findStartBracketsIndexes[end] - 1) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 2) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 3) != ' ')
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 3, findEndBracketsIndexes[start - 1] - findStartBracketsIndexes[end] + 4);
            }
            else
            {
                // The character just before the '(' is a space, so the group starts at the bracket
                // itself with no prefix.
                result = stringValue.Substring(findStartBracketsIndexes[end], findEndBracketsIndexes[start - 1] - findStartBracketsIndexes[end] + 1);
            }

            return result;
        }

        /// <summary>
        /// Same prefix rule as GetDerivedTypeString, but this cuts the last group, so the substring
        /// runs to the end of the text instead of to a given ')'.
        /// </summary>
        private static string GetDerivedTypeLastString(List<int> findStartBracketsIndexes, List<int> findEndBracketsIndexes, int start, int end, string stringValue)
        {
            string result;
            if (findStartBracketsIndexes[end] == 0)
            {
                result = stringValue.Substring(findStartBracketsIndexes[end], findEndBracketsIndexes[start - 1] + 1);
            }
            else if (findStartBracketsIndexes[end] == 1)
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 1, findEndBracketsIndexes[start - 1] + 1);
            }
            else if (findStartBracketsIndexes[end] == 2)
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 2, findEndBracketsIndexes[start - 1] + 1);
            }
            else if (findStartBracketsIndexes[end] == 3)
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 3, findEndBracketsIndexes[start - 1] + 1);
            }
            else if (stringValue.ElementAt(findStartBracketsIndexes[end] - 1) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 2) == ' ')
            {
                // E.g. the final group " 2(c:=3)" keeps its "2" prefix and everything up to the
                // end.
                result = stringValue.Substring(findStartBracketsIndexes[end] - 1);
            }
            else if (stringValue.ElementAt(findStartBracketsIndexes[end] - 1) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 2) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 3) == ' ')
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 2);
            }
            else if (stringValue.ElementAt(findStartBracketsIndexes[end] - 1) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 2) != ' ' && stringValue.ElementAt(findStartBracketsIndexes[end] - 3) != ' ')
            {
                result = stringValue.Substring(findStartBracketsIndexes[end] - 3);
            }
            else
            {
                result = stringValue.Substring(findStartBracketsIndexes[end]);
            }

            return result;
        }

        /// <summary>
        /// Adding the string to the string list based on the current char is ( or ) not for derived type
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="arrayStringList"></param>
        /// <param name="findStartBracketsIndexes"></param>
        /// <param name="findEndBracketsIndexes"></param>
        protected static void AddStringToArrayStringList(List<string> arrayStringList, List<int> findStartBracketsIndexes, List<int> findEndBracketsIndexes, string stringValue)
        {
            // tempEnd holds the ordinal of the current group's first '('. A new group begins when
            // the '(' at ordinal tempStart lies past the ')' with ordinal tempEnd. For "(a:=1),
            // 2(b:=2), (c:=3)", with '(' at [0,9,17] and ')' at [5,14,22], the cuts are "(a:=1)",
            // then "2(b:=2)", then "(c:=3)". The caller has already checked that both index lists
            // have the same length.
            var tempStart = 0;
            var tempEnd = 0;

            tempStart = 0;

            for (; tempStart < findStartBracketsIndexes.Count(); tempStart++)
            {
                if (findStartBracketsIndexes[tempStart] > findEndBracketsIndexes[tempEnd])
                {
                    string getString = null;
                    // Only the first group can start at index 0. It is cut from index 0 through
                    // the last ')' before the new group, and needs no prefix search.
                    if (findStartBracketsIndexes[tempEnd] > 0)
                    {
                        getString = GetDerivedTypeString(findStartBracketsIndexes, findEndBracketsIndexes, tempStart, tempEnd, stringValue);
                    }
                    else
                    {
                        getString = stringValue.Substring(findStartBracketsIndexes[tempEnd], findEndBracketsIndexes[tempStart - 1] + 1);
                    }

                    arrayStringList.Add(getString);
                    // The bracket that started the new group becomes the start of the next group.
                    tempEnd = tempStart;
                }
            }

            // The last group never triggers the comparison in the loop, so it is cut here.
            // tempStart equals the number of '(' at this point, so the two values are equal only
            // when the text had no '(' and nothing was added.
            if (tempStart != tempEnd)
            {
                var getString = GetDerivedTypeLastString(findStartBracketsIndexes, findEndBracketsIndexes, tempStart, tempEnd, stringValue);
                arrayStringList.Add(getString);
            }
        }

        /// <summary>
        /// Expands each group that starts with digits and '(' into that many copies of the text
        /// between the first '(' and the last character. E.g. "2(b:=2)" becomes "b:=2" twice, and
        /// "0(b:=2)" gives no copies. Groups without such a prefix are copied unchanged, brackets
        /// included, and the token parser later consumes those brackets.
        /// </summary>
        protected static void RemoveBrackets(List<string> arrayStringList, List<string> list)
        {
            const string pattern = @"^[0-9]+\(";
            foreach (var item in arrayStringList)
            {
                string st;
                if (Regex.Match(st = item, pattern).Success)
                {
                    int index = int.Parse(st.Split(new[] { '(' }).First());
                    if (index > 9)
                    {
                        st = st.Remove(0, st.IndexOf('(') + 1);
                        st = st.Remove(st.Length - 1);
                    }
                    else
                    {
                        st = st.Remove(0, st.IndexOf('(') + 1);
                        st = st.Remove(st.Length - 1);
                    }

                    for (int i = 0; i < index; i++)
                    {
                        list.Add(st);
                    }
                }
                else
                {
                    list.Add(st);
                }
            }
        }

        /// <summary>
        /// Parses each expanded group as one struct and appends it to the ArrayValue from
        /// SetArrayValue. Each group is split into tokens on ':', '=' and ','. Three checks can
        /// reject a group: a doubled separator, an assignment part that is a single space, or too
        /// few ":=" for the number of tokens. A parse error from the tokens also rejects it. Any
        /// rejection returns a SimpleValue of the whole original value, which drops the structs
        /// already built.
        /// </summary>
        private static BaseInitialValue SetDerivedTypeArrayValue(BaseInitialValue convertValue, List<string> list, string value)
        {
            foreach (var item in list)
            {
                var textArray = item.TrimAllSpace().Split(new char[] { ':', '=', ',' });

                // Each ":=" leaves one empty token between name and value, which is normal. Two
                // adjacent empty tokens come from a doubled separator, e.g. "a:==1" splits into
                // "a","","","1".
                int countEmptyString = 0;
                for (int i = 0; i < textArray.Count(); i++)
                {
                    if (textArray[i] == string.Empty)
                    {
                        if (i + 1 != textArray.Count() && textArray[i] == textArray[i + 1])
                        {
                            countEmptyString++;
                        }
                    }
                }

                if (countEmptyString > 0)
                {
                    isErrorParse = false;
                    convertValue = (new SimpleValue() { Value = value });
                    return convertValue;
                }

                // With the empty tokens gone, the tokens alternate name, value, name, value, which
                // is the order the token parser expects.
                textArray = textArray.Where(str => !string.IsNullOrEmpty(str)).ToArray();

                var assignmentSplit = Regex.Split(item, ":=", RegexOptions.IgnoreCase);
                var size = assignmentSplit.Count() - 1;

                if (assignmentSplit.Where(str => str.Equals(" ")).Any())
                {
                    isErrorParse = false;
                    convertValue = (new SimpleValue() { Value = value });
                    return convertValue;
                }

                // The ":=" count must be at least half the token count, rounded up. For
                // "(a:=1,b:=2)" the tokens are ["(a","1","b","2)"]: four tokens need 2 and there
                // are 2. For "(a:=1,b)" three tokens need 2 but there is only 1, so the group is
                // rejected.
                if ((size) >= ((textArray.Count()) / 2) + ((textArray.Count()) % 2))
                {
                    var structValue = new StructValue();
                    // Token parsing starts at index 0 of this group's own token array.
                    SetStructValue(structValue, textArray, 0);
                    if (isErrorParse)
                    {
                        // The shared flag is reset here so the next parse does not start out in
                        // error.
                        isErrorParse = false;
                        convertValue = (new SimpleValue() { Value = value });
                        return convertValue;
                    }

                    (convertValue as ArrayValue).AddArrayValue(structValue);
                }
                else
                {
                    isErrorParse = false;
                    convertValue = (new SimpleValue() { Value = value });
                    return convertValue;
                }
            }

            return convertValue;
        }

        /// <summary>
        /// Locates every bracket, cuts the text into top-level struct groups, expands repeat
        /// prefixes, and hands the groups to SetDerivedTypeArrayValue.
        /// </summary>
        private static BaseInitialValue AddDerivedTypeArrayValue(BaseInitialValue convertValue, string stringValue, string value)
        {
            List<string> arrayStringList = new List<string>();
            List<int> findStartBracketsIndexes = new List<int>();
            // Records the position of every '(' in order; the next loop does the same for ')'.
            for (int startBracket = stringValue.IndexOf('('); startBracket > -1; startBracket = stringValue.IndexOf('(', startBracket + 1))
            {
                findStartBracketsIndexes.Add(startBracket);
            }

            List<int> findEndBracketsIndexes = new List<int>();
            for (int endBracket = stringValue.IndexOf(')'); endBracket > -1; endBracket = stringValue.IndexOf(')', endBracket + 1))
            {
                findEndBracketsIndexes.Add(endBracket);
            }

            // Only the counts are compared, not the order. Unequal counts, such as in "(a:=1),
            // (b:=2", give a SimpleValue of the original value.
            if (findStartBracketsIndexes.Count() == findEndBracketsIndexes.Count())
            {
                AddStringToArrayStringList(arrayStringList, findStartBracketsIndexes, findEndBracketsIndexes, stringValue);
            }
            else
            {
                isErrorParse = false;
                convertValue = (new SimpleValue() { Value = value });
                return convertValue;
            }

            var list = new List<string>();
            // Each entry here is either a bare bracketed group or one copy of an expanded "n(...)"
            // group.
            RemoveBrackets(arrayStringList, list);

            return SetDerivedTypeArrayValue(convertValue, list, value);
        }

        /// <summary>
        /// Parses a list of plain items into SimpleValue entries in the ArrayValue, expanding
        /// repeat forms such as 3(7). It returns a SimpleValue of the original value only when
        /// every item was dropped.
        /// </summary>
        private static BaseInitialValue AddArrayValue(string stringValue, BaseInitialValue convertValue, string value)
        {
            // Splits on commas that have an even number of double quotes after them, so commas
            // inside quotes stay put: `1, "a,b", 3` gives ["1", "\"a,b\"", "3"]. Each part is
            // trimmed.
            var list = Regex.Split(stringValue, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").ToList().Select(x => x.Trim()).ToList();
            var arrayStringList = new List<string>();

            foreach (var item in list)
            {
                // "3(7)" gives countStart "3" and stringSubString "7", so "7" is added three
                // times. An item whose count is not a positive int, or whose brackets are empty,
                // such as "0(7)" or "3()", is dropped.
                if (Regex.Match(item, @"^[0-9]+\(").Success && item.EndsWith(")"))
                {
                    var countStart = item.Substring(0, item.IndexOf("("));
                    var stringSubString = item.Remove(item.Length - 1, 1).Substring(item.IndexOf("(") + 1);
                    int directDeclarationMultipleValue;
                    if (!string.IsNullOrEmpty(stringSubString) && int.TryParse(countStart, out directDeclarationMultipleValue) && directDeclarationMultipleValue > 0)
                    {
                        for (int i = 0; i < directDeclarationMultipleValue; i++)
                        {
                            arrayStringList.Add(stringSubString);
                        }
                    }
                }
                else
                {
                    arrayStringList.Add(item);
                }
            }

            string[] stringList = arrayStringList.ToArray();
            // An empty list here means every item was dropped, e.g. "[0(7)]", and the else branch
            // then returns a SimpleValue of the original text.
            if (stringList.Length >= 1)
            {
                for (int i = 0; i < stringList.Length; i++)
                {
                    string value1 = stringList[i];
                    // Matches an item that still has brackets: an optional sign, an optional
                    // count, and one value in parentheses, e.g. "(7)" or "+2(7)". Plain counted
                    // items were already expanded above. The value inside can be an integer, a
                    // decimal, letters, or one of the NumericPattern alternatives.
                    if (Regex.Match(value1, @"^([+-])?([0-9]+)?\(([0-9]+|[0-9]+\.[0-9]+|[A-Za-z]+|" + NumericPattern.BinaryRegex + "|" + NumericPattern.OctalRegex + "|" + NumericPattern.HexadecimalRegex + "|" + NumericPattern.RealRegex + @")\)$").Success)
                    {
                        var splitalValues = value1.Split(new char[] { '(', ')' });
                        var count = 0;

                        // An empty prefix means one copy. Otherwise the prefix is parsed as the
                        // count, so "+2" gives 2 and "-2" gives no copies.
                        if (string.IsNullOrEmpty(splitalValues[0]))
                        {
                            count = 1;
                        }
                        else
                        {
                            count = int.Parse(splitalValues[0]);
                        }

                        for (int j = 0; j < count; j++)
                        {
                            // splitalValues[1] is the text between the brackets, so the stored
                            // value has no parentheses.
                            BaseInitialValue getInitialValue = (new SimpleValue() { Value = splitalValues[1] });
                            (convertValue as ArrayValue).AddArrayValue(getInitialValue);
                        }
                    }
                    else if (Regex.Match(stringList[i], @"^([+-])?([0-9]+|[0-9]+\.[0-9]+|[A-Za-z]+|" + NumericPattern.BinaryRegex + "|" + NumericPattern.OctalRegex + "|" + NumericPattern.HexadecimalRegex + "|" + NumericPattern.RealRegex + ")$").Success)
                    {
                        // A scalar item is stored as written, keeping any sign, e.g. "-5".
                        BaseInitialValue getInitialValue = (new SimpleValue() { Value = stringList[i] });
                        (convertValue as ArrayValue).AddArrayValue(getInitialValue);
                    }
                    else if (Regex.Match(stringList[i], @"^[A-Za-z]+(_)?[0-9]?[A-Za-z]?\.[A-Za-z]+(_)?[0-9]?[A-Za-z]?$").Success)
                    {
                        // A dotted name pair such as Obj.Field is stored unchanged.
                        BaseInitialValue getInitialValue = (new SimpleValue() { Value = stringList[i] });
                        (convertValue as ArrayValue).AddArrayValue(getInitialValue);
                    }
                    else if (Regex.Match(stringList[i], @"^[0-9]+\(([A-Za-z]+(_)?[0-9]?[A-Za-z]?\.[A-Za-z]+(_)?[0-9]?[A-Za-z]?)").Success)
                    {
                        // Reached by items that still begin with digits and '(' after the
                        // expansion step, which happens when the item does not end with ')'. The
                        // leading part is parsed as the number of copies.
                        var splitalValues = stringList[i].Split(new char[] { '(', ')' });
                        int count = int.Parse(splitalValues.First());

                        string value2 = string.Empty;
                        value2 = stringList[i];
                        if (count > 9)
                        {
                            value2 = value2.Remove(0, count + 1);
                            value2 = value2.Remove(value2.Length - 1);
                        }
                        else
                        {
                            value2 = value2.Remove(0, count);
                            value2 = value2.Remove(value2.Length - 1);
                        }

                        var arrayList = new List<string>();
                        for (int j = 0; j < count; j++)
                        {
                            arrayList.Add(value2);
                        }

                        foreach (var item in arrayList)
                        {
                            BaseInitialValue getInitialValue = (new SimpleValue() { Value = item });
                            (convertValue as ArrayValue).AddArrayValue(getInitialValue);
                        }
                    }
                    else if (stringList[i].StartsWith("\"") && stringList[i].EndsWith("\"") && Regex.Match(stringList[i], ".+").Success)
                    {
                        // A quoted string is stored with its quotes.
                        BaseInitialValue getInitialValue = (new SimpleValue() { Value = stringList[i] });
                        (convertValue as ArrayValue).AddArrayValue(getInitialValue);
                    }
                    else
                    {
                        // Any other item is still stored as written, so an unrecognised item does
                        // not make the array fall back to a SimpleValue.
                        BaseInitialValue getInitialValue = (new SimpleValue() { Value = stringList[i] });
                        (convertValue as ArrayValue).AddArrayValue(getInitialValue);
                    }
                }

                return convertValue;
            }
            else
            {
                convertValue = (new SimpleValue() { Value = value });
                return convertValue;
            }
        }

        private static BaseInitialValue SetStructValue(string value)
        {
            // TryGetStructValue returns false for text that is not wrapped in parentheses or that
            // has a bad member, and the original text is then kept as a SimpleValue.
            if (TryGetStructValue(value, out StructValue convertValue))
            {
                return convertValue;
            }
            else
            {
                return (new SimpleValue() { Value = value });
            };

        }

        /// <summary>
        /// Tries the get struct value.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <param name="structValue">The structure value.</param>
        /// <returns></returns>
        public static bool TryGetStructValue(string inputString, out StructValue structValue)
        {
            // structValue stays null, and the method returns false, unless the trimmed input
            // starts with '(' and ends with ')'.
            structValue = null;
            string splitPattern = ":=";
            inputString = inputString.Trim();
            //checks if there is a star and end bracket in input
            if (inputString.StartsWith("(") && inputString.EndsWith(")"))
            {
                inputString = inputString.Remove(inputString.Length - 1, 1); //Removes the trialing bracket
                inputString = inputString.Remove(0, 1); //Removes the leading bracket
                //splits all the strings inside that string array
                structValue = new StructValue();
                // The split cuts at every comma, including commas inside nested brackets, arrays
                // or quotes. The loops below rejoin those pieces.
                var stringArray = inputString.Split(',');

                // Index of the last piece already used by a member. Pieces at or before it were
                // joined into an earlier member and are skipped.
                int iteratorPosition = -1;
                for (int iterator = 0; iterator < stringArray.Count(); iterator++)
                {

                    if (iterator > iteratorPosition)
                    {
                        //Checks the count of assignment in that split string
                        var countAssignment = Regex.Matches(stringArray[iterator], splitPattern);

                        //if the count of assignment is zero for the string, it is an invalid one
                        if (countAssignment.Count <= 0)
                        {
                            // A piece with no ":=" makes the whole struct invalid. E.g. in "(a:=1,
                            // 2)" the piece " 2" fails, and "()" fails because its single piece is
                            // empty.
                            structValue = null;
                            return false;
                        }
                        //If the count of assignment is equal to 1, its a non derived string
                        else if (countAssignment.Count == 1)
                        {
                            //it splits the string with new line based on assignment operator
                            var assignmentSplit = Regex.Split(stringArray[iterator], splitPattern)?.ToList()?.Select(x => x.Trim());

                            //if the split string count is two it forms a variable assignment
                            if (assignmentSplit != null && assignmentSplit.Count() == 2)
                            {
                                //gets the variable
                                string varName = assignmentSplit.ElementAtOrDefault(0);
                                //gets the value (eg: "arXScaleRobot_1" (String23(BaseInitialValue) value is arXScaleRobot_1 (stringvalue)
                                string value = assignmentSplit.ElementAtOrDefault(1);
                                //checks if the variable name is valid or its an empty string
                                if (!Helper.ValidationNameHelper.IsValidVarNameCheck(varName) || string.IsNullOrEmpty(value))
                                {
                                    // The name must pass ValidationNameHelper.IsValidVarNameCheck
                                    // and the value must not be empty, so "(a:=)" fails.
                                    structValue = null;
                                    return false;
                                }
                                //Check is the value is derived type
                                else if (value.StartsWith("("))
                                {
                                    // A value starting with '(' that has only this one ":=" cannot
                                    // be a nested struct, because a nested struct's members need
                                    // their own ":=". E.g. "(x:=(1))" fails.
                                    structValue = null;
                                    return false;
                                }
                                //Checks if the value has any array start or end bracket, that is a derived string
                                else if (value.StartsWith("["))
                                {
                                    // An array value is rebuilt by joining pieces with commas
                                    // until one ends with ']'. E.g. "(a:=[1,2],b:=3)" gives pieces
                                    // "a:=[1", "2]" and "b:=3"; the first two rejoin as
                                    // "a:=[1,2]", and the piece "2]" is then skipped.
                                    var arrayValue = string.Empty;
                                    //Concatenate the string values which are split using comma and are used for array
                                    for (int i = iterator; i < stringArray.Count(); i++)
                                    {
                                        if (!string.IsNullOrEmpty(arrayValue))
                                        {
                                            arrayValue += ",";
                                        }

                                        arrayValue += stringArray[i];
                                        if (stringArray[i].Trim().EndsWith("]"))
                                        {
                                            //Increments the fixed position to the last found array value found string
                                            iteratorPosition = i;
                                            break;
                                        }
                                    }

                                    //Gets the count of assignment operatore in a split string
                                    countAssignment = Regex.Matches(arrayValue, splitPattern);
                                    //Check if that count equals one
                                    if (countAssignment?.Count == 1)
                                    {
                                        // The array text after ":=" goes through SetArrayValue, so
                                        // the member becomes an ArrayValue, or a SimpleValue if it
                                        // holds nested brackets.
                                        assignmentSplit = Regex.Split(arrayValue, splitPattern);
                                        //Checks for the possible two values in the assignment split, the first being the variable and second being the value
                                        if (assignmentSplit.Count() == 2)
                                        {
                                            //Creates the struct member value with the variable name
                                            var structMemberValue = new StructMemberValue(assignmentSplit.ElementAtOrDefault(0).Trim());
                                            //Sets the member value to a array value 
                                            structMemberValue.MemberValue = SetArrayValue(assignmentSplit.ElementAtOrDefault(1).Trim());
                                            //Adds the struct member value to the struct value 
                                            structValue.AddStructMemberValue(structMemberValue);
                                        }
                                    }
                                }
                                //Check if the value has Local string start and end bracket, that is a Local string
                                else if (value.StartsWith("\""))
                                {
                                    // A quoted value is rejoined the same way until a piece ends
                                    // with '"'. E.g. (a:="x,y",b:=2) becomes the member a with
                                    // value "x,y", and the piece y" is skipped.
                                    var arrayValue = string.Empty;
                                    //Concatenate the string values which are split using comma and are used for Local string value
                                    for (int i = iterator; i < stringArray.Count(); i++)
                                    {

                                        if (!string.IsNullOrEmpty(arrayValue))
                                        {
                                            arrayValue += ",";
                                        }

                                        arrayValue += stringArray[i];
                                        if (stringArray[i].Trim().EndsWith("\""))
                                        {
                                            //Increments the fixed position to the last found Local string value found string
                                            iteratorPosition = i;
                                            break;
                                        }
                                    }

                                    //Gets the count of assignment operatore in a split string
                                    countAssignment = Regex.Matches(arrayValue, splitPattern);
                                    //Check if that count equals one
                                    if (countAssignment?.Count == 1)
                                    {
                                        assignmentSplit = Regex.Split(arrayValue, splitPattern);
                                        //Checks for the possible two values in the assignment split, the first being the variable and second being the value
                                        if (assignmentSplit.Count() == 2)
                                        {
                                            //Creates the struct member value with the variable name
                                            var structMemberValue = new StructMemberValue(varName);
                                            // The value keeps its surrounding quotes.
                                            structMemberValue.MemberValue = new SimpleValue() { Value = assignmentSplit.ElementAtOrDefault(1).Trim() };
                                            structValue.AddStructMemberValue(structMemberValue);
                                        }
                                    }
                                }
                                //Checks for non derived type names, which contains just one assignment, and does not contain any brackets in it
                                else if (Regex.Matches(value, @"\s").Count == 0 && Regex.Matches(value, @"\(").Count == 0 && Regex.Matches(value, @"\)").Count == 0)
                                {
                                    //adds the struct member value, with the variable name and its value
                                    var structMemberValue = new StructMemberValue(varName) { MemberValue = new SimpleValue() { Value = value } };
                                    // A plain value has no whitespace and no brackets, e.g. "5" or
                                    // "Obj.Field".
                                    structValue.AddStructMemberValue(structMemberValue);
                                    iteratorPosition = iterator;
                                }

                                else
                                {
                                    // Any other single-assignment value fails the whole struct,
                                    // e.g. "a:=1 2" with an inner space.
                                    structValue = null;
                                    return false;
                                }
                            }

                        }
                        else if (countAssignment.Count > 1)
                        {
                            // More than one ":=" in a piece means a nested struct begins here,
                            // e.g. "a:=(b:=1" from "(a:=(b:=1,c:=2))".
                            var assignmentSplit = Regex.Split(stringArray[iterator], splitPattern).ToList();
                            //if the more than one assignment is present in a split string, means its a complex derived combination and needs to be checked for every derived string
                            var checkStartBracket = 0;
                            var checkEndBracket = 0;
                            string concatDerivedTypeString = string.Empty;
                            // Pieces are rejoined while running totals of '(' and ')' are kept.
                            // Joining stops at the first piece where the totals are equal.
                            for (int i = iterator; i < stringArray.Count(); i++)
                            {
                                if (!string.IsNullOrEmpty(concatDerivedTypeString))
                                {
                                    concatDerivedTypeString += ",";
                                }

                                concatDerivedTypeString += stringArray[i];
                                //finds the total number of open bracket in a string
                                var countStartBracket = Regex.Matches(stringArray[i], @"\(");
                                //finds the total number of close bracket in a string
                                var countEndBracket = Regex.Matches(stringArray[i], @"\)");
                                checkStartBracket += countStartBracket.Count;
                                checkEndBracket += countEndBracket.Count;
                                //If they are equal, that means string may be derived
                                if (checkStartBracket == checkEndBracket)
                                {
                                    //Check if that derived string ends with closed bracket
                                    if (concatDerivedTypeString.Trim().EndsWith(")"))
                                    {
                                        //Increments the fixed position to the last found closed bracket string
                                        iteratorPosition = i;
                                        break;
                                    }
                                    else
                                    {
                                        // The totals can be equal without the text ending in ')'.
                                        // E.g. "a:=b:=1" has no brackets at all, so it is balanced
                                        // at once and fails.
                                        structValue = null;
                                        return false;
                                    }
                                }
                            }

                            concatDerivedTypeString = concatDerivedTypeString.Trim();
                            // The first ":=" separates the name from the nested text.
                            // "a:=(b:=1,c:=2)" gives the name "a" and the text "(b:=1,c:=2)",
                            // which is parsed by the recursive call.
                            var equalPosition = concatDerivedTypeString.Trim().IndexOf(splitPattern);
                            //Gets the variable
                            var varName = concatDerivedTypeString.Substring(0, equalPosition).Trim();
                            //Gets the string after removing that variable, i.e the value
                            concatDerivedTypeString = concatDerivedTypeString.Substring(equalPosition + splitPattern.Length).Trim();
                            //If the variable name is not empty, sets the struct value recursively, with the string
                            if (!string.IsNullOrWhiteSpace(varName) && TryGetStructValue(concatDerivedTypeString, out StructValue tempStructValue))
                            {
                                // The nested StructValue from the recursive call becomes this
                                // member's value.
                                structValue.AddStructMemberValue(new StructMemberValue(varName) { MemberValue = tempStructValue });
                            }
                            else
                            {
                                // A failure at any depth fails the whole struct, so SetStructValue
                                // falls back to a SimpleValue of the full text.
                                structValue = null;
                                return false;
                            }
                        }
                    }
                }

            }
            // True only when the input was wrapped in parentheses and no member failed.
            return structValue != null;

        }

        private static BaseInitialValue SetArrayValue(string value)
        {
            BaseInitialValue convertValue;
            // Removes the outer '[' and ']' that SetInitialValue has already checked.
            var stringValue = RemoveSquareBracketsAtStartAndEnd(value);
            // Nested arrays are not parsed: "[[1,2],[3]]" stays a SimpleValue of the full text.
            if (ExistSquareBrackets(stringValue))
            {
                convertValue = (new SimpleValue() { Value = value });
                return convertValue;
            }
            else
            {
                convertValue = (new ArrayValue());
                // "[]" gives an empty ArrayValue with no items.
                if (string.IsNullOrEmpty(stringValue))
                {
                    return convertValue;
                }
                // The list is treated as structs when the inner text is wrapped in parentheses,
                // e.g. "(a:=1), (b:=2)", or when it starts with a count and '(' and contains ":=",
                // e.g. "2(a:=1)". Anything else, such as "1, 2(5), x", goes to the plain-item
                // parser.
                if (HasBracketsAtStartAndEnd(stringValue) || (Regex.Match(stringValue, @"^[0-9]+\(").Success && stringValue.Contains(":=")))
                {
                    return AddDerivedTypeArrayValue(convertValue, stringValue, value);

                }
                else
                {
                    return AddArrayValue(stringValue, convertValue, value);
                }
            }
        }
    }
}
