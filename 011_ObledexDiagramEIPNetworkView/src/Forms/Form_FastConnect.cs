/*
 * A dialog for choosing device ports to attach to a network bus in one step. ViewController turns
 * the node, bus and connection lists into a flat BindingList of ViewModel rows (node, optional
 * module, port) linked by ID and ParentID; ports that already have a connection are disabled and
 * annotated with that bus's name. The tree list shows those rows, and the check handlers spread a
 * check up and down so that a checked node has one checked module and port. Picking a bus in the
 * lookup recomputes which rows are enabled. OK hands every checked port, paired with the chosen
 * bus id, to the callback passed in.
 */
using Message = SolsaVel.Language.Message;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraTreeList.Nodes;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP.Basic;
using SolsaVel.Language;
using DevExpress.XtraEditors;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.CustomUI;
using SolsaVel.Network.EtherNetIP;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Win;

namespace Obledex.Diagram.EIP.NetworkView.Forms
{
    public partial class Form_FastConnect :MyRestoreXtraForm
    {       private  ViewController _viewController;
        /// <summary>
        /// Callback that receives the chosen (bus id, port) pairs when OK is clicked; the form
        /// never keeps the result itself.
        /// </summary>
        private readonly Action<IEnumerable<(Guid networkBusID, BuildingBlock buildingBlock)>> _addNewNetworkConnectorByFastConnect;
        /// <summary>
        /// Bus picked in the lookup; Guid.Empty stands for the "new network" entry that
        /// GetNetworkBusListDataSource appends.
        /// </summary>
        private Guid _selectChangedNetworkBusid = Guid.Empty;
        public Form_FastConnect(Action<IEnumerable<(Guid networkBusID, BuildingBlock buildingBlock)>> addNewNetworkConnectorByFastConnect, IEnumerable<(Guid networkBusID, string networkBusName)> busBasicInfolist, IEnumerable<(Guid networkBusID, BuildingBlock buildingBlock)> connectionBasicInfoList, IEnumerable<NodeBasicInfo> nodeBasicInfoList)
        {
            // Controls must exist before Init, because Init binds the tree list and the lookup and
            // reads their nodes.
            InitializeComponent();
            _addNewNetworkConnectorByFastConnect = addNewNetworkConnectorByFastConnect;
            Init(busBasicInfolist, connectionBasicInfoList, nodeBasicInfoList);
        }

        #region Event

