/*
 * Toolbar command handlers for the network topology designer, each an execute method with a
 * matching can-execute check: network scan, quick connection, add device, download, upload, online
 * and offline, plus helpers for CANopen table views. Scan and quick connection open a modal popup
 * whose view model raises events handled by this class. Those handlers are attached before the
 * dialog opens and detached when the window closes. Download runs a network check on every
 * connection of the node before raising DownloadEvent. Online and offline prefer a matching
 * project device and otherwise use a GeneralDevice cached per node in
 * networkModelMappedGeneralDeviceDic.
 */
#region using

using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using static PelreLin.DranoVel.BribeLor.Modules.Solution.AppInfo;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Device.General;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;

#endregion

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
  public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel
  {
    #region method
    /// <summary>
    /// Scan network 
    /// </summary>
    private void OpenNwScanExecute(NetworkNodeInfo para)
    {
      // The checks run in a fixed order: installed, then driver info, then running. A failed
      // installed or running check ends the scan before any view is built.
      var commgrHelper = CommgrHelper.SharedInstance;
      if (!commgrHelper.IsInstalled)
      {
        MessageBoxService.Show(
          UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_INSTALL"),
          UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
          string.Empty,
          MessageBoxButton.OK,
          MessageBoxImage.Exclamation,
          ButtonType.OK);

        // No scan is attempted when Commgr is missing; the user only sees the warning.
        return;
      }

      // Driver info is loaded before the running check, so it is already initialised by the time
      // the user is asked to start Commgr.
      if (!commgrHelper.HasMonitorDriverInfo)
      {
        commgrHelper.InitMonitorDriverInfo();
      }

      if (!commgrHelper.IsRunning)
      {
        // Even when the user answers Yes and Commgr is launched, the method still returns, so the
        // scan must be opened again once Commgr is running.
        if (MessageBoxService.Show(
          UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START_SHOULD_OPEN_COMMGR"),
          UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
          string.Empty,
          MessageBoxButton.YesNo,
          MessageBoxImage.Exclamation,
          ButtonType.YesNo) == MessageBoxResult.Yes)
        {
          AppHandler.Instance().RunApplication(APPTag.Commgr);
        }
        return;
      }
      #region Connection check
      //当前网络拓扑的站节点为待组态的状态（未连接），无法修改节点内容
      if (!CheckDeviceIsConnected(para))
        return;

      #endregion

      #region Supported fieldbus
      //确认支援的Fieldbus
      var supportFieldbus = NetworkDataAPI.GetSupportedFieldbus(para);

      var supportedFieldbusCollection = new ObservableCollection<FieldbusType>();
      supportFieldbus.ForEach(fieldbus =>
      {
        // Ethernet and encoder fieldbuses are never offered for scanning, and the Contains check
        // keeps each remaining type in the list once.
        if (fieldbus == FieldbusType.Ethernet || fieldbus == FieldbusType.FieldbusEncoder)
          return;
        if (supportedFieldbusCollection.Contains(fieldbus))
          return;

        // CANopen is added only when CheckASCANopenWorkingModeIsDS301 accepts it for this node.
        if (fieldbus == FieldbusType.CANopen && !CheckASCANopenWorkingModeIsDS301(fieldbus, para))
          return;

        supportedFieldbusCollection.Add(fieldbus);
      });

      // Null when the node has no mapped IDevice; the scan view receives that null as is.
      var mappedIDevice = NetworkModelMappedIDeviceDic.ContainsKey(para) ? NetworkModelMappedIDeviceDic[para] : null;

      // Null when nothing subscribes to GetCommProcessManagerEvent.
      var existedCommProcess = GetCommProcessManagerEvent?.Invoke(mappedIDevice);
      var view = new NetworkScanView(supportedFieldbusCollection, mappedIDevice, existedCommProcess);
      var window = new PopupWindowView()
      {
        Title = view.ViewModel?.DisplayName,
        CustomContent = view,
        SizeToContent = SizeToContent.Manual,
        ResizeMode = ResizeMode.NoResize,
        MaxHeight = 550,
        MaxWidth = 650,
        Owner = Application.Current.MainWindow,
        WindowStartupLocation = WindowStartupLocation.CenterOwner,
        ShowIcon = false,
      };

      // Handlers are attached before ShowDialog so the scan view model can call back into the
      // designer while the modal window is open.
      view.ViewModel.AddScannedDeviceEvent += AddScannedDevice;
      view.ViewModel.UpdateCANopenMasterStationIdAndBitRateAfterScanEvent += UpdateCANopenMasterStationIdAndBitRate;
      // add for single device
      view.ViewModel.AddSingleSCMDeviceEvent += AddSingleSCMDevice;
      view.ViewModel.AddEIPSCMDevicesEvent += ViewModel_AddEIPSCMDevicesEvent;
      view.ViewModel.CheckDuplicateEvent += CheckDuplicateEvent;
      view.ViewModel.ConnectScannedDevicesEvent += ConnectScannedDevices;
      view.ViewModel.GetVfdDevInfoEvent += GetVfdDevInfoByCardDDF;
      view.ViewModel.GetVfdDevInfoByCommgrEvent += GetVfdDevInfoByCardDDFByCommgr;
      view.ViewModel.Canceled += (s, e) => { window.Close(); };

      // Every handler attached above is removed here, and Unsubscribe runs last, so the scan view
      // model keeps no reference to this designer after the window closes.
      window.Closed += (s, e) =>
      {
        view.ViewModel.AddScannedDeviceEvent -= AddScannedDevice;
        view.ViewModel.UpdateCANopenMasterStationIdAndBitRateAfterScanEvent -= UpdateCANopenMasterStationIdAndBitRate;
        // add for single device
        view.ViewModel.AddSingleSCMDeviceEvent -= AddSingleSCMDevice;
        view.ViewModel.AddEIPSCMDevicesEvent -= ViewModel_AddEIPSCMDevicesEvent;
        view.ViewModel.CheckDuplicateEvent -= CheckDuplicateEvent;
        view.ViewModel.ConnectScannedDevicesEvent -= ConnectScannedDevices;
        view.ViewModel.GetVfdDevInfoEvent -= GetVfdDevInfoByCardDDF;
        view.ViewModel.GetVfdDevInfoByCommgrEvent -= GetVfdDevInfoByCardDDFByCommgr;
        view.ViewModel.Unsubscribe();
      };

      // ShowDialog blocks until the popup is closed, either normally or through the Canceled
      // handler.
      window.ShowDialog();
      #endregion
    }


    /// <summary>
    /// Judge whether enable Scan network
    /// </summary>
    /// <returns></returns>
    private bool CanOpenNwScanExecute(NetworkNodeInfo para)
    {
      // The same rule is used by the scan, quick connection, add device, download and upload
      // commands: disabled during data exchange or while the topology is online.
      if (IsUsedForDataExchange)
        return false;

      return !IsTopologyOnline;
    }

    /// <summary>
    /// quick connection
    /// </summary>
    private void QuickConnectionExecute()
    {
      // The view model works on this designer's NetworkDevices collection and is marked as not
      // opened from the basic view.
      var view = new QuickConnectionView();
      view.ViewModel.NetworkDevices = NetworkDevices;
      view.ViewModel.IsOpenedFromBasic = false;

      view.ViewModel.CanBeSelectedByCheckModelsEvent += CheckDeviceFromQCCanBeSelected;
      view.ViewModel.CheckIsValidConnectEvent += CheckIsValidConnect;
      view.ViewModel.ConnectDevicesEvent += ConnectSelectedDevices;

      // Preselects the first fieldbus; CurrentFieldbus becomes null when AllFieldbus is null or
      // empty.
      view.ViewModel.CurrentFieldbus = view.ViewModel.AllFieldbus?.FirstOrDefault();

      var window = new PopupWindowView()
      {
        Title = view.ViewModel?.DisplayName,
        CustomContent = view,
        SizeToContent = SizeToContent.Manual,
        ResizeMode = ResizeMode.NoResize,
        MaxHeight = 550,
        MaxWidth = 750,
        Owner = Application.Current.MainWindow,
        WindowStartupLocation = WindowStartupLocation.CenterOwner,
        ShowIcon = false
      };
      // Key presses on the popup window are forwarded to the quick connection view model.
      window.KeyDown += view.ViewModel.QuickConnectionViewKeyDown;
      view.ViewModel.Closed += (s, e) => window.Close();

      window.Closed += (s, e) =>
      {
        window.KeyDown -= view.ViewModel.QuickConnectionViewKeyDown;
        view.ViewModel.CanBeSelectedByCheckModelsEvent -= CheckDeviceFromQCCanBeSelected;
        view.ViewModel.CheckIsValidConnectEvent -= CheckIsValidConnect;
        view.ViewModel.ConnectDevicesEvent -= ConnectSelectedDevices;
        // The view model is disposed only after all of its events have been detached.
        view.ViewModel.Dispose();
      };

      window.ShowDialog();
    }

    private bool CanQuickConnectionExecute()
    {
      if (IsUsedForDataExchange)
        return false;

      return !IsTopologyOnline;
    }


    /// <summary>
    /// Add device to network,if not open add device box, open it
    /// </summary>
    private void AddDeviceExecute()
    {
      // Picks the layout keyed "BOP_ToolBox" and shows it, which opens the add-device box when it
      // is hidden.
      var addDevicesLayout = UIFrameworkManager.LayoutManager.Layouts.FirstOrDefault(x => x.Key == "BOP_ToolBox");
      UIFrameworkManager.LayoutManager.ShowLayout(addDevicesLayout, true);
    }

    /// <summary>
    /// Judge wether canAddDevice
    /// </summary>
    /// <returns></returns>
    private bool CanAddDeviceExecute()
    {
      if (IsUsedForDataExchange)
        return false;

      return !IsTopologyOnline;
    }

    /// <summary>
    /// download device
    /// </summary>
    private void DownloadExecute(NetworkNodeInfo para)
    {
      // Clears duplicate highlights from any earlier check first, so the new check starts without
      // stale marks.
      foreach (IConnectionInfo connInfo in para.ConnectionStatus.Connections)
      {
        ClearHighlightDuplicate(connInfo.ID);
      }

      var flag = false;
      var topologyView = this.NetworkTopologyDesignerToolBarView.DataContext as NetworkTopologyDesignerToolBarViewModel;

      // OnNWCheck fills topologyView.dictErrorResult for each connection. If any error mentions a
      // duplicate station ID or IP, the method returns silently and nothing is downloaded. Any
      // other error only sets flag. Example: a single inconsistency message sets flag, and the
      // user is then asked to confirm.
      foreach (IConnectionInfo connInfo in para.ConnectionStatus.Connections)
      {
        topologyView.OnNWCheck(connInfo.ID, true);
        //do not download when Station Id has duplicated
        if (topologyView.dictErrorResult.Values.Any(errList => errList.Count > 0))
        {
          if (topologyView.dictErrorResult.Values.Any(item => item.FirstOrDefault(s =>
            s.Contains(UIFrameworkManager.LanguageManager.GetString("NWC_DUPLICATE_STATIONID"))
            || s.Contains(UIFrameworkManager.LanguageManager.GetString("NWC_DUPLICATE_IP"))) != null))
            return;

          flag = true;
        }
      }

      // With flag set the download runs only if the user answers Yes; without errors it runs
      // directly.
      if (flag)
      {
        var msg1 = UIFrameworkManager.LanguageManager.GetString("NWC_COMMUNICATION_PARAMETERS_ARE_INCONSISTENT");

        var msg2 = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CONFIRM_EXECUTE");

        // Builds the prompt from the inconsistency text followed by the confirm-to-execute text,
        // one per line.
        var msg = msg1 + "\n" + msg2 + "\n";

        var warningHeader = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");

        if (MessageBoxService.Show(msg, warningHeader, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.YesNo) == MessageBoxResult.Yes)
        {
          DownloadEvent?.Invoke(para);
        }
      }
      else
      {
        DownloadEvent?.Invoke(para);
      }
    }

    /// <summary>
    /// Judge wether can download
    /// </summary>
    /// <returns></returns>
    private bool CanDownloadExecute(NetworkNodeInfo para)
    {
      if (IsUsedForDataExchange)
        return false;

      return !IsTopologyOnline;
    }

    /// <summary>
    /// upload
    /// </summary>
    private void UploadExecute(NetworkNodeInfo para)
    {
      // Upload runs no check of its own; the caller's handler of UploadEvent does the work.
      UploadEvent?.Invoke(para);
    }

    /// <summary>
    /// Judge wether can upload
    /// </summary>
    /// <returns></returns>
    private bool CanUploadExecute(NetworkNodeInfo para)
    {
      if (IsUsedForDataExchange)
        return false;

      return !IsTopologyOnline;
    }

    /// <summary>
    /// Change network to online status
    /// </summary>
    private void OnlineExecute(NetworkNodeInfo para)
    {
      // A node in the pending-configuration state cannot go online.
      if(!CheckDeviceIsConnected(para))
      {
        return;
      }

      IDevice mappedDevice = null;

      // A project device whose ID string equals the node's DeviceId takes precedence over the
      // general device path below.
      var mappedDev = this.ProjectDevices.Find(dev => dev.ID.ToString() == para.DeviceId);
      if (mappedDev != null)
      {
        mappedDev.Online();
        return;
      }

      // 255 is used as the station number when StationInfo is empty. byte.Parse throws on text
      // that is not a number from 0 to 255.
      byte stationId = 255;
      // Only the first Modbus network info of the node is used; when it is null the method does
      // nothing.
      var net = NetworkDataAPI.GetNetworkInfoList(para, FieldbusType.Modbus).FirstOrDefault().networkInfo;
      if (net != null)
      {
        if (!string.IsNullOrEmpty(net.StationInfo))
        {
          stationId = byte.Parse(net.StationInfo);
        }

        // A GeneralDevice is created once per node on Modbus TCP port 502 and cached, with
        // DataChanged subscribed only at creation. Later calls reuse it instead of creating
        // another.
        if (!this.networkModelMappedGeneralDeviceDic.TryGetValue(para,out mappedDevice))
        {
          mappedDevice = new GeneralDevice(stationId, net.IPAddress, 502, para.DeviceName);
          this.networkModelMappedGeneralDeviceDic.Add(para, mappedDevice);
          mappedDevice.DataChanged += DeviceStatus_DataChanged;
        }
        else
        {
          // For a cached device the IP and station number are refreshed from the current topology,
          // and Apply runs only when HasChanged reports a difference.
          var map = mappedDevice.Communication.Setup.EthernetSetup.SetupData;
          map.IP = net.IPAddress;
          map.StationNumber = stationId;
          mappedDevice.Communication.Setup.EthernetSetup.SetupData = map;
          if (mappedDevice.Communication.Setup.EthernetSetup.HasChanged())
          {
            mappedDevice.Communication.Setup.EthernetSetup.Apply();
          }
        }

        mappedDevice.Online();
      }
    }

    /// <summary>
    /// Judge whether can change to online
    /// </summary>
    /// <returns></returns>
    private bool CanOnlineExecute(NetworkNodeInfo para)
    {
      // Online is refused when a matching project device is not connected, when the node is
      // already online, or when any connected port holds invalid data.
      var device = this.ProjectDevices.FirstOrDefault(dev => dev.ID.ToString() == para.DeviceId);
      if (device != null)
      {
        if (!device.IsConnected)
          return false;
      }

      if (para.IsOnline)
        return false;

      return !para.ConnectionStatus.Connections.Any(connInfo => connInfo.ConnectedPortInfoCollection.Any(nwInfo => nwInfo.IsInvalidData));
    }

    /// <summary>
    /// Change network to offline
    /// </summary>
    private void OfflineExecute(NetworkNodeInfo para)
    {
      // Uses the same lookup order as OnlineExecute. Nothing is created here, so a node with
      // neither kind of device is left unchanged.
      IDevice mappedDevice = null;

      var mappedDev = this.ProjectDevices.Find(dev => dev.ID.ToString() == para.DeviceId);
      if (mappedDev != null)
      {
        mappedDev.Offline();
        return;
      }

      if (this.networkModelMappedGeneralDeviceDic.TryGetValue(para, out mappedDevice))
      {
        mappedDevice.Offline();
      }
    }

    /// <summary>
    /// Judge whether canOffline
    /// </summary>
    /// <returns></returns>
    private bool CanOfflineExecute(NetworkNodeInfo para)
    {
      // Offline is allowed only for a node that is currently online.
      return para.IsOnline;
    }

    /// <summary>
    /// EnableCANopenCommunication
    /// </summary>
    /// <param name="online"></param>
    /// <param name="nodeInfo"></param>
    private void EnableCANopenCommunication(bool online, NetworkNodeInfo nodeInfo)
    {
      // Runs only when at least one device table view exists. The node's view is looked up by
      // DeviceId, and its SDO view model, when present, gets the online flag as its communication
      // ability.
      if (this.NetworkTableViewModel?.DeviceMultiTableViewDict.Count > 0)
      {
        var currentOpView = this.NetworkTableViewModel?.DeviceMultiTableViewDict[nodeInfo.DeviceId];
        if (currentOpView?.DataContext is DeviceMultiTableViewModel multiTableViewModel)
        {
          if(multiTableViewModel?.CANMultiTableVM != null)
          {
            if(multiTableViewModel?.CANMultiTableVM.SendSDOVM != null)
              multiTableViewModel.CANMultiTableVM.SendSDOVM.HasCommAbility = online;
            // Called whenever the node's view has a CAN table view model, whether online is true
            // or false.
            StopCANopenParameterMonitor();
          }
        }
      }
    }

    /// <summary>
    /// StopCANopenParameterMonitor
    /// </summary>
    private void StopCANopenParameterMonitor()
    {
      // For every CANopen slave, disables the stop button of its monitor view model in the slave's
      // table view, looked up by its DeviceId string.
      foreach (CANopenSlave slave in this.CANopenNetworkInfos.Slaves)
      {
        var multiView = this.NetworkTableViewModel?.DeviceMultiTableViewDict[slave.DeviceId.ToString()];
        if (multiView?.DataContext is DeviceMultiTableViewModel multiTableViewModel)
        {
          if (multiTableViewModel?.CANMultiTableVM?.MonitorVM != null)
            multiTableViewModel.CANMultiTableVM.MonitorVM.IsStopBtnEnable = false;
        }
      }
    }

    /// <summary>
    /// 設定fieldbus與master mapping
    /// </summary>
    /// <param name="paraArray">fieldbusType,NetworkNodeInfo,MasterNetworkNodeInfo</param>
    private void SetMappedMasterExecute((FieldbusType, NetworkNodeInfo, NetworkNodeInfo) paraArray)
    {
      // The tuple order is fieldbus type, node, then master node; it is unpacked into the
      // three-argument overload.
      var nodeInfo = paraArray.Item2;
      var fieldType = paraArray.Item1;
      var masterNodeInfo = paraArray.Item3;

      SetMappedMasterExecute(fieldType, nodeInfo, masterNodeInfo);
    }
    #endregion
  }
}
