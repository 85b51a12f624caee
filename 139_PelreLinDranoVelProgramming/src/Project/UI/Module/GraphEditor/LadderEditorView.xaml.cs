/*
 * Code-behind for a WPF ladder-diagram editor view: the static factory builds the view with a
 * LadderEditorVM as its data context and a ladder canvas for the worksheet, and hooks the view to
 * the view model's tool-button update event. When that event fires, the handler shows the ladder
 * toolbar, collapses the inline ST toolbar, and sets each toolbar option's enabled and visible
 * state from view model flags, the tool patterns the toolbox offers and the device's firmware
 * platform. Keyboard focus on the bar syncs the project tree selection and the library node
 * manager to the owning document. The zoom and decimal-place editors record their focus in view
 * model flags, the decimal place input is checked against a 0 to 12 range, and Dispose removes the
 * event hook.
 */
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Caliburn.Micro;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// LadderEditorView.xaml 的互動邏輯
    /// </summary>
    public partial class LadderEditorView : UserControl, IDisposable
    {
        /// <summary>
        /// Each construction registers the custom split-button link control with DevExpress's
        /// shared Default creator, so the mapping applies to every BarSplitButtonItemLink that
        /// creator builds, not only the links in this view.
        /// </summary>
        public LadderEditorView()
        {
            InitializeComponent();

            var barItemLinkControlCreator = DevExpress.Xpf.Bars.BarItemLinkControlCreator.Default;
            barItemLinkControlCreator.RegisterObject(typeof(DevExpress.Xpf.Bars.BarSplitButtonItemLink), typeof(CustomBarSplitButtonItemLinkControl), (object link) => (new CustomBarSplitButtonItemLinkControl((DevExpress.Xpf.Bars.BarSplitButtonItemLink)link)));
        }

        /// <summary>
        /// Set only by ZoomEditItem_PreviewMouseDown to the sender of that event and cleared by
        /// OnClosed; GetZoomEditorPosition and FocusOnZoomEditor treat it as a ComboBoxEdit and
        /// fall back to doing nothing when it is null or another type.
        /// </summary>
        public object ZoomEditor { get; set; }

        /// <summary>
        /// IsFunctionBlock is set before LadderCanvasView.Create because the canvas receives that
        /// flag; any POU type other than FUNCTION_BLOCK yields false.
        /// </summary>
        public static LadderEditorView Create(LDWorkSheet ldWorkSheet, PouType pouType, bool isTransition = false, bool isAction = false, string transitionName = "")
        {
            var userControl = new LadderEditorView();
            userControl.DataContext = new LadderEditorVM();
            var viewModel = userControl.DataContext as LadderEditorVM;
            viewModel.IsFunctionBlock = pouType == PouType.FUNCTION_BLOCK;
            viewModel.IsTransition = isTransition;
            viewModel.IsAction = isAction;
            viewModel.TransitionName = transitionName;
            // This subscription is the one Dispose removes; while it stays attached, the view
            // model's event keeps a reference to this view.
            viewModel.OnUpdateToolButtonsEnableStateEvent += userControl.OnUpdateToolButtonsEnableStateHandler;
            viewModel.LadderCanvasView = LadderCanvasView.Create(ldWorkSheet, viewModel.IsFunctionBlock);
            return userControl;
        }
        #region Events

        /// <summary>
        /// Finds the open document panel whose LadderEditorView is this instance and stops at the
        /// first match; if the layout manager is not a LayoutManager, or no panel matches, nothing
        /// changes.
        /// </summary>
        public void SyncLibraryToolBox()
        {
            string NodeID;
            LayoutManager lm = IoC.Get<ILayoutManager>() as LayoutManager;
            if (null == lm)
                return;

            var layouts = from layout in lm.Layouts.OfType<IDocumentPanel>()
                          select layout;
            LadderViewModel focusFBD = null;

            foreach (var l in layouts)
            {
                focusFBD = l as LadderViewModel;
                if (null != focusFBD && focusFBD.LadderEditorView == this)
                {
                    // The tree node ID is the part of ContentId before the first '/', for example
                    // "Main/Action1" gives "Main", while a ContentId with no slash is used whole.
                    string[] strs = focusFBD.ContentId.ToString().Split('/');
                    if (strs.Length > 1)
                    {
                        NodeID = strs[0];
                    }
                    else
                    {
                        NodeID = focusFBD.ContentId.ToString();
                    }
                    var tm = IoC.Get<ITreeViewManager>();
                    var nodes = from node in tm.TreeNodeItems
                                where node.ContentId.ToString().Equals(NodeID)
                                select node;
                    // When no tree node has a matching ContentId the current tree selection is
                    // left as it is, but the library node manager is still told about the focused
                    // document.
                    if (nodes.Any())
                    {
                        tm.SelectedItem = nodes.First();
                    }
                    var lnm = IoC.Get<ILibraryNodeManager>();
                    lnm.CurrentDocumentChanged(focusFBD);
                    break;
                }
            }
        }

        private void LadderBar_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // FocusView is recorded before syncing so the view model knows which bar holds focus
            // when the library toolbox reacts.
            var viewModel = this.DataContext as LadderEditorVM;
            viewModel.FocusView = sender;
            SyncLibraryToolBox();
        }

        #endregion

        #region IDisposable
        public void Dispose()
        {
            // The count check stops the handler from being removed when nothing is attached; the
            // cast assumes DataContext is still a LadderEditorVM.
            var viewModel = this.DataContext as LadderEditorVM;
            if (viewModel.UpdateToolButtonsEnableStateEventCount > 0)
            {
                viewModel.OnUpdateToolButtonsEnableStateEvent -= OnUpdateToolButtonsEnableStateHandler;
            }
        }

        /// <summary>
        /// 當 Ladder Document 被關閉時
        /// </summary>
        public void OnClosed()
        {
            // Dropping the captured zoom editor makes later GetZoomEditorPosition calls return 0
            // and FocusOnZoomEditor calls return without effect.
            ZoomEditor = null;
        }
        #endregion

        #region Update Event

        /// <summary>
        /// 每次 Tab 頁面切換，連接事件
        /// </summary>
        public void OnUpdateToolButtonsEnableStateHandler()
        {
            var viewModel = this.DataContext as LadderEditorVM;

            // Each update restores the ladder bar at 30 units tall and collapses the inline ST bar
            // to zero height, so a bar left showing by another mode is reset.
            LdBarContainerControl.Visibility = Visibility.Visible;
            LdBarContainerControl.Height = 30d;
            InlineSTBarContainerControl.Visibility = Visibility.Collapsed;
            InlineSTBarContainerControl.Height = 0d;

            ContactOption.IsEnabled = viewModel.LdContactFunction.ContactEnabled;
            ContactOption.IsVisible = viewModel.EditFuncVisible && viewModel.OnIsToolExisted(LDToolPattern.IL_CONTACT);
            var ladderCanvasVM = (viewModel.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
            // With device info, the inverse transition contacts are disabled for any platform
            // other than FWNONE and FWPLATFORMC; for those two platforms their current enabled
            // state is left untouched.
            if (ladderCanvasVM.DeviceInfoObject != null)
            {
                //_FWNONE, _FWPLATFORMA, _FWPLATFORMB, _FWPLATFORMC
                if (DeviceOption.GetFwPlatform(ladderCanvasVM.DeviceInfoObject.ProductType, ladderCanvasVM.DeviceInfoObject.ProductSeries) != DeviceOption.E_FW_PLATFORM.FWNONE
                    && DeviceOption.GetFwPlatform(ladderCanvasVM.DeviceInfoObject.ProductType, ladderCanvasVM.DeviceInfoObject.ProductSeries) != DeviceOption.E_FW_PLATFORM.FWPLATFORMC)
                {
                    ContactInversePositiveTransition.IsEnabled = false;
                    ContactInverseNegativeTransition.IsEnabled = false;
                }
            }
            else
            {
                //b v0.3 舊檔格式不存在檢驗式
                //硬體特性判斷
                if (viewModel.OnIsToolExisted(LDToolPattern.IL_CONTACT_INVERSE_TRANSITION_OUTPUT))
                {
                    ContactInversePositiveTransition.IsEnabled = true;
                    ContactInverseNegativeTransition.IsEnabled = true;
                }
                else if (!viewModel.OnIsToolExisted(LDToolPattern.IL_CONTACT_INVERSE_TRANSITION_OUTPUT))
                {
                    ContactInversePositiveTransition.IsEnabled = false;
                    ContactInverseNegativeTransition.IsEnabled = false;
                }
            }
            //Software IsFunctionBlock的情況
            if (viewModel.OnIsToolExisted(LDToolPattern.IL_JUMP_NONE)
                && (((viewModel.LadderCanvasView as LadderCanvasView).DataContext) as LadderCanvasVM).OnIsFunctionBlockHandler())
            {
                ContactPositiveTransition.IsEnabled = false;
                ContactNegativeTransition.IsEnabled = false;
                ContactInversePositiveTransition.IsEnabled = false;
                ContactInverseNegativeTransition.IsEnabled = false;
            }

            // Coil, jump, block, the enable-all-networks toggle and the jump label are hidden in
            // transition mode, while contact, trigger and compare options stay visible there.
            CoilOption.IsEnabled = viewModel.LdCoilFunction.CoilEnabled;
            CoilOption.IsVisible = viewModel.EditFuncVisible && !viewModel.IsTransition && viewModel.OnIsToolExisted(LDToolPattern.IL_OUTPUT);

            JumpOption.IsEnabled = viewModel.LdJumpFunction.JumpEnabled;
            JumpOption.IsVisible = viewModel.EditFuncVisible && !viewModel.IsTransition && viewModel.OnIsToolExisted(LDToolPattern.IL_JUMP);

            TriggerOption.IsEnabled = viewModel.LdTriggerFunction.TriggerOptionEnabled;
            TriggerOption.IsVisible = viewModel.EditFuncVisible && viewModel.OnIsToolExisted(LDToolPattern.IL_TRIGGER);

            CompareOption.IsEnabled = viewModel.LdCommandFunction.CompareOperationEnabled;
            CompareOption.IsVisible = viewModel.EditFuncVisible && viewModel.OnIsToolExisted(LDToolPattern.IL_COMPARE_OPERATION);

            // Enabling needs the symbol-address pattern, but visibility below depends only on the
            // symbol-address-mode pattern and ignores EditFuncVisible.
            ContentOption.IsEnabled = viewModel.LdSymbolAddressFunction.SymbolAddressModeSwitchingEnabled && viewModel.OnIsToolExisted(LDToolPattern.IL_SYMBOL_ADDRESS);

            //針對有支援的FW才可顯示切換按鈕
            //如InLine Structured Text
            ContentOption.IsVisible = viewModel.OnIsToolExisted(LDToolPattern.IL_SYMBOL_ADDRESS_MODE);

            BlockOption.IsEnabled = viewModel.LdBlockFunction.BlockOperationEnabled;
            BlockOption.IsVisible = viewModel.EditFuncVisible && !viewModel.IsTransition && viewModel.OnIsToolExisted(LDToolPattern.IL_BLOCKOPERATION);

            ToggleEnableAllNetworks.IsVisible = viewModel.EditFuncVisible && !viewModel.IsTransition;

            JumpLabel.IsVisible = viewModel.EditFuncVisible && !viewModel.IsTransition && viewModel.OnIsToolExisted(LDToolPattern.IL_JUMP);
        }

        /// <summary>
        /// 根據FW產生該專案能編輯的更比較運算指令
        /// </summary>
        /// <param name="item"></param>
        /// <param name="logicCommands"></param>
        public void InitialLogicCommandList(ProgrammingToolboxItem item, ref List<string> logicCommands)
        {
            // Each compare popup entry whose content text names a tool under the given toolbox
            // item is shown and added to logicCommands if not already present; every other entry
            // is hidden. Entries are only appended, never removed, so the list accumulates across
            // calls.
            var compareOptionPopup = CompareOption.PopupControl as DevExpress.Xpf.Bars.PopupMenu;
            foreach (DevExpress.Xpf.Bars.BarButtonItemLink barButtonItemLink in compareOptionPopup.ItemLinks)
            {
                var command = barButtonItemLink.ActualContent.ToString();
                if (IsLogicCommandExist(command, item))
                {
                    if (!logicCommands.Contains(command))
                    {
                        logicCommands.Add(command);
                    }
                    barButtonItemLink.IsVisible = true;
                }
                else
                {
                    barButtonItemLink.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// 是否存在指令在指定FW Toolbox
        /// </summary>
        /// <param name="command"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsLogicCommandExist(string command, ProgrammingToolboxItem item)
        {
            // The string == comparison is ordinal and case-sensitive; an item with no child nodes
            // returns false.
            bool exist = false;

            foreach (IDIATreeNodeItem treeItem in item.Nodes)
            {
                IToolBoxItem ldt = (IToolBoxItem)treeItem;
                if (command == ldt.DisplayName)
                {
                    exist = true;
                    break;
                }
            }

            return exist;
        }

        #endregion

        #region Zoom & DecimalEditor

        /// <summary>
        /// 清除 Toolbar 編輯狀態
        /// </summary>
        public void ClearToolbarEditingState()
        {
            // After this reset IsOnToolbarEditor reports false until a mouse-down on either editor
            // or a zoom validation sets a flag again.
            var viewModel = this.DataContext as LadderEditorVM;
            viewModel.IsDecimalPlaceEditorFocused = false;
            viewModel.IsZoomEditorFocused = false;
        }

        /// <summary>
        /// 當前焦點是否在 Toolbar 的編輯器當中
        /// </summary>
        /// <returns></returns>
        public bool IsOnToolbarEditor()
        {
            var viewModel = this.DataContext as LadderEditorVM;
            return viewModel.IsDecimalPlaceEditorFocused || viewModel.IsZoomEditorFocused;
        }

        public int GetZoomEditorPosition()
        {
            // The caret index read here can be passed back to FocusOnZoomEditor to restore the
            // cursor; 0 is returned when no zoom editor has been captured.
            var comboBoxEdit = this.ZoomEditor as ComboBoxEdit;
            if (comboBoxEdit != null)
            {
                return comboBoxEdit.CaretIndex;
            }
            return 0;
        }

        /// <summary>
        /// 讓 ComboBoxEdit 獲取焦點
        /// </summary>
        public void FocusOnZoomEditor(int caretIndex = 0)
        {
            // Focus is given first, then a zero-length selection at caretIndex places the cursor
            // without selecting text.
            var comboBoxEdit = this.ZoomEditor as ComboBoxEdit;
            comboBoxEdit?.Focus();

            if (comboBoxEdit == null)
            {
                return;
            }

            comboBoxEdit.Select(caretIndex, 0);
        }

        /// <summary>
        /// Zoom 驗證完畢事件
        /// </summary>
        private void Zoom_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // IsValid is never changed here, so every zoom value passes this handler; it only
            // marks the zoom editor as focused and consumes the event.
            var viewModel = this.DataContext as LadderEditorVM;
            viewModel.IsZoomEditorFocused = true;
            e.Handled = true;
        }

        /// <summary>
        /// DecimalPlace 驗證完畢事件
        /// </summary>
        private void DecimalPlace_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // A null value returns before Handled is set, while an empty string skips all checks
            // and is marked handled with no error.
            if (e.Value == null)
            {
                return;
            }
            string value = e.Value.ToString();
            if (!string.IsNullOrEmpty(e.Value.ToString()))
            {
                // The check uses decimal parsing; a value such as "2.5" that passes it but is not
                // a whole number, or is too large for an int, is rejected with the range text;
                // "1e3" fails the parse and is reported invalid.
                if (isDecimal(value))
                {
                    int temp;
                    // The allowed range is 0 to 12 inclusive: "12" passes, while "13" and "-1"
                    // parse as decimals and then fail with the out-of-range message.
                    if (!int.TryParse(value, out temp) || temp > 12 || temp < 0)
                    {
                        e.IsValid = false;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE") + " (0~12)";
                    }
                }
                else
                {
                    e.IsValid = false;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Parsing uses decimal.Parse with the current culture, and any exception it throws,
        /// including format and overflow, is turned into false.
        /// </summary>
        private bool isDecimal(string value)
        {
            try
            {
                decimal.Parse(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        private void DecimalPlace_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var viewModel = this.DataContext as LadderEditorVM;
            // The flag is set on mouse-down, before the editor itself gains focus.
            viewModel.IsDecimalPlaceEditorFocused = true;
        }

        private void ZoomEditItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This is the only place ZoomEditor is assigned.
            ZoomEditor = sender;
            var viewModel = this.DataContext as LadderEditorVM;
            viewModel.IsZoomEditorFocused = true;
        }

        private void ToolBarControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The refresh runs only when the bar becomes visible and already holds bars;
            // BeginInvoke queues it on the dispatcher instead of running it inline, and bars that
            // are not ToolBarControl are skipped.
            if ((bool)e.NewValue == true && LdBarContainerControl.Bars.Count > 0)
            {
                //this is necessary to force toolbar to update layout after tabs is added
                this.Dispatcher.BeginInvoke(new Action(
                    delegate ()
                    {
                        foreach (DevExpress.Xpf.Bars.Native.IBar item in LdBarContainerControl.Bars)
                        {
                            if (item is DevExpress.Xpf.Bars.ToolBarControl)
                            {
                                (item as DevExpress.Xpf.Bars.ToolBarControl).UpdateLayout();
                            }
                        }
                    }));
            }
        }

        private void ToolBarControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This mirrors the visibility handler but reacts to the bar becoming enabled, queuing
            // the same deferred layout update for each ToolBarControl.
            if ((bool)e.NewValue == true && LdBarContainerControl.Bars.Count > 0)
            {
                //this is necessary to force toolbar to update layout after tabs is added
                this.Dispatcher.BeginInvoke(new Action(
                    delegate ()
                    {
                        foreach (DevExpress.Xpf.Bars.Native.IBar item in LdBarContainerControl.Bars)
                        {
                            if (item is DevExpress.Xpf.Bars.ToolBarControl)
                            {
                                (item as DevExpress.Xpf.Bars.ToolBarControl).UpdateLayout();
                            }
                        }
                    }));
            }
        }
    }
}
