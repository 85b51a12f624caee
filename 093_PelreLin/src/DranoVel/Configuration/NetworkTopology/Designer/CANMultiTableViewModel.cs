/*
 * Builds the CANopen tab page for one selected network node: a lazily created view and a
 * TabViewModel whose tabs depend on the node's role. When the node's DeviceId equals the given
 * master id, it gets master-property and send-SDO tabs. Otherwise it gets slave-property, init-SDO
 * and monitor tabs. Changes to a fixed set of property names on the master, slave or init-SDO tab
 * models are passed on as an IsModify notification. OnDispose detaches those handlers before it
 * clears and disposes the tab models.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public class CANMultiTableViewModel : UIViewModelBase, ITabItemViewModel
    {
        private CANMultiTableView canMultiTableView;
        /// <summary>
        /// The view is created on first read and then reused; OnDispose drops the reference, so a
        /// later read would build a new one.
        /// </summary>
        public Object Content
        {
            get
            {
                if (canMultiTableView == null)
                {
                    canMultiTableView = new CANMultiTableView();
                }
                return canMultiTableView;
            }
        }
        public Object ContentId
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Bound tab container; the constructor assigns it the same TabViewModel instance that
        /// TabVM holds.
        /// </summary>
        public ITabViewModel CANMultiTabsView
        {
            get
            {
                return GetProperty(() => CANMultiTabsView);
            }
            set
            {
                SetProperty(() => CANMultiTabsView, value);
            }
        }

        /// <summary>
        /// Not written by this class; CANopenVM_PropertyChanged only raises a change notification
        /// for this name so listeners can re-read it.
        /// </summary>
        public bool IsModify { get; set; }

        public TabViewModel TabVM { get; set; }

        public MasterPropertyViewModel MasterPropertyVM { get; set; }

        public SendSDOViewModel SendSDOVM { get; set; }

        public SlavePropertyViewModel SlavePropertyVM { get; set; }

        public InitSDOViewModel InitSDOVM { get; set; }

        public MonitorViewModel MonitorVM { get; set; }



        /// <summary>
        /// curSelectedDeviceModel must be non-null because both branches read from it;
        /// canopenConfigInfo may be null, and then the tabs start disabled.
        /// </summary>
        public CANMultiTableViewModel(NetworkNodeInfo curSelectedDeviceModel, string canOpenMasterId, CANopenConfigInfoModel canopenConfigInfo)
        {
            Key = "CANopen DS301";
            TabVM = new TabViewModel();
            var isCANopenRemote = false;

            if (canopenConfigInfo != null)
            {
                isCANopenRemote = canopenConfigInfo.IsCANopenTabEnable;
            }

            // A null master id always takes the slave branch.
            if (canOpenMasterId != null && curSelectedDeviceModel.DeviceId == canOpenMasterId)
            {
                MasterPropertyVM = new MasterPropertyViewModel(canopenConfigInfo);
                TabVM.AddTabItem(MasterPropertyVM);

                SendSDOVM = new SendSDOViewModel(canopenConfigInfo);
                TabVM.AddTabItem(SendSDOVM);

                MasterPropertyVM.PropertyChanged += CANopenVM_PropertyChanged;
            }
            else
            {
                SlavePropertyVM = new SlavePropertyViewModel(canopenConfigInfo);
                // Only PLC slaves show the working-mode setting.
                if (curSelectedDeviceModel.ProductClass == ProductClassCode.Plc)
                {
                    SlavePropertyVM.IsWorkingModeVisibility = true;
                }
                TabVM.AddTabItem(SlavePropertyVM);

                InitSDOVM = new InitSDOViewModel(canopenConfigInfo, "");
                TabVM.AddTabItem(InitSDOVM);

                MonitorVM = new MonitorViewModel(canopenConfigInfo);
                TabVM.AddTabItem(MonitorVM);

                SlavePropertyVM.PropertyChanged += CANopenVM_PropertyChanged;
                InitSDOVM.PropertyChanged += CANopenVM_PropertyChanged;
            }

            // The argument is the negation of IsCANopenTabEnable, and the callee negates it again,
            // so Enable ends up equal to IsCANopenTabEnable. For example, true gives false here
            // and Enable = true; a null config gives true here and Enable = false.
            RaiseCANopenModeChanged(!isCANopenRemote);
            
            TabVM.TabStripPlacement = System.Windows.Controls.Dock.Top;
            CANMultiTabsView = TabVM;
        }

        private void CANopenVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these names count as edits; any other property change on the tab models is
            // ignored.
            if (e.PropertyName == "HeartbeatProducerTime" ||
                e.PropertyName == "SyncCycle" ||
                e.PropertyName == "IsHeartbeat" ||
                e.PropertyName == "IsEnableHeartbeat" ||
                e.PropertyName == "MasterHeartbeatConsumTimeout" ||
                e.PropertyName == "HeartbeatList" || e.PropertyName == "InitSDOItem")
            {
                RaisePropertyChanged(nameof(IsModify));
            }
        }

        /// <summary>
        /// Enable is set to the negation of the argument on whichever role's tabs exist: in the
        /// master case only the master-property tab, in the slave case all three slave tabs.
        /// </summary>
        internal void RaiseCANopenModeChanged(bool isCANopenRemote)
        {
            if (MasterPropertyVM != null)
            {
                MasterPropertyVM.Enable = !isCANopenRemote;
            }
            else if (SlavePropertyVM != null)
            {
                SlavePropertyVM.Enable = !isCANopenRemote;
                InitSDOVM.Enable = !isCANopenRemote;
                MonitorVM.Enable = !isCANopenRemote;
            }
        }

        protected override void OnDispose()
        {
            // Unsubscribing mirrors the constructor's branches, so the slave and init-SDO models
            // are expected to be present whenever the master model is absent.
            if (MasterPropertyVM != null)
            {
                MasterPropertyVM.PropertyChanged -= CANopenVM_PropertyChanged;
            }
            else
            {
                SlavePropertyVM.PropertyChanged -= CANopenVM_PropertyChanged;
                InitSDOVM.PropertyChanged -= CANopenVM_PropertyChanged;
            }
            // CANMultiTabsView and TabVM refer to the same tab container, so both references are
            // cleared and released before the individual tab models are disposed.
            CANMultiTabsView.ClearAllTabItem();
            CANMultiTabsView = null;

            TabVM.ClearAllTabItem();
            TabVM = null;

            MasterPropertyVM?.Dispose();
            MasterPropertyVM = null;

            SendSDOVM?.Dispose();
            SendSDOVM = null;

            SlavePropertyVM?.Dispose();
            SlavePropertyVM = null;

            InitSDOVM?.Dispose();
            InitSDOVM = null;

            MonitorVM?.Dispose();
            MonitorVM = null;

            canMultiTableView = null;

            base.OnDispose();
        }
    }
}
