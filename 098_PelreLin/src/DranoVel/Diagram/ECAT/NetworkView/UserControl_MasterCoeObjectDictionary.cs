/*
 * Shows the EtherCAT network's slaves as a list in a tree on the left and a CoE object dictionary
 * page on the right. UpdateFocus builds a new ViewController whose BindingList of VM_Slave rows
 * becomes the tree's data source. The controller rebuilds that list whenever the network's Slaves
 * collection changes. Focusing a tree row passes that row's device info to the right panel, or
 * null for the "all slaves" row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Network.EtherCAT;
using DevExpress.XtraEditors;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    internal sealed class UserControl_MasterCoeObjectDictionary : XtraUserControl, ICaption, ISkinChangeable
    {
        private readonly PelreLin.DranoVel.Network.EtherCAT.Network _network;
        private readonly UserControl_MasterCoeObjectDictionaryPage rightPanel;
        private ViewController _viewController;
        private IContainer components;
        private SplitContainerControl splitContainerControl1;
        private MyRestrictTreeList treeList;

        /// <summary>
        /// Captiondata.
        /// </summary>
        public string Caption => SolsaVel.Language.UserInterface.CoEObjectDictionary;
        internal UiState UiState { get; set; }

        public void ChangeSkin()
        {
            // Empty
        }


        public void UpdateFocus(UiState uiState)
        {
            UiState = uiState;
            // The control is disabled only in the WebNavigate state and enabled in every other
            // state.
            Enabled = !(uiState == UiState.WebNavigate);
            // Each call replaces the controller. Disposing the old one unsubscribes it from
            // Slaves.CollectionChanged, so a stale controller no longer rebuilds a list the tree
            // has dropped.
            _viewController?.Dispose();
            _viewController = new ViewController(_network);
            treeList.BeginUpdate();
            treeList.DataSource = _viewController.ViewModelList;
            treeList.EndUpdate();
            rightPanel.Visible = true;
        }

        #region View Controller

        /// <summary>
        /// Masterview規劃
        /// </summary>
        private class ViewController : IDisposable
        {
            /// <summary>
            /// After a reload, the first item is the root row with null NodeInfo, followed by one
            /// row per slave in ascending station address order.
            /// </summary>
            public readonly BindingList<VM_Slave> ViewModelList;
            private readonly PelreLin.DranoVel.Network.EtherCAT.Network _network;

            public ViewController(PelreLin.DranoVel.Network.EtherCAT.Network network)
            {
                _network = network;
                ViewModelList = new BindingList<VM_Slave>();
                InitializeViewModel();
                // The handler is attached after the first load and detached in Dispose, so each
                // controller's subscription lasts only for its own lifetime.
                _network.Slaves.CollectionChanged += Slaves_CollectionChanged;
            }

            public void Dispose()
            {
                ViewModelList.Clear();
                _network.Slaves.CollectionChanged -= Slaves_CollectionChanged;
            }

            private void InitializeViewModel()
            {
                // 讀取ECATSlave List
                ReloadSlavelist();
            }

            #region EventHandler
            private void Slaves_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                // Every listed action triggers the same full rebuild instead of an incremental
                // update. Any other value is ignored.
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        ReloadSlavelist();
                        break;
                    default:
                        break;
                }
            }
            #endregion

            #region Function

            /// <summary>
            /// 重載ECATSlave清單
            /// </summary>
            private void ReloadSlavelist()
            {
                // Clear runs while list events are still on, so the bound tree sees the list
                // emptied. The adds below stay silent, and ResetBindings then signals once for the
                // rebuilt list.
                ViewModelList.Clear();
                ViewModelList.RaiseListChangedEvents = false;
                var root = new VM_Slave(null);
                ViewModelList.Add(root);
                // For example, slaves at station addresses 1002 and 1001 give the rows root, 1001,
                // 1002.
                foreach (var slave in _network.Slaves.OrderBy(x => x.Information.StationAddress))
                {
                    var node = new VM_Slave(slave);
                    ViewModelList.Add(node);
                }
                ViewModelList.RaiseListChangedEvents = true;
                ViewModelList.ResetBindings();
            }
            #endregion
        }

        internal class VM_Slave
        {
            /// <summary>
            /// A null nodeInfo builds the root row, which has a localized "all slaves" name and
            /// Guid.Empty as its ID.
            /// </summary>
            public VM_Slave(NodeInfo_ECAT_DeviceBase nodeInfo)
            {
                if (nodeInfo == null)
                {
                    NodeInfo = null;
                    Name = SolsaVel.Language.UserInterface.AllSlaves;
                    ID = Guid.Empty;
                    return;
                }
                NodeInfo = nodeInfo;
                Name = nodeInfo.Information.Name;
                ID = nodeInfo.Id;
            }
            public Guid ID { get; }
            public string Name { get; }
            /// <summary>
            /// Marks NodeInfo so that automatic column generation skips it, leaving ID and Name as
            /// the bindable fields.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public NodeInfo_ECAT_DeviceBase NodeInfo { get; }
        }


        #endregion

        public UserControl_MasterCoeObjectDictionary(PelreLin.DranoVel.Network.EtherCAT.Network network, UiParameters uiParameters)
        {
            _network = network;
            InitializeComponent();
            Init();
            // The panel is created after InitializeComponent because it is added to Panel2 of the
            // split container that InitializeComponent creates.
            rightPanel = new UserControl_MasterCoeObjectDictionaryPage(network, null, uiParameters)
            {
                Dock = DockStyle.Fill
            };
            splitContainerControl1.Panel2.Controls.Add(rightPanel);
        }

        private void Init()
        {
            treeList.SetHorzScrollVisibility(false);
            treeList.ForceInitialize();
            treeList.OptionsBehavior.Editable = false;
            treeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            treeList.OptionsView.ShowIndicator = false;
            treeList.OptionsView.ShowColumns = false;
            treeList.OptionsView.ShowHorzLines = true;
            treeList.OptionsView.ShowVertLines = false;
            treeList.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.None;
            // Init runs after InitializeComponent, so this overrides the designer's AlwaysExpanded
            // = false.
            treeList.AlwaysExpanded = true;
        }
        private void TreeList_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            VM_Slave slave;
            // The short-circuit means GetDataRecordByNode is called only when a node is focused. A
            // missing node or a record that is not a VM_Slave hides the panel.
            if ((treeList.FocusedNode == null) ||
                ((slave = treeList.GetDataRecordByNode(treeList.FocusedNode) as VM_Slave) == null))
            {
                rightPanel.Visible = false;
            }
            else
            {
                rightPanel.Visible = true;
                // Passes the UiState last stored by UpdateFocus. Before the first UpdateFocus
                // call, this is the property's default value.
                rightPanel.UpdateFocus(_network, slave.NodeInfo, UiState);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the controller detaches its handler from the network's Slaves
                // collection, which outlives this control.
                _viewController?.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            splitContainerControl1 = new SplitContainerControl();
            treeList = new MyRestrictTreeList();
            ((ISupportInitialize)splitContainerControl1).BeginInit();
            splitContainerControl1.SuspendLayout();
            ((ISupportInitialize)treeList).BeginInit();
            SuspendLayout();
            // 
            // splitContainerControl1
            // 
            splitContainerControl1.Dock = DockStyle.Fill;
            splitContainerControl1.Location = new Point(0, 0);
            splitContainerControl1.Name = "splitContainerControl1";
            splitContainerControl1.Panel1.Controls.Add(treeList);
            splitContainerControl1.Panel1.Text = "Panel1";
            splitContainerControl1.Panel2.Text = "Panel2";
            splitContainerControl1.Size = new Size(722, 450);
            splitContainerControl1.SplitterPosition = 227;
            splitContainerControl1.TabIndex = 0;
            // 
            // treeList
            // 
            treeList.AlwaysExpanded = false;
            treeList.Dock = DockStyle.Fill;
            treeList.Location = new Point(0, 0);
            treeList.MinWidth = 23;
            treeList.Name = "treeList";
            treeList.OptionsBehavior.SmartMouseHover = false;
            treeList.OptionsCustomization.AllowColumnMoving = false;
            treeList.OptionsCustomization.AllowFilter = false;
            treeList.OptionsCustomization.AllowSort = false;
            treeList.OptionsFind.AllowFindPanel = false;
            treeList.OptionsMenu.EnableColumnMenu = false;
            treeList.OptionsMenu.ShowAutoFilterRowItem = false;
            treeList.OptionsMenu.ShowExpandCollapseItems = false;
            treeList.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            treeList.OptionsSelection.SelectNodesOnRightClick = true;
            treeList.RowHeight = 30;
            treeList.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
            treeList.Size = new Size(227, 450);
            treeList.TabIndex = 0;
            treeList.TreeLevelWidth = 21;
            treeList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            treeList.FocusedNodeChanged += TreeList_FocusedNodeChanged;
            // 
            // UserControl_MasterCoeObjectDictionary
            // 
            AutoScaleDimensions = new SizeF(7F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainerControl1);
            Name = "UserControl_MasterParameter";
            Size = new Size(722, 450);
            ((ISupportInitialize)splitContainerControl1).EndInit();
            splitContainerControl1.ResumeLayout(false);
            ((ISupportInitialize)treeList).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
