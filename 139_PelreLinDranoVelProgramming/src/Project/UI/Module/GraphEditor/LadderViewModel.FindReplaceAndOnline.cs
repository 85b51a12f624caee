/*
 * Routes editor commands and find/replace requests for a ladder document panel to whichever part
 * has focus: the variable table, the ladder editor or its inline ST editor. The views are reached
 * through the DataContext of VariableTableView, LadderEditorView and InlineSTView, and FocusView
 * decides which one a request goes to. It also holds the online and debug state: IsOnline raises
 * an event on change, and debug actions are exposed as events for subscribers to handle. Forced
 * bit values are written through the device's communication manager. Trace-into requests for
 * function blocks and functions are passed on only after the target POU is found not to be forever
 * locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System.Windows.Threading;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.UI.Utility.Converter;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    #region Class LadderViewModel

    ///////////////////////////////////////////////////////////
    // 
    /// <summary>
    /// Class <c>LadderViewModel</c> is the entry of LaderEditor.
    /// </summary>
    /// 
    ///////////////////////////////////////////////////////////
    public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox,
        PelreLin.DranoVel.Programming.Library.LibraryManager.ILibraryFunction, IDisposable, IPouEditor, IVarEditor, IPreCheck, ICommandRerouter, IBookmarkBase,
        IFindReplace, IBatchReplaceRegister, IFindAllReference,
        PelreLin.DranoVel.Communication.MonitorAdaptor.IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction
    {
        #region Methods

        /// <summary>
        /// Get HandleCommand
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Stays null when no branch below matches, so a caller gets null to mean that this
            // panel has no handler for the command.
            ICommandHandler commandHandler = null;
            // When the variable table has focus, it handles every command itself; the result is
            // null if its DataContext is not a VariableTableViewModel.
            if (FocusView != null && FocusView.Equals(VariableTableView))
            {
                commandHandler = (this.VariableTableView as UserControl)?.DataContext is VariableTableViewModel variableTableViewModel ? variableTableViewModel.GetCommandHandler(command) : null;

            }
            else if (FocusView != null && FocusView.Equals(LadderEditorView))
            {
                // Resolved from the ladder editor view's DataContext; null if the view is missing
                // or bound to another type.
                var ladderEditVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
                if (ladderEditVM != null)
                {
                    // An active inline ST editor owns the command entirely, and the early return
                    // skips the bookmark branches and the OnlineEditStartCommand override below.
                    if (ladderEditVM.IsShowActiveInlineEditor() && InlineSTView != null)
                    {
                        commandHandler = (this.InlineSTView as STView).GetCommandHandler(command);
                        return commandHandler;
                    }
                    // BookIndex is one-based and is stored before the bookmark handlers below read
                    // it, e.g. CurrentNetworkIndex() returning 4 gives BookIndex 5.
                    this.BookIndex = ladderEditVM.CurrentNetworkIndex() + 1;
                    // Default handler from the ladder editor; the type checks that follow replace
                    // it for specific command types.
                    commandHandler = ladderEditVM?.GetCommandHandler(command);
                }
                // Adding a variable is always sent to the variable table, even while the ladder
                // editor has focus.
                if (command is AddVariableCommand)
                {
                    commandHandler = (this.VariableTableView as UserControl)?.DataContext is VariableTableViewModel variableTableViewModel ? variableTableViewModel.GetCommandHandler(command) : null;

                }
                else if (command is BookmarkToggleCommand)
                {
                    // Toggling is enabled only when at least one network exists and bookmarks are
                    // shown.
                    commandHandler = new BookmarkToggleCommandHandler(ladderEditVM.IsNetworkExist() && ladderEditVM.IsShowBookmarks(), this);
                }
                else if (command is BookmarkDisableCommand)
                {
                    commandHandler = new BookmarkDisableCommandHandler(ladderEditVM.IsNetworkExist() && ladderEditVM.IsShowBookmarks(), this);
                }
                else if (command is BookmarkEnableCommand)
                {
                    ladderEditVM.IsNetworkExist();
                    // The enable handler is built with true regardless of the ladder editor's
                    // state.
                    commandHandler = new BookmarkShowHideCommandHandler(true, this);
                }
                else if (command is BookmarkPreviousCommand)
                {
                    // Navigation is enabled only with a network, at least one bookmark child and
                    // bookmarks shown; if BookMarkParent or ChildItems is null, the lifted
                    // comparison null > 0 is false and newValue becomes false.
                    bool newValue = ladderEditVM.IsNetworkExist() && BookMarkParent?.ChildItems?.Count() > 0 ?
                        ladderEditVM.IsShowBookmarks() : false;
                    commandHandler = new BookmarkPreviousCommandHandler(this.BookIndex, newValue, this);
                }
                else if (command is BookmarkNextCommand)
                {
                    bool newValue = ladderEditVM.IsNetworkExist() && BookMarkParent?.ChildItems?.Count() > 0 ?
                        ladderEditVM.IsShowBookmarks() : false;
                    commandHandler = new BookmarkNextCommandHandler(this.BookIndex, newValue, this);
                }
                else if (command is BookmarksClearAllCommand)
                {
                    bool newValue = ladderEditVM.IsNetworkExist() && BookMarkParent?.ChildItems?.Count() > 0 ?
                        ladderEditVM.IsShowBookmarks() : false;
                    commandHandler = new BookmarksClearAllCommandHandler(this.BookIndex, newValue, this);
                }
                else if (command is BookmarkPreviousInDocCommand)
                {

                    // Same enable rule as the other bookmark navigation commands, applied to the
                    // in-document variant.
                    bool newValue = ladderEditVM.IsNetworkExist() && BookMarkParent?.ChildItems?.Count() > 0 ?
                        ladderEditVM.IsShowBookmarks() : false;
                    commandHandler = new BookmarkPreviousInDocCommandHandler(this.BookIndex, newValue, this);
                }
                else if (command is BookmarkNextInDocCommand)
                {
                    bool newValue = ladderEditVM.IsNetworkExist() && BookMarkParent?.ChildItems?.Count() > 0 ?
                        ladderEditVM.IsShowBookmarks() : false;
                    commandHandler = new BookmarkNextInDocCommandHandler(this.BookIndex, newValue, this);

                }
                else if (command is PelreLin.DranoVel.Programming.UI.Utility.Command.InstructionWizardCommand)
                {
                    // The instruction wizard handler does not depend on bookmark or network state.
                    commandHandler = new InstructionWizardCommandHandler(this);
                }
                else if (command is BookmarksClearAllInDocCommand)
                {
                    bool newValue = ladderEditVM.IsNetworkExist() && BookMarkParent?.ChildItems?.Count() > 0 ?
                        ladderEditVM.IsShowBookmarks() : false;
                    commandHandler = new BookmarksClearInDocCommandHandler(this.BookIndex, newValue, this);
                }
            }

            // Checked whatever view has focus, so it overrides any handler chosen above; the
            // handler gets a null online-edit function when the ladder editor's DataContext is not
            // a LadderEditorVM.
            if (command is OnlineEditStartCommand)
            {
                commandHandler = new OnlineEditStartCommandHandler((this.LadderEditorView as UserControl)?.DataContext is LadderEditorVM ladderEditorVM ? ladderEditorVM.LdOnlineEditFunction : null);
            }

            return commandHandler;
        }



        public event Action<IFindReplaceInfo> FindAllReferenceEvent;

        /// <summary>
        /// Batch Replace
        /// </summary>
        /// <param name="info"> IFindReplaceInfo</param>
        /// <param name="batchList"> IBatch List</param>
        /// <returns></returns>
        public IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList)
        {
            // An empty list, never null, is returned for a null or empty batch list.
            List<IFindResultInfo> listResult = new List<IFindResultInfo>();
            // ToList materializes the whole sequence only to count it.
            if (batchList == null || batchList.ToList().Count == 0)
            {
                return listResult;
            }
            IEnumerable<IFindResultInfo> replaceList;

            // Local and Global
            replaceList = (((this.VariableTableView as UserControl)?.DataContext) as VariableTableViewModel).BatchReplaceAll(info, batchList);
            if (replaceList != null && replaceList.Any())
            {
                listResult.AddRange(replaceList);
            }

            // Ladder Network
            replaceList = ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).ReplaceAll(info);

            if (replaceList != null && replaceList.Any())
            {
                listResult.AddRange(replaceList);
            }
            return listResult;
        }





        #region  IFindReplace

        /// <summary>
        /// Resolves this document's globalId in order as a POU, a transition, then an action; the
        /// first match is searched and the rest are not tried.
        /// </summary>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            var result = new List<IFindResultInfo>();
            POU pou = null;
            Transition transition = null;
            SfcAction action = null;

            // If pouManager is null, ?? false turns each test false and the empty list is
            // returned.
            if (this.pouManager?.TryGetPouByGlobalId(globalId, out pou) ?? false)
            {
                // Local variable info is refreshed from the owning POU before searching; for a
                // transition or action that is its Owner.
                this.project?.UpdateLocalVarInfos(info, pou);
                result.AddRange(pou.FindAll(info));
            }
            else if (this.pouManager?.TryGetTransitionPouByGlobalId(globalId, out transition) ?? false)
            {
                this.project?.UpdateLocalVarInfos(info, transition.Owner);
                result.AddRange(transition.FindAll(info));
            }
            else if (this.pouManager?.TryGetActionPouByGlobalId(globalId, out action) ?? false)
            {
                this.project?.UpdateLocalVarInfos(info, action.Owner);
                result.AddRange(action.FindAll(info));
            }

            return result;
        }

        public bool FindNext(IFindReplaceInfo info)
        {
            // Empty search text returns false without touching any view.
            if (string.IsNullOrEmpty(info.FindEditorValue))
                return false;
            bool findResult = false;

            // Only variable table focus goes to the table; any other focus, including none,
            // searches the ladder editor.
            if (FocusView != null && FocusView.Equals(VariableTableView))
            {
                findResult = ((VariableTableView as UserControl)?.DataContext as VariableTableViewModel).FindNext(info);
            }
            else
            {
                var ladderEditVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
                // The panel is activated before the search, and a loading indicator is shown for
                // the duration of the ladder search.
                this.Activate();
                UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.START, "BOP_Loading"));
                findResult = ladderEditVM.FindNext(info);
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }
            return findResult;
        }

        public bool Replace(IFindReplaceInfo info)
        {
            // Replacing instruction names in the current document is refused with a message; this
            // check comes before the empty-text check, so the message shows even when the search
            // text is empty.
            if (info.SearchDocumentMode == SearchDocumentMode.CurrentDocument && info.ProgrammingLookAtMode == ProgrammingLookAtMode.InstructionName)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CurrnetDocumentCannotReplaceInstruction"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"),
                    MessageBoxImage.Information);
                return false;
            }

            if (string.IsNullOrEmpty(info.FindEditorValue))
                return false;
            bool result = false;

            if (FocusView != null && FocusView.Equals(VariableTableView))
            {
                result = ((VariableTableView as UserControl)?.DataContext as VariableTableViewModel).Replace(info);
            }
            else
            {
                var ladderEditVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
                this.Activate();
                UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.START, "BOP_Loading"));

                result = ladderEditVM.Replace(info);
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }
            return result;
        }

        /// <summary>
        /// Returns null, not an empty list, when refused or when the search text is empty. Unlike
        /// Replace, it replaces in both the ladder editor and the variable table regardless of
        /// focus.
        /// </summary>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            if (info.SearchDocumentMode == SearchDocumentMode.CurrentDocument && info.ProgrammingLookAtMode == ProgrammingLookAtMode.InstructionName)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CurrnetDocumentCannotReplaceInstruction"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"),
                    MessageBoxImage.Information);
                return null;
            }
            if (string.IsNullOrEmpty(info.FindEditorValue))
                return null;
            // The loading indicator starts only after the early returns, so those paths never
            // leave it running.
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.START, "BOP_Loading"));
            List<IFindResultInfo> result = new List<IFindResultInfo>();
            IEnumerable<IFindResultInfo> ladderResult = null;
            IEnumerable<IFindResultInfo> varTableResult = null;
            var ladderEditVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            if (ladderEditVM != null)
                ladderResult = ladderEditVM.ReplaceAll(info);
            var varTableViewModel = (this.VariableTableView as UserControl)?.DataContext as VariableTableViewModel;
            if (varTableViewModel != null)
                varTableResult = varTableViewModel.ReplaceAll(info);
            // AddRange throws on a null collection, so a missing view model or a null result is
            // skipped here.
            if (varTableResult != null)
                result.AddRange(varTableResult);
            if (ladderResult != null)
                result.AddRange(ladderResult);
            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            return result;
        }
        #endregion  IFindReplace


        #region online
        public event EventHandler IsOnlineChanged;

        /// <summary>
        /// Reports the number of subscribers through GetInvocationList, and 0 when the delegate is
        /// null; the other event count properties below follow the same rule.
        /// </summary>
        public int IsOnlineChangedEventCount
        {
            get
            {
                return this.IsOnlineChanged == null ? 0 : IsOnlineChanged.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Event SetRegisterPaneEvent Handler
        /// </summary>
        public event Action<ISetRegisterModel> SetRegisterPaneEvent;

        public int SetRegisterPaneEventCount
        {
            get
            {
                return this.SetRegisterPaneEvent == null ? 0 : SetRegisterPaneEvent.GetInvocationList().Length;
            }
        }

        public event TraceIntoFBInstancebyPathHandler OnTraceIntoFBInstancebyPathEvent;

        public int TraceIntoFBInstancebyPathEventCount
        {
            get
            {
                return this.OnTraceIntoFBInstancebyPathEvent == null ? 0 : OnTraceIntoFBInstancebyPathEvent.GetInvocationList().Length;
            }
        }

        public event TraceIntoFBHandler OnTraceIntoFBEvent;

        public int TraceIntoFBEventCount
        {
            get
            {
                return this.OnTraceIntoFBEvent == null ? 0 : OnTraceIntoFBEvent.GetInvocationList().Length;
            }
        }

        public event TraceIntoFnHandler OnTraceIntoFnEvent;

        public int TraceIntoFnEventCount
        {
            get
            {
                return this.OnTraceIntoFnEvent == null ? 0 : OnTraceIntoFnEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Assigns only when the reference differs and raises no notification.
        /// </summary>
        public Dictionary<string, List<IObject>> MonitorDeviceList
        {
            get { return monitorDeviceList; }
            set
            {
                if (monitorDeviceList != value)
                {
                    monitorDeviceList = value;
                }
            }
        }
        /// <summary>
        /// Setting the current value does nothing; a real change raises IsOnlineChanged with
        /// EventArgs.Empty after the field is updated.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return isOnline;
            }
            set
            {
                if (value != isOnline)
                {
                    isOnline = value;
                    IsOnlineChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Plain auto-properties; changing them raises no event.
        /// </summary>
        public bool IsDebugMode { get; set; }

        public bool IsOnlineEditMode { get; set; }

        public bool IsContinueRun { get; set; }

        public bool IsRun { get; set; }

        public PelreLin.DranoVel.Programming.Address.AddressManager AddressManager { get; set; }

        /// <summary>
        /// OnlineEvent Handler
        /// </summary>
        public event Action StartDebugEvent;
        public event Action StopDebugEvent;
        public event Action StartContinueRunEvent;
        public event Action StopContinueRunEvent;
        public event Action ClearAllBreakPointEvent;
        public event Action NextBreakPointEvent;
        public event Action<ProgramLocation> AddBreakPointEvent;
        public event Action<ProgramLocation> DeleteBreakPointEvent;
        public event Action StepIntoBreakPointEvent;
        public event Action StepOverBreakPointEvent;
        public event Action StepOutBreakPointEvent;
        public event Action GoToCurrentStepEvent;
        public event Action ReloadBreakPointEvent;

        /// <summary>
        /// Online module
        /// </summary>
        public DeviceInfoObject DeviceInfoObject
        {
            get { return deviceInfoObject; }
            // A new non-null object is stored and its PropertyChanged is subscribed; setting null
            // unsubscribes from the held object and clears it, and setting the same object again
            // changes nothing.
            set
            {
                if (deviceInfoObject != value && value != null)
                {
                    deviceInfoObject = value;
                    deviceInfoObject.PropertyChanged += DeviceInfoObject_PropertyChanged;
                }
                else if (deviceInfoObject != null && value == null)
                {
                    deviceInfoObject.PropertyChanged -= DeviceInfoObject_PropertyChanged;
                    deviceInfoObject = null;
                }
            }
        }

        public void Update()
        {
            // Monitor values are refreshed only while the panel is on screen, no UI update is in
            // progress and a device object is set.
            if (!IsShowOnScreen)
            {
                return;
            }
            //Refresh Runtime Data
            if (!isUIUpdating && deviceInfoObject != null)
            {
                UpdateMonitorValue();
            }
        }

        /// <summary>
        /// Sends one force-bit request for the address with RegisterCommand 65535; the
        /// null-conditional makes the whole call chain a no-op when no device object is set.
        /// </summary>
        private void UnLockExecute(string address)
        {
            List<RegisterDataInfo> itemList = new List<RegisterDataInfo>();
            RegisterDataInfo item = new RegisterDataInfo();
            item.RegisterName = address;
            item.RegisterCommand = 65535;
            itemList.Add(item);
            deviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeForceSetResetBit(itemList);
        }

        private void LockExecute(string address, bool state)
        {
            List<RegisterDataInfo> itemList = new List<RegisterDataInfo>();
            RegisterDataInfo item = new RegisterDataInfo();
            item.RegisterName = address;
            // The lock request carries RegisterCommand 1 when state is true and 0 when false, for
            // a single address.
            if (state)
            {
                item.RegisterCommand = 1;
            }
            else
            {
                item.RegisterCommand = 0;
            }
            itemList.Add(item);
            deviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeForceSetResetBit(itemList);
        }

        private void UnLockAllExecute()
        {
            // Releases every forced bit on the device in one call; nothing is sent when no device
            // object is set.
            deviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeReleaseAllForceBitValue();
        }

        /// <summary>
        /// False when the lookup event has no subscriber (?? false) or the lookup fails; true only
        /// for a found POU with ExternalImplement set.
        /// </summary>
        private bool IsFbExternalImplementation(string FBname)
        {
            bool isLock = false;
            POU localFBPou = null;
            if (OnGraphicLangTryGetFbPouByNameEvent?.Invoke(FBname, out localFBPou) ?? false)
            {
                if (localFBPou.ExternalImplement)
                {
                    isLock = true;
                }
            }
            return isLock;
        }

        /// <summary>
        /// Same lookup as the external-implementation check, testing ForeverLock instead.
        /// </summary>
        private bool IsFbForeverLock(string FBname)
        {
            bool isLock = false;
            POU localFBPou = null;
            if (OnGraphicLangTryGetFbPouByNameEvent?.Invoke(FBname, out localFBPou) ?? false)
            {
                if (localFBPou.ForeverLock)
                {
                    isLock = true;
                }
            }
            return isLock;
        }

        /// <summary>
        /// Uses the function lookup event rather than the function block one; false when there is
        /// no subscriber or no match.
        /// </summary>
        private bool IsFnForeverLock(string FNname)
        {
            bool isLock = false;
            POU localFbPou = null;
            if (OnGraphicLangTryGetFunctionPouByNameEvent?.Invoke(FNname, out localFbPou) ?? false)
            {
                if (localFbPou.ForeverLock)
                {
                    isLock = true;
                }
            }
            return isLock;
        }
        #endregion
        #region  Method
        #region  Debug Method

        public void ReloadBreakPoint()
        {
            // Only acts in BREAK mode; all breakpoints are cleared before the reload event so
            // subscribers re-add into an empty set.
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.BREAK)
            {
                ClearAllBreakPoint();
                ReloadBreakPointEvent?.Invoke();
            }
        }

        //Trace Into FB
        private void OnTraceIntoFBInstancebyPathHandler(string FBInstancePrefixPath, string FBname, string FBinstanceName)
        {

            // Nothing is traced unless the name-based trace event has a subscriber, even for the
            // path-based route below.
            if (OnTraceIntoFBEvent != null)
            {
                // In DEBUG_CONTINUE mode the trace falls back to the name-based route, which still
                // checks ForeverLock, and stops there.
                if (OnlineMode == ProgrammingDef.ONLINE_MODE.DEBUG_CONTINUE)
                {
                    OnTraceIntoFBHandler(FBname);
                    return;
                }
                if (this.OnTraceIntoFBInstancebyPathEvent == null)
                {
                    return;
                }
                // The instance is looked up in the local worksheet first. If found, a PROGRAM
                // passes FBInstancePrefix as the prefix, a FUNCTION_BLOCK passes its POUName, and
                // other POU types raise nothing. The variable's data type text is passed as the FB
                // type name.
                Variable item = TryGetVarInLocal(localVarWorkSheet, FBinstanceName);

                if (item != null)
                {
                    if (POUType == PouType.PROGRAM)
                        OnTraceIntoFBInstancebyPathEvent?.Invoke(FBInstancePrefix, item.DataType.ToString(), FBinstanceName);
                    else if (POUType == PouType.FUNCTION_BLOCK)//if current is FB, the Prefix = programname.ladderdiagram1.FBname.
                        OnTraceIntoFBInstancebyPathEvent?.Invoke(this.POUName, item.DataType.ToString(), FBinstanceName);
                }
                else
                {
                    // If the instance is not local, a global variable is tried, and its worksheet
                    // name is used as the path prefix.
                    item = OnTryGetVarInGlobal(FBinstanceName);
                    if (item != null)
                    {
                        OnTraceIntoFBInstancebyPathEvent?.Invoke(item.VarWorkSheetName, item.DataType.ToString(), FBinstanceName);
                    }
                }
            }
        }

        /// <summary>
        /// Exposes this panel's POU type as a handler result.
        /// </summary>
        private PouType OnGetPOUTypeHandler()
        {
            return this.POUType;
        }

        /// <summary>
        /// Exposes whether this panel shows a function block instance.
        /// </summary>
        private bool OnIsFBInstanceHandler()
        {
            return this.IsFbInstance;
        }

        private void OnTraceIntoFBHandler(string FBname)
        {
            // The trace is raised only when the FB is not forever locked; if the POU lookup fails,
            // IsFbForeverLock returns false and the trace still goes ahead.
            if (!this.IsFbForeverLock(FBname))
            {
                OnTraceIntoFBEvent?.Invoke(FBname);
            }
        }

        private void OnTraceIntoFnHandler(string FNname)
        {
            // Same rule for functions: the trace is raised unless the function POU is found and
            // forever locked.
            if (!this.IsFnForeverLock(FNname))
            {
                OnTraceIntoFnEvent?.Invoke(FNname);
            }
        }

        #endregion
        #endregion
        #endregion Methods
    }



    #endregion
}
