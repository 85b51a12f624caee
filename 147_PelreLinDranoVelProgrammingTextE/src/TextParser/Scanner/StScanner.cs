/*
 * Tokenizes structured text for a DUT with the same two-pass scheme as DutScanner. Keyword hits
 * from each DutTokenType pattern come first. The text between keywords is then classified by
 * DutPatternFactory, with the neighbouring keyword types as context. It differs in its word
 * pattern, \b\S+\b, which trims non-word characters at both ends of a run. Its validity test
 * relies on the returned pattern alone, without an ASCII character restriction. Items are returned
 * in offset order, each carrying a validity flag.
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
    public class StScanner : TextScannerBase, ITextScanner
    {
        protected DutManager dutManager;
        /// <summary>
        /// Its Name is checked against words classified as existing DUT types. It stays null with
        /// the one-argument constructor, so that check is skipped.
        /// </summary>
        protected DataType dut;
        /// <summary>
        /// Only forwarded to the pattern factory; null with the one-argument constructor.
        /// </summary>
        private IEnumerable<BaseType> baseTypeList;

        /// <summary>
        /// 要解析的ST
        /// </summary>
        public DataType DUT { get { return dut; } set { dut = value; } }

        public StScanner(DutManager dutManager)
        {
            this.dutManager = dutManager;
        }

        public StScanner(DutManager dutManager, DataType dut, IEnumerable<BaseType> baseTypeList):this(dutManager)
        {
            this.dut = dut;
            this.baseTypeList = baseTypeList;

        }

        /// <summary>
        /// MatchCollect版解析傳入的文字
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


            // Keyword pass: every type whose word is not NOT_KEYWORD contributes all
            // case-insensitive hits of its pattern, in Enum.GetValues order.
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
                        // Rejects a hit whose start lies inside an earlier keyword's span.
                        // Example: with a keyword at 12 of length 5, hits at 12 to 16 are rejected
                        // and a hit at 17 is accepted.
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
                            // Keyword items are always created valid, and their length is taken
                            // from the keyword word, not from the matched text.
                            tokenList.Add(indexOfKeyword, new DutParsingItem((byte)tokenValueType, enumWord, indexOfKeyword, keywordLength, true));
                        }
                    }
                }
            }

            // Because Keys reflects later additions to tokenList, keyIndex is no longer a
            // keyword-only list once words are added in the gap pass.
            IList<int> keyIndex = tokenList.Keys; //依較方便的方向排序
            SortedList<int, int> tokenRemainedRange = new SortedList<int, int>();

            // Gap i runs from the end of keyword i - 1 to the start of keyword i, with the text
            // start and end as outer bounds. Example: one keyword at 5 of length 3 in 20
            // characters gives gaps (0,5) and (8,12).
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
                        // No keywords at all yields one gap over the entire text, or length 0 for
                        // null text.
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

            // Taken before any word is added, so the neighbour lookups below always see the
            // keyword list as it stood after the first pass.
            SortedList<int, IParsingItem> remainedTokenList = CloneTokenList(tokenList);
            IList<int> index = remainedTokenList.Keys;
            IList<int> startIndexOfRemainedText = tokenRemainedRange.Keys;

            for (int i = 0; i < tokenRemainedRange.Count; i++)
            {
                bool isValid = true;
                bool isSuccessed = true;
                bool isDoneRun = true;

                // A run must start and end at a word boundary, so surrounding punctuation is
                // dropped. In the gap '(abc)' the match is 'abc' at index 1, and a gap holding
                // only ';' gives no match and no item.
                enumPattern = @"\b\S+\b";
                byte tokenType = 0;

                /// 存取目前正在解析的tokenList的type
                byte preTokenType = i == 0 ? (byte)DutTokenType.NOTHING : remainedTokenList[index[i - 1]].TokenType;
                // Gap 0 and the last gap each lack one neighbouring keyword, and NOTHING is passed
                // for that side.
                byte nextTokenType = i == tokenRemainedRange.Count - 1 ? (byte)DutTokenType.NOTHING : remainedTokenList[index[i]].TokenType;
                
                tokenValue = startIndexOfRemainedText[i];
                string tokenString = maskedString.Substring(tokenValue.Value, tokenRemainedRange[startIndexOfRemainedText[i]]);

                // 'a;b' is one match because it starts and ends on word characters, while 'a b' is
                // two and sends the gap to the invalid branch.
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
                            // Returns the regex for the word and, through ref, its token type and
                            // whether classification succeeded, based on both neighbour types and
                            // the given type sources.
                            enumPattern = PatternFactory.DutPatternFactory.GetPatternByContext(preTokenType, nextTokenType, ref isSuccessed, ref tokenType, m.Value, dutManager , baseTypeList);

                            #endregion

                            #region  / * Name definition conflict check, e.g. Def Name INT :=1 * /
                            if (tokenType == (byte)DutTokenType.BASIC_EXISTED_DUT_TYPE ||
                                tokenType == (byte)DutTokenType.ARRAY_EXISTED_DUT_TYPE)
                            {
                                // Using the DUT's own name where an existing DUT type is expected
                                // is rejected; the comparison is ordinal and case-sensitive.
                                if (isSuccessed && dut != null && dut.Name.Equals(m.Value))
                                {
                                    isSuccessed = false;
                                } 
                            }
                            #endregion

                            #region / * Deal with special pattern * /
                            // Locates the preceding keyword in the growing tokenList and reads the
                            // item right before it, which may be a word from an earlier gap.
                            // PropertyEnumCase, EnumStructValue and INITIAL_VALUE there each
                            // switch to their own pattern.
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
                                // Validity rests only on the factory's pattern, tested unanchored.
                                // There is no extra check on characters outside ASCII letters,
                                // digits and underscore, so a word with other characters can still
                                // be valid.
                                if (!Regex.Match(m.Value, enumPattern, RegexOptions.IgnoreCase).Success)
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

                            // Because \b\S+\b can skip leading punctuation, m.Index may be
                            // non-zero with no whitespace at all, as in the '(abc)' example.
                            tokenList.Add(tokenValue.Value + m.Index, new DutParsingItem(tokenType, m.Value, tokenValue + m.Index, m.Length, isValid));
                        }
                    }
                }
                else if (mc.Count > 1) //embedded pattern
                {
                    // Multiple runs become one INVALID item holding the entire gap text, keyed at
                    // the gap start.
                    isValid = false;
                    tokenType = (byte)DutTokenType.INVALID;
                    tokenList.Add(tokenValue.Value, new DutParsingItem(tokenType, tokenString, tokenValue, tokenString?.Length, isValid));
                }

            }

            List<IParsingItem> returnValue = new List<IParsingItem>();

            // The returned list follows the sorted keys, so items are ordered by offset.
            returnValue.AddRange(tokenList.Values);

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
                // Each clone is stored under the original key, so the snapshot keeps the same
                // offsets as tokenList.
                clone.Add(keyIndex[i], _tokenList[i].Clone());
            }
            return clone;
        }
    }
}
