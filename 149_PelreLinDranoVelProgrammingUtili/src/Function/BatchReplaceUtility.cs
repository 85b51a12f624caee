/*
 * Finds and replaces text inside an inline block's source, producing search results that carry
 * character offsets into that source. InlineSTCoreFindAll scans the text line by line with a regex
 * built from the find settings. InlineSTCoreReplaceAll first rewrites the whole text, either with
 * the single replacement value or through the batch pairs via GetBatchReplaceNewExpression, then
 * rescans the rewritten text to report where the results landed. Both report a match only when the
 * whole word around it passes FindReplaceUtils.HasMatchLookAt. Offsets come from running line
 * lengths plus a newline width detected once per text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;


namespace PelreLin.DranoVel.Programming.Utility.Function;

/// <summary>
/// 搜尋並取代
/// </summary>
public class BatchReplaceUtility
{

    #region Method(Core)

    /// <summary>
    /// 命名法新的表達方式
    /// </summary>
    /// <param name="expression"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    public static string GetBatchReplaceNewExpression(string expression, IFindReplaceInfo info)
    {
        //表達式須是有效的命名法
        if (VariableNameUtils.AnalysisVariableValidToken(expression, out VariableNameUtils varUtil))
        {
            // Each of the three parsed parts (UnmodifiedBody, EpWordStr, EpBitStr) is looked up
            // case-insensitively among the batch pairs. If a pair's first item matches, that
            // text's first occurrence in the running result is replaced by the pair's second item.
            // The lookups use the parts of the original expression, while the replacements build
            // up on afterExpression.
            string afterExpression = expression;
            // 表達式可能指到一開始命名法結構的任one地方，需個別確認並替換處理
            Tuple<string, string> matchBodyPair = info.BatchRegisterPairs
                .FirstOrDefault(x => x.Item1.Equals(varUtil.UnmodifiedBody, StringComparison.InvariantCultureIgnoreCase));
            if(matchBodyPair != null)
                afterExpression = VariableNameUtils.ReplaceFirstOccurString(afterExpression, matchBodyPair.Item1, matchBodyPair.Item2);

            Tuple<string, string> matchEpBody = info.BatchRegisterPairs
                .FirstOrDefault(x => x.Item1.Equals(varUtil.EpWordStr, StringComparison.InvariantCultureIgnoreCase));
            if(matchEpBody != null)
                afterExpression = VariableNameUtils.ReplaceFirstOccurString(afterExpression, matchEpBody.Item1, matchEpBody.Item2);

            Tuple<string, string> matchEpBit = info.BatchRegisterPairs
                .FirstOrDefault(x => x.Item1.Equals(varUtil.EpBitStr, StringComparison.InvariantCultureIgnoreCase));
            if(matchEpBit != null)
                afterExpression = VariableNameUtils.ReplaceFirstOccurString(afterExpression, matchEpBit.Item1, matchEpBit.Item2);

            // When no pair matches, the expression comes back unchanged, and the batch branch of
            // InlineSTCoreReplaceAll compares against that.
            return afterExpression;
        }
        else {
            //非有效的命名法，用廣泛性查詢的比對方式
            return expression;
        }
    }

    /// <summary>
    /// Returns one result for each regex match that passes the whole-word check, so a line with two
    /// qualifying matches gives two entries. Empty text or a missing find value gives an empty
    /// list.
    /// </summary>
    public static IEnumerable<IFindResultInfo> InlineSTCoreFindAll(IFindReplaceInfo info, string text, int mainLocation, Guid subLocation, int inineBlockSequenceNum)
    {
        List<ProgrammingFindResultInfo> rlResults = new List<ProgrammingFindResultInfo>();
        if (string.IsNullOrEmpty(info?.FindEditorValue))
            return rlResults;

        Regex regex = StringMatch.GetRegEx(info);

        //建立尋找結果
        if (!string.IsNullOrEmpty(text))
        {
            string strLineForsearchResult = UIFrameworkManager.LanguageManager.GetString("BOP_Line");
            string textLine;
            var locationStartLine = 0;
            var lineNumber = 1;
            using (StringReader sr = new StringReader(text))
            {
                // Line offsets assume every line ends with the terminator detected here. For
                // "ab\r\nx" the second line starts at 2 + 2 = 4.
                var newLineLength = text.Contains("\r\n") ? 2 : 1;//1-Unix系統OptionA ; 2-Windows系統OptionB
                while ((textLine = sr.ReadLine()) != null)
                {
                    foreach (Match match in regex.Matches(textLine))
                    {
                        // ReadLine strips the terminator, so match.Index is relative to the line
                        // and is shifted by the running line start to get the offset in the whole
                        // text.
                        var locationStart = locationStartLine + match.Index;
                        ProgramLocation progLocation = new ProgramLocation("", "", mainLocation, subLocation)
                        {
                            Position = Position.Program,
                            TextOffset = locationStart,
                            TextLength = match.Length
                        };
                        //結果為一行一筆
                        ProgrammingFindResultInfo result = new ProgrammingFindResultInfo($"{strLineForsearchResult} ({lineNumber}) ", textLine.Trim(), null, null);
                        result.ProgramLocation = progLocation;
                        result.ElementType = DranoVel.Programming.Utility.Debug.ElementType.InlineBlock;
                        result.BlockName = "EXECUTE " + inineBlockSequenceNum;
                        // The match is widened both ways up to the variable split characters, so
                        // the look-at check sees the full identifier rather than the matched
                        // fragment.
                        var curWholeWord = StringMatch.GetStringbyTwowardUntilStopChar(textLine, match.Index, StringMatch.SequentialVariableSplitChars);
                        if (FindReplaceUtils.HasMatchLookAt(info, curWholeWord))
                        {
                            rlResults.Add(result);
                        }
                    }
                    //next
                    lineNumber++;
                    locationStartLine += textLine.Length + newLineLength;
                }
            }
        }

        return rlResults;
    }


    /// <summary>
    /// afterText receives the rewritten text, or stays empty when the input is empty. The ref text
    /// is overwritten only when replaceTextImmediately is set and the rewrite changed something.
    /// </summary>
    public static IEnumerable<IFindResultInfo> InlineSTCoreReplaceAll(IFindReplaceInfo info, ref string text, int mainLocation, Guid subLocation, int inineBlockSequenceNum, bool replaceTextImmediately, out string afterText)
    {
        List<ProgrammingFindResultInfo> rlResults = new List<ProgrammingFindResultInfo>();
        afterText = "";
        // Without batch pairs, both a find value and a replace value are required. With pairs, the
        // editor values may be empty.
        if (info?.BatchRegisterPairs?.Any() != true)
        {
            if (string.IsNullOrEmpty(info?.FindEditorValue) || string.IsNullOrEmpty(info?.ReplaceEditorValue))
                return rlResults;
        }

        // info is non-null here; BatchRegisterPairs may be null.
        var findTransRegEx = info.BatchRegisterPairs?.Any() == true
            ? StringMatch.GetBatchRegEx(info, true, false)
            : StringMatch.GetRegEx(info);
        // This regex is matched against the rewritten text to locate replacements for the result
        // list, so it is built from the replacement side: either the batch variant with its last
        // flag set, or the find settings combined with ReplaceEditorValue.
        var replaceRegEx = info.BatchRegisterPairs?.Any() == true
            ? StringMatch.GetBatchRegEx(info, true, true)
            : StringMatch.GetRegEx(info, true, info.ReplaceEditorValue);
        // beforeText is captured so the replace callbacks resolve m.Index against the unmodified
        // input, which is the text that Regex.Replace's match indexes refer to.
        var beforeText = text;
        bool isAnyMatch = false;

        try
        {
            if (!string.IsNullOrEmpty(beforeText))
            {
                if (info?.BatchRegisterPairs?.Any() != true)
                {
                    afterText = findTransRegEx.Replace(beforeText, m =>
                    {
                        var curWholeWord = StringMatch.GetStringbyTwowardUntilStopChar(beforeText, m.Index, StringMatch.SequentialVariableSplitChars);
                        if (!FindReplaceUtils.HasMatchLookAt(info, curWholeWord))
                        {
                            //變數精確度匹配，被跳過需返回原文
                            return m.Value;
                        }
                        else
                        {
                            return info.ReplaceEditorValue;
                        }
                    });
                }
                else
                {
                    //取代搜獲結果並計算更新內文
                    // 搜尋條件舊有字串，其部分內容也有命名法組成，也要記得替換。
                    afterText = findTransRegEx.Replace(beforeText, m =>
                    {
                        // The surrounding whole word is rewritten through the batch pairs and
                        // returned as the replacement for this match.
                        var curWholeWord = StringMatch.GetStringbyTwowardUntilStopChar(beforeText, m.Index, StringMatch.SequentialVariableSplitChars);
                        var afterWholeWord = BatchReplaceUtility.GetBatchReplaceNewExpression(curWholeWord, info);
                        return (curWholeWord != afterWholeWord) ? afterWholeWord : curWholeWord;
                    });
                }

                //需求是否要即時替換原始來源的資料text
                if (!beforeText.Equals(afterText))
                {
                    // Results are built only when the text changed, so a pass whose matches were
                    // all skipped by the look-at check reports nothing.
                    isAnyMatch = true;
                    if (replaceTextImmediately) text = afterText;
                }
            }
        }
        catch (Exception ex)
        {
            throw;
        }


        //結果為一行一筆
        if (!string.IsNullOrEmpty(afterText) & isAnyMatch)
        {
            string strLineForsearchResult = UIFrameworkManager.LanguageManager.GetString("BOP_Line");
            string textLine;
            var locationStartLine = 0;
            var lineNumber = 1;
            using (StringReader sr = new StringReader(afterText))
            {
                var newLineLength = afterText.Contains("\r\n") ? 2 : 1;//1-Unix系統OptionA ; 2-Windows系統OptionB
                while ((textLine = sr.ReadLine()) != null)
                {
                    foreach (Match match in replaceRegEx.Matches(textLine))
                    {
                        var locationStart = locationStartLine + match.Index;
                        var blockName = "EXECUTE " + inineBlockSequenceNum;
                        // The label shows the network as mainLocation + 1. For mainLocation 0 and
                        // sequence 3 it contains "(1, EXECUTE 3)" between the localized words.
                        var resultCountDips = UIFrameworkManager.LanguageManager.GetString("PRG_Network")
                            + "/" + UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + (mainLocation + 1) + ", " + blockName + ") "
                            + $"{strLineForsearchResult} ({lineNumber})";
                        ProgramLocation progLocation = new ProgramLocation("", "", mainLocation, subLocation)
                        {
                            Position = Position.Program,
                            TextOffset = locationStart,
                            TextLength = match.Length
                        };
                        ProgrammingFindResultInfo result = new ProgrammingFindResultInfo(resultCountDips, textLine.Trim(), null, null);
                        result.ProgramLocation = progLocation;
                        result.ElementType = DranoVel.Programming.Utility.Debug.ElementType.InlineBlock;
                        result.BlockName = blockName;
                        var curWholeWord = StringMatch.GetStringbyTwowardUntilStopChar(textLine, match.Index, StringMatch.SequentialVariableSplitChars);
                        if (FindReplaceUtils.HasMatchLookAt(info, curWholeWord))
                        {
                            rlResults.Add(result);
                        }
                    }
                    //next
                    lineNumber++;
                    // Offsets advance using the newline width detected on afterText, so TextOffset
                    // values point into the rewritten text.
                    locationStartLine += textLine.Length + newLineLength;
                }
            }
        }

        return rlResults;
    }
    #endregion
}
