using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode
{
    /// <summary>
    /// Diagnosis tree header、clear all data and refresh data device online info
    /// 診斷樹頭，清除全部數據和刷新設備在線信息數據
    /// </summary>
    public sealed partial class UserControl_Diagnosis : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Structure of UserControl_Diagnosis class.
        /// UserControl_Diagnosis類的結構
        /// </summary>
        /// <param name="nodeInfoShell"></param>
        public UserControl_Diagnosis(SolsaVel.Network.Structure.NodeInfoShell nodeInfoShell)
        {
            // The tree list is forced to initialize right after the designer code so that its
            // columns exist before any data source is bound in Redraw.
            InitializeComponent();
            this.treeListDiagnosis.ForceInitialize();

            // The shell is only stored here; no device is read until Redraw picks a controller for
            // a focused module.
            _nodeInfoShell = nodeInfoShell;
        }

        private ViewController _viewController = null;
        private SolsaVel.Network.DeviceBase.ModuleBase _moduleBase = null;

        #region || Properties

        /// <summary>
        /// Title of the device diagnosis page
        /// 設備診斷頁眉
        /// </summary>
        public string Caption
        {
            get { return SolsaVel.Language.UserInterface.Diagnosis; }
        }

        private SolsaVel.Network.Structure.NodeInfoShell _nodeInfoShell;

        #endregion

        #region || Event 方法

        /// <summary>
        /// Initial device diagnosis on load function.
        /// 初始化設備診斷加載功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UC_DdfDiagnosis_Load(object sender, EventArgs e)
        {
            this.Initial();
        }

        /// <summary>
        /// Initialize device diagnosis tree list.
        /// 初始化設備診斷樹列表
        /// </summary>
        private void Initial()
        {
            this.treeListDiagnosis.OptionsBehavior.Editable = false;
            this.treeListDiagnosis.OptionsSelection.EnableAppearanceFocusedCell = false;

            // The indicator column holds the one-based row number; 30 logical units is scaled to
            // the current DPI so the number fits on high-DPI screens.
            this.treeListDiagnosis.IndicatorWidth = DPI.LogicalToDeviceUnits(30);
        }

        /// <summary>
        /// Clear all error logs of the selected module.
        /// 清理所選模塊的全部錯誤記錄
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonDeleteAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ClearErrorLog();
        }

        /// <summary>
        /// Refresh the error log of the selected module.
        /// 刷新所選模塊的錯誤日誌
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItemRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.RefreshErrorLog();
        }

        /// <summary>
        /// Disabled Cell Event.
        /// 禁用單元事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListDiagnosis_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // Each cell gets a plain text editor, which keeps the combo box from the repository
            // from being used for cells; editing is turned off in Initial anyway.
            e.RepositoryItem = new RepositoryItemTextEdit();
        }

        private void TreeListDiagnosis_CustomDrawNodeIndicator(object sender, CustomDrawNodeIndicatorEventArgs e)
        {
            e.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            e.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;

            // Row numbers follow the visible order, so the first visible node shows 1, not its
            // index in the data source.
            e.Info.DisplayText = (treeListDiagnosis.GetVisibleIndexByNode(e.Node) + 1).ToString();
        }

        /// <summary>
        /// Update reference for the current node-key.
        /// 更新用於當前節點鍵的引用
        /// </summary>
        /// <param name="element">Focus node key / 焦點節點鍵</param>
        /// <param name="nodeInfoShell">Node Info Shell / 節點信息列表</param>
        public void UpdateFocus(BuildingBlock element, SolsaVel.Network.Structure.NodeInfoShell nodeInfoShell)
        {
            // The shell is swapped only when a different instance is passed, so the same shell is
            // kept when the caller passes it again.
            if (!object.ReferenceEquals(_nodeInfoShell, nodeInfoShell))
            {
                _nodeInfoShell = nodeInfoShell;
            }

            this.Redraw(element);
        }

        /// <summary>換頁時重新繪製
        /// Reset device diagnosis table.
        /// 重置設備診斷表
        /// </summary>
        /// <param name="focus">Block element / 塊元素</param>
        public void Redraw(BuildingBlock focus)
        {
            // A new controller is built on every focus change, so data from the old module is not
            // carried over; the previous list is dropped with it.
            SolsaVel.Network.Operator.NodeOperator nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
            _moduleBase = nodeOperator.GetModuleBase(focus.RackId, focus.ModuleId);

            switch (_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType)
            {
                case DeviceType.AS:
                    _viewController = new ViewControllerAs(_nodeInfoShell, focus.NodeId, _moduleBase);
                    break;
                case DeviceType.AH:
                    _viewController = new ViewControllerAh(_nodeInfoShell, focus.NodeId, _moduleBase);
                    break;
                default:
                    // For device types other than AS and AH, no controller is set and the tree is
                    // emptied, so nothing of the previous module is shown.
                    _viewController = null;
                    this.treeListDiagnosis.DataSource = null;
                    this.barButtonDeleteAll.Enabled = false;
                    return;
            }

            this.treeListDiagnosis.DataSource = _viewController.GetViewModelList();
            // The clear button follows the controller; for AS it is off when the main module is an
            // As524cVariantCpuBase.
            this.barButtonDeleteAll.Enabled = _viewController.CanSendClearLogRequest;
        }

        /// <summary>
        /// Update the reference diagnostic table information in the node key on the input page.
        /// 根據輸入頁面中的節點鍵更新顯示診斷表的信息
        /// </summary>
        public void RefreshErrorLog()
        {
            // Refresh does nothing until Redraw has picked a controller.
            _viewController?.RefreshErrorLog();
        }

        /// <summary>
        ///  Clear selected modules for errors and warning messages.
        ///  清除錯誤和警告消息的錯誤或警告的所選模塊
        /// </summary>
        public void ClearErrorLog()
        {
            if (_viewController == null)
            {
                return;
            }

            _viewController.ClearErrorLog();
        }

        public bool RefreshIfVisible()
        {
            // Returns false when no controller is set or the module type has no error log view, so
            // the caller can tell whether a refresh was started.
            if (_viewController == null || !_viewController.IsVisible())
            {
                return false;
            }

            this.RefreshErrorLog();
            return true;
        }

        #endregion
    }
}
