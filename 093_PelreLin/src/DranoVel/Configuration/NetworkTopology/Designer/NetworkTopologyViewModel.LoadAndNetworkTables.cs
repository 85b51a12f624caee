/*
 * Rebuilds the network topology designer from a saved project section and then keeps the diagram,
 * the device and port tables and the data exchange tables in step. Load reads devices and lines
 * into DesignerNetworkData and restores CANopen, PLC and VFD hardware settings. It then rebuilds
 * data exchange masters and raises events so other views can restore their tree nodes and tables.
 * The update methods carry an edited IP address or station number from a table row into the port
 * shape on the diagram and into the node's NetworkInfo entries, then pass it on to the data
 * exchange table. The remaining methods replay device online state and draw the EtherNet/IP MS and
 * NS lamps on each node.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
  public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo
  {
    /// <summary>
    /// Any exception thrown while loading is caught at the end and only logged, so a failure part
    /// way through leaves whatever state was set before it; a source that is not a
    /// Project_NetworkTopology also ends there.
    /// </summary>
    public void Load(object source)
    {
      try
      {
        Project_NetworkTopology projectNw = source as Project_NetworkTopology;
        // A project without a device list or a line list returns with nothing loaded and
        // IsLoadedFile left unchanged.
        if (projectNw.NetworkDeviceList == null || projectNw.NetworkLineList == null)
          return;
        this.DesignerNetworkData = this.fileFormatRepositoy.LoadNwTopology_NetworkDevices(projectNw, this.NetworkDevices, this.CANopenNetworkInfos);
        this.RecoverPLCEIPportWhenInit();
        // The lines step receives the DesignerNetworkData produced by the devices step, so devices
        // must be loaded before lines.
        this.DesignerNetworkData = this.fileFormatRepositoy.LoadNwTopology_NetworkLines(projectNw, this.DesignerNetworkData, this.NetworkLines);
        if (this.DesignerNetworkData.IsLoadFileSuccessed)
        {
          this.CANopenMasterNodeId = this.DesignerNetworkData.CANopenMasterNodeId;
          // The CANopen network object is created only when the file holds a CANopen master or
          // slave list; an existing instance is reused rather than replaced.
          if (this.DesignerNetworkData.CANopenMaster != null || this.DesignerNetworkData.CANopenSlaveList != null)
          {
            CANopenNetwork canOpenNetwork = this.CANopenNetworkInfos;
            this.CANopenNetworkInfos = canOpenNetwork != null ? canOpenNetwork : new CANopenNetwork();
            this.fileFormatRepositoy.LoadCANopenNetworkInfos(this.CANopenNetworkInfos, this.DesignerNetworkData, this.NetworkDevices);
          }
          this.RTUMasterRelationDict = this.DesignerNetworkData.RTUMasterRelationDict;
          this.RecoverPLCHwconfigInfoWhenInit();
          this.RecoverVfdHwconfigInfoWhenInit();
          this.SubscribeHwconfigAndParaSettingEvents((NetworkNodeInfo) null, new bool?(false));
          // Nodes with no entry in NetworkModelMappedIDeviceDic have no project device behind
          // them. The query is lazy, so each ToList below re-evaluates it against the dictionary
          // as it stands at that moment.
          IEnumerable<NetworkNodeInfo> unconnectedDevModels = Enumerable.Where<NetworkNodeInfo>((IEnumerable<NetworkNodeInfo>) this.DesignerNetworkData.NetworkNodes, (Func<NetworkNodeInfo, bool>) (devModel => !this.NetworkModelMappedIDeviceDic.ContainsKey(devModel)));
          foreach (NetworkNodeInfo dev in unconnectedDevModels.ToList<NetworkNodeInfo>())
          {
            // The event is copied to a local before the null check, so a handler removed between
            // the check and the call cannot cause a null invocation.
            Action<NetworkNodeInfo, bool> updateUnconnectedEdsTreeNodeEvent = this.UpdateUnconnectedEDSTreeNodeEvent;
            if (updateUnconnectedEdsTreeNodeEvent != null)
              updateUnconnectedEdsTreeNodeEvent(dev, true);
          }
          // The data exchange masters, tree nodes and IsLoadedFile are restored only when
          // connections can be set for every node; otherwise a localized message is logged
          // instead.
          if (NetworkDataAPI.SetConnectionsOfEachDevModel(this.DesignerNetworkData))
          {
            List<DataExNetworkDeviceInfo> exDeviceInfos = new List<DataExNetworkDeviceInfo>();
            if (projectNw.DataExchangeTable != null)
            {
              foreach (Project_exNetworkDevice networkDevice in projectNw.DataExchangeTable.NetworkDeviceList)
              {
                if (networkDevice != null)
                {
                  string deviceId = networkDevice.DeviceId;
                  string portId = networkDevice.PortID;
                  string deviceName = networkDevice.DeviceName;
                  FieldbusType fieldbusType = networkDevice.FieldbusType;
                  string fieldbusTypeString = fieldbusType.ToString();
                  // Null text fields become empty strings. The fieldbus type is kept as its enum
                  // name because later matching compares it through ToString.
                  DataExNetworkDeviceInfo dataExNetworkDeviceInfo = new DataExNetworkDeviceInfo(deviceId ?? string.Empty, portId ?? string.Empty, deviceName ?? string.Empty, fieldbusTypeString ?? string.Empty);
                  exDeviceInfos.Add(dataExNetworkDeviceInfo);
                }
              }
            }
            this.DesignerNetworkData.DataExchangeMasterList = exDeviceInfos;
            this.DesignerNetworkData.DataExchangeMasterList.ForEach((Action<DataExNetworkDeviceInfo>) (devInfo =>
            {
              // A saved master whose DeviceId matches no loaded node is skipped.
              NetworkNodeInfo masterDevModel = this.NetworkDevices.FirstOrDefault<NetworkNodeInfo>((Func<NetworkNodeInfo, bool>) (devModel => devModel.DeviceId == devInfo.DeviceId));
              if (masterDevModel == null)
                return;
              using (List<IConnectionInfo>.Enumerator enumerator = masterDevModel.ConnectionStatus.Connections.GetEnumerator())
              {
                while (enumerator.MoveNext())
                {
                  IConnectionInfo eachConnection = enumerator.Current;
                  // A connection matches when one of its connected ports has the saved fieldbus
                  // name and its numeric PortID, as text, equals the saved port, e.g. PortID 2
                  // matches "2". A master can match several connections, and the restore event is
                  // raised once for each match.
                  if (eachConnection.ConnectedPortInfoCollection.FirstOrDefault<NetworkInfo>((Func<NetworkInfo, bool>) (nwinfo => nwinfo.FieldbusType.ToString() == devInfo.FieldbusType)) != null && eachConnection.PortID.ToString() == devInfo.PortID)
                  {
                    NetworkLineInfo networkLineInfo = this.NetworkLines.FirstOrDefault<NetworkLineInfo>((Func<NetworkLineInfo, bool>) (line => line.NetworkLineID == eachConnection.ID));
                    if (networkLineInfo != null)
                    {
                      // Only the master keeps IsMaster set; every other device on the same line
                      // has it cleared.
                      foreach (NetworkNodeInfo networkNodeInfo in this.GetConnectedDeviceModel(networkLineInfo))
                        networkNodeInfo.IsMaster = networkNodeInfo.DeviceId == masterDevModel.DeviceId;
                      // This cannot be null here, because the condition above already found a port
                      // with the same fieldbus name.
                      NetworkInfo networkInfo = eachConnection.ConnectedPortInfoCollection.FirstOrDefault<NetworkInfo>((Func<NetworkInfo, bool>) (nwinfo => nwinfo.FieldbusType.ToString() == devInfo.FieldbusType));
                      networkLineInfo.MasterDevicePort = new KeyValuePair<string, int>(masterDevModel.DeviceId, eachConnection.PortID);
                      DataExNetworkInfo dataExNetworkInfo = new DataExNetworkInfo()
                      {
                        FieldbusType = networkInfo.FieldbusType,
                        DataExchStructVersion = networkInfo.DataExchStructVersion,
                        MasterPortId = eachConnection.PortID,
                        NetworkLine = networkLineInfo,
                        Master = masterDevModel,
                        CANopenNetworkInfos = this.CANopenNetworkInfos
                      };
                      Action<DataExNetworkInfo, object> exchangeInstanceEvent = this.RestoreDataExchangeInstanceEvent;
                      if (exchangeInstanceEvent != null)
                        exchangeInstanceEvent(dataExNetworkInfo, (object) projectNw.DataExchangeTable);
                    }
                  }
                }
              }
            }));
            foreach (NetworkNodeInfo dev in unconnectedDevModels.ToList<NetworkNodeInfo>())
            {
              Action<NetworkNodeInfo> exTableInfoEvent = this.RestoreDataExchangeTableInfoEvent;
              if (exTableInfoEvent != null)
                exTableInfoEvent(dev);
            }
            foreach (NetworkLineInfo networkLine in this.NetworkLines)
            {
              // Lines with no devices attached are reset together with their horizontal connector;
              // every other line gets a tree node through the event.
              if (networkLine.DeviceIndexDictionary.Count == 0)
                this.ResetModelAndHorizontalNWConnector(networkLine);
              else
                this.CreateTreeNodeEvent?.Invoke(networkLine);
            }
            this.IsLoadedFile = true;
          }
          else
            NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_LOADFILEERROR_CHECKMSG"), (Exception) null);
          // This runs after a successful load whether or not connections were set, and only when
          // at least one node has a negative X position.
          if (this.DesignerNetworkData.NetworkNodes != null && this.DesignerNetworkData.NetworkNodes.Count > 0 && this.DesignerNetworkData.NetworkNodes.Any<NetworkNodeInfo>((Func<NetworkNodeInfo, bool>) (s => s.Position.X < 0.0)))
            this.DisplayDevices();
        }
      }
      catch (Exception ex)
      {
        NWMessageLog.WriteToFileLog("Netowrk Loading File", ex);
      }
    }

    public void HighlightCreateDataExchangeTablePort(
      string curFieldbusString,
      int selectedPortId,
      string selectedDevModelId)
    {
      // The port id is sent as text, and true is passed along with it.
      this.UpdateHighlightPort(curFieldbusString, selectedPortId.ToString(), selectedDevModelId, true);
    }

    public void UpdateNwInfoFromLineTable(
      DeviceListTableRowModel devRowModel,
      string errorMsg)
    {
      this.DoUpdateNwInfoFromNetworkTable(devRowModel.DeviceModel, devRowModel.NetworkInfo, devRowModel.PortID, errorMsg);
    }

    public void UpdateNwInfoFromDevPortTable(
      PortListTableRowModel portRowModel,
      string errorMsg)
    {
      // The port type is compared with the description text of InterfaceType.TCPIP. TCP/IP rows
      // supply their IP address, and every other row supplies its station info.
      string newNetworkInfo = portRowModel.PortType == EnumHelper.GetDescription((Enum) InterfaceType.TCPIP) ? portRowModel.IPAddress : portRowModel.StationInfo;
      this.DoUpdateNwInfoFromNetworkTable(portRowModel.DeviceModel, newNetworkInfo, portRowModel.PortID, errorMsg);
    }

    private void DoUpdateNwInfoFromNetworkTable(
      NetworkNodeInfo devModel,
      string newNetworkInfo,
      string portId,
      string errorMsg)
    {
      try
      {
        // An empty error message counts as valid input. So does a read-only message, matched
        // either by the literal "ReadOnly" or by the localized CMS_ReadOnly text.
        bool flag = string.IsNullOrEmpty(errorMsg) || errorMsg.Contains("ReadOnly") || errorMsg.Contains(UIFrameworkManager.LanguageManager.GetString("CMS_ReadOnly"));
        // Port items are found by this "deviceId/portId" text, e.g. "D1/2", which is matched with
        // Contains against item Uids.
        string portUidSubString = string.Format("{0}/{1}", (object) devModel.DeviceId, (object) portId);
        // Only nodes without a DeviceDescription, or RTU nodes, get their shape and NetworkInfo
        // updated here. Other nodes go straight to the data exchange sync below.
        if (devModel.DeviceDescription == null || NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(devModel))
        {
          // This expects a container for the device that holds a port shape; if either is absent
          // the exception is caught and logged.
          DiagramShape diagramShape = base.Items.OfType<DiagramContainer>().FirstOrDefault<DiagramContainer>((Func<DiagramContainer, bool>) (container => container.Uid == devModel.DeviceId)).Items.OfType<DiagramShape>().FirstOrDefault<DiagramShape>((Func<DiagramShape, bool>) (shape => shape.Uid.Contains(portUidSubString)));
          IEnumerable<NetworkInfo> networkInfos = NetworkDataAPI.GetNetworkInfoList(devModel, Convert.ToInt32(portId));
          // A valid value, or any value during a device model change, is shown on the shape. An
          // invalid one shows the error template instead.
          if (flag || this.changeDeviceModelProcess)
          {
            if (networkInfos.Any<NetworkInfo>((Func<NetworkInfo, bool>) (nwInfo => nwInfo.FieldbusType == FieldbusType.EtherNetIP)))
            {
              this.UpdateNetworkDeviceTableRowDatas(devModel, FieldbusType.EtherNetIP, new bool?(true));
              diagramShape.Content = newNetworkInfo.Split('.').LastOrDefault<string>();
            }
            else if (networkInfos.Any<NetworkInfo>((Func<NetworkInfo, bool>) (nwInfo => nwInfo.FieldbusType == FieldbusType.CANopen)))
            {
              this.UpdateCANopenMultiTabNodeId(devModel.DeviceId, newNetworkInfo);
              diagramShape.Content = newNetworkInfo;
            }
            // The font size is updated after the content changes so the new text fits the port
            // shape.
            this.UpdatePortShapeFontSize(diagramShape);
          }
          else
            diagramShape.Content = NetworkDataAPI.GetErrorNwInfoTemplateStr();
          // The NetworkInfo entries and the port row take the new value even when it is invalid;
          // IsInvalidData records that state.
          if (networkInfos.Any<NetworkInfo>((Func<NetworkInfo, bool>) (nwInfo => nwInfo.FieldbusType == FieldbusType.EtherNetIP)))
          {
            PortListTableRowModel portRowModel = this.GetPortRowModel(devModel.DeviceId, portId, new FieldbusType?(FieldbusType.EtherNetIP));
            foreach (NetworkInfo networkInfo in networkInfos)
            {
              networkInfo.IPAddress = newNetworkInfo;
              networkInfo.IsInvalidData = !flag;
            }
            if (portRowModel != null)
              portRowModel.IPAddress = newNetworkInfo;
            this.UpdateNetworkDeviceTableRowDatas(devModel, FieldbusType.EtherNetIP, new bool?(true));
          }
          else if (networkInfos.Any<NetworkInfo>((Func<NetworkInfo, bool>) (nwInfo => nwInfo.FieldbusType == FieldbusType.CANopen)))
          {
            PortListTableRowModel portRowModel = this.GetPortRowModel(devModel.DeviceId, portId, new FieldbusType?(FieldbusType.CANopen));
            foreach (NetworkInfo networkInfo in networkInfos)
            {
              networkInfo.StationInfo = newNetworkInfo;
              networkInfo.IsInvalidData = !flag;
            }
            if (portRowModel != null)
              portRowModel.StationInfo = newNetworkInfo;
          }
        }
        // With no connector for this port, the port is not on a line, so nothing is sent to the
        // data exchange table.
        string verticalConnUid = base.Items?.OfType<DiagramConnector>()?.FirstOrDefault<DiagramConnector>((Func<DiagramConnector, bool>) (conn => conn.Uid.Contains(portUidSubString)))?.Uid;
        if (verticalConnUid == null)
          return;
        // The connector Uid's first SLASH-separated part is used as the network line ID, and that
        // line's master port is the source for the sync.
        KeyValuePair<string, int> keyValuePair = this.NetworkLines.FirstOrDefault<NetworkLineInfo>((Func<NetworkLineInfo, bool>) (nwLine => nwLine.NetworkLineID == verticalConnUid.Split(this.SLASH)[0])).MasterDevicePort;
        Action<KeyValuePair<string, int>, KeyValuePair<string, int>, string> ddtSyncEvent = this.SyncNwInfoToDataExchangeTableEvent;
        if (ddtSyncEvent == null)
          return;
        // The event receives the line's master port, this device's port and the new value as text.
        ddtSyncEvent(keyValuePair, new KeyValuePair<string, int>(devModel.DeviceId, Convert.ToInt32(portId)), newNetworkInfo);
      }
      catch (Exception ex)
      {
        NWMessageLog.WriteToFileLog(ex.Message, ex);
      }
    }

    public void UpdatePortUIInNetworkTopology(string portIdSubString, string newNwInfo)
    {
      // The first SLASH-separated part of portIdSubString is the container Uid, and every item
      // whose Uid contains the full text is updated.
      DiagramContainer diagramContainer = this.Items.OfType<DiagramContainer>().FirstOrDefault<DiagramContainer>((Func<DiagramContainer, bool>) (node => node.Uid == portIdSubString.Split(this.SLASH)[0]));
      List<DiagramItem> list = diagramContainer != null ? ((IEnumerable<DiagramItem>) diagramContainer.Items).Where<DiagramItem>((Func<DiagramItem, bool>) (item => item.Uid.Contains(portIdSubString))).ToList<DiagramItem>() : (List<DiagramItem>) null;
      if (list == null || list.Count <= 0)
        return;
      foreach (DiagramItem diagramItem in list)
      {
        if (diagramItem is DiagramShape diagramShape)
        {
          // A value with a dot after its first character is treated as an IP address, and only its
          // last part is shown.
          if (newNwInfo.IndexOf('.') > 0)
          {
            diagramShape.Content = newNwInfo.Split('.').LastOrDefault<string>();
          }
          else
          {
            string[] strArray = portIdSubString.Split(this.SLASH);
            if (strArray != null && strArray.Length > 1)
            {
              string portId = strArray[1];
              if (this.NetworkModelMappedIDeviceDic.ContainsKey((NetworkNodeInfo) diagramContainer.DataContext))
              {
                // For a mapped device, the station parameter for this port decides the text: a
                // buffered value with a format or range error shows the error template.
                DeviceParameterInfo nwNeedParameter = NetworkParameterItemHelper.GetNWNeedParameter(this.NetworkModelMappedIDeviceDic[(NetworkNodeInfo) diagramContainer.DataContext], portId, (NetworkNodeInfo) diagramContainer.DataContext, (IParametersUnit) null);
                if (nwNeedParameter != null && nwNeedParameter.StationIP != null)
                  diagramShape.Content = nwNeedParameter.StationIP.IsBufferValueTextFormatErrorOrOutOfRange ? NetworkDataAPI.GetErrorNwInfoTemplateStr() : newNwInfo;
                else
                  diagramShape.Content = newNwInfo;
              }
              else
                diagramShape.Content = newNwInfo;
            }
          }
          // The font size is refreshed for every updated shape, whichever branch set its content.
          this.UpdatePortShapeFontSize(diagramShape);
        }
      }
    }

    public void SyncOnlineStatusForTolologyInit()
    {
      // Each device is handled by a synchronous Invoke on the application dispatcher, so the
      // diagram is changed on the UI thread.
      this.ProjectDevices.ForEach((Action<IDevice>) (dev => Application.Current.Dispatcher.Invoke((Action) (() =>
      {
        if (!dev.IsOnLine)
          return;
        // When no mapping holds this device, the default pair has a null Key and the device is
        // skipped.
        KeyValuePair<NetworkNodeInfo, IDevice> keyValuePair = this.NetworkModelMappedIDeviceDic.FirstOrDefault<KeyValuePair<NetworkNodeInfo, IDevice>>((Func<KeyValuePair<NetworkNodeInfo, IDevice>, bool>) (x => x.Value == dev));
        NetworkNodeInfo key = keyValuePair.Key;
        // The device is marked online only when its mapped node's DeviceId equals the device ID as
        // text.
        if (key == null || key.DeviceId != dev.ID.ToString())
          return;
        this.UpdateDeviceOnlineStatusOnNetwork(dev, true);
      }))));
    }

    public void UpdateEIPMSNSLampUI(
      NetworkNodeInfo updatedNodeInfo,
      IDevice projDev)
    {
      NetworkNodeInfo networkNodeInfo = this.NetworkDevices.FirstOrDefault<NetworkNodeInfo>((Func<NetworkNodeInfo, bool>) (x => x.DeviceId == updatedNodeInfo.DeviceId));
      if (networkNodeInfo != null)
      {
        if (updatedNodeInfo.IsOnline)
        {
          // An AllLightOff status leaves the lamp's current visibility and blink state as they
          // were; it does not hide the lamp.
          if (((IDeviceFeatureToggle) projDev).EIPMSLedStatus != EIPMSLedStatus.AllLightOff)
          {
            networkNodeInfo.MSLampImageVisible = Visibility.Visible;
            networkNodeInfo.MSLampImageSource = NetworkDataAPI.GetMSLampImage(((IDeviceFeatureToggle) projDev).EIPMSLedStatus);
            // Only the green and red blink states make the MS lamp blink, and any other lit state
            // shows it steady.
            if (((IDeviceFeatureToggle) projDev).EIPMSLedStatus == EIPMSLedStatus.GreenLightBlink || ((IDeviceFeatureToggle) projDev).EIPMSLedStatus == EIPMSLedStatus.RedLightBlink)
              networkNodeInfo.MSLampImageBlink = true;
            else
              networkNodeInfo.MSLampImageBlink = false;
          }
          if (((IDeviceFeatureToggle) projDev).EIPNSLedStatus != EIPNSLedStatus.AllLightOff)
          {
            networkNodeInfo.NSLampImageVisible = Visibility.Visible;
            networkNodeInfo.NSLampImageSource = NetworkDataAPI.GetNSLampImage(((IDeviceFeatureToggle) projDev).EIPNSLedStatus);
            // The NS lamp follows the same blink rule. The returns here only end the method,
            // because nothing follows them on the online path.
            if (((IDeviceFeatureToggle) projDev).EIPNSLedStatus == EIPNSLedStatus.GreenLightBlink || ((IDeviceFeatureToggle) projDev).EIPNSLedStatus == EIPNSLedStatus.RedLightBlink)
            {
              networkNodeInfo.NSLampImageBlink = true;
              return;
            }
            networkNodeInfo.NSLampImageBlink = false;
            return;
          }
        }
        else
        {
          // When the node is offline, both lamps are hidden and their blinking is stopped.
          networkNodeInfo.MSLampImageVisible = Visibility.Hidden;
          networkNodeInfo.MSLampImageBlink = false;
          networkNodeInfo.NSLampImageVisible = Visibility.Hidden;
          networkNodeInfo.NSLampImageBlink = false;
        }
      }
      else
        NWMessageLog.WriteToFileLog("UpdateEIPMSNSLampUI(): Can't find the devModel " + updatedNodeInfo.DeviceName + " on Data Exchange Table Topology. The save file may be damaged...", (Exception) null);
    }
  }
}