        /// <summary>
        /// Blocks user checks on disabled rows; rows are disabled at build time or by the bus
        /// selection handler.
        /// </summary>
        private void MyRestrictTreeListFastConnect_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(e.Node) is ViewModel model)) {
                return ;
            }

            if (!model.IsEnabled) {
                e.CanCheck = false;
            }
        }

        /// <summary>
        /// Draws the check box of a disabled row in the disabled state, so the user sees why
        /// BeforeCheckNode refuses it.
        /// </summary>
        private void MyRestrictTreeListFastConnect_CustomDrawNodeCheckBox(object sender, CustomDrawNodeCheckBoxEventArgs e)
        {
            if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(e.Node) is ViewModel model)) {
                return ;
            }

            if (!model.IsEnabled) {
                e.ObjectArgs.State = ObjectState.Disabled;
            }
        }

        /// <summary>
        /// Paints disabled rows with the skin's non-editable background so they read as locked.
        /// </summary>
        private void MyRestrictTreeListFastConnect_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(e.Node) is ViewModel model)) {
                return ;
            }

            if (!model.IsEnabled) {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
            }
        }

        /// <summary>
        /// Keeps the tree consistent after a user check, because AllowRecursiveNodeChecking is off
        /// and nothing else propagates checks.
        /// </summary>
        private void MyRestrictTreeListFastConnect_AfterCheckNode(object sender, NodeEventArgs e)
        {
            // Read before the switch; every propagated child and parent takes this same value.
            var isChecked = e.Node.Checked;
            if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(e.Node) is ViewModel model)) {
                return;
            }

            // Which rows are touched depends on the level of the row that was clicked.
            switch (model.DataType) {
                case TreeListType.Node: {
                        // Checking a node picks its first enabled port or module; unchecking
                        // clears every enabled child. Disabled children are never touched.
                        foreach (var node in e.Node.Nodes) {
                            if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(node) is ViewModel modelF)) {
                                continue;
                        }

                        // Port directly under the node: checking stops at the first enabled one,
                        // so only one port is selected.
                        if (modelF.DataType == TreeListType.Port && modelF.IsEnabled) {
                            node.Checked = isChecked;
                            if (isChecked) {
                                break;
                            }
                            else {
                                continue;
                            }
                        }
                        else if (modelF.DataType == TreeListType.Module && modelF.IsEnabled) {
                            node.Checked = isChecked;
                            foreach (var treeListNode in node.Nodes) {
                                if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(treeListNode) is ViewModel modelS)) {
                                    continue;
                            }

                            if (modelS.DataType == TreeListType.Port && modelS.IsEnabled) {
                                treeListNode.Checked = isChecked;
                                if (isChecked) {
                                    break;
                                }
                            }
                        }

                            // Stop after the first enabled module when checking, so only one
                            // module per node is selected.
                            if (isChecked)
                            {
                                break;
                            }
                        }
                        }
                        break;
                    }

                case TreeListType.Module: {
                        // A module check is mirrored on its node.
                        if (e.Node.ParentNode != null) {
                            e.Node.ParentNode.Checked = isChecked;
                    }

                    // When checking, every sibling module and its enabled ports are cleared, so
                    // one module per node stays selected.
                    if (isChecked) {
                            foreach (var node in e.Node.ParentNode.Nodes.Where(x => x.Id != e.Node.Id)) {
                                node.Checked = !isChecked;
                                foreach (var treeListNode in node.Nodes) {
                                    if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(treeListNode) is ViewModel modelF)) {
                                        continue;
                            }

                            if (modelF.DataType == TreeListType.Port && modelF.IsEnabled) {
                                treeListNode.Checked = !isChecked;
                            }
                        }
                    }
                    }

                    // If no port under the module is checked yet, the first enabled port is
                    // checked. When the module is unchecked, every enabled port is
                    // cleared here.
                    if (!isChecked || !e.Node.Nodes.Any(x => x.Checked == isChecked)) {
                        foreach (var node in e.Node.Nodes) {
                            if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(node) is ViewModel modelF)) {
                                continue;
                        }

                        if (modelF.DataType == TreeListType.Port && modelF.IsEnabled) {
                            node.Checked = isChecked;
                            if (isChecked) {
                                break;
                            }
                        }
                    }
                    }

                    break;
                }
                default: {
                        // Port row: a root row has no parent to update.
                        if (e.Node.ParentNode == null) {
                            return;
                    }

                    if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(e.Node.ParentNode) is ViewModel modelP)) {
                        return;
                    }

                    // Port directly under a node: the node follows the port's state; the radio
                    // style set in InitTreeList governs the sibling ports.
                    if (modelP.DataType == TreeListType.Node)
                    {
                        e.Node.ParentNode.Checked = isChecked;
                        break;

                    }
                    else if (modelP.DataType == TreeListType.Module) {
                            e.Node.ParentNode.Checked = isChecked;
                            e.Node.ParentNode.ParentNode.Checked = isChecked;
                        // When checking, the node's other modules and their enabled ports are
                        // cleared, so the checked path runs through this module only.
                        if (isChecked) {
                                    foreach (var node in e.Node.ParentNode.ParentNode.Nodes.Where(x => x.Id != e.Node.ParentNode.Id)) {
                                        node.Checked = !isChecked;
                                        foreach (var treeListNode in node.Nodes) {
                                            if (!(myRestrictTreeListFastConnect.GetDataRecordByNode(treeListNode) is ViewModel modelF)) {
                                                continue;
                                }

                                if (modelF.DataType == TreeListType.Port && modelF.IsEnabled) {
                                    treeListNode.Checked = !isChecked;
                                }
                            }
                        }
                            }
                    }
                        break;
                    }
            }
        }

        /// <summary>
        /// Marks the focused row with the skin's selection color.
        /// </summary>
        private void MyRestrictTreeListFastConnect_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Focused) {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        /// <summary>
        /// Every checked port row is paired with the bus currently chosen in the lookup. With
        /// Guid.Empty ("new network") each pair carries Guid.Empty. The OK button's DialogResult is
        /// OK.
        /// </summary>
        private void SimpleButtonOk_Click(object sender, EventArgs e)
        {

            _addNewNetworkConnectorByFastConnect(_viewController.GetTreeListResultList(_selectChangedNetworkBusid));
            Close();
        }

        /// <summary>
        /// Closes without calling the callback; the Cancel button's DialogResult is Cancel.
        /// </summary>
        private void SimpleButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void CheckEditSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Applies select-all or clear-all to every enabled node row and its enabled
            // descendants.
            void ChangeTreeListCheckState(bool isChecked)
            {
                foreach (var node in myRestrictTreeListFastConnect.GetNodeList().Where(x => myRestrictTreeListFastConnect.GetDataRecordByNode(x) is ViewModel && (myRestrictTreeListFastConnect.GetDataRecordByNode(x) as ViewModel).DataType == TreeListType.Node))
                {
                    if (myRestrictTreeListFastConnect.GetDataRecordByNode(node) is ViewModel model && model.IsEnabled)
                    {
                        // When selecting, a node that is already checked keeps its current port
                        // choice.
                        if (isChecked)
                        {
                            if (node.Checked)
                            {
                                continue;
                            }
                        }
                        node.Checked = isChecked;
                        // Children may be modules or, for single-module nodes, ports. A port child
                        // has no children, so the first enabled port is checked and the outer
                        // break ends the loop there.
                        foreach (var moduleNode in node.Nodes)
                        {
                            var moduleNodeViewModel = (myRestrictTreeListFastConnect.GetDataRecordByNode(moduleNode) as ViewModel);
                            if (!moduleNodeViewModel.IsEnabled)
                            {
                                continue;
                            }
                            moduleNode.Checked = isChecked;
                            foreach (var portNode in moduleNode.Nodes)
                            {
                                var portNodeViewModel = (myRestrictTreeListFastConnect.GetDataRecordByNode(portNode) as ViewModel);
                                if (!portNodeViewModel.IsEnabled)
                                {
                                    continue;
                                }
                                portNode.Checked = isChecked;
                                // Checking stops at the first enabled port of the module.
                                if (isChecked)
                                {
                                    break;
                                }
                            }
                            // Checking stops at the first enabled module; clearing walks all of
                            // them.
                            if (isChecked)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Only a fully checked state selects; an unchecked or indeterminate box clears.
            if ((sender as CheckEdit).CheckState == CheckState.Checked)
            {
                ChangeTreeListCheckState(true);
                return;
            }
            ChangeTreeListCheckState(false);
        }

        /// <summary>
        /// Recomputes which rows can be selected for the chosen bus and clears the checks it
        /// touches. The tree must already be bound, since the handler walks its nodes.
        /// </summary>
        private void LookUpEditNetworkBusList_EditValueChanged(object sender, EventArgs e)
        {
            this._selectChangedNetworkBusid=(Guid)(((LookUpEdit)sender).EditValue);
            var nodeList = myRestrictTreeListFastConnect.GetNodeList();
            // New network: ports with no connection that an earlier bus choice disabled are
            // enabled again, together with their parents. Ports with an existing connection stay
            // disabled.
            if (_selectChangedNetworkBusid == Guid.Empty)
            {
                foreach (var portNode in nodeList.Where(x => myRestrictTreeListFastConnect.GetDataRecordByNode(x) is ViewModel && (myRestrictTreeListFastConnect.GetDataRecordByNode(x) as ViewModel).DataType == TreeListType.Port))
                {
                    if (myRestrictTreeListFastConnect.GetDataRecordByNode(portNode) is ViewModel viewModel && viewModel.ConnectedNetworkBusId == Guid.Empty && !viewModel.IsEnabled)
                    {
                        portNode.Checked = false;
                        viewModel.IsEnabled = true;
                        // The port's parent is either the node itself or a module whose parent is
                        // the node; both levels are enabled again.
                        if ((myRestrictTreeListFastConnect.GetDataRecordByNode(portNode.ParentNode) as ViewModel).DataType == TreeListType.Node)
                        {
                            portNode.ParentNode.Checked = false;
                            (myRestrictTreeListFastConnect.GetDataRecordByNode(portNode.ParentNode) as ViewModel).IsEnabled = true;
                        }
                        else
                        {
                            portNode.ParentNode.Checked = false;
                            (myRestrictTreeListFastConnect.GetDataRecordByNode(portNode.ParentNode) as ViewModel).IsEnabled = true;
                            portNode.ParentNode.ParentNode.Checked = false;
                            (myRestrictTreeListFastConnect.GetDataRecordByNode(portNode.ParentNode.ParentNode) as ViewModel).IsEnabled = true;
                        }
                    }
                }
            }
            else
            {
                // A specific bus: a node that already has a port on that bus is locked as a whole,
                // so it cannot be given a second connection to the same bus.
                foreach (var nodeNode in nodeList.Where(x => myRestrictTreeListFastConnect.GetDataRecordByNode(x) is ViewModel && (myRestrictTreeListFastConnect.GetDataRecordByNode(x) as ViewModel).DataType == TreeListType.Node))
                {
                    // The first child's level tells whether the node holds ports directly or holds
                    // modules.
                    if ((myRestrictTreeListFastConnect.GetDataRecordByNode(nodeNode.Nodes.FirstOrDefault()) as ViewModel).DataType == TreeListType.Port)
                    {
                        if (nodeNode.Nodes.Any(x => (myRestrictTreeListFastConnect.GetDataRecordByNode(x) as ViewModel).ConnectedNetworkBusId == _selectChangedNetworkBusid))
                        {
                            (myRestrictTreeListFastConnect.GetDataRecordByNode(nodeNode) as ViewModel).IsEnabled = false;
                            nodeNode.Checked = false;
                            foreach (var portNode in nodeNode.Nodes)
                            {
                                portNode.Checked = false;
                                (myRestrictTreeListFastConnect.GetDataRecordByNode(portNode) as ViewModel).IsEnabled = false;
                            }
                        }
                        else
                        {
                            // The node stays enabled only if at least one port is free. Ports
                            // already connected to some other bus keep their disabled state from
                            // build time.
                            var editable = false;
                            foreach (var portNode in nodeNode.Nodes)
                            {
                                if ((myRestrictTreeListFastConnect.GetDataRecordByNode(portNode) as ViewModel).ConnectedNetworkBusId == Guid.Empty)
                                {
                                    editable = true;
                                    portNode.Checked = false;
                                    (myRestrictTreeListFastConnect.GetDataRecordByNode(portNode) as ViewModel).IsEnabled = true;
                                }
                            }
                            (myRestrictTreeListFastConnect.GetDataRecordByNode(nodeNode) as ViewModel).IsEnabled = editable;
                            nodeNode.Checked = false;
                        }
                    }
                    else
                    {
                        var isExistSelectUsedOBject = false;
                        foreach (var moduleNode in nodeNode.Nodes)
                        {
                            // Ends true if any module holds a port on the chosen bus; the break
                            // keeps a later module from resetting it.
                            isExistSelectUsedOBject = moduleNode.Nodes.Any(x => (myRestrictTreeListFastConnect.GetDataRecordByNode(x) as ViewModel).ConnectedNetworkBusId == _selectChangedNetworkBusid);
                            if (isExistSelectUsedOBject)
                            {
                                break;
                            }
                        }
                        if (isExistSelectUsedOBject)
                        {
                            nodeNode.Checked= false;
                            (myRestrictTreeListFastConnect.GetDataRecordByNode(nodeNode) as ViewModel).IsEnabled = false;
                            foreach (var moduleNode in nodeNode.Nodes)
                            {
                                moduleNode.Checked = false;
                                (myRestrictTreeListFastConnect.GetDataRecordByNode(moduleNode) as ViewModel).IsEnabled = false;
                                foreach (var portNode in moduleNode.Nodes)
                                {
                                    portNode.Checked = false;
                                    (myRestrictTreeListFastConnect.GetDataRecordByNode(portNode) as ViewModel).IsEnabled = false;
                                }
                            }
                        }
                        else
                        {
                            // A module is enabled if any of its ports is free, and the node if any
                            // of its modules is. For example, a node with M1 (all ports connected
                            // elsewhere) and M2 (one free port) ends with M1 disabled and both M2
                            // and the node enabled.
                            var isEnableNodeNode = false;
                            foreach (var moduleNode in nodeNode.Nodes)
                            {
                                var isEnableModuleNode = false;
                                foreach (var portNode in moduleNode.Nodes)
                                {
                                    if ((myRestrictTreeListFastConnect.GetDataRecordByNode(portNode) as ViewModel).ConnectedNetworkBusId == Guid.Empty)
                                    {
                                        isEnableModuleNode = true;
                                        portNode.Checked = false;
                                        (myRestrictTreeListFastConnect.GetDataRecordByNode(portNode) as ViewModel).IsEnabled = true;
                                    }
                                }
                                (myRestrictTreeListFastConnect.GetDataRecordByNode(moduleNode) as ViewModel).IsEnabled = isEnableModuleNode;
                                moduleNode.Checked = false;
                                isEnableNodeNode = isEnableModuleNode ? true : isEnableNodeNode;
                            }
                            (myRestrictTreeListFastConnect.GetDataRecordByNode(nodeNode) as ViewModel).IsEnabled = isEnableNodeNode;
                            nodeNode.Checked = false;
                        }

                    }
                }
            }
            // IsEnabled raises no change notification, so a repaint is needed for the custom draw
            // handlers to show the new states.
            myRestrictTreeListFastConnect.Refresh();
        }

        private void Form_FastConnect_Load(object sender, EventArgs e)
        {
            // Setting the box raises CheckedChanged, which runs select-all. This happens at load,
            // after InitLookUpEdit has already picked the first bus entry in the constructor.
            checkEditSelectAll.Checked = true;
        }
        #endregion

        #region Function
        /// <summary>
        /// Order matters: the controller builds the rows, the tree is bound to them, and only then
        /// is the lookup set up, because selecting its first entry runs the bus handler, which
        /// walks the bound tree.
        /// </summary>
        private void Init(IEnumerable<(Guid networkBusID, string networkBusName)> busBasicInfolist, IEnumerable<(Guid networkBusID, BuildingBlock buildingBlock)> connectionBasicInfoList, IEnumerable<NodeBasicInfo> nodeBasicInfoList)
        {
            _viewController = new ViewController(busBasicInfolist, connectionBasicInfoList, nodeBasicInfoList);
            InitTreeList(_viewController.GetTreeListDataSource());
            InitLookUpEdit(_viewController.GetNetworkBusListDataSource());
        }
        private void InitTreeList(BindingList<ViewModel> bindingList)
        {
            // The tree is initialized before its options and data source are set.
            myRestrictTreeListFastConnect.ForceInitialize();
            // Off, so check propagation comes only from the AfterCheckNode and select-all
            // handlers.
            myRestrictTreeListFastConnect.OptionsBehavior.AllowRecursiveNodeChecking = false;
            myRestrictTreeListFastConnect.OptionsBehavior.Editable = false;
            myRestrictTreeListFastConnect.OptionsBehavior.ReadOnly = true;
            // Check marks are stored in ViewModel.Checked, so GetTreeListResultList reads them
            // straight from the bound list.
            myRestrictTreeListFastConnect.CheckBoxFieldName = nameof(ViewModel.Checked);
            myRestrictTreeListFastConnect.DataSource = bindingList;
            myRestrictTreeListFastConnect.OptionsView.CheckBoxStyle = DefaultNodeCheckBoxStyle.Check;
            // Ports and modules have IsRadioBox set and node rows do not. Each parent holding them
            // therefore shows its children as radio buttons, and root rows never reach the
            // ParentNode access.
            foreach (var node in myRestrictTreeListFastConnect.GetNodeList())
            {
                var tag = myRestrictTreeListFastConnect.GetDataRecordByNode(node) as ViewModel;
                if (tag != null && tag.IsRadioBox)
                {
                    node.ParentNode.ChildrenCheckBoxStyle = NodeCheckBoxStyle.Radio;
                }
            }
            myRestrictTreeListFastConnect.ExpandToLevel(1);
        }
        private void InitLookUpEdit(IEnumerable<KeyValuePair<Guid, string>> dataSource)
        {
            // The entries are KeyValuePair objects, so Value is shown and Key, the bus id, becomes
            // EditValue.
            lookUpEditNetworkBusList.Properties.DataSource = dataSource;
            lookUpEditNetworkBusList.Properties.DisplayMember = "Value";
            lookUpEditNetworkBusList.Properties.ValueMember = "Key";
            lookUpEditNetworkBusList.Properties.ShowHeader = false;
            lookUpEditNetworkBusList.Properties.ForceInitialize();
            // Columns are generated from the pair's properties, and the Key column is hidden after
            // that.
            lookUpEditNetworkBusList.Properties.PopulateColumns();
            lookUpEditNetworkBusList.Properties.Columns["Key"].Visible = false;
            lookUpEditNetworkBusList.Properties.ShowFooter = false;
            // One row per entry, so the whole list shows without scrolling.
            lookUpEditNetworkBusList.Properties.DropDownRows = (int)dataSource.LongCount();
            lookUpEditNetworkBusList.Properties.Popup += new EventHandler(SetLookUpEditPopupWidthAsControl);
            // Selects the first entry: the first bus, or the "new network" entry when the bus list
            // is empty.
            lookUpEditNetworkBusList.ItemIndex=0;
        }

        /// <summary>
        /// Gives the drop-down the same width as the editor each time it opens.
        /// </summary>
        private void SetLookUpEditPopupWidthAsControl(object sender, EventArgs e)
        {
            if (sender is LookUpEdit lookUpEdit)
            {
                if (((IPopupControl)lookUpEdit).PopupWindow is PopupLookUpEditForm popupWindow) popupWindow.Width = lookUpEdit.Width;
            }
        }

        #endregion

        /// <summary>
        /// One tree row at any of the three levels; the constructor used decides DataType and which
        /// fields are filled.
        /// </summary>
        private sealed class ViewModel : PropertyObservable
        {
            /// <summary>
            /// Static and shared by every dialog instance, so IDs keep rising across dialogs.
            /// Starting at 1 keeps them apart from the root ParentID 0.
            /// </summary>
            private static int _autoId = 1;
            private bool? _checkedCore;

            /// <summary>
            /// Port row: enabled and connected bus id come from the caller. A non-empty bus id
            /// means the port already has a connection.
            /// </summary>
            public ViewModel(int parentId, string stationName, string comment, bool isEnabled, Guid connectedNetworkBusId, BuildingBlock portBuildingBlock)
            {
                StationName = stationName;
                Comment = comment;
                ParentID = parentId;
                ID = _autoId++;
                IsEnabled = isEnabled;
                IsRadioBox = true;
                _checkedCore = false;
                PortBuildingBlock = portBuildingBlock;
                ConnectedNetworkBusId = connectedNetworkBusId;
                DataType = TreeListType.Port;
            }

            /// <summary>
            /// Module row: IsEnabled stays false until InitViewModelModule sets it from its ports.
            /// </summary>
            public ViewModel(int parentId, string stationName)
            {
                StationName = stationName;
                ParentID = parentId;
                IsRadioBox = true;
                ID = _autoId++;
                _checkedCore = false;
                Comment = string.Empty;
                DataType = TreeListType.Module;
            }

            /// <summary>
            /// Node row: ParentID 0 makes it a root. IsRadioBox stays false, and IsEnabled is set
            /// later by InitViewModelNode.
            /// </summary>
            public ViewModel(string stationName)
            {
                StationName = stationName;
                ParentID = 0;
                ID = _autoId++;
                _checkedCore = false;
                Comment = string.Empty;
                DataType = TreeListType.Node;
            }

            public int ID { get; }
            public int ParentID { get; }
            public string StationName { get; }
            public string Comment { get; set; }
            public bool? Checked
            {
                get => _checkedCore;
                set
                {
                    // Raises PropertyChanged only on a real change.
                    if (_checkedCore == value) {
                        return;
                    }
                    _checkedCore = value;
                    OnPropertyChanged(nameof(Checked));
                }
            }

            [Display(AutoGenerateField = false)]
            public bool IsEnabled { get; set; }

            [Display(AutoGenerateField = false)]
            public bool IsRadioBox { get; }

            [Display(AutoGenerateField = false)]
            public TreeListType DataType { get; }

            [Display(AutoGenerateField = false)]
            public BuildingBlock PortBuildingBlock { get; }

            [Display(AutoGenerateField = false)]
            public Guid ConnectedNetworkBusId { get; set; }

            [Display(AutoGenerateField = false)]
            public Guid NetworkBusName { get; }
        }

        /// <summary>
        /// Builds the row list once from the constructor arguments and answers the form's queries
        /// from it; the form's handlers edit the rows in place.
        /// </summary>
        private sealed class ViewController
        {
            private readonly BindingList<ViewModel> _viewModelList;
            private readonly IEnumerable<(Guid networkBusId, string networkBusName)> _busBasicInfolist;
            private readonly IEnumerable<(Guid networkBusId, BuildingBlock buildingBlock)> _connectionBasicInfoList;
            private readonly IEnumerable<NodeBasicInfo> _nodeBasicInfoList;

            public ViewController(IEnumerable<(Guid networkBusID, string networkBusName)> busBasicInfolist, IEnumerable<(Guid networkBusID, BuildingBlock buildingBlock)> connectionBasicInfoList, IEnumerable<NodeBasicInfo> nodeBasicInfoList)
            {
                _viewModelList = new BindingList<ViewModel>();
                _busBasicInfolist = busBasicInfolist;
                _connectionBasicInfoList = connectionBasicInfoList;
                _nodeBasicInfoList = nodeBasicInfoList;
                InitViewModelComponent();
            }
            internal BindingList<ViewModel> GetTreeListDataSource()
            {
                return _viewModelList;
            }

            /// <summary>
            /// Returns every checked port row, each paired with the given bus id; node and module
            /// checks are ignored.
            /// </summary>
            internal IEnumerable<(Guid networkBusId, BuildingBlock buildingBlock)> GetTreeListResultList(Guid selectedNetworkBusId)
            {
                List<(Guid networkBusId , BuildingBlock buildingBlock)> resultList = new List<(Guid networkBusId, BuildingBlock buildingBlock)>();
                foreach (var vm in _viewModelList)
                {
                    if (vm.Checked.Value && vm.DataType == TreeListType.Port)
                    {
                        resultList.Add((selectedNetworkBusId, vm.PortBuildingBlock));
                    }
                }
                return resultList;
            }
            internal IEnumerable<KeyValuePair<Guid, string>> GetNetworkBusListDataSource()
            {
                List<KeyValuePair<Guid, string>> dataSource = new List<KeyValuePair<Guid, string>>();
                // Buses appear in input order, and the "new network" entry with Guid.Empty is
                // always last.
                foreach (var (busId, busName) in _busBasicInfolist)
                {
                    dataSource.Add(new KeyValuePair<Guid, string>(busId, busName));
                }
                dataSource.Add(new KeyValuePair<Guid, string>(Guid.Empty, UserInterface.NewNetwork));
                return dataSource;
            }

            private void InitViewModelComponent()
            {
                foreach (var node in _nodeBasicInfoList)
                {
                    InitViewModelNode(node);
                }
            }

            /// <summary>
            /// The node row is added before its children, so it gets the smaller ID.
            /// </summary>
            private void InitViewModelNode(NodeBasicInfo nodeBasicInfo)
            {
                ViewModel nodeVM = new ViewModel(nodeBasicInfo.NodeUserDefinedName);
                _viewModelList.Add(nodeVM);
                bool isEnableNodeNode=false;
                // A node with several modules gets a module level. Otherwise the single module's
                // ports hang directly under the node.
                if (nodeBasicInfo.ModuleBasicInfoList.Count > 1)
                {
                    foreach (var moduleBasicInfo in nodeBasicInfo.ModuleBasicInfoList)
                    {
                        if (InitViewModelModule(moduleBasicInfo, nodeVM.ID))
                        {
                            isEnableNodeNode = true;
                        }
                    }
                }
                else
                {
                    foreach (var portBasicInfo in nodeBasicInfo.ModuleBasicInfoList.First().PortBasicInfoList)
                    {
                        if (InitViewModelPort(portBasicInfo,nodeVM.ID))
                        {
                            isEnableNodeNode = true;
                        }
                    }
                }
                // The node is enabled only if at least one of its ports is free.
                nodeVM.IsEnabled=isEnableNodeNode;
            }

            /// <summary>
            /// Adds the module row and its ports; returns whether any port is free, which also
            /// decides the module's own IsEnabled.
            /// </summary>
            private bool InitViewModelModule(ModuleBasicInfo moduleBasicInfo, int parentId)
            {
                ViewModel moduleVM = new ViewModel(parentId, moduleBasicInfo.ModuleUserDefinedName);
                _viewModelList.Add(moduleVM);
                bool isEnableModuleNode = false;
                foreach (var portBasicInfo in moduleBasicInfo.PortBasicInfoList)
                {
                    if (InitViewModelPort(portBasicInfo, moduleVM.ID))
                    {
                        isEnableModuleNode = true;
                    }
                }
                moduleVM.IsEnabled = isEnableModuleNode;
                return isEnableModuleNode;
            }

            private bool InitViewModelPort(PortBasicInfo portBasicInfo, int parentId)
            {
                // Finds the connection entry for this port. On no match, FirstOrDefault yields the
                // default tuple (Guid.Empty, null), which the next line tests for.
                var connection = _connectionBasicInfoList.FirstOrDefault(x => x.buildingBlock.Equals(portBasicInfo.PortBuildingBlock));
                if (connection.Equals(default((Guid networkBusId, BuildingBlock buildingBlock))))
                {
                    // Free port: selectable, with no comment and no bus id.
                    ViewModel vm = new ViewModel(parentId, $"Port No.{portBasicInfo.PortBuildingBlock.PortId} ({portBasicInfo.IpAddress})", string.Empty, true, Guid.Empty, portBasicInfo.PortBuildingBlock);
                    _viewModelList.Add(vm);
                    return true;
                }
                else
                {
                    // Connected port: disabled, and its comment names the bus, looked up by id in
                    // the bus list.
                    ViewModel vm = new ViewModel(parentId, $"Port No.{portBasicInfo.PortBuildingBlock.PortId} ({portBasicInfo.IpAddress})", string.Format(Message.AlreadyConnectedToEipBus, _busBasicInfolist.First(x => x.networkBusId == connection.networkBusId).networkBusName), false, connection.networkBusId, portBasicInfo.PortBuildingBlock);
                    _viewModelList.Add(vm);
                    return false;
                }
            }
        }
        /// <summary>
        /// Tree levels: a device node, an optional module under it, and a port as the leaf.
        /// </summary>
        public enum TreeListType
        {
            Node,
            Module,
            Port
        }
    }
}
