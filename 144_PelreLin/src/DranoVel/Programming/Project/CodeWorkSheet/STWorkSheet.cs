/*
 * Holds Structured Text source as a single string in the inherited Text property and writes it out
 * as a CDATA child. FindAll scans the text line by line with a regex built from the find options.
 * Each accepted match becomes a result that carries an absolute character offset into Text.
 * CoreReplaceAll rewrites the whole text in one Regex.Replace pass and can store the result back.
 * It then scans the rewritten text with a second regex, built from the replacement values, to
 * report where those values now sit. Storing Text goes through the base setter, so it raises
 * ProjectModified and a property change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition; 
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// The NonShared creation policy makes the composition container build a new worksheet for each
    /// export request, so two instances never share Text or DataSource.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(STWorkSheet))]
    public class STWorkSheet : TextWorkSheet, ICodeWorkSheet, IFindReplace
    {
        public STWorkSheet()
		{
		}

        #region ICodeWorkSheet Members        
		/// <summary>
		/// Always ST for this worksheet, whatever its text contains.
		/// </summary>
		public ProgrammingLanguage CodeLanguage
		{
			get
			{
				return ProgrammingLanguage.ST;
			}
		}
		
		/// <summary>
		/// Object the worksheet is bound to. FindAll and CoreReplaceAll pass it to
		/// DataSourceUtility to build the display name, the view manager type and the location
		/// names for each result.
		/// </summary>
		public object DataSource
		{
			get;
			set;
		}
        		
		/// <summary>
		/// Adds the text as a CDATA child so characters such as &lt; and &amp; in ST expressions
		/// are written verbatim. A null Text adds nothing, while an empty string still adds an
		/// empty CDATA node.
		/// </summary>
		public void AppendCompileXml(XElement source)
		{
			if (Text != null)
            {
                source.Add(new XCData(Text));
            }
		}	
		 
        /// <summary>
        /// Written the same way as the compile form: the raw text as one CDATA child, and nothing
        /// when Text is null.
        /// </summary>
        public void AppendXml(XElement source)
        {
            if (Text != null)
            {
                source.Add(new XCData(Text));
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
        public void SetFbInstanceFlag(bool isFbInstance)
        {
            throw new NotImplementedException();
        }
		#endregion
		
		#region IFindReplace Members
		/// <summary>
		/// Returns an empty list when info is null or has no find value, and also when Text is null
		/// or empty.
		/// </summary>
		public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<ProgrammingFindResultInfo> result = new List<ProgrammingFindResultInfo>();
            if (string.IsNullOrEmpty(info?.FindEditorValue))
            {
                return result;
            }
            Regex regExForMatching = StringMatch.GetRegEx(info, false, "");
            var str = this.Text;
            if (!string.IsNullOrEmpty(str))
            {
                // These location details depend only on DataSource, so they are computed once per
                // call and not once per match.
                string dataSourceDisplayInfo = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(this.DataSource);
                var viewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(this.DataSource);
                string sourceName = DataSourceUtility.GetProgrammingLocationSourceName(this.DataSource);
                string dataSourceName = DataSourceUtility.GetProgrammingLocationMemberName(this.DataSource);
                Guid foundAnchorGuid = Guid.Empty;
                // Localized string for key BOP_Line. It is placed between the display name and the
                // line number in every result title.
                string line = UIFrameworkManager.LanguageManager.GetString("BOP_Line");
                string lineString;
                // index is the absolute offset in Text where the current line starts; lineNumber
                // counts from 1.
                int index = 0;
                int lineNumber = 1;
                using(StringReader sr = new StringReader(str))
                {
                    int newLineWordLength = str.Contains("\r\n") ? 2 : 1;
                    while((lineString = sr.ReadLine()) != null)
                    {
                        var matched = regExForMatching.Matches(lineString);
                        foreach(Match m in matched)
                        {
                            // Turns the position within the line into an offset in the whole text:
                            // a match at column 3 of a line that starts at 4 gives 7.
                            var textOffset = index + m.Index;
                            var lineNum = lineNumber;
                            var location = new ProgramLocation(sourceName, dataSourceName, lineNum, foundAnchorGuid)
                            {
                                Position = Position.None,
                                TextOffset = textOffset,
                                TextLength = m.Length
                            };
                            // The title is the device, the display name, the localized label and
                            // the line number in parentheses; the trimmed line serves as the
                            // preview.
                            var resultInfo = new ProgrammingFindResultInfo(string.Format("{0} {1} ({2}) ", dataSourceDisplayInfo, line, lineNumber), lineString.Trim(), null, null)
                            {
                                ProgrammingViewManagerType = viewManagerType, 
                                ProgramLocation = location 
                            };
                            // Takes the token around the match, bounded by
                            // SequentialVariableSplitChars. The match is reported only if
                            // FindReplaceUtils.HasMatchLookAt accepts that token; otherwise the
                            // result built above is dropped.
                            var parsedSinnel = StringMatch.GetStringbyTwowardUntilStopChar(lineString, m.Index, StringMatch.SequentialVariableSplitChars);
                            if(FindReplaceUtils.HasMatchLookAt(info, parsedSinnel))
                            {
                                result.Add(resultInfo);
                            }
                        }
                        ++lineNumber;
                        // Moves index past this line and its break so that offsets on the next
                        // line stay absolute.
                        index += lineString.Length + newLineWordLength;
                    }
                }
            }  
            return result;
        }
		public bool FindNext(IFindReplaceInfo info)
        {
            return false;
        }
        public bool Replace(IFindReplaceInfo info)
        {
            return false;
        }
        /// <summary>
        /// Writes the rewritten text into Text at once and discards the returned text.
        /// </summary>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            bool replaceTextImmediately = true;
            return CoreReplaceAll(info, replaceTextImmediately, out _);
        }
        /// <summary>
        /// When replaceTextImmediately is false, Text is left unchanged and the new text is
        /// returned only through afterText, so the caller can preview it or apply it later. The
        /// returned results point into afterText, not into the old text.
        /// </summary>
        public IEnumerable<IFindResultInfo> CoreReplaceAll(IFindReplaceInfo info, bool replaceTextImmediately, out string afterText)
        {
            List<ProgrammingFindResultInfo> result = new List<ProgrammingFindResultInfo>();
            // Assigned first so the out value is defined both on the early return and when Text is
            // empty.
            afterText = "";
            
            // Goes on only when batch pairs exist or, without them, when both the find and the
            // replace values are non-empty. In single mode an empty replace value therefore cannot
            // delete matches.
            if (info?.BatchRegisterPairs?.Any() != true &&
                (string.IsNullOrEmpty(info?.FindEditorValue)
                || string.IsNullOrEmpty(info?.ReplaceEditorValue)))
            {
                return result;
            }
            // Batch mode builds one regex over the first items of the pairs (getTuppleItem2
            // false); single mode uses the find value.
            Regex regExForMatching = info.BatchRegisterPairs?.Any() == true
               ? StringMatch.GetBatchRegEx(info, true, getTuppleItem2: false)
               : StringMatch.GetRegEx(info, false, ""); // Regex to find correct target.
            // A second regex, built from the second items of the pairs or from the replace value,
            // is used after the rewrite to locate the inserted text.
            Regex regExByNewValueForMatching = info.BatchRegisterPairs?.Any() == true
              ? StringMatch.GetBatchRegEx(info, true, getTuppleItem2: true)
              : StringMatch.GetRegEx(info, true, info.ReplaceEditorValue); // Regex to locate replaced text.
            // Held apart from Text because the evaluators read the token around m.Index, and
            // m.Index refers to this original string, not to the output being built.
            string beforeText = this.Text;
            var isEdited = false;
            try
            {
                if (!string.IsNullOrEmpty(beforeText))
                {
                    if (info?.BatchRegisterPairs?.Any() != true)
                    {
                        // Single mode: a match whose surrounding token HasMatchLookAt rejects
                        // keeps its original text, and every other match becomes the replace
                        // value.
                        afterText = regExForMatching.Replace(beforeText, 
                            (Match m) => {
                                string parsedSinnel = StringMatch.GetStringbyTwowardUntilStopChar(
                                    beforeText,
                                    m.Index,
                                    StringMatch.SequentialVariableSplitChars);
                                if (FindReplaceUtils.HasMatchLookAt(info, parsedSinnel) == false)
                                {
                                    return m.Value;
                                }
                                return info.ReplaceEditorValue;
                            });
                    }
                    else
                    {
                        afterText = regExForMatching.Replace(beforeText,
                            (Match m) => {
                                string parsedSinnel = StringMatch.GetStringbyTwowardUntilStopChar(
                                    beforeText,
                                    m.Index,
                                    StringMatch.SequentialVariableSplitChars);
                                // Batch mode replaces a match only when it makes up a whole token,
                                // so a target inside a longer identifier is kept.
                                // BatchReplaceUtility supplies the new expression for that token.
                                if (parsedSinnel.Equals(m.Value))
                                {
                                    var x = BatchReplaceUtility.GetBatchReplaceNewExpression(parsedSinnel, info);
                                    if (parsedSinnel != x)
                                    {
                                        return x;
                                    }

                                    return parsedSinnel;
                                }
                                return m.Value;
                            } );
                    }

                    // Only a real change marks the sheet as edited and, when requested, writes
                    // Text. This matters because the Text setter raises ProjectModified even when
                    // the value is the same.
                    if (!beforeText.Equals(afterText))
                    {
                        isEdited = true;
                        if (replaceTextImmediately)
                        {
                            this.Text = afterText;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Results are reported only after an edit that leaves non-empty text; a replace that
            // empties the text returns no results.
            if (string.IsNullOrEmpty(afterText) == false & isEdited)
            {
                string dataSourceDisplayInfo = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(this.DataSource);
                var viewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(this.DataSource);
                string sourceName = DataSourceUtility.GetProgrammingLocationSourceName(this.DataSource);
                string dataSourceName = DataSourceUtility.GetProgrammingLocationMemberName(this.DataSource);
                Guid foundAnchorGuid = Guid.Empty;
                string line = UIFrameworkManager.LanguageManager.GetString("BOP_Line");
                string lineString;
                int index = 0;
                int lineNumber = 1;
                using(StringReader sr = new StringReader(afterText))
                {
                    // The line break width is measured on afterText, in the same way as in
                    // FindAll.
                    int newLineWordLength = afterText.Contains("\r\n") ? 2 : 1;
                    while((lineString = sr.ReadLine()) != null)
                    {
                        // Matches the new values, so each result covers inserted text. Any
                        // occurrence of a new value that was already in the text and passes
                        // HasMatchLookAt is reported as well.
                        var matched = regExByNewValueForMatching.Matches(lineString);
                        foreach(Match m in matched)
                        {
                            // Offsets refer to afterText, which equals Text only when
                            // replaceTextImmediately was true.
                            var textOffset = index + m.Index;
                            var lineNum = lineNumber;
                            var location = new ProgramLocation(sourceName, dataSourceName, lineNum, foundAnchorGuid)
                            {
                                Position = Position.None,
                                TextOffset = textOffset,
                                TextLength = m.Length
                            };
                            var resultInfo = new ProgrammingFindResultInfo(string.Format("{0} {1} ({2}) ", dataSourceDisplayInfo, line, lineNumber), lineString.Trim(), null, null)
                            {
                                ProgrammingViewManagerType = viewManagerType, 
                                ProgramLocation = location 
                            };
                            var parsedSinnel = StringMatch.GetStringbyTwowardUntilStopChar(lineString, m.Index, StringMatch.SequentialVariableSplitChars);
                            if (FindReplaceUtils.HasMatchLookAt(info, parsedSinnel))
                            {
                                result.Add(resultInfo);
                            }
                        }
                        ++lineNumber;
                        index += lineString.Length + newLineWordLength;
                    }
                }
            }
            return result;
        }
		#endregion
		

		public void Dispose()
		{
		
		}
    }
}
