/*
 * Part of the view model behind the structured-text editor. It handles diff navigation, the owner
 * of inline ST, whether monitoring and debugging are allowed, the choice of context menu by online
 * mode, the instruction wizard and the lazily built insert commands. Several members read shared
 * base state such as pouOrDut, onLineStatus, deviceInfoObject and programmingProject, so their
 * results follow that state as it changes. Inline ST is set up through IsInlineST and
 * InlineSTOwner, and InlineStOwnerPouGlobalId and IsOwnerPouLibFb derive the owner's identity from
 * them. The instruction wizard exists only after SetInstructionWizard runs with
 * InstructionWizardManager already set; its confirmation then inserts text at the caret.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.TextEditor.Colorizer;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using ICSharpCode.AvalonEdit.CodeCompletion;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.VariableTable;
using System.Windows.Threading;
using PelreLin.DranoVel.Programming.LibraryUI;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;

namespace PelreLin.DranoVel.Programming.TextEditor
{
	public sealed partial class STViewModel : TextEditorVM, IDiff, IPouEditor, IVarEditor, IObserver, IDebugable,
        ISetRegisterable, IToolBoxFunction, IApiToolBoxFunction, IShowToolBox, ILibraryFunction, ICommandRerouter
        , IBatchReplaceRegister, IPreCheck, IFindAllReference
	{
        #region Field       
        private KeyWordManager keyWordManager;
        private IEnumerable<ProgrammingToolboxItem> toolboxItems;
        private ISearchLogic<ICompletionData> searchLogic;
        private IEnumerable<BaseType> targetTypes;
        /// <summary>
        /// ContextMenuCommands returns this menu in monitor or debug mode when the editor is not
        /// debuggable.
        /// </summary>
        private ObservableCollection<ICommandModel> onlineWithoutDebugOptionContextMenu;
        private GlobalVarWorkSheetHighlightRuleCollection globalVarWorkSheetHighlightRuleCollection;
        private ApiFunctionHighlightRule apiFunctionHighlightRule;
        /// <summary>
        /// Exposed read-only through HighSpeedCounterOperator; nothing here assigns it.
        /// </summary>
        private HighSpeedCounterOperator highSpeedCounterOperator;

        /// <summary>
        /// Stays null until SetInstructionWizard creates it, and is never replaced afterwards
        /// because creation is guarded by a null check.
        /// </summary>
        private InstructionWizardView instructionWizard;
        private bool isInlineST;
        /// <summary>
        /// Each int key maps to a display format, a display bit and a list of formats. It is pushed
        /// to onlineTextBoxGenerator only through the OffsetDisplayFormatDic setter, and only when
        /// it has entries.
        /// </summary>
        private Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> offsetDisplayFormatDic;
        #region Command
        /// <summary>
        /// Each command field stays null until its public property is first read, which then builds
        /// and caches the command.
        /// </summary>
        private ICommand insertAssignCmd;
        private ICommand insertIfCmd;
        private ICommand insertRepeatCmd;
        private ICommand insertWhileCmd;
        private ICommand insertForCmd;
        private ICommand insertCaseCmd;
        private ICommand switchFocusCmd;
        private ICommand expandVarTableCmd;
        private CommandViewModel breakpointCommandWithStartDebug;
        private List<ICommandModel> breakpointSubCommandsWithStartDebug;
        private SetDebugModeCommand _startDebugCmd;
        private CommandViewModel _startContinueRunCmd;
        private CommandViewModel _stopContinueRunCmd;
        private CommandViewModel _addBreakpointCmd;
	    private CommandViewModel _nextBreakpointCmd;
        private CommandViewModel _removeBreakpointCmd;
        private CommandViewModel _stepOverCmd;
        private CommandViewModel _stepIntoCmd;
        #endregion
        private DisplayBit defaultDisplayBit;
        private DisplayFormat defaultDisplayFormat;
        private SetRegisterWrappedModel setRegisterWrappedModel;
        #endregion

        #region Property
        #region IDiff interface
        public IDiffEventHandler EventHandlerController { get; set; }
        public List<PelreLin.DranoVel.UIFramework.Modules.Compare.LineInfo> DiffContent { get; set; }
        public DiffSide DiffSide { get; set; }
        /// <summary>
        /// The default of -1 means no target line, and the call then does nothing. Otherwise the
        /// editor takes focus, scrolls to the line and makes it current, so CurrentLineNumber
        /// follows the diff selection.
        /// </summary>
        public void OnNext(int selectLine = -1)
        {
            if (selectLine != -1)
            {
                this.TextEditorView.Focus();
                this.TextEditorView.ScrollToLine(selectLine);
                this.CurrentLineNumber = selectLine;
            }
        }
        /// <summary>
        /// Behaves exactly like OnNext: the diff controller supplies the target line, so the
        /// direction makes no difference here.
        /// </summary>
        public void OnPrevious(int selectLine = -1)
        {
            if (selectLine != -1)
            {
                this.TextEditorView.Focus();
                this.TextEditorView.ScrollToLine(selectLine);
                this.CurrentLineNumber = selectLine;
            }
        }
        /// <summary>
        /// Accepting a diff needs no action in this editor, so the interface member is left empty.
        /// </summary>
        public void OnAcceptDiff() { }
        public void ScrollToVerticalOffset(double offset) => TextEditorView.ScrollToVerticalOffset(offset);
        public void ScrollToHorizontalOffset(double offset) => TextEditorView.ScrollToHorizontalOffset(offset);
        #endregion

        #region IPouEditor interface
        /// <summary>
        /// The setter acts only on a real change. Turning inline mode on disables bookmark toggling
        /// and rebuilds the context menu. Turning it off only clears the flag, so bookmark toggling
        /// stays disabled.
        /// </summary>
        public bool IsInlineST
        {
            get => this.isInlineST;
            set
            {
                if (value != isInlineST)
                {
                    this.isInlineST = value;
                    if (isInlineST)
                    {
                        this.TextEditorView.TextArea.TextView.CanToggleBookmark = false;
                        this.InitContextMenu();
                    }
                }
            }
        }
        /// <summary>
        /// 用於內嵌 ST，紀錄是否要找下一個按鈕
        /// </summary>
        public bool InlineSTFindNext { get; set; }
        /// <summary>
        /// 用於內嵌 ST，紀錄 編輯器距父節點的物件
        /// </summary>
        public object InlineSTOwner { get; set; }
        /// <summary>
        /// A POU owner yields its own GlobalId. An FbInstance owner yields its FbPou's GlobalId, or
        /// Guid.Empty when FbPou is null. A null owner or any other type yields null, so callers
        /// can tell "no owner" apart from "owner without a POU".
        /// </summary>
        public Guid? InlineStOwnerPouGlobalId
        {
            get
            {
                if (this.InlineSTOwner != null)
                {
                    if (this.InlineSTOwner is POU)
                    {
                        return (this.InlineSTOwner as POU).GlobalId;
                    }
                    else if (this.InlineSTOwner is FbInstance)
                    {
                        return (this.InlineSTOwner as FbInstance).FbPou?.GlobalId ?? Guid.Empty;
                    }
                }
                return null;
            }
        }

        public void CancelIntelliSenseContent() => this.CloseIntelliSenseWindowIfOpen();

        /// <summary>
        /// True only when the owner id resolves in the project to a FUNCTION_BLOCK POU whose
        /// NameSpace is not blank. Guid.Empty still passes the pattern match, so the project lookup
        /// decides that case.
        /// </summary>
        public override bool IsOwnerPouLibFb()
        {
            bool isLibFb = false;
            POU ownerPou;
            if (this.InlineStOwnerPouGlobalId is Guid globalId && this.ProgrammingProject.TryGetPouByGlobalId(globalId, out ownerPou))
            {
                isLibFb = ownerPou != null && ownerPou.PouType == PouType.FUNCTION_BLOCK && !string.IsNullOrWhiteSpace(ownerPou.NameSpace);
            }
            return isLibFb;
        }
        public bool CanShowNamespaceIntelliSense { get; set; }
        public Guid GlobalId { get; set; }
        public string POUName { get; set; }
        public string FBInstancePrefix { get; set; }
        /// <summary>
        /// For a FUNCTION body, the result depends on the inline owner: for example, a function
        /// edited inside a FUNCTION_BLOCK POU owner with IsFBInstance false gives true. Any other
        /// POU gives true only if it is itself a FUNCTION_BLOCK and not an instance. A null or
        /// non-POU pouOrDut gives false.
        /// </summary>
        public bool IsFbDef => (this.pouOrDut as POU)?.PouType == PouType.FUNCTION 
            ? this.InlineSTOwner is POU && (this.InlineSTOwner as POU).PouType == PouType.FUNCTION_BLOCK && !this.IsFBInstance 
            : (this.pouOrDut as POU)?.PouType == PouType.FUNCTION_BLOCK && !this.IsFBInstance;
        public FbInstance FbInstance { get; set; }
        public bool IsTransition { get; set; }
        public bool IsAction { get; set; }
		#endregion

		#region IDebugable
		public double ToolBarHeight 
        {
            get => base.GetProperty(() => ToolBarHeight);
            set => base.SetProperty(() => ToolBarHeight, value);
        }
        /// <summary>
        /// Always true, so the debug-menu choice in ContextMenuCommands depends only on
        /// IsEditorDebugable.
        /// </summary>
        public bool ShowDebugToolbar => true;
        public bool SHowOnlineEditToolbar => !this.IsFBInstance;
        /// <summary>
        /// The section name is "ACTION" when IsAction is set, even if IsTransition is also set,
        /// then "TRANSITION", otherwise a single space. A non-POU pouOrDut is never monitorable.
        /// </summary>
        public bool IsEditorMonitorable
        {
            get
            {
                if (this.pouOrDut is POU)
                {
                    POU pou = this.pouOrDut as POU;
                    string sectionName = " ";
                    if (IsAction)
                        sectionName = "ACTION";
                    else if (IsTransition)
                        sectionName = "TRANSITION";
                    return LanguageEditorUtility.IsEditorMonitorable(this.programmingProject, pou, IsFBInstance, ContentName, sectionName);
                }
                return false;
            }
        }
        /// <summary>
        /// Uses the same section-name rule as IsEditorMonitorable, but the utility call does not
        /// take IsFBInstance.
        /// </summary>
        public bool IsEditorDebugable
        {
            get
            {
                if (this.pouOrDut is POU)
                {
                    POU pou = this.pouOrDut as POU;
                    string sectionName = " ";
                    if (IsAction)
                        sectionName = "ACTION";
                    else if (IsTransition)
                        sectionName = "TRANSITION";
                    return LanguageEditorUtility.IsEditorDebugable(this.programmingProject, pou, ContentName,sectionName);
                }
                return false;
            }
        }
        #endregion

        #region IVarEditor interface
        public TextWorkSheet TextWorkSheet { get; set; }
        public VarWorkSheet VarWorkSheet => this.LocalVarWorkSheet;
        /// <summary>
        /// Built once on first read and cached in filterButtonVisibility. Later changes to
        /// IsTransition or CanShowNamespaceIntelliSense have no effect until that field is cleared.
        /// The transition variant differs only in passing false for the sixth and seventh flags.
        /// </summary>
        public override FilterButtonVisibility FilterButtonVisibility
        {
            get
            {
                if (this.filterButtonVisibility == null)
                {
                    if (IsTransition)
                    {
                        this.filterButtonVisibility = new FilterButtonVisibility(CanShowNamespaceIntelliSense, true, false, true, true, false, false, false, true, false);
                    }
                    else
                    {
                        this.filterButtonVisibility = new FilterButtonVisibility(CanShowNamespaceIntelliSense, true, false, true, true, true, true, false, true, false);
                    }
                }
                return this.filterButtonVisibility;
            }
        }

        public Predicate<string> CheckLocalVariableNameDuplicated { get; set; }
        #endregion

        #region ContextMenu
        /// <summary>
        /// Checks run in order. A library FB POU on the POWER firmware platform gets the read-only
        /// menu in every mode. Monitor and debug modes fall back to the no-debug menu when
        /// debugging is unavailable. Offline returns null when the device cannot edit, and any
        /// unlisted mode gets the offline menu. A missing deviceInfoObject passes empty strings to
        /// GetFwPlatform and counts as editable offline.
        /// </summary>
        public override ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                if (DeviceOption.GetFwPlatform(this.deviceInfoObject?.ProductType ?? "", this.deviceInfoObject?.ProductSeries ?? "") == DeviceOption.E_FW_PLATFORM.POWER
                    && LanguageEditorUtility.IsLibFbPou(this.pouOrDut as POU))
                {
                    return readOnlyContextMenu;
                }
                else if (this.onLineStatus == ONLINE_MODE.MONITOR)
                {
                    return IsEditorDebugable && ShowDebugToolbar
                        ? onlineMonitorContextMenu : onlineWithoutDebugOptionContextMenu;
                }
                else if (this.onLineStatus == ONLINE_MODE.DEBUG)
                {
                    return IsEditorDebugable && ShowDebugToolbar
                        ? onlineDebugContextMenu : onlineWithoutDebugOptionContextMenu;
                }
                else if (this.onLineStatus == ONLINE_MODE.EDIT)
                {
                    return onlineEditContextMenu;
                }
                else if (this.onLineStatus == ONLINE_MODE.OFFLINE)
                {
                    return (this.deviceInfoObject?.CanNotEdit ?? false) ? null : offlineContextMenu;
                }
                else
                {
                    return offlineContextMenu;
                }
            }
        }
        #endregion

        #region IToolBoxFunction, IApiToolBoxFunction
        /// <summary>
        /// The setter passes IsExpandedChanged to SetProperty, which forwards the current value to
        /// IsExpandedChangedEvent subscribers.
        /// </summary>
        public bool IsExpanded
        {
            get => base.GetProperty(() => IsExpanded);
            set => base.SetProperty(() => IsExpanded, value, IsExpandedChanged);
        }
        public event Action<bool> IsExpandedChangedEvent;
        private void IsExpandedChanged() => IsExpandedChangedEvent?.Invoke(IsExpanded);
        private void SetExpanded(bool value) => IsExpanded = value;
        #endregion

        #region IApiToolBoxFunction
        public HighSpeedCounterOperator HighSpeedCounterOperator => highSpeedCounterOperator;
        #endregion

        #region invoke instructionWizard
        public InstructionWizardManager InstructionWizardManager { get; set; }

        public bool InvokeInstructionWizardEnabled { get; private set; }

        public InstructionWizardView InstructionWizard => instructionWizard;

        /// <summary>
        /// Does nothing once the wizard exists or while InstructionWizardManager is null. For a
        /// POU, the pin-info and FB-instance search logic are scoped to that POU's GlobalId.
        /// Confirmed is subscribed only at creation, so the handler is never attached twice.
        /// </summary>
        private void SetInstructionWizard()
        {
            if (this.instructionWizard is null && this.InstructionWizardManager != null)
            {
                this.instructionWizard = new InstructionWizardView(InstructionWizardManager, programmingLanguage: ProgrammingLanguage.ST);
                if(this.pouOrDut != null && this.pouOrDut is POU pou)
                {
                    StructTextSearchLogic pouSearchLogic = new StructTextSearchLogic(intelliSenseFunction, pou.GlobalId);
                    this.instructionWizard.SetPinInfoSearchLogic(pouSearchLogic);
                    FunctionBlockInstanceSearchLogic fbInstanceSearchLogic = new FunctionBlockInstanceSearchLogic(this.intelliSenseFunction, pou.GlobalId);
                    this.instructionWizard.SetFbInstanceSearchLogic(fbInstanceSearchLogic);
                    this.instructionWizard.POU = pou;
                }
                this.instructionWizard.Confirmed += this.OninstructionWizardConfirmed;
            }
        }

        /// <summary>
        /// Rejects everything in transitions. If the text contains "//" and a token is wrapped in
        /// braces, the FB type is the text before the first "(" and the instance name is that token
        /// without braces. For example, "MyFb(x); //{inst1}" gives fbType "MyFb" and fbInstance
        /// "inst1", and "MyFb(x); " is inserted.
        /// </summary>
        private void OninstructionWizardConfirmed(string outputText)
        {
            // 0. check is in transition, api, Fb is disallow
            var tmpStringArray = System.Text.RegularExpressions.Regex.Split(outputText, @"\s+");

            var isContainFbInstance = false;
            var fbType = "";
            var fbInstance = "";
            if (this.IsTransition)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION")
                                    , UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK
                                    , MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }

            // offline,遇到結果是有FBInstance,處理需要自動ADD symbol

            if (outputText.Contains("//"))
            {
                isContainFbInstance = true;
                var strFBIName = tmpStringArray.FirstOrDefault(x => x.Contains("{") && x.Contains("}"));
                if(strFBIName != null)
                {
                    fbType = outputText.Substring(0, outputText.IndexOf("("));
                    fbInstance = strFBIName.Replace("{", "").Replace("}", "");
                    // Cuts at the first "//", where the trailing comment starts.
                    outputText = outputText.Remove(outputText.IndexOf("//", StringComparison.Ordinal));
                }
            }

            // The check uses the first whitespace-split token of the untrimmed output. Leading
            // whitespace would make that token an empty string.
            if (ApiCategoryManager.Instance.IsFbOnlyApi(tmpStringArray[0]) && this.IsFbDef == false)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ONLY_ALLOW_ADD_API_IN_FB")
                                    , UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK
                                    , MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }

            // Replacing zero characters at the caret inserts the text without overwriting any
            // selection or existing code.
            var carPos = this.Caret.Offset;
            this.TextEditorView.Document.Replace(carPos, 0, outputText);

            // The symbol is declared only after the call text is inserted, so a rejected insertion
            // never adds a variable.
            if(isContainFbInstance)
            {
                this.AddSymbolExecute(fbType, fbInstance);
            }
        }

        #endregion
        
        #region caretPosition
        /// <summary>
        /// Auto Test Code Content Caret Position Visibility
        /// </summary>
        public Visibility CanShowCaretPosition
        {
            get
            {
                string _TmpStr;
                // Visible only when an auto-test token is found. The token text itself is ignored.
                if (FileUtility.HasAutoTestToken(out _TmpStr))
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        public string CaretPosition
        {
            get => base.GetProperty(() => CaretPosition);
            set => base.SetProperty(() => CaretPosition, value);
        }
        #endregion

        #region DisplayFormat
        /// <summary>
        /// The setter skips the same reference. It stores null or an empty dictionary without
        /// reloading, and reloads the online text boxes only when the new dictionary has keys.
        /// </summary>
        public Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> OffsetDisplayFormatDic
        {
            get => this.offsetDisplayFormatDic;
            set
            {
                if (offsetDisplayFormatDic != value)
                {
                    offsetDisplayFormatDic = value;
                    if (offsetDisplayFormatDic?.Keys?.Any() == true)
                    {
                        this.onlineTextBoxGenerator?.ReloadDisplayFormat(offsetDisplayFormatDic);
                    }
                }
            }
        }
        /// <summary>
        /// Writes the field directly, bypassing the setter, so saving never triggers a reload. The
        /// result is null when no onlineTextBoxGenerator exists.
        /// </summary>
        public void SaveOffsetDisplayFormatDic() =>
            this.offsetDisplayFormatDic = this.onlineTextBoxGenerator?.SaveOffsetDisplayFormatDic();
        #endregion

        /// <summary>
        /// Raised for other panes to handle; subscribers attach here, and nothing in this part
        /// raises these events.
        /// </summary>
        public event Action<ISetRegisterModel> SetRegisterPaneEvent;
        public event EventHandler OnTextEditorFocusEvent;
        public event EventHandler OnVariableTableFocusEvent;
        public event EventHandler OnIsVariableTableShowChangedEvent;
        public event EventHandler OnZoomToolbarEnabledEvent;
        public event EventHandler OnZoomToolbarDisabledEvent;
        public event Action<POU> GoToPouDefinitionEvent;
        public event Action<DataType> GoToDutDefinitionEvent;
        public event Action HideVariableTableEvent;
        public event Action HideCommonFunctionsEvent;
        public event Action<IFindReplaceInfo> FindAllReferenceEvent;
        #endregion

        #region ICommand

        /// <summary>
        /// Each insert command is created on the first get through DelegateCommandFactory and the
        /// same instance is returned afterwards.
        /// </summary>
        public ICommand InsertAssignCmd =>
            insertAssignCmd ?? (insertAssignCmd = DelegateCommandFactory.Create(OnInsertAssign));

        public ICommand InsertIfCmd =>
            insertIfCmd ?? (insertIfCmd = DelegateCommandFactory.Create(OnInsertIf));

        public ICommand InsertRepeatCmd =>
            insertRepeatCmd ?? (insertRepeatCmd = DelegateCommandFactory.Create(OnInsertRepeat));

        public ICommand InsertWhileCmd =>
            insertWhileCmd ?? (insertWhileCmd = DelegateCommandFactory.Create(OnInsertWhile));

        public ICommand InsertForCmd =>
            insertForCmd ?? (insertForCmd = DelegateCommandFactory.Create(OnInsertFor));

        public ICommand InsertCaseCmd =>
            insertCaseCmd ?? (insertCaseCmd = DelegateCommandFactory.Create(OnInsertCase));

        /// <summary>
        /// Uses the same lazy caching as the insert commands; OnSwitchFocus handles moving focus
        /// between the editor and the variable table.
        /// </summary>
        public ICommand SwitchFocusCmd =>
            switchFocusCmd ?? (switchFocusCmd = DelegateCommandFactory.Create(OnSwitchFocus));

        public ICommand ExpandVarTableCmd =>
            expandVarTableCmd ?? (expandVarTableCmd = DelegateCommandFactory.Create(OnExpandVarTable));
        #endregion
    }
}
