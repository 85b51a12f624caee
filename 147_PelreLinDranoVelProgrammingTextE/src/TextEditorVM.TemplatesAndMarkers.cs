/*
 * Supplies the Structured Text editor view model's helper behaviour: it maps framework commands to
 * handlers, inserts Structured Text code templates at the caret line, and keeps insert/overwrite
 * mode in step with the editor and the saved programming settings. It also applies changed
 * programming settings to the live editor, draws squiggly error markers, and gathers Find All
 * results. Insert and overwrite mode flows from ProgrammingSettingOption into the AvalonEdit text
 * area through InitialProgrammingEditMode, and back into the settings through
 * SaveProgrammingEditMode. InitializeTextMarkerService must run before any marker method, because
 * they all use the textMarkerService field it sets.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.TextEditor.Colorizer;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.VariableTable;
using ENUM_TEXTEDITOR_COLOR = PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.ENUM_TEXTEDITOR_COLOR;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorVM : DeviceDocumentPanelViewModel, IFindReplace, IDebugFunction, IOnlineEditFunction
    {
        #region Utility Functions        

        /// <summary>
        /// Succeeds only when three lookups all hold: the name is in the local variable worksheet,
        /// that variable's data type is a function-block derived type, and the project library
        /// manager knows a manual key for that type's name. If any step fails or a manager is null,
        /// manualKey stays null and the result is false.
        /// </summary>
        protected bool TryGetSyvoNiaManualKey(string fbVarName, out string manualKey)
        {
            manualKey = null;
            Variable variable = null;
            // Comparing with "== true" turns a null worksheet, which gives a null result, into
            // false, so a missing worksheet is treated like an unknown variable.
            if (this.LocalVarWorkSheet?.TryGetVariableByName(fbVarName, out variable) == true)
            {
                if (this.programmingProject.IsFbDerivedType(variable.DataType))
                {
                    string fbType = (variable.DataType as DerivedType)?.Name;
                    if (this.libraryFunction?.ProjectLibraryManager?.TryGetProgrammingSyvoNiaManualKeyByName(fbType, out manualKey) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the API library manual key by API name. A null library function or a null API
        /// library manager gives false, with manualKey null.
        /// </summary>
        private bool TryGetApiLibraryManualKey(string apiName, out string manualKey)
        {
            manualKey = null;
            if (this.libraryFunction?.ApiLibraryManager?.TryGetProgrammingAPIManualKeyByName(apiName, out manualKey) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves which handler runs a framework command for this editor and returns null when
        /// none matches. When the variable table has focus, that table's view model is asked first,
        /// and its handler wins if it has one. Otherwise the command type selects a handler, and a
        /// new handler bound to this view model is built on each call.
        /// </summary>
        public virtual ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;

            if (this.FocusView != null && this.FocusView.Equals(VariableTableView))
            {
                commandHandler = (this.VariableTableView?.DataContext as VariableTableViewModel)?.GetCommandHandler(command);
            }
            if (commandHandler != null) return commandHandler;

            // AddVariableCommand is sent to the variable table even when the text editor has
            // focus, because adding variables belongs to the table.
            if (command is AddVariableCommand)
            {
                commandHandler = (this.VariableTableView?.DataContext as VariableTableViewModel)?.GetCommandHandler(command);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.RedoCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.RedoCommandHandler(this);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.UndoCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.UndoCommandHandler(this);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.CutCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.CutCommandHandler(this);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.CopyCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.CopyCommandHandler(this);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.PasteCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.PasteCommandHandler(this);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.DeleteCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.DeleteCommandHandler(this);
            }
            else if (command is BookmarkToggleCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.BookmarkToggleCommandHandler(this);
            }
            else if (command is BookmarkDisableCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.BookmarkDisableAllCommandHandler(this);
            }
            else if (command is BookmarkEnableCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.BookmarkEnableCommandHandler(this);
            }
            else if (command is BookmarkPreviousCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.BookmarkPreviousCommandHandler(this);
            }
            else if (command is BookmarkNextCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.BookmarkNextCommandHandler(this);
            }
            else if (command is BookmarksClearAllCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.BookmarksClearCommandHandler(this);
            }
            else if (command is BookmarkPreviousInDocCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.BookmarkPreviousInDocCommandHandler(this);
            }
            else if (command is BookmarkNextInDocCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.BookmarkNextInDocCommandHandler(this);
            }
            else if (command is BookmarksClearAllInDocCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.BookmarksClearInDocCommandHandler(this);
            }
            else if (command is SetDebugModeCommand)
            {
                commandHandler = new SetDebugModeCommandHandler(this);
            }
            else if (command is DeleteBreakPointCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.DeleteBreakPointCommandHandler(this);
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
            else if (command is StepOverCommand)
            {
                commandHandler = new StepOverCommandHandler(this);
            }
            else if (command is GoToCurrentStepCommand)
            {
                commandHandler = new GoToCurrentStepCommandHandler(this);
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
            else if (command is PelreLin.DranoVel.Programming.UI.Utility.Command.InstructionWizardCommand)
            {
                commandHandler = new PelreLin.DranoVel.Programming.TextEditor.Command.InstructionWizardCommandHandler(this);
            }

            return commandHandler;
        }                           

        /// <summary>
        /// Creates a separate, empty menu collection for each editor state: offline, online
        /// monitor, online debug and online edit. Calling it again replaces the earlier collections
        /// instead of clearing them.
        /// </summary>
        protected virtual void InitContextMenu()
        {            
            offlineContextMenu = new ObservableCollection<PelreLin.DranoVel.UIFramework.Commands.ICommandModel>();
            onlineMonitorContextMenu = new ObservableCollection<PelreLin.DranoVel.UIFramework.Commands.ICommandModel>();
            onlineDebugContextMenu = new ObservableCollection<PelreLin.DranoVel.UIFramework.Commands.ICommandModel>();
            onlineEditContextMenu = new ObservableCollection<PelreLin.DranoVel.UIFramework.Commands.ICommandModel>();            
        }

        /// <summary>
        /// The command is built lazily on the first read and then cached in its field. The same
        /// pattern is used for every template command below.
        /// </summary>
        public ICommand InsertAssignCmd
        {
            get
            {
                if (insertAssignCmd == null)
                {
                    // CanInsertAssign is a property, so its value at this moment, and not a
                    // delegate, is passed to the factory.
                    insertAssignCmd = DelegateCommandFactory.Create(OnInsertAssign, CanInsertAssign);
                }

                return insertAssignCmd;
            }
        }

        public ICommand InsertIfCmd
        {
            get
            {
                if (insertIfCmd == null)
                {
                    insertIfCmd = DelegateCommandFactory.Create(OnInsertIf, CanInsertIf);
                }

                return insertIfCmd;
            }
        }

        public ICommand InsertRepeatCmd
        {
            get
            {
                if (insertRepeatCmd == null)
                {
                    insertRepeatCmd = DelegateCommandFactory.Create(OnInsertRepeat, CanInsertRepeat);
                }

                return insertRepeatCmd;
            }
        }

        public ICommand InsertWhileCmd
        {
            get
            {
                if (insertWhileCmd == null)
                {
                    insertWhileCmd = DelegateCommandFactory.Create(OnInsertWhile, CanInsertWhile);
                }

                return insertWhileCmd;
            }
        }

        public ICommand InsertForCmd
        {
            get
            {
                if (insertForCmd == null)
                {
                    insertForCmd = DelegateCommandFactory.Create(OnInsertFor, CanInsertFor);
                }

                return insertForCmd;
            }
        }

        public ICommand InsertCaseCmd
        {
            get
            {
                if (insertCaseCmd == null)
                {
                    insertCaseCmd = DelegateCommandFactory.Create(OnInsertCase, CanInsertCase);
                }

                return insertCaseCmd;
            }
        }

        /// <summary>
        /// Checks IsReadOnly again when the command runs, so a read-only document is left unchanged
        /// even if the command was enabled. The other OnInsert methods follow the same rule.
        /// </summary>
        private void OnInsertAssign()
        {
            if (!IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.ASSIGN);
            }
        }

        private Boolean CanInsertAssign
        {
            get
            {
                return !IsReadOnly;
            }
        }

        private void OnInsertIf()
        {
            if (!IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.IF);
            }
        }

        private Boolean CanInsertIf
        {
            get
            {
                return !IsReadOnly;
            }
        }

        private void OnInsertRepeat()
        {
            if (!IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.REPEAT);
            }
        }

        private Boolean CanInsertRepeat
        {
            get
            {
                return !IsReadOnly;
            }
        }

        private void OnInsertWhile()
        {
            if (!IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.WHILE);
            }
        }

        private Boolean CanInsertWhile
        {
            get
            {
                return !IsReadOnly;
            }
        }

        private void OnInsertFor()
        {
            if (!IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.FOR);
            }
        }

        private Boolean CanInsertFor
        {
            get
            {
                return !IsReadOnly;
            }
        }

        private void OnInsertCase()
        {
            if (!IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.CASE);
            }
        }

        private Boolean CanInsertCase
        {
            get
            {
                return !IsReadOnly;
            }
        }

        /// <summary>
        /// Inserts a fixed Structured Text sample at the start of the line that holds the selection
        /// start. The column and any selected text are ignored. Each template ends in a newline, so
        /// the line's old text moves below the sample. For example, with the caret in the middle of
        /// "x := 1;", the IF block goes in above it, and "x := 1;" stays whole on the line after
        /// END_IF;.
        /// </summary>
        private void CodeTemplate(CodeTemplateIndex idx)
        {
            // Stays empty if idx matches no case, and inserting an empty string leaves the
            // document unchanged.
            String code = "";
            int offset = this.TextEditorView.SelectionStart;
                        
            ICSharpCode.AvalonEdit.Document.DocumentLine InsertLine = this.TextEditorView.Document.GetLineByOffset(offset);

            switch (idx)
            {
                case CodeTemplateIndex.ASSIGN:
                    code = "a := b;\n";
                    break;
                case CodeTemplateIndex.IF:
                    code = "IF d<e THEN\n\tf:=1;\nELSIF d=e THEN\n\tf:=2;" +
                            "\nELSE\n\tf:=3;\nEND_IF;\n";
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
            }

            // Inserts through the AvalonEdit document, so the change is part of the document's
            // normal edit history, not a direct text replacement.
            this.TextEditorView.Document.Insert(InsertLine.Offset, code);
        }

        public ICommand ProgrammingEditModeCommand
        {
            get
            {
                if (_programmingEditModeCommand == null)
                {
                    // The toggle has no run-time condition, so it can always execute.
                    _programmingEditModeCommand = DelegateCommandFactory.Create(OnToggleProgrammingEditMode, true);
                }

                return _programmingEditModeCommand;
            }
        }

        /// <summary>
        /// Reads false when the view or text area is missing. Writes are dropped unless the editor
        /// options allow toggling overstrike, so after a set the getter may still return the old
        /// value.
        /// </summary>
        public Boolean OverstrikeMode
        {
            get { return this.TextEditorView?.TextArea?.OverstrikeMode == true; }
            set
            {
                if (this.TextEditorView?.TextArea?.Options?.AllowToggleOverstrikeMode == true)
                {
                    this.TextEditorView.TextArea.OverstrikeMode = value;
                }                
            }
        }

        public object ProgrammingEditMode
        {
            get { return GetProperty(() => ProgrammingEditMode); }
            set { SetProperty(() => ProgrammingEditMode, value); }
        }        

        /// <summary>
        /// Converts the stored ST edit mode setting into an overstrike flag and then updates the
        /// displayed mode label. For LoadPreviousSetting, any saved previous mode other than
        /// Insertion counts as overwrite. The label is refreshed from OverstrikeMode after the set,
        /// so it shows the editor's real state even when the set was refused.
        /// </summary>
        protected virtual void InitialProgrammingEditMode()
        {
            Boolean isOverstrike = false;
            var programmingSettingOption = ProgrammingSettingOption.Instance();

            switch (programmingSettingOption.STEditMode)
            {
                case ProgrammingMode_ST.Insertion:
                    isOverstrike = false;
                    break;
                case ProgrammingMode_ST.Overwrite:
                    isOverstrike = true;
                    break;
                case ProgrammingMode_ST.LoadPreviousSetting:
                    if (programmingSettingOption.STPreviousEditMode == ProgrammingMode_ST.Insertion)
                    {
                        isOverstrike = false;
                    }
                    else
                    {
                        isOverstrike = true;
                    }
                    break;
            }

            this.OverstrikeMode = isOverstrike;                        
            this.RefreshProgrammingEditMode();
        }

        /// <summary>
        /// Saves the current mode as STPreviousEditMode, which InitialProgrammingEditMode reads
        /// when the setting is LoadPreviousSetting. This must run before the editor goes away for
        /// the mode to carry over to the next session.
        /// </summary>
        protected virtual void SaveProgrammingEditMode()
        {
            ProgrammingSettingOption programmingSettingOption = ProgrammingSettingOption.Instance();

            if (this.OverstrikeMode)
            {
                programmingSettingOption.STPreviousEditMode = ProgrammingMode_ST.Overwrite;
            }
            else
            {
                programmingSettingOption.STPreviousEditMode = ProgrammingMode_ST.Insertion;
            }            
        }

        /// <summary>
        /// Only flips the text area flag; the label changes through OnTextAreaOverstrikeModeChanged
        /// if that handler is subscribed to the text area.
        /// </summary>
        public void OnToggleProgrammingEditMode()
        {
            this.OverstrikeMode = !this.OverstrikeMode;            
        }

        /// <summary>
        /// The label text comes from the language manager, so ProgrammingEditMode holds localized
        /// text rather than an enum value.
        /// </summary>
        public void RefreshProgrammingEditMode()
        {
            if (this.OverstrikeMode)
            {
                this.ProgrammingEditMode = UIFrameworkManager.LanguageManager.GetString("PRG_EditMode_Overwrite");
            }
            else
            {
                this.ProgrammingEditMode = UIFrameworkManager.LanguageManager.GetString("PRG_EditMode_Insertion");
            }
        }

        /// <summary>
        /// Dispatches on the changed property name and reads new values from the settings
        /// singleton, not from sender. A name that matches no branch is ignored.
        /// </summary>
        protected void ProgrammingSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var option = ProgrammingSettingOption.Instance();

            if (option == null)
            {
                return;
            }

            if (e.PropertyName == "TextEditorColorChanged")
            {
                // Colors are reloaded only while the TextEditorColorChanged flag is set; a
                // notification that carries false does nothing.
                if (option.TextEditorColorChanged)
                {
                    LoadTextEditorColorOptions(option);
                }
            }
            else if (e.PropertyName == "STEditMode")
            {
                this.InitialProgrammingEditMode();
            }
            else if (e.PropertyName == "IndentationSize")
            {
                this.IndentSize = option.IndentationSize;
            }
            else if (e.PropertyName == "IsConvertTabsToSpaces")
            {
                this.TextEditorView.Options.ConvertTabsToSpaces = option.IsConvertTabsToSpaces;
            }
            else if (e.PropertyName == "TextFontFamily")
            {
                ((System.Windows.Controls.Control)this.TextEditorView).FontFamily = option.TextFontFamily;
                // The API function and global variable colorizers draw with their own font family,
                // so they are updated here as well, or colored tokens would keep the old font.
                // There may be several global variable colorizers, and every one is updated.
                var apiFunctionColorizer = this.TextEditorView.TextArea.TextView.LineTransformers.OfType<ApiFunctionColorizer>()?.FirstOrDefault();
                if (apiFunctionColorizer != null)
                {
                    apiFunctionColorizer.FontFamily = option.TextFontFamily;
                }
                var globalVarColorizer = this.TextEditorView.TextArea.TextView.LineTransformers.OfType<GlobalVarColorizer>();
                if (globalVarColorizer != null && globalVarColorizer.Any())
                {
                    globalVarColorizer.ForEach(x =>
                    {
                        x.FontFamily = option.TextFontFamily;
                    });
                }
            }
            else if (e.PropertyName == "TextFontSize")
            {
                this.defaultFontSize = option.TextFontSize;
                // The zoom value is a percentage, so at a zoom of 100 the font size equals the
                // configured size.
                this.FontSize = this.defaultFontSize * (this.ZoomValue / 100);
            }
            else if (e.PropertyName == "IsShowActionLineBackgroundColor")
            {
                this.TextEditorView.Options.HighlightCurrentLine = option.IsShowActionLineBackgroundColor;
            }
            else if (e.PropertyName == "IsShowLineNumber")
            {
                this.TextEditorView.ShowLineNumbers = option.IsShowLineNumber;
                // When line numbers are turned on while action-line number highlighting is off,
                // the flag is set to true and then to false, which leaves line number highlighting
                // off.
                if (option.IsShowLineNumber && (option.IsHighlightActionLineNumber == false))
                {
                    this.TextEditorView.EnableHighlightLineNumber = true;
                    this.TextEditorView.EnableHighlightLineNumber = false;
                }
            }
            else if (e.PropertyName == "IsHighlightActionLineNumber")
            {
                this.TextEditorView.EnableHighlightLineNumber = option.IsHighlightActionLineNumber;
            }
            else if (e.PropertyName == "IsShowSmartReminder")
            {
                this.TextEditorView.Options.HighlightMatchedStrings = option.IsShowSmartReminder;
            }
            else if (e.PropertyName == "BasicFontStyle")
            {
                LoadTextEditorFontOptions(option, ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC);
            }
            else if (e.PropertyName == "ApiFontStyle")
            {
                LoadTextEditorFontOptions(option, ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API);
            }
            else if (e.PropertyName == "CommentFontStyle")
            {
                LoadTextEditorFontOptions(option, ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT);
            }
            else if (e.PropertyName == "OperatorFontStyle")
            {
                LoadTextEditorFontOptions(option, ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR);
            }
            else if (e.PropertyName == "GlobalVarFontStyle")
            {
                LoadTextEditorFontOptions(option, ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR);
            }
        }

        /// <summary>
        /// Keeps the displayed mode label in step whenever the text area's overstrike flag changes,
        /// including changes made with the keyboard.
        /// </summary>
        protected void OnTextAreaOverstrikeModeChanged(Object sender, PropertyChangedEventArgs e)
        {            
            RefreshProgrammingEditMode();
        }
        #endregion

        public event Action<ErrorMessage, Object> InvokeHandleErrorMessage;

        /// <summary>
        /// Raises InvokeHandleErrorMessage with the message and its context object; with no
        /// subscribers, nothing happens.
        /// </summary>
        public virtual void OnInvokeHandleErrorMessage(ErrorMessage e, object o)
        {
            if (this.InvokeHandleErrorMessage != null)
            {
                this.InvokeHandleErrorMessage(e, o);
            }
        }

        /// <summary>
        /// Clears only the PreCompiler error list and leaves other error types in place.
        /// </summary>
        protected void ClearErrorItems()
        {
            this.errorListManager.ClearItems(ErrorListType.PreCompiler);
        }

        /// <summary>
        /// Counts items across the whole error list manager, so the pane opens even when the only
        /// entries are not precompiler errors.
        /// </summary>
        protected void ShowErrorPane()
        {
            if (this.errorListManager.Items.Count > 0)
            {
                this.errorListManager.ShowLayout();
            }
        }

        #region Smart Reminder

        /// <summary>
        /// Registers one marker service as a background renderer and as a line transformer on the
        /// text view, so it both draws under text and colors it. It is also added to the document's
        /// service container under ITextMarkerService, so code that holds only the document can
        /// reach it. If the view is null, nothing is registered, and the field still points to a
        /// service bound to a null document.
        /// </summary>
        protected void InitializeTextMarkerService()
        {
            TextMarkerService textMarkerService = new TextMarkerService(this.TextEditorView?.Document);
            this.TextEditorView?.TextArea.TextView.BackgroundRenderers.Add(textMarkerService);
            this.TextEditorView?.TextArea.TextView.LineTransformers.Add(textMarkerService);

            IServiceContainer services = (IServiceContainer)this.TextEditorView?.Document.ServiceProvider.GetService(typeof(IServiceContainer));
            if (services != null)
            {
                services.AddService(typeof(ITextMarkerService), textMarkerService);
            }
            this.textMarkerService = textMarkerService;
        }                

        public void RemoveAllTextMarks()
        {
            // The predicate accepts every marker, so all markers are removed.
            this.textMarkerService.RemoveAll(m => true);
        }

        public void RemoveSelectedTextMarks()
        {
            this.textMarkerService.RemoveAll(IsSelected);
        }

        /// <summary>
        /// Drops the request, with no marker and no error, when either value is missing or the
        /// range does not fit inside the document. For example, in a 100-character document, offset
        /// 95 with length 10 is rejected because it ends at 105. Offset 100 with length 0 is
        /// accepted, because the end may equal the document length.
        /// </summary>
        protected void AddSquigglyTextMark(int? offset, int? length)
        {
            if (!offset.HasValue || !length.HasValue)
            {
                return;
            }

            int startOffset = offset.GetValueOrDefault();
            int maxLength = this.TextEditorView.Document.TextLength;
            if ((startOffset < 0) || (startOffset > maxLength)) return;
            // The startOffset + length < 0 check catches sums that overflow past int.MaxValue and
            // wrap to a negative value.
            if ((length < 0) || (startOffset + length < 0) || (startOffset + length > maxLength)) return;            

            ITextMarker marker = this.textMarkerService.Create(offset.GetValueOrDefault(), length.GetValueOrDefault());
            // Every marker added here is a red squiggly underline; style and color are not
            // parameters.
            marker.MarkerTypes = TextMarkerTypes.SquigglyUnderline;
            marker.MarkerColor = Colors.Red;            
        }

        /// <summary>
        /// Converts a line and column into a document offset. For example, a line that starts at
        /// offset 40 with column 5 gives offset 45. The column is not checked against the line's
        /// length, only against the whole document by the overload above.
        /// </summary>
        public void AddSquigglyTextMark(int line, int column, int length)
        {
            var documentLine = GetValidDocumentLine(line);
            this.AddSquigglyTextMark(documentLine.Offset + column, length);
        }

        /// <summary>
        /// Matches a marker when its start or its end falls inside the selection, with both ends
        /// inclusive. A marker that fully encloses the selection is not matched. For example, with
        /// selection 10 to 15, a marker from 5 to 20 returns false.
        /// </summary>
        private Boolean IsSelected(ITextMarker marker)
        {
            int selectionEndOffset = this.TextEditorView.SelectionStart + this.TextEditorView.SelectionLength;

            if (marker.StartOffset >= this.TextEditorView.SelectionStart && marker.StartOffset <= selectionEndOffset)
            {
                return true;
            }
            if (marker.EndOffset >= this.TextEditorView.SelectionStart && marker.EndOffset <= selectionEndOffset)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region IFindReplace

        /// <summary>
        /// Variable table matches come first, then text editor matches. An empty or null search
        /// text, or a null info, gives an empty list without searching either source.
        /// </summary>
        public virtual IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<IFindResultInfo> result = new List<IFindResultInfo>();

            if (!string.IsNullOrEmpty(info?.FindEditorValue))
            {
                var variableTableView = this.VariableTableView?.DataContext as VariableTableViewModel;
                if (variableTableView != null)
                {
                    IEnumerable<IFindResultInfo> variablesResult = variableTableView.FindAll(info);
                    result.AddRange(variablesResult);
                }

                IEnumerable<IFindResultInfo> editorResult = this.FindAllInTextEditor(info);
                result.AddRange(editorResult);
            }

            return result;
        }
        #endregion
    }
}
