/*
 * Builds the general tab for a selected network node. It hosts a TabViewModel whose only tab is a
 * NetworkDeviceListTableViewModel, filled with port data from the selected node and the full set
 * of network lines. When that inner table asks for SCM or RTU parameter units, the request is
 * passed outward through this class's own events, so whoever subscribes here supplies the units.
 * OnDispose detaches these relays, disposes the inner table and clears the tabs. The view is
 * created on first access to Content and dropped on dispose.
 */
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public class GeneralMultiTableViewModel : UIViewModelBase, ITabItemViewModel
    {
        private GeneralMultiTableView generalMultiTableView;
        public event Func<NetworkNodeInfo, IParametersUnit> GetSCMParameterUnitEvent;
        public event Func<NetworkNodeInfo, IParametersUnit> GetRTUParameterUnitEvent;

        private IParametersUnit GetSCMParameterUnit(NetworkNodeInfo devModel)
        {
            // Returns null when no handler is attached. With several handlers, only the result of
            // the last one is returned, as with any multicast Func delegate.
            return GetSCMParameterUnitEvent?.Invoke(devModel);
        }

        public object Content
        {
            get
            {
                // The view is created on first access and then cached, so repeated reads return
                // the same view. OnDispose resets it to null.
                if (generalMultiTableView == null)
                    generalMultiTableView = new GeneralMultiTableView();

                return generalMultiTableView;
            }
        }

        public object ContentId { get; }

        public ITabViewModel GeneralMultiTabsView
        {
            get { return GetProperty(() => GeneralMultiTabsView); }
            set { SetProperty(() => GeneralMultiTabsView, value); }
        }

        public TabViewModel TabVM { get; set; }

        public NetworkDeviceListTableViewModel NetworkDeviceListTableVM { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="curSelectedDeviceModel">当前选中设备的model</param>
        /// <param name="projDevice">当前选中设备模型</param>
        /// <param name="networklines">全部的网络线路集合</param>
        public GeneralMultiTableViewModel(NetworkNodeInfo curSelectedDeviceModel, IDevice projDevice, ObservableCollection<NetworkLineInfo> networklines)
        {
            try
            {
                this.Key = "NWC_GENERAL";

                //2017/11/2 添加通讯参数界面
                this.TabVM = new TabViewModel();
                NetworkDeviceListTableVM = new NetworkDeviceListTableViewModel(curSelectedDeviceModel, networklines);
                this.NetworkDeviceListTableVM.ProjectDevice = projDevice;
                this.NetworkDeviceListTableVM.GeneratePortData(curSelectedDeviceModel, networklines);
                // The inner events go to local relay methods, which read this class's events at
                // call time. Handlers can therefore be attached here even after construction.
                this.NetworkDeviceListTableVM.GetRTUParameterUnitEvent += NetworkDeviceListTableVM_GetRTUParameterUnitEvent;
                this.NetworkDeviceListTableVM.GetSCMParameterUnitEvent += GetSCMParameterUnit;
                this.TabVM.TabStripPlacement = Dock.Top;
                this.TabVM.AddTabItem(NetworkDeviceListTableVM);
                this.GeneralMultiTabsView = this.TabVM;
            }
            catch (Exception ex)
            {
                // Any setup exception is logged and swallowed, so construction still completes. If
                // the failure happens early, later members such as GeneralMultiTabsView stay null.
                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
            }
        }

        private IParametersUnit NetworkDeviceListTableVM_GetRTUParameterUnitEvent(NetworkNodeInfo devModel)
        {
            // Returns null when no RTU handler is attached, because the event is invoked with
            // ?.Invoke.
            return GetRTUParameterUnitEvent?.Invoke(devModel);
        }

        protected override void OnDispose()
        {
            GeneralMultiTabsView?.ClearAllTabItem();
            GeneralMultiTabsView = null;
            // The relays are detached before the inner table is disposed, so it can no longer call
            // back into this instance.
            NetworkDeviceListTableVM.GetRTUParameterUnitEvent -= NetworkDeviceListTableVM_GetRTUParameterUnitEvent;
            NetworkDeviceListTableVM.GetSCMParameterUnitEvent -= GetSCMParameterUnit;
            NetworkDeviceListTableVM?.Dispose();
            NetworkDeviceListTableVM = null;
            // After a successful constructor, TabVM and GeneralMultiTabsView refer to the same
            // TabViewModel, so its tabs are cleared twice here.
            TabVM?.ClearAllTabItem();
            TabVM = null;
            generalMultiTableView = null;
        }
    }
}
