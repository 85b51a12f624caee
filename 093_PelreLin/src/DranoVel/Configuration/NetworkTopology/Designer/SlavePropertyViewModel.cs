using System;
using System.Collections.ObjectModel;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Slave tab of the CANopen table: heartbeat times of the current slave.
    /// </summary>
    public class SlavePropertyViewModel : UIViewModelBase, ITabItemViewModel
    {
        public CANopenConfigInfoModel CANopenConfigInfoModel { get; set; }

        public object Content => new SlavePropertyView();

        public object ContentId => null;

        public bool Enable { get => GetProperty(() => Enable); set => SetProperty(() => Enable, value); }

        public bool IsWorkingModeVisibility { get => GetProperty(() => IsWorkingModeVisibility); set => SetProperty(() => IsWorkingModeVisibility, value); }

        public ObservableCollection<HeartbeatItem> HeartbeatList { get; } = new ObservableCollection<HeartbeatItem>();

        public HeartbeatItem SelectedHeartbeatItem { get => GetProperty(() => SelectedHeartbeatItem); set => SetProperty(() => SelectedHeartbeatItem, value); }

        /// <summary>Producer time (ms) of the current slave, as text.</summary>
        public string HeartbeatProducerTime
        {
            get => CANopenConfigInfoModel?.CurCANopenSlave?.HBProducerTime.ToString() ?? string.Empty;
            set
            {
                if (CANopenConfigInfoModel?.CurCANopenSlave == null || !ushort.TryParse(value, out ushort time)) return;
                CANopenConfigInfoModel.CurCANopenSlave.HBProducerTime = time;
                RaisePropertyChanged(nameof(HeartbeatProducerTime));
            }
        }

        /// <summary>Timeout (ms) in which the master expects the slave's heartbeat, as text.</summary>
        public string MasterHeartbeatConsumTimeout
        {
            get => CANopenConfigInfoModel?.CurCANopenSlave?.MasterHBConsumTimeout.ToString() ?? string.Empty;
            set
            {
                if (CANopenConfigInfoModel?.CurCANopenSlave == null || !ushort.TryParse(value, out ushort time)) return;
                CANopenConfigInfoModel.CurCANopenSlave.MasterHBConsumTimeout = time;
                RaisePropertyChanged(nameof(MasterHeartbeatConsumTimeout));
            }
        }

        public uint NodeID
        {
            get => CANopenConfigInfoModel?.CurCANopenSlave?.NodeId ?? 0;
            set
            {
                if (CANopenConfigInfoModel?.CurCANopenSlave == null || CANopenConfigInfoModel.CurCANopenSlave.NodeId == value) return;
                CANopenConfigInfoModel.CurCANopenSlave.NodeId = value;
                RaisePropertyChanged(nameof(NodeID));
            }
        }

        public string Name
        {
            get => CANopenConfigInfoModel != null ? CANopenConfigInfoModel.DeviceName : string.Empty;
            set
            {
                CANopenConfigInfoModel.DeviceName = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Shows the slave of the given config: its node ID, name and heartbeat times.
        /// </summary>
        public void UpdateView(CANopenConfigInfoModel canopenConfigInfo)
        {
            if (canopenConfigInfo != null)
                CANopenConfigInfoModel = canopenConfigInfo;
            RaisePropertyChanged(nameof(NodeID));
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(HeartbeatProducerTime));
            RaisePropertyChanged(nameof(MasterHeartbeatConsumTimeout));
        }

        public SlavePropertyViewModel(CANopenConfigInfoModel canopenConfigInfo)
        {
            CANopenConfigInfoModel = canopenConfigInfo;
            DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_SLAVE_PROPERTY");
        }
    }
}
