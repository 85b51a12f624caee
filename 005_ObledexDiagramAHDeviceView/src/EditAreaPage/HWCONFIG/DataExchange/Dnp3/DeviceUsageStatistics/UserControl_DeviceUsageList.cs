/*
 * Shows a read-only, three-column tree list of usage rows supplied by a view controller, and gives
 * multi-line D Address cells a word-wrapping memo editor. The constructor hooks the per-cell
 * editor event before any data is bound. UpdateFocus then enables sorting and binds the
 * controller's ViewModelList, and from then on the handler checks each bound record.
 */
using System;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3.DeviceUsageStatistics
{
    /// <summary>
    /// Standard work process devices usage list.
    /// </summary>
    internal partial class UserControl_DeviceUsageList : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Created once and reused for every multi-line AddressD cell, so the event handler never
        /// builds its own editor.
        /// </summary>
        private readonly RepositoryItemMemoEdit _multilineEdit;
        public UserControl_DeviceUsageList()
        {
            InitializeComponent();
            this.treeList.CustomNodeCellEdit +=  MyRestrictTreeList1_CustomNodeCellEdit;
            _multilineEdit = new RepositoryItemMemoEdit() { AutoHeight = true, WordWrap = true };
        }

        /// <summary>
        /// Turns sorting back on after the designer disabled it, then binds the list; records only
        /// become available to the cell-edit handler once this has run.
        /// </summary>
        public void UpdateFocus(UserControl_DeviceUsageList_ViewController vc)
        {
            this.treeList.OptionsCustomization.AllowSort = true;

            this.treeList.DataSource = vc.ViewModelList;
        }

        /// <summary>
        /// 設置多行讀取模式.
        /// </summary>
        private void MyRestrictTreeList1_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            TreeList tl = sender as TreeList;
            // Records that are not UserControl_DeviceUsageList_ViewModel become null here and keep
            // the default editor.
            var nodeType = tl.GetDataRecordByNode(e.Node) as UserControl_DeviceUsageList_ViewModel;

            if (nodeType != null)
            {
                if (e.Column.FieldName == nameof(UserControl_DeviceUsageList_ViewModel.AddressD) &&
                    string.IsNullOrWhiteSpace(nodeType.AddressD) == false)
                {
                    // Single-line or blank addresses keep the column's default editor. A value
                    // such as "D100" + NewLine + "D200" gets the wrapping editor so that both
                    // lines show.
                    if (nodeType.AddressD.Contains(Environment.NewLine))
                    {
                        e.RepositoryItem = _multilineEdit;
                    }
                }
            }
        }
    }
}
