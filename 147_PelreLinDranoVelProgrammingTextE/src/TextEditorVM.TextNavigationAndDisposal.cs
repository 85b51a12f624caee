/*
 * Editor view-model members for moving the caret and selection to lines or offsets, for finding
 * which highlighting span covers a piece of text, and for releasing the editor when it is
 * disposed. Line numbers from callers are clamped by GetValidDocumentLine before use. The
 * JumpToText overloads all end in the protected editor overload, which selects, scrolls and then
 * focuses the editor later through the dispatcher. Comment checks build a line highlighting either
 * from a throw-away copy of the document or from the cached DocumentHighlighter over the live
 * document. On dispose, DetachAllEvents unhooks the handlers from the view, its document, the
 * shell, the language manager and the settings object before the base dispose runs, and name or
 * variable change events are passed on to virtual hooks that subclasses override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
// using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Rendering;
using PelreLin.DranoVel.Programming.TextEditor.FindReplace;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.IntelliSense;
using System.Windows.Threading;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Library;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Docking;
// using ICSharpCode.AvalonEdit.Search;
using PelreLin.DranoVel.Programming.Project;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using System.Reflection.Emit;
using Microsoft.Win32;
using PelreLin.DranoVel.UIFramework;
using UserControl = System.Windows.Controls.UserControl;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using PelreLin.DranoVel.Programming.Utility.EventArg;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorVM : DeviceDocumentPanelViewModel, IFindReplace, IDebugFunction, IOnlineEditFunction
    {
        /// <summary>
        /// Ignores its argument and recomputes the status through SetEditorStatus, as
        /// RefreshEditorStatus below also does.
        /// </summary>
        private void UpdateEditorStatus(object o)
        {
            SetEditorStatus();
        }

        private void RefreshEditorStatus(object o)
        {
            SetEditorStatus();
        }

        /// <summary>
        /// Passes only the key event arguments on to the view-model's PreviewKeyDown logic and
        /// drops the sender.
        /// </summary>
        private void TextEditorView_PreviewKeyDownHandler(object s, KeyEventArgs e)
        {
            TextEditorView_PreviewKeyDown(e);
        }

        /// <summary>
        /// Holds the same characters as singleVariableSplitChars, including '.', brackets and
        /// newline.
        /// </summary>
        protected static readonly char[] hideCompletionWindowCharacters = new char[] { '.', '\n', ' ', '(', ')', '[', ']', ':', '^', '+', '-', '*', '/', '*', '<', '>', '=', '&', ';', ',', '@', '#' };

        /// <summary>
        /// Both icons are built once per process from pack URIs into static fields and shared by
        /// every editor instance.
        /// </summary>
        protected static ImageSource iconStartContinueRun = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContinueRun.ico"));
        protected static ImageSource iconStopContinueRun = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContinueRun_Stop.ico"));

        /// <summary>
        /// One static editor instance shared by all view-models: word wrap on, font size 22, black
        /// text, no column ruler and a wrap indentation of 120.
        /// </summary>
        protected static ICSharpCode.AvalonEdit.TextEditor printView = new ICSharpCode.AvalonEdit.TextEditor
        {
            WordWrap = true,
            FontSize = 22,
            Foreground = Brushes.Black,
            Options = new ICSharpCode.AvalonEdit.TextEditorOptions { ShowColumnRuler = false, WordWrapIndentation = 120 }
        };

        /// <summary>
        /// Public static mutable brushes and thickness, so a change made through one editor is seen
        /// by all of them.
        /// </summary>
        public static Brush HintBackgroundBrush = new SolidColorBrush(Colors.LightYellow);
        public static Brush HintBorderBrush = new SolidColorBrush(Colors.DimGray);
        public static Thickness HintBorderThickness = new Thickness(2);

        public static Brush BlueBrush = new SolidColorBrush(Colors.Blue);
        public static Brush BlackBrush = new SolidColorBrush(Colors.Black);
        public static Brush DarkGreenBrush = new SolidColorBrush(Colors.DarkGreen);

        /// <summary>
        /// Zoom limits are 50 and 400, with 10 as the mouse zoom ratio.
        /// </summary>
        protected static readonly double MAX_ZOOM_VALUE = 400.0;
        protected static readonly double MIN_ZOOM_VALUE = 50.0;
        protected static readonly int MOUSE_ZOOM_RATIO = 10;

        /// <summary>
        /// The split sets differ only in members: standard drops '.', newline, space, brackets and
        /// comma; sequential keeps comma and newline but drops '.' and brackets; single adds '.'
        /// and brackets; CancelComma is sequential without ',' and '@'.
        /// </summary>
        public static readonly char[] standardSplitChars = { '(', ')', ':', '^', '+', '-', '*', '/', '*', '<', '>', '=', '&', ';', '@', '#' };
        public static readonly char[] sequentialVariableSplitChars = { '\n', ' ', '(', ')', ':', '^', '+', '-', '*', '/', '*', '<', '>', '=', '&', ';', ',', '@', '#' };
        public static readonly char[] singleVariableSplitChars = { '.', '\n', ' ', '(', ')', '[', ']', ':', '^', '+', '-', '*', '/', '*', '<', '>', '=', '&', ';', ',', '@', '#' };
        public static readonly char[] sequentialVariableSplitChars_CancelComma = { '\n', ' ', '(', ')', ':', '^', '+', '-', '*', '/', '*', '<', '>', '=', '&', ';', '#' };

        protected enum AreaCommentType
        {
            ST_STYLE,
            C_STYLE
        }

        /// <summary>
        /// Byte-backed, so the values run 0 for ASSIGN through 5 for CASE in declaration order.
        /// </summary>
        private enum CodeTemplateIndex : byte
        {
            ASSIGN,
            IF,
            REPEAT,
            WHILE,
            FOR,
            CASE
        }

        public void ReplaceText(string input)
        {
            // Replaces the whole document content in one assignment, not a range of it.
            TextEditorView.Text = input;
        }

        /// <summary>
        /// Returns false and leaves the selection alone when the range runs outside the text; with
        /// 20 characters of text, offset 18 and length 5 give 23 &gt; 20, so false.
        /// </summary>
        public bool SelectText(int offset, int length)
        {
            bool result = true;

            if (offset < 0 || offset + length > TextEditorView.Text.Length)
            {
                result = false;
            }
            else
            {
                TextEditorView.Select(offset, length);

                // Focus is queued at Loaded priority so it runs after pending layout and
                // rendering, once the selection has been applied.
                Caret.BringCaretToView();
                Application.Current.Dispatcher.BeginInvoke(
                   new Action(() => { TextEditorView.Focus(); }),
                   DispatcherPriority.Loaded);
            }
            return result;
        }

        /// <summary>
        /// A positive offset wins over line; otherwise the selection starts at the start of the
        /// clamped line with the given length.
        /// </summary>
        public void JumpToText(int line, int offset = 0, int length = 0)
        {
            if (offset > 0)
            {
                JumpToText(TextEditorView, offset, length);
            }
            else
            {
                DocumentLine documentLine = GetValidDocumentLine(line);
                if (documentLine != null)
                {
                    JumpToText(TextEditorView, documentLine.Offset, length);
                }
            }
        }

        public void JumpToText(int line, int columnOfLine = 0)
        {
            // SFC에서 클릭된 Error를 찾아갈 때 사용되는 메소드
            // 특정 Line의 특정 Position으로 이동한다.
            DocumentLine documentLine = GetValidDocumentLine(line);
            if (documentLine != null)
            {
                JumpToText(TextEditorView, documentLine.Offset + columnOfLine, 0);
            }
        }

        /// <summary>
        /// Marks this document active, selects the range and puts the caret at its end, so offset
        /// 10 and length 4 leave the caret at 14 before the view scrolls to the caret's line.
        /// </summary>
        protected void JumpToText(ICSharpCode.AvalonEdit.TextEditor editor, int offset, int length)
        {
            IsActive = true;
            if (editor != null)
            {
                editor.Select(offset, length);
                editor.CaretOffset = offset + length;
                editor.TextArea.Caret.Show();
                editor.TextArea.Caret.BringCaretToView();
                editor.ScrollToLine(Caret.Line);

                // Focus is deferred for the same reason as in SelectText: an immediate Focus call
                // could run before the editor is laid out.
                Application.Current.Dispatcher.BeginInvoke(
                   new Action(() => { editor.Focus(); }),
                   DispatcherPriority.Loaded);
            }
        }

        protected DocumentLine GetValidDocumentLine(int line)
        {
            DocumentLine documentLine;
            int textEditorViewLineCount = TextEditorView.Document.LineCount;
            if (line > TextEditorView.Document.LineCount)
            {
                documentLine = TextEditorView.Document.GetLineByNumber(textEditorViewLineCount);
            }
            else if (line < 1)
            {
                documentLine = TextEditorView.Document.GetLineByNumber(1);
            }
            else
            {
                documentLine = TextEditorView.Document.GetLineByNumber(line);
            }

            return documentLine;
        }

        /// <summary>
        /// Var List나 FDC에서 Jump 시작 시 line에 대한 글자 수 length 취득을 위한 Method 
        /// </summary>
        /// <param name="line">Jump 할 Line</param>
        /// <returns>Jump 시작할 Line의 Line자 수 length</returns>
        public int GetLength(int line)
        {
            // DocumentLine.Length excludes the line delimiter, so this is the visible character
            // count of the clamped line.
            return GetValidDocumentLine(line).Length;
        }

        /// <summary>
        /// findText is used as a case-insensitive regex pattern, and every match anywhere in
        /// source, including inside longer words, becomes the upper-cased pattern text; index and
        /// length describe only the first match, e.g. "if a then if" with "if" gives "IF a then
        /// IF", index 0, length 2.
        /// </summary>
        protected bool KeywordToUpper(ref string source, string findText, out int index, out int length)
        {
            bool result = false;

            index = -1;
            length = -1;

            Regex reg = new Regex(findText, RegexOptions.IgnoreCase); // 대소문자 구분하지 않음
            Match m = reg.Match(source);
            if (m.Success)
            {
                index = m.Index;
                length = m.Length;

                // The replacement is the upper-cased pattern string itself, not each matched text
                // upper-cased.
                string upper = findText?.ToUpper();
                source = reg.Replace(source, upper);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Same rewrite as the overload above without reporting where the first match was; returns
        /// false and leaves source unchanged when nothing matches.
        /// </summary>
        protected bool KeywordToUpper(ref string source, string findText)
        {
            Regex reg = new Regex(findText, RegexOptions.IgnoreCase); // 대소문자 구분하지 않음
            Match m = reg.Match(source);

            if (m.Success)
            {
                string upper = findText?.ToUpper();
                source = reg.Replace(source, upper);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Tells whether inputText, if typed at offset, would fall inside a comment. The text is
        /// inserted into a copy of the document, one line is highlighted with a new
        /// DocumentHighlighter, and the text is removed again; the live document is left untouched.
        /// </summary>
        protected bool IsComment(ICSharpCode.AvalonEdit.TextEditor editor, int offset, string inputText)
        {
            bool result = false;


            if (editor != null)
            {
                var textDocument = new TextDocument(editor.Document.Text);

                IHighlightingDefinition textDifinition = editor.SyntaxHighlighting;
                if (editor.SyntaxHighlighting != null)
                {
                    if (inputText != null)
                    {
                        // The line number is read before the insert, while offset still refers to
                        // the original text.
                        int line = textDocument.GetLineByOffset(offset).LineNumber;

                        textDocument.Insert(offset, inputText);

                        // A fresh highlighter over the copy is used so the cached
                        // DocumentHighlighter of the live document sees none of the temporary
                        // insert.
                        IHighlighter documentHighlighter = new DocumentHighlighter(textDocument, textDifinition);

                        HighlightedLine highlightedLine = documentHighlighter.HighlightLine(line);

                        // The highlighted line has already been built, so removing the text here
                        // does not change the sections tested below.
                        textDocument.Remove(offset, inputText.Length);

                        foreach (HighlightedSection section in highlightedLine.Sections)
                        {
                            // True only when one section covers the whole inserted span and uses
                            // the definition's "Comment" color; for "x := 1; // note" with "a"
                            // typed at the end of the line, the trailing comment section covers
                            // it.
                            if ((section.Offset <= offset) &&
                                (offset + inputText.Length <= section.Offset + section.Length) &&
                                (section.Color == textDifinition.GetNamedColor("Comment")))
                            {
                                result = true;
                            }
                        }
                    }
                }
            }

            return result;
        }

        public bool IsComment(int offset, int length)
        {
            return IsComment(TextEditorView, offset, length);
        }

        /// <summary>
        /// Virtual so that languages with other comment rules can replace the check; the default
        /// looks for the "Comment" named color.
        /// </summary>
        protected virtual bool IsComment(ICSharpCode.AvalonEdit.TextEditor editor, int offset, int length)
        {
            return IsMatchedColor(editor, offset, length, "Comment");
        }

        /// <summary>
        /// Unlike the inserting IsComment, this highlights the live document through the cached
        /// DocumentHighlighter and stops at the first section that fully covers
        /// offset..offset+length in the named color.
        /// </summary>
        protected virtual bool IsMatchedColor(ICSharpCode.AvalonEdit.TextEditor editor, int offset, int length, string colorName)
        {
            bool result = false;

            if (editor != null)
            {
                if (editor.SyntaxHighlighting != null)
                {
                    int line = editor.Document.GetLineByOffset(offset).LineNumber;

                    HighlightedLine highlightedLine = DocumentHighlighter.HighlightLine(line);

                    foreach (HighlightedSection section in highlightedLine.Sections)
                    {
                        if ((section.Offset <= offset) && (offset + length <= section.Offset + section.Length) &&
                            (section.Color == DocumentHighlighter.GetNamedColor(colorName)))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Created lazily on first read from the view's current document and SyntaxHighlighting,
        /// then kept in the field; later reads return the same instance.
        /// </summary>
        public IHighlighter DocumentHighlighter
        {
            get
            {
                if (documentHighlighter == null)
                {
                    var textDocument = TextEditorView.Document;

                    IHighlightingDefinition textDifinition = TextEditorView.SyntaxHighlighting;
                    documentHighlighter = new DocumentHighlighter(textDocument, textDifinition);
                }

                return documentHighlighter;
            }
        }

        /// <summary>
        /// Looks only at the current line, from its start up to offset, and returns the name in
        /// front of the last "(" found there, or null when there is none or document is null.
        /// </summary>
        protected string GetClosetFuncNameByBackwardSearch(TextDocument document, int offset)
        {
            Match match = null;
            if (document != null)
            {
                DocumentLine DocumentLine = document.GetLineByOffset(offset);
                string str = document.GetText(DocumentLine.LineNumber);

                str = str.Substring(0, offset - DocumentLine.Offset);
                // Matches an identifier of at least two characters, dots allowed, then optional
                // whitespace and "("; for "x := MAX(a, LIMIT(b" the last match is "LIMIT(".
                MatchCollection mc = Regex.Matches(str, "[a-zA-Z_][\\w.]+(\\s+)?\\(");
                if (mc.Count > 0)
                {
                    str = str.Substring(mc[mc.Count - 1].Index);
                    // The lookahead keeps "(" out of the match, so the example above yields
                    // "LIMIT".
                    match = Regex.Match(str, "[a-zA-Z_][\\w.]+(?=(\\s+)?\\()");
                }
            }
            return match?.Value;
        }

        /// <summary>
        /// Events are detached before the base dispose so no handler of this instance runs against
        /// a disposed view-model.
        /// </summary>
        protected override void OnDispose()
        {
            DetachAllEvents();
            base.OnDispose();
        }

        /// <summary>
        /// Every handler is removed from the same publisher object it names, so the shell, the
        /// language manager, the settings instance and the add-symbol view-model stop holding
        /// references to this instance.
        /// </summary>
        private void DetachAllEvents()
        {
            PouOrDut_DetachEvents();
            searchManager.CloseWindow();

            TextEditorView.GotFocus -= View_GotFocus;

            Caliburn.Micro.IoC.Get<IShell>().ThemeChanged -= SHell_ThemeChanged;

            // Only a SelectionMouseHandler carries DragExceptionEvent; any other mouse selection
            // handler is left alone.
            SelectionMouseHandler h = TextEditorView.TextArea.DefaultInputHandler.MouseSelection as SelectionMouseHandler;
            if (h != null)
            {
                h.DragExceptionEvent -= SelectionMouseHandler_DragExceptionEvent;
            }

            TextEditorView.TextArea.TextView.SetBookmarkEvent -= OnSetBookmark;
            TextEditorView.Document.PropertyChanged -= TextDocument_PropertyChanged;

            TextEditorView.TextChanged -= RaiseTextChanged;
            TextEditorView.TextArea.TextEntered -= TextArea_TextEntered;
            TextEditorView.TextArea.TextEntering -= TextArea_TextEntering;

            TextEditorView.Document.Changing -= Document_Changing;
            TextEditorView.MouseHover -= TextEditor_MouseHover;
            TextEditorView.MouseHoverStopped -= TextEditor_MouseHoverStopped;
            TextEditorView.TextArea.MouseLeftButtonUp -= TextEditor_MouseLeftButtonUp;

            PropertyChanged -= TextEditorViewModel_PropertyChanged;

            if (VariableTableView != null)
            {
                VariableTableView.GotFocus -= View_GotFocus;
            }

            // Walks window content, then view, then DataContext; any null step or different type
            // yields null and skips the unsubscription.
            var addSymbolVM = (addSymbolWindow?.CustomContent as PelreLin.DranoVel.VariableTable.AddSymbolView)?.DataContext as PelreLin.DranoVel.VariableTable.AddSymbolViewModel;
            if (addSymbolVM != null)
            {
                addSymbolVM.Confirmed -= AddSymbolViewModel_Confirmed;
                addSymbolVM.Cancel -= AddSymbolViewModel_Cancel;
            }

            DeviceInfoObject_DetachEvents();

            if (parentWindow != null)
            {
                parentWindow.LocationChanged -= ParentWindow_LocationChanged;
            }

            languageManager.LanguageChanged -= LanguageManager_LanguageChanged;

            // The overstrike handler and the settings listener are removed, and the edit mode
            // saved, only when overstrike toggling is allowed; any null along the chain also skips
            // this.
            if (this.TextEditorView?.TextArea?.Options?.AllowToggleOverstrikeMode == true)
            {
                TextEditorView.TextArea.OverstrikeModeChanged -= OnTextAreaOverstrikeModeChanged;
                ProgrammingSettingOption.Instance().PropertyChanged -= ProgrammingSetting_PropertyChanged;
                SaveProgrammingEditMode();
            }
        }

        ~TextEditorVM()
        {

        }

        /// <summary>
        /// Only the MetropolisDark and Office2016White theme names change the text color; any other
        /// theme leaves the foreground as it was.
        /// </summary>
        protected virtual void SHell_ThemeChanged(object sender, EventArgs e)
        {
            IShell shell = Caliburn.Micro.IoC.Get<IShell>();
            if (shell.ThemeName == "MetropolisDark")
            {
                TextEditorView.Foreground = new SolidColorBrush(Colors.White);
            }
            else if (shell.ThemeName == "Office2016White")
            {
                TextEditorView.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Reacts only to the "Name" property; a null argument is tolerated and ignored.
        /// </summary>
        public void PouOrDut_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e?.PropertyName == "Name")
            {
                EditorName = GetEditorName(); // GetEditorName
            }
        }

        /// <summary>
        /// A null new name is ignored; otherwise the stored element name is updated before the
        /// editor name is rebuilt, since the name may be built from it.
        /// </summary>
        public void SfcElement_NameChanged(object sender, NameChangedEventArgs e)
        {
            if (e.NewItem != null)
            {
                SfcElementName = e.NewItem;
                EditorName = GetEditorName(); 
            }
        }

        /// <summary>
        /// Default gives an empty name; subclasses supply the real one.
        /// </summary>
        protected virtual string GetEditorName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Forwards a rename only for global variables or variables owned by this editor's local
        /// worksheet, and only when an old name exists.
        /// </summary>
        protected virtual void OnVarModified(object sender, VarModifiedEventArgs e)
        {
            if (e != null)
            {
                Scope scope = e.Scope;
                string owner = e.Owner;
                string oldVarName = e.OldVarName;
                string newVarName = e.NewVarName;

                if (scope == Scope.Global || LocalVarWorkSheet.Name.Equals(owner))
                {
                    if (!string.IsNullOrEmpty(oldVarName))
                    {
                        OnVarModified(scope, oldVarName, newVarName);
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses that must update their text when a variable is renamed.
        /// </summary>
        protected virtual void OnVarModified(Scope scope, string oldVarName, string newVarName)
        {
        }

        /// <summary>
        /// Only renames in function scope with a non-empty old name reach OnFunctionPouNameChagned.
        /// </summary>
        protected void OnTypeObjectModified(object sender, TypeObjectModifiedEventArgs e)
        {
            if (e != null)
            {
                TypeObjectScope scope = e.Scope;
                string oldVarName = e.OldObjectName;
                string newVarName = e.NewObjectName;

                if (scope == TypeObjectScope.Function && !string.IsNullOrEmpty(oldVarName))
                {
                    OnFunctionPouNameChagned(oldVarName, newVarName);
                }
            }
        }

        protected virtual void OnFunctionPouNameChagned(string oldVarName, string newVarName)
        {
        }

        /// <summary>
        /// A language change only refreshes the programming edit mode.
        /// </summary>
        protected virtual void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            RefreshProgrammingEditMode();
        }
    }


}
