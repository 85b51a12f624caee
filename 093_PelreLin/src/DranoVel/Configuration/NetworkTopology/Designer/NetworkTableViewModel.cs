/*
 * Keeps one cached device table view per device id and at most one line table view, and switches
 * the bound ContentView between them as the user selects a device or a line. When a child view
 * model is created, its requests and notifications are wired to private relay methods that forward
 * them to this class's own events. A relay that returns a value gives null when no outside handler
 * is attached. Removing a view, or disposing, first clears ContentView if that view is shown, then
 * unsubscribes and disposes its view model, so no removed child can still reach the outer
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// NetworkTable的ViewModel，用來切換顯示裝置的DeviceMultiTableView與連線的NetworkLineTableView
    /// </summary>
    public class NetworkTableViewModel : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// DeviceMultiTableView的唯一Key是Id，因此用Dictionary去避免資料重複添加
        /// </summary>
        private readonly Dictionary<string, DeviceMultiTableView> _deviceMultiTableViewDict;

        /// <summary>
        /// The only line table view; GenerateLineTableView throws the previous one away and builds
        /// a new one on each call, and it is null after RemoveNetworkLineTableView.
        /// </summary>
        private NetworkLineTableView _networkLineTableView;

        /// <summary>
        /// Set at the end of the first Dispose call so later calls do nothing.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// NetworkTableViewModel初始化方法
        /// </summary>
        public NetworkTableViewModel()
        {
            _deviceMultiTableViewDict = new Dictionary<string, DeviceMultiTableView>();
        }

        #region Event

        /// <summary>
        /// Relayed from each line table view model's DataExchangeSettingEvent, passing the line,
        /// the port id and the connected device id; it yields null when no handler is attached.
        /// </summary>
        public event Func<NetworkLineInfo, int, string, string> CheckDataExchangeSettingEvent;
        /// <summary>取得CANopen網路是Master－Slave模式還是Multi－Master模式</summary>
        public event Func<List<NetworkNodeInfo>, string> GetCANopenWorkingModeEvent;
        /// <summary>取得裝置</summary>
        public event Func<string, IDevice> GetDeviceByIdEvent;
        /// <summary>取得參數單元</summary>
        public event Func<NetworkNodeInfo, IParametersUnit> GetRTUParameterUnitEvent;

        /// <summary>
        /// Serves both kinds of child view model, since both subscriptions route their SCM request
        /// to GetSCMParameterUnit.
        /// </summary>
        public event Func<NetworkNodeInfo, IParametersUnit> GetSCMParameterUnitEvent;

        /// <summary>
        /// Raised whenever any cached device table view model raises its own IsModify.
        /// </summary>
        public event Action IsModify;
        /// <summary>觸發此Event代表NetworkDeviceListTable有更動，Table上次傳送至Device模型的內容即將被刪除</summary>
        public event Action<PortListTableRowModel, string> UpdateNwInfoFromDevPortTableEvent;
        /// <summary>觸發此Event代表NetworkLineTable有更動，Table上次傳送至Device模型的內容即將被刪除</summary>
        public event Action<DeviceListTableRowModel, string> UpdateNwInfoFromLineTableEvent;

        #endregion

        #region Proerty

        /// <summary>
        /// NetworkTable目前顯示的畫面
        /// </summary>
        public object ContentView { get; private set; }

        /// <summary>
        /// 讀取DeviceMultiTableView的Dict
        /// </summary>
        public IReadOnlyDictionary<string, DeviceMultiTableView> DeviceMultiTableViewDict =>
            _deviceMultiTableViewDict;

        #endregion

        #region IDisposable Support

        /// <summary>
        /// 清除所選的ContentView
        /// </summary>
        public void ClearFocus()
        {
            // Only ContentView is emptied; cached device views and the line view stay alive and
            // keep their subscriptions.
            CleanTableView();
        }

        /// <summary>
        /// IDisposable.Dispose方法實作
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 依照networkNodeInfo產生並將DeviceMultiTableView加入Dictionary中，如果已存在則略過產生與加入動作，最後將其ContentView設定為指定的Device Tab
        /// </summary>
        public void GenerateDeviceMultiTableView(NetworkNodeInfo networkNodeInfo, IDevice device, ObservableCollection<NetworkLineInfo> networklines)
        {
            // A device id that is already cached reuses its view, and the device and networklines
            // arguments are then ignored; calling twice with the same DeviceId builds one view,
            // and the second call only moves the focus.
            if (!_deviceMultiTableViewDict.ContainsKey(networkNodeInfo.DeviceId))
            {
                var deviceMultiTable = new DeviceMultiTableView(networkNodeInfo, device, networklines);
                // The relays are attached only when the view's DataContext is a
                // DeviceMultiTableViewModel; the view is cached either way.
                if (deviceMultiTable.DataContext is DeviceMultiTableViewModel vm)
                {
                    SubscribeEvents(vm);
                }
                _deviceMultiTableViewDict.Add(networkNodeInfo.DeviceId, deviceMultiTable);
            }
            // Because the entry now exists, UpdateFocus always finds it here and shows this
            // device's view.
            UpdateFocus(networkNodeInfo);
        }

        /// <summary>
        /// 依照networkLineInfo重新產生NetworkLineTableView，並將ContentView設定為該畫面
        /// </summary>
        public void GenerateLineTableView(NetworkLineInfo networkLineInfo, List<NetworkNodeInfo> connectedDevList, bool isTopologyOnline)
        {
            // The old view is torn down first so its view model stops relaying and is disposed
            // before the field is overwritten; skipping this would leave the old model's handlers
            // attached.
            RemoveNetworkLineTableView();
            _networkLineTableView = new NetworkLineTableView();
            if (_networkLineTableView.DataContext is NetworkLineTableViewModel vm)
            {
                // Subscribing before GenerateDeviceData means any event the view model raises
                // while its data is built is already relayed outward.
                SubscribeEvents(vm);
                vm.GenerateDeviceData(networkLineInfo, connectedDevList, isTopologyOnline);
            }
            SetTableView(_networkLineTableView);
        }

        /// <summary>
        /// 依照networkNodeInfo移除DeviceMultiTableViewDict，並設定更換焦點
        /// </summary>
        public void RemoveDeviceMultiTableView(NetworkNodeInfo networkNodeInfo)
        {
            if (networkNodeInfo == null)
            {
                throw new ArgumentNullException(nameof(networkNodeInfo));
            }

            RemoveDeviceMultiTableView(networkNodeInfo.DeviceId);
        }

        /// <summary>
        /// 依照deviceId移除DeviceMultiTableViewDict，並設定更換焦點
        /// </summary>
        public void RemoveDeviceMultiTableView(string deviceId)
        {
            // An unknown device id is a no-op; a null id makes the dictionary lookup throw
            // ArgumentNullException.
            if (_deviceMultiTableViewDict.TryGetValue(deviceId, out var viewTyp))
            {
                // ContentView is cleared before disposal so the screen is not left bound to a view
                // whose model is about to be disposed.
                if (Equals(ContentView, viewTyp)) { CleanTableView(); }
                if (viewTyp.DataContext is DeviceMultiTableViewModel vm)
                {
                    UnsubscribeEvents(vm);
                    // The view is detached from its model before the model is disposed, so the
                    // view no longer refers to it.
                    viewTyp.DataContext = null;
                    vm.Dispose();
                }
                _deviceMultiTableViewDict.Remove(deviceId);
            }
        }

        /// <summary>
        /// 移除NetworkLineTableView
        /// </summary>
        public void RemoveNetworkLineTableView()
        {
            if (_networkLineTableView != null)
            {
                // Same teardown order as for device views: clear the display if this view is
                // shown, unsubscribe, detach, dispose, then drop the reference.
                if (Equals(ContentView, _networkLineTableView)) { CleanTableView(); }
                if (_networkLineTableView.DataContext is NetworkLineTableViewModel vm)
                {
                    UnsubscribeEvents(vm);
                    _networkLineTableView.DataContext = null;
                    vm.Dispose();
                }
                _networkLineTableView = null;
            }
        }

        /// <summary>
        /// 依照networkNodeInfo更新模型畫面上的焦點
        /// </summary>
        public void UpdateFocus(NetworkNodeInfo networkNodeInfo)
        {
            if (networkNodeInfo == null)
            {
                throw new ArgumentNullException(nameof(networkNodeInfo));
            }

            // With no cached view for this device the display is emptied rather than left on
            // another device's table.
            if (_deviceMultiTableViewDict.TryGetValue(networkNodeInfo.DeviceId, out var viewType))
            {
                if (viewType.DataContext is DeviceMultiTableViewModel vm)
                {
                    vm.UpdateFocus(networkNodeInfo);
                }
                SetTableView(viewType);
            }
            else
            {
                CleanTableView();
            }
        }

        /// <summary>
        /// 刷新CANopen頁籤內容
        /// </summary>
        internal void RefreshCANopenTab(NetworkNodeInfo curSelectedDeviceModel)
        {
            // Only an already cached view is refreshed; nothing is created for an uncached device.
            // The view is shown first, then its CAN tab is removed and rebuilt from the given node
            // so it reflects that node's current state.
            if (_deviceMultiTableViewDict.TryGetValue(curSelectedDeviceModel.DeviceId, out var viewTyp))
            {
                SetTableView(viewTyp);
                if (viewTyp.DataContext is DeviceMultiTableViewModel vm)
                {
                    vm.RemoveCANMultiTableTabItem();
                    vm.GenerateCANMultiTableTabItem(curSelectedDeviceModel);
                }
            }
        }

        /// <summary>
        /// Runs its teardown once whatever the disposing argument: clear the display, remove the
        /// line view, then remove every cached device view.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                CleanTableView();
                RemoveNetworkLineTableView();
                // The keys are copied to a list because RemoveDeviceMultiTableView deletes from
                // the dictionary; enumerating Keys directly while removing would throw
                // InvalidOperationException.
                foreach (var id in _deviceMultiTableViewDict.Keys.ToList())
                {
                    RemoveDeviceMultiTableView(id);
                }
                _isDisposed = true;
            }
        }

        #endregion

        #region Private Functions


        /// <summary>清空TableView</summary>
        private void CleanTableView()
        {
            ContentView = null;
            RaisePropertyChanged(nameof(ContentView));
        }

        private void DeviceMultiTableViewModel_IsModify()
        {
            IsModify?.Invoke();
        }

        private IParametersUnit GetSCMParameterUnit(NetworkNodeInfo devModel)
        {
            return GetSCMParameterUnitEvent?.Invoke(devModel);
        }

        private void NetworkDeviceListTableVM_UpdateNwInfoEvent(PortListTableRowModel portRowModel, string errorMsg)
        {
            // Device port updates are forwarded only while a device table is on screen; if the
            // line table is shown, the update is dropped.
            if (ContentView is DeviceMultiTableView)
            {
                UpdateNwInfoFromDevPortTableEvent?.Invoke(portRowModel, errorMsg);
            }
        }

        private string NetworkLineTableVM_DataExchangeSettingEvent(NetworkLineInfo nwLineModel, int eachPortId, string connectedDevId)
        {
            return CheckDataExchangeSettingEvent?.Invoke(nwLineModel, eachPortId, connectedDevId);
        }

        private string NetworkLineTableVM_GetCANopenWorkingModeEvent(List<NetworkNodeInfo> connectedDevs)
        {
            return GetCANopenWorkingModeEvent?.Invoke(connectedDevs);
        }

        private void NetworkLineTableVM_UpdateNwInfoEvent(DeviceListTableRowModel devRowModel, string errorMsg)
        {
            // Mirrors the device port relay: line table updates reach
            // UpdateNwInfoFromLineTableEvent only while the line table is the shown view.
            if (ContentView is NetworkLineTableView)
            {
                UpdateNwInfoFromLineTableEvent?.Invoke(devRowModel, errorMsg);
            }
        }

        private IDevice NetworkTableVM_GetDeviceByIdEvent(string deviceId)
        {
            return GetDeviceByIdEvent?.Invoke(deviceId);
        }

        private IParametersUnit NetworkTableVM_GetRTUParameterUnitEvent(NetworkNodeInfo devModel)
        {
            return GetRTUParameterUnitEvent?.Invoke(devModel);
        }

        /// <summary>
        /// 設定TableView
        /// </summary>
        private void SetTableView(object view)
        {
            // A null view is ignored, so this method never clears the display; CleanTableView is
            // the way to show nothing.
            if (view == null)
            {
                return;
            }
            ContentView = view;
            RaisePropertyChanged(nameof(ContentView));
        }

        /// <summary>
        /// Each handler added here must be removed by the matching UnsubscribeEvents; they are
        /// method group delegates on this instance, so the same -= removes them.
        /// </summary>
        private void SubscribeEvents(DeviceMultiTableViewModel deviceMultiTableViewModel)
        {
            deviceMultiTableViewModel.GetRTUParameterUnitEvent += NetworkTableVM_GetRTUParameterUnitEvent;
            deviceMultiTableViewModel.GetSCMParameterUnitEvent += GetSCMParameterUnit;
            // The port update comes from a nested view model, reached through GeneralMultiTableVM,
            // rather than from the device table view model itself.
            deviceMultiTableViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.UpdateNwInfoEvent += NetworkDeviceListTableVM_UpdateNwInfoEvent;
            deviceMultiTableViewModel.IsModify += DeviceMultiTableViewModel_IsModify;
        }

        /// <summary>
        /// The line table view model gets six relays, including the RTU and SCM lookups shared with
        /// device views and the device lookup, CANopen mode and data exchange checks that only line
        /// tables use.
        /// </summary>
        private void SubscribeEvents(NetworkLineTableViewModel networkLineTableViewModel)
        {
            networkLineTableViewModel.DataExchangeSettingEvent += NetworkLineTableVM_DataExchangeSettingEvent;
            networkLineTableViewModel.UpdateNwInfoEvent += NetworkLineTableVM_UpdateNwInfoEvent;
            networkLineTableViewModel.GetDeviceByIdEvent += NetworkTableVM_GetDeviceByIdEvent;
            networkLineTableViewModel.GetRTUParameterUnitEvent += NetworkTableVM_GetRTUParameterUnitEvent;
            networkLineTableViewModel.GetCANopenWorkingModeEvent += NetworkLineTableVM_GetCANopenWorkingModeEvent;
            networkLineTableViewModel.GetSCMParameterUnitEvent += GetSCMParameterUnit;
        }

        /// <summary>
        /// Must list exactly the handlers added in the DeviceMultiTableViewModel overload, or a
        /// removed view model would keep calling into this instance.
        /// </summary>
        private void UnsubscribeEvents(DeviceMultiTableViewModel deviceMultiTableViewModel)
        {
            deviceMultiTableViewModel.GetRTUParameterUnitEvent -= NetworkTableVM_GetRTUParameterUnitEvent;
            deviceMultiTableViewModel.GetSCMParameterUnitEvent -= GetSCMParameterUnit;
            deviceMultiTableViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.UpdateNwInfoEvent -= NetworkDeviceListTableVM_UpdateNwInfoEvent;
            deviceMultiTableViewModel.IsModify -= DeviceMultiTableViewModel_IsModify;
        }

        /// <summary>
        /// Must list exactly the six handlers added in the NetworkLineTableViewModel overload; it
        /// is called before the model is disposed.
        /// </summary>
        private void UnsubscribeEvents(NetworkLineTableViewModel networkLineTableViewModel)
        {
            networkLineTableViewModel.DataExchangeSettingEvent -= NetworkLineTableVM_DataExchangeSettingEvent;
            networkLineTableViewModel.UpdateNwInfoEvent -= NetworkLineTableVM_UpdateNwInfoEvent;
            networkLineTableViewModel.GetDeviceByIdEvent -= NetworkTableVM_GetDeviceByIdEvent;
            networkLineTableViewModel.GetRTUParameterUnitEvent -= NetworkTableVM_GetRTUParameterUnitEvent;
            networkLineTableViewModel.GetCANopenWorkingModeEvent -= NetworkLineTableVM_GetCANopenWorkingModeEvent;
            networkLineTableViewModel.GetSCMParameterUnitEvent -= GetSCMParameterUnit;
        }



        #endregion
    }
}
