using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.EtherNetIP.Structure;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter
{
    /// <summary>
    /// Right pane of the EtherNet/IP parameter page: the items of the chosen parameter group as a
    /// tree (name, set value, present value), read from the device when the group is opened.
    /// </summary>
    internal sealed class UserControl_EipParameter_RightPane : CommonEditAreaTreeList
    {
        private readonly TreeList _treeList = new TreeList { Dock = DockStyle.Fill };

        public UserControl_EipParameter_RightPane()
        {
            _treeList.KeyFieldName = "ID";
            _treeList.ParentFieldName = "ParentID";
            _treeList.CustomNodeCellEdit += (s, e) =>
            {
                if (_treeList.GetDataRecordByNode(e.Node) is UserControl_EipParameter_RightPane_ViewModel vm)
                {
                    e.RepositoryItem = vm.CustomNodeCellEdit(e.Column.FieldName) ?? e.RepositoryItem;
                }
            };
            _treeList.ShowingEditor += (s, e) =>
            {
                e.Cancel = _viewController == null || !_viewController.IsCellContentSelectable(_treeList.GetDataRecordByNode(_treeList.FocusedNode), _treeList.FocusedColumn?.FieldName);
            };
            Controls.Add(_treeList);
        }

        /// <summary>
        /// Shows the group of the node's module; unless only the cached values are wanted, the group
        /// is first read from the device.
        /// </summary>
        public async Task UpdateFocusAsync(NodeInfo_EIP_Base nodeInfoEip, EipParameterGroupType groupType, BuildingBlock focusElement, bool cachedOnly)
        {
            _viewController?.Dispose();
            var controller = UserControl_EipParameter_RightPane_ViewController.CreateController(nodeInfoEip, focusElement, groupType);
            _viewController = controller;
            controller.RefreshDataSource = () => BeginInvokeRefresh(controller);
            if (!cachedOnly && controller.CanUploadFromDevice)
            {
                await controller.UploadFromDeviceAsync();
            }
            if (_viewController == controller)
            {
                _treeList.DataSource = controller.ViewModelList;
                _treeList.ExpandAll();
            }
        }

        /// <summary>The rows may be rebuilt off the UI thread, so the tree is refreshed on it.</summary>
        private void BeginInvokeRefresh(CommonEditAreaTreeList_ViewController controller)
        {
            if (_viewController != controller || !IsHandleCreated)
            {
                return;
            }
            BeginInvoke(new System.Action(() => _treeList.RefreshDataSource()));
        }
    }
}
