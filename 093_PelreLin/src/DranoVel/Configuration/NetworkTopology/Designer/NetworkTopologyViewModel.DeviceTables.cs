/*
 * Keeps the per-device tab tables of the topology designer in step with edits on the diagram, and
 * supplies helpers for ports, layout and connection checks. Most methods look up a
 * DeviceMultiTableView by device id string in NetworkTableViewModel.DeviceMultiTableViewDict and
 * cast its DataContext to DeviceMultiTableViewModel. They then push heartbeat times or node ids
 * into it, or create and remove its EtherNet/IP and CANopen tabs. Other methods collect master
 * ports from NetworkLines, look for hardware-configuration nodes in a device tree, style port
 * shapes, stretch the default network connectors to fit the device containers, and report a
 * disconnected device.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Utility;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// NetworkTopologyViewModel
    /// </summary>
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel
    {
        #region === Methods ===

        /// <summary>
        /// update CANopen Slave Heartbeat Producing Time
        /// </summary>
        /// <param name="heartbeatProducerTime">changed Heartbeat Producing Time</param>
        /// <param name="canSlave">CANopenSlave</param>
        /// <param name="changedDeviceId">changed DeviceId</param>
        private void UpdateCANopenSlaveHbProducingTime(string heartbeatProducerTime, CANopenSlave canSlave, string changedDeviceId)
        {
            // A slave with no table entry is left alone.
            if (NetworkTableViewModel.DeviceMultiTableViewDict.ContainsKey(canSlave.DeviceId.ToString()))
            {
                DeviceMultiTableViewModel deviceMultiTableVm = (NetworkTableViewModel.DeviceMultiTableViewDict[canSlave.DeviceId.ToString()].DataContext as DeviceMultiTableViewModel);
                // If any level is missing (no CANopen tab, no slave property view model, no
                // heartbeat list), nothing is updated.
                if (deviceMultiTableVm?.CANMultiTableVM?.SlavePropertyVM?.HeartbeatList != null)
                {
                    foreach (var item in deviceMultiTableVm.CANMultiTableVM.SlavePropertyVM.HeartbeatList)
                    {
                        // Every heartbeat row whose DeviceID matches is updated, so duplicate rows
                        // all receive the same time.
                        if (item.DeviceID.ToString() == changedDeviceId)
                        {
                            UInt16 producingTime = 0;

                            // Empty, negative or out-of-range text (for example "70000") fails the
                            // UInt16 parse, and the row keeps its previous time.
                            if (UInt16.TryParse(heartbeatProducerTime, out producingTime))
                            {
                                item.ProducingTime = producingTime;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// update CANopen MultiTab Node Id
        /// </summary>
        /// <param name="devModelId">device Model Id</param>
        /// <param name="nodeIdStr">Node Id string</param>
        private void UpdateCANopenMultiTabNodeId(string devModelId, string nodeIdStr)
        {
            uint nodeID;

            if (NetworkTableViewModel.DeviceMultiTableViewDict.ContainsKey(devModelId))
            {
                // A node id that is not a number is ignored.
                if (uint.TryParse(nodeIdStr, out nodeID))
                {
                    DeviceMultiTableViewModel deviceMultiTableVm = (NetworkTableViewModel.DeviceMultiTableViewDict[devModelId].DataContext as DeviceMultiTableViewModel);

                    // The master takes precedence. The slave is checked only when there is no
                    // master view model, or the master already holds this id. Example: master
                    // NodeID 5 and new id 5 makes the first test false, so a present slave with a
                    // different id becomes 5.
                    if (deviceMultiTableVm.CANMultiTableVM?.MasterPropertyVM != null && deviceMultiTableVm.CANMultiTableVM.MasterPropertyVM.NodeID != nodeID)
                    {
                        deviceMultiTableVm.CANMultiTableVM.MasterPropertyVM.NodeID = nodeID;
                    }
                    else if (deviceMultiTableVm.CANMultiTableVM?.SlavePropertyVM != null && deviceMultiTableVm.CANMultiTableVM.SlavePropertyVM.NodeID != nodeID)
                    {
                        deviceMultiTableVm.CANMultiTableVM.SlavePropertyVM.NodeID = nodeID;
                    }
                }
            }
        }

        /// <summary>
        /// update NetworkDevice TableRowDatas
        /// </summary>
        /// <param name="selectDeviceModel">select Device Model</param>
        /// <param name="fieldbusType">fieldbus Type</param>
        /// <param name="isUpdateIP">is Update IP</param>
        private void UpdateNetworkDeviceTableRowDatas(NetworkNodeInfo selectDeviceModel, FieldbusType? fieldbusType = null, bool? isUpdateIP = null)
        {
            // Nothing happens when there is no table view model, or no table for this device.
            if (NetworkTableViewModel != null && NetworkTableViewModel.DeviceMultiTableViewDict.TryGetValue(selectDeviceModel.DeviceId, out DeviceMultiTableView deviceMultiTableView))
            {
                DeviceMultiTableViewModel deviceMultiTableVM = deviceMultiTableView.DataContext as DeviceMultiTableViewModel;

                // A null fieldbusType, or any type other than EtherNetIP and CANopen, leaves the
                // tabs unchanged.
                if (fieldbusType == FieldbusType.EtherNetIP)
                {
                    //Modbus Or EtherNetIP TableViewModel has not initial
                    if (deviceMultiTableVM.EIPMultiTableVM == null)
                    {
                        // The EIP config info model is initialised on the node before the tab item
                        // is generated from that same node.
                        selectDeviceModel.FieldbusConfigInfoModel.InitialEIPConfigInfoModel(selectDeviceModel);
                        deviceMultiTableVM.GenerateEIPMultiTableTabItem(selectDeviceModel);
                    }
                    else if (isUpdateIP == false)
                    {

                        // An existing EIP tab is removed only when isUpdateIP is exactly false.
                        // When it is null or true, the tab stays.
                        deviceMultiTableVM.RemoveEIPMultiTableTabItem();

                        selectDeviceModel.FieldbusConfigInfoModel.RemoveEIPConfigInfoModel();
                    }
                }
                else if (fieldbusType == FieldbusType.CANopen)
                {//CANopen

                    // The first call creates the CANopen config info and tab. A later call removes
                    // them, unless changeDeviceModelProcess is set.
                    if (deviceMultiTableVM.CANMultiTableVM == null)
                    {
                        InitCANopenConfigInfoModel(selectDeviceModel);
                        deviceMultiTableVM.GenerateCANMultiTableTabItem(selectDeviceModel);
                    }
                    else if (!changeDeviceModelProcess)
                    {
                        //記錄切換過 裝置
                        selectDeviceModel.FieldbusConfigInfoModel.CANopenMasterNodeId = null;
                        // The null-conditional Dispose lets a node without CANopen config infos
                        // still go through the reset. The master node id is cleared and the infos
                        // are nulled.
                        selectDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos?.Dispose();
                        selectDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos = null;

                        UnsubscribeCANopenMasterSlaveVM(selectDeviceModel);
                        deviceMultiTableVM.RemoveCANMultiTableTabItem();
                    }
                }
            }
        }

        /// <summary>
        /// Append EIP device parameter
        /// </summary>
        /// <param name="deviceId">deivceId</param>
        /// <param name="source">source</param>
        /// <returns>return value</returns>
        private XElement AppendEIPDeviceParameter(string deviceId, XElement source)
        {
            // Returns null when the device has no table, or lacks an EIP tab or a device parameter
            // view model. Otherwise it returns whatever AppendDeviceParameterXML produces for
            // source.
            if (NetworkTableViewModel.DeviceMultiTableViewDict.ContainsKey(deviceId))
            {
                DeviceMultiTableViewModel deviceMultiTableVM = (NetworkTableViewModel.DeviceMultiTableViewDict[deviceId].DataContext as DeviceMultiTableViewModel);
                return deviceMultiTableVM.EIPMultiTableVM?.DeviceParameterVM?.AppendDeviceParameterXML(source);
            }

            return null;
        }


        /// <summary>
        /// 取得裝置連線的port
        /// </summary>
        /// <param name="para">當前Network節點資訊</param>
        /// <param name="fieldbusType">現場總線類型</param>
        /// <returns>該裝置所連線的port</returns>
        private List<KeyValuePair<string, int>> GetDevicePortListByNetworkNodeInfo(NetworkNodeInfo para, FieldbusType fieldbusType = FieldbusType.NONE)
        {
            // If no line contains the device, the list comes back empty.
            List<KeyValuePair<string, int>> result = new List<KeyValuePair<string, int>>();

            //Fieldbus performance require distinction
            var networkLines = NetworkLines.Where(x => x.FieldbusType == fieldbusType);

            if (fieldbusType == FieldbusType.EtherNetIP || fieldbusType == FieldbusType.Modbus)
            {
                // EtherNetIP and Modbus share lines, so asking for Modbus also returns ports from
                // EtherNetIP lines. NONE takes every line.
                networkLines = NetworkLines.Where(x => x.FieldbusType == FieldbusType.EtherNetIP || x.FieldbusType == FieldbusType.Modbus);
            }
            else if (fieldbusType == FieldbusType.NONE)
            {
                networkLines = NetworkLines.ToList();
            }

            foreach (NetworkLineInfo networkLine in networkLines)
            {
                // One port pair is added per line containing the device, so a device on two lines
                // gives two entries.
                if (networkLine.DeviceIndexDictionary.ContainsKey(para.DeviceId))
                {
                    result.Add(networkLine.MasterDevicePort);
                }
            }

            return result;
        }


        /// <summary>
        /// is Project Device Has Hardware Configuration Capability
        /// </summary>
        /// <param name="projDev">projDev</param>
        /// <returns>return value</returns>
        private bool IsProjectDeviceHasHwConfigCapability(IDevice projDev)
        {
            // Capability means the device tree node has a child keyed "HWC_HardwareConfiguration"
            // with a child keyed "HWC_ARRANGEMENT". Only the first child with each key is
            // examined.
            ITreeNodeItem hwcNode = ((TreeNodeItem)projDev.DeviceTreeNode).Nodes.FirstOrDefault(x => x.Key == "HWC_HardwareConfiguration");

            if (hwcNode != null)
            {
                ITreeNodeItem hwcArrangementNode = hwcNode.Nodes.FirstOrDefault(x => x.Key == "HWC_ARRANGEMENT");

                if (hwcArrangementNode != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// update port shape font size
        /// </summary>
        /// <param name="shape">target shape</param>
        private void UpdatePortShapeFontSize(DiagramShape shape)
        {
            // After disposal the shape is left untouched.
            if (shape == null || disposedValue)
            {
                return;
            }

            // Example: "Port1" has length 5, so it gets 11 pt Normal. "A1" has length 2, so it
            // falls to the else branch. Null content also falls to the else branch, because the
            // lifted comparison is false.
            if (shape.Content?.Length > 2)
            {
                shape.FontSize = 11.0;
                shape.FontWeight = System.Windows.FontWeights.Normal;
            }
            else
            {
                if (shape.Content == NON_VALUE_STR)
                {
                    shape.FontWeight = System.Windows.FontWeights.Heavy;
                    shape.FontSize = 20.0;
                }
                else
                {
                    // Short labels other than NON_VALUE_STR, such as "A1", get 13 pt DemiBold.
                    shape.FontSize = 13.0;
                    shape.FontWeight = System.Windows.FontWeights.DemiBold;
                }
            }
        }


        /// <summary>
        /// Check and Increasing the length of NetworkLine
        /// </summary>
        /// <param name="nwLineUid">Context Menu Item related NetworkLine Uid</param>
        internal void CheckAndIncreasingNWLines(string nwLineUid)
        {
            // Without any device containers, no connector is changed.
            var deviceModels = Items.OfType<DiagramContainer>();

            if (deviceModels.Any())
            {
                //最大X的設備模型
                DiagramContainer lastModel = deviceModels
                   .OrderBy(aa => aa.Position.X)
                   .LastOrDefault();
                // The boundary is the X of the container ordered last by X. When several share the
                // largest X, it is the last of them in Items order.
                double boundaryX = lastModel.Position.X;

                var diagramConnectors = Items.OfType<DiagramConnector>();
                DiagramConnector nwLine = diagramConnectors.FirstOrDefault(conn =>
                {
                    return conn.Uid == nwLineUid;
                });

                //查出右側為主機架的數量
                var rightModels = deviceModels.Where(s =>
                {
                    // Only containers at X of zero or less whose NetworkNodeInfo has
                    // IsModelRightLeftSideOfMainRack set are counted.
                    if (s.Position.X > 0d)
                        return false;

                    NetworkNodeInfo networkNodeInfo = s.DataContext as NetworkNodeInfo;
                    if (networkNodeInfo != null)
                        return networkNodeInfo.IsModelRightLeftSideOfMainRack;

                    return false;
                });

                //加上右側設備模型的所占的總長度後會超過NetworkLine的長度
                var boundaryX_plus = boundaryX + (lastModel.Width + (rightModels.Count() * SCM_DIAGRAMCONTAINER_WIDTH));

                //設備模型會超出NetworkLine的長度
                if (boundaryX_plus > nwLine.EndPoint.X)
                {
                    //更新全新存取的值
                    currentNWLineEndPointPositionX = boundaryX_plus;

                    // Example: a last container at X 600 with width 150, plus two counted
                    // containers, needs 750 + 2 × SCM_DIAGRAMCONTAINER_WIDTH. Only when that
                    // exceeds the chosen line's end are all default lines set to it. Lines are
                    // lengthened here, never shortened.
                    foreach (var pair in defaultLines)
                    {
                        var connector = diagramConnectors.FirstOrDefault(conn =>
                        {
                            return conn.Uid == pair.Value;
                        });

                        if (connector != null)
                        {
                            // Each connector keeps its Y, and only its end X moves. A default line
                            // whose uid has no connector is skipped.
                            connector.EndPoint = new System.Windows.Point(boundaryX_plus, connector.EndPoint.Y);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 檢查該裝置是否與PC端連線中
        /// </summary>
        /// <param name="para">當前Network節點資訊</param>
        /// <returns>bool</returns>
        private bool CheckDeviceIsConnected(NetworkNodeInfo para)
        {
            // The project device is matched by comparing its ID string with the node's DeviceId.
            IDevice projDev = this.ProjectDevices.Find(dev => { return dev.ID.ToString() == para.DeviceId; });
            if (projDev != null)
            {
                // A device not found among ProjectDevices counts as connected, and no message is
                // shown. A found device that is not connected shows a localized error box, and the
                // method returns false.
                if (!projDev.Communication.IsConnected)
                {
                    MessageBoxService.Show(
                        UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL"),
                        UIFrameworkManager.LanguageManager.GetString("BOP_Error"),
                        string.Empty,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Hand,
                        0);
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
