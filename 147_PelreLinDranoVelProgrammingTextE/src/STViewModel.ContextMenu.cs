/*
 * Part of the ST editor view model that wires up the editor and builds its right-click menus. The
 * constructor stores the keyword manager, derives the keyword regex pattern, hooks the online and
 * debug events and creates the high-speed-counter helper around the shared scanner.
 * InitContextMenu creates or fetches each command once and places the same instances into several
 * mode-specific collections: offline, online monitor, online debug, online without debug option
 * and read-only, with online edit reusing the offline collection itself. EnableContextMenuItem
 * relies on InitContextMenu having run first, because only that method assigns the
 * stop-continue-run command.
 */
namespace PelreLin.DranoVel.Programming.TextEditor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using Caliburn.Micro;

    using PelreLin.DranoVel.Communication.MonitorAdaptor;
    using PelreLin.DranoVel.IntelliSense;
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.Checker.KeyWord;
    using PelreLin.DranoVel.Programming.Library;
    using PelreLin.DranoVel.Programming.Library.LibraryManager;
    using PelreLin.DranoVel.Programming.LibraryUI;
    using PelreLin.DranoVel.Programming.TextEditor.Function;
    using PelreLin.DranoVel.Programming.UI.Utility.Command;
    using PelreLin.DranoVel.Programming.UI.Utility.Function;
    using PelreLin.DranoVel.Programming.UI.Utility.Layout;
    using PelreLin.DranoVel.Programming.UI.Utility.Module;
    using PelreLin.DranoVel.Programming.UI.Utility.Resource;
    using PelreLin.DranoVel.Programming.Utility.Function;
    using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DIAStudio.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Modules.Compare;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
    using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
    using PelreLin.DranoVel.VariableTable;

    using DevExpress.Xpf.Grid;
    // using DevExpress.Xpf.Grid.LookUp;

    // using global::CoreLib.Lib.Operation;
    // using global::CoreLib.Lib.Utility;
    // using global::CoreLib.Lib.VM.Enum;
    // using global::CoreLib.Lib.VM.Language.Utility;
    // using global::CoreLib.Lib.VM.Model;
    // using global::CoreLib.Lib.VM.Utility;

    using ICSharpCode.AvalonEdit;
    using ICSharpCode.AvalonEdit.Highlighting;
    using ICSharpCode.AvalonEdit.Rendering;

    /// <summary>
    /// ST view model.
    /// </summary>
    public sealed partial class STViewModel : TextEditorVM,
        IDiff,
        IPouEditor,
        IVarEditor,
        IObserver,
        IDebugable,
        ISetRegisterable,
        IToolBoxFunction,
        IApiToolBoxFunction,
        IShowToolBox,
        ILibraryFunction,
        ICommandRerouter,
        IBatchReplaceRegister,
        IPreCheck,
        IFindAllReference
    {
        #region 类字段

        /// <summary>
        /// Starts empty and is replaced in the constructor with a pattern built from the ST keyword
        /// list.
        /// </summary>
        private string keywordRegexPattern = string.Empty;
        /// <summary>
        /// One scanner instance per view model, also handed to the high-speed-counter helper so
        /// both work from the same scanner.
        /// </summary>
        private StScanner stScanner = new StScanner();
        /// <summary>
        /// Created with a fixed 1000 ms interval; as a DispatcherTimer its Tick runs on the
        /// dispatcher thread that owns it.
        /// </summary>
        private readonly DispatcherTimer preCompileTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1000) };

        #endregion

        #region
        /// <summary>
        /// Both flags default to true and can be set freely from outside.
        /// </summary>
        public bool CanShowVariableTable { get; set; } = true;
        public bool CanShowToolBar { get; set; } = true;
        #endregion
        #region 构造方法
        /// <summary>
        /// Initializes a new instance of the <see cref="STViewModel"/> class.
        /// </summary>
        /// <param name="keywordManager">The keyword manager.</param>
        /// <param name="showLeftDiff">Show compare result on left side.</param>
        /// <see cref="KeyWordManager" />
        public STViewModel(KeyWordManager keywordManager, bool? showLeftDiff = null)
            : base(showLeftDiff)
        {
            // Stored first so that the instance-level keyword manager is available before any
            // event handler below can run.
            keyWordManager = keywordManager;
            // The pattern comes from the static keyword list reached through the type name, not
            // from the instance passed in.
            keywordRegexPattern = GetKeywordRegexPattern(KeyWordManager.stkeyWordsList);

            // Cached delegate, so the same SyncOnlineStatus callback instance is reused wherever
            // onlineAction is passed.
            onlineAction = new Action(this.SyncOnlineStatus);
            // Online changes refresh the main breakpoint command, and debug-mode changes refresh
            // its sub-commands.
            IsOnlineChanged += BreakPointMainCommandChanged;
            IsDebugModeChanged += BreakPointSubCommandsChanged;
            // Called once by hand so the breakpoint command matches the current online state
            // before any change event has fired.
            BreakPointMainCommandChanged(this, EventArgs.Empty);

            // The helper receives the editor view, the shared scanner and the current value of
            // offlineContextMenu, and gets a back-reference to this view model through
            // TextEditorVM.
            this.highSpeedCounterOperator = new HighSpeedCounterOperator(
                    this.TextEditorView,
                    this.stScanner, this.offlineContextMenu) {
                TextEditorVM = this
            };
            // double.NaN instead of a fixed number; in WPF layout a NaN height means the element
            // sizes to its content.
            ToolBarHeight = double.NaN;

            // The view model listens to its own property changes so that becoming active can
            // resync the library toolbox.
            this.PropertyChanged += this.DocumentPanel_PropertyChanged;

            // Caret tracking is only hooked up when an auto-test token is present; the token value
            // itself is discarded.
            if (FileUtility.HasAutoTestToken(out _))
            {
                this.TextEditorView.TextArea.Caret.PositionChanged += TextEditor_CaretPositionChanged;
            }
        }

        /// <summary>
        /// Runs on every caret move and rebuilds the CaretPosition text.
        /// </summary>
        private void TextEditor_CaretPositionChanged(object sender, EventArgs e)
        {
            this.UpdateCaretPosition();
        }

        private void UpdateCaretPosition()
        {
            TextViewPosition position = this.Caret.Position;
            Point point = this.TextEditorView.TextArea.TextView.GetVisualPosition(position, VisualYPosition.LineTop);
            this.CaretPosition = $"CaretPosition = ({this.Caret.Position.Line}, {this.Caret.Position.Column}, {this.TextEditorView.TextArea.Selection.Length}, {point.X}, {point.Y})";
        }

        /// <summary>
        /// Zooming changes the visual coordinates without moving the caret, so the text is
        /// refreshed here. This happens whether or not the auto-test caret hook was installed.
        /// </summary>
        protected override void OnZoomChanged(int delta)
        {
            base.OnZoomChanged(delta);
            this.UpdateCaretPosition();
        }
        #endregion 构造方法

        #region
        /// <summary>
        /// Reacts only to IsActive, and only when it has become true. The target is the view's
        /// DataContext cast to TextEditorVM, so a null or different DataContext makes the call a
        /// no-op through the null-conditional.
        /// </summary>
        public void DocumentPanel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsActive))
            {
                TextEditorVM textEditor = this.TextEditorView.DataContext as TextEditorVM;
                if (this.IsActive)
                {
                    textEditor?.SyncLibraryToolBox();
                }
            }
        }
        #endregion

        #region IPreCheck
        /// <summary>
        /// 编译前的回调，聚焦变量表视图。
        /// </summary>
        /// <returns>始终返回 true，继续编译。</returns>
        public bool PreCompileHandler()
        {
            // If no variable table view exists, nothing is focused, but compilation still
            // continues.
            this.VariableTableView?.FocusVariableTableView();
            return true;
        }
        #endregion
        #region IProgrammingModule
        /// <summary>
        /// Each call creates fresh menu collections and fresh editor-local commands. Shared
        /// commands such as cut, copy, paste and the debugging commands come from the command
        /// manager, and _startDebugCmd is kept if it already exists.
        /// </summary>
        protected override void InitContextMenu()
        {
            ICommandManager cm = IoC.Get<ICommandManager>();
            string pgmIcoString = IconPath.ProgrammingDir;
            string platformIcoString = IconPath.PlatformDir;
            this.offlineContextMenu = new ObservableCollection<ICommandModel>();
            this.onlineMonitorContextMenu = new ObservableCollection<ICommandModel>();
            this.onlineDebugContextMenu = new ObservableCollection<ICommandModel>();
            this.onlineEditContextMenu = new ObservableCollection<ICommandModel>();
            this.readOnlyContextMenu = new ObservableCollection<ICommandModel>();
            onlineWithoutDebugOptionContextMenu = new ObservableCollection<ICommandModel>();

            // The helper arguments are display name, icon URI, execute handler, can-execute
            // handler, resource key and an optional key gesture.
            var AddSymbol = TextEditorUtility.GetCommandVM("Add Symbol",
                          new Uri(pgmIcoString + "PRG_AddVariable.ico"),
                          this.AddSymbolExecute,
                          CanAddSymbolExecute,
                          ResKeyId.AddSymbolKey);

            var GoToVariableTable = TextEditorUtility.GetCommandVM("Go To Variable Table",
                                new Uri(pgmIcoString + "PRG_GoToVariableTable.ico"),
                                this.GoToVariableTableExecute,
                                CanGoToVariableTableExecute,
                                ResKeyId.GoToVariableTableKey);


            // Reuses the Go To Variable Table icon; only the handlers and resource key differ.
            var goToRegisterUsage = TextEditorUtility.GetCommandVM("Go To Register Usage",
              new Uri(pgmIcoString + "PRG_GoToVariableTable.ico"),
              this.GoToRegisterUsageExecute,
              CanGoToRegisterUsageExecute,
              ResKeyId.GoToRegisterUsageKey);

            var GoToDefinition = TextEditorUtility.GetCommandVM("Go To Definition",
                                new Uri(pgmIcoString + "PRG_GoToVariableTable.ico"),
                                this.GoToDefinitionExecute,
                                CanGoToDefinitionExecute,
                                ResKeyId.GoToDefinitionKey);

            var CrossReference = TextEditorUtility.GetCommandVM("Cross Reference",
                                new Uri(pgmIcoString + "PRG_CrossReference.ico"),
                                this.CrossReferenceExecute,
                                CanCrossReferenceExecute,
                                ResKeyId.FindReferenceKey);

            // Placed only in the online monitor and online debug menus.
            var InvokeFb = TextEditorUtility.GetCommandVM("Invoke FB",
                                new Uri(pgmIcoString + "PRG_FunctionBlock.ico"),
                                this.InvokeFbInstanceExecute,
                                CanInvokeFbInstanceExecute,
                                ResKeyId.GoToInstanceKey);

            var invokeHelp = TextEditorUtility.GetCommandVM("Invoke Help",
                                new Uri(platformIcoString + "BOP_InstructionMamual.ico"),
                                this.OnInvokeHelp,
                                this.CanInvokeHelpExecute,
                                ResKeyId.InstructionMamualKey);
            // The F1 gesture is set after creation because this helper call passed no gesture.
            invokeHelp.KeyGesture = new KeyGesture(System.Windows.Input.Key.F1);

            // Fetched from the command manager and added only to the offline menu, which online
            // edit also shares.
            CommandViewModel instructionWizard = cm.GetCommand(typeof(InstructionWizardCommand));

            // Alt+E expands all foldings, and the collapse command below uses Alt+Shift+E.
            var ExpandAllFoldings = TextEditorUtility.GetCommandVM("Expand All Code Folding",
                                new Uri(pgmIcoString + "PRG_ExpandAllFoldings.ico"),
                                this.OnExpandAllCodeFolding,
                                this.CanExpandAllCodeFolding,
                                ResKeyId.PRC_ExpandAllCodeFoldings,
                                new KeyGesture(System.Windows.Input.Key.E, ModifierKeys.Alt));

            var CollapseAllFoldings = TextEditorUtility.GetCommandVM("Collapse All Code Folding",
                                new Uri(pgmIcoString + "PRG_CollapseAllFoldings.ico"),
                                this.OnCollapseAllCodeFolding,
                                this.CanCollapseAllCodeFolding,
                                ResKeyId.PRG_CollapseAllCodeFoldings,
                                new KeyGesture(System.Windows.Input.Key.E, ModifierKeys.Alt | ModifierKeys.Shift));

            // Ctrl+Shift+Q is block comment, and Line Comment below uses Ctrl+Q.
            var AreaComment = TextEditorUtility.GetCommandVM("Area Comment",
                                new Uri(pgmIcoString + "PRG_BlockComment.ico"),
                                this.OnAreaComment,
                                this.CanAreaComment,
                                ResKeyId.BlockComment,
                                new KeyGesture(System.Windows.Input.Key.Q, ModifierKeys.Control | ModifierKeys.Shift));

            var LineComment = TextEditorUtility.GetCommandVM("Line Comment",
                                new Uri(pgmIcoString + "PRG_LineComment.ico"),
                                this.OnLineComment,
                                this.CanLineComment,
                                ResKeyId.LineComment,
                                new KeyGesture(System.Windows.Input.Key.Q, ModifierKeys.Control));

            // The icon path comes from the commissioning icon helper rather than the programming
            // icon folder.
            var addVarToMonitorTable = TextEditorUtility.GetCommandVM("Add To Monitor Table",
                                new Uri(IconPath.GetCommissionPath("Monitor/CMS_MonitorTable")),
                                this.AddVarToMonitorTableExecute,
                                CanAddVarToMonitorTableExecute,
                                ResKeyId.AddWatchToMonitorTable);

            var addVarToDataTracer = TextEditorUtility.GetCommandVM("Add To Data Tracer",
                                new Uri(IconPath.GetCommissionPath("CMS_Osciliscope")),
                                this.AddVarToDataTracerExecute,
                                CanAddVarToDataTracerExecute,
                                ResKeyId.PRG_AddWatchToOscilloscopse);

            var addVarToDataLogger = TextEditorUtility.GetCommandVM("Add To Data Logger",
                                new Uri(IconPath.GetCommissionPath("CMS_Osciliscope")),
                                this.AddVarToDataLoggerExecute,
                                CanAddVarToDataLoggerExecute,
                                ResKeyId.PRG_AddWatchToDataLogger);

            // These four edit commands only ever go into the offline collection, and therefore
            // into online edit through the shared reference.
            CommandViewModel cut = cm.GetCommand(typeof(CutCommand));
            CommandViewModel copy = cm.GetCommand(typeof(CopyCommand));
            CommandViewModel paste = cm.GetCommand(typeof(PasteCommand));
            CommandViewModel delete = cm.GetCommand(typeof(DeleteCommand));

            CommandViewModel bookmarkToggle = cm.GetCommand(typeof(BookmarkToggleCommand));
            CommandViewModel bookmarkPreviousInDoc = cm.GetCommand(typeof(BookmarkPreviousInDocCommand));
            CommandViewModel bookmarkNextInDoc = cm.GetCommand(typeof(BookmarkNextInDocCommand));
            CommandViewModel bookmarksClearAllInDoc = cm.GetCommand(typeof(BookmarksClearAllInDocCommand));

            var showHideBookmarkBar = TextEditorUtility.GetCommandVM("Show/Hide Bookmarks",
                            new Uri(pgmIcoString + "PRG_ShowHindBookmarkBar.ico"),
                            this.OnShowBookmark,
                            this.CanShowBookmark,
                            ResKeyId.BOP_BOOKMARKS);
            // The list order here is the order the bookmark submenu shows its entries.
            IList<ICommandModel> bookmarkSubCommands = new List<ICommandModel>() {
                bookmarkToggle,
                bookmarkPreviousInDoc,
                bookmarkNextInDoc,
                bookmarksClearAllInDoc
            };
            // Groups the four bookmark commands under one parent entry with its own resource key
            // and icon.
            CommandViewModel bookmarkCommand = new CommandViewModel("Bookmark", bookmarkSubCommands)
            {
                Key = ResKeyId.BOP_Bookmark,
                Glyph = new BitmapImage(new Uri(platformIcoString + "BOP_Tab.ico"))
            };

            // Created only on the first call, so repeated initialisation keeps the same debug-mode
            // command instance.
            if (this._startDebugCmd == null)
            {
                this._startDebugCmd = new SetDebugModeCommand();
            }
            this._startContinueRunCmd = cm.GetCommand(typeof(StartContinueRunCommand));
            this._stopContinueRunCmd = cm.GetCommand(typeof(StopContinueRunCommand));
            this._addBreakpointCmd = cm.GetCommand(typeof(DeleteBreakPointCommand));
            this._nextBreakpointCmd = cm.GetCommand(typeof(NextBreakPointCommand));
            this._removeBreakpointCmd = cm.GetCommand(typeof(ClearAllBreakPointCommand));
            this._stepOverCmd = cm.GetCommand(typeof(StepOverCommand));
            this._stepIntoCmd = cm.GetCommand(typeof(StepInCommand));
            // The order here is the order of the breakpoint submenu, with the debug-mode command
            // first.
            this.breakpointSubCommandsWithStartDebug = new List<ICommandModel>(){
                this._startDebugCmd,
                this._addBreakpointCmd,
                this._removeBreakpointCmd,
                this._nextBreakpointCmd,
                this._stepOverCmd,
                this._stepIntoCmd,
                this._startContinueRunCmd,
                this._stopContinueRunCmd
            };
            this.breakpointCommandWithStartDebug = new CommandViewModel("Break Point", this.breakpointSubCommandsWithStartDebug)
            {
                Key = ResKeyId.PRG_DEBUG,
                Glyph = new BitmapImage(new Uri(pgmIcoString + "PRG_StartDebug.ico"))
            };

            /** Offline Context Menu start **/
            if (!this.IsSfcElement || this.isInlineST)
            {
                // Add Symbol is skipped only for an SFC element that is not inline ST. For
                // example, IsSfcElement true with isInlineST false omits it, and the menu then
                // begins with a separator.
                this.offlineContextMenu.Add(AddSymbol);
            }

            // Separators are CommandViewModel instances flagged IsSeparator; each is a new object,
            // so none is shared between menus.
            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.offlineContextMenu.Add(ExpandAllFoldings);
            this.offlineContextMenu.Add(CollapseAllFoldings);
            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });

            this.offlineContextMenu.Add(cut);
            this.offlineContextMenu.Add(copy);
            this.offlineContextMenu.Add(paste);
            this.offlineContextMenu.Add(delete);

            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.offlineContextMenu.Add(AreaComment);
            this.offlineContextMenu.Add(LineComment);

            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            if (!this.isInlineST)
            {
                // Inline ST gets no bookmark submenu in any mode.
                this.offlineContextMenu.Add(bookmarkCommand);
            }

            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.offlineContextMenu.Add(GoToVariableTable);
            this.offlineContextMenu.Add(goToRegisterUsage);
            this.offlineContextMenu.Add(GoToDefinition);
            this.offlineContextMenu.Add(CrossReference);

            this.offlineContextMenu.Add(invokeHelp);
            this.offlineContextMenu.Add(instructionWizard);
            if (!IsFbDef)
            {
                // The monitor, tracer and logger entries need both a non-FB-definition editor and
                // a variable table that is not a library project. A missing table view, or a
                // DataContext that is not a VariableTableViewModel, counts as not a library
                // project, so the entries are added.
                if (!((this.VariableTableView?.DataContext as VariableTableViewModel)?.IsLibraryProject ?? false))
                {
                    this.offlineContextMenu.Add(addVarToMonitorTable);
                    this.offlineContextMenu.Add(addVarToDataTracer);
                    this.offlineContextMenu.Add(addVarToDataLogger);
                }
            }
            /** Offline Context Menu end **/

            /** Online-Monitor Context Menu start **/
            this.onlineMonitorContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            // Online monitor has no Add Symbol, no edit or comment commands and no instruction
            // wizard, but it gains the breakpoint submenu and Invoke FB.
            this.onlineMonitorContextMenu.Add(ExpandAllFoldings);
            this.onlineMonitorContextMenu.Add(CollapseAllFoldings);
            this.onlineMonitorContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            if (!this.isInlineST)
            {
                this.onlineMonitorContextMenu.Add(bookmarkCommand);
                // The same breakpoint parent instance sits in both the online monitor and online
                // debug menus.
                this.onlineMonitorContextMenu.Add(breakpointCommandWithStartDebug);
            }

            this.onlineMonitorContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.onlineMonitorContextMenu.Add(GoToVariableTable);
            this.onlineMonitorContextMenu.Add(goToRegisterUsage);
            this.onlineMonitorContextMenu.Add(GoToDefinition);
            this.onlineMonitorContextMenu.Add(CrossReference);
            this.onlineMonitorContextMenu.Add(InvokeFb);

            this.onlineMonitorContextMenu.Add(invokeHelp);

            if (!IsFbDef)
            {
                if (!((this.VariableTableView?.DataContext as VariableTableViewModel)?.IsLibraryProject ?? false))
                {
                    this.onlineMonitorContextMenu.Add(addVarToMonitorTable);
                    this.onlineMonitorContextMenu.Add(addVarToDataTracer);
                    this.onlineMonitorContextMenu.Add(addVarToDataLogger);
                }
            }
            /** Online-Monitor Context Menu end **/

            /** Online-Debug Context Menu start **/
            this.onlineDebugContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            // Built with the same entries and conditions as the online monitor menu, but in a
            // separate collection.
            this.onlineDebugContextMenu.Add(ExpandAllFoldings);
            this.onlineDebugContextMenu.Add(CollapseAllFoldings);
            this.onlineDebugContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            if (!this.isInlineST)
            {
                this.onlineDebugContextMenu.Add(bookmarkCommand);
                this.onlineDebugContextMenu.Add(breakpointCommandWithStartDebug);
            }

            this.onlineDebugContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.onlineDebugContextMenu.Add(GoToVariableTable);
            this.onlineDebugContextMenu.Add(goToRegisterUsage);
            this.onlineDebugContextMenu.Add(GoToDefinition);
            this.onlineDebugContextMenu.Add(CrossReference);
            this.onlineDebugContextMenu.Add(InvokeFb);

            this.onlineDebugContextMenu.Add(invokeHelp);
            if (!IsFbDef)
            {
                if (!((this.VariableTableView?.DataContext as VariableTableViewModel)?.IsLibraryProject ?? false))
                {
                    this.onlineDebugContextMenu.Add(addVarToMonitorTable);
                    this.onlineDebugContextMenu.Add(addVarToDataTracer);
                    this.onlineDebugContextMenu.Add(addVarToDataLogger);
                }
            }
            /** Online-Debug Context Menu end **/

            this.onlineEditContextMenu = this.offlineContextMenu;
            /** onlineWithoutDebugOptionContextMenu start **/
            this.onlineWithoutDebugOptionContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            // Like the monitor menu without the breakpoint submenu, Invoke FB and the monitor,
            // tracer and logger entries.
            this.onlineWithoutDebugOptionContextMenu.Add(ExpandAllFoldings);
            this.onlineWithoutDebugOptionContextMenu.Add(CollapseAllFoldings);
            this.onlineWithoutDebugOptionContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            if (!this.isInlineST)
            {
                this.onlineWithoutDebugOptionContextMenu.Add(bookmarkCommand);
            }

            this.onlineWithoutDebugOptionContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.onlineWithoutDebugOptionContextMenu.Add(GoToVariableTable);
            this.onlineWithoutDebugOptionContextMenu.Add(goToRegisterUsage);
            this.onlineWithoutDebugOptionContextMenu.Add(GoToDefinition);
            this.onlineWithoutDebugOptionContextMenu.Add(CrossReference);

            this.onlineWithoutDebugOptionContextMenu.Add(invokeHelp);
            /** onlineWithoutDebugOptionContextMenu end **/

            this.readOnlyContextMenu.Add(GoToVariableTable);
            // With the Go To Variable Table entry above, the read-only menu holds just the four
            // navigation commands, with no separators or editing entries.
            this.readOnlyContextMenu.Add(goToRegisterUsage);
            this.readOnlyContextMenu.Add(GoToDefinition);
            this.readOnlyContextMenu.Add(CrossReference);
        }
        /// <summary>
        /// Expects InitContextMenu to have run, because _stopContinueRunCmd is null until then.
        /// Only the stop-continue-run command is toggled; start-continue-run is left as it is.
        /// </summary>
        protected void EnableContextMenuItem(bool isContinueRun)
        {
            this._stopContinueRunCmd.IsEnabled = isContinueRun;
        }
        #endregion

        /// <summary>
        /// Covers assignment, comparison and arithmetic operators plus the logical words and MOD,
        /// with "&gt;=" and "&lt;=" listed next to their single-character forms.
        /// </summary>
        private string[] keyword = new string[] {":=", "=", ">", ">=", "<", "<=", "<>",
            "+", "-", "*", "/", "AND", "OR", "XOR", "NOT", "MOD" };
        #region ST Intellisense
        /// <summary>
        /// The opening and closing bracket strings are kept as a pair.
        /// </summary>
        private string headEmbrace = "(";
        private string tailEmbrace = ")";
        #endregion

        private string addSymbolVariableName = string.Empty;
        /// <summary>
        /// Starts at the defaultDecimalPlace value.
        /// </summary>
        private int decimalPlace = defaultDecimalPlace;

        /// <summary>
        /// isFB defaults to true and is passed only to the API function rule. The global worksheet
        /// rule is then set up the same way regardless of isFB.
        /// </summary>
        private void InitCustomizedHighlightRule(bool isFB = true)
        {
            Init_ApiFunctionHighlightRule(isFB);
            Init_GlobalVarWorkSheetHighlightRuleCollection();
        }
    }
}
