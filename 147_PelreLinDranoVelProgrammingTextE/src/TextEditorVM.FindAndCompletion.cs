/*
 * Implements find, replace and completion-popup behaviour for the text editor, plus background
 * code folding and hover hints. Find and replace calls are sent to the variable table's view model
 * when that view has focus, and otherwise run a regex over the editor text. Replacements inside
 * the editor are grouped in one document update, and an offset corrects positions taken from the
 * original text. The typing handlers and the hotkey command open a CompletionWindow through
 * ShowCompletionWindow, and the IsCompletionWindowShow flag stops a second popup from opening
 * while one is shown. Folding updates are debounced on a worker thread and then applied on the UI
 * thread.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// 文本编辑器ViewModel，抽象类，用于派生所有使用文本编辑器的编辑器(ST编辑器，变量表，梯形图)
    /// </summary>
    public abstract partial class TextEditorVM : DeviceDocumentPanelViewModel, IFindReplace, IDebugFunction, IOnlineEditFunction
    {
        #region 属性

        /// <summary>
        /// Raised with the new value only when IsCompletionWindowShow actually changes, so it fires
        /// once when the popup opens and once when it closes.
        /// </summary>
        public event Action<bool> IsCompletionWindowSHowEvent;

        /// <summary>
        /// Raised at the start of ShowCompletionWindow, before the popup is built with
        /// parentWindow, so subscribers can assign ParentWindow first.
        /// </summary>
        public event Action UpdateParentWindowEvent;

        #endregion

        #region 方法

        #region IFindReplace

        /// <summary>
        /// 在文本编辑器中查找所有
        /// </summary>
        /// <param name="info"></param>
        public virtual IEnumerable<IFindResultInfo> FindAllInTextEditor(IFindReplaceInfo info)
        {
            List<IFindResultInfo> data = new List<IFindResultInfo>();

            // A null info or an empty search string gives an empty list instead of matching
            // everywhere.
            if (!string.IsNullOrEmpty(info?.FindEditorValue))
            {
                var textEditor = TextEditorView;
                if (textEditor == null)
                {
                    return Enumerable.Empty<IFindResultInfo>();
                }

                Regex regx = StringMatch.GetRegEx(info, true);

                if (regx != null)
                {
                    int offset = 0;

                    // The matches come from one snapshot of the text, which this loop does not
                    // change, so offset stays 0 and each newOffset is just the match index.
                    foreach (Match m in regx.Matches(textEditor.Text))
                    {
                        int newOffset = offset + m.Index;
                        var line = textEditor.Document.GetLineByOffset(newOffset);
                        string str = textEditor.Document.GetText(line.LineNumber);
                        int lineNum = line.LineNumber;

                        data.Add(new FindResultInfo(
                            DisplayName + " (" + lineNum + ")"
                            , str
                            , null
                            , () =>
                            {
                                // The callback captures this iteration's offset and match, so
                                // activating a result jumps to and selects its own occurrence.
                                JumpToText(textEditor, newOffset, m.Length);
                            }
                            ));
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// 查找下一处
        /// </summary>
        /// <param name="info"></param>
        public virtual bool FindNext(IFindReplaceInfo info)
        {
            bool retValue = false;

            // 按照编辑器区域分发操作动作
            if (FocusView is VariableTableView)
            {
                // When the variable table has focus it does its own search. If its DataContext is
                // not a VariableTableViewModel, nothing is searched and false is returned.
                VariableTableViewModel vm = ((VariableTableView)this.VariableTableView)?.DataContext as VariableTableViewModel;
                if (vm != null)
                {
                    retValue = vm.FindNext(info);
                }
            }
            else
            {
                retValue = FindNextInTextEditor(info);
            }

            return retValue;
        }

        /// <summary>
        /// STTextEditor查找下一处
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected virtual bool FindNextInTextEditor(IFindReplaceInfo info)
        {
            var ce = TextEditorView;
            bool retValue = false;

            if (ce == null)
            {
                return retValue;
            }

            Regex regx = StringMatch.GetRegEx(info, false);

            if (regx != null)
            {
                // A right-to-left regex scans backwards from the selection start. Otherwise
                // scanning starts after the selection end, which skips the current match so
                // repeated calls step through the matches one at a time.
                Match match = regx.Match(ce.Text
                    , regx.Options.HasFlag(RegexOptions.RightToLeft) ? ce.SelectionStart : ce.SelectionStart + ce.SelectionLength);

                if (match.Success)
                {
                    // A zero-length match still selects one character, so the next search starts
                    // past it instead of finding the same empty match again.
                    ce.Select(match.Index, match.Length > 0 ? match.Length : 1);
                    // The view scrolls to the caret so the new selection is visible.
                    ce.ScrollTo(Caret.Line, Caret.Column);
                    retValue = true;
                    // isFoundEnd records whether the last search ran past the final match, and
                    // each hit clears it.
                    isFoundEnd = false;
                }
                else
                {
                    isFoundEnd = true;
                    if (info.SearchDirection == SearchDirection.Down)
                    {
                        // A downward search that finds nothing puts the caret at the top, so the
                        // next call wraps to the first match in the document.
                        ce.Select(0, 0);
                    }
                    else
                    {
                        // When nothing more is found, the caret is placed at one end so the next
                        // search wraps around. For upward searches that is the end of the text.
                        ce.Select(ce.Text.Length, 0);
                    }
                    ce.ScrollTo(Caret.Line, Caret.Column);
                }
            }

            return retValue;
        }

        /// <summary>
        /// 替换当前
        /// </summary>
        /// <param name="info"></param>
        public virtual bool Replace(IFindReplaceInfo info)
        {
            bool retValue = false;

            // 按照编辑器区域分发操作动作
            if (FocusView is VariableTableView)
            {
                VariableTableViewModel vm = ((VariableTableView)this.VariableTableView)?.DataContext as VariableTableViewModel;
                if (vm != null)
                {
                    retValue = vm.Replace(info);
                }
            }
            else
            {
                retValue = ReplaceInTextEditor(info);
            }

            return retValue;
        }


        /// <summary>
        /// 替换当前
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected virtual bool ReplaceInTextEditor(IFindReplaceInfo info)
        {
            bool result = false;
            var ce = TextEditorView;
            if (ce == null)
            {
                return result;
            }

            if (info != null)
            {
                Regex regx = StringMatch.GetRegEx(info, false);
                if (regx != null)
                {
                    // The selection counts as a hit only if the regex matches all of it, from
                    // index 0 for its full length. For example, "ab" found inside a selected
                    // "xaby" does not qualify.
                    var text = ce.Text.Substring(ce.SelectionStart, ce.SelectionLength);
                    Match match = regx.Match(text);

                    if (match.Success && match.Index == 0 && match.Length == text.Length)
                    {
                        // The selected range is replaced in place, and FindNext then leaves the
                        // next occurrence selected for the following call.
                        ce.Document.Replace(ce.SelectionStart, ce.SelectionLength, info.ReplaceEditorValue);
                        result = true;
                        FindNext(info);
                    }
                    else
                    {
                        // If the selection is not a full match, nothing is replaced and the search
                        // moves on. True then means the newly selected text is itself a full
                        // match, ready to be replaced on the next call.
                        FindNext(info);
                        text = ce.Text.Substring(ce.SelectionStart, ce.SelectionLength);
                        match = regx.Match(text);

                        if (match.Success && match.Index == 0 && match.Length == text.Length)
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 替换所有
        /// </summary>
        /// <param name="info"></param>
        public virtual IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // The loading indicator wraps the whole operation, whichever view handles the replace.
            UIFrameworkManager.LoadingDecoratorManager.Start();

            List<IFindResultInfo> data = new List<IFindResultInfo>();

            // Both strings must be non-empty, so a replace with an empty replacement changes
            // nothing and returns no results.
            if (!string.IsNullOrEmpty(info.FindEditorValue)
                && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                // 按照编辑器区域分发操作动作
                if (FocusView is VariableTableView)
                {
                    IFindReplace vm = ((VariableTableView)this.VariableTableView)?.DataContext as VariableTableViewModel;
                    if (vm != null)
                    {
                        var res = vm.ReplaceAll(info);
                        data.AddRange(res);
                    }
                }
                else
                {
                    var res = ReplaceAllInTextEditor(info);
                    data.AddRange(res);
                }
            }

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            return data;
        }


        /// <summary>
        /// STTextEditor替换
        /// </summary>
        /// <param name="info"></param>
        protected virtual IEnumerable<IFindResultInfo> ReplaceAllInTextEditor(IFindReplaceInfo info)
        {
            List<IFindResultInfo> data = new List<IFindResultInfo>();

            if (!string.IsNullOrEmpty(info.FindEditorValue)
                && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                var ce = TextEditorView;
                if (ce == null)
                {
                    return Enumerable.Empty<IFindResultInfo>();
                }

                Regex regx = StringMatch.GetRegEx(info, true);

                if (regx != null)
                {
                    // offset tracks how far the text has shifted from the snapshot the matches
                    // came from. After each replace it grows by the replacement length minus the
                    // match length.
                    int offset = 0;
                    try
                    {
                        // BeginUpdate is paired with EndUpdate in the finally block, so all
                        // replacements form one document update even if a replace throws.
                        this.TextEditorView.Document.BeginUpdate();
                        // Matches are computed once on the original text and corrected by offset.
                        // Example: replacing "ab" with "xyz" in "ab ab" finds matches at 0 and 3.
                        // The first replace, at 0, raises offset to 1, so the second replace lands
                        // at 4.
                        foreach (Match m in regx.Matches(ce.Text))
                        {
                            int newOffset = offset + m.Index;

                            ce.Document.Replace(newOffset, m.Length, info.ReplaceEditorValue);

                            // Line information is read after the replace, so the result shows the
                            // line as it now reads.
                            var line = ce.Document.GetLineByOffset(newOffset);
                            string str = ce.Document.GetText(line.LineNumber);
                            int lineNum = line.LineNumber;
                            data.Add(new FindResultInfo(
                                    DisplayName + " (" + lineNum + ")"
                                    , str
                                    , null
                                    , () =>
                                    {
                                        // Activating the result selects the inserted text, using
                                        // the shifted position and the length of the replacement.
                                        JumpToText(ce, newOffset, info.ReplaceEditorValue.Length);
                                    }
                                ));

                            offset += info.ReplaceEditorValue.Length - m.Length;
                        }
                    }
                    finally
                    {
                        this.TextEditorView.Document.EndUpdate();
                    }
                }
            }

            return data;
        }


        protected virtual IEnumerable<IFindResultInfo> ReplaceAllTokensInTextEditor(
            IFindReplaceInfo info
            , IEnumerable<StToken> destTokens
            , bool beginUpdateUndoStack = true)
        {
            List<IFindResultInfo> data = new List<IFindResultInfo>();

            if (!string.IsNullOrEmpty(info.FindEditorValue)
                && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                var ce = TextEditorView;
                if (ce == null)
                {
                    return Enumerable.Empty<IFindResultInfo>();
                }

                Regex regx = StringMatch.GetRegEx(info, true);

                if (regx != null)
                {
                    int offset = 0;
                    // varName is the raw search string, and only its length is used in the token
                    // test.
                    string varName = info.FindEditorValue;
                    try
                    {
                        // Passing false leaves the update grouping to the caller, which can then
                        // wrap several passes in one update of its own.
                        if (beginUpdateUndoStack)
                        {
                            this.TextEditorView.Document.BeginUpdate();
                        }
                        foreach (Match m in regx.Matches(ce.Text))
                        {
                            int newOffset = offset + m.Index;
                            // A match is replaced only if it lines up with one of the given
                            // tokens. The test uses m.Index, the position in the original
                            // snapshot, not the shifted newOffset.
                            if (destTokens.Any(x => IsVarNameInnerToken(varName, m.Index, x)))
                            {
                                ce.Document.Replace(newOffset, m.Length, info.ReplaceEditorValue);

                                var line = ce.Document.GetLineByOffset(newOffset);
                                string str = ce.Document.GetText(line.LineNumber);
                                int lineNum = line.LineNumber;
                                data.Add(new FindResultInfo(
                                        DisplayName + " (" + lineNum + ")"
                                        , str
                                        , null
                                        , () =>
                                        {
                                            JumpToText(ce, newOffset, info.ReplaceEditorValue.Length);
                                        }
                                    ));

                                // offset grows only for replaced matches, because skipped matches
                                // leave the text length unchanged.
                                offset += info.ReplaceEditorValue.Length - m.Length;
                            }
                        }
                    }
                    finally
                    {
                        if (beginUpdateUndoStack)
                        {
                            this.TextEditorView.Document.EndUpdate();
                        }
                    }
                }
            }

            return data;
        }

        protected bool IsVarNameInnerToken(string varName, int startOffset, StToken varToken)
        {
            // Both ranges use varName's length, so the test holds only when startOffset equals the
            // token's StartIndex. With varName "x1" and a token at 10, a match at 10 gives 10..11
            // inside 10..11. A match at 11 gives 11..12, which ends past 11. Negative offsets
            // never count.
            int tokenStartOffset = varToken.StartIndex;
            if (startOffset >= 0 && tokenStartOffset >= 0)
            {
                int endOffset = startOffset + varName.Length - 1;
                int tokenEndOffset = tokenStartOffset + varName.Length - 1;
                if (startOffset >= tokenStartOffset && endOffset <= tokenEndOffset)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region IntelliSense

        public ICommand ShowIntelliSenseCmd
        {
            // The command is created on first access and reused after that.
            get => showIntelliSenseCmd ?? (showIntelliSenseCmd = DelegateCommandFactory.Create(() => ShowIntelliSenseByHotKey(), true));
        }

        public virtual bool IsCompletionWindowShow
        {
            get => isCompletionWindowShow;
            set
            {
                // Setting the same value again raises no event.
                if (value != isCompletionWindowShow)
                {
                    isCompletionWindowShow = value;
                    if (null != this.IsCompletionWindowSHowEvent)
                    {
                        IsCompletionWindowSHowEvent(isCompletionWindowShow);
                    }
                }
            }
        }

        public virtual CompletionFilterOption CompletionFilterOption
        {
            get
            {
                if (completionFilterOption == null)
                {
                    // Created on first use and shared by every full completion popup opened from
                    // this editor.
                    completionFilterOption = new CompletionFilterOption();
                }

                return completionFilterOption;
            }
        }

        public virtual FilterButtonVisibility FilterButtonVisibility
        {
            get
            {
                if (filterButtonVisibility == null)
                {
                    // The default shows all ten filter buttons. Member completion passes its own
                    // instance with all of them hidden.
                    filterButtonVisibility = new FilterButtonVisibility(true,
                                                                        true,
                                                                        true,
                                                                        true,
                                                                        true,
                                                                        true,
                                                                        true,
                                                                        true,
                                                                        true,
                                                                        true
                                                                        );
                }
                return filterButtonVisibility;
            }
        }

        // 控制CompletionWindow的位置始终相对宿主窗口不变
        public Window ParentWindow
        {
            get => parentWindow;
            set
            {
                if (parentWindow != null && parentWindow.Equals(value))
                {
                    parentWindow.LocationChanged -= this.ParentWindow_LocationChanged;
                }
                parentWindow = value;
                if (parentWindow != null)
                {
                    // With this subscription, moving the host window closes any open completion
                    // popup.
                    parentWindow.LocationChanged += this.ParentWindow_LocationChanged;
                }
            }
        }

        protected virtual void ParentWindow_LocationChanged(object sender, EventArgs e)
        {
            // Closing the popup raises the Closed handler attached in ShowCompletionWindow, which
            // clears IsCompletionWindowShow.
            completionWindow?.Close();
        }

        public IntelliSenseFunction IntelliSenseFunction
        {
            get => intelliSenseFunction;
            set => intelliSenseFunction = value;
        }

        //获取库函数
        public LibraryFunction LibraryFunction
        {
            get
            {
                return libraryFunction;
            }
            set
            {
                libraryFunction = value;
                // The API names are added to the "Struct Text" highlighting definition once. If
                // TryAddApiToKeywordsHighlightingRule reports failure, the flag stays false and
                // the next non-null assignment tries again.
                if (!isApiColorLoaded && libraryFunction != null)
                {
                    var defi = HighlightingManager.Instance.GetDefinition("Struct Text");
                    isApiColorLoaded = TryAddApiToKeywordsHighlightingRule(ref defi);
                }
            }
        }

        public IList<ICompletionData> FixedCompletionData
        {
            get
            {
                if (fixedCompletionData == null)
                {
                    // The list is built once by the overridable InitialFixedCompletionData and
                    // then reused for every popup.
                    fixedCompletionData = new List<ICompletionData>();
                    InitialFixedCompletionData(fixedCompletionData);
                }

                return fixedCompletionData;
            }
        }

        /*智能提示相关处理*/

        /// <summary>
        /// 输入字符之前，触发自动代码补全
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void TextArea_TextEntering(object sender, TextCompositionEventArgs e)
        {
            // The popup opens while typing only if the autocomplete option is on and no popup is
            // already open, so an open list is never replaced during typing.
            if (VariableTableSettingOption.Instance().IsVariableTableAutocomplete && !IsCompletionWindowShow)
            {
                if (e != null)
                {
                    var textArea = sender as TextArea;
                    if (!TextEditorView.IsReadOnly && !(textArea.Selection is RectangleSelection))
                    {
                        string preStr = null;
                        string preWholeStr = null;
                        int startIndex = 0;
                        int length = 0;
                        // With a selection that does not start at offset 0, the character just
                        // before the selection decides, and the caret moves to the selection
                        // start. In that case preWholeStr stays null.
                        if (textArea?.Selection?.SurroundingSegment != null && textArea.Selection.SurroundingSegment.Offset != 0)
                        {
                            preStr = textArea.Document.GetText(textArea.Selection.SurroundingSegment.Offset - 1, 1);
                            Caret.Offset = textArea.Selection.SurroundingSegment.Offset;
                        }
                        else
                        {
                            // With no selection, the word around the caret is read along with its
                            // start index, and the character just before that word decides.
                            preWholeStr = textArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, out startIndex, out length);

                            //再检查前一个字符是否符合要求
                            preStr = startIndex > 0 ? textArea.Document.GetText(startIndex - 1, 1) : null;
                        }

                        //如果前一个字符是回车或者是空白格开头的，需要给出智能补全，对于空格要依据补全选项的可见性，来反应是否要弹出窗口。
                        if (preStr == null || Regex.Match(preStr, @"[\s|\W]").Success)
                        {
                            // The class [\s|\W] accepts whitespace, '|' or any non-word character,
                            // and a null preStr means the word starts the document. The list then
                            // opens only if the caret is not inside an existing word, the typed
                            // character is not in hideCompletionWindowCharacters, and the position
                            // is not in a comment.
                            if (string.IsNullOrWhiteSpace(preWholeStr)
                                && !hideCompletionWindowCharacters.Any(x => x.Equals(e.Text[0])))
                            {
                                if (!IsComment(TextEditorView, CurrentOffset, e.Text))
                                {
                                    // The full list opens with the shared filter settings.
                                    // AddCompletionData refills its items, and IsShowNoItems
                                    // receives the filled list.
                                    completionWindow = ShowCompletionWindow(textArea, FilterButtonVisibility, CompletionFilterOption);
                                    var data = completionWindow.CompletionList.CompletionData;
                                    AddCompletionData(data);

                                    completionWindow.CompletionList.IsShowNoItems(data);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 输入字符之后，触发自动代码补全
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void TextArea_TextEntered(object sender, TextCompositionEventArgs e)
        {
            // Unlike TextEntering, this handler runs even when the autocomplete option is off. The
            // option gates only the member popup, so the newline hook below still fires.
            if (!IsCompletionWindowShow)
            {
                if (e != null)
                {
                    var textArea = sender as TextArea;
                    // Requiring CurrentOffset > 0 keeps CurrentOffset - 1 valid for the comment
                    // check on the character just typed.
                    if (!TextEditorView.IsReadOnly
                        && !(textArea.Selection is RectangleSelection)
                        && this.CurrentOffset > 0
                        && !IsComment(TextEditorView, CurrentOffset - 1, 1))
                    {
                        if (VariableTableSettingOption.Instance().IsVariableTableAutocomplete)
                        {

                            // [\w|_] matches a word character or '|', so typing a dot, letter,
                            // digit or underscore can open the member list.
                            if (e.Text[0] == '.' || Regex.Match(e.Text, @"[\w|_]").Success)
                            {
                                //检查前面所有字符是否遵循IEC命名规则:未考虑带空格情况，因为不符合IEC命名规则
                                string preWholeStr = textArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset);
                                // Only a non-empty string passes CheckEachDotMemberNameComplyIEC,
                                // which keeps the Substring on the last character below in range.
                                if (CheckEachDotMemberNameComplyIEC(preWholeStr))
                                {
                                    // Member completion shows the popup with every filter button
                                    // hidden.
                                    completionWindow = ShowCompletionWindow(textArea, new FilterButtonVisibility(false, false, false, false, false, false, false, false, false, false), CompletionFilterOption);
                                    //如果最后出现了逗号,先移除逗号以确保成员提示项出现完整
                                    if (preWholeStr.Substring(preWholeStr.Length - 1, 1) == ",")
                                    {
                                        preWholeStr = preWholeStr.Substring(0, preWholeStr.Length - 1);
                                    }
                                    var data = completionWindow.CompletionList.CompletionData;
                                    // If the caret sits before the word's last dot, no member
                                    // items are added and the popup is left to its no-items state.
                                    if (!IsCompletionMembersDataHidden(textArea))
                                    {
                                        AddMemberCompletionData(data, preWholeStr);
                                    }

                                    completionWindow.CompletionList.IsShowNoItems(data);
                                }
                            }
                        }

                        // 猜猜你所需要的代码
                        if (e.Text.LastIndexOf("\n") > -1)
                        {
                            // Any entered text that contains a line feed calls AutoCodeSnippet,
                            // which does nothing in this class unless a subclass overrides it.
                            AutoCodeSnippet(textArea);
                        }
                    }
                }
            }
        }

        private bool IsCompletionMembersDataHidden(TextArea textArea)
        {
            if (textArea != null)
            {
                int startOffset = -1;
                int length = -1;
                var currOffset = textArea.Caret.Offset;
                var preStr = textArea.Document.GetTextbyTwowardUntilStopChar(currOffset, out startOffset, out length);

                // The check applies only while the caret lies within the word's span, from
                // startOffset to startOffset + length inclusive.
                if (currOffset >= startOffset && currOffset <= startOffset + length)
                {
                    int lastDotIndex = preStr.LastIndexOf(".");
                    // Example: the word "a.b.c" starts at 10 and its last dot is at index 3. With
                    // the caret at 12 (relative 2), 2 ≤ 3, so members are hidden. With the caret
                    // at 15 (relative 5), they are shown.
                    if (lastDotIndex > -1 && (currOffset - startOffset) <= lastDotIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected CompletionWindow ShowCompletionWindow(TextArea textArea, FilterButtonVisibility filterButtonVisibility = null, CompletionFilterOption completionFilterOption = null)
        {
            // Raised first so handlers can update parentWindow, which the new popup receives.
            UpdateParentWindowEvent?.Invoke();

            CompletionWindow completionWindow = new CompletionWindow(textArea, filterButtonVisibility, completionFilterOption, parentWindow);
            // The "(No Items)" placeholder is added only when the list has none yet.
            if (completionWindow.CompletionList.NoItemsData.Count == 0)
            {
                completionWindow.CompletionList.NoItemsData.Add(
                    new CompletionData("(No Items)", "", default(CompletionDataType)));
            }
            // However the popup closes, this clears IsCompletionWindowShow so the next keystroke
            // or hotkey can open a new one.
            completionWindow.Closed += (object a, EventArgs b) =>
            {
                completionWindow = null;
                IsCompletionWindowShow = false;
            };
            completionWindow.Show();
            // The flag follows whether Show actually made the popup visible.
            IsCompletionWindowShow = completionWindow.IsVisible;

            return completionWindow;
        }

        // 响应控制+空格事件，代码智能补完
        protected void ShowIntelliSenseByHotKey()
        {
            // The hotkey does nothing while a popup is already open.
            if (IsCompletionWindowShow)
            {
                return;
            }

            bool useMemberTypeCompletion = false;
            TextArea textArea = TextEditorView.TextArea;
            if (!TextEditorView.IsReadOnly && !(textArea.Selection is RectangleSelection))
            {
                string preStr = null;
                int startIndex = 0;
                int length = 0;
                if (textArea?.Selection?.SurroundingSegment != null && textArea.Selection.SurroundingSegment.Offset != 0)
                {
                    preStr = textArea.Document.GetText(textArea.Selection.SurroundingSegment.Offset - 1, 1);
                    Caret.Offset = textArea.Selection.SurroundingSegment.Offset;
                }
                else
                {
                    if (CurrentOffset != 0)
                    {
                        // With no selection, this reads the word around the character before the
                        // caret, and any dot in it selects member completion. At offset 0 preStr
                        // stays null and nothing opens.
                        preStr = textArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset - 1, out startIndex, out length);
                        if (preStr.Contains('.'))
                        {
                            useMemberTypeCompletion = true;
                        }
                    }
                }

                if (useMemberTypeCompletion)
                {
                    if (CheckEachDotMemberNameComplyIEC(preStr))
                    {
                        completionWindow = ShowCompletionWindow(textArea, new FilterButtonVisibility(false, false, false, false, false, false, false, false, false, false), CompletionFilterOption);
                        // A trailing comma is dropped so the member items are computed from the
                        // name alone.
                        if (preStr.Substring(preStr.Length - 1, 1) == ",")
                        {
                            preStr = preStr.Substring(0, preStr.Length - 1);
                        }
                        var data = completionWindow.CompletionList.CompletionData;
                        if (!IsCompletionMembersDataHidden(textArea))
                        {
                            AddMemberCompletionData(data, preStr);
                        }

                        completionWindow.CompletionList.IsShowNoItems(data);
                        return;
                    }
                }
                else if (preStr != null && !hideCompletionWindowCharacters.Any(x => preStr.Contains(x)))
                {
                    // This path needs a non-null preStr with no hide character anywhere in it, and
                    // the position must not be in a comment.
                    if (!IsComment(TextEditorView, CurrentOffset, preStr))
                    {
                        completionWindow = ShowCompletionWindow(textArea, FilterButtonVisibility, CompletionFilterOption);
                        var data = completionWindow.CompletionList.CompletionData;
                        AddCompletionData(data);

                        completionWindow.CompletionList.IsShowNoItems(data);
                        // The entry matching preStr is pre-selected. With a selection, preStr is
                        // only the single character before it.
                        completionWindow.CompletionList.SelectItem(preStr);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 检查各级命名是否遵循IEC命名规则。
        /// 1. 数组存在方括号，则检查方括号之前的部分；
        /// 2. 中间部分不能为空，且只允许数字、大小写字母和下划线，第一个字符不允许数字
        /// 3. 如果最后一个字符是点的话，自动移除。
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        protected bool CheckEachDotMemberNameComplyIEC(string inputString)
        {
            // A null, empty or whitespace input fails at once.
            if (!string.IsNullOrWhiteSpace(inputString))
            {
                //如果最后一个字符是点.，移除
                if (inputString.LastIndexOf(@".") == inputString.Length - 1)
                {
                    inputString = inputString.Remove(inputString.Length - 1);
                }

                // Example: "arr[3].Field." becomes "arr[3].Field" and splits into "arr[3]" and
                // "Field". The subscript is cut from the first part, and both "arr" and "Field"
                // must get an empty error from GetNameError called with 42.
                return inputString.Split('.').ToList().Select(x => IsArrayString(x) ? x.Remove(x.IndexOf('[')) : x).ToList().
                TrueForAll(x => string.IsNullOrWhiteSpace(ValidationNameHelper.GetNameError(x, 42)));
            }
            return false;
        }

        protected bool IsArrayString(string varName)
        {
            // "x[2]" qualifies. "x]2[" and "x[2]y" do not, because '[' must come first and the
            // string must end with ']'.
            if (varName.Contains('[') && varName.Contains(']') && varName.IndexOf('[') < varName.IndexOf(']') && varName.Last() == ']')
                return true;
            return false;
        }

        /// <summary>
        /// 猜猜你所需要的代码
        /// </summary>
        /// <param name="textArea"></param>
        protected virtual bool AutoCodeSnippet(TextArea textArea)
        {
            // The base class produces no snippet and reports false.
            return false;
        }

        /// <summary>
        /// 在智能补完下拉列表里添加固定项
        /// </summary>
        /// <returns></returns>
        protected virtual void InitialFixedCompletionData(IList<ICompletionData> data)
        {

        }

        /// <summary>
        /// 在智能补完下拉列表里添加自动更新项
        /// </summary>
        protected virtual void AddCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                // The list is cleared first, so each opening rebuilds it from scratch.
                data.Clear();

                List<ICompletionData> cdata = new List<ICompletionData>();
                //添加固定项
                if (FixedCompletionData?.Count > 0)
                {
                    foreach (var item in FixedCompletionData)
                    {
                        cdata.Add(item);
                    }

                    // The copied fixed items and the target list go to
                    // ReOrderComplationDataByText. With no fixed items, data stays empty.
                    ReOrderComplationDataByText(cdata, ref data);
                }
            }
        }

        #endregion

        #region 代码折叠

        public virtual void FoldingChanging(object sender, EventArgs e)
        {
            // This debounces folding updates. While the worker is running or sleeping, restarting
            // the stopwatch extends its wait. foldingThread must already be assigned, because its
            // ThreadState is read without a null check.
            if (foldingThread.ThreadState == ThreadState.Running || foldingThread.ThreadState == ThreadState.WaitSleepJoin)
            {
                foldingStopwatch.Restart();
            }
            else
            {
                // A new worker starts only when the previous one is neither running nor sleeping.
                foldingThread = new Thread(UpdateFolding);
                foldingThread.Start();
            }
        }

        public virtual void UpdateFolding()
        {
            if (foldingStrategy != null)
            {
                foldingStopwatch.Restart();
                // The worker polls every 150 ms until 250 ms pass without a restart. With changes
                // at 0 and 200 ms, the second change restarts the clock, so the update waits until
                // at least 450 ms.
                while (foldingStopwatch.ElapsedMilliseconds < 250)
                    Thread.Sleep(150);
                foldingStopwatch.Stop();
                // The folding update is marshalled to the UI thread, since the editor and folding
                // manager are UI objects.
                DispatchHelper.BeginInvoke(new Action(() =>
                {
                    foldingStrategy.UpdateAllFoldings(foldingManager, TextEditorView);
                }));
            }
        }

        //Hint部分
        protected bool TryShowFoldingHint(Point mosuePos)
        {
            // Null when the point is not over text, in which case no hint is shown.
            TextViewPosition? pointPos = TextEditorView.GetPositionFromPoint(mosuePos);
            if (pointPos.HasValue)
            {
                int offset = TextEditorView.Document.GetOffset(pointPos.Value.Line, pointPos.Value.Column);
                foreach (FoldingSection item in foldingManager.AllFoldings)
                {
                    // The bounds are inclusive, and the first folded section in AllFoldings that
                    // contains the offset provides the hint.
                    if (offset >= item.StartOffset && offset <= item.EndOffset && item.IsFolded)
                    {
                        foldingHint.PlacementTarget = TextEditorView;
                        // The popup previews the hidden text of the folded section.
                        peekView.Text = item.TextContent;
                        foldingHint.Content = peekView;
                        foldingHint.IsOpen = true;
                        return true;
                    }
                }
            }
            return false;
        }

        protected void CloseFoldingHint()
        {
            foldingHint.IsOpen = false;
        }

        protected void TextEditor_MouseHover(object sender, MouseEventArgs e)
        {
            Point pos = e.GetPosition(TextEditorView);
            // The folding hint takes priority. The function hint is tried only when the pointer is
            // not over a folded section, and any folding hint still open is then closed.
            if (!TryShowFoldingHint(pos))
            {
                TryShowFunctionHint(pos);
                CloseFoldingHint();
            }
        }
        protected void TextEditor_MouseHoverStopped(object sender, MouseEventArgs e)
        {
            // When hovering stops, both hint popups close.
            CloseFoldingHint();
            CloseFunctionHint();
        }

        #endregion
        #endregion
    }
}
