/*
 * Splits a DUT's source text into parsing items in two passes over the string returned by
 * MaskComments. The first pass runs each DutTokenType keyword pattern from the base class and
 * records keyword hits keyed by start offset, dropping hits that start inside one already
 * recorded. The second pass takes the text between consecutive keywords and classifies a single
 * non-whitespace run in each gap through DutPatternFactory, using the keyword types on either side
 * as context. A snapshot of the keyword list keeps those neighbours fixed while word items are
 * added to the live list. The result holds keywords and words in offset order, each flagged valid
 * or not.
 */
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.PatternFactory;

using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.Scanner
{
    public class DutScanner : TextScannerBase, ITextScanner
    {
        protected DutManager dutManager;
        /// <summary>
        /// The DUT being scanned, whose Name is compared with words classified as existing DUT
        /// types. It is null after the one-argument constructor, which turns that check off.
        /// </summary>
        protected DataType dut;
        /// <summary>
        /// Handed unchanged to GetPatternByContext for every word; null after the one-argument
        /// constructor.
        /// </summary>
        private IEnumerable<BaseType> baseTypeList;

        /// <summary>
        /// 要解析的DUT
        /// </summary>
        public DataType DUT { get { return dut; } set { dut = value; } }

        public DutScanner(DutManager dutManager)
        {
            this.dutManager = dutManager;
        }

        public DutScanner(DutManager dutManager, DataType dut, IEnumerable<BaseType> baseTypeList):this(dutManager)
        {
            this.dut = dut;
            this.baseTypeList = baseTypeList;

        }

        /// <summary>
        /// 解析傳入的文字
        /// </summary>
        /// <param name="text">即將輸入的文字，傳入前stm中所有空白字串都會置換成NONEBREAKINGSPACE</param>
        /// <returns></returns>
        public List<IParsingItem> Scan(string text)
        {
            //以起始index為主
            //tokenList[0] = {DutParsingItem}，存的是關鍵字DUT、END_DUT及Data Transfer Flag屬性等
            SortedList<int, IParsingItem> tokenList = new SortedList<int, IParsingItem>();
            string enumWord;
            string enumPattern;
            int indexOfKeyword;
            int keywordLength;

            bool isConflicted = false;
            int? tokenValue;
            int? conflictedTokenValue;

            //masked 斜線註解
            string maskedString = this.MaskComments(text);


            // First pass: each keyword regex runs case-insensitively over the whole masked text,
            // in the order Enum.GetValues returns, so a type visited earlier claims a spot before
            // later types can.
            foreach (DutTokenType tokenValueType in Enum.GetValues(typeof(DutTokenType)))
            {
                enumWord = this.GetTokenString(tokenValueType);
                enumPattern = this.GetPatternString(tokenValueType);

                if (enumWord != "NOT_KEYWORD")
                {
                    //RegularExpressions

                    keywordLength = enumWord.Length;

                    Regex rxNoneSemicolon = new Regex(enumPattern, RegexOptions.IgnoreCase);

                    foreach (Match mNoneSemicolon in rxNoneSemicolon.Matches(maskedString))
                    {
                        isConflicted = false;
                        indexOfKeyword = mNoneSemicolon.Index;
                        // A hit is dropped when its start lies in a recorded span from key to key
                        // + Length - 1. Example: a keyword stored at 40 with length 10 covers 40
                        // to 49, so a later hit at 44 is dropped and one at 50 is kept. Only the
                        // start is tested, so a hit at 38 is kept even if it runs past 40.
                        foreach (var token in tokenList)
                        {
                            tokenValue = token.Key;
                            conflictedTokenValue = tokenValue + token.Value?.Length;
                            //不同keyword的兩個pattern有機會處理到相同字 
                            //i.e. 若是EndFunctionBlock 則會被FunctionBlock也處理。
                            if (indexOfKeyword >= tokenValue && indexOfKeyword < conflictedTokenValue)
                            {
                                isConflicted = true;
                                break;
                            }
                        }

                        if (!isConflicted)
                        {
                            // The stored length is the keyword word's length rather than the
                            // match's length, and the gap bounds below are computed from it.
                            tokenList.Add(indexOfKeyword, new DutParsingItem((byte)tokenValueType, enumWord, indexOfKeyword, keywordLength, true));
                        }
                    }

                }
            }

            // SortedList.Keys is a live view, so keyIndex also sees word items added later in the
            // second pass. The gap loop below finishes before any are added.
            IList<int> keyIndex = tokenList.Keys; //依較方便的方向排序
            SortedList<int, int> tokenRemainedRange = new SortedList<int, int>();

            // Builds Count + 1 gaps keyed by start: before the first keyword, between each pair,
            // and after the last. Example: keywords at 0 (length 4) and 9 (length 6) in 30
            // characters give gaps (0,0), (4,5) and (15,15). Adjacent keywords give a zero-length
            // gap.
            for (int counter = 0; counter <= tokenList.Count; counter++)
            {
                int tokenListStartIndex;
                int tokenListLength;

                if (counter == 0)
                {
                    tokenListStartIndex = counter;
                    if (tokenList.Count > 0)
                    {
                        tokenListLength = tokenList[keyIndex[counter]].Offset.Value;
                    }
                    else
                    {
                        // With no keywords, the single gap covers the whole input, and a null text
                        // gives length 0.
                        tokenListLength = text?.Length ?? 0;
                    }
                }
                else if (counter == tokenList.Count)
                {
                    tokenListStartIndex = tokenList[keyIndex[counter - 1]].Offset.Value + tokenList[keyIndex[counter - 1]].Length.Value;
                    tokenListLength = maskedString.Length - tokenListStartIndex;
                }
                else
                {
                    tokenListStartIndex = tokenList[keyIndex[counter - 1]].Offset.Value + tokenList[keyIndex[counter - 1]].Length.Value;
                    tokenListLength = tokenList[keyIndex[counter]].Offset.Value - tokenListStartIndex;
                }

                tokenRemainedRange.Add(tokenListStartIndex, tokenListLength);
            }

            // The snapshot holds only keywords and does not grow. index[i - 1] and index[i]
            // therefore stay the keywords around gap i while tokenList gains word items.
            SortedList<int, IParsingItem> remainedTokenList = CloneTokenList(tokenList);
            IList<int> index = remainedTokenList.Keys;
            IList<int> startIndexOfRemainedText = tokenRemainedRange.Keys;

            for (int i = 0; i < tokenRemainedRange.Count; i++)
            {
                bool isValid = true;
                bool isSuccessed = true;
                bool isDoneRun = true;

                enumPattern = @"\S+";
                byte tokenType = 0;

                /// 存取目前正在解析的tokenList的type
                byte preTokenType = i == 0 ? (byte)DutTokenType.NOTHING : remainedTokenList[index[i - 1]].TokenType;
                // The first gap has no keyword before it and the last has none after it, so
                // NOTHING is used for that side. With keyword count + 1 gaps, index[i] exists for
                // every other gap.
                byte nextTokenType = i == tokenRemainedRange.Count - 1 ? (byte)DutTokenType.NOTHING : remainedTokenList[index[i]].TokenType;

                tokenValue = startIndexOfRemainedText[i];
                string tokenString = maskedString.Substring(tokenValue.Value, tokenRemainedRange[startIndexOfRemainedText[i]]);

                // Counts runs of non-whitespace in the gap: none adds nothing, one is classified
                // as a single word, and more than one marks the whole gap invalid.
                MatchCollection mc = Regex.Matches(tokenString, enumPattern);

                if (mc.Count == 1) //一般狀況
                {
                    foreach (Match m in mc)
                    {
                        //判斷value為空但isSuccessed為true的狀況 ，假如'['和')'貼在一起,第二次傳進的Value將為空值即Substring(i-1, i-1)、 Substring(i+1, i)
                        if (isDoneRun)
                        {
                            isDoneRun = false;
                            #region / * Context - aware pattern * /
                            // The factory sets tokenType and isSuccessed through ref and returns
                            // the regex the word must satisfy. It uses the keyword types on both
                            // sides, the manager and the base type list.
                            enumPattern = PatternFactory.DutPatternFactory.GetPatternByContext(preTokenType, nextTokenType, ref isSuccessed, ref tokenType, m.Value, dutManager, baseTypeList);

                            #endregion

                            #region  / * Name definition conflict check, e.g. Def Name INT :=1 * /
                            if (tokenType == (byte)DutTokenType.BASIC_EXISTED_DUT_TYPE || tokenType == (byte)DutTokenType.ARRAY_EXISTED_DUT_TYPE)
                            {
                                // A word classified as an existing DUT type fails when it equals
                                // the scanned DUT's own name under an ordinal, case-sensitive
                                // comparison.
                                if (isSuccessed && dut != null && dut.Name.Equals(m.Value))
                                {
                                    isSuccessed = false;
                                }
                            }
                            #endregion

                            #region / * Deal with special pattern * /
                            // For this type, the pattern depends on the item just before the
                            // preceding keyword. It is found in the live tokenList, so it may be a
                            // word added from an earlier gap. That item's type selects the
                            // element-name, enum-value or upper-cased initial-value pattern; any
                            // other type keeps the factory's pattern.
                            if (tokenType == (byte)DutTokenType.DurNoneDuplicate)
                            {
                                int index1 = tokenList.IndexOfKey(index[i - 1]);
                                byte preTokenType2 = index1 - 1 >= 0 ? tokenList[keyIndex[index1 - 1]].TokenType : (byte)DutTokenType.NOTHING;

                                if (preTokenType2 == (byte)DutTokenType.PropertyEnumCase)
                                {
                                    enumPattern = PatternFactory.DutPatternFactory.ElementNamePattern(tokenList);
                                }
                                else if (preTokenType2 == (byte)DutTokenType.EnumStructValue)
                                {
                                    enumPattern = PatternFactory.DutPatternFactory.EnumValuePattern;
                                }
                                else if (preTokenType2 == (byte)DutTokenType.INITIAL_VALUE)
                                {
                                    enumPattern = PatternFactory.DutPatternFactory.InitialValuePattern(tokenList[keyIndex[index1 - 1]].Word.ToUpper());
                                }
                            }
                            #endregion


                            #region  / * Validity check * /
                            if (isSuccessed)
                            {
                                // Regex.Match is unanchored, so the word passes when the pattern
                                // matches anywhere in it unless the pattern anchors itself. The
                                // second test fails any character outside ASCII letters, digits
                                // and underscore, such as 'a-b'.
                                if (!Regex.Match(m.Value, enumPattern, RegexOptions.IgnoreCase).Success ||
                                    Regex.Match(m.Value, @"[^a-zA-Z0-9_]", RegexOptions.IgnoreCase).Success) //中文不會被檢查為valid
                                {
                                    isValid = false;
                                }
                            }
                            else
                            {
                                isValid = false;
                                tokenType = (byte)DutTokenType.INVALID;
                            }
                            #endregion

                            // The key is absolute: the gap start plus the match's index in the
                            // gap, which skips leading whitespace.
                            tokenList.Add(tokenValue.Value + m.Index, new DutParsingItem(tokenType, m.Value, tokenValue + m.Index, m.Length, isValid));
                        }
                    }
                }
                else if (mc.Count > 1) //embedded pattern
                {
                    // Example: a gap holding 'A B' has two runs, so one INVALID item spanning the
                    // whole gap text is added at the gap start.
                    isValid = false;
                    tokenType = (byte)DutTokenType.INVALID;
                    tokenList.Add(tokenValue.Value, new DutParsingItem(tokenType, tokenString, tokenValue, tokenString?.Length, isValid));
                }

            }

            List<IParsingItem> returnValue = new List<IParsingItem>();

            // Values come out in key order, so keywords and words are interleaved by offset.
            returnValue.AddRange( tokenList.Values);


            return returnValue;
        }

        /// <summary>
        /// 避免兩個scan間造成的影響
        /// </summary>
        /// <param name="tokenList"></param>
        /// <returns></returns>
        private SortedList<int, IParsingItem> CloneTokenList(SortedList<int, IParsingItem> tokenList)
        {
            SortedList<int, IParsingItem> clone = new SortedList<int, IParsingItem>(); ;
            IList<int> keyIndex = tokenList.Keys;
            IList<IParsingItem> _tokenList = tokenList.Values;

            //複製內容
            for (int i = 0; i < tokenList.Count; i++)
            {
                // Keys are kept as they are, and each item is stored as the result of its Clone
                // call.
                clone.Add(keyIndex[i], _tokenList[i].Clone());
            }
            return clone;
        }
    }
}
