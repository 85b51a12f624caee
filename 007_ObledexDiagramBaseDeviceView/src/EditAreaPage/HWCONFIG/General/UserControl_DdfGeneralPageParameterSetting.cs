/*
 * Shows a parameter table for one group inside a single tab and hands the per-cell decisions
 * (editor choice, editability, colors, row visibility) to a view controller. The view controller
 * type is supplied to the constructor, and UpdateFocus creates a new instance of it each time the
 * focused block or group changes. The constructor records each column's designer visible index
 * once, and UpdateFocus reapplies column visibility from that record for each new group. UiState
 * gates editing: outside Offline, every editor is cancelled and SetValue cells are painted as not
 * editable. Most grid event handlers assume UpdateFocus has already created a controller.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using MoreLinq.Extensions;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.ProjectFile;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ViewModel;
using SolsaVel.Network.Structure;
using SolsaVel.Common.CustomUI;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ApiDesign", "RS0051:Do not expose internal types", Justification = "<暫止>")]
    internal sealed partial class UserControl_DdfGeneralPageParameterSetting : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Uis the state.
        /// </summary>
        public SolsaVel.Common.Utility.UiState UiState { get; private set; } = UiState.Offline;

        /// <summary>
        /// Parameter Setting TreeList 原始的欄順位
        /// <para>因為可以識別XML裡的Group與其所對應的ParameterSettingView對象為何，因此其欄位順位也被記錄在該對象裡面</para>
        /// <para>但為減輕每次切換都還要自行記憶先前的Visible順位，故使用字典暫存原始欄順位，避免切換群組後會跟著都跑掉</para>
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, int> _originalVisibleIndexOfTreeListParameterSetting;

        /// <summary>
        /// The type of view controller
        /// </summary>
        private readonly System.Type _viewControllerType;

        /// <summary>
        /// view controller: 用於整理資料給appearance or behavior控制
        /// </summary>
        private UserControl_DdfGeneralPageParameterSetting_ViewController? _viewController;

        /// <summary>
        /// The given type must yield an instance of
        /// UserControl_DdfGeneralPageParameterSetting_ViewController, because UpdateFocus casts the
        /// factory result with "as" and then dereferences it.
        /// </summary>
        public UserControl_DdfGeneralPageParameterSetting(Type viewControllerType)
        {
            _viewControllerType = viewControllerType;
            _originalVisibleIndexOfTreeListParameterSetting = new();

            this.InitializeComponent();

            // ForceInitialize runs before the snapshot, so the VisibleIndex values read next come
            // from the finished designer setup.
            this.treeListParameterSetting.ForceInitialize();

            // Taken only once, so each later group starts from the designer's column order rather
            // than from whatever the previous group left behind.
            this.RemembeOriginalOrderOfTreeListParameterSetting();
      
            this.SetSearchBehavior();
        }

        /// <summary>
        /// <para>Sets the UI state.</para>
        /// </summary>
        /// <param name="uiState">The UI state.</param>
        public void SetUiState(SolsaVel.Common.Utility.UiState uiState)
        {
            // Setting the same state again skips the repaint.
            if (this.UiState == uiState)
            {
                return;
            }

            this.UiState = uiState;

            // The repaint makes CustomDrawNodeCell run again, so SetValue coloring follows the new
            // state.
            this.treeListParameterSetting.Refresh();
        }

        /// <summary>
        /// 記住Parameter Setting Tree List的各欄位順位
        /// </summary>
        public void RemembeOriginalOrderOfTreeListParameterSetting()
        {
            foreach (TreeListColumn column in this.treeListParameterSetting.Columns)
            {
                // Keyed by FieldName, and every designer column has a distinct field name, so all
                // nine columns are recorded.
                _originalVisibleIndexOfTreeListParameterSetting[column.FieldName] = column.VisibleIndex;
            }
        }

        /// <summary>
        /// 更新focus
        /// </summary>
        /// <param name="focus">The focus.</param>
        public void UpdateFocus(NodeInfoShell nodeInfoShell, IGroupBase group, SolsaVel.ProjectFile.V0008.BuildingBlock focus)
        {
            try
            {
                // BeginUpdate is paired with EndUpdate in the finally block, so the grid is
                // unlocked even if creating the controller throws.
                this.treeListParameterSetting.BeginUpdate();

                this.xtraTabPage1.Text = group.Name;

                // The previous controller is disposed before being replaced, so only one
                // controller is tied to the grid at a time.
                _viewController?.Dispose();
                _viewController =
                    InstanceFactory.CreateInstance(_viewControllerType, nodeInfoShell, focus, group)
                        as UserControl_DdfGeneralPageParameterSetting_ViewController;

                // If the factory result is not the expected controller type, the cast gives null
                // and this line throws.
                this.treeListParameterSetting.DataSource = _viewController!.ViewModelList;

                foreach (TreeListColumn column in this.treeListParameterSetting.Columns)
                {
                    // Each column's visibility is decided from its original index in the snapshot.
                    // A column whose field name was not recorded would make the dictionary lookup
                    // throw.
                    _viewController
                        .SetColumnVisibility(column, _originalVisibleIndexOfTreeListParameterSetting[column.FieldName]);
                }

                _viewController.RefreshDataSource =
                    () =>
                    {
                        // The index of the top visible node is saved and restored around
                        // RefreshDataSource, so reloading the data keeps the user's scroll
                        // position.
                        var topVisibleNodeIndex = this.treeListParameterSetting.TopVisibleNodeIndex;
                        this.treeListParameterSetting.RefreshDataSource();
                        this.treeListParameterSetting.TopVisibleNodeIndex = topVisibleNodeIndex;
                    };
            }
            finally
            {
                this.treeListParameterSetting.EndUpdate();
            }
        }

        /// <summary>
        /// Called once from the constructor; turns on the find panel and sets the filter permission
        /// of each column.
        /// </summary>
        private void SetSearchBehavior()
        {
            // 設定搜尋行為
            this.treeListParameterSetting.OptionsFind.AllowFindPanel = true;

            // 啟用名稱行的filter行為
            foreach (TreeListColumn tlc in this.treeListParameterSetting.Columns)
            {
                bool enable = tlc.Name == "Name";
                tlc.OptionsFilter.AllowFilter = enable;
            }
        }

        /// <summary>
        /// treeListParameterSetting
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GetCustomNodeCellEditEventArgs"/> instance containing the event data.</param>
        private void TreeListParameterSetting_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // The row's data object goes to the controller, which picks the cell's editor for that
            // row and column.
            var vmModel = this.treeListParameterSetting.GetDataRecordByNode(e.Node);

            _viewController!.ViewModel_CustomNodeCellEdit(sender, vmModel, e);
        }

        /// <summary>
        /// Handles the CustomRowFilter event of the treeListParameterSetting control.
        /// <para>將被厘清的列給設為不顯示</para>
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CustomRowFilterEventArgs"/> instance containing the event data.</param>
        private void TreeListParameterSetting_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            // Row visibility comes only from the view model's Visible flag. Setting Handled tells
            // the grid to use this result in place of its own filter.
            var vmModel = (sender as TreeList)!.GetDataRecordByNode(e.Node) as VM_ParameterSetting;

            e.Visible = vmModel!.Visible;

            e.Handled = true;
        }

        /// <summary>
        /// Determines whether [is control can edit] [the specified cell formatting information].
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        private void TreeListParameterSetting_ShowingEditor(object sender, CancelEventArgs e)
        {
            var treeListParameterSetting = sender as TreeList;

            // Events raised by any other TreeList are ignored.
            if (treeListParameterSetting != this.treeListParameterSetting)
            {
                return;
            }

            // 不為離線時全部都不給編輯
            if (this.UiState != SolsaVel.Common.Utility.UiState.Offline)
            {
                e.Cancel = true;
                return;
            }

            // Editability is decided per row and per field name, using the focused node's record
            // and the focused column.
            var vmModel = this.treeListParameterSetting.GetDataRecordByNode(this.treeListParameterSetting.FocusedNode) as VM_ParameterSetting;

            if (!_viewController!.IsCellEditable(vmModel, treeListParameterSetting!.FocusedColumn.FieldName))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 改變Parameter Setting資料格的背景前景顏色
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CustomDrawNodeCellEventArgs"/> instance containing the event data.</param>
        private void TreeListParameterSetting_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }

            // Records that are not VM_ParameterSetting keep the default painting.
            var vmModel = this.treeListParameterSetting.GetDataRecordByNode(e.Node) as VM_ParameterSetting;

            if (vmModel == null)
            {
                return;
            }

            // While not offline, SetValue cells get the not-editable background and return early,
            // so the controller's colors, including the edited-value foreground, are not applied
            // to them.
            if ((this.UiState != SolsaVel.Common.Utility.UiState.Offline) && (e.Column.FieldName == "SetValue"))
            {
                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                return;
            }

            var (foreColor, backColor) = _viewController!.GetCellColor(vmModel, e.Column.FieldName);

            // Only Yellow foreground and Gray background are mapped to skin colors; any other
            // value keeps the default appearance.
            if (foreColor == SolsaVel.Define.ViewModel.CellForeColor.Yellow)
            {
                e.Appearance.ForeColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.HAS_EDITED;
            }

            if (backColor == SolsaVel.Define.ViewModel.CellBackColor.Gray)
            {
                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
            }
        }

        private void TreeListParameterSetting_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // Selected nodes get the MOVE_SELECTED background. The designer turns off focused-row
            // appearance, so this is the row highlight that remains.
            if (e.Node.Selected)
            {
                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        /// <summary>
        /// The controller is disposed after the base control, and its RefreshDataSource callback is
        /// cleared so it no longer holds a lambda that refers to this control's tree list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);

            if (_viewController != null)
            {
                _viewController?.Dispose();
                _viewController.RefreshDataSource = null;
            }
        }
    }
}
