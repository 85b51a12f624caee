/*
 * Keeps the ladder POU view model wired to its child views: the ladder editor, the variable table,
 * the inline ST editor and the add-symbol and instruction-wizard dialogs. Each view setter
 * detaches handlers from the previous view before storing the new one. A change callback then
 * attaches handlers to the new view. The ladder canvas view model is never stored here; it is
 * reached each time through LadderEditorView's DataContext, then LadderCanvasView's DataContext,
 * so it only receives pre-compile calls and variable-table data once that chain is in place. The
 * instruction wizard is created lazily, at most once, and its search logic is scoped to this POU.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.Programming.Utility.OnlineEdit;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.TextEditor;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IPouEditor, IPreCheck, IDisposable, IShowToolBox, ICommandRerouter, IBookmarkBase, IFindReplace, IBatchReplaceRegister, IFindAllReference, IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction, ILibraryFunction, IVarEditor
    {
        /// <summary>
        /// POU編譯時主要是先處理
        /// </summary>
        public bool PreCompileHandler()
        {
            (this.VariableTableView as VariableTableView)?.FocusVariableTableView();
            // Invoke runs synchronously on the UI thread. Every cast in the chain is
            // null-conditional, so if the editor or canvas is not ready, nothing is pre-compiled.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ((((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView)?.DataContext
                        as LadderCanvasVM)?.PreCompileHandler();
            }));
            // Returns true even when the canvas could not be reached.
            return true;
        }

        /// <summary>
        /// POU線上 若初始網路有值 則跳轉至初始網路
        /// </summary>
        public bool OnMoveToInitialNetwork()
        {
            // Yields false when the editor view model is unavailable; otherwise the bookmark
            // navigation with initialNetworkIndex decides the result.
            LadderEditorVM ladderEditorVM = (LadderEditorView as LadderEditorView).DataContext as LadderEditorVM;
            return ladderEditorVM != null && ladderEditorVM.OnMoveToBookmark(initialNetworkIndex);
        }

        private void OnUpdateVariables(List<string> variables)
        {
        }

        /// <summary>
        /// 使用于Ladder 都變更回Local Variables的返回型別為VarWorkSheet
        /// </summary>
        public VarWorkSheet VarWorkSheet => this.LocalVarWorkSheet as VarWorkSheet;

        #region Window management
        /// <summary>
        /// 聚焦的View
        /// </summary>
        public object FocusView
        {
            // The value lives in the base class property store, keyed by the expression;
            // FocusOnEditor writes it.
            get { return GetProperty(() => FocusView); }
            set { SetProperty(() => FocusView, value); }
        }

        /// <summary>
        /// 子視圖聚焦的View
        /// </summary>
        public object SubFocusView => (this.LadderEditorView as UserControl)?.DataContext is LadderEditorVM ladderEditorVM ?
                    ladderEditorVM.FocusView : null;

        /// <summary>
        /// 变量表View
        /// </summary>
        public object VariableTableView
        {
            get { return GetProperty(() => VariableTableView); }
            set
            {
                // The old view must be unhooked before SetProperty replaces it, because afterwards
                // no reference to it remains for removing the GotFocus handler.
                if (VariableTableView != value  && VariableTableView != null)
                {
                    (this.VariableTableView as UserControl).GotFocus -= this.VariableTableView_GotFocus;
                }
                // OnVariableTableViewChanged attaches GotFocus to the new view.
                SetProperty(() => VariableTableView, value, OnVariableTableViewChanged);
                // Queued at Loaded priority rather than run now, so pending loading and layout
                // work is dispatched before the canvas is looked up.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    // Re-reads VariableTableView when the queued work runs, so a later set to null
                    // skips the update.
                    if ((((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView)?.DataContext is LadderCanvasVM ladderCanvasVM && this.VariableTableView != null)
                    {
                        // KeyWordManager comes from the view current at run time, but the canvas
                        // gets the captured value of this particular set call.
                        ladderCanvasVM.KeyWordManager = ((this.VariableTableView as VariableTableView).DataContext as VariableTableViewModel).KeyWordManager;
                        ladderCanvasVM.VariableTableView = value as UserControl;
                    }
                }));
            }
        }

        /// <summary>
        /// 單行文本聚焦的View
        /// </summary>
        public object InlineSTView
        {
            get { return GetProperty(() => InlineSTView); }
            set
            {
                // Both subscriptions are removed from the outgoing view; OnInlineSTViewViewChanged
                // adds them to the incoming one.
                if (InlineSTView != value)
                {
                    if(InlineSTView != null)
                    {
                        (InlineSTView as UserControl).IsVisibleChanged-= InlineSTView_IsVisibleChanged;
                        // FindAllReferenceEvent was only attached when the DataContext was an
                        // STViewModel, so it is only detached in that case.
                        if ((InlineSTView as UserControl)?.DataContext is STViewModel stViewModelCView)
                        {
                            stViewModelCView.FindAllReferenceEvent -= InlineSTFindAllReference;
                        }
                    }
                }
                SetProperty(() => InlineSTView, value, OnInlineSTViewViewChanged);
            }
        }

        private void InlineSTView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the inline editor is being hidden, not when it is shown.
            if (!(bool)e.NewValue)
            {
                // A null deviceInfoObject counts as offline, and nothing is saved.
                if (deviceInfoObject?.IsOnline ?? false)
                {
                    if ((((LadderEditorView as LadderEditorView)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView)?.DataContext is LadderCanvasVM canvasView)
                    {
                        if(canvasView.CurrentObjInlineText != null)
                        {
                            // The STViewModel first saves its offset display formats into its
                            // dictionary. The dictionary then moves to the canvas's current
                            // inline-text object, and the view model's reference is cleared.
                            STViewModel stViewModel = (InlineSTView as UserControl)?.DataContext as STViewModel;
                            stViewModel.SaveOffsetDisplayFormatDic();
                            canvasView.CurrentObjInlineText.OffsetDisplayFormatDic = stViewModel.OffsetDisplayFormatDic;
                            stViewModel.OffsetDisplayFormatDic = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 程序伸縮屬性
        /// </summary>
        public bool IsExpanded
        {
            get { return GetProperty(() => IsExpanded); }
            // Each change calls IsExpandedChanged, which forwards the new value to
            // IsExpandedChangedEvent.
            set { SetProperty(() => IsExpanded, value, IsExpandedChanged); }
        }

        /// <summary>
        /// 程序伸縮屬性改變時
        /// </summary>
        private void IsExpandedChanged()
        {
            // Having no subscribers is allowed; the invoke is null-conditional.
            this.IsExpandedChangedEvent?.Invoke(this.IsExpanded);
        }

        /// <summary>
        /// 設置伸縮屬性
        /// </summary>
        /// <param name="value"></param>
        private void SetExpanded(bool value)
        {
            // Goes through the property so that listeners are notified.
            this.IsExpanded = value;
        }

        /// <summary>
        /// 全局列表
        /// </summary>
        public object GlobalVarWorkSheetList
        {
            get => this.globalVarWorkSheetList;
            set
            {
                // Compared by reference. Because of the `as` cast, a value of any other type is
                // stored as null.
                if ((object)this.globalVarWorkSheetList != value)
                {
                    this.globalVarWorkSheetList = value as ObservableCollection<GlobalVarWorkSheet>;
                }
            }
        }

        /// <summary>
        /// 区域列表
        /// </summary>
        public object LocalVarWorkSheet
        {
            get => this.localVarWorkSheet;
            set
            {
                if ((object)this.localVarWorkSheet != value)
                {
                    // Same rule: a value that is not a LocalVarWorkSheet leaves the field null,
                    // and then VarWorkSheet is null too.
                    this.localVarWorkSheet = value as LocalVarWorkSheet;
                }
            }
        }

        /// <summary>
        /// 添加新变量的dialog
        /// </summary>
        public object AddSymbolView
        {
            get => this.addSymbolView;
            set
            {
                if ((object)this.addSymbolView != value)
                {
                    // A value that is not an AddSymbolView is stored as null.
                    this.addSymbolView = value as AddSymbolView;
                }
            }
        }

        /// <summary>
        /// 查找变量的dialog
        /// </summary>
        public InstructionWizardView InstructionWizard => this.instructionWizard;

        /// <summary>
        /// 设置指令精灵
        /// </summary>
        private void SetInstructionWizard()
        {
            // Runs at most once. If InstructionWizardManager is still null, no wizard is built and
            // InstructionWizard stays null until a later call.
            if (this.instructionWizard == null && this.InstructionWizardManager != null)
            {
                this.instructionWizard = new InstructionWizardView(this.InstructionWizardManager, ProgrammingLanguage.LD);
                POU buf_pou = null;

                // When pouManager is null or no POU has this name, both search logics stay unset
                // and the wizard's POU is null.
                if (this.pouManager?.TryGetPouByName(POUName, out buf_pou) ?? false)
                {
                    // Both searches use the POU's GlobalId, so pin and function-block-instance
                    // lookups are scoped to this POU.
                    IspGraphicLanguageSearchLogic logic = new IspGraphicLanguageSearchLogic(intelliSenseFunction, buf_pou.GlobalId);
                    instructionWizard.SetPinInfoSearchLogic(logic);
                    FunctionBlockInstanceSearchLogic fbInstanceSearchLogic = new FunctionBlockInstanceSearchLogic(intelliSenseFunction, buf_pou.GlobalId);
                    instructionWizard.SetFbInstanceSearchLogic(fbInstanceSearchLogic);
                }
                instructionWizard.POU = buf_pou;
                // The wizard is built only once, so FindInstructionConfirmed is subscribed only
                // once.
                instructionWizard.Confirmed += FindInstructionConfirmed;
            }
        }

        /// <summary>
        /// Must be assigned before SetInstructionWizard is called, or no wizard is created.
        /// </summary>
        public InstructionWizardManager InstructionWizardManager { get; set; }

        /// <summary>
        /// 梯型圖的View
        /// </summary>
        public object LadderEditorView
        {
            get { return GetProperty(() => this.LadderEditorView); }
            set
            {
                // The change callback hooks GotFocus on the new view and moves focus to it.
                SetProperty(() => this.LadderEditorView, value, this.OnLadderEditorViewChanged);
            }
        }

        #endregion Window management

        #region View針對事件

        /// <summary>
        /// 當單行文本View改變時
        /// </summary>
        public void OnInlineSTViewViewChanged()
        {
            // The type test also skips null, so clearing InlineSTView attaches nothing.
            if (InlineSTView is UserControl)
            {
                (InlineSTView as UserControl).IsVisibleChanged += InlineSTView_IsVisibleChanged;
                if((InlineSTView as UserControl)?.DataContext is STViewModel stViewModelCView)
                {
                    stViewModelCView.FindAllReferenceEvent += InlineSTFindAllReference;
                }
            }
        }

        /// <summary>
        /// 當變量表View改變時 聚焦變量表
        /// </summary>
        public void OnVariableTableViewChanged()
        {
            // Pairs with the removal in the VariableTableView setter.
            if (this.VariableTableView != null)
            {
                (this.VariableTableView as UserControl).GotFocus += this.VariableTableView_GotFocus;
            }
        }

        /// <summary>
        /// 當編輯器EditorView改變時 聚焦編輯器editorView
        /// </summary>
        public void OnLadderEditorViewChanged()
        {
            // Besides attaching GotFocus, this immediately focuses the new editor and records it
            // as FocusView.
            if (this.LadderEditorView != null)
            {
                (this.LadderEditorView as UserControl).GotFocus += this.LadderEditorView_GotFocus;
                this.FocusOnEditor();
            }
        }

        public void FocusOnEditor()
        {
            // Focuses the control first, then records it, so FocusView names the editor that was
            // last asked for focus.
            var editorView = this.LadderEditorView;

            (editorView as UserControl).Focus();

            this.FocusView = editorView;
        }

        #region VM相關
        /// <summary>
        /// Each handler is attached only when its count property reads zero, so calling this again
        /// adds no duplicate subscription, as long as those counts track the attached handlers.
        /// </summary>
        private void BindingEditorVMEvent()
        {
            LadderEditorVM editorVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;

            if (editorVM.LdCommandFunction.DragDropInsertComparisonCommandCount == 0)
            {
                editorVM.LdCommandFunction.OnDragDropInsertComparisonCommandEvent += this.DragDropInsertComparisonCommand;
            }

            if (editorVM.LdGraphicFunction.GetVariableTableEventCount == 0)
            {
                editorVM.LdGraphicFunction.OnGetVariableTableEvent += GetVariableTableView;
            }

            // Falls back to ReInitDeviceInfoObject. If that is also null, the breakpoint
            // collection below is set to null.
            if (this.DeviceInfoObject == null)
            {
                this.DeviceInfoObject = this.ReInitDeviceInfoObject;
            }
            editorVM.LdDebugFunction.BreakPointCollection = this.DeviceInfoObject?.BreakPointCollection;

            // Unlike the events, this is reassigned on every call, so the editor always gets the
            // current onlineEditManager.
            editorVM.LdOnlineEditFunction.OnlineEditManager = this.onlineEditManager;

            if (editorVM.OnInsertLogicCommandEventCount == 0)
            {
                editorVM.OnInsertLogicCommandEvent += this.InsertLogicCommand;
            }

            if (editorVM.OnGraphicLangTryGetCompareCommandByInstructionEventCount == 0)
            {
                editorVM.OnGraphicLangTryGetCompareCommandByInstructionEvent += this.OnGraphicLangTryGetCompareCommandByInstructionHandler;
            }
        }
        #endregion VM相關
        #endregion View針對事件

        #region 委託方法

        /// <summary>
        /// Reports the isPouMember field as it stands when called.
        /// </summary>
        private bool OnIsPouMemberHandler()
        {
            return isPouMember;
        }
        #endregion 委託方法
    }
}
