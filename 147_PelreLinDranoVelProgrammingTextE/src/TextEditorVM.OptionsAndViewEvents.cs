/*
 * Applies the programming settings to the embedded AvalonEdit editor and handles the editor's view
 * and document events. The colour and font loaders write each option group into the named colours
 * of the current syntax-highlighting definition and into the API-function and global-variable
 * colorizers registered as line transformers. The colour loader ends by calling SetTextViewColors,
 * which the read-only property handler also calls. The other handlers close hint popups on key
 * presses and refresh bookmarks when the line count changes. They also sync edited text back to
 * the base Text, record inserted ranges, and select the matching tree node and library node when a
 * view gains focus.
 */
namespace PelreLin.DranoVel.Programming.TextEditor
{
    using Caliburn.Micro;
    using ENUM_TEXTEDITOR_COLOR = PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.ENUM_TEXTEDITOR_COLOR;
    using PelreLin.DranoVel.IntelliSense;
    using PelreLin.DranoVel.Localization;
    using PelreLin.DranoVel.Programming.Checker;
    using PelreLin.DranoVel.Programming.Library;
    using PelreLin.DranoVel.Programming.Library.LibraryManager;
    using PelreLin.DranoVel.Programming.TextEditor;
    using PelreLin.DranoVel.Programming.TextEditor.Colorizer;
    using PelreLin.DranoVel.Programming.UI.Utility;
    using PelreLin.DranoVel.Programming.UI.Utility.Command;
    using PelreLin.DranoVel.Programming.UI.Utility.Extension;
    using PelreLin.DranoVel.Programming.UI.Utility.Function;
    using PelreLin.DranoVel.Programming.UI.Utility.Layout;
    using PelreLin.DranoVel.Programming.Utility.EventArg;
    using PelreLin.DranoVel.Programming.Utility.Option;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Globalization;
    using PelreLin.DranoVel.UIFramework.Modules.Layout;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;
    using PelreLin.DranoVel.VariableTable;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    public abstract partial class TextEditorVM : DeviceDocumentPanelViewModel, IFindReplace, IDebugFunction, IOnlineEditFunction
    {
        /// <summary>
        /// Reads every colour by casting an ENUM_TEXTEDITOR_COLOR member to an index into
        /// option.TextEditorColors and converts it from System.Drawing to WPF media colour. A null
        /// option leaves every brush unchanged.
        /// </summary>
        protected void LoadTextEditorColorOptions(ProgrammingSettingOption option)
        {
            if (option == null)
            {
                return;
            }

            System.Windows.Media.Color color;
            // The active-line and background brushes are stored in fields here rather than
            // assigned to the view.
            System.Drawing.Color mathCaretLineColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.EDIT_AREA_ACTIVELINE_BACKGROUND];
            this.offlineCurrentLineBrush = new System.Windows.Media.SolidColorBrush(mathCaretLineColor.ToMediaColor());

            System.Drawing.Color mathbackGroundColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.EDIT_AREA_BACKGROUND];
            this.offlineBackGroundBrush = new System.Windows.Media.SolidColorBrush(mathbackGroundColor.ToMediaColor());

