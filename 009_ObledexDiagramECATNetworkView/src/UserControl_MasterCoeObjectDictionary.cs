/*
 * Shows the network's EtherCAT slaves in a tree on the left and, for the focused entry, a CoE
 * object dictionary page on the right. UpdateFocus builds a new ViewController, which fills a
 * BindingList of VM_Slave items from the network's Slaves collection, and binds that list to the
 * tree. The first item is an "all slaves" entry with no node info. Focusing a tree node passes
 * that item's node info to the right panel. Call UpdateFocus before the tree holds any data.
 * Dispose unhooks the current controller from the Slaves collection.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.ECAT.NetworkView
{
    internal sealed class UserControl_MasterCoeObjectDictionary : XtraUserControl, ICaption, ISkinChangeable
    {
        private readonly SolsaVel.Network.EtherCAT.Network _network;
        private readonly UserControl_MasterCoeObjectDictionaryPage rightPanel;
        private ViewController _viewController;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeList;

        public UserControl_MasterCoeObjectDictionary(SolsaVel.Network.EtherCAT.Network network, UiParameters uiParameters)
        {
            this._network = network;
            this.InitializeComponent();
            this.Init();
            // The right panel is added only after InitializeComponent has run, because the split
            // container and its Panel2 do not exist before that call.
            rightPanel = new UserControl_MasterCoeObjectDictionaryPage(network, null, uiParameters) { Dock = DockStyle.Fill };
            this.splitContainerControl1.Panel2.Controls.Add(rightPanel);
        }

        public string Caption => UserInterface.CoEObjectDictionary;

        public void ChangeSkin()
        {
        }

        public void UpdateFocus()
        {
            // Disposing the old controller unhooks its CollectionChanged handler. Without this,
            // each call would leave behind a handler that keeps rebuilding a list no longer bound
            // to the tree.
            _viewController?.Dispose();
            _viewController = new ViewController(_network);

            // BeginUpdate and EndUpdate wrap the data source swap, so the tree is refreshed once
            // rather than while the binding changes.
            this.treeList.BeginUpdate();
            this.treeList.DataSource = _viewController.ViewModelList;
            this.treeList.EndUpdate();
            rightPanel.Visible = true;
        }

        private void Init()
        {
            this.treeList.SetHorzScrollVisibility(false);
            this.treeList.ForceInitialize();
            this.treeList.OptionsBehavior.Editable = false;
            this.treeList.OptionsSelection.EnableAppearanceFocusedCell = false;

            this.treeList.OptionsView.ShowIndicator = false;
            this.treeList.OptionsView.ShowColumns = false;
            this.treeList.OptionsView.ShowHorzLines = true;
            this.treeList.OptionsView.ShowVertLines = false;
            this.treeList.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.Percent50;
            // Init runs after InitializeComponent, so this setting replaces the AlwaysExpanded =
            // false set there.
            this.treeList.AlwaysExpanded = true;
        }

        private void TreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // The "all slaves" entry is also a VM_Slave, so it shows the panel and passes a null
            // NodeInfo. The panel is hidden only when nothing is focused or the record is not a
            // VM_Slave.
            if (this.treeList.FocusedNode == null ||
                !(this.treeList.GetDataRecordByNode(this.treeList.FocusedNode) is VM_Slave viewObj))
            {
                this.rightPanel.Visible = false;
                return;
            }
            this.rightPanel.Visible = true;

            this.rightPanel.UpdateFocus(this._network, viewObj.NodeInfo);
        }

        protected override void Dispose(bool disposing)
        {
            // The controller is released only on an explicit Dispose, not from finalization,
            // because unhooking it touches the live network collection.
            if (disposing)
            {
                _viewController?.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.treeList = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            this.SuspendLayout();
            //
            // splitContainerControl1
            //
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            //
            // splitContainerControl1.Panel1
            //
            this.splitContainerControl1.Panel1.Controls.Add(this.treeList);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(722, 450);
            this.splitContainerControl1.SplitterPosition = 227;
            this.splitContainerControl1.TabIndex = 0;
            //
            // treeList
            //
            this.treeList.AlwaysExpanded = false;
            this.treeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList.Location = new System.Drawing.Point(0, 0);
            this.treeList.MinWidth = 23;
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.SmartMouseHover = false;
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsCustomization.AllowFilter = false;
            this.treeList.OptionsCustomization.AllowSort = false;
            this.treeList.OptionsFind.AllowFindPanel = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeList.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeList.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            this.treeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeList.RowHeight = 30;
            this.treeList.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
            this.treeList.Size = new System.Drawing.Size(227, 450);
            this.treeList.TabIndex = 0;
            this.treeList.TreeLevelWidth = 21;
            this.treeList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeList_FocusedNodeChanged);
            //
            // UserControl_MasterParameter
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(splitContainerControl1);
            this.Name = "UserControl_MasterParameter";
            this.Size = new System.Drawing.Size(722, 450);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Keeps the bound list in step with the network: it builds the list once on construction,
        /// then rebuilds it on every change to Slaves.
        /// </summary>
        private class ViewController : IDisposable
        {
            public BindingList<VM_Slave> ViewModelList;
            private SolsaVel.Network.EtherCAT.Network _network;

            public ViewController(SolsaVel.Network.EtherCAT.Network network)
            {
                _network = network;
                ViewModelList = new BindingList<VM_Slave>();
                InitializeViewModel();
                // The handler is attached after the first load. It stays attached until Dispose
                // detaches it.
                _network.Slaves.CollectionChanged += Slaves_CollectionChanged;
            }

            public void Dispose()
            {
                ViewModelList.Clear();
                _network.Slaves.CollectionChanged -= Slaves_CollectionChanged;
            }

            private void InitializeViewModel()
            {
                ReloadSlavelist();
            }

            private void Slaves_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Each listed action triggers a full rebuild, not an update of only the changed
                // items.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                    case NotifyCollectionChangedAction.Remove:
                    case NotifyCollectionChangedAction.Replace:
                    case NotifyCollectionChangedAction.Move:
                    case NotifyCollectionChangedAction.Reset:
                        ReloadSlavelist();
                        break;
                }
            }

            private void ReloadSlavelist()
            {
                // Clear runs while list events are still on, so the tree sees the list empty. The
                // adds that follow are silent, and ResetBindings then announces the finished list
                // in one notification. For example, slaves at station addresses 1002 and 1001 give
                // [All slaves, 1001, 1002].
                ViewModelList.Clear();
                ViewModelList.RaiseListChangedEvents = false;
                //First add all slaves
                VM_Slave vM = new VM_Slave(null);
                ViewModelList.Add(vM);

                foreach (NodeInfo_ECAT_DeviceBase item in _network.Slaves.OrderBy(x => x.Information.StationAddress))
                {
                    VM_Slave vmItem = new VM_Slave(item);
                    ViewModelList.Add(vmItem);
                }
                ViewModelList.RaiseListChangedEvents = true;
                ViewModelList.ResetBindings();
            }
        }

        internal class VM_Slave
        {
            public VM_Slave(NodeInfo_ECAT_DeviceBase nodeInfo)
            {
                if (nodeInfo == null)
                {
                    NodeInfo = null;
                    // Guid.Empty and a null NodeInfo mark the synthetic "all slaves" entry.
                    Name = UserInterface.AllSlaves;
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
            /// Keeps NodeInfo out of the columns the tree generates from this class's properties.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public NodeInfo_ECAT_DeviceBase NodeInfo { get; }
        }
    }
}
