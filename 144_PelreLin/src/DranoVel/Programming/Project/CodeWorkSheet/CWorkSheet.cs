/*
 * Holds C source as plain worksheet text and lets the find-and-replace framework search and
 * rewrite it. Serialization writes the text as one CDATA child for both compile and normal XML
 * output. FindAll walks the text line by line, keeping a running character offset so that each
 * regex hit becomes a result with a line number, a whole-text offset and a length. ReplaceAll
 * rewrites Text through a regex evaluator, then rescans the new text with a pattern built from the
 * replacement value to list where it now appears. Both methods label results with names that
 * DataSourceUtility derives from DataSource.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// MEF exports the type as CWorkSheet, and the NonShared policy gives each importer its own
    /// instance rather than one shared object.
    /// </summary>
    [Export(typeof(CWorkSheet))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CWorkSheet : TextWorkSheet, ICodeWorkSheet, IXMLObject, IDisposable, IFindReplace
    {
        public CWorkSheet()
        {
        }

        /// <summary>
        /// Fixed for this worksheet: it reports C whatever its text holds.
        /// </summary>
        public ProgrammingLanguage CodeLanguage
        {
            get
            {
                return ProgrammingLanguage.C;
            }
        }

        /// <summary>
        /// Only the DataSourceUtility calls in FindAll and ReplaceAll read this, to derive the
        /// result prefix, the view manager type and the location names, so it should be set before
        /// a search.
        /// </summary>
        public object DataSource { get; set; }

        /// <summary>
        /// Adds the current text as a single CDATA node under source, so characters such as &lt;
        /// and &amp; are kept without escaping; a null Text leaves source unchanged.
        /// </summary>
        public void AppendCompileXml(XElement source)
        {
            if (this.Text != null)
            {
                source.Add(new XCData(this.Text));
            }
        }

        /// <summary>
        /// Writes the same CDATA payload as AppendCompileXml; only the element the caller passes in
        /// differs.
        /// </summary>
        public void AppendXml(XElement source)
        {
            if (this.Text != null)
            {
                source.Add(new XCData(this.Text));
            }
        }

        public void ParseXml(XElement source)
        {
        }

        public ICodeWorkSheet DeepCopy()
        {
            throw new NotImplementedException();
        }

        public void UpdateVariableName(BaseType dataType, string oldName, string newName)
        {
        }

        /// <summary>
        /// TextWorkSheet don't have isFbInstance Property  , but Structure Text worksheet need to set isFbinstance to true
        /// </summary>
        /// <param name="isFbInstance"></param>
        public void SetFbInstanceFlag(bool isFbInstance)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Find all matched results
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public IEnumerable<IFindResultInfo> FindAll(PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplaceInfo info)
        {
            List<ProgrammingFindResultInfo> results = new List<ProgrammingFindResultInfo>();
            // Check the input parameters are invalid
            if (string.IsNullOrEmpty(info?.FindEditorValue))
            {
                // A null info or an empty search value returns the empty list without reading
                // Text.
                return results;
            }

            // The regex is applied to one line at a time, so a pattern never matches across a line
            // break.
            System.Text.RegularExpressions.Regex regex = StringMatch.GetRegEx(info, false);
            string text = Text;
            if (!string.IsNullOrEmpty(text))
            {
                string prefix = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(DataSource);
                ProgrammingViewManagerType viewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(DataSource);
                string sourceName = DataSourceUtility.GetProgrammingLocationSourceName(DataSource);
                string memberName = DataSourceUtility.GetProgrammingLocationMemberName(DataSource);
                // Every location built below carries Guid.Empty as its id.
                Guid guidPou = Guid.Empty;
                string lineText = UIFrameworkManager.LanguageManager.GetString("BOP_Line");
                string line;
                // calculate text Offset
                int offset = 0;
                int lineNumber = 1;
                using (System.IO.StringReader reader = new System.IO.StringReader(text))
                {
                    // The separator width is chosen once for the whole text: 2 if any CRLF
                    // appears, else 1. For "ab" CRLF "cd", the second line starts at offset 0 + 2
                    // + 2 = 4, so a match at index 1 of "cd" gets TextOffset 5.
                    int doubleSlashR = (text.Contains("\r\n") ? 2 : 1);
                    while ((line = reader.ReadLine()) != null)
                    {
                        // foreach instance which match the regex in this line
                        foreach (System.Text.RegularExpressions.Match match in regex.Matches(line))
                        {
                            // Turns the line-relative index into a position in the whole Text, so
                            // that TextOffset and TextLength address the match there.
                            int global = offset + match.Index;
                            int lineNum = lineNumber;
                            ProgramLocation location = new ProgramLocation(sourceName, memberName, lineNum, guidPou);
                            location.Position = Position.Program;
                            location.TextOffset = global;
                            location.TextLength = match.Length;

                            // The label combines the device, the data source name, the localized
                            // line word and the 1-based line number; the trimmed source line is
                            // the detail text.
                            ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(string.Format("{0} {1} ({2}) ", prefix, lineText, lineNumber),
                                                                                line.Trim(), null, null);
                            res.ProgrammingViewManagerType = viewManagerType;
                            res.ProgramLocation = location;
                            // A regex hit alone is not enough: the string that
                            // StringMatch.GetStringbyTwowardUntilStopChar returns for the match
                            // index goes to info.HasMatchLookAt, and only accepted hits are added.
                            string matchString = StringMatch.GetStringbyTwowardUntilStopChar(line, match.Index, StringMatch.SequentialVariableSplitChars);
                            // Judge whether the instance is accurately matched
                            if (info.HasMatchLookAt(matchString))
                            {
                                results.Add(res);
                            }
                        }
                        // The counters advance even for lines with no match, so later lines keep
                        // correct numbers and offsets.
                        lineNumber++;
                        offset += line.Length + doubleSlashR;
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// CWorkSheet 
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool FindNext(IFindReplaceInfo info)
        {
            // no need implements;
            return false;
        }

        /// <summary>
        /// CWorkSheet
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Replace(IFindReplaceInfo info)
        {
            // no need implements;
            return false;
        }
        /// <summary>
        /// Replace all matched results
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // Check the input parameters are invalid
            List<ProgrammingFindResultInfo> results = new List<ProgrammingFindResultInfo>();
            // Both a search value and a replacement value are required; if either is empty the
            // call returns an empty list and Text is unchanged.
            if (string.IsNullOrEmpty(info?.FindEditorValue) || string.IsNullOrEmpty(info?.ReplaceEditorValue))
            {
                return results;
            }

            System.Text.RegularExpressions.Regex regex = StringMatch.GetRegEx(info, false);
            // This second pattern is built from the replacement value and is used only afterwards,
            // to find the new text for the result list.
            System.Text.RegularExpressions.Regex repRegex = StringMatch.GetRegEx(info, true, info.ReplaceEditorValue);
            string beforeText = Text;
            try
            {
                if (!string.IsNullOrEmpty(beforeText))
                {
                    // The evaluator runs once per match in the original text; a rejected match
                    // returns m.Value and is written back unchanged, while an accepted one becomes
                    // the replacement value.
                    Text = regex.Replace(beforeText, (m) =>
                    {
                        // The look-at test reads beforeText at m.Index, which are positions in the
                        // text before any replacement.
                        string matchString      = StringMatch.GetStringbyTwowardUntilStopChar(beforeText, m.Index, StringMatch.SequentialVariableSplitChars);
                        // Judge whether the instance is accurately matched
                        if (!info.HasMatchLookAt(matchString))
                        {
                            return m.Value;
                        }
                        return info.ReplaceEditorValue;
                    });
                }
            }
            catch (Exception)
            {
                throw;
            }
            
            // The method repeats the FindAll scan on the new text using repRegex, so results list
            // every place where the replacement pattern now matches and passes HasMatchLookAt,
            // including matches that existed before the call.
            string text = Text;
            if (!string.IsNullOrEmpty(text))
            {
                string prefix = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(DataSource);
                ProgrammingViewManagerType viewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(DataSource);
                string sourceName = DataSourceUtility.GetProgrammingLocationSourceName(DataSource);
                string memberName = DataSourceUtility.GetProgrammingLocationMemberName(DataSource);
                Guid guidPou = Guid.Empty;
                string lineText = UIFrameworkManager.LanguageManager.GetString("BOP_Line");
                string line;
                // calculate text Offset
                int offset = 0;
                int lineNumber = 1;
                using (System.IO.StringReader reader = new System.IO.StringReader(text))
                {
                    int doubleSlashR = (text.Contains("\r\n") ? 2 : 1);
                    while ((line = reader.ReadLine()) != null)
                    {
                        // foreach instance which match the regex in this line
                        foreach (System.Text.RegularExpressions.Match match in repRegex.Matches(line))
                        {
                            int global              = offset + match.Index;
                            int lineNum             = lineNumber;
                            ProgramLocation location = new ProgramLocation(sourceName, memberName, lineNum, guidPou);
                            location.Position       = Position.Program;
                            location.TextOffset     = global;
                            location.TextLength     = match.Length;

                            ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(string.Format("{0} {1} ({2}) ", prefix, lineText, lineNumber),
                                                                                          line.Trim(), null, null);
                            res.ProgrammingViewManagerType = viewManagerType;
                            res.ProgramLocation = location;

                            string matchString  = StringMatch.GetStringbyTwowardUntilStopChar(line, match.Index, StringMatch.SequentialVariableSplitChars);
                            // Judge whether the instance is accurately matched
                            if (info.HasMatchLookAt(matchString))
                            {
                                results.Add(res);
                            }
                        }
                        lineNumber++;
                        // Same offset rule as FindAll: the line length plus 2 when the text holds
                        // any CRLF, otherwise plus 1.
                        offset += line.Length + doubleSlashR;
                    }
                }
            }
            return results;
        }

        public void Dispose()
        {

        }
    }
}