            System.Drawing.Color selectColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.EDIT_AREA_SELECT_BACKGROUND];
            // Selection, matched-word highlight and foreground are set whether or not a
            // highlighting definition is loaded.
            this.TextEditorView.TextArea.SelectionBrush = new System.Windows.Media.SolidColorBrush(selectColor.ToMediaColor());

            System.Drawing.Color matchBorderColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.EDIT_AREA_SIMILAR_WORD_BACKGROUND];
            this.TextEditorView.Options.HighlightMatchedBgColor = matchBorderColor.ToMediaColor();

            System.Drawing.Color foreColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.GENERAL_TEXT_COLOR];
            this.TextEditorView.Foreground = new System.Windows.Media.SolidColorBrush(foreColor.ToMediaColor());

            // Without a highlighting definition, all keyword, API, comment, punctuation and
            // global-variable colours are skipped, but SetTextViewColors still runs at the end.
            var hl = this.TextEditorView.SyntaxHighlighting;
            if (hl != null)
            {
                // The basic colour is shared by four highlighting groups: TypeKeywords, Operators,
                // ControlFlow and Keywords. Any group missing from the definition is skipped.
                System.Drawing.Color commandColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC];
                color = commandColor.ToMediaColor();

                var typeKeywords = hl.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("TypeKeywords"));
                if (typeKeywords != null)
                {
                    typeKeywords.Foreground = typeKeywords.Foreground = new ICSharpCode.AvalonEdit.Highlighting.SimpleHighlightingBrush(color);
                }

                var operators = hl.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Operators"));
                if (operators != null)
                {
                    operators.Foreground = operators.Foreground = new ICSharpCode.AvalonEdit.Highlighting.SimpleHighlightingBrush(color);
                }

                var controlFlow = hl.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("ControlFlow"));
                if (controlFlow != null)
                {
                    controlFlow.Foreground = controlFlow.Foreground = new ICSharpCode.AvalonEdit.Highlighting.SimpleHighlightingBrush(color);
                }

                var keywords = hl.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Keywords"));
                if (keywords != null)
                {
                    keywords.Foreground = keywords.Foreground = new ICSharpCode.AvalonEdit.Highlighting.SimpleHighlightingBrush(color);
                }

                // The API colour goes both to the MethodName group and to the first
                // ApiFunctionColorizer among the line transformers, so both kinds of API text look
                // the same.
                System.Drawing.Color apiColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API];
                color = apiColor.ToMediaColor();

                var methods = hl.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("MethodName"));
                if (methods != null)
                {
                    methods.Foreground = methods.Foreground = new ICSharpCode.AvalonEdit.Highlighting.SimpleHighlightingBrush(color);
                }

                var apiFunctionColorizer = this.TextEditorView.TextArea.TextView.LineTransformers?.OfType<ApiFunctionColorizer>()?.FirstOrDefault();
                if (apiFunctionColorizer != null)
                {
                    apiFunctionColorizer.ForeGround = new System.Windows.Media.SolidColorBrush(color);
                }

                // Comments get their own colour from the SPECIAL_TEXT_COMMENT slot.
                System.Drawing.Color commentColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT];
                color = commentColor.ToMediaColor();

                var commentForeground = hl.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Comment"));
                if (commentForeground != null)
                {
                    commentForeground.Foreground = new ICSharpCode.AvalonEdit.Highlighting.SimpleHighlightingBrush(color);
                }

                // The SPECIAL_TEXT_OPERATOR slot colours the Punctuation group, not the Operators
                // group, which takes the basic colour above.
                System.Drawing.Color punctuationColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR];
                color = punctuationColor.ToMediaColor();

                var punctuation = hl.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Punctuation"));
                if (punctuation != null)
                {
                    punctuation.Foreground = punctuation.Foreground = new ICSharpCode.AvalonEdit.Highlighting.SimpleHighlightingBrush(color);
                }

                // Unlike the API colorizer, every GlobalVarColorizer in the line transformers
                // receives the global-variable brush.
                System.Drawing.Color globalvarColor = option.TextEditorColors[(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR];
                color = globalvarColor.ToMediaColor();

                this.TextEditorView.TextArea.TextView.LineTransformers?.OfType<GlobalVarColorizer>()?.ForEach(x => x.ForeGround = new System.Windows.Media.SolidColorBrush(color));
            }

            // Runs after all brushes and group colours have been assigned.
            this.SetTextViewColors();
        }

        /// <summary>
        /// Applies font style and weight for one option group, or for all groups when index keeps
        /// its default of -1. For example, passing SPECIAL_TEXT_COMMENT touches only the Comment
        /// group. Each group's style and weight are derived from a single option value through
        /// FontUtility.
        /// </summary>
        protected void LoadTextEditorFontOptions(ProgrammingSettingOption option, ENUM_TEXTEDITOR_COLOR index = (ENUM_TEXTEDITOR_COLOR)(-1))
        {
            if (option == null)
            {
                return;
            }

            System.Windows.FontStyle fontStyle;
            System.Windows.FontWeight fontWeight;

            // Returning here also skips the colorizers. With no highlighting definition, even the
            // API and global-variable colorizer fonts stay unchanged.
            var hlDefinition = this.TextEditorView.SyntaxHighlighting;
            if (hlDefinition == null)
            {
                return;
            }

            // The same four groups that share the basic colour also share the basic font style.
            if (index == (ENUM_TEXTEDITOR_COLOR)(-1) || index == ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC)
            {
                fontStyle = FontUtility.ToFontStyle(option.BasicFontStyle);
                fontWeight = FontUtility.ToFontWeight(option.BasicFontStyle);

                var typeKeywords = hlDefinition.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("TypeKeywords"));
                if (typeKeywords != null)
                {
                    typeKeywords.FontStyle = fontStyle;
                    typeKeywords.FontWeight = fontWeight;
                }

                var operators = hlDefinition.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Operators"));
                if (operators != null)
                {
                    operators.FontStyle = fontStyle;
                    operators.FontWeight = fontWeight;
                }

                var controlFlow = hlDefinition.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("ControlFlow"));
                if (controlFlow != null)
                {
                    controlFlow.FontStyle = fontStyle;
                    controlFlow.FontWeight = fontWeight;
                }

                var keywords = hlDefinition.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Keywords"));
                if (keywords != null)
                {
                    keywords.FontStyle = fontStyle;
                    keywords.FontWeight = fontWeight;
                }
            }

            // The API font goes to MethodName and to the first ApiFunctionColorizer only, matching
            // how the colour loader treats them.
            if (index == (ENUM_TEXTEDITOR_COLOR)(-1) || index == ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API)
            {
                fontStyle = FontUtility.ToFontStyle(option.ApiFontStyle);
                fontWeight = FontUtility.ToFontWeight(option.ApiFontStyle);

                var methods = hlDefinition.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("MethodName"));
                if (methods != null)
                {
                    methods.FontStyle = fontStyle;
                    methods.FontWeight = fontWeight;
                }

                var apiFunctionColorizer = this.TextEditorView.TextArea.TextView.LineTransformers.OfType<ApiFunctionColorizer>().FirstOrDefault();
                if (apiFunctionColorizer != null)
                {
                    apiFunctionColorizer.FontStyle = fontStyle;
                    apiFunctionColorizer.FontWeight = fontWeight;
                }
            }

            if (index == (ENUM_TEXTEDITOR_COLOR)(-1) || index == ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT)
            {
                fontStyle = FontUtility.ToFontStyle(option.CommentFontStyle);
                fontWeight = FontUtility.ToFontWeight(option.CommentFontStyle);

                var commentForeground = hlDefinition.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Comment"));
                if (commentForeground != null)
                {
                    commentForeground.FontStyle = fontStyle;
                    commentForeground.FontWeight = fontWeight;
                }
            }

            // The operator font option applies to the Punctuation group, mirroring the colour
            // mapping.
            if (index == (ENUM_TEXTEDITOR_COLOR)(-1) || index == ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR)
            {
                fontStyle = FontUtility.ToFontStyle(option.OperatorFontStyle);
                fontWeight = FontUtility.ToFontWeight(option.OperatorFontStyle);

                var punctuation = hlDefinition.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Punctuation"));
                if (punctuation != null)
                {
                    punctuation.FontStyle = fontStyle;
                    punctuation.FontWeight = fontWeight;
                }
            }

            // Style and weight are applied in two passes, each covering every GlobalVarColorizer.
            if (index == (ENUM_TEXTEDITOR_COLOR)(-1) || index == ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR)
            {
                fontStyle = FontUtility.ToFontStyle(option.GlobalVarFontStyle);
                fontWeight = FontUtility.ToFontWeight(option.GlobalVarFontStyle);

                this.TextEditorView.TextArea.TextView.LineTransformers.OfType<GlobalVarColorizer>()?.ForEach(x => x.FontStyle = fontStyle);
                this.TextEditorView.TextArea.TextView.LineTransformers.OfType<GlobalVarColorizer>()?.ForEach(x => x.FontWeight = fontWeight);
            }
        }

        /// <summary>
        /// Handles a drag exception event by raising a warning dialog <br/>
        /// if one was not already raised for this document.
        /// </summary>
        protected void SelectionMouseHandler_DragExceptionEvent()
        {
            // The flag is only read here, so whether repeated drags show the dialog depends on
            // where isCannotDragDropMsgBoxShow is set.
            if (!isCannotDragDropMsgBoxShow)
            {
                this.PopupWarningMsgBox("PRG_NotAllowDrop");
            }
        }

        /// <summary>
        /// msg is a localization key rather than display text. Both it and the title key
        /// BOP_Warning are resolved through the UI framework's language manager before the modal OK
        /// dialog is shown.
        /// </summary>
        public void PopupWarningMsgBox(string msg)
        {
            var languageManager = UIFrameworkManager.LanguageManager;

            MessageBoxService.Show(languageManager.GetString(msg), languageManager.GetString("BOP_Warning"), null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Reacts only to LineCount changes on the document. Adding or removing lines can shift
        /// bookmarked lines, so each bookmark line of the text view is passed to ChangeBookmark.
        /// </summary>
        protected void TextDocument_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.PropertyName == "LineCount")
            {
                foreach (var bookmarkLine in this.TextEditorView.TextArea.TextView.BookmarkLines)
                {

                    ChangeBookmark(bookmarkLine);
                }
            }
        }
        /// <summary>
        /// Lets outside code raise OnDisposedEvent. Nothing happens when there are no subscribers.
        /// </summary>
        public void RaiseOnDisposeEvent()
        {
            this.OnDisposedEvent?.Invoke();
        }
        /// <summary>
        /// Re-raises the editor's change as this view model's TextChanged, with this as sender and
        /// empty args. Nothing is raised while enableTextChanged is false.
        /// </summary>
        protected void RaiseTextChanged(object sender, EventArgs e)
        {
            if (enableTextChanged)
                this.TextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handler ViewModel PropertyChange event
        /// </summary>
        protected void TextEditorViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The folding hint takes its size from the fontSize field, not from the event, so the
            // field must already hold the new value when the notification fires.
            if (e?.PropertyName == "FontSize")
            {
                this.foldingHint.FontSize = fontSize;
            }

            // Switching read-only mode reapplies the view colours.
            if (e?.PropertyName == "IsReadOnly")
            {
                this.SetTextViewColors();
            }
        }

        /// <summary>
        /// Any key press first closes an open folding hint or function hint.
        /// </summary>
        protected virtual void TextEditorView_PreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (this.foldingHint.IsOpen)
            {
                this.CloseFoldingHint();
            }

            if (this.functionHint.IsOpen)
            {
                this.CloseFunctionHint();
            }

            // The && binds tighter than the ||, so the context action runs for Shift+F10 (either
            // Shift key) or for the Apps key on its own.
            if ((e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.LeftShift) || e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.RightShift)) && e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.F10)
                || e.Key == System.Windows.Input.Key.Apps)
            {
                this.OnTextAreaRightButtonDown();
            }
        }

        /// <summary>
        /// Hook for the context-menu key path. The base implementation does nothing.
        /// </summary>
        protected virtual void OnTextAreaRightButtonDown() { }

        /// <summary>
        /// Upper-cases every keyword match in the whole document that contains a lower-case letter
        /// and does not lie in a comment. It returns true if at least one replacement was made. An
        /// empty or null pattern returns false without touching the document.
        /// </summary>
        protected bool TryConvertKeywordUpperCase(string keywordRegexPattern)
        {
            bool isCaseConvertionHappen = false;
            if (!string.IsNullOrEmpty(keywordRegexPattern))
            {
                // IgnoreCase lets mixed-case spellings match; matches that are already upper case
                // are then skipped by the lower-case check.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(keywordRegexPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                string text = string.Empty;
                int offset = 0, length = 0;
                var textEditor = this.TextEditorView.Document;
                // All matches are taken from the text as it was before any replacement. Each
                // Replace reuses the original match's Index and Length.
                var matches = regex.Matches(textEditor.Text);
                if (matches != null && matches.Count > 0)
                {
                    for (int i = 0; i < matches.Count; i++)
                    {
                        text = matches[i].Value;
                        if (text.Any(x => char.IsLower(x)))
                        {
                            offset = matches[i].Index;
                            length = text.Length;
                            if (!this.IsComment(this.TextEditorView, offset, length))
                            {
                                textEditor.Replace(offset, length, text.ToUpper());
                                isCaseConvertionHappen = true;
                            }
                        }
                    }
                }
            }

            return isCaseConvertionHappen;
        }

        /// <summary>
        /// Builds one alternation of whole-word patterns from any number of keyword lists. For
        /// example, lists {IF, THEN} and {END} give \bIF\b|\bTHEN\b|\bEND\b. A null argument array
        /// or no lists returns an empty string.
        /// </summary>
        protected string GetKeywordRegexPattern(params IList<string>[] keywordsList)
        {
            string pattern = string.Empty;

            if (keywordsList != null)
            {
                int keywordCountInFirstDimension = keywordsList.Count();
                if (keywordCountInFirstDimension > 0)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    for (int i = 0; i < keywordCountInFirstDimension; i++)
                    {
                        var keywords = keywordsList[i];
                        int keywordCountInSecondDimension = keywords != null ? keywords.Count() : 0;
                        // Null or empty inner lists add nothing.
                        if (keywords != null && keywords.Any())
                        {
                            for (int j = 0; j < keywordCountInSecondDimension; j++)
                            {
                                sb.Append(@"\b");
                                sb.Append(keywords[j]);
                                sb.Append(@"\b");
                                // A separator is added after every keyword except the last keyword
                                // of the last list.
                                if (i < keywordCountInFirstDimension - 1 || j < keywordCountInSecondDimension - 1)
                                {
                                    sb.Append(@"|");
                                }
                            }
                        }
                    }

                    pattern = sb.ToString();
                }
            }

            return pattern;
        }

        /// <summary>
        /// Wizard hooks. By default, invoking does nothing and the command is always reported as
        /// available.
        /// </summary>
        public virtual void OnInvokeInstructionWizard()
        {
        }

        public virtual bool CanInvokeInstructionWizard()
        {
            return true;
        }
        #region Event

        /// <summary>
        /// Hooks the variable table's focus event so that focusing it syncs the library toolbox,
        /// the same as focusing the editor.
        /// </summary>
        public void OnVariableTableViewChanged()
        {
            if (this.VariableTableView != null)
            {
                this.VariableTableView.GotFocus += this.View_GotFocus;
            }
        }

        /// <summary>
        /// Finds the docked document whose editor view is bound to this view model. It then selects
        /// the tree node with the same content id and tells the library node manager that this
        /// document is now current. It returns without action if the registered layout manager is
        /// not a LayoutManager.
        /// </summary>
        public void SyncLibraryToolBox()
        {
            var layoutMgr = IoC.Get<ILayoutManager>() as LayoutManager;
            if (layoutMgr == null)
            {
                return;
            }

            var dockings = layoutMgr.Layouts.OfType<IDocumentPanel>();

            STViewModel viewModel = null;

            foreach (var layout in dockings)
            {
                viewModel = layout as STViewModel;

                if (viewModel != null && viewModel.TextEditorView.DataContext == this)
                {
                    // Content ids may carry a suffix after a slash. Only the first segment is
                    // matched against tree nodes; for example, an id "Main/Body" selects the node
                    // with id "Main".
                    var splitString = viewModel.ContentId.ToString().Split('/');
                    string ID;
                    if (splitString.Length > 1)
                    {
                        ID = splitString[0];
                    }
                    else
                    {
                        ID = viewModel.ContentId.ToString();
                    }

                    ITreeViewManager treeViewManager = IoC.Get<ITreeViewManager>();
                    var results = treeViewManager.TreeNodeItems.Where(item => item.ContentId.ToString().Equals(ID));
                    // If several nodes share the id, the first one is selected. If none match, the
                    // selection is left as it is.
                    if (results.Any())
                    {
                        treeViewManager.SelectedItem = results.First();
                    }

                    IoC.Get<ILibraryNodeManager>().CurrentDocumentChanged(layout);

                    // Stops at the first matching document, so at most one tree selection and one
                    // library notification happen per call.
                    break;
                }
            }
        }

        protected void View_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Remembers which control gained focus before syncing the toolbox.
            FocusView = sender;
            this.SyncLibraryToolBox();
        }

        public virtual void View_Loaded()
        {
        }

        /// <summary>
        /// For insertions, records the inserted range: inserting 5 characters at offset 120 gives
        /// startOffset 120 and endOffset 125. Pure deletions leave both offsets unchanged. Folding
        /// is updated for every change.
        /// </summary>
        public virtual void Document_Changing(object sender, ICSharpCode.AvalonEdit.Document.DocumentChangeEventArgs e)
        {
            if (e?.InsertionLength > 0)
            {
                this.startOffset = e.Offset;
                this.endOffset = e.Offset + e.InsertionLength;
            }

            FoldingChanging(sender, e);
        }

        /// <summary>
        /// Raise when the TextEditor Text is Changed, okay to be overriden <br/>
        /// when offline or in online edit, it syncs TextEditorView.Text to Text
        /// </summary>
        public virtual void TextEditorView_TextChanged(object sender, EventArgs e)
        {
            // The editor text is copied to base.Text before OnDocToPou runs, so that call sees the
            // updated text.
            if (this.onLineStatus == ONLINE_MODE.OFFLINE || onLineStatus == ONLINE_MODE.EDIT)
            {
                base.Text = this.TextEditorView.Text;

                this.OnDocToPou();
            }
        }
        protected void OnProjectModified(object sender, ProjectModifiedEventArgs e)
        {
        }
        #endregion
    }
}
