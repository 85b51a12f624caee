/*
 * Draws and maintains the network lines of a DevExpress topology diagram: horizontal line
 * connectors that stand for networks, and vertical connectors that join a device's port shape to
 * one of those lines. Horizontal connectors are found by a Uid equal to the line model's
 * NetworkLineID and are restyled from or reset to the model's fieldbus state. Vertical connectors
 * get the Uid "lineId/deviceId/portId", built in ConnectVerticalLineWithConnInfo and
 * SetVerticalNWLineModel, and that Uid keeps a line from being drawn twice. A vertical connector
 * needs the horizontal connector's Name and end Y, so the horizontal line should be styled before
 * its vertical lines are drawn.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

using DevExpress.Xpf.Diagram;
using DevExpress.Diagram.Core;
using System.Windows.Controls;
using DevExpress.Xpf.Grid.TreeList;

using PelreLin.DranoVel.UIFramework;


using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.DevExpressExtention.Diagram;
using PelreLin.DranoVel.Configuration.CommonModel;
using System.Windows.Automation;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    ///  NetworkTopologyViewModel
    /// </summary>
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {

        /// <summary>
        /// 測試網路連線拓樸圖是否是作用於資料交換
        /// </summary>
        
        public bool IsUsedForDataExchange
        { set; get;
        }
        /// <summary>
        /// 連線狀態為Ethernet的支援InterfaceType填入Model
        /// </summary>
        /// <param name="currentFieldbusType">網路設備本身連線的協定</param>
        /// <param name="keyValuePair">key為網路設備本身的device uid、value為portId</param>
        /// <param name="portID">連線的網路設備本身的device uid</param>
        /// <param name="nwLineModel">要填入資料的Network line model</param>
        /// <param name="currentInterfaceType">只允許Ethernet作為傳輸介面的情況</param>
        private void SetInterfaceTypeInMODBUSCase(FieldbusType currentFieldbusType, KeyValuePair<string, int> keyValuePair, string portID, ref NetworkLineInfo nwLineModel, InterfaceType currentInterfaceType = default(InterfaceType))
        {
            // Only an Ethernet device is handled; for any other fieldbus type
            // nwLineModel.InterfaceType is left as it was.
            if (currentFieldbusType == FieldbusType.Ethernet)
            {
                // The key is the device uid and the value its port, so this lists the Ethernet
                // network infos that this port of the device offers.
                var connMaster = NetworkDataAPI.GetNetworkInfoList(NetworkDevices.FirstOrDefault(dev => dev.DeviceId == keyValuePair.Key), keyValuePair.Value, FieldbusType.Ethernet);
                // When the port offers no Ethernet interface, the model keeps its current
                // InterfaceType.
                if (!connMaster.Any()) return;
                // The requested interface wins when the port supports it; otherwise the first
                // supported one is used. If a port offers interfaces X and Y and Y is requested, Y
                // is set; if Z is requested, X is set.
                if (connMaster.Any(x => x.InterfaceType == currentInterfaceType))
                {
                    nwLineModel.InterfaceType = currentInterfaceType;
                }
                else
                {
                    nwLineModel.InterfaceType = connMaster.First().InterfaceType;
                }
            }
        }

        /// <summary>
        /// 透過Controller取得一個已完成初始化的DevExpress DiagramConnector，來顯示在拓樸圖資料中
        /// </summary>
        /// <param name="unconnectedLineModel">真正的水平NW Line DiagramConnector顯示前的準備</param>
        /// <returns>DevExpress DiagramConnector，來顯示在拓樸圖資料中</returns>
        private DiagramConnector SetNetworkLineConnectorByModel(NetworkLineInfo unconnectedLineModel)
        {
            // The horizontal connector shares its Uid with the model's NetworkLineID; if no such
            // connector exists, null is returned and nothing is styled.
            DiagramConnector unconnectedLine = Items.OfType<DiagramConnector>().FirstOrDefault(line => line.Uid ==
                unconnectedLineModel.NetworkLineID);
            if (unconnectedLine != null)
            {
                // A line with no fieldbus, or with NONE, keeps its unconnected look and is
                // returned unchanged.
                if (unconnectedLineModel.FieldbusType.HasValue)
                {
                    if (unconnectedLineModel.FieldbusType.Value != FieldbusType.NONE)
                    {
                        // Every Ethernet-family fieldbus is named by the interface "Ethernet". The
                        // SOLRADEX port lookup compares shape names against this value.
                        unconnectedLine.Name = CheckFieldbusIsEthernet(unconnectedLineModel.FieldbusType.Value) ?
                            InterfaceType.Ethernet.ToString() : unconnectedLineModel.FieldbusType.Value.ToString();

                        unconnectedLine.Content = unconnectedLineModel.NetworkLineName;
                        // The steps here undo ResetModelAndHorizontalNWConnector: that method sets
                        // thickness 1 and a 10,10 dash, while this one sets thickness 2 and a
                        // solid stroke.
                        unconnectedLine.SetFontSize(12, System.Drawing.GraphicsUnit.Point);
                        // Stroke and label text both take the fieldbus color, so the line and its
                        // name match.
                        unconnectedLine.Stroke = NetworkDataAPI.GetFieldbusColor(unconnectedLineModel.FieldbusType.Value);
                        unconnectedLine.Foreground = NetworkDataAPI.GetFieldbusColor(unconnectedLineModel.FieldbusType.Value);
                        unconnectedLine.StrokeThickness = 2;
                        unconnectedLine.StrokeDashArray = null;
                    }
                }
            }

            return unconnectedLine;
        }

        /// <summary>
        /// 當點即網路裝置時，需要將跟網路裝置有關係的NW line進行連線
        /// </summary>
        /// <param name="unconnectedLine">真正的水平NW Line DiagramConnector</param>
        /// <param name="selectDeviceModel">主設備(Master)之network model</param>
        /// <param name="networkLineModelOfSelectedDevice">水平NW Line network model</param>
        /// <param name="selectedPortId">依照所選擇的portId作為過濾來連線該網路裝置</param>
        private void ConnectVerticalLineWithPortId(DiagramConnector unconnectedLine, NetworkNodeInfo selectDeviceModel, NetworkLineInfo networkLineModelOfSelectedDevice, int? selectedPortId = null)
        {
            try
            {
                foreach (var connInfo in selectDeviceModel.ConnectionStatus.Connections)
                {
                    // For a master with a chosen port, every other port is skipped. Otherwise a
                    // connection is drawn only when its port equals the index this line records
                    // for the device; if DeviceIndexDictionary maps the device to 2, only the
                    // port-2 connection gets a vertical line.
                    if (selectDeviceModel.IsMaster && selectedPortId.HasValue && connInfo.PortID != selectedPortId.Value)
                        continue;
                    else if (networkLineModelOfSelectedDevice.DeviceIndexDictionary.TryGetValue(selectDeviceModel.DeviceId, out var idx) && connInfo.PortID == idx)
                    {
                        ConnectVerticalLineWithConnInfo(unconnectedLine, selectDeviceModel, networkLineModelOfSelectedDevice, connInfo);
                    }
                }
                // 設備先前連線的Tree table 錯亂則重新更新
                UpdateNetworkDeviceTableRowDatas(selectDeviceModel, null);
            }
            catch (Exception ex)
            {
                // Any failure is logged with a localized message and not rethrown, and in that
                // case the tree table refresh above does not run.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_CONNECTVERTICALLINE_ERROR"), ex);
            }
        }

        /// <summary>
        /// 連線垂直網路連接線
        /// </summary>
        /// <param name="unconnectedLine"></param>
        /// <param name="selectDeviceModel"></param>
        /// <param name="networkLineModelOfSelectedDevice"></param>
        /// <param name="connInfo"></param>
        private void ConnectVerticalLineWithConnInfo(DiagramConnector unconnectedLine, NetworkNodeInfo selectDeviceModel, NetworkLineInfo networkLineModelOfSelectedDevice, IConnectionInfo connInfo)
        {
            if (networkLineModelOfSelectedDevice != null)
            {
                // The new vertical connector is only added to the diagram once the port shape it
                // starts from is found.
                DiagramConnectorEx newLine = new DiagramConnectorEx();

                string networkLineUid = string.Empty;
                string deviceUid = string.Empty;
                string connInfoPortId = string.Empty;

                networkLineUid = networkLineModelOfSelectedDevice.NetworkLineID;
                if (selectDeviceModel != null)
                {
                    deviceUid = selectDeviceModel.DeviceId;
                }
                if (connInfo != null)
                {
                    connInfoPortId = connInfo.PortID.ToString();
                }

                // A Uid such as "L1/D7/2" for line L1, device D7 and port 2;
                // SetVerticalNWLineModel builds the same form, and the check below uses it to find
                // an existing line.
                newLine.Uid = string.Format("{0}/{1}/{2}", networkLineUid, deviceUid, connInfoPortId);
                AutomationProperties.SetAutomationId(newLine, $"{networkLineModelOfSelectedDevice.NetworkLineID}/{selectDeviceModel.DeviceName}/{connInfo.PortID.ToString()}");

                var prodSeries = selectDeviceModel?.DeviceDescription?.Product?.ProdSeries;
                // Only these two product series take the name-based port shape lookup below.
                bool isSOLRADEXDevice = prodSeries != null && (prodSeries == "SOLRADEX-A3"
                    || prodSeries == "SOLRADEX-B3");

                // An existing connector with the same Uid means this vertical line is already
                // drawn, so repeated calls add nothing; without a horizontal line there is nothing
                // to attach to.
                if (Items.OfType<DiagramConnector>().FirstOrDefault(line => line.Uid == newLine.Uid) == null && unconnectedLine != null)
                {
                    // The horizontal line's color is the default, replaced below when the
                    // connection has its own fieldbus type.
                    newLine.Stroke = unconnectedLine.Stroke;

                    // 取得與Port端點的Uid(網路設備本身UID/連線的端點PortID/此水平NW Line使用的Interface)
                    string portShapeUid;
                    // SOLRADEX-A3 and SOLRADEX-B3 drives key their port shapes by the horizontal line's
                    // interface name, not by the port's fieldbus list. The lookup below also
                    // matches on Name, so the shape picked follows the line's interface.
                    if (isSOLRADEXDevice)
                    {
                        // The third part is the horizontal line's Name, which
                        // SetNetworkLineConnectorByModel sets to "Ethernet" for any
                        // Ethernet-family fieldbus, giving for example "D7/2/Ethernet".
                        portShapeUid = string.Format("{0}/{1}/{2}",
                                    selectDeviceModel.DeviceId,
                                    connInfo.PortID.ToString(),
                                    unconnectedLine.Name);
                    }
                    else
                    {
                        // Other devices key the shape by the fieldbus list of the connected port,
                        // as built by GetFieldbusStringinPortShapeUid.
                        portShapeUid = string.Format("{0}/{1}/{2}",
                                    selectDeviceModel.DeviceId,
                                    connInfo.PortID.ToString(),
                                    GetFieldbusStringinPortShapeUid(connInfo.ConnectedPortInfoCollection));
                    }
                    // Each device is drawn as a container whose Uid is its DeviceId; if the
                    // container is missing, no line is added.
                    DiagramContainer selectContainer = Items.OfType<DiagramContainer>().FirstOrDefault(container => container.Uid == selectDeviceModel.DeviceId);
                    if (selectContainer != null)
                    {
                        // For SOLRADEX devices the shape's Name must also equal the line's Name,
                        // so the chosen shape follows the line's interface.
                        DiagramItem portShape =
                            isSOLRADEXDevice ? 
                            selectContainer.Items.FirstOrDefault(item => item.Uid == portShapeUid &&
                                        item.Name == unconnectedLine.Name) :
                            selectContainer.Items.FirstOrDefault(item => item.Uid == portShapeUid);
                        if (portShape != null)
                        {
                            // The port shape stops accepting connector ends that users drag onto
                            // it, since this vertical line now occupies the port.
                            portShape.CanAttachConnectorBeginPoint = false;
                            portShape.CanAttachConnectorEndPoint = false;
                        }
                        if (portShape == null)
                            return;
                        newLine.BeginItem = portShape;
                        // X is the horizontal center of the port shape, the container's X plus the
                        // shape's offset plus half its width: a container at 100, a port at 20
                        // with width 30 give 135. Y is the horizontal line's end Y, so the line
                        // drops straight onto it.
                        newLine.EndPoint = new Point(selectContainer.Position.X + portShape.Position.X + portShape.Width / 2,
                        unconnectedLine.EndPoint.Y);
                        newLine.EndArrow = ArrowDescriptions.FilledSquare;
                        newLine.EndArrowSize = new Size(2.5, 2.5);
                        newLine.StrokeThickness = 2;
                        newLine.CanDragBeginPoint = false;
                        newLine.CanChangeRoute = false;
                        // The begin point stays fixed on the port and the route cannot change;
                        // only the end on the horizontal line can be dragged.
                        newLine.CanDragEndPoint = true;
                        // In data exchange mode the line cannot be moved.
                        newLine.CanMove = !IsUsedForDataExchange;
                        newLine.Type = ConnectorType.Straight;

                        if (connInfo.FieldbusType.HasValue)
                        {
                            if (connInfo.FieldbusType.HasValue)
                            {
                                // The connection's own fieldbus color replaces the horizontal
                                // line's color.
                                newLine.Stroke = NetworkDataAPI.GetFieldbusColor(connInfo.FieldbusType.Value);
                            }
                        }

                        base.Items.Add(newLine);
                    }
                }
            }
        }


        /// <summary>
        /// 取得之前連線的portShapeUid
        /// </summary>
        /// <param name="connectedPortInfoCollection"></param>
        /// <returns></returns>
        private string GetFieldbusStringinPortShapeUid(NetworkInfoCollection connectedPortInfoCollection)
        {
            // Builds the fieldbus part of a port shape Uid from the port's network infos, joined
            // by commas.
            StringBuilder portShapeUid = new StringBuilder();

            foreach (var networkInfo in connectedPortInfoCollection)
            {
                portShapeUid.AppendFormat("{0},", networkInfo.FieldbusType.ToString());

                // take the first 1 fieldbus
                if (connectedPortInfoCollection.Count() > 1 &&
                    networkInfo.FieldbusType == FieldbusType.Ethernet)
                {
                    break;
                }
            }

            // Drops the trailing comma that each appended entry leaves.
            return portShapeUid.ToString().Substring(0, portShapeUid.Length - 1);
        }

        /// <summary>
        /// 檢查是否符合垂直線路連線的必要條件
        /// </summary>
        /// <param name="deviceUid">選定的網路設備本身的device uid</param>
        /// <param name="horizontalLineModel">水平NW Line network model</param>
        /// <param name="newPortId">連線的網路設備本身的port id</param>
        /// <returns>是否符合垂直線路連線的必要條件</returns>
        private bool CheckVerticalNWLineIsValid(string deviceUid, NetworkLineInfo horizontalLineModel, int newPortId)
        {
            // Looks up the device by uid and passes it to NetworkDataAPI, which decides whether
            // the port may join the horizontal line.
            NetworkNodeInfo selectedDevice = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == deviceUid);
            return NetworkDataAPI.CheckIsValidConnections(horizontalLineModel, selectedDevice, newPortId);
        }

        /// <summary>
        /// 根據portUidArray設定垂直線路的Model
        /// </summary>
        /// <param name="portUidArray">PortShape的Item Uid切割結果</param>
        /// <param name="horizontalLineModel">水平NW Line network model</param>
        /// <param name="verticalLineConnector">要被連線的垂直NW line</param>
        private void SetVerticalNWLineModel(string[] portUidArray, NetworkLineInfo horizontalLineModel, DiagramConnector verticalLineConnector)
        {
            // The port shape Uid holds the device uid at index 0 and the port id at index 1; the
            // port id must parse as an integer for Convert.ToInt32.
            NetworkNodeInfo selectedDevice = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == portUidArray[0]);
            // Records in the model that this device port joins the horizontal line before the
            // connector gets its Uid.
            NetworkDataAPI.SetConnectionStatus(Convert.ToInt32(portUidArray[1]), horizontalLineModel, selectedDevice);
            // Gives the dropped connector the "lineId/deviceId/portId" Uid that
            // ConnectVerticalLineWithConnInfo checks, so redrawing the device does not add a
            // second copy.
            verticalLineConnector.Uid = string.Format("{0}/{1}/{2}",
                horizontalLineModel.NetworkLineID,
                selectedDevice.DeviceId,
                portUidArray[1]);
            AutomationProperties.SetAutomationId(verticalLineConnector, $"{horizontalLineModel.NetworkLineID}/{selectedDevice.DeviceName}/{portUidArray[1]}");
            // Lets listeners add a tree node for the changed line; nothing is raised when no
            // handler is attached.
            CreateTreeNodeEvent?.Invoke(horizontalLineModel);
        }

        /// <summary>
        /// 清除DDF檔或手動點驗證後無效的水平NW Line的 Diagram Connector and NW Line Model
        /// </summary>
        /// <param name="connectedLineModel">要被清除的水平NW Line Model</param>
        private void ResetModelAndHorizontalNWConnector(NetworkLineInfo connectedLineModel)
        {
            //Reset Model
            connectedLineModel.FieldbusType = null;
            // Clears the line model so it holds no fieldbus, interface, name, device indexes or
            // master port.
            connectedLineModel.InterfaceType = null;
            connectedLineModel.FieldbusColor = NetworkDataAPI.GetDefaultNetworkLineColor();
            connectedLineModel.NetworkLineName = string.Empty;
            // With DeviceIndexDictionary empty, ConnectVerticalLineWithPortId will draw no
            // vertical lines for this line.
            connectedLineModel.DeviceIndexDictionary.Clear();
            connectedLineModel.MasterDevicePort = default(KeyValuePair<string, int>);

            DiagramConnector removeLineConnector = Items.OfType<DiagramConnector>().FirstOrDefault(line => line.Uid ==
                connectedLineModel.NetworkLineID);

            if (removeLineConnector != null)
            {
                removeLineConnector.Stroke = NetworkDataAPI.GetDefaultNetworkLineColor();
                // The empty Name no longer matches any SOLRADEX port shape, so those devices
                // cannot attach to this line until it is styled again.
                removeLineConnector.Name = string.Empty;
                removeLineConnector.Content = null;
                removeLineConnector.StrokeThickness = 1;
                // Thickness 1 and a 10,10 dash mark the line as unconnected;
                // SetNetworkLineConnectorByModel later returns it to thickness 2 and a solid
                // stroke.
                removeLineConnector.StrokeDashArray = new DoubleCollection { 10, 10 };
                removeLineConnector.DataContext = null;
            }
        }

    }
}
