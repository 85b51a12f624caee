/*
 * Supplies the text editor's editing commands, help lookup, command routing, error markers and
 * find/replace. Command properties create their ICommand on first read, keep it in a backing field
 * and return that same instance afterwards. The comment toggles wrap every edit in one undo group
 * and one document update, so a single Undo reverts the whole toggle. Shared commands go to the
 * variable table view model when that view has focus, and otherwise to handlers bound to this
 * editor. InitializeTextMarkerService must run before the marker methods, because they use the
 * stored textMarkerService.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Programming.TextEditor.Command;
    using PelreLin.DranoVel.Programming.UI.Utility.Command;
    using PelreLin.DranoVel.Programming.UI.Utility.Layout;
    using PelreLin.DranoVel.Programming.UI.Utility.Module;
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.Programming.Utility.Error;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
    using PelreLin.DranoVel.VariableTable;
    using ICSharpCode.AvalonEdit;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Highlighting;
    // using ICSharpCode.AvalonEdit.Highlighting.Xshd;
    using ICSharpCode.AvalonEdit.Rendering;

    /// <summary>
    /// TextEditorViewModel
    /// </summary>
    public abstract partial class TextEditorViewModel
        : DeviceDocumentPanelViewModel,
          ITextInvokeFbInstance,
          ITextAutoComplete,
          IDebugable,
          IDebugFunction,
          IOnlineEditFunction,
          ITextErrorHandle,
          ITextZoomable,
          ITextBookmarkable,
          ITextCommandRerouter,
          ITextOnLine,
          ITextAddSymbol,
          ITextFoldable,
          ITextFindReplace
    {
        #region MouseWheel

        /// <summary>
        /// Gets the mouse wheel command.
        /// </summary>
        public ICommand MouseWheelCmd
        {
            get
            {
                // The ?? assignment creates the command only on the first read; later reads return
                // the cached instance, so bound controls keep one command object.
                return mouseWheelCmd ?? (mouseWheelCmd = DelegateCommandFactory.Create<MouseWheelEventArgs>(e =>
                    {
                        this.OnMouseWheel(e);
                    }, this.CanMouseWheel));
            }
        }

        /// <summary>
        /// Gets the zoom in command.
        /// </summary>
        public ICommand ZoomInCmd
        {
            get
            {
                // Can-execute is a constant true, so zooming stays available when the editor is
                // read-only, unlike the editing commands in this class.
                return zoomInCmd ?? (zoomInCmd = DelegateCommandFactory.Create(() =>
                    {
                        this.OnZoomIn();
                    }, () => { return true; }));
            }
        }

        /// <summary>
        /// Gets the zoom out command.
        /// </summary>
        public ICommand ZoomOutCmd
        {
            get
            {
                return zoomOutCmd ?? (zoomOutCmd = DelegateCommandFactory.Create(() =>
                    {
                        this.OnZoomOut();
                    }, () => { return true; }));
            }
        }
        #endregion


        #region HighlightMatchedStrings  

        public ICommand HighlightMatchedStringsCmd
        {
            get
            {
                // The command is built once, and later reads return the cached instance.
                return highlightMatchedStringsCmd ?? (highlightMatchedStringsCmd = DelegateCommandFactory.Create(this.OnHighlightMatchedStrings, this.CanHighlightMatchedStrings));
            }
        }
        #endregion

        #region help  

        public ICommand InvokeHelpCmd
        {
            get
            {
                // CanInvokeHelp always returns true, so help can be opened in any editor state.
                return invokeHelpCmd ?? (invokeHelpCmd = DelegateCommandFactory.Create(this.OnInvokeHelp, this.CanInvokeHelp));
            }
        }
        #endregion

        #region LineComment
        /// <summary>
        /// The line comment
        /// </summary>
        protected virtual void OnLineComment()
        {
            // The read-only check comes before the undo group opens, so a blocked call leaves the
            // undo stack untouched.
            if (this.IsReadOnly) return;
            // The continued undo group and BeginUpdate collect every insert and remove into one
            // undo step and one change notification. The finally block closes both even if an edit
            // throws.
            TextEditorView.Document.UndoStack.StartContinuedUndoGroup(null);
            TextEditorView.Document.BeginUpdate();
            try
            {
                var startOffset = TextEditorView.SelectionStart;
                // The range runs from the selection start to its end, both inclusive. With an
                // empty selection both ends fall on the caret line, so only that line is toggled.
                // A selection that ends exactly at the start of a line also includes that line.
                var endOffset = TextEditorView.SelectionStart + TextEditorView.SelectionLength;
                var startLineNumber = TextEditorView.Document.GetLineByOffset(startOffset).LineNumber;
                var endlineNumber = TextEditorView.Document.GetLineByOffset(endOffset).LineNumber;
                for (var i = startLineNumber; i <= endlineNumber; ++i)
                {
                    //如果整行都是空则不处理

                    var linetxt = TextEditorView.Document.GetText(i);
                    // Lines that hold only whitespace get no marker, so blank lines in a selection
                    // stay untouched.
                    if (linetxt.Trim() == "")
                        continue; //全部空白，不处理

                    //得到段首空格个数
                    var indextHeadIndent = TextEditorView.Document.GetText(i).TakeWhile(c => char.IsWhiteSpace(c)).Count();

                    //先判断是否已添加
                    if (linetxt.TrimStart().IndexOf("//") == 0)
                    {
                        // The line offset is recomputed on every pass, and exactly two characters
                        // are removed. These are the "//" found right after the indentation by the
                        // check above.
                        TextEditorView.Document.Remove(this.TextEditorView.Document.GetOffset(i, 0) + indextHeadIndent, 2);
                    }
                    else
                    {
                        TextEditorView.Document.Insert(this.TextEditorView.Document.GetOffset(i, 0) + indextHeadIndent, "//");
                    }
                }
            }
            finally
            {
                TextEditorView.Document.EndUpdate();
                TextEditorView.Document.UndoStack.EndUndoGroup();
            }
        }
        protected bool CanLineComment()
        {
            return !this.IsReadOnly;
        }

        #endregion
        #region AreaComment
        /// <summary>
        /// The area comment
        /// </summary>
        protected virtual void OnAreaComment()
        {
            // Wraps the exact selection in "(*" and "*)", or unwraps it when it already starts and
            // ends with them; the same undo grouping as the line toggle applies.
            if (this.IsReadOnly) return;
            TextEditorView.Document.UndoStack.StartContinuedUndoGroup(null);
            TextEditorView.Document.BeginUpdate();
            try
            {
                var commentStart = "(*";
                var commentEnd = "*)";
                var offset = TextEditorView.SelectionStart;
                var length = TextEditorView.SelectionLength;
                var endOffset = offset + length;
                string selText = TextEditorView.SelectedText;

                // With no selection, nothing changes and the undo group closes empty.
                if (!string.IsNullOrEmpty(selText))
                {
                    //判断当前注释
                    if (selText.StartsWith(commentStart) && selText.EndsWith(commentEnd))
                    {
                        // The closing marker is removed first so that offset stays valid. Removing
                        // at offset first would shift the end two characters left. For "(*abcd*)"
                        // at offset 10, length 8, characters 16–17 go first, then 10–11, which
                        // leaves "abcd".
                        this.TextEditorView.Document.Remove(endOffset - 2, 2);
                        this.TextEditorView.Document.Remove(offset, 2);
                    }
                    else
                    {
                        // The end is inserted before the start for the same offset reason. The
                        // reselect then grows the selection by the four marker characters: offset
                        // 10, length 4 becomes Select(10, 8), so running it again unwraps the same
                        // text.
                        this.TextEditorView.Document.Insert(endOffset, commentEnd);
                        this.TextEditorView.Document.Insert(offset, commentStart);
                        this.TextEditorView.Select(offset, length + 4);
                    }
                }
            }
            finally
            {
                TextEditorView.Document.EndUpdate();
                TextEditorView.Document.UndoStack.EndUndoGroup();
            }
        }
        protected bool CanAreaComment()
        {
            return !this.IsReadOnly;
        }

        #endregion

        #region Undo
        /// <summary>
        /// The undo
        /// </summary>
        protected void OnUndo()
        {
            // Undo goes straight to the editor; CanUndo checks only read-only state, not whether
            // the undo stack has entries.
            this.TextEditorView.Undo();
        }
        protected bool CanUndo
        {
            get
            {
                return !this.IsReadOnly;
            }
        }
        /// <summary>
        /// The  redo
        /// </summary>
        protected void OnRedo()
        {
            this.TextEditorView.Redo();
        }
        protected bool CanRedo
        {
            get
            {
                return !this.IsReadOnly;
            }
        }
        #endregion

        #region Search & FN
        protected void OnHighlightMatchedStrings()
        {
            var options = this.TextEditorView.Options;
            // Each call flips the flag, so the same command switches highlighting on and off.
            options.HighlightMatchedStrings = !options.HighlightMatchedStrings;
        }
        protected bool CanHighlightMatchedStrings
        {
            get
            {
                return !this.IsReadOnly;
            }
        }

        protected void OnInvokeHelp()
        {
            string function = string.Empty;
            // At offset 0 no word is taken, and InvokeHelp receives an empty name. Otherwise the
            // returned range is selected, which shows the user the text being looked up.
            if (this.CurrentOffset > 0)
            {
                int startIndex, length;
                function = this.TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(this.CurrentOffset, out startIndex, out length);
                this.TextEditorView.Select(startIndex, length);
            }
            this.InvokeHelp(function);
        }

        /// <summary>
        /// The lookups run in a fixed order: a function block instance name opens the
        /// DfbUserManualAs file, then an API name opens the instruction manual at its topic. Any
        /// other name falls back to the instruction manual's main topic. All three pass the current
        /// UI culture.
        /// </summary>
        protected void InvokeHelp(string apiName)
        {
            string url = PelreLin.DranoVel.Resources.ResourcePath.Manual;
            string manualFileFullName = PelreLin.DranoVel.Resources.ResourcePath.InstructionManual;
            string manualFileFullNameAS = PelreLin.DranoVel.Resources.ResourcePath.DfbUserManualAs;
            string apiLibrayManaulKey = string.Empty;

            CultureInfo culture = UIFrameworkManager.LanguageManager.CurrentCulture;

            if (TryGetSyvoNiaManualKey(apiName, out apiLibrayManaulKey))
            {
                PelreLin.DranoVel.Resources.Manual.OpenManulByTopic(url, manualFileFullNameAS, apiLibrayManaulKey, culture);
            }
            else if (TryGetApiLibraryManualKey(apiName, out apiLibrayManaulKey))
            {
                PelreLin.DranoVel.Resources.Manual.OpenManulByTopic(url, manualFileFullName, apiLibrayManaulKey, culture);
            }
            else
            {
                apiLibrayManaulKey = PelreLin.DranoVel.Resources.ResourcePath.InstructionManualMainTopicKey;
                PelreLin.DranoVel.Resources.Manual.OpenManulByTopic(url, manualFileFullName, apiLibrayManaulKey, culture);
            }
        }

        /// <summary>
        /// Treats the name as a local variable, not a type. The lookup succeeds only if the
        /// variable exists, its data type is a function block derived type and the project library
        /// holds a key for that type's name. A null worksheet or pouManager makes the ?. chain
        /// compare null == true, which returns false.
        /// </summary>
        private bool TryGetSyvoNiaManualKey(string fbVarName, out string manualKey)
        {
            manualKey = null;

            Variable var = null;
            if (this.LocalVarWorkSheet?.TryGetVariableByName(fbVarName, out var) == true)
            {
                if (this.pouManager?.IsFbDerivedType(var.DataType) == true)
                {
                    // The key is looked up by the variable's type name. A variable declared as an
                    // instance of type X therefore opens the topic for X.
                    string fbName = (var.DataType as PelreLin.DranoVel.Tag.Type.DerivedType)?.Name;
                    if (this.libraryFunction.ProjectLibraryManager.TryGetProgrammingSyvoNiaManualKeyByName(fbName, out manualKey))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool TryGetApiLibraryManualKey(string apiName, out string manualKey)
        {
            manualKey = null;

            // The name is looked up directly. On failure, the out value is whatever the manager
            // left, and InvokeHelp then moves on to its fallback.
            if (this.libraryFunction.ApiLibraryManager.TryGetProgrammingAPIManualKeyByName(apiName, out manualKey))
            {
                return true;
            }

            return false;
        }

        protected bool CanInvokeHelp()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Resolves which handler runs a shared command. If the variable table has focus it gets
        /// the first chance, and a null answer falls through to this editor's own mapping. A new
        /// handler bound to this view model is built on every call. Commands not listed return
        /// null.
        /// </summary>
        public virtual ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;
            if (FocusView != null && FocusView.Equals(VariableTableView))
            {
                commandHandler = (VariableTableView?.DataContext as VariableTableViewModel)?.GetCommandHandler(command);
            }

            if (commandHandler != null)
            {
                return commandHandler;
            }


            // AddVariableCommand always goes to the variable table, whether or not it has focus.
            if (command is AddVariableCommand)
            {
                commandHandler = (VariableTableView?.DataContext as VariableTableViewModel)?.GetCommandHandler(command);
            }
            else if (command is RedoCommand)
            {
                commandHandler = new RedoCommandHandler(this);
            }
            else if (command is UndoCommand)
            {
                commandHandler = new UndoCommandHandler(this);
            }
            else if (command is CutCommand)
            {
                commandHandler = new CutCommandHandler(this);
            }
            else if (command is CopyCommand)
            {
                commandHandler = new CopyCommandHandler(this);
            }
            else if (command is PasteCommand)
            {
                commandHandler = new PasteCommandHandler(this);
            }
            else if (command is DeleteCommand)
            {
                commandHandler = new DeleteCommandHandler(this);
            }
            else if (command is BookmarkToggleCommand)
            {
                commandHandler = new BookmarkToggleCommandHandler(this);
            }
            else if (command is BookmarkDisableCommand)
            {
                commandHandler = new BookmarkDisableAllCommandHandler(this);
            }
            else if (command is BookmarkEnableCommand)
            {
                commandHandler = new BookmarkEnableCommandHandler(this);
            }
            else if (command is BookmarkPreviousCommand)
            {
                commandHandler = new BookmarkPreviousCommandHandler(this);
            }
            else if (command is BookmarkNextCommand)
            {
                commandHandler = new BookmarkNextCommandHandler(this);
            }
            else if (command is BookmarksClearAllCommand)
            {
                commandHandler = new BookmarksClearCommandHandler(this);
            }
            else if (command is BookmarkPreviousInDocCommand)
            {
                commandHandler = new BookmarkPreviousInDocCommandHandler(this);
            }
            else if (command is BookmarkNextInDocCommand)
            {
                commandHandler = new BookmarkNextInDocCommandHandler(this);
            }
            else if (command is BookmarksClearAllInDocCommand)
            {
                commandHandler = new BookmarksClearInDocCommandHandler(this);
            }
            else if (command is SetDebugModeCommand)
            {
                commandHandler = new SetDebugModeCommandHandler(this);
            }
            else if (command is DeleteBreakPointCommand)
            {
                commandHandler = new DeleteBreakPointCommandHandler(this);
            }
            else if (command is ClearAllBreakPointCommand)
            {
                commandHandler = new ClearAllBreakPointCommandHandler(this);
            }
            else if (command is NextBreakPointCommand)
            {
                commandHandler = new NextBreakPointCommandHandler(this);
            }
            else if (command is StepOutCommand)
            {
                commandHandler = new StepOutCommandHandler(this);
            }
            else if (command is StepInCommand)
            {
                commandHandler = new StepInCommandHandler(this);
            }
            else if (command is StartContinueRunCommand)
            {
                commandHandler = new StartContinueRunCommandHandler(this);
            }
            else if (command is StopContinueRunCommand)
            {
                commandHandler = new StopContinueRunCommandHandler(this);
            }
            else if (command is OnlineEditStartCommand)
            {
                commandHandler = new OnlineEditStartCommandHandler(this);
            }
            else if (command is DownloadOnlineEditContentCommand)
            {
                commandHandler = new DownloadOnlineEditContentCommandHandler(this);
            }

            return commandHandler;
        }

        /// <summary>
        /// Wraps the delegates in a command model. The glyph Uri is loaded into a BitmapImage right
        /// away, so it must point at an image resource; key defaults to empty and gesture to none.
        /// </summary>
        protected CommandViewModel GenerateCommand(string displayName, Uri glyph, Action execute, Func<bool> canExecute, string key = "", KeyGesture gesture = null)
        {
            ICommand cmd = DelegateCommandFactory.Create(execute, canExecute);
            CommandViewModel command = new CommandViewModel(displayName, cmd, null);
            command.Key = key;
            command.Glyph = new BitmapImage(glyph);
            command.KeyGesture = gesture;
            return command;
        }

        /// <summary>
        /// Creates four empty menus for offline, online monitor, online debug and online edit. Each
        /// call replaces any earlier collections with new empty ones.
        /// </summary>
        protected virtual void InitContextMenu()
        {
            this.offlineContextMenu = new ObservableCollection<ICommandModel>();
            this.onlineMonitorContextMenu = new ObservableCollection<ICommandModel>();
            this.onlineDebugContextMenu = new ObservableCollection<ICommandModel>();
            this.onlineEditContextMenu = new ObservableCollection<ICommandModel>();
        }

        #region Insert
        public ICommand InsertAssignCmd
        {
            get
            {
                // The insert commands below follow the same lazy pattern, each gated by its own
                // read-only check.
                return insertAssignCmd ?? (insertAssignCmd = DelegateCommandFactory.Create(this.OnInsertAssign, this.CanInsertAssign));
            }
        }

        public ICommand InsertIfCmd
        {
            get
            {
                return insertIfCmd ?? (insertIfCmd = DelegateCommandFactory.Create(this.OnInsertIf, this.CanInsertIf));
            }
        }

        public ICommand InsertRepeatCmd
        {
            get
            {
                return insertRepeatCmd ?? (insertRepeatCmd = DelegateCommandFactory.Create(this.OnInsertRepeat, this.CanInsertRepeat));
            }
        }

        public ICommand InsertWhileCmd
        {
            get
            {
                return insertWhileCmd ?? (insertWhileCmd = DelegateCommandFactory.Create(this.OnInsertWhile, this.CanInsertWhile));
            }
        }

        public ICommand InsertForCmd
        {
            get
            {
                return insertForCmd ?? (insertForCmd = DelegateCommandFactory.Create(this.OnInsertFor, this.CanInsertFor));
            }
        }

        public ICommand InsertCaseCmd
        {
            get
            {
                return insertCaseCmd ?? (insertCaseCmd = DelegateCommandFactory.Create(this.OnInsertCase, this.CanInsertCase));
            }
        }

        private void OnInsertAssign()
        {
            // Read-only is checked again here because execution can be reached without consulting
            // can-execute first.
            if (this.IsReadOnly) return;
            CodeTemplate(CodeTemplateIndex.ASSIGN);
        }

        private bool CanInsertAssign
        {
            get
            {
                return !this.IsReadOnly;

            }
        }

        private void OnInsertIf()
        {
            if (this.IsReadOnly) return;
            CodeTemplate(CodeTemplateIndex.IF);
        }

        private bool CanInsertIf
        {
            get
            {
                return !this.IsReadOnly;

            }
        }

        private void OnInsertRepeat()
        {
            if (this.IsReadOnly) return;
            CodeTemplate(CodeTemplateIndex.REPEAT);
        }

        private bool CanInsertRepeat
        {
            get
            {
                return !this.IsReadOnly;

            }
        }

        private void OnInsertWhile()
        {
            if (this.IsReadOnly) return;
            CodeTemplate(CodeTemplateIndex.WHILE);
        }

        private bool CanInsertWhile
        {
            get
            {
                return !this.IsReadOnly;

            }
        }

        private void OnInsertFor()
        {
            if (this.IsReadOnly) return;
            CodeTemplate(CodeTemplateIndex.FOR);
        }

        private bool CanInsertFor
        {
            get
            {
                return !this.IsReadOnly;

            }
        }

        private void OnInsertCase()
        {
            if (this.IsReadOnly) return;
            CodeTemplate(CodeTemplateIndex.CASE);
        }

        private bool CanInsertCase
        {
            get
            {
                return !this.IsReadOnly;

            }
        }
        private void CodeTemplate(CodeTemplateIndex idx)
        {
            string code = "";
            int caretOffset = TextEditorView.SelectionStart;
            DocumentLine curLine = TextEditorView.Document.GetLineByOffset(caretOffset);

            switch (idx)
            {
                case CodeTemplateIndex.ASSIGN:
                    code = "a := b;\n";
                    break;

                case CodeTemplateIndex.IF:
                    code = "IF d<e THEN\n\tf:=1;\nELSIF d=e THEN\n\tf:=2;\nELSE\n\tf:=3;\nEND_IF;\n";
                    break;

                case CodeTemplateIndex.REPEAT:
                    code = "REPEAT\n\ti := m + n;\nUNTIL i < 100\nEND_REPEAT;\n";
                    break;

                case CodeTemplateIndex.WHILE:
                    code = "WHILE m > 1 DO\n\ta := a + m;\nEND_WHILE;\n";
                    break;

                case CodeTemplateIndex.FOR:
                    code = "FOR h:=1 TO 10 BY 2 DO\n\ta := a + h;\nEND_FOR;\n";
                    break;

                case CodeTemplateIndex.CASE:
                    code = "CASE f OF\n\t1:\tg := 10;\n\t2:\tg := 20;\nELSE\n\tg := 0;\nEND_CASE;\n";
                    break;

                // An unknown index leaves code empty, so the insert below adds nothing.
                default:
                    break;
            }
            // The snippets use "\n" line breaks whatever the document's existing line endings are.
            TextEditorView.Document.Insert(curLine.Offset, code);
        }
        #endregion

        #region ITextErrorHandle
        public event Action<ErrorMessage, object> InvokeHandleErrorMessage;
        public virtual void OnInvokeHandleErrorMessage(ErrorMessage e, object o)
        {
            // With no subscribers, the ?. call makes this a no-op.
            this.InvokeHandleErrorMessage?.Invoke(e, o);
        }

        protected void ClearErrorItems()
        {
            // Only errors of type Chk are cleared; other error list types remain.
            this.errorListManager.ClearItems(ErrorListType.Chk);
        }

        protected void ShowErrorPane()
        {
            // The pane opens only when the list holds any items, including items of types that
            // ClearErrorItems leaves in place.
            if (this.errorListManager.Items.Count > 0)
            {
                this.errorListManager.ShowLayout();
            }
        }
        #endregion

        #region  TextMarkerService

        /// <summary>
        /// 初始化文本标记服务
        /// </summary>
        protected void InitializeTextMarkerService()
        {
            // Registering the service as both a background renderer and a line transformer lets it
            // draw and style marks in the view. Adding it to the document's service container lets
            // other code find it through ITextMarkerService.
            TextMarkerService textMarkerService = new TextMarkerService(TextEditorView?.Document);

            TextEditorView?.TextArea.TextView.BackgroundRenderers.Add(textMarkerService);
            TextEditorView?.TextArea.TextView.LineTransformers.Add(textMarkerService);

            IServiceContainer services = TextEditorView?.Document.ServiceProvider.GetService(typeof(IServiceContainer)) as IServiceContainer;
            if (services != null)
            {
                services.AddService(typeof(ITextMarkerService), textMarkerService);
            }

            // The stored reference is what every marker method below uses, so this method must
            // have run before them.
            this.textMarkerService = textMarkerService;
        }

        /// <summary>
        /// 移除所有标记
        /// </summary>
        public void RemoveAllTextMarks()
        {
            // The predicate accepts every marker, so every mark is removed.
            this.textMarkerService.RemoveAll((ITextMarker m) => { return true; });
        }

        /// <summary>
        /// 移除选定的标记
        /// </summary>
        public void RemoveSelectedTextMarks()
        {
            this.textMarkerService.RemoveAll(IsSelected);
        }

        /// <summary>
        /// 添加波浪线标记
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        protected void AddSquigglyTextMark(int? offset, int? length)
        {
            // A null offset or length makes the call a no-op, so callers can forward optional
            // positions without checking them first.
            if (offset == null || length == null)
            {
                return;
            }

            var marker = textMarkerService.Create(offset.GetValueOrDefault(), length.GetValueOrDefault());
            marker.MarkerTypes = TextMarkerTypes.SquigglyUnderline;
            marker.MarkerColor = Colors.Red;
        }

        /// <summary>
        /// 添加波浪线标记
        /// </summary>
        /// <param name="line"></param>
        /// <param name="column"></param>
        /// <param name="length"></param>
        public void AddSquigglyTextMark(int line, int column, int length)
        {
            DocumentLine errLine = GetValidDocumentLine(line);
            AddSquigglyTextMark(errLine.Offset + column, length);
        }

        /// <summary>
        /// 判断，是否选中文本内容，标记状态
        /// </summary>
        /// <param name="marker"></param>
        /// <returns></returns>
        private bool IsSelected(ITextMarker marker)
        {
            // A marker counts as selected when its start or its end lies inside the selection,
            // with both ends inclusive. For selection 10–20, a marker at 18–30 is matched, but one
            // at 5–25 that encloses the selection is not. With an empty selection, only markers
            // starting or ending at the caret match.
            int selectionEnd = TextEditorView.SelectionStart + TextEditorView.SelectionLength;
            if (marker.StartOffset >= TextEditorView.SelectionStart && marker.StartOffset <= selectionEnd)
            {
                return true;
            }
            if (marker.EndOffset >= TextEditorView.SelectionStart && marker.EndOffset <= selectionEnd)
            {
                return true;
            }
            return false;
        }

        #endregion 

        #region IFindReplace
        /// <summary>
        /// 找出所有符合条件的结果
        /// </summary>
        /// <param name="info">查找内容和相关的信息</param>
        /// <returns></returns>
        public virtual IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            // An empty search text gives an empty list. Otherwise variable table results come
            // first and code area results follow.
            List<IFindResultInfo> result = new List<IFindResultInfo>();
            if (!string.IsNullOrEmpty(info?.FindEditorValue))
            {
                IFindReplace variableTableFind = this.VariableTableView.DataContext as VariableTableViewModel;
                if (variableTableFind != null)
                {
                    result.AddRange(variableTableFind.FindAll(info));
                }
                result.AddRange(this.FindAllInTextEditor(info));
            }
            return result;
        }

        /// <summary>
        /// 在代码区查找所有符合条件
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual IEnumerable<IFindResultInfo> FindAllInTextEditor(IFindReplaceInfo info)
        {
            List<IFindResultInfo> result = new List<IFindResultInfo>();
            if (string.IsNullOrEmpty(info?.FindEditorValue))
            {
                return Enumerable.Empty<IFindResultInfo>();
            }
            TextEditor textEditor = TextEditorView;
            if (textEditor == null)
            {
                return Enumerable.Empty<IFindResultInfo>();
            }
            Regex searchRegEx = StringMatch.GetRegEx(info, true);
            if (searchRegEx != null)
            {
                int findStartIndex = 0;
                foreach (Match match in searchRegEx.Matches(textEditor.Text))
                {
                    // findStartIndex stays 0, so the offset equals the match index in the full
                    // text. The jump action captures this offset and length, so edits made after
                    // the search can leave it pointing elsewhere.
                    int offset = findStartIndex + match.Index;
                    DocumentLine documentLine = textEditor.Document.GetLineByOffset(offset);
                    string lineContent = textEditor.Document.GetText(documentLine.LineNumber);
                    int lineNumberCount = documentLine.LineNumber;
                    result.Add(new FindResultInfo(
                                        this.DisplayName + " (" + lineNumberCount + ")",
                                        lineContent,
                                        null,
                                        () => JumpToText(textEditor, offset, match.Length)));
                }
            }
            return result;
        }

        /// <summary>
        /// 找出下一个符合条件的结果
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual bool FindNext(IFindReplaceInfo info)
        {
            bool isFound = false;
            // The search target follows focus: the variable table's own FindNext when it has
            // focus, the code area otherwise.
            if (FocusView is VariableTableView)
            {
                isFound = (this.VariableTableView.DataContext as VariableTableViewModel).FindNext(info);
            }
            else
            {
                isFound = this.FindNextInTextEditor(info);
            }
            return isFound;
        }

        /// <summary>
        /// 代码区中查找下一个结果
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected virtual bool FindNextInTextEditor(IFindReplaceInfo info)
        {
            TextEditor textEditor = TextEditorView;
            bool isFound = false;
            if (textEditor == null)
            {
                return isFound;
            }
            Regex searchRegEx = StringMatch.GetRegEx(info, false);
            if (searchRegEx != null)
            {
                // Searches run right-to-left start at the selection start and forward ones start
                // at its end, so the current hit is not found again. With selection 30, length 5,
                // a forward search begins at 35 and a backward one at 30.
                Match match = searchRegEx.Match(textEditor.Text, searchRegEx.Options.HasFlag(RegexOptions.RightToLeft) ? textEditor.SelectionStart : textEditor.SelectionStart + textEditor.SelectionLength);
                if (match.Success)
                {
                    // A zero-length match is selected as one character. The next forward search
                    // then starts past it instead of matching the same spot again.
                    textEditor.Select(match.Index, match.Length > 0 ? match.Length : 1);
                    textEditor.ScrollTo(this.Caret.Line, this.Caret.Column);
                    isFound = true;
                }
                else
                {
                    // When nothing more is found, the caret moves to the start of the search
                    // direction, so the next search wraps from the top or the bottom.
                    this.isFoundEnd = true;
                    if (info.SearchDirection == SearchDirection.Backward)
                    {
                        // The end of the text, so a backward search covers the whole document.
                        textEditor.Select(textEditor.Text.Length, 0);
                    }
                    else
                    {
                        // An empty selection at offset 0 makes the next forward call start from
                        // the first character.
                        textEditor.Select(0, 0);
                    }

                    textEditor.ScrollTo(this.Caret.Line, this.Caret.Column);
                }
            }
            return isFound;
        }

        /// <summary>
        /// 替换符合条件的项目
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual bool Replace(IFindReplaceInfo info)
        {
            bool isReplaced = false;
            // Replacement follows focus the same way as FindNext: the variable table handles it
            // when focused, otherwise ReplaceInTextEditor does.
            if (FocusView is VariableTableView)
            {
                isReplaced = (this.VariableTableView.DataContext as VariableTableViewModel).Replace(info);
            }
            else
            {
                isReplaced = this.ReplaceInTextEditor(info);
            }
            return isReplaced;
        }

        #endregion
    }
}
