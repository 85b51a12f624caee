/*
 * Finds the innermost array-style bracket pair around the caret, such as the [i] in arr[i], and
 * returns its opening and closing indexes, or (0, 0) when no pair applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace PelreLin.DranoVel.Programming.Utility.Function
{
    public class CheckSelectedTextUtility
    {
        /// <summary>
        /// 檢查當前選取的文字是否在中括號之間
        /// </summary>
        /// <param name="text">檢視範圍全文字</param>
        /// <param name="selectedText">選取文字</param>
        /// <param name="caretPosition">當前游標位置</param>
        /// <returns></returns>
        public static (int selectionStart, int selectionLength) CheckArraySelectedText(string text, string selectedText, int caretPosition)
        {
            // The search runs only when the text has at least one '[', an equal number of ']', and
            // a selection that is not blank. The selection's content is not otherwise used.
            int countOpenBracket = text.Count(x => x == '[');
            int countCloseBracket = text.Count(x => x == ']');
            int selectionStart = 0;
            int selectionLength = 0;
            if (countOpenBracket > 0 && countCloseBracket > 0 && countOpenBracket == countCloseBracket && !string.IsNullOrWhiteSpace(selectedText))
            {
                //檢視兩括號
                Stack<int> stack = new Stack<int>();
                //記錄每一對括號的起始以及結束位置
                List<(int start, int end)> bracketPairs = new List<(int, int)>();

                //把括號成對的起始與結束位置記錄下來
                for (int i = 0; i < text.Length; i++)
                {
                    // A stack pairs each ']' with the most recent unmatched '['. A ']' with
                    // nothing open is ignored.
                    if (text[i] == '[')
                    {
                        stack.Push(i);
                    }
                    else if (text[i] == ']' && stack.Count > 0)
                    {
                        int start = stack.Pop();
                        bracketPairs.Add((start, i));
                    }
                }

                // 依區間由大到小檢查，最後符合者（最內層）為準
                foreach ((int o, int e) pair in bracketPairs.OrderByDescending(pair => Math.Abs(pair.end - pair.start)).ToList())
                {
                    // Pairs are visited from widest to narrowest, and each qualifying pair
                    // overwrites the result, so the narrowest one wins. For "a[b[1]]" with caret
                    // 5, (1,6) is stored first and then (3,5), giving (3, 5).
                    int openPosition = pair.o;
                    int closePosition = pair.e;

                    // 如果caret 在 openPosition(不含) ~ closePosition(含)之間
                    if (openPosition < caretPosition && caretPosition <= closePosition)
                    {
                        // 檢查`[`前面是否為字母或數字
                        if (openPosition - 1 >= 0 && char.IsLetterOrDigit(text[openPosition - 1]))
                        {
                            selectionStart = openPosition;
                            // The second value holds the closing bracket's index, not a count of
                            // characters.
                            selectionLength = closePosition;
                        }
                    }
                }
            }

            return (selectionStart, selectionLength);
        }

    }
}
