using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.Shared;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    /// <summary>One row of the address table: a port's device and its process data.</summary>
    public class ViewModel_Address
    {
        public ViewModel_Address(IOLinkDeviceBase iOLinkDevice) { Update(iOLinkDevice); }

        public byte PortId { get; private set; }
        public string DeviceName { get; private set; }
        public string ProcessDataID { get; set; } = string.Empty;
        /// <summary>A port without a device has no process data to choose.</summary>
        public bool IsReadOnly { get; private set; }
        public object[] ComboboxInfo { get; private set; } = new object[0];

        public void Update(IOLinkDeviceBase iOLinkDevice)
        {
            PortId = iOLinkDevice.PortId;
            DeviceName = iOLinkDevice.DeviceName;
            IsReadOnly = string.IsNullOrEmpty(iOLinkDevice.DeviceName);
        }
    }

    /// <summary>The ports of a master (or the one port of a device) as a table of port and device.</summary>
    public class UserControl_ProcessData : UserControl
    {
        protected readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        public UserControl_ProcessData(IOLinkType iOLinkType)
        {
            IOLinkType = iOLinkType;
            Controls.Add(Grid);
        }

        public IOLinkType IOLinkType { get; }

        public void UpdateFocus(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, Guid nodeId, bool isOnlineMode)
        {
            var master = moduleBase.GetIOLinkMaster();
            Grid.DataSource = master == null ? null : new BindingList<ViewModel_Address>(master.DeviceList.Select(d => new ViewModel_Address(d)).ToList());
        }

        public void UpdateFocus(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, byte portIndex, Guid nodeId, bool isOnlineMode)
        {
            var device = moduleBase.GetIOLinkMaster()?.DeviceList.FirstOrDefault(d => d.PortIndex == portIndex);
            Grid.DataSource = device == null ? null : new BindingList<ViewModel_Address> { new ViewModel_Address(device) };
        }
    }

    /// <summary>The process data of a master or of one port while online.</summary>
    public class UserControl_ProcessData_Online : UserControl_ProcessData
    {
        public UserControl_ProcessData_Online(IOLinkType iOLinkType) : base(iOLinkType) { }

        public void UpdateFocus(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, Guid nodeId) => UpdateFocus(nodeInfoShell, moduleBase, nodeId, true);

        public void UpdateFocus(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, byte portIndex, Guid nodeId) => UpdateFocus(nodeInfoShell, moduleBase, portIndex, nodeId, true);
    }

    /// <summary>The master's ports: each port with its device.</summary>
    public class UserControl_Master_Ports : UserControl_ProcessData
    {
        private NodeInfoShell _nodeInfoShell;
        private Guid _nodeId;
        private ModuleBase _moduleBase;

        public UserControl_Master_Ports() : base(IOLinkType.RealityIOLink) { }

        public void UpdateFocus(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase moduleBase)
        {
            _nodeInfoShell = nodeInfoShell;
            _nodeId = nodeId;
            _moduleBase = moduleBase;
            UpdatePortInformation();
        }

        public void UpdatePortInformation()
        {
            if (_moduleBase != null) UpdateFocus(_nodeInfoShell, _moduleBase, _nodeId, false);
        }
    }

    /// <summary>The IO-Link page of a module: its master's pages, and the online manager of the module.</summary>
    public class UserControl_General : UserControl
    {
        private readonly UserControl_Master _master = new UserControl_Master { Dock = DockStyle.Fill };

        public UserControl_General()
        {
            Controls.Add(_master);
        }

        public IoLinkOnlineManager IoLinkOnlineManager { get; } = new IoLinkOnlineManager();

        public void UpdateFocus(NodeInfoShell nodeInfoShell, BuildingBlock focus)
        {
            var moduleBase = Operator.GetNodeOperator(nodeInfoShell).GetModuleBase(focus.RackId, focus.ModuleId);
            if (moduleBase == null) return;
            IoLinkOnlineManager.AttachData(nodeInfoShell, focus.NodeId, moduleBase);
            _master.UpdateFocus(nodeInfoShell, focus.NodeId, moduleBase);
        }
    }
}
