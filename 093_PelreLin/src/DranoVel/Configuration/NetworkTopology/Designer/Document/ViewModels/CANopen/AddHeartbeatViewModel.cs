/*
 * Builds the list of devices a CANopen node can watch for heartbeats and hands the user's pick
 * back through events. The constructor turns the configuration's master and slaves into
 * HeartbeatItem rows, each wrapping a new HeartbeatConsumer. Selecting a row switches AddHbEnabled
 * on. ConfirmCommand raises Confirm with the selected row, and CancelCommand raises Cancel.
 * HeartbeatItem stores DeviceID, NodeID and WatchTime in its consumer, and keeps DeviceName and
 * ProducingTime only in itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen
{
    public class AddHeartbeatViewModel:UIViewModelBase
    {
        /// <summary>
        /// Confirm receives the selected row and is raised only from ConfirmExecute, and only when
        /// a selection exists.
        /// </summary>
        public event Action<HeartbeatItem> Confirm;
        public event EventHandler Cancel;

        private ObservableCollection<HeartbeatItem> heartbeatList = new ObservableCollection<HeartbeatItem>();
        private ICommand confirmCommand;
        private ICommand cancelCommand;
        /// <summary>
        /// Both commands are built on first access and then cached. Their can-execute always
        /// returns true, so an empty selection is handled inside ConfirmExecute rather than by
        /// disabling the command.
        /// </summary>
        public ICommand ConfirmCommand => confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(ConfirmExecute, () => true));
        public ICommand CancelCommand => cancelCommand ?? ( cancelCommand = DelegateCommandFactory.Create(() =>
        {
            this.Cancel?.Invoke(this, new EventArgs());

        }, () => true));

        public ObservableCollection<HeartbeatItem>  HeartbeatList
        {
            get
            {
                return this.heartbeatList;
            }
        }

        public HeartbeatItem SelectedHeartbeatItem
        {
            get { return this.GetProperty(() => this.SelectedHeartbeatItem); }
            set
            {
                this.SetProperty(() => this.SelectedHeartbeatItem, value);
                // AddHbEnabled has no backing field and is computed from the selection, so its
                // change must be announced here or bound controls keep the old enabled state.
                this.RaisePropertyChanged(nameof(AddHbEnabled));
            }
        }

        public bool AddHbEnabled 
        {
            get
            {
                return SelectedHeartbeatItem != null;
            }
        }
        /// <summary>
        /// When the master is present it always comes first, followed by the slaves in
        /// configuration order. A slave is added only when its DeviceId differs from deviceID by
        /// the != operator.
        /// </summary>
        public AddHeartbeatViewModel(CANopenConfigInfoModel cANopenConfigInfoModel,object deviceID)
        {
            if (cANopenConfigInfoModel.CANopenMaster !=  null)
            {
                heartbeatList.Add(MasterConverter(cANopenConfigInfoModel.CANopenMaster));
            }
            if (cANopenConfigInfoModel.CANopenSlaveList!=null)
            {
                foreach (var item in cANopenConfigInfoModel.CANopenSlaveList)
                {
                    if (deviceID !=item.DeviceId)
                    {
                        heartbeatList.Add(SlaveConverter(item));
                    }
                }
            }
        }

        private void ConfirmExecute()
        {
            if (this.SelectedHeartbeatItem != null)
            {
                this.Confirm?.Invoke(this.SelectedHeartbeatItem);
            }
        }

        /// <summary>
        /// Both converters copy the identity and producer time from the device and set WatchTime to
        /// 300 for every row. Convert.ToByte throws an OverflowException when NodeId does not fit
        /// in 0 to 255.
        /// </summary>
        private HeartbeatItem SlaveConverter(CANopenSlave cANopenSlave)
        {
            var item = new HeartbeatItem()
            {
                DeviceID = cANopenSlave.DeviceId,
                NodeID = Convert.ToByte(cANopenSlave.NodeId),
                DeviceName = cANopenSlave.Name,
                WatchTime = 300,
                ProducingTime = cANopenSlave.HBProducerTime
            };
            return item;
        }

        private HeartbeatItem MasterConverter(CANopenMaster cANopenMaster)
        {
            var item = new HeartbeatItem()
            {
                DeviceID = cANopenMaster.DeviceId,
                NodeID = Convert.ToByte(cANopenMaster.NodeId),
                DeviceName = cANopenMaster.Name,
                WatchTime = 300,
                ProducingTime = cANopenMaster.HBProducerTime
            };
            return item;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            heartbeatList.ToList().ForEach(heartbeat =>
            {
                heartbeat = null;
            });
        }

        ~AddHeartbeatViewModel()
        {
        }
    }

    /// <summary>
    /// The DeviceID, NodeID and WatchTime accessors read and write straight through to the owned
    /// consumer, so the HeartbeatConsumer property always reflects edits to them. DeviceName and
    /// ProducingTime are not carried by the consumer.
    /// </summary>
    public class HeartbeatItem : UIViewModelBase
    {
        private HeartbeatConsumer heartbeatConsumer = new HeartbeatConsumer();
        private string deviceName;
        private ushort producingTime;
        public HeartbeatConsumer HeartbeatConsumer
        {
            get
            {
                return heartbeatConsumer;
            }
        }

        public object DeviceID
        {
            get
            {
                return heartbeatConsumer.DeviceId;
            }
            set
            {
                // Unlike the other setters, this one raises no change notification, so bound views
                // do not refresh if DeviceID changes after binding.
                heartbeatConsumer.DeviceId = value;
            }
        }

        public byte NodeID
        {
            get
            {
                return heartbeatConsumer.NodeId;
            }
            set
            {
                heartbeatConsumer.NodeId = value;
                RaisePropertyChanged(nameof(NodeID));
            }
        }

        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
                RaisePropertyChanged(nameof(DeviceName));
            }
        }

        public ushort WatchTime
        {
            get
            {
                return heartbeatConsumer.Timeout;
            }
            set
            {
                heartbeatConsumer.Timeout = value;
                RaisePropertyChanged(nameof(WatchTime));
            }
        }

        public ushort ProducingTime
        {
            get
            {
                return producingTime;
            }
            set
            {
                producingTime = value;
                RaisePropertyChanged(nameof(ProducingTime));
            }
        }

    }
}
