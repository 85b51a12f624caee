/*
 * Keeps device parameter values tied to the network topology. For each device node that has a
 * "ParameterSetting" function unit, it looks up the network-related parameter items for that
 * node's product class and attaches ParameterItem_PropertyChanged to each one. Every attached item
 * is recorded in ParaMappedNwModelDict with a value built from the device ID, SLASH and a port
 * number, so each watched item carries the node and port it was registered for. The unsubscribe
 * path walks the same product classes and detaches and removes those items. The dictionary check
 * in the private helpers means a repeated call in either direction does nothing more for an item
 * already handled. Subscribing can also raise hardware-configuration sync events for slave PLCs
 * and VFDs, and a separate method hooks a project device's DataChanged event.
 */
#region Using Directives


using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Solradex;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Product.Device;
using DevExpress.Diagram.Core;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.ProjectFile.Latest;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;
using Net = PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel;

#endregion

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// ViewModel for NetworkTopology UI
    /// </summary>
    public partial class NetworkTopologyViewModel : Net, INetworkFileInfo
    {
        #region Event

        /// <summary>
        /// Subscribe hw event
        /// </summary>
        public void SubscribeHwconfigAndParaSettingEvents(NetworkNodeInfo newDevModel = null, bool? isNeedDoHwconfig = true)
        {

            // The work set is either the single node passed in or every node in NetworkDevices.
            // Wrapping the single node in a new collection lets both cases share one loop.
            ObservableCollection<NetworkNodeInfo> subscribedNetworkNodes;
            if (newDevModel != null)
            {
                subscribedNetworkNodes = new ObservableCollection<NetworkNodeInfo>();
                subscribedNetworkNodes.Add(newDevModel);
            }
            else
            {
                // This is the live collection, not a copy, so handlers invoked inside the loop
                // must not add or remove nodes while it is being enumerated.
                subscribedNetworkNodes = this.NetworkDevices;
            }

            foreach (NetworkNodeInfo deviceModel in subscribedNetworkNodes)
            {
                // A node with no mapped device, or whose device has no "ParameterSetting" function
                // node, is skipped entirely, including the hardware-configuration events further
                // down.
                if (this.NetworkModelMappedIDeviceDic.ContainsKey(deviceModel) && this.NetworkModelMappedIDeviceDic[deviceModel].FunctionNode.ContainsKey(@"ParameterSetting"))
                {
                   
                    // The `as` cast gives null when the function node is not an IParametersUnit.
                    // In that case no parameters are subscribed, but the hwconfig step after the
                    // switch still runs for this node.
                    IParametersUnit paraSettingUnit = this.NetworkModelMappedIDeviceDic[deviceModel].FunctionNode[@"ParameterSetting"] as IParametersUnit;

                    if (paraSettingUnit != null)
                    {
                        // deviceId becomes the first part of every map value. For example, device
                        // "D1" with port 2 gives "D1" followed by SLASH and then "2".
                        var deviceId = deviceModel.DeviceId;

                        // Product classes not listed in this switch get no parameter
                        // subscriptions, though they can still reach the hwconfig step below.
                        switch (deviceModel.ProductClass)
                        {
                            #region 訂閱PLC裝置需要用到的參數
                            case ProductClassCode.Plc:

                                // plcDev supplies model-specific addresses as plain ints, so those
                                // two items go through the int overload. The cast result is used
                                // without a null check, so every Plc node must map to a
                                // PLCDeviceBase.
                                var plcDev = this.NetworkModelMappedIDeviceDic[deviceModel] as PLCDeviceBase;

                                //Port 0
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.TCPIP_FixedIP1, deviceId, 1);
                                // The port number passed with each parameter is the one stored in
                                // its map key. The TCP/IP and RS232 entries are all bound to
                                // port 1.
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.TCPIP_FixedIP2, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.TCPIP_Port1_TCPPort, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_FormatMode, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_BaudRate, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_StopBit, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_ParityBit, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_DataBit, deviceId, 1);

                                //Port 1
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_FormatMode, deviceId, 2);
                                // This line and the other RS485 utility entries around it are
                                // keyed to port 2, so their map values end in SLASH followed by
                                // "2".
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_BaudRate, deviceId, 2);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_StopBit, deviceId, 2);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_ParityBit, deviceId, 2);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_DataBit, deviceId, 2);

                                //Port 2 暫無需監聽參數

                                //Port 3
                                SubscribeParaByAddress(paraSettingUnit, plcDev.IP2_ipAddress, deviceId, 6);
                                // The operating-mode item, like the IP2 address just above, is
                                // bound to port 6.
                                SubscribeParaByAddress(paraSettingUnit, plcDev.OperatingModeAddress, deviceId, 6);

                                //Port 4
                                var slavePorts1 = NetworkDataAPI.GetNetworkInfoList(deviceModel, FieldbusType.StnSlave);
                                // Station-slave items are subscribed only when the node lists at
                                // least one StnSlave entry, and then only the first entry's portId
                                // is used. With slave ports [5, 7], all three CANopen items map to
                                // port 5.
                                if (slavePorts1.Any())
                                {
                                    var portId = slavePorts1.FirstOrDefault().portId;
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANopenSlave_NodeId, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANopenSlave_BaudRate, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANopenSlave_StartCondition, deviceId, portId);
                                }
                                break;
                            #endregion

                            #region 訂閱MSX裝置需要用到的參數(用到的參數改用ID去取得)

                            // QUAMEVIK parameters are looked up by ID string rather than by numeric
                            // address.
                            case ProductClassCode.QUAMEVIK:

                                // The IP address item is bound to port 2, and every RS485 item is
                                // bound to port 1.
                                SubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_ADDR, deviceId, 1);
                                SubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_IP_ADDR, deviceId, 2);
                                SubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_BAUDRATE, deviceId, 1);
                                SubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_CUSTOM_BAUDRATE, deviceId, 1);
                                SubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_DATABIT, deviceId, 1);
                                SubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_PARITYBIT, deviceId, 1);
                                SubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_STOPBIT, deviceId, 1);

                                break;                           
                            #endregion

                            #region 訂閱UPS裝置需要用到的參數
                            case ProductClassCode.UPS:

                                // All five UPS Modbus RTU items share port 1.
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_Address, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_Baud, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_DataBit, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_Parity, deviceId, 1);
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_Stopbit, deviceId, 1);
                                break;
                            #endregion

                            #region 訂閱BA裝置需要用到的參數
                            case ProductClassCode.BA:

                                // All four BA RS485 items share port 3.
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.BA_DeviceAddCscope_RS485_Address, deviceId, 3);            
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.BA_DeviceAddCscope_RS485_Baudrate, deviceId, 3);            
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.BA_DeviceAddCscope_RS485_Databit, deviceId, 3);            
                                SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.BA_DeviceAddCscope_RS485_Parity, deviceId, 3);
                                break;
                            #endregion

                            #region 訂閱MPD/VFD裝置需要用到的參數
                            case ProductClassCode.Vfd:
                                // The CommCard list is read once up front for the four specific
                                // VFD kinds. Each of those kinds takes the first entry's portId as
                                // the port for all of its items.
                                var vfdports = NetworkDataAPI.GetNetworkInfoList(deviceModel, FieldbusType.CommCard);
                                // The helper checks run in this order and the first match wins. A
                                // node that matches none of them falls through to the generic
                                // branch, which uses two separate port lists.
                                if (NetworkParameterItemHelper.IsVfdMpd(deviceModel))
                                {
                                    var portId = vfdports.FirstOrDefault().portId;                               
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_CommunicationAddress, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_BaudRate, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANOpen_NodeAddress, deviceId, portId);
                                }
                                else if (NetworkParameterItemHelper.IsVfdVP3000(deviceModel))
                                {
                                    var portId = vfdports.FirstOrDefault().portId;
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANOpen_Vp3000_NodeAddress, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232_Vp3000_BaudRate_GroupSet, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_Vp3000_BaudRate_GroupSet, deviceId, portId);

                                }
                                else if(NetworkParameterItemHelper.IsVfdEB3000(deviceModel))
                                {
                                    var portId = vfdports.FirstOrDefault().portId;
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.EB3000_RS485_CommunicationAddress, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.EB3000_BaudRate, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.EB3000_ModbusExchangeRTUASCII, deviceId, portId);

                                }
                                else if (NetworkParameterItemHelper.IsVfdAFE3000(deviceModel))
                                {
                                    var portId = vfdports.FirstOrDefault().portId;
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.AFE3000_RS485_ADDR, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.AFE3000_RS485_BAUDRATE, deviceId, portId);
                                    SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.AFE3000_RS232_BAUDRATE, deviceId, portId);

                                }
                                else
                                {
                                    //Port 0
                                    vfdports = NetworkDataAPI.GetNetworkInfoList(deviceModel, FieldbusType.StnSlave);
                                    // In the generic branch, vfdports now holds the StnSlave list.
                                    // The CANopen slave items get the first station-slave port,
                                    // and this group is skipped when there is no such port.
                                    if (vfdports.Any())
                                    {
                                        var vfdProts = vfdports.FirstOrDefault().portId;
                                        SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANOpenSlave_NodeId, deviceId, vfdProts);
                                        SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANOpenSlave_BaudRate, deviceId, vfdProts);
                                    }
                                    //Port 21
                                    vfdports = NetworkDataAPI.GetNetworkInfoList(deviceModel, FieldbusType.CommCard);
                                    // vfdports is read again as the CommCard list because it was
                                    // overwritten above. The RS485 items get the first comm-card
                                    // port, and the group is skipped if the list is empty.
                                    if (vfdports.Any())
                                    {
                                        var vfdProts = vfdports.FirstOrDefault().portId;
                                        SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_CommunicationAddress, deviceId, vfdProts);
                                        SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_BaudRate, deviceId, vfdProts);
                                        SubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_Format, deviceId, vfdProts);
                                    }
                                }
                                

                                break;                             
                            #endregion
                        }
                    }

                    // A null isNeedDoHwconfig is treated like false. Only an explicit true, which
                    // is also the default, raises the sync events.
                    if (isNeedDoHwconfig != null && isNeedDoHwconfig.Value)
                    {
                        // Only PLCs whose product function is Slave, plus all VFDs, raise a sync
                        // event. The DeviceDescription cast is dereferenced directly, so a PLC
                        // node must carry a DeviceDescription.
                        if (deviceModel.ProductClass == ProductClassCode.Plc
                            && (deviceModel.DeviceDescription as DeviceDescription).Product.ProductFunction == HWProductFunction.Slave)
                        {
                            // The `?.` does nothing when no handler is attached. The mapped device
                            // object is passed to the handler, not the topology node.
                            this.SubscribeHwconfigSyncEvent?.Invoke(this.NetworkModelMappedIDeviceDic[deviceModel]);
                        }
                        else if(deviceModel.ProductClass == ProductClassCode.Vfd)
                        {
                            // Every VFD variant raises the comm-card sync event, whatever branch
                            // its parameters took above.
                            this.SubscribeVFDCommCardSyncEvent?.Invoke(this.NetworkModelMappedIDeviceDic[deviceModel]);
                        }
                    }

                }
                

            }
        }

        /// <summary>
        /// Reverses SubscribeHwconfigAndParaSettingEvents using the same node selection and the
        /// same class dispatch. It takes no port, because map entries are found by parameter item,
        /// and it raises no hardware-configuration event. An item added to a subscribe case but not
        /// to the matching case here stays attached after this runs.
        /// </summary>
        public void UnSubscribeParaSettingEvents(NetworkNodeInfo newDevModel = null)
        {
            ObservableCollection<NetworkNodeInfo> unsubscribeNetworkNodes;
            if (newDevModel != null)
            {
                unsubscribeNetworkNodes = new ObservableCollection<NetworkNodeInfo>();
                unsubscribeNetworkNodes.Add(newDevModel);
            }
            else
            {
                unsubscribeNetworkNodes = this.NetworkDevices;
            }

            foreach (NetworkNodeInfo deviceModel in unsubscribeNetworkNodes)
            {
                // The same skip rule applies here: nodes without a mapped device or without a
                // "ParameterSetting" unit are left untouched.
                if (this.NetworkModelMappedIDeviceDic.ContainsKey(deviceModel) && this.NetworkModelMappedIDeviceDic[deviceModel].FunctionNode.ContainsKey(@"ParameterSetting"))
                {
                    IParametersUnit paraSettingUnit = this.NetworkModelMappedIDeviceDic[deviceModel].FunctionNode[@"ParameterSetting"] as IParametersUnit;

                    if (paraSettingUnit != null)
                    {
                        var deviceId = deviceModel.DeviceId;

                        // Each case lists the same items as the matching subscribe case, so a
                        // subscribe/unsubscribe pair leaves neither handlers nor map entries
                        // behind for this node.
                        switch (deviceModel.ProductClass)
                        {
                            #region 反註冊PLC裝置需要用到的參數
                            case ProductClassCode.Plc:

                                // As in the subscribe path, this cast is used without a null check
                                // to read the model-specific int addresses.
                                var plcDev = this.NetworkModelMappedIDeviceDic[deviceModel] as PLCDeviceBase;

                                //Port 0
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.TCPIP_FixedIP1);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.TCPIP_FixedIP2);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.TCPIP_Port1_TCPPort);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_FormatMode);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_BaudRate);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_StopBit);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_ParityBit);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232Utility_DataBit);

                                //Port 1
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_FormatMode);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_BaudRate);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_StopBit);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_ParityBit);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485Utility_DataBit);

                                //Port 2 暫無需監聽參數

                                //Port 3
                                UnSubscribeParaByAddress(paraSettingUnit, plcDev.IP2_ipAddress);
                                // These two model-specific items are detached through the int
                                // overload, matching how they were attached.
                                UnSubscribeParaByAddress(paraSettingUnit, plcDev.OperatingModeAddress);

                                //Port 4
                                var slavePorts1 = NetworkDataAPI.GetNetworkInfoList(deviceModel, FieldbusType.StnSlave);
                                // The CANopen slave items are detached only if the node still
                                // lists a station-slave port at this point.
                                if (slavePorts1.Any())
                                {
                                    var portId = slavePorts1.FirstOrDefault().portId;
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANopenSlave_NodeId);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANopenSlave_BaudRate);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANopenSlave_StartCondition);
                                }
                                break;
                            #endregion

                            #region 反註冊MSX裝置需要用到的參數

                            case ProductClassCode.QUAMEVIK:

                                // Items are resolved by the same ID strings used when subscribing,
                                // so the same items are found.
                                UnSubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_ADDR);
                                UnSubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_IP_ADDR);
                                UnSubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_BAUDRATE);
                                UnSubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_CUSTOM_BAUDRATE);
                                UnSubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_DATABIT);
                                UnSubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_PARITYBIT);
                                UnSubscribeParaById(paraSettingUnit, NwRelatedParasId.QUAMEVIK_RS485_STOPBIT);

                                break;
                            #endregion

                            #region 反註冊UPS裝置需要用到的參數
                            case ProductClassCode.UPS:

                                // All five UPS Modbus RTU items are detached, matching the UPS
                                // subscribe case.
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_Address);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_Baud);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_DataBit);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_Parity);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.UPS_Basic_ModbusRTU_Stopbit);                              
                                break;
                            #endregion

                            #region 反註冊BA裝置需要用到的參數
                            case ProductClassCode.BA:

                                // All four BA RS485 items are detached, matching the BA subscribe
                                // case.
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.BA_DeviceAddCscope_RS485_Address);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.BA_DeviceAddCscope_RS485_Baudrate);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.BA_DeviceAddCscope_RS485_Databit);
                                UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.BA_DeviceAddCscope_RS485_Parity);
                                break;
                            #endregion

                            #region 反註冊MPD/VFD裝置需要用到的參數
                            case ProductClassCode.Vfd:
                                // The helper checks run in the same order as on the subscribe
                                // side, so a node whose kind has not changed lands in the same
                                // branch.
                                if (NetworkParameterItemHelper.IsVfdMpd(deviceModel))
                                {                                   
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_CommunicationAddress);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_BaudRate);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANOpen_NodeAddress);
                                }
                                else if (NetworkParameterItemHelper.IsVfdVP3000(deviceModel))
                                {
                                    
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANOpen_Vp3000_NodeAddress);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS232_Vp3000_BaudRate_GroupSet);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_Vp3000_BaudRate_GroupSet);

                                }
                                else if (NetworkParameterItemHelper.IsVfdEB3000(deviceModel))
                                {                                   
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.EB3000_RS485_CommunicationAddress);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.EB3000_BaudRate);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.EB3000_ModbusExchangeRTUASCII);

                                }
                                else if (NetworkParameterItemHelper.IsVfdAFE3000(deviceModel))
                                {
                                    
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.AFE3000_RS485_ADDR);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.AFE3000_RS485_BAUDRATE);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.AFE3000_RS232_BAUDRATE);

                                }
                                else
                                {
                                    //Port 0
                                    var vfdports = NetworkDataAPI.GetNetworkInfoList(deviceModel, FieldbusType.StnSlave);
                                    // The CANopen slave items are detached only when a
                                    // station-slave port is listed, which mirrors the subscribe
                                    // side.
                                    if (vfdports.Any())
                                    {
                                        var vfdProts = vfdports.FirstOrDefault().portId;
                                        UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANOpenSlave_NodeId);
                                        UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.CANOpenSlave_BaudRate);
                                    }
                                    //Port 21
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_CommunicationAddress);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_BaudRate);
                                    UnSubscribeParaByAddress(paraSettingUnit, NwRelatedParasAddress.RS485_Format);
                                }


                                break;
                                #endregion
                        }               
                    }
                }
            }
        }

        /// <summary>
        /// Subscribe device data changed event
        /// </summary>
        public void SubscribeDeviceDataChangedEvents(NetworkNodeInfo newDevModel)
        {
            // The project device is matched by the string form of its ID against the node's
            // DeviceId. If nothing matches, nothing is hooked.
            var device = this.ProjectDevices.FirstOrDefault(x => x.ID.ToString() == newDevModel.DeviceId);
            if(device != null)
            {
                // Each call attaches the handler once more, so it is meant to be called once per
                // device.
                device.DataChanged += DeviceStatus_DataChanged;
            }
        }

        /// <summary>
        /// The enum overload casts the address to int and leaves the lookup to
        /// GetParameterByAddress. A null unit or an address with no item registers nothing.
        /// </summary>
        private void SubscribeParaByAddress(IParametersUnit paraSettingUnit, NwRelatedParasAddress nwRelatedParasAddress,string deviceId,int port)
        {
            IParameterItem parameterItem = null;
            parameterItem = paraSettingUnit?.GetParameterByAddress((int)nwRelatedParasAddress);
            // The ContainsKey guard means an item that is already registered keeps its first
            // handler and its first map value. If an item was first registered with port 1, a
            // later call with port 2 still leaves "D1"+SLASH+"1" in place.
            if (parameterItem != null && !ParaMappedNwModelDict.ContainsKey(parameterItem))
            {
                parameterItem.PropertyChanged += ParameterItem_PropertyChanged;
                // The value pairs the device ID with the port, separated by SLASH, so one
                // dictionary can hold items from many devices and ports.
                ParaMappedNwModelDict.Add(parameterItem, $"{deviceId}{SLASH}{port.ToString()}");
            }
        }

        /// <summary>
        /// The int overload serves addresses that are not NwRelatedParasAddress members, such as
        /// the PLC's model-specific IP2 and operating-mode addresses. It behaves like the enum
        /// overload otherwise.
        /// </summary>
        private void SubscribeParaByAddress(IParametersUnit paraSettingUnit, int nwRelatedParasAddress, string deviceId, int port)
        {
            IParameterItem parameterItem = null;
            parameterItem = paraSettingUnit?.GetParameterByAddress(nwRelatedParasAddress);
            if (parameterItem != null && !ParaMappedNwModelDict.ContainsKey(parameterItem))
            {
                parameterItem.PropertyChanged += ParameterItem_PropertyChanged;
                ParaMappedNwModelDict.Add(parameterItem, $"{deviceId}{SLASH}{port.ToString()}");
            }
        }

        /// <summary>
        /// An item is detached only if it is in the map, so calling this for an item never
        /// subscribed, or twice, has no effect.
        /// </summary>
        private void UnSubscribeParaByAddress(IParametersUnit paraSettingUnit, NwRelatedParasAddress nwRelatedParasAddress)
        {
            IParameterItem parameterItem = null;
            parameterItem = paraSettingUnit?.GetParameterByAddress((int)nwRelatedParasAddress);
            // Removal relies on the lookup returning the same item object that was registered,
            // because the map is keyed by item.
            if (parameterItem != null && ParaMappedNwModelDict.ContainsKey(parameterItem))
            {
                parameterItem.PropertyChanged -= ParameterItem_PropertyChanged;
                ParaMappedNwModelDict.Remove(parameterItem);
            }
        }

        /// <summary>
        /// This int overload mirrors the int subscribe overload for model-specific addresses.
        /// </summary>
        private void UnSubscribeParaByAddress(IParametersUnit paraSettingUnit, int nwRelatedParasAddress)
        {
            IParameterItem parameterItem = null;
            parameterItem = paraSettingUnit?.GetParameterByAddress(nwRelatedParasAddress);
            if (parameterItem != null && ParaMappedNwModelDict.ContainsKey(parameterItem))
            {
                parameterItem.PropertyChanged -= ParameterItem_PropertyChanged;
                ParaMappedNwModelDict.Remove(parameterItem);
            }
        }

        /// <summary>
        /// ID-based variant, used for QUAMEVIK devices whose parameters are resolved by ID string.
        /// </summary>
        private void SubscribeParaById(IParametersUnit paraSettingUnit, string nwRelatedParasId, string deviceId, int port)
        {
            IParameterItem parameterItem = null;
            // The same second argument, false, is passed on the unsubscribe side, so both sides
            // resolve an ID the same way.
            parameterItem = paraSettingUnit?.GetParameterById(nwRelatedParasId, false);
            // The guard works as in the address overloads: an ID already registered keeps its
            // first port, and its handler is not attached twice.
            if (parameterItem != null && !ParaMappedNwModelDict.ContainsKey(parameterItem))
            {
                parameterItem.PropertyChanged += ParameterItem_PropertyChanged;
                ParaMappedNwModelDict.Add(parameterItem, $"{deviceId}{SLASH}{port.ToString()}");
            }
        }

        /// <summary>
        /// This ID-based removal mirrors SubscribeParaById. An ID that resolves to no item, or to
        /// an item that is not in the map, leaves everything unchanged.
        /// </summary>
        private void UnSubscribeParaById(IParametersUnit paraSettingUnit, string nwRelatedParasId)
        {
            IParameterItem parameterItem = null;
            parameterItem = paraSettingUnit?.GetParameterById(nwRelatedParasId, false);
            if (parameterItem != null && ParaMappedNwModelDict.ContainsKey(parameterItem))
            {
                parameterItem.PropertyChanged -= ParameterItem_PropertyChanged;
                ParaMappedNwModelDict.Remove(parameterItem);
            }
        }


        #endregion
    }
}
