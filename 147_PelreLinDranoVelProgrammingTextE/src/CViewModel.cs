/*
 * Drives a text editor for C-language program units on top of the shared text editor base. It
 * mirrors a worksheet's text into an AvalonEdit view, colours global variables and API names, and
 * offers code templates, completion entries and context-menu navigation. Online, it overlays
 * monitored values on addresses and variables: edits and completion-window changes restart a
 * one-second timer, and on the tick the text is scanned into tokens and resolved to addresses.
 * That refresh sets the overlay's format cache and the register list sent to the monitor adaptor,
 * while Update pushes values unless the shared isUiUpdating flag says a refresh is running.
 * PouOrDut takes effect only once, and DetachAllEvents, run from OnDispose, unhooks what the
 * constructor, Init_TextEditor, View_Loaded and PouOrDut attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Parser;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.TextEditor.Colorizer;
using PelreLin.DranoVel.Programming.TextEditor.OnLine;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System.Collections;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;
using System.Windows.Media.Effects;
using ICSharpCode.AvalonEdit.Highlighting;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public sealed partial class CViewModel : TextEditorVM, IPouEditor, IVarEditor, PelreLin.DranoVel.Communication.MonitorAdaptor.IObserver, ICommandRerouter, IPreCheck, IFindAllReference
    {
        #region Fields

        /// <summary>
        /// Injected keyword manager; the keyword lists used for the regex and for completion are
        /// read from the static KeyWordManager.ckeyWordsList.
        /// </summary>
        private KeyWordManager keyWordManager;
        /// <summary>
        /// Decimal places applied to the online overlay at start, and the fallback whenever
        /// DecimalPlace is set outside the range 0 to 16.
        /// </summary>
        private static readonly int defaultDecimalPlace = 3;
        /// <summary>
        /// Name of the global variable worksheet the editor treats as its symbol table: completion
        /// lists only its variables, and the Add Symbol dialog is narrowed to this table.
        /// </summary>
        private readonly string cGlobalTableName = "C_Tag_Table";

        //語法染色
        private string keywordRegexPattern = string.Empty;

        #region 即時編譯

        /// <summary>
        /// Scanner that splits C text into variable tokens; used both by online address resolution
        /// and by the token-based rename in ReplaceAllVarNamesInCode.
        /// </summary>
        private CLangScanner cLangScanner = new CLangScanner();
        /// <summary>
        /// Debounce timer for the token scan. Each edit restarts it, so the tick fires one second
        /// after the last change; the tick stops it only when layoutManager is set, otherwise it
        /// keeps ticking every second.
        /// </summary>
        private readonly DispatcherTimer preCompileTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };
        #endregion 即時編譯

        #region Toolbox

        private IEnumerable<PelreLin.DranoVel.Programming.Library.ToolboxManager.ProgrammingToolboxItem> toolboxItems;
        /// <summary>
        /// Elementary types filled once on the first view load.
        /// </summary>
        private IEnumerable<BaseType> targetTypes;

        #endregion Toolbox

        #region Context Menu        

        /// <summary>
        /// Menu returned online when the editor cannot debug or hides the debug toolbar;
        /// InitContextMenu makes it the same collection as the offline menu.
        /// </summary>
        private ObservableCollection<ICommandModel> onlineWithoutDebugOptionContextMenu;
        private string addSymbolVariableName = string.Empty;

        #endregion Context Menu

        #region CT Highlighter

        /// <summary>
        /// Holds the global-variable highlight rule together with the view's line transformers;
        /// created on the first view load and disposed in DetachAllEvents.
        /// </summary>
        private GlobalVarWorkSheetHighlightRuleCollection globalVarWorkSheetHighlightRuleCollection;
        /// <summary>
        /// Rule for API function names; its HighlightingRegexChanged event triggers a redraw and is
        /// unsubscribed and disposed in DetachAllEvents.
        /// </summary>
        private ApiFunctionHighlightRule apiFunctionHighlightRule;
        #endregion CT Highlighter

        #region Library

        /// <summary>
        /// API definitions read once from the XML resource file; the API entries of the fixed
        /// completion list come from here.
        /// </summary>
        private ApiLibraryManager cApiLibraryManager;

        #endregion Library

        #region Command

        #region Code template
        /// <summary>
        /// Backing fields for the code-template commands; each public getter creates its command on
        /// first access and returns the same instance afterwards.
        /// </summary>
        private ICommand insertAssignCmd;
        private ICommand insertIfCmd;
        private ICommand insertRepeatCmd;
        private ICommand insertWhileCmd;
        private ICommand insertForCmd;
        private ICommand insertCaseCmd;
        #endregion Code template

        #region SwitchFocus
        private ICommand switchFocusCmd;
        #endregion SwitchFocus

        #region BreakPointMainCommand
        /// <summary>
        /// Parent Break Point menu item, whose IsEnabled follows IsOnline through
        /// BreakPointMainCommandChanged.
        /// </summary>
        private CommandViewModel breakpointCommandWithStartDebug;
        /// <summary>
        /// Sub-items of the Break Point menu in display order; only the start-debug item is created
        /// by this class, the rest are shared instances from the command manager.
        /// </summary>
        private List<ICommandModel> breakpointSubCommandsWithStartDebug;
        #endregion BreakPointMainCommand

        #region BreakPoint and Debug
        /// <summary>
        /// Created once and reused across menu rebuilds; its IsDebugMode is copied from the view
        /// model whenever the debug state changes.
        /// </summary>
        private SetDebugModeCommand _startDebugCmd;
        private CommandViewModel _startContinueRunCmd;

        private CommandViewModel _stopContinueRunCmd;

        private CommandViewModel _addBreakpointCmd;
        private CommandViewModel _nextBreakpointCmd;

        private CommandViewModel _removeBreakpointCmd;

        private CommandViewModel _stepOverCmd;

        private CommandViewModel _stepIntoCmd;
        #endregion BreakPoint and Debug

        #endregion Command

        #region OnLineFormat

        private DisplayBit defaultDisplayBit;
        private DisplayFormat defaultDisplayFormat;

        /// <summary>
        /// Cache for the SetRegisterWrappedModel getter; stays null until AddressManager is
        /// available.
        /// </summary>
        private SetRegisterWrappedModel setRegisterWrappedModel;

        #endregion OnLineFormat

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Stores the keyword manager, builds the keyword regex from the C keyword list, wires
        /// online and debug state changes to the breakpoint menu and loads the API library.
        /// </summary>
        public CViewModel(KeyWordManager keywordManager)
        {
            this.keyWordManager = keywordManager;
            this.keywordRegexPattern = GetKeywordRegexPattern(new IList<string>[] { KeyWordManager.ckeyWordsList });
            // Registers SyncOnlineStatus as the action the base class keeps in onlineAction.
            this.onlineAction = SyncOnlineStatus;
            // Online changes refresh the Break Point parent item and then the start-debug command;
            // debug-mode changes refresh only the start-debug command.
            this.IsOnlineChanged += BreakPointMainCommandChanged;
            this.IsDebugModeChanged += BreakPointSubCommandsChanged;
            // Run once now so the menu and the start-debug command match the current state before
            // any change event arrives; it dereferences breakpointCommandWithStartDebug and
            // _startDebugCmd, which InitContextMenu creates.
            BreakPointMainCommandChanged(this, EventArgs.Empty);
            Init_CApiLibraryManager();
        }

        #endregion Constructor

        #region IPOULayout

        public Guid GlobalId { get; set; }

        public string POUName { get; set; }

        public string FBInstancePrefix { get; set; }

        /// <summary>
        /// True for a function-block definition opened directly, false for an instance view of a
        /// block or for any other content.
        /// </summary>
        public bool IsFbDef
        {
            get
            {
                return PouOrDut is POU && (PouOrDut as POU).PouType == PouType.FUNCTION_BLOCK && !IsFBInstance;
            }
        }

        public FbInstance FbInstance { get; set; }

        /// <summary>
        /// 是否為Transition Editor
        /// </summary>
        public bool IsTransition { get; set; }

        /// <summary>
        /// 是否為Action Editor
        /// </summary>
        public bool IsAction { get; set; }

        /// <summary>
        /// Hidden only for a function-block definition that is not opened as an instance; programs,
        /// functions, instance views and non-POU content all show it.
        /// </summary>
        public bool ShowDebugToolbar
        {
            get
            {
                return !(PouOrDut is POU && (PouOrDut as POU).PouType == PouType.FUNCTION_BLOCK) || IsFBInstance;
            }
        }

        /// <summary>
        /// The online-edit toolbar is shown for every view except FB instance views.
        /// </summary>
        public bool SHowOnlineEditToolbar
        {
            get
            {
                return !this.IsFBInstance;
            }
        }

        /// <summary>
        /// Non-POU content is never monitorable. For a POU, the utility is told the sub-function:
        /// ACTION for action editors, TRANSITION for transition editors, or a single space for the
        /// POU body, with action taking precedence when both flags are set.
        /// </summary>
        public bool IsEditorMonitorable
        {
            get
            {
                if (this.PouOrDut is POU)
                {
                    POU pou = this.PouOrDut as POU;
                    string subFunction = " ";
                    if (this.IsAction) subFunction = "ACTION";
                    else if (this.IsTransition) subFunction = "TRANSITION";
                    return LanguageEditorUtility.IsEditorMonitorable(this.programmingProject, pou, IsFBInstance, ContentName, subFunction);
                }
                return false;
            }
        }

        /// <summary>
        /// Same sub-function selection as IsEditorMonitorable, but the debug check does not take
        /// the FB-instance flag.
        /// </summary>
        public bool IsEditorDebugable
        {
            get
            {
                if (this.PouOrDut is POU)
                {
                    POU pou = this.PouOrDut as POU;
                    string subFunction = " ";
                    if (this.IsAction) subFunction = "ACTION";
                    else if (this.IsTransition) subFunction = "TRANSITION";
                    return LanguageEditorUtility.IsEditorDebugable(this.programmingProject, pou, ContentName, subFunction);
                }
                return false;
            }
        }

        /// <summary>
        /// 文字型語言檔
        /// </summary>
        public TextWorkSheet TextWorkSheet { get; set; }

        /// <summary>
        /// 文字型語言的區域Var檔
        /// </summary>
        public VarWorkSheet VarWorkSheet
        {
            get { return LocalVarWorkSheet; }
        }

        /// <summary>
        /// Built on first access and reused; the ten flags are passed to FilterButtonVisibility in
        /// positional order.
        /// </summary>
        public override FilterButtonVisibility FilterButtonVisibility
        {
            get
            {
                if (this.filterButtonVisibility == null)
                {
                    this.filterButtonVisibility = new FilterButtonVisibility(false, true, false, true, false, true, false, false, false, false);
                }
                return this.filterButtonVisibility;
            }
        }

        /// <summary>
        /// Check local variable name and see if it has been declared
        /// (C editor add symbol dialog use)
        /// </summary>
        public Predicate<string> CheckLocalVariableNameDuplicated { get; set; }

        /// <summary>
        /// Chooses the menu by the cached online status. Monitor, debug and edit modes use their
        /// own menu only when the editor is debuggable and shows the debug toolbar, else the
        /// without-debug menu; offline returns null when the device forbids editing; any other
        /// status gets the read-only menu. Because InitContextMenu aliases every online menu to the
        /// offline collection, each online branch yields the offline items.
        /// </summary>
        public override ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                if (this.onLineStatus == ONLINE_MODE.MONITOR)
                {
                    if (IsEditorDebugable && ShowDebugToolbar)
                    {
                        return this.onlineMonitorContextMenu;
                    }
                    else
                    {
                        return this.onlineWithoutDebugOptionContextMenu;
                    }
                }
                else if (this.onLineStatus == ONLINE_MODE.DEBUG)
                {
                    if (IsEditorDebugable && ShowDebugToolbar)
                    {
                        return this.onlineDebugContextMenu;
                    }
                    else
                    {
                        return this.onlineWithoutDebugOptionContextMenu;
                    }
                }
                else if (this.onLineStatus == ONLINE_MODE.EDIT)
                {
                    if (IsEditorDebugable && ShowDebugToolbar)
                    {
                        return this.onlineEditContextMenu;
                    }
                    else
                    {
                        return this.onlineWithoutDebugOptionContextMenu;
                    }
                }
                else if (this.onLineStatus == ONLINE_MODE.OFFLINE)
                {
                    // A missing device info object counts as editable, so the offline menu is
                    // returned.
                    if (deviceInfoObject?.CanNotEdit ?? false)
                    {

                        return null;
                    }
                    return this.offlineContextMenu;
                }
                else
                {
                    return this.readOnlyContextMenu;
                }
            }
        }
        #endregion IPOULayout

        #region IVarLayout
        /// <summary>
        /// Stored through the base GetProperty/SetProperty helpers; setting it runs
        /// IsExpandedChanged, which forwards the current value to IsExpandedChangedEvent
        /// subscribers.
        /// </summary>
        public bool IsExpanded
        {
            get { return GetProperty(() => IsExpanded); }

            set
            {
                SetProperty(() => IsExpanded, value, IsExpandedChanged);
            }
        }
        #endregion IVarLayout

        #region Event

        public event Action<bool> IsExpandedChangedEvent;
        public event Action HideVariableTableEvent;

        #region Property Event
        private void IsExpandedChanged()
        {
            if (IsExpandedChangedEvent != null) IsExpandedChangedEvent(IsExpanded);
        }
        #endregion Property Event

        #region VariableTable Event
        /// <summary>
        /// Handler for the variable table view model's IsExpandedChangedEvent; detached again in
        /// DetachAllEvents.
        /// </summary>
        private void SetExpanded(bool value)
        {
            this.IsExpanded = value;
        }
        #endregion VariableTable Event

        #region OnLineFormat

        public event Action<ISetRegisterModel> SetRegisterPaneEvent;

        #endregion OnLineFormat

        public event EventHandler OnTextEditorFocusEvent;

        public event EventHandler OnZoomToolbarEnabledEvent;

        public event EventHandler OnZoomToolbarDisabledEvent;

        /// <summary>
        /// Raised by Go To Definition with the function-block POU named at the clicked position.
        /// </summary>
        public event Action<POU> GoToPouDefinitionEvent;

        public event Action<DataType> GoToDutDefinitionEvent;

        /// <summary>
        /// Raised by Cross Reference with the search info after the local FindAll has run.
        /// </summary>
        public event Action<IFindReplaceInfo> FindAllReferenceEvent;
        #endregion Event

        #region Command

        /// <summary>
        /// 代入值指令Code Template用
        /// </summary>
        public ICommand InsertAssignCmd
        {
            get
            {
                if (insertAssignCmd == null)
                {
                    // Every template command checks IsReadOnly in its handler before inserting
                    // anything.
                    insertAssignCmd = DelegateCommandFactory.Create(OnInsertAssign);
                }
                return insertAssignCmd;
            }
        }

        /// <summary>
        /// IF指令用
        /// </summary>
        public ICommand InsertIfCmd
        {
            get
            {
                if (insertIfCmd == null)
                {
                    insertIfCmd = DelegateCommandFactory.Create(OnInsertIf);
                }
                return insertIfCmd;
            }
        }

        /// <summary>
        /// Do-While指令用
        /// </summary>
        public ICommand InsertRepeatCmd
        {
            get
            {
                if (insertRepeatCmd == null)
                {
                    insertRepeatCmd = DelegateCommandFactory.Create(OnInsertRepeat);
                }
                return insertRepeatCmd;
            }
        }

        /// <summary>
        /// While指令用
        /// </summary>
        public ICommand InsertWhileCmd
        {
            get
            {
                if (insertWhileCmd == null)
                {
                    insertWhileCmd = DelegateCommandFactory.Create(OnInsertWhile);
                }
                return insertWhileCmd;
            }
        }

        /// <summary>
        /// For指令
        /// </summary>
        public ICommand InsertForCmd
        {
            get
            {
                if (insertForCmd == null)
                {
                    insertForCmd = DelegateCommandFactory.Create(OnInsertFor);
                }
                return insertForCmd;
            }
        }

        /// <summary>
        /// Case指令
        /// </summary>
        public ICommand InsertCaseCmd
        {
            get
            {
                if (insertCaseCmd == null)
                {
                    insertCaseCmd = DelegateCommandFactory.Create(OnInsertCase);
                }
                return insertCaseCmd;
            }
        }

        #region SwitchFocus
        public ICommand SwitchFocusCmd
        {
            get
            {
                if (switchFocusCmd == null)
                {
                    // Created on first access; OnSwitchFocus moves focus only from the variable
                    // table to the text editor.
                    switchFocusCmd = DelegateCommandFactory.Create(OnSwitchFocus);
                }
                return switchFocusCmd;
            }
        }
        #endregion SwitchFocus
        #endregion Command

        #region Context Menu Init

        /// <summary>
        /// Builds the offline menu, the read-only menu and the breakpoint command group. Items
        /// specific to this editor are made with TextEditorUtility.GetCommandVM and bound to this
        /// view model's execute and can-execute methods; clipboard, bookmark and debug items are
        /// shared instances fetched from the command manager by their type.
        /// </summary>
        protected override void InitContextMenu()
        {
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            string programmingDir = IconPath.ProgrammingDir;
            this.offlineContextMenu = new ObservableCollection<ICommandModel>();
            this.readOnlyContextMenu = new ObservableCollection<ICommandModel>();

            CommandViewModel addSymbolCommand = TextEditorUtility.GetCommandVM("Add Symbol", new Uri(programmingDir + "PRG_AddVariable.ico"), AddSymbolExecute, CanAddSymbolExecute, "PRG_AddVariable", null);
            CommandViewModel goToVariableTableCommand = TextEditorUtility.GetCommandVM("Go To Variable Table", new Uri(programmingDir + "PRG_AddVariable.ico"), GoToVariableTableExecute, CanGoToVariableTableExecute, "PRG_GoToVariableTable", null);
            CommandViewModel goToDefinitionCommand = TextEditorUtility.GetCommandVM("Go To Definition", new Uri(programmingDir + "PRG_AddVariable.ico"), GoToDefinitionExecute, CanGoToDefinitionExecute, "PRG_GoToDefinition", null);
            CommandViewModel crossReferenceCommand = TextEditorUtility.GetCommandVM("Cross Reference", new Uri(programmingDir + "PRG_CrossReference.ico"), CrossReferenceExecute, CanCrossReferenceExecute, "PRG_FindReference", null);
            // Ctrl+Shift+Q runs the area comment and Ctrl+Q the line comment; the area comment
            // style is set to C_STYLE in Init_TextEditor.
            CommandViewModel areaCommentCommand = TextEditorUtility.GetCommandVM("Area Comment", new Uri(programmingDir + "PRG_BlockComment.ico"), OnAreaComment, CanAreaComment, "PRG_BlockComment", new KeyGesture(System.Windows.Input.Key.Q, ModifierKeys.Control | ModifierKeys.Shift));
            CommandViewModel lineCommentCommand = TextEditorUtility.GetCommandVM("Line Comment", new Uri(programmingDir + "PRG_LineComment.ico"), OnLineComment, CanLineComment, "PRG_LineComment", new KeyGesture(System.Windows.Input.Key.Q, ModifierKeys.Control));

            CommandViewModel cutCommand = commandManager.GetCommand(typeof(CutCommand));
            CommandViewModel copyCommand = commandManager.GetCommand(typeof(CopyCommand));
            CommandViewModel pasteCommand = commandManager.GetCommand(typeof(PasteCommand));
            CommandViewModel deleteCommand = commandManager.GetCommand(typeof(DeleteCommand));

            CommandViewModel bookmarkToggleCommand = commandManager.GetCommand(typeof(BookmarkToggleCommand));
            CommandViewModel bookmarkPreviousCommand = commandManager.GetCommand(typeof(BookmarkPreviousInDocCommand));
            CommandViewModel bookmarkNextCommand = commandManager.GetCommand(typeof(BookmarkNextInDocCommand));
            CommandViewModel bookmarksClearAllCommand = commandManager.GetCommand(typeof(BookmarksClearAllInDocCommand));
            TextEditorUtility.GetCommandVM("Show/Hide Bookmarks", new Uri(programmingDir + "PRG_ShowHindBookmarkBar.ico"), OnShowBookmark, CanShowBookmark, "BOP_BOOKMARK_ENABLE", null);

            List<ICommandModel> bookmarkSubCommands = new List<ICommandModel>()
            {
                bookmarkToggleCommand,
                bookmarkPreviousCommand,
                bookmarkNextCommand,
                bookmarksClearAllCommand
            };
            // The bookmark commands are grouped under one parent item with its own key and icon.
            CommandViewModel bookmarkCommand = new CommandViewModel("Bookmark", bookmarkSubCommands);
            bookmarkCommand.Key = "BOP_Bookmark";
            bookmarkCommand.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tab.ico"));

            //Break point
            if (this._startDebugCmd == null)
            {
                // Created only when missing, so a repeated InitContextMenu keeps the same debug
                // command and its current IsDebugMode.
                this._startDebugCmd = new SetDebugModeCommand();
            }
            this._startContinueRunCmd = commandManager.GetCommand(typeof(StartContinueRunCommand));
            this._stopContinueRunCmd = commandManager.GetCommand(typeof(StopContinueRunCommand));
            this._addBreakpointCmd = commandManager.GetCommand(typeof(DeleteBreakPointCommand));
            this._nextBreakpointCmd = commandManager.GetCommand(typeof(NextBreakPointCommand));
            this._removeBreakpointCmd = commandManager.GetCommand(typeof(ClearAllBreakPointCommand));
            this._stepOverCmd = commandManager.GetCommand(typeof(StepOverCommand));
            this._stepIntoCmd = commandManager.GetCommand(typeof(StepInCommand));

            // The list order is the submenu order: start debug first, then breakpoint management,
            // stepping and continue-run control.
            this.breakpointSubCommandsWithStartDebug = new List<ICommandModel>()
            {
                this._startDebugCmd,
                this._addBreakpointCmd,
                this._removeBreakpointCmd,
                this._nextBreakpointCmd,
                this._stepOverCmd,
                this._stepIntoCmd,
                this._startContinueRunCmd,
                this._stopContinueRunCmd
            };
            CommandViewModel breakpointCommand = new CommandViewModel("Break Point", this.breakpointSubCommandsWithStartDebug);
            breakpointCommand.Key = "PRG_BreakPoint";
            this.breakpointCommandWithStartDebug = breakpointCommand;

            //Offline
            if (!IsSfcElement)
            {
                // SFC element editors get no Add Symbol item; every other item is shared by all
                // editors.
                this.offlineContextMenu.Add(addSymbolCommand);
            }
            // Separators are plain CommandViewModel instances flagged IsSeparator.
            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.offlineContextMenu.Add(cutCommand);
            this.offlineContextMenu.Add(copyCommand);
            this.offlineContextMenu.Add(pasteCommand);
            this.offlineContextMenu.Add(deleteCommand);
            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.offlineContextMenu.Add(areaCommentCommand);
            this.offlineContextMenu.Add(lineCommentCommand);
            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.offlineContextMenu.Add(bookmarkCommand);
            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.offlineContextMenu.Add(goToVariableTableCommand);
            this.offlineContextMenu.Add(goToDefinitionCommand);
            this.offlineContextMenu.Add(crossReferenceCommand);

            //Online
            this.onlineMonitorContextMenu = this.offlineContextMenu;
            // All online menus point at the offline collection, so any item added to one appears
            // in all of them.
            this.onlineDebugContextMenu = this.offlineContextMenu;
            this.onlineEditContextMenu = this.offlineContextMenu;
            this.onlineWithoutDebugOptionContextMenu = this.offlineContextMenu;

            //Read only
            this.readOnlyContextMenu.Add(goToVariableTableCommand);
            // The read-only menu holds only the three lookup items, no clipboard, comment or
            // bookmark commands.
            this.readOnlyContextMenu.Add(goToDefinitionCommand);
            this.readOnlyContextMenu.Add(crossReferenceCommand);
        }

        /// <summary>
        /// Stop Continue Run is enabled only while a continue-run is active; InitContextMenu must
        /// have run so the command exists.
        /// </summary>
        protected void EnableContextMenuItem(bool isContinueRun)
        {
            this._stopContinueRunCmd.IsEnabled = isContinueRun;
        }

        #endregion Context Menu Init

        #region IPreCompiler

        /// <summary>
        /// Moves focus to the variable table when one is attached, then always returns true.
        /// </summary>
        public bool PreCompileHandler()
        {
            if (VariableTableView != null)
            {
                VariableTableView.FocusVariableTableView();
            }
            return true;
        }

        #endregion IPreCompiler

        /// <summary>
        /// Only the global-variable rule is set up here; called from View_Loaded on the first load.
        /// </summary>
        private void InitCustomizedHighlightRule()
        {
            Init_GlobalVarWorkSheetHighlightRuleCollection();
        }

        /// <summary>
        /// Init the global variable highlight rule collection
        /// </summary>
        private void Init_GlobalVarWorkSheetHighlightRuleCollection()
        {
            // Defaults are purple, Courier New and normal style; when the settings instance
            // exists, the colour comes from entry 45 of its editor colour table and the font and
            // global-variable style from its options.
            ProgrammingSettingOption cOption = ProgrammingSettingOption.Instance();
            Color systemFontColor = Colors.Purple;
            FontFamily editorFontFamily = new FontFamily("Courier New");
            FontStyle fontStyle = FontStyles.Normal;
            FontWeight fontWeight = FontWeights.Normal;
            if (cOption != null)
            {
                systemFontColor = cOption.TextEditorColors[45].ToMediaColor();
                editorFontFamily = cOption.TextFontFamily;
                fontStyle = cOption.GlobalVarFontStyle.ToFontStyle();
                fontWeight = cOption.GlobalVarFontStyle.ToFontWeight();
            }
            HighlightingRule globalVarHighlightingRule = new HighlightingRule()
            {
                Color = new HighlightingColor()
                {
                    Name = "GlobalVarColor",
                    Foreground = new SimpleHighlightingBrush(systemFontColor),
                    FontStyle = fontStyle,
                    FontWeight = fontWeight
                }
            };
            // The rule starts with an empty pattern; the rule collection receives it by ref
            // together with the view's line transformers, the font family and the redraw callback.
            globalVarHighlightingRule.Regex = new Regex(string.Empty, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture);

            var lineTransformers = this.TextEditorView.TextArea.TextView.LineTransformers;

            this.globalVarWorkSheetHighlightRuleCollection = new GlobalVarWorkSheetHighlightRuleCollection(this,
                                                                                                           this.globalVarManager,
                                                                                                           this.LocalVarWorkSheet as LocalVarWorkSheet,
                                                                                                           ref lineTransformers,
                                                                                                           ref globalVarHighlightingRule,
                                                                                                           editorFontFamily,
                                                                                                           this.OnHighlightingRegexChanged
                                                                                                           );
        }

        /// <summary>
        /// Loads the API library only when the manager is still null. The XML path is built from
        /// the current working directory plus Programming\Resource, so it depends on the directory
        /// at construction time; if the file or the ApiFileReader is missing, the manager stays
        /// empty and completion shows no API entries.
        /// </summary>
        private void Init_CApiLibraryManager()
        {
            if (this.cApiLibraryManager == null)
            {
                this.cApiLibraryManager = new ApiLibraryManager();
                string xmlFilePath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), @"Programming\Resource", "Delta_C_API.xml");
                if (System.IO.File.Exists(xmlFilePath))
                {
                    var apiFileReader = IoC.Get<ApiFileReader>();
                    if (apiFileReader != null)
                    {
                        apiFileReader.ReadApiFileToManager(xmlFilePath, String.Empty, "C_BuiltIn_Function", this.cApiLibraryManager);
                    }
                }
            }
        }

        /// <summary>
        /// Init the fb invoker highlight rule
        /// </summary>
        private void Init_ApiFunctionHighlightRule()
        {
            // Builds a blue rule for API calls, subscribes the redraw callback, and adds an
            // ApiFunctionColorizer to the view's line transformers so API names are painted when
            // lines render.
            Color systemFontColor = Colors.Blue;
            HighlightingRule apiFuncHighlightingRule = new HighlightingRule()
            {
                Color = new HighlightingColor()
                {
                    Name = "ApiFunctionColor",
                    Foreground = new SimpleHighlightingBrush(systemFontColor)
                }
            };
            apiFuncHighlightingRule.Regex = new Regex(string.Empty, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture);

            var lineTransformers = this.TextEditorView.TextArea.TextView.LineTransformers;

            this.apiFunctionHighlightRule = new ApiFunctionHighlightRule(this.libraryFunction, this.pouManager, apiFuncHighlightingRule, true);
            this.apiFunctionHighlightRule.HighlightingRegexChanged += OnHighlightingRegexChanged;
            ApiFunctionColorizer apiFuncHighlighter = new ApiFunctionColorizer(this, this.apiFunctionHighlightRule, new SolidColorBrush(systemFontColor));
            lineTransformers.Add(apiFuncHighlighter);
        }

        /// <summary>
        /// Queues a full view redraw on the application dispatcher at Normal priority, so callers
        /// on any thread can request it and it runs asynchronously.
        /// </summary>
        private void OnHighlightingRegexChanged()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.TextEditorView.TextArea.TextView.Redraw();
            })
            );
        }

        /// <summary>
        /// Editor initialization
        /// </summary>
        /// <param name="showLeftDiff"></param>
        protected override void Init_TextEditor(bool? showLeftDiff)
        {
            // The base initialization runs first; everything below configures the C-specific parts
            // of the editor.
            base.Init_TextEditor(showLeftDiff);

            // One C highlighting definition from AvalonEdit's HighlightingManager is shared by the
            // editor, the print view and the peek view.
            IHighlightingDefinition cHighlighter = HighlightingManager.Instance.GetDefinition("C");
            this.TextEditorView.SyntaxHighlighting = TextEditorVM.printView.SyntaxHighlighting = this.peekView.SyntaxHighlighting = cHighlighter;

            if (ProgrammingSettingOption.Instance() != null)
            {
                // User settings are applied only when the settings singleton exists; otherwise the
                // view keeps its current look.
                LoadProgrammingSettingOption(ProgrammingSettingOption.Instance());
            }

            // C folding and C-style area comments are used by the shared folding and comment
            // features of the base editor.
            foldingStrategy = new CFoldingStrategy(this);
            areaCommentType = TextEditorVM.AreaCommentType.C_STYLE;

            (this.TextEditorView.TextArea.DefaultInputHandler.MouseSelection as SelectionMouseHandler).TextAreaRightButtonDownEvent += OnTextAreaRightButtonDown;

            // The tick handler is attached once here; the text-change handlers that restart the
            // timer are attached in View_Loaded.
            preCompileTimer.Tick += TimerTick;
        }

        /// <summary>
        /// Editor view 建立完畢
        /// </summary>
        public override void View_Loaded()
        {
            // Guarded so handlers, types and highlight rules are attached only on the first load;
            // later loads do nothing.
            if (!this.isViewLoaded)
            {
                this.isViewLoaded = !this.isViewLoaded;

                this.TextChanged += OnTextChanged;
                this.IsCompletionWindowSHowEvent += OnChangeCompletionWindowShow;

                //Toolbox必須在有POU編輯器被load之後才初始化
                this.targetTypes = GetElementaryTypes();

                //初始化文字型語言改變Variable時可以Update到文字中的RuleColleciton
                InitCustomizedHighlightRule();

                ((UIElement)this.TextEditorView).Focus();
            }
        }

        /// <summary>
        /// Online and debuggable: clears the selection and shows the toolbars as ShowDebugToolbar
        /// and SHowOnlineEditToolbar decide; otherwise hides both. The cached onLineStatus read by
        /// ContextMenuCommands is refreshed afterwards, and then listeners are notified.
        /// </summary>
        protected override void OnLineChanged()
        {
            if (this.IsOnline && IsEditorDebugable)
            {
                ClearSelection();
                this.DebugToolbarVisible = this.ShowDebugToolbar;
                this.OnlineEditToolbarVisible = this.SHowOnlineEditToolbar;
            }
            else
            {
                this.DebugToolbarVisible = false;
                this.OnlineEditToolbarVisible = false;
            }
            this.onLineStatus = GetOnlineStatus();
            RaiseOnlineChanged();
        }

        #region Toolbox

        /// <summary>
        /// Fixed list of eleven elementary types, always in this order.
        /// </summary>
        private IEnumerable<BaseType> GetElementaryTypes()
        {
            List<BaseType> list = new List<BaseType>();
            list.Add(new ElementaryType(ElementaryDataType.BOOL));
            list.Add(new ElementaryType(ElementaryDataType.WORD));
            list.Add(new ElementaryType(ElementaryDataType.DWORD));
            list.Add(new ElementaryType(ElementaryDataType.INT));
            list.Add(new ElementaryType(ElementaryDataType.DINT));
            list.Add(new ElementaryType(ElementaryDataType.REAL));
            list.Add(new ElementaryType(ElementaryDataType.SINT));
            list.Add(new ElementaryType(ElementaryDataType.USINT));
            list.Add(new ElementaryType(ElementaryDataType.UINT));
            list.Add(new ElementaryType(ElementaryDataType.UDINT));
            list.Add(new ElementaryType(ElementaryDataType.STRING));
            return list;
        }
        #endregion Toolbox

        #region Event Handler
        #region Pre-compile Event Handlers
        /// <summary>
        /// Both edits and opening or closing the completion window go through ExecutePreCompiler,
        /// so the scan never runs while the completion list is open.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            ExecutePreCompiler(IsCompletionWindowShow);
        }

        private void OnChangeCompletionWindowShow(bool isCompletionWindowShow)
        {
            ExecutePreCompiler(isCompletionWindowShow);
        }

        /// <summary>
        /// 呼叫這個Method逾即時編譯
        /// </summary>
        private void ExecutePreCompiler(bool isCompletionWindowShow)
        {
            // While completion is open the timer is halted; otherwise it restarts with a fresh
            // one-second interval. Keystrokes 400 ms apart therefore keep pushing the tick back
            // until typing pauses for a full second.
            if (isCompletionWindowShow)
            {
                preCompileTimer.Stop();
            }
            else
            {
                //每次開些文件後，都再去執行預編譯1秒
                preCompileTimer.Interval = TimeSpan.FromMilliseconds(1000);
                preCompileTimer.Start();
            }

            // Error squiggles are cleared on every change, even when the timer is stopped, because
            // their offsets refer to the text before the edit.
            RemoveAllTextMarks();
        }

        /// <summary>
        /// 編譯器Tick的Timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerTick(object sender, EventArgs e)
        {
            //layoutManager有數值代表這個Editor已經被互動編輯過
            if (this.layoutManager != null)
            {
                // Stops before refreshing so each pause in typing leads to one refresh; until
                // layoutManager is set the timer keeps ticking without doing anything.
                preCompileTimer.Stop();
                DispatchHelper.Invoke(UpdateTexboxGeneratorFormatCache);
            }
        }

        /// <summary>
        /// 增加Error到使用者顯示器
        /// </summary>
        /// <param name="errorList"></param>
        protected override void AddErrorItems(IEnumerable<ErrorMessage> errorList)
        {
            // A squiggle is drawn only when the error ends strictly before the end of the
            // worksheet text. With 100 characters, an error at offset 90 of length 5 ends at 95
            // and is marked, while one at 95 of length 5 ends at 100 and is only reported.
            foreach (ErrorMessage error in errorList)
            {
                int? end = error.Offset + error.Length;
                int maxlen = this.TextWorkSheet.Text.Length;

                if (end < maxlen)
                {
                    AddSquigglyTextMark(error.Offset, error.Length);
                }
            }
            // Every error, marked or not, is handed with the device ID to the error handler and
            // then stored in the error list manager; deviceInfoObject must be non-null here.
            foreach (ErrorMessage error in errorList)
            {
                OnInvokeHandleErrorMessage(error, deviceInfoObject.ID);
            }
            this.errorListManager.AddRange(errorList);
        }

        /// <summary>
        /// Skipped while the completion window is open or no overlay exists. Otherwise runs
        /// InitialOffline and then InitialOnline, puts the caret back at its old offset and scrolls
        /// to its line when that line is positive.
        /// </summary>
        private void ResetTexboxGenerator()
        {
            if (this.onlineTextBoxGenerator != null && !IsCompletionWindowShow)
            {
                int caretOffset = this.Caret.Offset;
                InitialOffline();
                InitialOnline();
                this.Caret.Offset = caretOffset;
                if (this.Caret?.Line > 0)
                {
                    this.TextEditorView.ScrollToLine(this.Caret.Line);
                }
            }
        }

        /// <summary>
        /// Re-scans the text to addresses, updates the overlay's format cache, redraws and re-sends
        /// the visible register list. isUiUpdating is held true throughout, so Update skips pushing
        /// monitor values while the cache is rebuilt; with the completion window open only the flag
        /// is toggled.
        /// </summary>
        private void UpdateTexboxGeneratorFormatCache()
        {
            if (this.onlineTextBoxGenerator != null && IsEditorMonitorable)
            {
                this.isUiUpdating = true;
                if (!IsCompletionWindowShow)
                {
                    List<VarTokenAddressing> addresses = GetOnLineAddress(this.TextWorkSheet.Text);
                    this.onlineTextBoxGenerator.UpdateFormatCache(addresses);
                    this.TextEditorView.TextArea.TextView.Redraw();
                    UpdateVisibleList();
                }
                this.isUiUpdating = false;
            }
        }
        #endregion Pre-compile Event Handlers

        #region Context Menu Event Handlers
        /// <summary>
        /// 滑鼠右鍵出現時
        /// </summary>
        protected override void OnTextAreaRightButtonDown()
        {
            // All five menu flags are reset first, so a click inside a comment or on text that
            // fails the checks leaves every item disabled.
            this.AddSymbolEnabled = false;
            this.GoToVariableTableEnabled = false;
            this.GoToRegisterUsageEnabled = false;
            this.GoToDefinitionEnabled = false;
            this.CrossReferenceEnabled = false;

            string varName = string.Empty;
            string regUsage = string.Empty;

            // Inside a comment both names stay empty, and every check below fails on the empty
            // string.
            if (!IsComment(TextEditorView, this.CurrentOffset, 0))
            {
                //以右鍵單擊位置為軸心, 往前或往後, 找到碰到stopQuotes才開始取值, 再往前或往後到碰到stopQuotes才停止取值
                varName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(this.CurrentOffset, singleVariableSplitChars);
                // The second read uses sequentialVariableSplitChars, so regUsage can cover a
                // different span than varName.
                regUsage = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(this.CurrentOffset, sequentialVariableSplitChars);
            }

            UpdateAddSymbolEnabled(varName);
            UpdateGoToVariableTableEnabled(varName);
            UpdateGoToRegisterUsageEnabled(regUsage);
            UpdateGoToDefinitionEnabled(varName);
            UpdateCrossReferenceEnabled(varName);
        }

        /// <summary>
        /// 更新AddSymbol Menu的啟動狀態
        /// </summary>
        /// <param name="varName">要檢查的Var name</param>
        private void UpdateAddSymbolEnabled(string varName)
        {
            // Enabled only for a valid identifier that is not a device address, not an entry of
            // FixedCompletionData, not declared locally or globally and not a function-block POU
            // name. CheckLocalVariableNameDuplicated is called without a null check, so it must be
            // assigned before any right-click.
            POU pou;
            if (IdentifierPattern.IsValidMultiLangIdentifier(varName) &&
                !this.AddressManager.IsValidAddress(varName) &&
                !this.FixedCompletionData.Any(x => x.Text == varName) &&
                !CheckLocalVariableNameDuplicated(varName) &&
                !globalVarManager.CheckNameDuplicated(varName) &&
                !this.TryGetCFbPou(varName, out pou))
            {
                this.AddSymbolEnabled = true;
            }
            else
            {
                this.AddSymbolEnabled = false;
            }
        }

        /// <summary>
        /// Re-reads the name at CurrentOffset, and navigates only when the name is in the C global
        /// worksheet and the worksheet named on that variable is found by the global var manager.
        /// </summary>
        protected override void GoToVariableTableExecute()
        {
            Tag.Variable variable;
            string cVarName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(this.CurrentOffset, singleVariableSplitChars);//use this to get precise name
            GlobalVarWorkSheet globalVarWorkSheet;
            if (TryGetVarInCGlobalWorksheet(cVarName, out variable) &&
                globalVarManager.TryGetVarWorkSheetByName(variable.VarWorkSheetName, out globalVarWorkSheet))
            {
                OnRaiseGoToGlobalVariableTableEvent(globalVarWorkSheet, cVarName);
            }
        }

        /// <summary>
        /// Uses the same identifier, address and fixed-entry filters as Add Symbol, but is enabled
        /// only when the name exists in the C global worksheet.
        /// </summary>
        private void UpdateGoToVariableTableEnabled(string varName)
        {
            Tag.Variable var;
            if (IdentifierPattern.IsValidMultiLangIdentifier(varName) &&
                !this.AddressManager.IsValidAddress(varName) &&
                !this.FixedCompletionData.Any(x => x.Text == varName) &&
                TryGetVarInCGlobalWorksheet(varName, out var))
            {
                this.GoToVariableTableEnabled = true;
            }
            else
            {
                this.GoToVariableTableEnabled = false;
            }
        }

        /// <summary>
        /// Enabled when the variable address manager maps the text to a register-usage address,
        /// with an empty string as the first argument; a missing manager disables it.
        /// </summary>
        private void UpdateGoToRegisterUsageEnabled(string searchcStr)
        {
            string regName;
            if (VarAddressManager != null && VarAddressManager.TryGetRegisterUsageAddress(string.Empty, searchcStr, out regName))
            {
                this.GoToRegisterUsageEnabled = true;
            }
            else
            {
                this.GoToRegisterUsageEnabled = false;
            }
        }

        /// <summary>
        /// Looks only in the first CGlobalVarWorkSheet in the list and compares names with
        /// EqualsIgnoreCase. Returns false, with variable null, when there is no manager, no such
        /// worksheet or no match.
        /// </summary>
        private bool TryGetVarInCGlobalWorksheet(string varName, out Tag.Variable variable)
        {
            variable = null;
            if (this.globalVarManager?.GlobalVarWorkSheetList?.Any(x => x is CGlobalVarWorkSheet) == true)
            {
                GlobalVarWorkSheet tempCGlobalVarWorkSheet = this.globalVarManager.GlobalVarWorkSheetList.FirstOrDefault(x => x is CGlobalVarWorkSheet);
                variable = tempCGlobalVarWorkSheet?.VariableWorkSheet?.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
                if (variable != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs a function-block POU of that name, at least one GoToPouDefinitionEvent subscriber
        /// and a target other than the POU being edited, so a block never offers navigation to
        /// itself.
        /// </summary>
        private void UpdateGoToDefinitionEnabled(string varName)
        {
            POU pou;
            if (this.TryGetCFbPou(varName, out pou) && this.GoToPouDefinitionEvent != null &&
                ((this.PouOrDut as POU)?.Name?.Equals(pou.Name) != true))
            {
                this.GoToDefinitionEnabled = true;
            }
            else
            {
                this.GoToDefinitionEnabled = false;
            }
        }

        /// <summary>
        /// True only when the POU manager exists, finds a POU by that name and its type is
        /// FUNCTION_BLOCK; pou can hold a non-FB POU even when the result is false.
        /// </summary>
        private bool TryGetCFbPou(string cPouName, out POU pou)
        {
            pou = null;
            return this.pouManager?.TryGetFbPouByName(cPouName, out pou) == true && pou.PouType == PouType.FUNCTION_BLOCK;
        }

        /// <summary>
        /// Raises the navigation event with the function block named at CurrentOffset; nothing
        /// happens when the name does not resolve.
        /// </summary>
        protected override void GoToDefinitionExecute()
        {
            POU pou;
            string cVarName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(this.CurrentOffset, singleVariableSplitChars);//use this to get precise name
            if (TryGetCFbPou(cVarName, out pou) && pou != null)
            {
                this.GoToPouDefinitionEvent?.Invoke(pou);
            }
        }

        private void UpdateCrossReferenceEnabled(string varName)
        {
            Tag.Variable var;
            if (TryGetVarInCGlobalVarWorkSheet(varName, out var))
            {
                this.CrossReferenceEnabled = true;
            }
            else
            {
                this.CrossReferenceEnabled = false;
            }
        }

        /// <summary>
        /// When the name at CurrentOffset is found as a global, builds global reference info, runs
        /// FindAll on this POU with it and raises FindAllReferenceEvent with the same info;
        /// otherwise no search and no event.
        /// </summary>
        protected override void CrossReferenceExecute()
        {
            string cVarName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(this.CurrentOffset, singleVariableSplitChars);

            Tag.Variable variable;
            IFindReplaceInfo returnInfo = null;
            if (TryGetVarInCGlobalVarWorkSheet(cVarName, out variable))
            {
                returnInfo = FindAllReferenceUtility.GetFindAllReferenceInfo(cVarName, FindAllReferenceType.Global);
                if (returnInfo != null)
                {
                    FindAll(returnInfo);
                }
            }

            if (returnInfo != null)
            {
                FindAllReferenceEvent?.Invoke(returnInfo);
            }
        }
        #endregion Context Menu Event Handlers
        
        #region Add Symbol
        /// <summary>
        /// Requires a writable editor outside online edit mode and a positive result from the last
        /// right-click check.
        /// </summary>
        protected bool CanAddSymbolExecute()
        {
            return !this.IsReadOnly && !this.IsOnlineEditMode && this.AddSymbolEnabled;
        }

        /// <summary>
        /// 由右鍵選單呼叫的Add Symbol位置
        /// </summary>
        /// <param name="varName"></param>
        protected override void AddSymbolExecute(string varName, string dataType = "")
        {
            // Keeps only the part before the first dot, so 'motor.speed' becomes 'motor'; when
            // TryGetArrayName succeeds, the name it returns replaces it.
            varName = varName.Split('.')[0];
            string arrayName = string.Empty;
            if (this.TryGetArrayName(varName, out arrayName))
            {
                varName = arrayName;
            }
            // The dialog opens only for a name that is not already global, passes
            // ValidationNameHelper and is neither a number nor a boolean literal.
            if (IsValidVariableName(varName) && !IsNumberString(varName) && !IsBoolString(varName))
            {
                base.AddSymbolExecute(varName);
            }
        }

        /// <summary>
        /// 使用右鍵選單呼叫Add Symbol對話筐時設定預設值
        /// </summary>
        /// <param name="addSymbolView"></param>
        protected override void SetDefaultAddSymbolParameters(AddSymbolView addSymbolView, string varName, string dataType = "")
        {
            // initVariable keeps a deep copy of the dialog's variable, taken only the first time.
            // If the object list holds anything besides the POU's own name, every entry except the
            // C global table is removed; the dialog then selects that table and is given the
            // clicked name.
            AddSymbolViewModel vm = ((FrameworkElement)addSymbolView).DataContext as AddSymbolViewModel;
            if (initVariable == null)
            {
                initVariable = vm.VariableModel.Variable.DeepCopy();
            }
            vm.InitialDefaultValue();
            if (vm.ObjectList.Any(x => !x.Equals(vm.GetPOU.Name)))
            {
                foreach (string mObject in vm.ObjectList.ToList())
                {
                    if (!mObject.Equals(this.cGlobalTableName))
                    {
                        vm.ObjectList.Remove(mObject);
                    }
                }
            }
            vm.SelectedObject = this.cGlobalTableName;
            vm.VariableModel.Variable.Name = varName;
        }

        private bool IsValidVariableName(string varName)
        {
            if (this.globalVarManager.CheckNameDuplicated(varName) ||
                ValidationNameHelper.GetNameError(varName) != null)
            {
                return false;
            }
            return true;
        }
        #endregion Add Symbol

        #region Notify
        /// <summary>
        /// Reacts only to local-scope changes owned by this editor's local worksheet that carry a
        /// non-empty old name; all other notifications are ignored.
        /// </summary>
        protected override void OnVarModified(object sender, VarModifiedEventArgs e)
        {
            if (e != null)
            {
                var scope = e.Scope;
                var owner = e.Owner;
                var oldVarName = e.OldVarName;
                var newVarName = e.NewVarName;

                //targert : Local variable  name & matched pou name
                bool match1 = scope == Scope.Local;
                bool match2 = LocalVarWorkSheet.Name.Equals(owner);
                bool match3 = !string.IsNullOrEmpty(oldVarName);

                if (match1 && match2 && match3)
                {
                    OnVarModified(scope, oldVarName, newVarName);
                }
            }
        }

        /// <summary>
        /// The replacement runs through InvokeHelper; when InvokeHelper is not supported, the
        /// rename is not applied to the text.
        /// </summary>
        protected override void OnVarModified(Scope scope, string oldVarName, string newVarName)
        {
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(_ =>
                {
                    ReplaceAllVarNames(scope, oldVarName, newVarName);
                });
            }
        }

        /// <summary>
        /// 改變Local Variable Name
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="oldVarName"></param>
        /// <param name="newVarName"></param>
        private void ReplaceAllVarNames(Scope scope, string oldVarName, string newVarName)
        {
            // For a non-global scope, if the POU interface still declares the old name, the text
            // is left unchanged because a variable by that name still exists.
            if (scope != Scope.Global)
            {
                var varWorkSheet = (this.PouOrDut as POU)?.PouInterface;
                if (varWorkSheet != null && varWorkSheet.CheckNameDuplicated(oldVarName))
                {
                    return;
                }
            }
            BatchReplaceRegisterStrategy.GetReplaceAllTextStrategy(oldVarName, newVarName);
        }

        /// <summary>
        /// Scans the worksheet text into tokens with the C scanner and hands them to
        /// ReplaceAllTokensInTextEditor, passing beginUpdateUndoStack through. Returns an empty
        /// list when either the find or the replace value is empty.
        /// </summary>
        public IEnumerable<IFindResultInfo> ReplaceAllVarNamesInCode(IFindReplaceInfo info, bool beginUpdateUndoStack = true)
        {
            List<IFindResultInfo> result = new List<IFindResultInfo>();
            if (!string.IsNullOrEmpty(info.FindEditorValue) && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                List<StToken> tokenList = cLangScanner.ScanVarToken(TextWorkSheet.Text);
                IEnumerable<IFindResultInfo> infos = ReplaceAllTokensInTextEditor(info, tokenList, beginUpdateUndoStack);
                result.AddRange(infos);
            }
            return result;
        }

        protected override void OnFunctionPouNameChagned(string oldVarName, string newVarName)
        {
        }
        #endregion Notify
        protected override void TextEditorView_PreviewKeyDown(KeyEventArgs e)
        {
            base.TextEditorView_PreviewKeyDown(e);
        }
        #endregion Event Handler

        #region Online

        /// <summary>
        /// Online always forces read-only and calls OnlyMouseLeftButtonSelectLine(true); offline
        /// the base class decides.
        /// </summary>
        protected override void SetReadOnlyStatus()
        {
            if (this.IsOnline)
            {
                this.IsReadOnly = true;
                OnlyMouseLeftButtonSelectLine(true);
            }
            else
            {
                base.SetReadOnlyStatus();
            }
        }
        #endregion Online

        #region Breakpoint

        /// <summary>
        /// Enables the Break Point parent item only while online, then re-syncs the start-debug
        /// command.
        /// </summary>
        private void BreakPointMainCommandChanged(object sender, EventArgs e)
        {
            this.breakpointCommandWithStartDebug.IsEnabled = this.IsOnline;
            BreakPointSubCommandsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies the current debug mode onto the start-debug command so it follows the editor's
        /// state.
        /// </summary>
        private void BreakPointSubCommandsChanged(object sender, EventArgs e)
        {
            this._startDebugCmd.IsDebugMode = IsDebugMode;
        }
        #endregion Debug

        #region ICommandRerouter
        #endregion ICommandRerouter

        #region POU

        /// <summary>
        /// Only an assignment made while the field is null takes effect: it loads the worksheet
        /// text into the view, hooks the text and worksheet handlers and sets EditorName. Later
        /// assignments are ignored, and TextWorkSheet must already be set.
        /// </summary>
        public override object PouOrDut
        {
            get
            {
                return this.pouOrDut;
            }
            set
            {
                if (this.pouOrDut == null)
                {
                    this.pouOrDut = value;
                    this.OnPouToDoc();
                    this.TextChanged += TextEditorView_TextChanged;
                    this.TextWorkSheet.PropertyChanged += CodeWorkSheet_PropertyChanged;
                    this.EditorName = GetEditorName();
                }
            }
        }

        /// <summary>
        /// Reloads the view whenever the worksheet's Text changes elsewhere; OnDocToPou unhooks
        /// this handler while writing, so the editor's own save does not come back as a reload.
        /// </summary>
        private void CodeWorkSheet_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Text")
                this.OnPouToDoc();
        }

        public Guid PouId
        {
            get
            {
                // Guid.Empty for content that is not a POU.
                return (this.pouOrDut is POU) ? ((POU)this.pouOrDut).GlobalId : Guid.Empty;
            }
        }

        public override object ContentId
        {
            get { return this.contentId; }
            set { this.contentId = value; }
        }

        /// <summary>
        /// SFC element editors are named after the element, others after the POU; non-POU content
        /// gives null.
        /// </summary>
        public override string ContentName
        {
            get
            {
                if (IsSfcElement)
                {
                    return this.SfcElementName;
                }
                return (this.pouOrDut as POU)?.Name;
            }
        }

        /// <summary>
        /// enableTextChanged is false while the text is pushed, so the resulting change events are
        /// not treated as user edits. The push runs synchronously on the application dispatcher, so
        /// the flag is restored only after it completes.
        /// </summary>
        public override void OnPouToDoc()
        {
            this.enableTextChanged = false;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => this.TextEditorView.Text = this.TextWorkSheet.Text));

            this.enableTextChanged = true;
        }

        /// <summary>
        /// The handler is removed around the write so saving the view's text does not trigger
        /// OnPouToDoc and reset the editor.
        /// </summary>
        protected override void OnDocToPou()
        {
            this.TextWorkSheet.PropertyChanged -= CodeWorkSheet_PropertyChanged;
            this.TextWorkSheet.Text = this.TextEditorView.Text;
            this.TextWorkSheet.PropertyChanged += CodeWorkSheet_PropertyChanged;
        }

        protected override void PouOrDut_DetachEvents()
        {
        }

        /// <summary>
        /// Empty for non-POU or unnamed content. An SFC element named 'Step1' in POU 'Main' gives
        /// 'Main.Step1'; an FB instance gives its full instance path; anything else gives the POU
        /// name.
        /// </summary>
        protected override string GetEditorName()
        {
            if (this.pouOrDut is POU)
            {
                POU pou = this.pouOrDut as POU;
                if (pou?.Name == null)
                {
                    return string.Empty;
                }

                //Transition and Action 的處理不一樣, Transition和Action名稱不一定一樣
                if (IsSfcElement)
                {
                    return pou.Name + "." + this.SfcElementName;
                }

                if (IsFBInstance)
                {
                    return this.FbInstance.FullInstancePath;
                }
                else
                {
                    return pou.Name;
                }
            }
            return string.Empty;
        }
        #endregion POU

        #region Context Menu
        /// <summary>
        /// Selects the snippet inserted by CodeTemplate; values run from 0 in declaration order.
        /// </summary>
        enum CodeTemplateIndex : byte
        {
            ASSIGN = 0,
            IF,
            REPEAT,
            WHILE,
            FOR,
            CASE
        }
        #region Code Template
        /// <summary>
        /// 插入代入值Code Template
        /// </summary>
        private void OnInsertAssign()
        {
            // Each template handler checks IsReadOnly first, so a locked editor gets no insertion.
            if (!this.IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.ASSIGN);
            }
        }

        private void OnInsertIf()
        {
            if (!this.IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.IF);
            }
        }

        private void OnInsertRepeat()
        {
            if (!this.IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.REPEAT);
            }
        }

        private void OnInsertWhile()
        {
            if (!this.IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.WHILE);
            }
        }

        private void OnInsertFor()
        {
            if (!this.IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.FOR);
            }
        }

        private void OnInsertCase()
        {
            if (!this.IsReadOnly)
            {
                CodeTemplate(CodeTemplateIndex.CASE);
            }
        }
        #endregion Code Template
        #region SwitchFocus
        /// <summary>
        /// Moves focus to the text editor only when the variable table has focus; in any other case
        /// nothing happens.
        /// </summary>
        private void OnSwitchFocus()
        {
            if (this.FocusView != null && this.FocusView.Equals(this.VariableTableView))
            {
                this.OnTextEditorFocusEvent?.Invoke(this, EventArgs.Empty);
                this.FocusView = this.TextEditorView;
            }
        }
        #endregion SwitchFocus
        /// <summary>
        /// Inserts the snippet at the start of the line that holds the selection start, so the text
        /// on that line moves below the snippet instead of being split. The snippets use fixed
        /// example names and '\n' line breaks; ASSIGN, for instance, inserts 'a = b;' followed by a
        /// line break.
        /// </summary>
        private void CodeTemplate(CodeTemplateIndex idx)
        {
            string insertText = "";
            int curIdx = TextEditorView.SelectionStart;
            DocumentLine line = TextEditorView.Document.GetLineByOffset(curIdx);
            switch (idx)
            {
                case CodeTemplateIndex.ASSIGN:
                    insertText = "a = b;\n";
                    break;
                case CodeTemplateIndex.IF:
                    insertText = "if (d < e)\n{\n\tf = 1;\n}\nelse if (d == e)\n{\n\tf = 2;\n}\nelse\n{\n\tf = 3;\n}\n";
                    break;
                case CodeTemplateIndex.REPEAT:
                    insertText = "do {\n\ti = m + n;\n} while (i < 100);\n";
                    break;
                case CodeTemplateIndex.WHILE:
                    insertText = "while (m > 1)\n{\n\ta = a + m;\n}\n";
                    break;
                case CodeTemplateIndex.FOR:
                    insertText = "for ( int i = 0; i < 10; i++ )\n{\n\ta = a + i;\n}\n";
                    break;
                case CodeTemplateIndex.CASE:
                    insertText = "switch ( f )\n{\n\tcase 1:\n\t\tg = 10;\n\t\tbreak;\n\tcase 2:\n\t\tg = 20;\n\t\tbreak;\n\tdefault:\n\t\tg = 0;\n\t\tbreak;\n}\n";
                    break;
            }

            TextEditorView.Document.Insert(line.Offset, insertText);
        }

        #endregion Context Menu

        #region Code Completion

        /// <summary>
        /// Token classes assigned by IsConditionalExpression.
        /// </summary>
        enum SyntaxID
        {
            VAR = 0,
            KEYWORD,
            HEAD_EMBRACE,
            TAIL_EMBRACE,
            API
        }

        /// <summary>
        /// Operator and logical keyword tokens for IsConditionalExpression; matched by exact,
        /// case-sensitive string equality.
        /// </summary>
        private string[] keyword = new string[] { ":=", "=", ">", ">=", "<", "<=", "<>", "+", "-", "*", "/", "AND", "OR", "XOR", "NOT", "MOD" };

        private string headEmbrace = "(";

        private string tailEmbrace = ")";

        /// <summary>
        /// 初始化要顯示的自動completion 選單
        /// </summary>
        protected override void InitialFixedCompletionData(IList<ICompletionData> data)
        {
            // Rebuilds the list from scratch: all C keywords first, then, except in transition
            // editors, every loaded API sorted by name with its input and output parameter names.
            if (data != null)
            {
                data.Clear();

                //Keywords
                CompletionDataType completionType = CompletionDataType.Keyword;
                foreach (string keyword in KeyWordManager.ckeyWordsList)
                {
                    data.Add(new CompletionData(keyword, $"[Keyword] {keyword}", completionType));
                }

                //Api functions
                if (!IsTransition)
                {
                    if (this.cApiLibraryManager?.ApiList != null)
                    {
                        completionType = CompletionDataType.API;
                        foreach (var api in this.cApiLibraryManager.ApiList.OrderBy(x => x.Name))
                        {
                            data.Add(new CompletionData(api.Name,
                                                        this.GetApiDescription(api),
                                                        completionType,
                                                        api.InputVariableList.Select(x => x.Name),
                                                        api.OutputVariableList.Select(x => x.Name)
                                                        )
                                     );
                        }
                    }
                }
            }
        }

        #region Code Completion for API
        private IEnumerable<CLangDeltaApi> GetCLangDeltaApiList()
        {
            return new List<CLangDeltaApi>() { 
                new CLangDeltaApi("DELTA_SINF", "float DELTA_SINF(float radian)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_COSF", "float DELTA_COSF(float radian)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_TANF", "float DELTA_TANF(float radian)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_ASINF", "float DELTA_ASINF(float arg)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_ACOSF", "float DELTA_ACOSF(float arg)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_ATANF", "float DELTA_ATANF(float arg)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_SINHF", "float DELTA_SINHF(float arg)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_COSHF", "float DELTA_COSHF(float arg)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_TANHF", "float DELTA_TANHF(float arg)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_SQRF", "float DELTA_SQRF(float arg)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_LOGF", "float DELTA_LOGF(float base, float value)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_LNF", "float DELTA_LNF(float arg)", CompletionDataType.API),
                new CLangDeltaApi("DELTA_POWF", "float DELTA_POWF(float base, float power)", CompletionDataType.API)
            };
        }

        /// <summary>
        /// Builds '[API] Name(inputs, outputs)'. Inputs x and y with output r give '[API] F(x, y,
        /// r)'; an API with no parameters gives '[API] F(&lt;NULL&gt;)'. A null API gives an empty
        /// string.
        /// </summary>
        private string GetApiDescription(Library.Api.ProgrammingApi api)
        {
            string fullFunctionText = string.Empty;
            if (api != null)
            {
                var inputParameters = api.InputVariableList;
                var outputParameters = api.OutputVariableList;
                StringBuilder ApiName = new StringBuilder(api.Name + "(");
                if (inputParameters.Any() || outputParameters.Any())
                {
                    if (inputParameters.Count > 0)
                    {
                        ApiName.Append(string.Join(", ", inputParameters.Select(x => x.Name).ToArray()));
                    }

                    if (outputParameters.Count > 0)
                    {
                        ApiName.Append(", ");
                        ApiName.Append(string.Join(", ", outputParameters.Select(x => x.Name).ToArray()));
                    }
                }
                else
                {
                    ApiName.Append("<NULL>");
                }
                ApiName.Append(")");
                fullFunctionText = "[API] " + ApiName.ToString();
            }
            return fullFunctionText;
        }
        #endregion Code Completion for API

        #region Code Completion for FB
        /// <summary>
        /// Looks up the FB POU named by the variable's derived type and builds 'var(inputs,
        /// outputs)'. Instance 'T1' of a block with inputs IN and PT and output Q gives 'T1(IN, PT,
        /// Q)'. Returns empty when the type is not derived or no FB POU has that name.
        /// </summary>
        private string GetFbInvokerDescription(Tag.Variable variable)
        {
            string fullFunctionText = string.Empty;
            POU pou = null;
            string pouName = (variable.DataType as DerivedType)?.Name;
            if (!string.IsNullOrWhiteSpace(pouName))
            {
                if (this.pouManager?.TryGetFbPouByName(pouName, out pou) == true)
                {
                    var varWorkSheet = pou?.GetVarWorkSheet()?.VariableWorkSheet;
                    var inputParameters = TextEditorUtility.GetInputVariables(varWorkSheet);
                    var outputParameters = TextEditorUtility.GetOutputVariables(varWorkSheet);
                    StringBuilder functionName = new StringBuilder(variable.Name + "(");
                    if (inputParameters.Any() || outputParameters.Any())
                    {
                        if (inputParameters != null && inputParameters.Any())
                        {
                            functionName.Append(string.Join(", ", inputParameters.Select(x => x.Name).ToArray()));
                        }

                        if (outputParameters != null && outputParameters.Any())
                        {
                            functionName.Append(", ");
                            functionName.Append(string.Join(", ", outputParameters.Select(x => x.Name).ToArray()));
                        }
                    }
                    else
                    {
                        functionName.Append("<NULL>");
                    }
                    functionName.Append(")");
                    fullFunctionText = functionName.ToString();
                }
            }
            return fullFunctionText;
        }
        #endregion Code Completion for FB

        #region Code Completion for variables
        /// <summary>
        /// Formats '[Class] Name : Type'. FB-typed variables show the invoker form only when
        /// canShowFbInvoker is true; arrays get ArrayVarNameExtension appended to the name; null
        /// gives an empty string.
        /// </summary>
        private string GetVariableDescription(Tag.Variable variable, bool canShowFbInvoker = false)
        {
            string fullVarText = string.Empty;
            if (variable != null)
            {
                string varName;
                if (this.programmingProject?.IsFbDerivedType(variable.DataType) == true && canShowFbInvoker)
                {
                    varName = this.GetFbInvokerDescription(variable);
                }
                else if (variable.DataType is ArrayType)
                {
                    varName = variable.Name + ArrayVarNameExtension;
                }
                else
                {
                    varName = variable.Name;
                }
                fullVarText = $"[{variable.VariableClass}] {varName} : {variable.DataType}";
            }
            return fullVarText;
        }
        #endregion Code Completion for variabless

        #region Code Completion for DUT
        private string GetEnumDefDescription(Tag.DataType dut)
        {
            string fullVarText = string.Empty;
            if (dut?.BaseType is EnumType)
            {
                fullVarText = "[DUT] " + dut.Name;
            }
            return fullVarText;
        }
        #endregion Code Completion for DUT

        #region Code Completion for POU
        private string GetSfcPouDescription(POU sfcPou)
        {
            string fullVarText = string.Empty;
            if (sfcPou != null)
            {
                fullVarText = "[POU] " + sfcPou.Name;
            }
            return fullVarText;
        }
        #endregion Code Completion for POU

        #region Code Completion for Function
        private string GetFunctionReturnDescription(POU funcPou)
        {
            string fullFunctionText = string.Empty;
            if (funcPou != null)
            {
                StringBuilder functionName = new StringBuilder(funcPou.Name);
                fullFunctionText = "[Function Return] " + functionName.ToString() + " : " + funcPou.ReturnType;
            }
            return fullFunctionText;
        }

        /// <summary>
        /// Same layout as GetApiDescription with a '[Function]' prefix; parameters come from the
        /// POU interface, which must be non-null.
        /// </summary>
        private string GetFunctionPouDescription(POU funcPou)
        {
            string fullFunctionText = string.Empty;
            if (funcPou != null)
            {
                var varWorkSheet = funcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                var inputParameters = TextEditorUtility.GetInputVariables(varWorkSheet);
                var outputParameters = TextEditorUtility.GetOutputVariables(varWorkSheet);
                StringBuilder functionName = new StringBuilder(funcPou.Name + "(");
                if (inputParameters.Any() || outputParameters.Any())
                {
                    if (inputParameters.Count() > 0)
                    {
                        functionName.Append(string.Join(", ", inputParameters.Select(x => x.Name).ToArray()));
                    }

                    if (outputParameters.Count() > 0)
                    {
                        functionName.Append(", ");
                        functionName.Append(string.Join(", ", outputParameters.Select(x => x.Name).ToArray()));
                    }
                }
                else
                {
                    functionName.Append("<NULL>");
                }
                functionName.Append(")");
                fullFunctionText = "[Function] " + functionName.ToString();
            }
            return fullFunctionText;
        }
        #endregion Code Completion for Function

        #region Code Completion for Register
        private string GetRegisterDescription(string regName)
        {
            string fullVarText = string.Empty;
            if (!string.IsNullOrWhiteSpace(regName))
            {
                fullVarText = "[REG] " + regName;
            }
            return fullVarText;
        }
        #endregion Code Completion for Register

        /// <summary>
        /// Rebuilds the list from the fixed keyword and API entries plus every variable of the C
        /// global table, then ReOrderComplationDataByText writes them into data sorted by text. No
        /// other worksheet contributes variables.
        /// </summary>
        protected override void AddCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                //暫放所有Completion data
                List<ICompletionData> unsortData = new List<ICompletionData>();
                data.Clear();

                //Predefined completion list
                if (this.FixedCompletionData != null && this.FixedCompletionData.Count > 0)
                {
                    foreach (ICompletionData fixedData in this.FixedCompletionData)
                    {
                        unsortData.Add(fixedData);
                    }
                }

                //Variables
                if (this.globalVarManager != null)
                {
                    var completionType = CompletionDataType.Variable;
                    var varWorkSheet = this.globalVarManager.GlobalVarWorkSheetList.FirstOrDefault(x => x.Name.Equals(this.cGlobalTableName));
                    if (varWorkSheet != null)
                    {
                        foreach (Tag.Variable var in varWorkSheet.VariableWorkSheet)
                        {
                            AddVariableCompletionData(unsortData, var, completionType);
                        }
                    }
                }

                //照字母重新編排清單
                this.ReOrderComplationDataByText(unsortData, ref data);
            }
        }

        /// <summary>
        /// FB-typed variables carry the block's input and output names, so the entry can expand
        /// into a call. With CanShowFbMember on, an instance MyA yields two entries, 'MyA' with a
        /// plain description and 'MyA (params[])' with the invoker; otherwise one 'MyA' entry with
        /// the invoker. Arrays get ArrayVarNameExtension appended.
        /// </summary>
        private void AddVariableCompletionData(List<ICompletionData> unsortData, Tag.Variable variable, CompletionDataType completionDataType)
        {
            if (unsortData != null && variable != null)
            {
                string text;
                var fbName = (variable.DataType as DerivedType)?.Name;
                POU pou = null;
                if (!string.IsNullOrWhiteSpace(fbName) && this.pouManager?.TryGetFbPouByName(fbName, out pou) == true)
                {
                    var varWorkSheet = pou?.GetVarWorkSheet()?.VariableWorkSheet;
                    var inputParameters = TextEditorUtility.GetInputVariables(varWorkSheet)?.Select(x => x.Name);
                    var outputParameters = TextEditorUtility.GetOutputVariables(varWorkSheet)?.Select(x => x.Name);
                    if (this.intelliSenseFunction?.CanShowFbMember == true)
                    {
                        //產生MyA的顯示自動完成項目
                        text = variable.Name;
                        unsortData.Add(new CompletionData(text, GetVariableDescription(variable), completionDataType));

                        //產生MyA (param[]) 的顯示自動完成項目
                        text = variable.Name + " (params[])";
                        unsortData.Add(new CompletionData(text, GetVariableDescription(variable, true), completionDataType, inputParameters, outputParameters, InvokerFormat.EnumAndFunction));
                    }
                    else
                    {
                        text = variable.Name;
                        unsortData.Add(new CompletionData(text, GetVariableDescription(variable, true), completionDataType, inputParameters, outputParameters, InvokerFormat.EnumAndFunction));
                    }
                }
                else if (variable.DataType is ArrayType)
                {
                    text = variable.Name + ArrayVarNameExtension;
                    unsortData.Add(new CompletionData(text, GetVariableDescription(variable), completionDataType));
                }
                else
                {
                    text = variable.Name;
                    unsortData.Add(new CompletionData(text, GetVariableDescription(variable), completionDataType));
                }
            }
        }

        protected override void AddMemberCompletionData(IList<ICompletionData> data, string variableName)
        {
        }

        /// <summary>
        /// Snippet auto-expansion is switched off for C; always returns false.
        /// </summary>
        protected override bool AutoCodeSnippet(ICSharpCode.AvalonEdit.Editing.TextArea textArea)
        {
            return false;
        }

        #endregion Code Completion

        #region Extention

        #region Var
        /// <summary>
        /// Tags every token, then accepts the sequence only if '(' and ')' counts match, the total
        /// count is odd and the other tokens alternate operand, operator, operand. 'a', '&gt;', 'b'
        /// passes; 'a', '+' fails on even length; 'a', 'b', 'c' fails because 'b' sits where an
        /// operator is expected. syntaxIDs is filled even when the result is false.
        /// </summary>
        private bool IsConditionalExpression(string[] stringSource, out SyntaxID[] syntaxIDs)
        {
            int posA = 0;
            int posB = stringSource.Length;
            int headEmbraceCount = 0;
            int tailEmbraceCount = 0;
            SyntaxID[] syntaxID = new SyntaxID[posB];
            for (int i = 0; i < posB; i++)
            {
                syntaxID[i] = SyntaxID.VAR;
                string text = stringSource[i];
                foreach (string id in this.keyword)
                {
                    if (text == id)
                    {
                        syntaxID[i] = SyntaxID.KEYWORD;
                        break;
                    }
                }
                // A parenthesis overrides any tag set above; neither '(' nor ')' is in the keyword
                // array, so only one of these branches can match.
                if (text == this.headEmbrace)
                {
                    syntaxID[i] = SyntaxID.HEAD_EMBRACE;
                    headEmbraceCount += 1;
                }
                if (text == this.tailEmbrace)
                {
                    syntaxID[i] = SyntaxID.TAIL_EMBRACE;
                    tailEmbraceCount += 1;
                }
            }
            syntaxIDs = syntaxID;

            if (headEmbraceCount != tailEmbraceCount)
            {
                return false;
            }

            posA = 0;
            // With posA at 0 this is the full token count, parentheses included.
            posB = stringSource.Length - 1 - posA + 1;
            if (posB <= 0 || posB % 2 == 0)
            {
                return false;
            }

            SyntaxID PreviousID = SyntaxID.VAR;
            for (int i = 0; i < posB; i++)
            {
                if (syntaxID[posA + i] == SyntaxID.HEAD_EMBRACE || syntaxID[posA + i] == SyntaxID.TAIL_EMBRACE)
                {
                    continue;
                }
                if (syntaxID[posA + i] != PreviousID)
                {
                    return false;
                }
                PreviousID = (PreviousID == SyntaxID.VAR) ? SyntaxID.KEYWORD : SyntaxID.VAR;
            }
            return true;
        }
        #endregion Var

        #region RunTime
        /// <summary>
        /// Method for OnlineEdit receives NOTIFY
        /// </summary>
        public override void SyncOnlineStatus()
        {
            base.SyncOnlineStatus();
            // Before the view has loaded, bookmarks are reloaded through InvokeHelper; after the
            // load this step is skipped.
            if (!isViewLoaded && InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(_ =>
                {
                    ReloadBookmarks(false);
                }, true);
            }

            // Both flags are set true on every sync, whatever the online state.
            CanStartDebugMode = true;
            OnlineEditStartEnabled = true;
        }

        #region 通信更新
        /// <summary>
        /// 提供用來即時更新Global Variable,值的Method
        /// </summary>
        public void Update()
        {
            // Called by the monitor. Does nothing while the editor is off screen or while a
            // refresh holds isUiUpdating, so values are not written while the overlay cache is
            // being rebuilt.
            if (!IsShowOnScreen)
                return;
            if (!this.isUiUpdating)
            {
                UpdateMonitorValue();
            }
        }

        public void AddToMonitor()
        {
        }

        /// <summary>
        /// 關閉編輯器時的動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CViewModel_Closed(object sender, EventArgs e)
        {
        }
        #endregion 通信更新

        #region Online
        /// <summary>
        /// Each scanned token becomes at most one entry, tried first as a device address and then
        /// as a variable with a known address; tokens matching neither are dropped. Empty text
        /// gives an empty list.
        /// </summary>
        private List<VarTokenAddressing> GetOnLineAddress(string text)
        {
            List<VarTokenAddressing> result = new List<VarTokenAddressing>();
            List<StToken> tokenList = null;
            if (!String.IsNullOrEmpty(text))
            {
                tokenList = cLangScanner.ScanVarToken(text);
                if (tokenList.Count > 0)
                {
                    VarTokenAddressing varTokenAddr = null;
                    foreach (StToken token in tokenList)
                    {
                        //區分變數還是Register
                        //先找Register,因為20100101也可以是Var名稱
                        if (TryGetAddressByRegisterName(token, out varTokenAddr))
                        {
                            result.Add(varTokenAddr);
                        }
                        else if (TryGetAddressByVariableName(token, out varTokenAddr))
                        {
                            result.Add(varTokenAddr);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Normalizes the token and, when it is a valid address, builds an entry with the
        /// upper-cased address. The element type is set when the size unit maps to one, and only a
        /// D-area address with size unit B can switch display size. The read-only flag is true only
        /// when the project finds a variable of that text for this POU and it is read-only.
        /// </summary>
        private bool TryGetAddressByRegisterName(StToken token, out VarTokenAddressing varTokenAddr)
        {
            bool isAddress = false;
            varTokenAddr = null;

            Addressing addressing = null;
            BaseType baseType = null;
            Tag.Variable variable = null;
            string sAddress = NormalizeUtility.NormalizeIspAddress(token.Text);
            if (AddressManager.IsValidAddress(sAddress))
            {
                // 產生符合畫面上(isp)顯示的 computer address
                AddressManager.ValidateAddressFormat(sAddress, out addressing);
                //且取得與該畫面(editor)的(pou, function, action transition)與相同目標的地址而能取得變數的名稱
                bool isReadOnlyVar = (programmingProject?.TryGetVarWithSource((PouOrDut as POU)?.Name, token.Text, out variable) == true) && variable.IsReadOnly;
                varTokenAddr = new VarTokenAddressing(token, sAddress.ToUpper(), isReadOnlyVar);
                if (SizeUnitToElementaryType.ToElementaryType(addressing.SizeUnit, out baseType))
                {
                    varTokenAddr.BaseType = baseType;
                }
                if (addressing.Location == "D" && addressing.SizeUnit == SizeUnit.B)
                {
                    //只有DB能切換
                    varTokenAddr.CanSwithDisplaySize = true;
                }
                isAddress = true;
            }
            return isAddress;
        }

        /// <summary>
        /// Resolves the token as a local or global variable. A resolved address that is not
        /// monitorable is still kept when it is a plain integer such as '-12' or '100', otherwise
        /// the token is rejected. Accepted entries carry the variable's base type and a read-only
        /// flag computed as for registers.
        /// </summary>
        private bool TryGetAddressByVariableName(StToken token, out VarTokenAddressing varTokenAddr)
        {
            bool isAddress = false;
            varTokenAddr = null;
            string sAddress;
            BaseType baseType;
            Tag.Variable variable = null;

            //在Onlne editor下先變數, second,變數是可以包含20100101
            string varName = token.Text.ToString();
            // 產生符合畫面上(isp)顯示的 computer address
            if (this.VarAddressManager.TryGetVarAddressInLocalAndGlobalScope(this.LocalVarWorkSheet as LocalVarWorkSheet,
                                                                            varName,
                                                                             out sAddress,
                                                                             out baseType))
            {
                //假如monitor到的不支援的Address或非著整數型態則不顯示
                if (!AddressManager.IsMonitorableAddress(sAddress.ToUpper()))
                {
                    if (!IsInteger(sAddress.ToUpper()))
                    {
                        return isAddress;
                    }
                }

                //接著取得與該畫面(editor)的(pou, function, action transition)與相同目標的地址而能取得變數的名稱 
                bool isReadOnlyVar = (programmingProject?.TryGetVarWithSource((PouOrDut as POU)?.Name, token.Text, out variable) == true) && variable.IsReadOnly;
                varTokenAddr = new VarTokenAddressing(token, sAddress.ToUpper(), isReadOnlyVar);
                varTokenAddr.BaseType = baseType;
                isAddress = true;
            }
            return isAddress;
        }

        /// <summary>
        /// Matches an optional leading minus followed by one or more digits: '42' and '-7' pass,
        /// '4.2', '+7' and '' fail.
        /// </summary>
        private bool IsInteger(string input)
        {
            string pattern = @"^(-)?\d+$";
            return Regex.IsMatch(input, pattern);
        }

        private void InitialOnline()
        {
            if (onlineTextBoxGenerator == null)
            {
                CurrentLineHighlightRenderer highlight;
                highlight = this.TextEditorView.TextArea.TextView.BackgroundRenderers.OfType<CurrentLineHighlightRenderer>().FirstOrDefault();
            }
        }

        /// <summary>
        /// 移除Color TextBox
        /// </summary>
        private void InitialOffline()
        {
            // Removes the monitor overlay from the view's element generators, re-enables the zoom
            // toolbar, sets line spacing to 1 and unhooks the caret-line and selection handlers
            // before dropping the generator. The write-register generator is removed and detached
            // separately.
            if (this.onlineTextBoxGenerator != null)
            {
                TextEditorView.TextArea.TextView.ElementGenerators.Remove(onlineTextBoxGenerator);
                
                CurrentLineHighlightRenderer highlight;
                highlight = this.TextEditorView.TextArea.TextView.BackgroundRenderers.OfType<CurrentLineHighlightRenderer>().FirstOrDefault();

                OnZoomToolbarEnabledEvent?.Invoke(this, EventArgs.Empty);

                TextEditorView.TextArea.TextView.VerticalLineSpace = 1;
                TextEditorView.TextArea.TextView.CurrentLineHighlightRenderer.LineChanged -= TextView_CurrentLineChanged;
                TextEditorView.TextArea.SelectionChanged -= TextArea_SelectionChanged;

                
                this.onlineTextBoxGenerator = null;
            }

            if (this.writeRegTextBoxGenerator != null)
            {
                TextEditorView.TextArea.TextView.ElementGenerators.Remove(writeRegTextBoxGenerator);

                this.writeRegTextBoxGenerator.DetachEvent();
                this.writeRegTextBoxGenerator = null;
            }
        }

        /// <summary>
        /// 刷新清單
        /// </summary>
        private void UpdateVisibleList()
        {
            // Copies the generator's visible addresses for UpdateMonitorValue to walk, and sends
            // the communication form of that list, for the device's product type, to the monitor
            // adaptor.
            if ((this.onlineTextBoxGenerator != null) && (DeviceInfoObject != null))
            {
                this.VisibleList = this.onlineTextBoxGenerator.VisibleList;
                IEnumerable<string> commVisibleList = onlineTextBoxGenerator.GetCommVisibleList(DeviceInfoObject.ProductType);
                DeviceInfoObject.MonitorAdaptor.SendResgiterList(commVisibleList);
            }
        }

        /// <summary>
        /// IE Monitor時會用到的Generator
        /// </summary>
        private void OnlineTextBoxGenerator_AttachEvent()
        {
            // Routes the overlay's user actions, such as setting values, locking, triggering,
            // switching bits and opening the set-register pane, plus its type lookups, to this
            // view model. OnlineTextBoxGenerator_DetachEvent removes the same set; the
            // write-register link is made only when that generator exists.
            if (this.onlineTextBoxGenerator != null)
            {
                this.onlineTextBoxGenerator.OnValueSettingEvent += new Action<string, string, DisplayFormat, DisplayBit, int>(ValueSettingExecute);
                this.onlineTextBoxGenerator.OnLockBooleanRegisterEvent += new Action<string, bool>(LockExecute);
                this.onlineTextBoxGenerator.OnUnlockBooleanRegisterEvent += new Action<string>(UnLockExecute);
                this.onlineTextBoxGenerator.OnUnlockAllBooleanRegistersEvent += new Action(UnLockAllExecute);
                this.onlineTextBoxGenerator.OnRisingTriggerBooleanRegistersEvent += new Action<string>(RisingTriggerExecute);
                this.onlineTextBoxGenerator.OnFallingTriggerBooleanRegistersEvent += new Action<string>(FallingTriggerExecute);
                this.onlineTextBoxGenerator.OnBoolSetOnEvent += new Action<string>(BoolSetOnExecute);
                this.onlineTextBoxGenerator.OnBoolSetOffEvent += new Action<string>(BoolSetOffExecute);
                this.onlineTextBoxGenerator.SetRegisterModelEvent += OnSetRegisterModel;
                this.onlineTextBoxGenerator.GetBaseTypeWithVarNameEvent += OnGetBaseTypeWithVarName;
                if (this.writeRegTextBoxGenerator != null)
                {
                    this.onlineTextBoxGenerator.SetWriteRegWrapperEvent += this.writeRegTextBoxGenerator.OnSetWriteRegWrapper;
                    this.writeRegTextBoxGenerator.UpdateVisualLines += UpdateVisualLines;
                }
            }
        }


        /// <summary>
        /// Maps each non-negative changed offset to its visual line, drops duplicates so several
        /// changes on one line redraw it once, and redraws only those lines. Negative offsets are
        /// skipped.
        /// </summary>
        private void UpdateVisualLines(IEnumerable<int> chagnedOffsets)
        {
            var textview = TextEditorView.TextArea.TextView;
            List<VisualLine> changedLines = new List<VisualLine>();
            if (textview != null)
            {
                foreach (int i in chagnedOffsets)
                {
                    if (i >= 0)
                    {
                        var lineNumber = TextEditorView.Document.GetLineByOffset(i).LineNumber;
                        var visualLine = textview.GetVisualLine(lineNumber);
                        if (!changedLines.Contains(visualLine))
                        {
                            changedLines.Add(visualLine);
                        }
                    }
                }

                foreach (var changedLine in changedLines)
                {
                    textview.Redraw(changedLine, DispatcherPriority.Normal);
                }
            }
        }

        /// <summary>
        /// Null when the address manager is missing; otherwise the type found for the name in local
        /// or global scope.
        /// </summary>
        private BaseType OnGetBaseTypeWithVarName(string varName)
        {
            BaseType baseType = null;
            string addr = String.Empty;
            if (this.VarAddressManager != null)
            {
                this.VarAddressManager.TryGetVarTypeInLocalAndGlobalScope(this.LocalVarWorkSheet as LocalVarWorkSheet, varName, out baseType);
            }
            return baseType;
        }

        private void OnSetRegisterModel(ISetRegisterModel model)
        {
            this.SetRegisterPaneEvent?.Invoke(model);
        }


        /// <summary>
        /// IE OnLineEdit時會用到的Generator
        /// </summary>
        private void OnlineTextBoxGenerator_DetachEvent()
        {
            // Removing handlers with newly created delegates works because delegate removal
            // matches by target and method, not by instance.
            if (this.onlineTextBoxGenerator != null)
            {
                this.onlineTextBoxGenerator.OnValueSettingEvent -= new Action<string, string, DisplayFormat, DisplayBit, int>(ValueSettingExecute);
                this.onlineTextBoxGenerator.OnLockBooleanRegisterEvent -= new Action<string, bool>(LockExecute);
                this.onlineTextBoxGenerator.OnUnlockBooleanRegisterEvent -= new Action<string>(UnLockExecute);
                this.onlineTextBoxGenerator.OnUnlockAllBooleanRegistersEvent -= new Action(UnLockAllExecute);
                this.onlineTextBoxGenerator.OnRisingTriggerBooleanRegistersEvent -= new Action<string>(RisingTriggerExecute);
                this.onlineTextBoxGenerator.OnFallingTriggerBooleanRegistersEvent -= new Action<string>(FallingTriggerExecute);
                this.onlineTextBoxGenerator.OnBoolSetOnEvent -= new Action<string>(BoolSetOnExecute);
                this.onlineTextBoxGenerator.OnBoolSetOffEvent -= new Action<string>(BoolSetOffExecute);
                this.onlineTextBoxGenerator.SetRegisterModelEvent -= OnSetRegisterModel;
                this.onlineTextBoxGenerator.GetBaseTypeWithVarNameEvent -= OnGetBaseTypeWithVarName;
                if (this.writeRegTextBoxGenerator != null)
                {
                    this.onlineTextBoxGenerator.SetWriteRegWrapperEvent -= this.writeRegTextBoxGenerator.OnSetWriteRegWrapper;
                    this.writeRegTextBoxGenerator.UpdateVisualLines -= UpdateVisualLines;
                }
            }
        }

        /// <summary>
        /// Pushes the current value of every visible address into the overlay, with isUiUpdating
        /// set so an overlapping Update call does nothing.
        /// </summary>
        private void UpdateMonitorValue()
        {
            this.isUiUpdating = true;
            if (this.VisibleList != null)
            {
                foreach (string address in this.VisibleList)
                {
                    if (onlineTextBoxGenerator != null)
                    {
                        onlineTextBoxGenerator.SetMonitorValue(address);
                    }
                }
            }
            this.isUiUpdating = false;
        }

        /// <summary>
        /// Entering online edit mode with an empty target and no overlay queues InitialOnline
        /// through InvokeHelper.
        /// </summary>
        protected override void OnlineEditTargetChanged()
        {
            base.OnlineEditTargetChanged();
            if (DeviceInfoObject.IsOnlineEditMode)
            {
                if (DeviceInfoObject.OnlineEditTarget == string.Empty)
                {
                    if (this.onlineTextBoxGenerator == null && InvokeHelper.IsSupported)
                    {
                        InvokeHelper.Invoke(_ => { InitialOnline(); }, true);
                    }
                }
            }
        }

        /// <summary>
        /// Folds unfolded text boxes back in once the caret leaves the line of the unfolded box;
        /// only a non-negative box offset is checked.
        /// </summary>
        protected void TextView_CurrentLineChanged(object sender, EventArgs e)
        {
            if (onlineTextBoxGenerator?.HasTextboxFoldOut() == true)
            {
                Int32 offset = onlineTextBoxGenerator.FoldOutTextboxOffset;
                if (offset > -1)
                {
                    Int32 textBoxLineNum = TextEditorView.Document.GetLineByOffset(offset).LineNumber;
                    Int32 currentLineNum = TextEditorView.TextArea.Caret.Line;

                    //如果CurrentLine行數和關閉只有一行的textBox不同時
                    if (textBoxLineNum != currentLineNum)
                    {
                        onlineTextBoxGenerator?.ResetAllFoldingIn();
                    }
                }
            }
        }

        /// <summary>
        /// Any selection change folds every text box back in.
        /// </summary>
        protected void TextArea_SelectionChanged(object sender, EventArgs e)
        {
            onlineTextBoxGenerator?.ResetAllFoldingIn();
        }

        #endregion Online

        #endregion RunTime

        #region OnlineFormat

        private int decimalPlace = defaultDecimalPlace;

        /// <summary>
        /// The stored value is not limited; DecimalPlace_Change applies it to the overlay.
        /// </summary>
        public int DecimalPlace
        {
            get
            {
                return decimalPlace;
            }
            set
            {
                SetProperty(ref decimalPlace, value, () => DecimalPlace, DecimalPlace_Change);
            }
        }

        /// <summary>
        /// Applies the value to the first online generator in the view: 0 to 16 passes through,
        /// anything else, such as -1 or 20, falls back to 3. With no such generator nothing
        /// changes.
        /// </summary>
        private void DecimalPlace_Change()
        {
            OnlineTextBoxElementGenerator onlineGenerator = this.TextEditorView.TextArea.TextView.ElementGenerators.OfType<OnlineTextBoxElementGenerator>().FirstOrDefault();
            if (onlineGenerator != null)
            {
                if (decimalPlace >= 0 && decimalPlace <= 16)
                {
                    onlineGenerator.DecimalPlace = decimalPlace;
                }
                else
                {
                    onlineGenerator.DecimalPlace = defaultDecimalPlace;
                }
            }
        }

        /// <summary>
        /// 設定Register語法包裝類別
        /// </summary>
        public SetRegisterWrappedModel SetRegisterWrappedModel
        {
            get
            {
                // Built once, and only after AddressManager exists; until then the getter returns
                // null. The wrapper gets the manager's validation delegates and the device's
                // write-register adaptor, and takes the editor name current at creation.
                if (this.setRegisterWrappedModel == null)
                {
                    if (this.AddressManager != null)
                    {
                        this.setRegisterWrappedModel = new SetRegisterWrappedModel(new SetRegisterModel(),
                                                                                   this.AddressManager.IsValidUserKeyinVarAddressInCode,
                                                                                   this.AddressManager.ValidateAddressFormat,
                                                                                   DeviceInfoObject?.WriteRegAdaptor);
                        this.setRegisterWrappedModel.Name = GetEditorName();
                    }
                }
                return this.setRegisterWrappedModel;
            }
        }
        #endregion OnlineFormat

        #region IStructTreeAddFunctionLayout
        /// <summary>
        /// 增加Function文字到後台文字中
        /// </summary>
        /// <param name="functionPou"></param>
        /// <returns></returns>
        public bool AddFunctionText(POU functionPou)
        {
            // Returns false only for a null POU; otherwise inserts the call text at the caret and
            // returns true.
            if (functionPou != null)
            {
                this.InsertFunctionTextInCaretOffset(functionPou);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds 'Name( in1 , in2 , out1 )' with ' , ' separators and a space inside each
        /// parenthesis; a function without parameters gives 'Name(  )'. The text goes in at the
        /// caret through a zero-length replace, so no existing text is removed.
        /// </summary>
        private void InsertFunctionTextInCaretOffset(POU functionPou)
        {
            if (functionPou != null)
            {
                var varWorkSheet = functionPou.GetVarWorkSheet()?.VariableWorkSheet;
                var inputParameters = TextEditorUtility.GetInputVariables(varWorkSheet);
                var outputParameters = TextEditorUtility.GetOutputVariables(varWorkSheet);
                StringBuilder functionText = new StringBuilder(functionPou.Name);
                functionText.Append("( ");
                if (inputParameters != null && inputParameters.Any())
                {
                    functionText.Append(string.Join(" , ", inputParameters.Select(x => x.Name).ToArray()) ?? "");
                }

                if (outputParameters != null && outputParameters.Any())
                {
                    if (inputParameters != null && inputParameters.Any())
                    {
                        functionText.Append(" , ");
                    }
                    functionText.Append(string.Join(" , ", outputParameters.Select(x => x.Name).ToArray()) ?? "");
                }
                functionText.Append(" )");

                int offset = this.Caret.Offset;
                //開始插入
                string text = functionText.ToString();
                this.TextEditorView.Document.Replace(offset, 0, text);
            }
        }
        #endregion IStructTreeAddFunctionLayout

        /// <summary>
        /// Hover hints are not offered in this editor; always false.
        /// </summary>
        public override bool TryShowFunctionHint(Point mosuePos)
        {
            return false;
        }

        #region IFindAllReference
        /// <summary>
        /// Delegates the search to the POU; non-POU content gives an empty list.
        /// </summary>
        public override IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<IFindResultInfo> result = new List<IFindResultInfo>();
            if (this.PouOrDut is POU)
            {
                result.AddRange((this.PouOrDut as POU).FindAll(info));
            }
            return result;
        }
        #endregion IFindAllReference

        /// <summary>
        /// Handlers are detached before the base disposal runs.
        /// </summary>
        protected override void OnDispose()
        {
            DetachAllEvents();
            base.OnDispose();
        }

        /// <summary>
        /// Gives text such as 'CViewModel[Main] (...)' with the content id last.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(CViewModel)}[{EditorName}] ({ContentId})";
        }

        ~CViewModel()
        {
        }

        /// <summary>
        /// Disposes the Add Symbol view, raises the dispose notification and clears the variable
        /// table view, then unhooks the handlers this class attached: timer, text, worksheet,
        /// online and debug state, and overlay events. The highlight rules are unsubscribed before
        /// disposal so no later regex change queues a redraw. TextEditorView and TextWorkSheet must
        /// still be non-null here.
        /// </summary>
        private void DetachAllEvents()
        {
            this.addSymbolView?.Dispose();
            RaiseOnDisposeEvent();

            if (this.VariableTableView != null)
                this.VariableTableView = null;

            (this.TextEditorView.TextArea.DefaultInputHandler.MouseSelection as SelectionMouseHandler).TextAreaRightButtonDownEvent -= new Action(OnTextAreaRightButtonDown);

            this.Closed -= CViewModel_Closed;
            this.preCompileTimer.Tick -= TimerTick;
            this.TextChanged -= OnTextChanged;
            this.IsCompletionWindowSHowEvent -= OnChangeCompletionWindowShow;
            TextChanged -= TextEditorView_TextChanged;

            this.TextWorkSheet.PropertyChanged -= CodeWorkSheet_PropertyChanged;

            this.IsOnlineChanged -= BreakPointMainCommandChanged;
            this.IsDebugModeChanged -= BreakPointSubCommandsChanged;

            OnlineTextBoxGenerator_DetachEvent();

            //Variable Table
            PelreLin.DranoVel.VariableTable.VariableTableViewModel vm = (VariableTableView as FrameworkElement)?.DataContext as PelreLin.DranoVel.VariableTable.VariableTableViewModel;
            if (!(vm is null))
            {
                vm.IsExpandedChangedEvent -= SetExpanded;
            }

            //Global var highlight rule collection
            if (this.globalVarWorkSheetHighlightRuleCollection != null)
            {
                this.globalVarWorkSheetHighlightRuleCollection.HighlightingRegexChanged -= this.OnHighlightingRegexChanged;
                this.globalVarWorkSheetHighlightRuleCollection.Dispose();
            }

            //Release the event inside the ApiFunctionHighlightRule
            if (this.apiFunctionHighlightRule != null)
            {
                this.apiFunctionHighlightRule.HighlightingRegexChanged -= this.OnHighlightingRegexChanged;
                this.apiFunctionHighlightRule.Dispose();
            }
        }

        /// <summary>
        /// Holds a completion text, its description and its completion type, all set only through
        /// the constructor.
        /// </summary>
        private class CLangDeltaApi
        {
            public string Text { get; private set; }
            public string Description { get; private set; }
            public CompletionDataType CompletionDataType { get; private set; }

            public CLangDeltaApi(string text, string description, CompletionDataType completionDataType)
            {
                this.Text = text;
                this.Description = description;
                this.CompletionDataType = completionDataType;
            }
        }
        #endregion Extention
    }
}
