/*
 * Shows the details of one EtherNet/IP slave node in a panel of labels, a comment box and a grid
 * of ports. UpdateFocus is the single entry point: it records the node and network, tears down the
 * previous ViewController, clears every binding, then builds a new ViewController whose list holds
 * one VM_SlaveInfo per port of each communication module. The labels and comment box bind to the
 * first view model in that list, and the grid binds to the whole list. Each VM_SlaveInfo
 * subscribes to module, port, node and network events and turns them into PropertyChanged
 * notifications, so the bound controls refresh without another UpdateFocus call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using MoreLinq;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed partial class UserControl_SlaveInfo : DevExpress.XtraEditors.XtraUserControl, ICaption, ISkinChangeable
    {
        #region Property

        public string Caption => SolsaVel.Language.UserInterface.Information;

        #endregion

        #region Variable

        /// <summary>
        /// Last network passed to UpdateFocus, kept so the Load handler can replay the call once
        /// the window handle exists.
        /// </summary>
        private SolsaVel.Network.EtherNetIP.Network _network;

        /// <summary>
        /// Last node passed to UpdateFocus; may be null, in which case the panel stays empty.
        /// </summary>
        private NodeInfo_EIP_Base _nodeInfoEip;

        /// <summary>
        /// Owns the view models currently bound to the controls; it must be disposed before it is
        /// replaced so the old view models unhook from the network objects.
        /// </summary>
        private ViewController _viewController;

        #endregion

        #region Constructors

        public UserControl_SlaveInfo()
        {
            InitializeComponent();
            // Init must run after InitializeComponent because it walks the grid columns that the
            // designer creates.
            Init();
        }

        #endregion

        #region Public Method
        /// <summary>
        /// Rebinds the panel to a node. The order matters: bindings and text are cleared before the
        /// null checks, so a null node or network leaves an empty panel rather than stale values
        /// from the previous node.
        /// </summary>
        public void UpdateFocus(NodeInfo_EIP_Base nodeInfoEip, SolsaVel.Network.EtherNetIP.Network network)
        {
            this._nodeInfoEip = nodeInfoEip;

            this._network = network;

            // Before the handle exists, only the arguments are stored; UserControl_SlaveInfo_Load
            // calls this method again with them.
            if (!IsHandleCreated)
            {
                return;
            }

            // Disposing the old controller makes each old view model remove its event handlers,
            // which stops it from raising changes into controls that are about to be rebound.
            _viewController?.Dispose();

            _viewController = null;

            myGridControlPorts.DataSource = null;

            foreach (System.Windows.Forms.Control control in new System.Windows.Forms.Control[] { labelControlUserDefineName, labelControlProductName, labelControlRevision, labelControlVendCode, labelControlProdType, labelControlProdCode, labelControlMajRev, labelControlMinRev, memoEditComment })
            {
                control.DataBindings.Clear();

                control.Text = string.Empty;
            }

            if (nodeInfoEip == null || network == null)
            {
                return;
            }

            // A node with no communication modules or ports gives an empty list, and the
            // FirstOrDefault check below then leaves the labels blank.
            _viewController = new ViewController(_nodeInfoEip, network);

            // The labels show only the first view model, which is the first port of the first
            // module; the grid below lists every port.
            VM_SlaveInfo vmSlaveInfo = _viewController.ViewModelList.FirstOrDefault();

            if (vmSlaveInfo == null)
            {
                return;
            }

            SetControlBinding(this.labelControlUserDefineName, vmSlaveInfo, "UserDefineName");

            SetControlBinding(this.labelControlProductName, vmSlaveInfo, "ModuleName");

            SetControlBinding(this.labelControlRevision, vmSlaveInfo, "Revision");

            SetControlBinding(this.labelControlVendCode, vmSlaveInfo, "VendCode");

            SetControlBinding(this.labelControlProdType, vmSlaveInfo, "ProdType");

            SetControlBinding(this.labelControlProdCode, vmSlaveInfo, "ProdCode");

            SetControlBinding(this.labelControlMajRev, vmSlaveInfo, "MajRev");

            SetControlBinding(this.labelControlMinRev, vmSlaveInfo, "MinRev");

            // The comment box uses the same two-way binding as the labels, so typing in it writes
            // through Comment to the node's annotation.
            SetControlBinding(this.memoEditComment, vmSlaveInfo, "Comment");

            // The grid binds to the BindingList itself, so any PropertyChanged raised by a view
            // model refreshes its row.
            myGridControlPorts.DataSource = _viewController.ViewModelList;
        }

        public void ChangeSkin()
        {
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Replaces any earlier binding on the control with a two-way Text binding. Formatting is
        /// off, and OnPropertyChanged writes the text back to the source on every change instead of
        /// waiting for validation.
        /// </summary>
        private static void SetControlBinding(System.Windows.Forms.Control control, VM_SlaveInfo slaveInfo, string property)
        {
            control.DataBindings.Clear();

            control.DataBindings.Add("Text", slaveInfo, property, false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// Locks the port grid into a fixed table with no filtering, sorting, moving, resizing or
        /// column menu. Only the IpAddress column stays writable; CustomRowCellEdit then picks the
        /// editor for each cell.
        /// </summary>
        private void Init()
        {
            myGridViewPorts.OptionsView.ShowGroupPanel = false;

            myGridViewPorts.OptionsView.ShowIndicator = false;

            myGridViewPorts.OptionsMenu.EnableColumnMenu = false;

            foreach (DevExpress.XtraGrid.Columns.GridColumn column in myGridViewPorts.Columns)
            {
                column.OptionsFilter.AllowFilter = false;

                column.OptionsFilter.AllowAutoFilter = false;

                if (column.FieldName != "IpAddress")
                {
                    column.OptionsColumn.ReadOnly = true;
                }

                column.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;

                column.OptionsColumn.AllowMove = false;

                column.OptionsColumn.AllowSize = false;

                column.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;

                column.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

                column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            }
        }

        /// <summary>
        /// Runs for each cell the grid shows. IpAddress cells get a focusable, masked text editor,
        /// and every other cell gets a non-focusable read-only editor, so a user can only ever edit
        /// the address.
        /// </summary>
        private void MyGridViewPorts_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
        {
            if (!(myGridViewPorts.GetRow(e.RowHandle) is VM_SlaveInfo vm_SlaveInfo))
            {
                return;
            }

            if (e.Column.FieldName == "IpAddress")
            {
                DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditEditable = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit { AllowFocused = true, ReadOnly = false };

                repositoryItemTextEditEditable.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                // The mask accepts a first octet from 0 to 255 followed by up to three dot groups
                // whose octet may still be empty. This lets partial input such as "192.168."
                // through while typing, while a value like "256" or a fifth group is rejected.
                repositoryItemTextEditEditable.Mask.EditMask = @"([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])((\.(([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])?)){0,3})";

                e.RepositoryItem = repositoryItemTextEditEditable;
            }
            else
            {
                DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditReadOnly = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit
                {
                    AllowFocused = false,
                    ReadOnly = true,
                    UseReadOnlyAppearance = true,
                };

                e.RepositoryItem = repositoryItemTextEditReadOnly;
            }
        }

        private void RepositoryItemTextEdit_EditValueChanged(object sender, EventArgs e)
        {
            this.Validate();
        }

        private void UserControl_SlaveInfo_Load(object sender, EventArgs e)
        {
            UpdateFocus(_nodeInfoEip, _network);
        }

        #endregion

        #region ViewController

        /// <summary>
        /// Builds and owns the list of view models for one slave node, one entry per port of each
        /// communication module.
        /// </summary>
        private class ViewController : IDisposable
        {
            #region Variable

            private readonly NodeInfo_EIP_Slave _nodeInfoEip;

            private readonly SolsaVel.Network.EtherNetIP.Network _network;

            #endregion

            #region Constructors

            public ViewController(NodeInfo_EIP_Base nodeInfoEip, SolsaVel.Network.EtherNetIP.Network network)
            {
                // The cast yields a NodeInfo_EIP_Slave reference that InitializeViewModel and each
                // view model rely on.
                this._nodeInfoEip = nodeInfoEip as NodeInfo_EIP_Slave;
                this._network = network;

                ViewModelList = new BindingList<VM_SlaveInfo>();
                InitializeViewModel();
            }

            #endregion

            #region Property
            public BindingList<VM_SlaveInfo> ViewModelList { get;  }
            #endregion

            #region Dispose

            public void Dispose()
            {
                // Unsubscribes every view model from its event sources; the list itself is not
                // cleared.
                ViewModelList?.ForEach(x => x.Dispose());
            }

            #endregion

            #region Private Method

            /// <summary>
            /// Flattens modules and ports into rows. For example, two modules with two ports each
            /// give four view models, in module order and then port order.
            /// </summary>
            private void InitializeViewModel()
            {
                foreach (SolsaVel.Network.DeviceBase.ModuleBase module in _nodeInfoEip.CommunicationModuleBaseList)
                {
                    foreach (PortEtherNetIp port in module.FieldBus.EtherNetIp.PortList)
                    {
                        ViewModelList.Add(new VM_SlaveInfo(module, port, _network, _nodeInfoEip));
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Exposes one module-and-port pair to data binding. It reads its values live from the
        /// underlying objects and raises PropertyChanged when the events it subscribes to report a
        /// change.
        /// </summary>
        private class VM_SlaveInfo : PropertyObservable, IDisposable
        {
            #region Variable

            private readonly SolsaVel.Network.DeviceBase.ModuleBase _modulebase;

            private readonly PortEtherNetIp _portEtherNetIp;

            private readonly SolsaVel.Network.EtherNetIP.Network _network;

            private readonly NodeInfo_EIP_Slave _nodeInfoEip;

            /// <summary>
            /// Set once in the constructor from the module's EDS information; while true, the five
            /// EDS-based getters return "-" instead of device codes.
            /// </summary>
            private bool _isGeneralDevice;

            #endregion

            #region Constructor

            public VM_SlaveInfo(SolsaVel.Network.DeviceBase.ModuleBase moduleBase, PortEtherNetIp portEtherNetIp, SolsaVel.Network.EtherNetIP.Network network, NodeInfo_EIP_Slave nodeInfoEip)
            {
                _modulebase = moduleBase;

                _portEtherNetIp = portEtherNetIp;

                _network = network;

                _nodeInfoEip = nodeInfoEip;

                // These four subscriptions are the only ones, and Dispose removes the same four,
                // so each constructor call must be paired with a Dispose.
                this._modulebase.FieldBus.EtherNetIp.PropertyChanged += EtherNetIp_PropertyChanged;

                this._portEtherNetIp.PortChangedIpAddress += IpAddress_PropertyChanged;

                this._nodeInfoEip.PropertyChanged += NodeInfoEip_PropertyChanged;

                this._network.Connections.CollectionChanged += Connections_CollectionChanged;

                _isGeneralDevice = _modulebase.FieldBus.EtherNetIp.EdsInfo.IsGeneralDevice();
            }

            #endregion

            #region Property

            public string UserDefineName => _modulebase.FieldBus.EtherNetIp.UserDefineName;

            public string ModuleName => _modulebase.FieldBus.EtherNetIp.ModuleName;

            public string Revision => _modulebase.FieldBus.EtherNetIp.EdsInfo.File.Revision;

            public int PortNo => _portEtherNetIp.Id;

            public string IpAddress
            {
                get => _portEtherNetIp.IpAddress.ToIpAddressString();
                // A blank entry is dropped with no notification. Otherwise the network checks the
                // address under a label of the form "ModuleName (UserDefineName)". On success the
                // port stores the address as a uint; on failure the message is logged.
                // PropertyChanged is raised in both cases, so the grid re-reads the getter and a
                // rejected entry reverts to the stored address.
                set
                {
                    if (string.IsNullOrWhiteSpace(value.ToString()))
                    {
                        return;
                    }

                    MyResult result = this._network.CanModifyIpAdress($"{this.ModuleName} ({this.UserDefineName})", value.ToString());

                    if (result.Result)
                    {
                        _portEtherNetIp.IpAddress = value.IpAddressStringToUint();
                    }
                    else
                    {
                        Log.Write(SolsaVel.Define.Enum.Level.Error, result.ErrorMessage);
                    }

                    OnPropertyChanged("IpAddress");
                }
            }

            public string NetworkName
            {
                get
                {
                    // Matches a connection on both module id and port id, so each port row shows
                    // its own bus. With no match the getter returns the not-connected text.
                    ConnectionInfo connection = _network.Connections.FirstOrDefault(x => x.BuildingBlock.ModuleId == _modulebase.Id && x.BuildingBlock.PortId == _portEtherNetIp.Id);

                    if (connection == null)
                    {
                        return SolsaVel.Language.UserInterface.Network_UiNotConnectedToTopology;
                    }

                    return this._network.Buses.FirstOrDefault(x => x.Id == connection.BusId).UserDefineName;
                }
            }

            public string Comment
            {
                get => this._nodeInfoEip.NodeAnnotation;
                set => this._nodeInfoEip.NodeAnnotation = value;
            }

            public IEnumerable<string> VersionList
            {
                get => _modulebase.FieldBus.EtherNetIp.VersionList;
            }

            public string VendCode
            {
                get
                {
                    if (_isGeneralDevice)
                    {
                        return "-";
                    }

                    // Shows the numeric vendor code followed by the vendor name in parentheses;
                    // ProdType below uses the same "code (text)" shape.
                    return $"{_modulebase.FieldBus.EtherNetIp.EdsInfo.Basic.Device.VendCode} ({_modulebase.FieldBus.EtherNetIp.EdsInfo.Device.VendName})";
                }
            }

            public string ProdType
            {
                get
                {
                    if (_isGeneralDevice)
                    {
                        return "-";
                    }

                    return $"{_modulebase.FieldBus.EtherNetIp.EdsInfo.Basic.Device.ProdType} ({_modulebase.FieldBus.EtherNetIp.EdsInfo.Device.ProdTypeStr})";
                }
            }

            public string ProdCode
            {
                get
                {
                    if (_isGeneralDevice)
                    {
                        return "-";
                    }

                    return $"{_modulebase.FieldBus.EtherNetIp.EdsInfo.Basic.Device.ProdCode}";
                }
            }

            public string MajRev
            {
                get
                {
                    if (_isGeneralDevice)
                    {
                        return "-";
                    }

                    return $"{_modulebase.FieldBus.EtherNetIp.EdsInfo.Basic.Device.MajRev}";
                }
            }

            public string MinRev
            {
                get
                {
                    if (_isGeneralDevice)
                    {
                        return "-";
                    }

                    return $"{_modulebase.FieldBus.EtherNetIp.EdsInfo.Basic.Device.MinRev}";
                }
            }

            #endregion

            #region Dispose

            /// <summary>
            /// Removes exactly the four handlers added in the constructor. The module, port, node
            /// and network outlive this object, and without this step they would keep it alive and
            /// keep calling into it.
            /// </summary>
            public void Dispose()
            {
                this._modulebase.FieldBus.EtherNetIp.PropertyChanged -= EtherNetIp_PropertyChanged;

                this._portEtherNetIp.PortChangedIpAddress -= IpAddress_PropertyChanged;

                this._nodeInfoEip.PropertyChanged -= NodeInfoEip_PropertyChanged;

                this._network.Connections.CollectionChanged -= Connections_CollectionChanged;
            }

            #endregion

            #region Private Method

            /// <summary>
            /// Only a change to UserDefineName is forwarded; other EtherNet/IP property changes do
            /// not refresh the bound label.
            /// </summary>
            private void EtherNetIp_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "UserDefineName")
                {
                    OnPropertyChanged("UserDefineName");
                }
            }

            /// <summary>
            /// The event's own port and address arguments are ignored; raising IpAddress makes the
            /// grid re-read the getter, which formats the port's current value.
            /// </summary>
            private void IpAddress_PropertyChanged(PortEtherNetIp portEtherNetIp, int portId, uint ipAddress)
            {
                OnPropertyChanged("IpAddress");
            }

            private void NodeInfoEip_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "NodeAnnotation")
                {
                    OnPropertyChanged("Comment");
                }
            }

            /// <summary>
            /// Only Add and Remove are handled. The filter matches on module id alone, so a
            /// connection change on any port of this module refreshes NetworkName on every port row
            /// of that module.
            /// </summary>
            private void Connections_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        if (e.NewItems.OfType<ConnectionInfo>().Any(x => x.BuildingBlock.ModuleId == _modulebase.Id))
                        {
                            OnPropertyChanged("NetworkName");
                        }

                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        if (e.OldItems.OfType<ConnectionInfo>().Any(x => x.BuildingBlock.ModuleId == _modulebase.Id))
                        {
                            OnPropertyChanged("NetworkName");
                        }

                        break;
                }
            }

            #endregion
        }

        #endregion
    }
}
