using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DIAStudio.Quamevik.Function.IOMapping;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    /// <summary>
    /// EtherCAT flavour of the motion controller's I/O mapping manager: one device item per slave of
    /// the EtherCAT network, its PDO entries beneath it, sharing the address and variable managers
    /// of <see cref="IOMappingManager"/>. (The PLC's version in 123 works on the PLC's EtherCAT.)
    /// </summary>
    public class EtherCATIOMappingManager : IOMappingMgrBase
    {
        public const string NODE_NAME = "HWC_IOMAP_ETHERCAT_IOMAPPING";

        private QuamevikEtherCAT etherCAT;
        private MonitorAdaptor monitorAdaptor;

        /// <summary>The slaves of the EtherCAT network (the master is left out).</summary>
        public ObservableCollection<Device> EtherCATDeviceList { get; } = new ObservableCollection<Device>();

        /// <summary>One device item per slave that has PDO entries.</summary>
        public ObservableCollection<IIOMappingItem> DeviceIOMapItemList { get; } = new ObservableCollection<IIOMappingItem>();

        public EtherCATIOMappingManager(IIOMappingMgrResource resource,
            GlobalVarManager globalVarManager,
            QuamevikEtherCAT etherCAT,
            MonitorAdaptor monitorAdaptor,
            IOMappingTreeNodeManager treeNodeMgr,
            IOMapAddressManager addressMgr,
            IOMapVariableManager varibleMgr)
            : base(resource, globalVarManager, treeNodeMgr, addressMgr, varibleMgr)
        {
            this.IOMappingType = IOMappingType.EtherCAT;
            this.etherCAT = etherCAT;
            this.monitorAdaptor = monitorAdaptor;
            if (etherCAT?.MasterSlaveList != null)
            {
                etherCAT.MasterSlaveList.CollectionChanged += MasterSlaveList_CollectionChanged;
            }
            RefreshDeviceList();
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            ioMappingTreeNodeManager.AppendEtherCATIOMapTreeNode(sourceNode, OpenView);
        }

        /// <summary>Follows the EtherCAT enable switch: the tree node is enabled and opens the view only while EtherCAT is on.</summary>
        public void SetAvailable(bool isEnable)
        {
            ioMappingTreeNodeManager?.SetEtherCATNode(isEnable, OpenView);
        }

        /// <summary>A PDO item read from the project file keeps its variable and gets its address.</summary>
        public void RecordPdoVariableFromLoadFile(IIOMappingItem pdoIOMapItem)
        {
            RecordUsedVariable(IOMappingType.EtherCAT, pdoIOMapItem, pdoIOMapItem.AssignedVarWorkSheet, pdoIOMapItem.AssignedVariable);
            if (pdoIOMapItem is EtherCATIOMappingItem ecatItem)
            {
                ioMapAddressManager.SetPdoIOMapItemAddress(ecatItem);
            }
        }

        /// <summary>
        /// Rebuilds the slave list and the device items. A slave that already has its device item
        /// keeps it (with its assigned variables); a new slave gets one built from its PDO entries.
        /// </summary>
        public void RefreshDeviceList()
        {
            EtherCATDeviceList.Clear();
            DeviceIOMapItemList.Clear();
            if (etherCAT?.MasterSlaveList == null)
            {
                return;
            }

            foreach (Device device in etherCAT.MasterSlaveList.Where(x => !x.IsMaster))
            {
                EtherCATDeviceList.Add(device);
                IIOMappingItem deviceItem = device.EtherCATIOMappingItem;
                if (deviceItem == null && device.PdoModelList.Any())
                {
                    deviceItem = new EtherCATIOMappingItem(device.Id.ToString(), $"{device.DeviceName} [{device.StationAddress}]");
                    foreach (PdoModel pdoModel in device.PdoModelList)
                    {
                        new EtherCATIOMappingItem(deviceItem, pdoModel);
                    }
                    device.SetDeviceIOMappingItem(deviceItem);
                }
                if (deviceItem != null)
                {
                    DeviceIOMapItemList.Add(deviceItem);
                }
            }
        }

        private void MasterSlaveList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshDeviceList();
        }

        private void OpenView()
        {
            if (ioMapView != null)
            {
                UIFramework.UIFrameworkManager.LayoutManager.AddDocumentPanel(ioMapView, true);
            }
        }

        public override void Dispose()
        {
            if (etherCAT?.MasterSlaveList != null)
            {
                etherCAT.MasterSlaveList.CollectionChanged -= MasterSlaveList_CollectionChanged;
            }
            etherCAT = null;
            monitorAdaptor = null;
            EtherCATDeviceList.Clear();
            DeviceIOMapItemList.Clear();
            base.Dispose();
        }
    }
}
