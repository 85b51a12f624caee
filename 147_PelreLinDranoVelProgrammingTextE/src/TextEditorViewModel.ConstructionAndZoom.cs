/*
 * Provides the shared setup of an AvalonEdit-based code editor view model, along with its zoom,
 * find-and-replace, bookmark refresh and folding-preview behaviour. The constructor builds the
 * editor control and wires its events to handlers defined here and in the rest of the class. Zoom
 * changes flow from the mouse wheel or the zoom commands into ZoomValue, which clamps the value
 * and then recomputes FontSize. Replace operations read the editor text, apply regex matches, and
 * turn each replacement into a result entry that can jump back to it. Folding updates run on a
 * background thread that is debounced through a shared stopwatch and then marshalled back to the
 * UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Reflection;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Collections.ObjectModel;

using System.Windows.Controls;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Editing;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using ISearchResults = PelreLin.DranoVel.UIFramework.Modules.SearchResults;

using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.Tag;


using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.EventArg;

using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.TextEditor.FindReplace;

using PelreLin.DranoVel.Programming.Address;

using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorViewModel : DeviceDocumentPanelViewModel, 
        ITextAddSymbol, 
        ITextAutoComplete,
        ITextBookmarkable,
        ITextInvokeFbInstance, 
        ITextOnLine,
        UI.Utility.Module.IDebugable,
        UI.Utility.Command.IDebugFunction,
        UI.Utility.Command.IOnlineEditFunction,
        ITextCommandRerouter,
        UIFramework.Commands.ICommandRerouter,
        ITextErrorHandle,
        ITextFindReplace,
        ISearchResults.IFindReplace,
        ITextFoldable,
        ITextZoomable
    {
        #region Members
       
        /// <summary>
        /// Matches dotted name chains such as "a.b_c". Each segment is letters and digits joined by
        /// single underscores, with an optional leading underscore, and it never ends in an
        /// underscore.
        /// </summary>
        protected readonly string IecNamePattern = @"\b((_?([a-zA-Z0-9]+_?)*[a-zA-Z0-9])[.])*(_?([a-zA-Z0-9]+_?)*[a-zA-Z0-9])\b";
        protected readonly string ArrayVarNameExtension = "[...]";
        protected readonly string fakeEnumVariableName = "FakeEnumVariable"; 

        protected string summaryText = "";

        protected List<IBookMarkItem> bookmarks = new List<IBookMarkItem>();
        /// <summary>
        /// Preset zoom percentages for the zoom combo box, bounded by the same minimum and maximum
        /// constants that the ZoomValue setter clamps to.
        /// </summary>
        public ObservableCollection<double> ComboBoxSource { get; set; } = new ObservableCollection<double>() { MIN_ZOOM_VALUE, 100d, 150d, 200d, 250d, 300d, 350d, MAX_ZOOM_VALUE };

        protected UIFramework.Modules.Layout.ILayoutManager layoutManager = UIFrameworkManager.LayoutManager;

        protected IErrorListManager errorListManager = UIFrameworkManager.ErrorListManager;
        protected List<ErrorMessage> errorList = new List<ErrorMessage>();

        protected readonly ILanguageManager languageManager = UIFrameworkManager.LanguageManager;

        protected bool isFirstViewLoaded = true;

        #region GUI Switch Online/Offline

        /// <summary>
        /// The offline and online brush sets for background, caret and current line. The online set
        /// hides the caret with a transparent brush and swaps the gray and white of the background
        /// and the current-line highlight.
        /// </summary>
        protected Brush offlineBackGroundBrush = new SolidColorBrush(Colors.White);
        protected Brush offlineCaretBrush = new SolidColorBrush(Colors.Black);
        protected Brush offlineCurrentLineBrush = new SolidColorBrush(Colors.LightGray);

        protected Brush onlineBackGroundBrush = new SolidColorBrush(Colors.LightGray);
        protected Brush onlineCaretBrush = new SolidColorBrush(Colors.Transparent);
        protected Brush onlineCurrentLineBrush = new SolidColorBrush(Colors.White);

        #endregion GUI Switch Online/Offline

        #region GUI Zoomable

        /// <summary>
        /// Mirrors the editor's font size, so FontSize can be read without touching the control and
        /// can be pushed to the folding tooltip.
        /// </summary>
        protected double fontSize = DefaultFontSize;

        protected int indentSize = DefaultIndenntSize;

        /// <summary>
        /// Gate checked by RaiseTextChanged. While it is false, edits in the editor do not raise
        /// this view model's TextChanged event.
        /// </summary>
        protected bool enableTextChanged = true;

        /// <summary>
        /// Zoom in percent, where 100 means DefaultFontSize. FontSize is derived from this value in
        /// OnZoomChanged.
        /// </summary>
        protected double zoomValue = 100d;
        /// <summary>
        /// Shared between the UI thread and the folding thread. Restarting it from
        /// TextView_VisualLinesChanged extends the wait inside UpdateFolding, which debounces
        /// bursts of visual-line changes.
        /// </summary>
        protected Stopwatch foldingStopwatch = new Stopwatch();

        protected ToolTip foldingToolTip = new ToolTip();
        /// <summary>
        /// Read-only preview editor shown inside foldingToolTip to display the hidden text of a
        /// folded section. Bookmarks and scrollbars are off so it looks like a plain snippet.
        /// </summary>
        protected ICSharpCode.AvalonEdit.TextEditor peekView = new ICSharpCode.AvalonEdit.TextEditor() 
        {
            EnableBookmark = false, 
            HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
            VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
        };

        /// <summary>
        /// False only while OnMouseWheel runs. CanMouseWheel returns it, which blocks a wheel
        /// command from re-entering during handling.
        /// </summary>
        protected bool canMouseWheel = true;

        #endregion GUI Zoomable

        #endregion Members

        #region IEditable

        /// <summary>
        /// Replaces one occurrence. FindNext first moves the selection to the next hit, then the
        /// selected text is checked against the regex, and it is replaced only when the regex
        /// matches that whole selection (index 0 and full length). Returns false when there is no
        /// editor, no info, no regex, or when the selection is not an exact match.
        /// </summary>
        protected virtual bool ReplaceInTextEditor(ISearchResults.IFindReplaceInfo info)
        {
            var isReplaced = false;

            var textEditor = TextEditorView;
            if (textEditor == null) return isReplaced;
            
            if (info != null)
            {
                var regEx = StringMatch.GetRegEx(info, false);

                if (regEx != null)
                {
                    // Move cursor to the text needed to be replaced
                    this.FindNext(info);

                    string text = textEditor.Text.Substring(textEditor.SelectionStart, textEditor.SelectionLength);
                    var match = regEx.Match(text);

                    if (match.Success && match.Index == 0 && match.Length == text.Length)
                    {
                        textEditor.Document.Replace(
                            textEditor.SelectionStart,
                            textEditor.SelectionLength,
                            info.ReplaceEditorValue);

                        isReplaced = true;
                    }
                }
            }

            return isReplaced;
        }

        /// <summary>
        /// Routes a replace-all request to the pane that last had focus. When FocusView is the
        /// variable table, the request goes to that table's view model; otherwise it goes to the
        /// text editor. An empty find or replace value yields an empty result list and changes
        /// nothing.
        /// </summary>
        public virtual IEnumerable<ISearchResults.IFindResultInfo> ReplaceAll(ISearchResults.IFindReplaceInfo info)
        {
            var results = new List<ISearchResults.IFindResultInfo>();

            if (!string.IsNullOrEmpty(info.FindEditorValue) && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                if (this.FocusView is VariableTableView)
                {
                    ISearchResults.IFindReplace variableTableViewModel = ((VariableTableView)this.VariableTableView).DataContext as VariableTableViewModel;
                    if(variableTableViewModel != null)
                    {
                        var replaceResults = variableTableViewModel.ReplaceAll(info);
                        results.AddRange(replaceResults);
                    }
                }
                else
                {
                    var replaceResults = this.ReplaceAllInTextEditor(info);
                    results.AddRange(replaceResults);
                }
                
            }

            return results;
        }

        /// <summary>
        /// Matches are collected from the text as it was before any replacement. accumulatedOffset
        /// shifts each later match by the net length change of the earlier replacements. Example:
        /// replacing "ab" with "xyz" at original offsets 5 and 10 edits at 5, then at 11.
        /// </summary>
        protected virtual IEnumerable<ISearchResults.IFindResultInfo> ReplaceAllInTextEditor(ISearchResults.IFindReplaceInfo info)
        {
            var results = new List<ISearchResults.IFindResultInfo>();

            if (!string.IsNullOrEmpty(info.FindEditorValue) && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                var TextEditor = TextEditorView;
                if (TextEditor == null) return Enumerable.Empty<ISearchResults.IFindResultInfo>();

                var regEx = StringMatch.GetRegEx(info, true);
                if (regEx != null)
                {
                    var accumulatedOffset = 0;

                    // Iterate on each replacable text and replacing
                    foreach (Match match in regEx.Matches(TextEditor.Text))
                    {
                        // The match index refers to the original text, so the running shift is
                        // added to get the current position in the edited document.
                        int newOffset = accumulatedOffset + match.Index;

                        TextEditor.Document.Replace(
                            newOffset,
                            match.Length,
                            info.ReplaceEditorValue);

                        var textLine = TextEditor.Document.GetLineByOffset(newOffset);
                        var textValue = TextEditor.Document.GetText(textLine.LineNumber);
                        var lineNumber = textLine.LineNumber;
                        // Each result is labelled "name (line)". Its jump action selects the
                        // replacement text at the offset captured for this iteration.
                        results.Add(new ISearchResults.FindResultInfo(
                            $"{DisplayName} ({lineNumber})",
                            textValue,
                            null,
                            () => this.JumpToText(TextEditor, newOffset, info.ReplaceEditorValue.Length)
                        ));

                        // Grows by the difference between the replacement length and the match
                        // length. This is negative when the replacement is shorter.
                        accumulatedOffset += info.ReplaceEditorValue.Length - match.Length;
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Like ReplaceAllInTextEditor, but a match is replaced only if it lies inside one of the
        /// given variable tokens. Skipped matches leave accumulatedOffset unchanged, because the
        /// text did not move.
        /// </summary>
        protected virtual IEnumerable<ISearchResults.IFindResultInfo> ReplaceAllVariableNameInTextEditor(ISearchResults.IFindReplaceInfo info, IEnumerable<StToken> varTokens)
        {
            var results = new List<ISearchResults.IFindResultInfo>();

            if (!string.IsNullOrEmpty(info.FindEditorValue) && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                var TextEditor = TextEditorView;
                if (TextEditor == null) return Enumerable.Empty<ISearchResults.IFindResultInfo>();

                var regEx = StringMatch.GetRegEx(info, true);
                if (regEx != null)
                {
                    var accumulatedOffset = 0;

                    string varName = info.FindEditorValue;

                    // Opening an undo group and a document update before the loop makes all
                    // replacements a single undo step. The finally block closes both even if a
                    // replacement throws.
                    TextEditorView.Document.UndoStack.StartContinuedUndoGroup(null);
                    TextEditorView.Document.BeginUpdate();
                    try
                    {
                        // Iterate on each replacable text and replacing
                        foreach (Match match in regEx.Matches(TextEditor.Text))
                        {
                            int newOffset = accumulatedOffset + match.Index;

                            // The token check uses match.Index, the offset in the unedited text,
                            // not the shifted newOffset. This means the tokens are compared in
                            // original-text coordinates.
                            if (varTokens.Any(x => IsVarNameInnerToken(varName, match.Index, x)))
                            {
                                TextEditor.Document.Replace(
                                    newOffset,
                                    match.Length,
                                    info.ReplaceEditorValue);

                                var textLine = TextEditor.Document.GetLineByOffset(newOffset);
                                var textValue = TextEditor.Document.GetText(textLine.LineNumber);
                                var lineNumber = textLine.LineNumber;
                                results.Add(new ISearchResults.FindResultInfo(
                                    $"{DisplayName} ({lineNumber})",
                                    textValue,
                                    null,
                                    () => this.JumpToText(TextEditor, newOffset, info.ReplaceEditorValue.Length)
                                ));

                                accumulatedOffset += info.ReplaceEditorValue.Length - match.Length;
                            }
                        }
                    }
                    finally
                    {
                        TextEditorView.Document.EndUpdate();
                        TextEditorView.Document.UndoStack.EndUndoGroup();
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// True when the span [startOffset, startOffset + varName.Length - 1] lies entirely within
        /// the token's span. Example: varName "x" at 12 and token "a.x" at 10 give an end of 12
        /// against a token end of 12, so the result is true. A negative offset on either side
        /// returns false.
        /// </summary>
        protected bool IsVarNameInnerToken(string varName, int startOffset, StToken varToken)
        {
            int tokenStartOffset = varToken.StartIndex;
            if(startOffset >= 0 && tokenStartOffset >= 0)
            {
                int varNameEndOffset = startOffset + varName.Length - 1;
                int tokenEndOffset = tokenStartOffset + varToken.Text.Length - 1;
                if (startOffset >= tokenStartOffset && varNameEndOffset <= tokenEndOffset)
                {
                    return true;
                }
            }

            return false;
        }

        #region IEE Zoomable

        /// <summary>
        /// Values outside the range are clamped to MIN_ZOOM_VALUE or MAX_ZOOM_VALUE before being
        /// stored. Zoom_Change is passed to SetProperty as the change callback.
        /// </summary>
        public virtual double ZoomValue
        {
            get
            {
                return zoomValue;
            }

            set
            {
                var tempValue = value;
                if (tempValue > MAX_ZOOM_VALUE)
                {
                    tempValue = MAX_ZOOM_VALUE;
                }
                else if (tempValue < MIN_ZOOM_VALUE)
                {
                    tempValue = MIN_ZOOM_VALUE;
                }

                SetProperty(ref zoomValue, tempValue, () => ZoomValue, Zoom_Change);
            }
        }

        /// <summary>
        /// Re-enters OnZoomChanged with delta 0. This adds nothing to the zoom and only recomputes
        /// the font size and scroll position from the new value.
        /// </summary>
        protected virtual void Zoom_Change()
        {
            OnZoomChanged(0);
        }

        /// <summary>
        /// The delta is in wheel units, and one notch of 120 adds MOUSE_ZOOM_RATIO percent, so a
        /// delta of -240 subtracts twice that. The sum passes through the clamping setter. The font
        /// then scales linearly: at 150 the size is 1.5 × DefaultFontSize. Scrolling to the caret
        /// keeps the current line in view after the resize.
        /// </summary>
        protected virtual void OnZoomChanged(int delta)
        {
            ZoomValue += (double)(delta * MOUSE_ZOOM_RATIO) / 120;

            if (ZoomValue > 0)
            {
                FontSize = DefaultFontSize * ZoomValue / 100;
                TextEditorView.ScrollTo(Caret.Line, Caret.Column);
            }
        }

        /// <summary>
        /// Zooms only when Ctrl is held. In that case the event is marked handled so the editor
        /// does not also scroll. Any wheel movement closes an open folding preview.
        /// </summary>
        protected virtual void OnMouseWheel(MouseWheelEventArgs e)
        {
            canMouseWheel = false;

            if ((Keyboard.Modifiers & ModifierKeys.Control) > 0 && e != null)
            {
                e.Handled = true;
                OnZoomChanged(e.Delta);
            }

            if (foldingToolTip.IsOpen)
                foldingToolTip.IsOpen = false;

            canMouseWheel = true;
        }

        protected bool CanMouseWheel(MouseWheelEventArgs e)
        {
            return canMouseWheel;
        }

        /// <summary>
        /// A delta of +120 is exactly one wheel notch, so the commands and the mouse wheel step the
        /// zoom by the same amount.
        /// </summary>
        protected virtual void OnZoomIn()
        {
            OnZoomChanged(+120);
        }

        protected virtual void OnZoomOut()
        {
            OnZoomChanged(-120);
        }

        #endregion IEE Zoomable

        #endregion IEditable

        #region Constructor

        /// <summary>
        /// Sets up the context menu first and then builds the editor control. The control's events
        /// are hooked up in Init_TextEditor.
        /// </summary>
        public TextEditorViewModel() : base()
        {
            InitContextMenu();
            Init_TextEditor();
        }

        /// <summary>
        /// Creates the editor control and attaches every editor-side handler this view model relies
        /// on. These include text and document change events, bookmarks, hover preview, visual-line
        /// changes for folding, find/replace, the theme change and the Alt+J and F1 key bindings.
        /// </summary>
        protected virtual void Init_TextEditor()
        {            
            TextEditorView = new ICSharpCode.AvalonEdit.TextEditor();
            TextEditorView.Document.SplitCharacters = standardSplitOperators;
            TextEditorView.GotFocus += View_GotFocus;
            TextEditorView.FontSize = DefaultFontSize;
            // Set through the property rather than the field, so the editor's IndentationSize
            // option is also updated.
            this.IndentSize = DefaultIndenntSize;

            TextEditorView.ShowLineNumbers = true;

            TextEditorView.TextArea.TextView.CurrentLineBackground = new SolidColorBrush(Colors.LightGray);

            TextEditorView.Options.HighlightCurrentLine = true;
            TextEditorView.Options.AllowToggleOverstrikeMode = true;

            TextEditorView.LineNumbersForeground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 59, 128, 251));

            TextEditorView.EnableBookmark = true;
            TextEditorView.TextArea.TextView.SetBookmarkEvent += OnSetBookmark;
            TextEditorView.Document.PropertyChanged += TextDocument_PropertyChanged;

            TextEditorView.FontFamily = new System.Windows.Media.FontFamily("Calibri");

            TextEditorView.TextChanged += RaiseTextChanged;
            TextEditorView.TextArea.TextEntered += TextArea_TextEntered;
            TextEditorView.TextArea.TextEntering += TextArea_TextEntering;
            TextEditorView.Document.Changing += Document_Changing;

            TextEditorView.TextArea.TextView.VisualLinesChanged += TextView_VisualLinesChanged;
            TextEditorView.MouseHover += TextEditor_MouseHover;
            TextEditorView.MouseHoverStopped += TextEditor_MouseHoverStopped;
            this.PropertyChanged += TextEditorViewModel_PropertyChanged;

            // Installs folding on the text area. The lookup then finds the folding margin among
            // the left margins to colour its selected marker.
            foldingManager = FoldingManager.Install(TextEditorView.TextArea);
            ((FoldingMargin)TextEditorView.TextArea.LeftMargins.FirstOrDefault((x) => x is FoldingMargin)).SelectedFoldingMarkerBackgroundBrush = new SolidColorBrush(Colors.LightYellow);

            // Created but not started. TextView_VisualLinesChanged sees it as neither running nor
            // sleeping and starts a fresh thread on the first visual-line change.
            foldingThread = new Thread(new ThreadStart(this.UpdateFolding));

            this.searchManager = new FindReplaceMgr();
            // The find/replace manager works on an adapter built around this editor control.
            this.searchManager.CurrentEditor = EditorFactory.Create(TextEditorView);

            Caliburn.Micro.IoC.Get<UIFramework.IShell>().ThemeChanged += SHell_ThemeChanged;

            InitializeTextMarkerService();

            TextEditorView.InputBindings.Add(new KeyBinding(HighlightMatchedStringsCmd, Key.J, ModifierKeys.Alt));
            TextEditorView.InputBindings.Add(new KeyBinding(InvokeHelpCmd, new KeyGesture(Key.F1)));

            TextEditorView.Options.HighlightMatchedStrings = true;

            ContinueRunIcon = iconStartContinueRun;
        }

        /// <summary>
        /// When the document's line count changes, every bookmarked line is refreshed through
        /// ChangeBookmark.
        /// </summary>
        protected void TextDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TextEditorView.LineCount))
            {
                foreach (var docLine in TextEditorView.TextArea.TextView.BookmarkLines)
                {
                    ChangeBookmark(docLine);
                }
            }
        }

        protected void RaiseTextChanged(object sender, EventArgs e)
        {
            if (this.enableTextChanged)
            {
                if (this.TextChanged != null)
                    this.TextChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Keeps the folding tooltip's font size in step with the editor zoom. Switching IsReadOnly
        /// triggers a recolour of the text view.
        /// </summary>
        protected void TextEditorViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e?.PropertyName == nameof(FontSize))
                foldingToolTip.FontSize = this.fontSize;

            if (e?.PropertyName == nameof(IsReadOnly))
                SetTextViewColors();
        }
        #endregion Constructor

        #region Event Handle

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler TextChanged;

        /// <summary>
        /// Reads and writes the editor control directly. PropertyChanged is raised only when the
        /// value actually changes, so recolouring in TextEditorViewModel_PropertyChanged does not
        /// repeat needlessly.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this.TextEditorView.IsReadOnly;
            }
            set
            {
                if (this.TextEditorView.IsReadOnly != value)
                {
                    TextEditorView.IsReadOnly = value;

                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsReadOnly)));
                }
            }
        }

        public ICSharpCode.AvalonEdit.TextEditor TextEditorView { get; set; }

        /// <summary>
        /// Uses the editor's undo availability as the "modified" flag, so text counts as changed
        /// whenever there is anything to undo.
        /// </summary>
        public bool IsTextChanged
        {
            get { return this.TextEditorView.CanUndo; }
        }

        public int TextLength
        {
            get { return this.TextEditorView.Text.Length; }
        }

        /// <summary>
        /// The setter does not check for equality. Every assignment updates the control and raises
        /// PropertyChanged.
        /// </summary>
        public double FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                this.fontSize = value;
                this.TextEditorView.FontSize = this.fontSize;

                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FontSize)));
            }
        }

        public int IndentSize
        {
            get
            {
                return this.indentSize;
            }
            set
            {
                this.indentSize = value;
                TextEditorView.Options.IndentationSize = this.indentSize;

                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IndentSize)));
            }
        }

        public Caret Caret
        {
            get { return TextEditorView.TextArea.Caret; }
        }

        public int CurrentLineNumber
        {
            get
            {
                return TextEditorView.TextArea.Caret.Line;
            }
            set
            {
                TextEditorView.TextArea.Caret.Line = value;
            }
        }

        public int CurrentOffset
        {
            get
            {
                return TextEditorView.TextArea.Caret.Offset;
            }
        }

        public DateTime LastWriteTime { get; protected set; }

        /// <summary>
        /// Set by View_GotFocus to whichever view, the editor or the variable table, last received
        /// focus. ReplaceAll uses it to decide where to replace.
        /// </summary>
        public object FocusView
        {
            get
            {
                return this.GetProperty(() => FocusView);
            }
            set
            {
                this.SetProperty(() => FocusView, value);
            }
        }

        public VariableTableView VariableTableView
        {
            get
            {
                return this.GetProperty(() => VariableTableView);
            }
            // The GotFocus handler is removed from the old table before the swap.
            // OnVariableTableViewChanged then adds it to the new one, so a table that has been
            // replaced no longer updates FocusView.
            set
            {
                if (this.VariableTableView != value && this.VariableTableView != null)
                {
                    this.VariableTableView.GotFocus -= View_GotFocus;
                }

                this.SetProperty(() => VariableTableView, value, OnVariableTableViewChanged);
            }
        }

        /// <summary>
        /// Project file reader.
        /// </summary>
        public ProgrammingProjectFileReader ProjectReader { get; set; }

        public ProgrammingProject ProgrammingProject
        {
            get
            {
                return programmingProject;
            }
            // Caches the project's variable, POU and type managers. Assigning null clears all
            // three through the null-conditional reads.
            set
            {
                if(programmingProject != value)
                {
                    programmingProject = value;

                    globalVarManager = programmingProject?.GlobalVarManager;
                    pouManager = programmingProject?.PouManager;
                    bv = programmingProject?.DutManager;
                }
            }
        }

        public ProjectNotifyCenter ProjectNotifyCenter
        {
            get
            {
                return projectNotifyCenter;
            }
            set
            {
                if (projectNotifyCenter != value)
                {
                    projectNotifyCenter = value;

                    if (projectNotifyCenter != null)
                    {
                        // Subscribes through add and remove delegates. The view model is passed in
                        // as the listener argument, so the handler lambdas reach it through their
                        // parameter instead of capturing it.
                        Handler.GenericWeakEventHandler.Register<ProjectNotifyCenter, TextEditorViewModel, ProjectModifiedEventArgs>(
                            projectNotifyCenter,
                            (source, eventHandler) => source.ProjectModified += eventHandler,
                            (source, eventHandler) => source.ProjectModified -= eventHandler,
                            this, (Listener, sender, eventArgs) => Listener.OnProjectModified(sender, eventArgs));

                        Handler.GenericWeakEventHandler.Register<ProjectNotifyCenter, TextEditorViewModel, VarModifiedEventArgs>(
                            projectNotifyCenter,
                            (source, eventHandler) => source.VarModified += eventHandler,
                            (source, eventHandler) => source.VarModified -= eventHandler,
                            this, (Listener, sender, eventArgs) => Listener.OnVarModified(sender, eventArgs));
                    }
                }
            }
        }

        public AddressManager AddressManager { get; set; }

        public VarAddressManager VarAddressManager { get; set; }

        /// <summary>
        /// Find and Replace text
        /// </summary>
        public FindReplaceMgr SearchManager
        {
            get { return searchManager; }
        }

        /// <summary>
        /// Is SFC element.
        /// </summary>
        public bool IsSfcElement { get; set; }

        /// <summary>
        /// SFC element name
        /// </summary>
        public string SfcElementName { get; set; } = "";

        /// <summary>
        /// Program document name
        /// </summary>
        public string EditorName
        {
            get
            {
                return this.GetProperty(() => EditorName);
            }
            set
            {
                this.SetProperty(() => EditorName, value, OnEditorNameChanged);
            }
        }

        /// <summary>
        /// Recomputes whether this editor is an online-edit target each time its name changes.
        /// </summary>
        protected void OnEditorNameChanged()
        {
            this.IsOnlineEditTarget = CheckOnlineEditTarget();
        }

        public VarWorkSheet LocalVarWorkSheet { get; set; }
        #endregion Event Handle

        public void OnVariableTableViewChanged()
        {
            if (this.VariableTableView != null)
                this.VariableTableView.GotFocus += View_GotFocus;
        }

        protected void View_GotFocus(object sender, RoutedEventArgs e)
        {
            FocusView = sender;
        }

        public virtual void View_Loaded()
        {
        }

        /// <summary>
        /// Records the inserted range [Offset, Offset + InsertionLength) for later use. Pure
        /// deletions carry no insertion, so they leave the previously stored range unchanged.
        /// </summary>
        public virtual void Document_Changing(object sender, DocumentChangeEventArgs e)
        {
            if (e?.InsertionLength > 0)
            {
                startOffset = e.Offset;
                endOffset = e.Offset + e.InsertionLength;
            }
        }

        #region Folding Sections

        /// <summary>
        /// While a folding thread is running or sleeping, the stopwatch is restarted instead of
        /// starting another thread. This postpones that thread's update until changes stop for 250
        /// ms.
        /// </summary>
        public virtual void TextView_VisualLinesChanged(object sender, EventArgs e)
        {
            if (this.foldingThread.ThreadState == System.Threading.ThreadState.Running || this.foldingThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
            {
                this.foldingStopwatch.Restart();
                return;
            }

            this.foldingThread = new Thread(new ThreadStart(this.UpdateFolding));
            this.foldingThread.Start();
        }

        /// <summary>
        /// Waits in 150 ms sleeps until 250 ms have passed since the last stopwatch restart. The
        /// folding recomputation is then posted to the UI thread, because the folding manager and
        /// editor belong to the UI.
        /// </summary>
        public virtual void UpdateFolding()
        {
            if (foldingStrategy != null)
            {
                this.foldingStopwatch.Restart();
                while (this.foldingStopwatch.ElapsedMilliseconds < 250)
                    Thread.Sleep(150);
                this.foldingStopwatch.Stop();
                DispatcherHelper.BeginInvoke(() =>
                {
                    foldingStrategy.UpdateAllFoldings(this.foldingManager, TextEditorView);
                });
            }
        }

        /// <summary>
        /// Converts the mouse point to a document offset. For every folded section that contains
        /// the offset, the tooltip is filled with that section's hidden text. If folded sections
        /// are nested, the last matching one in AllFoldings order wins. If the event is null, no
        /// position is computed and nothing is shown.
        /// </summary>
        protected void TextEditor_MouseHover(object sender, MouseEventArgs e)
        {
            TextViewPosition? position = null;
            if (e != null)
            {
                position = TextEditorView.GetPositionFromPoint(e.GetPosition((IInputElement)TextEditorView));
            }
            if (position.HasValue)
            {
                int offset = this.TextEditorView.Document.GetOffset(position.Value.Line, position.Value.Column);

                foreach (FoldingSection foldingSection in foldingManager.AllFoldings)
                {
                    if (offset >= foldingSection.StartOffset &&
                       offset <= foldingSection.EndOffset)
                    {
                        if (foldingSection.IsFolded)
                        {
                            this.foldingToolTip.PlacementTarget = this.TextEditorView;

                            this.peekView.Text = foldingSection.TextContent;
                            this.foldingToolTip.Content = this.peekView;
                            this.foldingToolTip.IsOpen = true;
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the folding preview as soon as the mouse moves away.
        /// </summary>
        protected void TextEditor_MouseHoverStopped(object sender, MouseEventArgs e)
        {
            this.foldingToolTip.IsOpen = false;
        }
        #endregion Folding Sections
    }
}
