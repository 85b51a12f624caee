/*
 * Sets up, reloads and tears down a ladder-diagram document editor. The constructor fills the
 * context menu, subscribes to the document's own property changes and creates the undo manager.
 * `Initialization` walks the chain from `LadderEditorView` to `LadderEditorVM` to
 * `LadderCanvasView` to `LadderCanvasVM`, gives one undo history to both the canvas and the
 * variable table, binds events, loads content with per-element redraw held back, and registers
 * variable usage. In a second dispatcher call it ends content loading and redraws the canvas once.
 * `ReInitialization` swaps in a new worksheet, unhooks the subscriptions that `Initialization`
 * makes and then calls it again. `OnClosed` and `Dispose` reverse the wiring by removing handlers,
 * nulling delegates and disposing the views and view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Caliburn.Micro;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Localization;

using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using PelreLin.DranoVel.Programming.LibraryUI;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using static PelreLin.DranoVel.Programming.Project.ProgrammingStructureLoader;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Diagram;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
	/// <summary>
	/// Defines the <see cref="LadderViewModel" />.
	/// </summary>
	public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox, ILibraryFunction, IDisposable, IPouEditor, IVarEditor, IPreCheck, ICommandRerouter, IBookmarkBase, IFindReplace, IBatchReplaceRegister, IFindAllReference, IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction
	{
        /// <summary>
        /// Returns 0 when no handler is attached, otherwise the length of the invocation list, so
        /// the same handler added twice counts as 2.
        /// </summary>
        public int IsExpandedChangedEventCount
        {
            get { return IsExpandedChangedEvent == null ? 0 : IsExpandedChangedEvent.GetInvocationList().Length; }
        }

		/// <summary>
		/// `OnClosed` sets this event to null, which drops every subscriber.
		/// </summary>
		public event Action OnDisposedEvent;

        /// <summary>
        /// Counted the same way as `IsExpandedChangedEventCount`: 0 for no subscribers, otherwise
        /// one per delegate in the invocation list.
        /// </summary>
        public int OnDisposedEventCount
        {
            get { return OnDisposedEvent == null ? 0 : OnDisposedEvent.GetInvocationList().Length; }
        }

        /// <summary>
        /// The collection is created on first read and the same instance is returned afterwards, so
        /// the constructor can call `Add` through this property without a separate initialization
        /// step.
        /// </summary>
        public ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                if (this.contextMenuCommands == null)
                {
                    this.contextMenuCommands = new ObservableCollection<ICommandModel>();
                }
                return this.contextMenuCommands;
            }
        }

        /// <summary>
        /// Defines the InstructionWizardCommand.
        /// </summary>
        public ICommand InstructionWizardCommand
        {
            get
            {
                // The command is built on first access and cached in the field, so every later
                // read returns the same command object.
                return this.instructionWizardCommand ?? (this.instructionWizardCommand = DelegateCommandFactory.Create(new Action(this.InstructionWizardExecute), this.CanInstructionWizardExecute));
            }
        }

        /// <summary>
        /// Starts as true and is an auto-property, so nothing here changes it after construction.
        /// </summary>
        public bool CanVariableTableShow
        {
            get;
            set;
        } = true;

        #region Properties
        /// <summary>
        /// Defines the pouName.
        /// </summary>
        private string pouName = string.Empty;

        /// <summary>
        /// Define the initial monitorable type , default is Immediate.
        /// </summary>
        private HIT_TYPE immediateHitType = HIT_TYPE.IMMEDIATE;

        /// <summary>
        /// New drawn network index when delete all networks
        /// </summary>
        private int initialNetworkIndex = 1;

        /// <summary>
        /// Defines the FBName.
        /// </summary>
        public string FBName { get; set; } = string.Empty;
        /// <summary>
        /// Defines the memberName.
        /// </summary>
        private string memberName = string.Empty;

        /// <summary>
        /// Defines the fbInstancePrefix.
        /// </summary>
        private string fbInstancePrefix = string.Empty;

        /// <summary>
        /// Defines the ValidLogicCommands.
        /// </summary>
        public List<string> ValidLogicCommands = new List<string>();

        /// <summary>
        /// Defines the productType.
        /// </summary>
        private string productType = "dont_care";

        /// <summary>
        /// Defines the isIecDecimalPlace.
        /// </summary>
        protected readonly bool isIecDecimalPlace = true;

        /// <summary>
        /// Defines the onlineMode.
        /// </summary>
        private ProgrammingDef.ONLINE_MODE OnlineMode = ProgrammingDef.ONLINE_MODE.PLC;

        /// <summary>
        /// Defines the InstructionUtility.
        /// </summary>
        private InstructionUtil InstructionUtility = InstructionUtil.Instance();

        /// <summary>
        /// Defines the InstructionUIUtility.
        /// </summary>
        private InstructionUIUtil InstructionUIUtility = InstructionUIUtil.Instance();
        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LadderViewModel" /> class.
        /// </summary>
        public LadderViewModel()
        {
            // Menu order follows the order of these calls: Redo, Undo, Cut, Copy, Paste, Delete;
            // each command is looked up by type from the command manager resolved through IoC.
            this.ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(RedoCommand)));
            this.ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(UndoCommand)));
            this.ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(CutCommand)));
            this.ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(CopyCommand)));
            this.ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(PasteCommand)));
            this.ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(DeleteCommand)));
            // `Dispose` removes this handler, so each constructed instance is subscribed once.
            this.PropertyChanged += DocumentPanel_PropertyChanged;
            // `Initialization` hands this same instance to the canvas view model and to the
            // variable table view model, so edits in both share one undo/redo history.
            this.undoableActionManager = new UndoableActionManager();
        }

        #endregion

              /// <summary>
        /// Document's Property Change Event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        public void DocumentPanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only `IsActive` is handled. `Initialization` raises `IsActive` at the end of its
            // setup, so this branch also runs once right after loading.
            if (e.PropertyName == "IsActive")
            {
                // Both casts use `as` and the results are dereferenced without checks, so the
                // editor view and its `DataContext` must already be in place whenever `IsActive`
                // changes.
                LadderEditorView coordinator = this.LadderEditorView as LadderEditorView;
                LadderEditorVM vm = coordinator.DataContext as LadderEditorVM;

                // On deactivation the toolbar is reset, tool button states are refreshed, and the
                // canvas clears its active-editor flag and hides open in-place editors.
                if (this.IsActive == false)
                {
                    vm.TransitionToolBarSetting();
                    coordinator.OnUpdateToolButtonsEnableStateHandler();
                    var ladderCanvasView = vm.LadderCanvasView as LadderCanvasView;
                    var canvasModel = ladderCanvasView.DataContext as LadderCanvasVM;
                    canvasModel.SetActiveEditorFlag(null, false);
                    canvasModel.HideActiveEditors();
                    // Brings the inline ST view back after `HideActiveEditors` only when its view
                    // model is in find-next mode and a text object id is set (nonzero), so a find
                    // session in progress stays visible.
                    if (canvasModel.InlineSTView != null && ((canvasModel.InlineSTView.DataContext as STViewModel).InlineSTFindNext && canvasModel.CurrentObjInlineTextID != 0))
                    {
                        canvasModel.InlineSTView.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // `Dispatcher.Invoke` waits for the delegate, so monitor registers are updated
                    // before the library toolbox is synced.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { UpdateNextRoundMonitorRegisters(); }));
                    coordinator.SyncLibraryToolBox();
                }
            }
        }

        #region Interface IPouEditor   

        /// <summary>
        /// Defines the FocusOnCanvas.
        /// </summary>
        public void FocusOnCanvas()
        {
            // Focus is delegated to the editor view model; this requires `LadderEditorView` to be
            // a `UserControl` whose `DataContext` is a `LadderEditorVM`.
            var vm = ((LadderEditorView as UserControl).DataContext as LadderEditorVM);
            vm.OnFocus();
        }
        
        /// <summary>
        /// Defines the InstructionWizardExecute.
        /// </summary>
        public void InstructionWizardExecute()
        {
            // Returns without effect when the device exists and cannot be edited, or when the
            // document is in library mode. `CanInstructionWizardExecute` checks only the first of
            // these conditions.
            if (this.deviceInfoObject != null && this.deviceInfoObject.CanNotEdit)
            {
                return;
            }

            if (this.IsLibraryMode)
            {
                return;
            }

            // Opens the instruction search for hit type `INSTRUCTION` over all instruction types,
            // passing empty strings and 0 for the remaining search arguments.
            FindInstructionHandler(HIT_TYPE.INSTRUCTION, "", INSTRUCTION_TYPE.ALL, new string[] { "" }, 0, "");
        }

        /// <summary>
        /// Defines the CanInstructionWizardExecute.
        /// </summary>
        public bool CanInstructionWizardExecute
        {
            // A null `deviceInfoObject` counts as editable; false is returned only when the device
            // exists and reports `CanNotEdit`.
            get
            {
                if (this.deviceInfoObject != null && this.deviceInfoObject.CanNotEdit)
                {
                    return false;
                }
                return true;
            }
        }
        
        /// <summary>
        /// 提供給CommandElement攔截Zoom Editor按下左右鍵
        /// </summary>
        /// <param name="caretIndex"></param>
        public void FocusOnZoomEditor(int caretIndex = 0)
        {
            // The caret index is passed unchanged to the view; the default of 0 is used when the
            // caller gives none.
            LadderEditorView coordinator = this.LadderEditorView as LadderEditorView;
            coordinator.FocusOnZoomEditor(caretIndex);
        }
        
        /// <summary>
        /// 提供給CommandElement攔截Zoom Editor按下左右鍵
        /// </summary>
        
        public int GetZoomEditorPosition()
        {
            // The position is read from the view at the time of the call, not cached here.
            LadderEditorView coordinator = this.LadderEditorView as LadderEditorView;
            return coordinator.GetZoomEditorPosition();
        }
        #endregion

        #region private Method
        
        /// <summary>
        /// Defines the AttachEventsAfterViewLoaded.
        /// </summary>
        public void AttachEventsAfterViewLoaded()
        {
            // Nothing is attached if the variable table view is missing or is not a
            // `VariableTableView` with a matching `DataContext`.
            VariableTableView variableTableView = this.VariableTableView as VariableTableView;
            VariableTableViewModel vmVar = (variableTableView == null) ? null : variableTableView.DataContext as VariableTableViewModel;
            
            if (vmVar != null)
            {
                // The handler is attached before `IsExpanded` is set, so a change raised by that
                // assignment reaches `SetExpanded`. `Dispose` removes this subscription.
                vmVar.IsExpandedChangedEvent += SetExpanded;
                vmVar.IsExpanded = true;
            }
        }

        /// <summary>
        /// Re-initializes the editor with the specified worksheet.
        /// </summary>
        /// <param name="ldWorkSheet">The ldWorkSheet<see cref="LDWorkSheet"/>.</param>
        public void ReInitialization(LDWorkSheet ldWorkSheet)
        {
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LOADING_PREPARE, "BOP_Loading"));
            LadderEditorView coordinator = (this.LadderEditorView as LadderEditorView);
            LadderEditorVM vmEdt = coordinator.DataContext as LadderEditorVM;
            LadderCanvasView view = (vmEdt.LadderCanvasView as LadderCanvasView);
            LadderCanvasVM vmCanvas = view.DataContext as LadderCanvasVM;

            // The new worksheet and its graphic data must be on the canvas view model before
            // `Initialization` runs, because `Initialization` calls `LoadContent` and reads
            // `LDWorkSheet` from the canvas.
            vmCanvas.LDWorkSheet = ldWorkSheet;
            vmCanvas.SetGraphicCanvasModel(ldWorkSheet.GraphicCanvasData);
            // The POU list, bookmark and library handlers are removed here because
            // `Initialization` subscribes them again. Without this step each reload would add
            // another copy, and every handler would fire once per reload.
            this.PouManager.GetFbPouList().CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnPouCollectionChangedHandler);
            UnBindBookmarkEvent(ref this.bookmarkParent);
            if (this.Project != null)
            {
                ((LibraryManager)this.Project.LibraryManager).CollectionChanged -= this.LibraryCollectionChanged;
                ((LibraryManager)this.Project.LibraryManager).DataModified -= RefreshLibFbUsageHandler;
            }

            // Reuses the stored global id, POU name, option and member name, so only the worksheet
            // content changes.
            Initialization(this.GlobalId, this.POUName, this.Option, this.MemberName);
            (this.VariableTableView as UserControl).GotFocus += this.VariableTableView_GotFocus;
            (this.LadderEditorView as UserControl).GotFocus += LadderEditorView_GotFocus;
            // Called after the focus handlers are re-attached, so the caret lands at the canvas's
            // default position in the reloaded sheet.
            vmCanvas.OnFocusOnDefaultPosition();
            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }

        /// <summary>
        /// Defines the SetAddressManagertoLocalVarWorkSheet.
        /// </summary>
        public void SetAddressManagertoLocalVarWorkSheet()
        {
            // Follows the same view-to-view-model chain as the other helpers and asks the canvas
            // view model to rebuild its variable symbol and address data.
            var LadderEditorVM = (this.LadderEditorView as LadderEditorView).DataContext as LadderEditorVM;
            var LadderCanvasView = LadderEditorVM.LadderCanvasView as LadderCanvasView;
            var LadderCanvasVM = LadderCanvasView.DataContext as LadderCanvasVM;
            LadderCanvasVM.InitVariableSymbolandAddress();
        }
		
        /// <summary>
        /// Defines the SetLoadContentOnly.
        /// </summary>
        public void SetLoadContentOnly(bool isLoadContentOnly)
        {
            // The flag is only stored on the canvas view model; `Initialization` also sets it to
            // true during loading and to false afterward.
            var LadderEditorVM = (this.LadderEditorView as LadderEditorView).DataContext as LadderEditorVM;
            var LadderCanvasView = LadderEditorVM.LadderCanvasView as LadderCanvasView;
            var LadderCanvasVM = LadderCanvasView.DataContext as LadderCanvasVM;
            LadderCanvasVM.IsLoadContentOnly = isLoadContentOnly;
        }

        /// <summary>
        /// Defines the InitFoucs.
        /// </summary>
        public void InitFoucs()
        {
            // Moves focus to the canvas's default position without reloading anything.
            var LadderEditorVM = (this.LadderEditorView as LadderEditorView).DataContext as LadderEditorVM;
            var LadderCanvasView = LadderEditorVM.LadderCanvasView as LadderCanvasView;
            var LadderCanvasVM = LadderCanvasView.DataContext as LadderCanvasVM;
            LadderCanvasVM.OnFocusOnDefaultPosition();
        }

		/// <summary>
		/// Precondition: the editor view, canvas view and their `DataContext`s must be set. The
		/// variable table view model is also dereferenced inside the dispatcher block, so it must
		/// exist despite the null-tolerant cast.
		/// </summary>
		public void Initialization(Guid globalId, string pouName, ILdEditorOption option, string memberName = "")
		{
			// `Option` is stored before any loading, because `ReInitialization` later passes
			// `this.Option` back in.
			Option = option;
			UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LOADING_PREPARE, "BOP_Loading"));
			VariableTableView vtView = (VariableTableView as VariableTableView);
			VariableTableViewModel vmVar = (vtView == null) ? null : vtView.DataContext as VariableTableViewModel;
			LadderEditorView edt = this.LadderEditorView as LadderEditorView;
			LadderEditorVM vmEdt = edt.DataContext as LadderEditorVM;
			LadderCanvasView view = vmEdt.LadderCanvasView as LadderCanvasView;
			LadderCanvasVM vmCanvas = view.DataContext as LadderCanvasVM;
			// Starts content loading on the layout calculator; the matching `StopLoadingContent`
			// runs in the second dispatcher call below.
			vmCanvas.GraphicLayoutCalculator().StartLoadingContent();
			// This first `Invoke` runs the whole setup on the UI dispatcher and returns only when
			// the setup has finished.
			Application.Current.Dispatcher.Invoke(() => {
				// `OnClosed` removes this binding with `UnBindingTryGetCompareCommandByName`.
				vmCanvas.LDWorkSheet.ProgrammingDataLoader.BindingTryGetCompareCommandByName(OnTryGetLogicCommandInfoByName);
				vmCanvas.InlineSTView = InlineSTView as UserControl;		//设置InlineSTView变量
				vmVar.UndoableActionManager = this.UndoableActionManager;	//设置vtview数据和undomanager关联
				LadderCanvasView.BindingCanvasViewEvent(vmCanvas, view);
				vmCanvas.UndoableActionManager = this.UndoableActionManager;  //设置canvasui数据和undomanager关联
				vmCanvas.IsLoadContentOnly = true;		//设置IsLoadContentOnly为TRUE，在画所有元件完成后更新canvas
				BindingEditorVMEvent();
				// The list is cleared before the view refills it by `ref`; `ReInitialization`
				// calls this method again, and without the clear the entries would pile up.
				ValidLogicCommands.Clear();
				// If no handler is attached to the generate event, the null-conditional yields
				// null, and null is what gets passed to `InitialLogicCommandList`.
				var logicCommandLst = OnGraphicLangGenerateContactTypeLogicOperationListEvent?.Invoke(KeyDownLogicCommandEvent, DoubleClickLogicCommandEvent);
				edt.InitialLogicCommandList(logicCommandLst, ref ValidLogicCommands);	//ld指令菜单栏初始
				// The editor view model receives the POU type and the function block instance flag
				// as well as the names and option.
				vmEdt.Initialization(globalId, pouName, memberName, this.POUType, this.IsFbInstance, option);
				this.BindingCanvasVMEvent();
				// Takes the canvas's monitor device list instance itself, so both objects see the
				// same entries.
				this.MonitorDeviceList = vmCanvas.MonitorDeviceList;
				vmCanvas.BindingCanvasViewModelEvent();
				vmCanvas.LoadContent();
				// Extra setup runs only for transition editors.
				if (vmEdt.IsTransition)
				{
					vmEdt.TryInitializeTransition();
				}
               
				// Removed again in `ReInitialization` and in `Dispose`, so the same instance is
				// not subscribed twice.
				this.PouManager.GetFbPouList().CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnPouCollectionChangedHandler);
				if (this.Project != null)
				{
					((LibraryManager)this.Project.LibraryManager).CollectionChanged += this.LibraryCollectionChanged;
					((LibraryManager)this.Project.LibraryManager).DataModified += this.RefreshLibFbUsageHandler;
				}
				// Each global sheet is registered for variable usage under its own name. Sheets of
				// type `SYNC` also get sync usage. The cast assumes every entry is a
				// `GlobalVarWorkSheet`.
				if (this.globalVarWorkSheetList != null && this.globalVarWorkSheetList.Count > 0)
				{
					globalVarWorkSheetList.CollectionChanged += GlobalVariableWorkSheetList_CollectionChanged;
					foreach (VarWorkSheet sheet in globalVarWorkSheetList)
					{
						InitialVariableUsage(sheet.Name, sheet);
						if ((sheet as GlobalVarWorkSheet).Type == GlobalVarSheetType.SYNC)
						{
							InitialSyncVariableUsage(sheet);
						}
					}
				}
				// The local sheet is registered under the POU name after all global sheets.
				InitialVariableUsage(this.POUName, localVarWorkSheet);
				// The undo/redo manager is initialized only after `LoadContent`, and
				// `IsInitializationReady` becomes true only after every step above has finished.
				vmCanvas.InitUndoRedoActionManager();
				vmCanvas.IsInitializationReady = true;
				// Bookmarks are set up after content exists on the canvas.
				InitBookMark();
				// Runs `DocumentPanel_PropertyChanged` with the document's current active state,
				// so the toolbar or the monitor registers match the new content.
				this.RaisePropertyChanged("IsActive");
			});
			// Background priority lets higher-priority dispatcher work that is already queued run
			// first. After that, content loading ends, per-element suppression is lifted, the
			// canvas is redrawn in one pass and the loading indicator stops.
			Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => {
				vmCanvas.GraphicLayoutCalculator().StopLoadingContent();
				vmCanvas.IsLoadContentOnly = false;
				vmCanvas.UpdateCanvas(false);
				UIFrameworkManager.LoadingDecoratorManager.Stop(null);
			}));
		}

        /// <summary>
        /// Defines the InitialPrinting.
        /// </summary>
        private void InitialPrinting()
        {
            // Asks the editor view model to prepare its printing diagram control; it needs the
            // same view and `DataContext` as the other helpers.
            LadderEditorView coordinator = this.LadderEditorView as LadderEditorView;
            LadderEditorVM vm = coordinator.DataContext as LadderEditorVM;
            vm.InitialPrintingDiagramControl();
        }

        /// <summary>
        /// Defines the InitializeName.
        /// </summary>
        /// <param name="pouName">The pouName<see cref="string"/>.</param>
        /// <param name="memberName">The memberName<see cref="string"/>.</param>
        private void InitializeName(string pouName, string memberName = "")
        {
            // Names are set on this object and on the canvas view model so both agree. The
            // IntelliSense list box reference is dropped here.
            this.POUName = pouName;
            this.MemberName = memberName;
            var vm = (this.LadderEditorView as LadderEditorView).DataContext as LadderEditorVM;
            var viewLadderCanvei = vm.LadderCanvasView as LadderCanvasView;
            (viewLadderCanvei.DataContext as LadderCanvasVM).InitializeName(pouName, memberName);
            this.intelliSenseListBox = null;
        }

        #endregion

        #region Interface ILibraryFunction

        /// <summary>
        /// Has no body; calls return without any effect.
        /// </summary>
        public void CheckOnlineClose()
        {
        }
		
        /// <summary>
        /// 離線切換至在線功能時，清除所有的操作紀錄。
        /// </summary>
        public void OnlineEditUnRedoClear()
        {
            // Only online edit mode clears the history; with no device info, or outside online
            // edit mode, undo and redo entries are kept.
            if (this.deviceInfoObject?.IsOnlineEditMode == true)
            {
                this.UndoableActionManager.Clear();
            }
        }

        /// <summary>
        /// Provide for instruction selections to check whether current document is active and the in-line text editor of current document is not in find/replace mode
        /// </summary>
        /// <returns>bool</returns>
        public bool IsDocumentActiveHandler()
        {
            // The result is `IsActive` alone; no inline editor state is checked here.
            return this.IsActive;
        }

        /// <summary>
        /// 提供获取不重复可用的变量名称
        /// </summary>
        /// <param name="objectName">Object Name</param>
        /// <returns>string</returns>
        public string GetVaildNameWithoutDuplicateHandler(string objectName)
        {
            // Returns an empty string when no delegate is attached. `OnClosed` sets the delegate
            // to null, so after closing this always returns an empty string.
            if (GetVaildNameWithoutDuplicate != null)
            {
                return GetVaildNameWithoutDuplicate(objectName);
            }
            return string.Empty;
        }
        #endregion

        #region override method
        
        /// <summary>
        /// Defines the OnClosed.
        /// </summary>
        protected override void OnClosed()
        {
            // Variable tables and the key-in instruction dialog are disposed before the view chain
            // is walked.
            DisposeVariableTables();
			DisposeKeyinInstructionDialog();
			LadderEditorView ladderEditorView = this.LadderEditorView as LadderEditorView;
            ladderEditorView.GotFocus -= LadderEditorView_GotFocus;
            LadderEditorVM ladderEditorDataModel = ladderEditorView?.DataContext as LadderEditorVM;
            LadderCanvasView ladderCanvasView = ladderEditorDataModel?.LadderCanvasView as LadderCanvasView;
            LadderCanvasVM canvasModel = ladderCanvasView?.DataContext as LadderCanvasVM;
            // Resets the offset display format dictionary on the canvas's graphic model; the
            // null-conditionals skip the call if any link in the chain is missing.
            canvasModel?.GraphicCanvasModel()?.ResetOffsetDisplayFormatDic();
            // Undoes the binding made in `Initialization`, so the loader no longer calls back into
            // this object.
            canvasModel.LDWorkSheet.ProgrammingDataLoader.UnBindingTryGetCompareCommandByName(this.OnTryGetLogicCommandInfoByName);

			// Removes this object from the monitor adaptor's observers, so monitoring updates stop
			// reaching the closed document.
			this.DeviceInfoObject?.MonitorAdaptor?.RemoveObserver(this);
			// Setting these delegates and events to null releases this object's references to
			// every handler attached to them; later raises through null-conditional calls do
			// nothing.
			GetVaildNameWithoutDuplicate = null;
			IsValidObjectName = null;
			clickEventTrigger = null;
			keydownEventTrigger = null;
			this.OnGraphicLangTryGetVarInLocalAndGlobalEvent = null;
			this.OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent = null;
			this.OnGraphicLangTryGetVarInGlobalEvent = null;
			this.OnGraphicLangTryGetVarWithSourceEvent = null;
			this.OnGraphicLangTryGetAxisVariableByNameEvent = null;
			this.OnGraphicLangTryGetFbPouByNameEvent = null;
			this.OnGraphicLangTryGetFbMethodByNameEvent = null;
			this.OnGraphicLangTryGetFunctionPouByNameEvent = null;
			this.OnGraphicLangAddPouEvent = null;
			this.OnGraphicLangIsPouExistEvent = null;
            this.OnGraphicLangTryGetCompareCommandByNameEvent = null;
            this.OnGraphicLangTryGetCompareCommandByInstructionEvent = null;
            this.OnGraphicLangIsProgramCompareCommandEvent = null;
            this.OnGraphicLangIsFBCompareCommandEvent = null;
            this.OnGraphicLangTryGetCompareInstructionByInstructionNameEvent = null;
            this.OnGraphicLangGenerateContactTypeLogicOperationListEvent = null;
			this.OnGraphicLangIsVarInOutBaseTypeExistEvent = null;
			this.OnGraphicLangTryGetVarAddressInLocalAndGlobalScopeEvent = null;
			this.OnGraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeEvent = null;
			this.OnSetEditorModeEvent = null;
			this.OnGraphicLangTryGetVarInLocalAndGlobalByAddressEvent = null;
			this.OnGraphicLangTryGetVarConverterEvent = null;
			this.OnGraphicLangIsValidUserKeyinVarAddressEvent = null;
			this.OnGraphicLangIsMonitorableAddressEvent = null;
			this.OnGraphicLangIsValidUserKeyinVarAddressInTagEvent = null;
            this.OnGraphicLangCanAddressBeForceOnAndOffEvent = null;
            this.OnGraphicLangCanAddressBeTriggerEvent = null;
            this.OnGraphicLangIsValidDataTypeAddressEvent = null;
            this.OnGraphicLangTryGetCommentByAddressEvent = null;
            this.OnGraphicLangTrySetCommentEvent = null;
            this.OnGraphicLangIsCommentAvailableEvent = null;
            this.OnGraphicLangGetEnumDefinedEvent = null;
            this.OnGraphicLangGetEnumValueEvent = null;
            this.OnGraphicLangIsEnumDefinedEvent = null;
            this.OnGraphicLangShowMarkDownHelpEvent = null;
            this.OnIsFirstViewLoadedEvent = null;
            this.GoToGlobalVariableTableEvent = null;
            this.GoToLocalVariableTableEvent = null;
            this.IsExpandedChangedEvent = null;
            this.OnDisposedEvent = null;
            this.IsOnlineChanged = null;
            this.SetRegisterPaneEvent = null;
            this.OnTraceIntoFBInstancebyPathEvent = null;
            this.OnTraceIntoFBEvent = null;
            this.OnTraceIntoFnEvent = null;
            this.StartDebugEvent = null;
            this.StopDebugEvent = null;
            this.StartContinueRunEvent = null;
            this.StopContinueRunEvent = null;
            this.ClearAllBreakPointEvent = null;
            this.NextBreakPointEvent = null; 
            this.AddBreakPointEvent = null;
            this.DeleteBreakPointEvent = null;
            this.StepIntoBreakPointEvent = null;
            this.StepOverBreakPointEvent = null;
            this.ReloadBreakPointEvent = null;
			// Debug result handlers are removed only when both the device info and its debug
			// adaptor exist.
			if (this.DeviceInfoObject != null && this.DeviceInfoObject.DebugAdaptor != null)
            {
                this.DeviceInfoObject.DebugAdaptor.ReceiveStartDebugStateEvent -= this.ReceiveStartDebugResult;
                this.DeviceInfoObject.DebugAdaptor.ReceiveSetBreakPointStateEvent -= this.ReceiveAddBreakPointResult;
                this.DeviceInfoObject.DebugAdaptor.ReceiveUnsetBreakPointStateEvent -= this.ReceiveDeleteBreakPointResult;
                this.DeviceInfoObject.DebugAdaptor.ReceiveClearAllBreakPointsEvent -= this.ReceiveClearAllBreakPointsResult;
                this.DeviceInfoObject.DebugAdaptor.ReceiveStartContinueRunEvent -= this.ReceiveStartContinueRunResult;
                this.DeviceInfoObject.DebugAdaptor.ReceiveGoToPositionReadyEvent -= this.ReceiveGoToPositionReadyResult;
                this.DeviceInfoObject.DebugAdaptor.ReceiveStopContinueRunEvent -= this.ReceiveStopContinueRunResult;
                this.DeviceInfoObject.DebugAdaptor.ReceiveStopDebugStateEvent -= this.ReceiveStopDebugResult;
            }
            if(this.onlineEditManager != null)
            {
                this.onlineEditManager = null;
            }
            this.GraphicLangTryGetFbPouByNameEvent = null;
            this.GraphicLangTryGetCompareCommandByInstructionEvent = null;
            // Same library unsubscription as in `ReInitialization`, so the library manager no
            // longer calls back into this object.
            if (this.Project != null)
            {
                ((LibraryManager)this.Project.LibraryManager).CollectionChanged -= this.LibraryCollectionChanged;
                ((LibraryManager)this.Project.LibraryManager).DataModified -= this.RefreshLibFbUsageHandler;
            }
            // The visibility handler is removed only when the inline ST view is a `UserControl`.
            UserControl inlineSTControl = this.InlineSTView as UserControl;
            if (inlineSTControl != null)
            {
                inlineSTControl.IsVisibleChanged -= this.InlineSTView_IsVisibleChanged;
            }
            STViewModel vm = (this.InlineSTView as UserControl)?.DataContext as STViewModel;
            // The find-all-references handler is removed before the view model is disposed.
            if (vm != null)
            {
                vm.FindAllReferenceEvent -= this.InlineSTFindAllReference;
                vm.Dispose();
            }

            (this.VariableTableView as VariableTableView).Dispose();
        }

        /// <summary>
        /// Defines the Dispose.
        /// </summary>
        public void Dispose()
        {
            // The add-symbol view is disposed if present; its view model is unhooked from the
            // global sheet list further down.
            this.addSymbolView?.Dispose();

            if (this.InstructionWizard != null)
            {
                // The confirm handler is removed and the wizard's view model disposed, so the
                // wizard no longer reaches this object.
                this.InstructionWizard.Confirmed -= this.FindInstructionConfirmed;
                ((this.InstructionWizard as FrameworkElement)?.DataContext as InstructionWizardVM)?.Dispose();
            }
            // Removes the subscription made in the constructor.
            this.PropertyChanged -= this.DocumentPanel_PropertyChanged;
			if (this.VariableTableView != null)
			{
                var view = this.VariableTableView as UserControl;
                if (view != null)
                {
                    view.GotFocus -= this.VariableTableView_GotFocus;
                }
			}
            if (this.LadderEditorView != null)
            {
                if (this.LadderEditorView is UserControl ladderView)
                {
                    ladderView.GotFocus -= LadderEditorView_GotFocus;
                }
            
            }
            // Drops the read-only check delegate.
            this.GetIsReadOnlyWithMonitorable = null;
            // Bookmark and IntelliSense bindings are released only when their fields are set.
            if (this.bookmarkParent != null)
            {
                this.UnBindBookmarkEvent(ref this.bookmarkParent);
            }

            if (this.intelliSenseListBox != null)
            {
                this.UnBindingIntelliSenseEvent(ref this.intelliSenseListBox);
            }

            // The editor view model is disposed first. Its `LadderCanvasView` is still read
            // afterwards, so disposal must leave that property readable.
            UserControl editorView = this.LadderEditorView as UserControl;
            LadderEditorVM vmEdt = editorView?.DataContext as LadderEditorVM;
            vmEdt?.Dispose();

            LadderCanvasView coordinator = vmEdt.LadderCanvasView as LadderCanvasView;
            LadderCanvasVM model = coordinator.DataContext as LadderCanvasVM;
            // The scroll timer is stopped and the undo history cleared before the canvas view
            // model is disposed.
            coordinator.StopScroll_Timer();
            model.UndoRedoManagerClear();
            model.Dispose();
            // Removes the collection handler and the name-change handler from each function block
            // POU in the list.
            if (this.PouManager != null)
            {
                var fbs = this.PouManager.GetFbPouList();
                fbs.CollectionChanged -= OnPouCollectionChangedHandler; 
                if (fbs != null && fbs.Any())
                {
                    foreach (var pou in fbs)
                    {
                        pou.PouNameChanged -= FB_PouNameChanged;
                    }
                }
            }
            // Only `CollectionChanged` is removed from the library manager here; `OnClosed`
            // removes both library handlers.
            if (this.Project != null)
            {
                ((LibraryManager)this.Project.LibraryManager).CollectionChanged -= this.LibraryCollectionChanged;
            }
            // The current device info is kept in `ReInitDeviceInfoObject` before
            // `DeviceInfoObject` is cleared.
            this.ReInitDeviceInfoObject = this.DeviceInfoObject;
            this.DeviceInfoObject = null;
            // Event bindings are undone at three levels: the canvas view model, the canvas view
            // model paired with its view, and the editor view model.
            model.UnBindingCanvasViewModelEvent();
            UnBindingCanvasVMEvent(model, coordinator);
            UnBindingEditorVMEvent(vmEdt);


            // The canvas view's bindings are removed before the canvas view and the editor view
            // are disposed.
            coordinator.UnBindingCanvasViewEvent(model, coordinator);
            coordinator.Dispose();
            (editorView as LadderEditorView).Dispose();
            // Releases function block usage and variable usage, the usage that `Initialization`
            // registered.
            DisposeFBusages();
            DisposeVariableUsage();
            VariableTableView vtView = (VariableTableView as VariableTableView);
            VariableTableViewModel vmVar = (vtView == null) ? null : vtView.DataContext as VariableTableViewModel;
			// Removes the `SetExpanded` handler attached in `AttachEventsAfterViewLoaded`.
			if (vmVar != null)
            {
                vmVar.IsExpandedChangedEvent -= SetExpanded;
            }
           
            // Each removal is guarded by a nonzero handler count. Both the `Instance()` results
            // and the fields captured at construction are checked.
            if (InstructionUtil.Instance().IsMonitorableAddressEventCount>0)
            {
                InstructionUtil.Instance().OnIsMonitorableAddressEvent -= this.OnGraphicLangIsMonitorableAddressHandler;
            }           
            if (InstructionUIUtil.Instance().IsMonitorableAddressEventCount>0)
            {
                InstructionUIUtil.Instance().OnIsMonitorableAddressEvent -= this.OnGraphicLangIsMonitorableAddressHandler;
            }           
            if (InstructionUtility.IsMonitorableAddressEventCount>0)
            {
                InstructionUtility.OnIsMonitorableAddressEvent -= this.OnGraphicLangIsMonitorableAddressHandler;
            }
            if (InstructionUIUtility.IsMonitorableAddressEventCount>0)
            {
                InstructionUIUtility.OnIsMonitorableAddressEvent -= this.OnGraphicLangIsMonitorableAddressHandler;
            }

            // Unhooks the add-symbol view model from the global sheet list when that view exists
            // and has that view model.
            if ((addSymbolView as UserControl)?.DataContext is AddSymbolViewModel addSymbolViewModel)
            {
                this.globalVarWorkSheetList.CollectionChanged -= addSymbolViewModel.GlobalVarWorkSheetList_CollectionChanged;
            }
            // The key-in instruction dialog is also disposed in `OnClosed`, so it is disposed on
            // both paths.
            DisposeKeyinInstructionDialog();
		}
		#endregion Overriden Method
	}
}
