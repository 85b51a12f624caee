using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// The tabs of one device in the network table (DeviceMultiTableView): the general tab (device and port list)
    /// always, an EtherNet/IP tab and a CANopen tab while the device is on such a line. Parameter-unit requests of
    /// the general tab are relayed to the subscribers here; adding or removing a fieldbus tab is reported as a modification.
    /// </summary>
    public class DeviceMultiTableViewModel : UIViewModelBase
    {
        public event Func<NetworkNodeInfo, IParametersUnit> GetSCMParameterUnitEvent;
        public event Func<NetworkNodeInfo, IParametersUnit> GetRTUParameterUnitEvent;
        public event Action IsModify;

        public TabViewModel TabVM { get; } = new TabViewModel { TabStripPlacement = Dock.Top };

        public GeneralMultiTableViewModel GeneralMultiTableVM { get; }

        public EIPMultiTableViewModel EIPMultiTableVM { get; private set; }

        public CANMultiTableViewModel CANMultiTableVM { get; private set; }

        private readonly ObservableCollection<NetworkLineInfo> networkLines;

        public DeviceMultiTableViewModel(NetworkNodeInfo curSelectedDeviceModel, IDevice projDevice, ObservableCollection<NetworkLineInfo> networklines)
        {
            networkLines = networklines;
            GeneralMultiTableVM = new GeneralMultiTableViewModel(curSelectedDeviceModel, projDevice, networklines);
            GeneralMultiTableVM.GetSCMParameterUnitEvent += devModel => GetSCMParameterUnitEvent?.Invoke(devModel);
            GeneralMultiTableVM.GetRTUParameterUnitEvent += devModel => GetRTUParameterUnitEvent?.Invoke(devModel);
            TabVM.AddTabItem(GeneralMultiTableVM);
        }

        /// <summary>When the device is shown again: its port rows are rebuilt from the current lines and the general tab is brought to front.</summary>
        public void UpdateFocus(NetworkNodeInfo networkNodeInfo)
        {
            GeneralMultiTableVM.NetworkDeviceListTableVM?.GeneratePortData(networkNodeInfo, networkLines);
            TabVM.SelectedItem = GeneralMultiTableVM;
        }

        public void GenerateEIPMultiTableTabItem(NetworkNodeInfo selectDeviceModel)
        {
            RemoveEIPMultiTableTabItem();
            EIPMultiTableVM = new EIPMultiTableViewModel(selectDeviceModel);
            TabVM.AddTabItem(EIPMultiTableVM);
            IsModify?.Invoke();
        }

        public void RemoveEIPMultiTableTabItem()
        {
            if (EIPMultiTableVM == null) return;
            TabVM.RemoveTabItem(EIPMultiTableVM);
            EIPMultiTableVM.Dispose();
            EIPMultiTableVM = null;
            IsModify?.Invoke();
        }

        /// <summary>The CANopen tab shows the device's CANopen settings (FieldbusConfigInfoModel) against the line's master.</summary>
        public void GenerateCANMultiTableTabItem(NetworkNodeInfo selectDeviceModel)
        {
            RemoveCANMultiTableTabItem();
            FieldbusConfigInfoModel config = selectDeviceModel.FieldbusConfigInfoModel;
            CANMultiTableVM = new CANMultiTableViewModel(selectDeviceModel, config?.CANopenMasterNodeId, config?.CANopenConfigInfos);
            TabVM.AddTabItem(CANMultiTableVM);
            IsModify?.Invoke();
        }

        public void RemoveCANMultiTableTabItem()
        {
            if (CANMultiTableVM == null) return;
            TabVM.RemoveTabItem(CANMultiTableVM);
            CANMultiTableVM.Dispose();
            CANMultiTableVM = null;
            IsModify?.Invoke();
        }

        protected override void OnDispose()
        {
            RemoveEIPMultiTableTabItem();
            RemoveCANMultiTableTabItem();
            TabVM.ClearAllTabItem();
            GeneralMultiTableVM.Dispose();
        }
    }
}
