/*
 * Removes a function card's network port from a CPU node in the topology designer and keeps the
 * diagram, parameters and data-exchange lists in step with that removal.
 * DeleteFunctionCardPortOfCPU finds the card's port among the CPU's extra ports, refreshes the CPU
 * container, unsubscribes the product- and fieldbus-specific parameters, and drops the port. If a
 * connection used that port, it hands the connection to
 * DeleteSingleVerticalConnectorAndUpdateModel, which clears the connector shape, the connection
 * record, the data-exchange master entry and the line's device index, then raises
 * SyncDeleteDataExchangeEvent. CheckAndUpdateRTUModule mirrors RTU module adds and removes into
 * the network model. After a removal, CheckWhetherToSyncDeleteNetworkLine may delete a Mdlncu line
 * that only the master still holds. All of these share the designer's Items, NetworkLines and
 * NetworkDevices collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Eip;

using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Product.DDF.Parser;
using Microsoft.Win32;
using System.Windows.Input;
using System.Diagnostics.Eventing.Reader;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Xpf.Core;
using SolsaVel.Network.EtherNetIP.Structure;
using PelreLin.DranoVel.Plc;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo
    {

        /// <summary>
        /// Deletes the port that nwFCInfo.PortId names from curCPU and undoes everything tied to
        /// it; containerOfCurCPU may be null when the CPU has no container on the diagram.
        /// </summary>
        private void DeleteFunctionCardPortOfCPU(NetworkNodeInfo curCPU, DiagramContainer containerOfCurCPU, NetworkFunctionCardInfo nwFCInfo)
        {
            int removePortId = nwFCInfo.PortId;
            // A fresh NetworkInfoManager built from the CPU's device description yields the port
            // ids the bare module declares. For example, if the description declares ports 1 and 2
            // and the CPU holds 1, 2 and 5, exceptList is {5}.
            var curModuleAllPorts = new NetworkInfoManager(curCPU.DeviceDescription as DeviceDescription).NetworkInfoCollectionDict.Keys;
            // Except is deferred, so exceptList is recomputed against the CPU's dictionary on each
            // Any, Contains and FirstOrDefault call below.
            var exceptList = curCPU.NetworkInfoCollectionDict.Keys.Except(curModuleAllPorts);
            // Only ports the CPU has beyond those its own device description declares count as
            // card ports, so a built-in port whose id matches the card's PortId is never removed
            // here. If the id is absent from those extra ports, nothing is removed.
            if (exceptList.Any() && exceptList.Contains(removePortId) && curCPU.NetworkInfoCollectionDict.ContainsKey(removePortId))
            {
                // The inner FirstOrDefault can only return removePortId, since the guard has
                // already checked that exceptList contains it, so removePair is the dictionary
                // entry for the card's port.
                var removePair = curCPU.NetworkInfoCollectionDict.FirstOrDefault(pair => pair.Key == exceptList.FirstOrDefault(portId => portId == removePortId));
                if (containerOfCurCPU != null)
                {
                    // The container's port shapes are updated only for a CPU that is drawn inside
                    // a container; otherwise only the model is changed.
                    UpdatePortsInCPUContainers(curCPU, containerOfCurCPU, removePair, false);
                }

                // device stays null unless the CPU is mapped in NetworkModelMappedIDeviceDic.
                // paraUnit then comes from its "ParameterSetting" node, else from the
                // controller-module map, else stays null. These values go unchanged into every
                // unsubscribe call below.
                IDevice device = null;
                IParametersUnit paraUnit = null;
                if (NetworkModelMappedIDeviceDic.ContainsKey(curCPU))
                {
                    device = NetworkModelMappedIDeviceDic[curCPU];//只有该NetowrkDevice已经加入到Project中，相应的IDevice才不为空)
                    paraUnit = device?.FunctionNode["ParameterSetting"] as IParametersUnit;
                }
                else if (curCPU != null && SCMIControllerModuleBasMappedParametersUnit.ContainsKey(curCPU.ControllerModule))
                {
                    // Fallback for a CPU that has no mapped IDevice: the parameter unit is taken
                    // from SCMIControllerModuleBasMappedParametersUnit by the CPU's controller
                    // module.
                    paraUnit = SCMIControllerModuleBasMappedParametersUnit[curCPU.ControllerModule];
                }

                // For SC products the fieldbus type is read from the first info entry of the
                // removed port, and each fieldbus has its own set of parameter addresses to
                // release.
                if (curCPU.ProductClass == ProductClassCode.SC)
                {
                    // Mdlncu on an SC releases three NwRelatedParasAddress and two
                    // PlcNwRelatedParasAddress entries, then clears the CPU's CANopen infos and
                    // refreshes its table rows for Mdlncu.
                    if (removePair.Value.FirstOrDefault().FieldbusType == FieldbusType.Mdlncu)
                    {
                        UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_MDNET_Mode);
                        UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_MDNET_TOut);
                        UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_MDNET_SEP);
                        UnSubscribeSCMParaByAddress(paraUnit, PlcNwRelatedParasAddress.SC_SI_DNETMaster_Mode);
                        UnSubscribeSCMParaByAddress(paraUnit, PlcNwRelatedParasAddress.SC_SI_DNETMaster_StrDTAddr);
                        DeleteCANopenNetworkInfos(curCPU);
                        UpdateNetworkDeviceTableRowDatas(curCPU, FieldbusType.Mdlncu);
                    }
                    else if (removePair.Value.FirstOrDefault().FieldbusType == FieldbusType.PN)
                    {
                        UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_PROFINet_MasterMaxMsgNum);
                    }
                    else if (removePair.Value.FirstOrDefault().FieldbusType == FieldbusType.EtherNetIP)
                    {
                        // SlotId selects the parameter set: 0 releases the SI1 addresses, 1
                        // releases the SI2 addresses, and any other slot releases none.
                        if (nwFCInfo.SlotId == 0)
                        {
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI1_EtherNetIP_Mode);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI1_EtherNetIP_HoldLast);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI1_EtherNetIP_RstMst);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI1_EtherNetIP_Apply);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI1_EtherNetIP_Rst);
                            UnSubscribeSCMParaByAddress(paraUnit, PlcNwRelatedParasAddress.SC_SI1_EtherNetIP_Mode);
                            UnSubscribeSCMParaByAddress(paraUnit, PlcNwRelatedParasAddress.SC_SI1_EtherNetIP_Apply);
                            UnSubscribeSCMParaByAddress(paraUnit, PlcNwRelatedParasAddress.SC_SI1_EtherNetIP_Rst);
                        }
                        else if (nwFCInfo.SlotId == 1)
                        {
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI2_EtherNetIP_Mode);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI2_EtherNetIP_HoldLast);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI2_EtherNetIP_RstMst);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI2_EtherNetIP_Apply);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.SC_SI2_EtherNetIP_Rst);
                            UnSubscribeSCMParaByAddress(paraUnit, PlcNwRelatedParasAddress.SC_SI2_EtherNetIP_Mode);
                            UnSubscribeSCMParaByAddress(paraUnit, PlcNwRelatedParasAddress.SC_SI2_EtherNetIP_Apply);
                            UnSubscribeSCMParaByAddress(paraUnit, PlcNwRelatedParasAddress.SC_SI2_EtherNetIP_Rst);
                        }
                    }
                }
                else if (curCPU.ProductClass == ProductClassCode.Vfd)
                {
                    // For Vfd products, PN and ModbusTcp are judged by the last info entry of the
                    // port, while the Mdlncu branch below reads the first entry.
                    if (removePair.Value.LastOrDefault().FieldbusType == FieldbusType.PN || removePair.Value.LastOrDefault().FieldbusType == FieldbusType.ModbusTcp)
                    {
                        if (removePair.Value.LastOrDefault().FieldbusType == FieldbusType.ModbusTcp)
                        {
                            UpdateNetworkDeviceTableRowDatas(curCPU, FieldbusType.ModbusTcp);
                        }

                        // The series test picks one of three address sets: VP3000, then AFE3000,
                        // else the AC series. Each set holds twelve addresses, four bytes each for
                        // the config mode, gateway and mask.
                        if (NetworkParameterItemHelper.IsVfdVP3000(curCPU))
                        {
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrConfigMode3Byte2);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrConfigMode3Byte1);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrConfigMode3Byte0);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrConfigMode3Byte3);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrGatewayByte3);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrGatewayByte2);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrGatewayByte1);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrGatewayByte0);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrMaskByte3);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrMaskByte2);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrMaskByte1);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_IPAddrMaskByte0);
                        }
                        else if (NetworkParameterItemHelper.IsVfdAFE3000(curCPU))
                        {
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrConfigMode3Byte2);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrConfigMode3Byte1);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrConfigMode3Byte0);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrConfigMode3Byte3);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrGatewayByte3);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrGatewayByte2);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrGatewayByte1);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrGatewayByte0);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrMaskByte3);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrMaskByte2);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrMaskByte1);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_IPAddrMaskByte0);
                        }
                        else
                        {
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrConfigMode3Byte2);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrConfigMode3Byte1);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrConfigMode3Byte0);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrConfigMode3Byte3);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrGatewayByte3);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrGatewayByte2);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrGatewayByte1);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrGatewayByte0);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrMaskByte3);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrMaskByte2);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrMaskByte1);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_IPAddrMaskByte0);
                        }

                        // After the addresses are released, both PN and ModbusTcp call
                        // SetCommCardSetParameter with false on the device, which is null when the
                        // CPU is not mapped.
                        VFDCommCardParameterItemHelper.SetCommCardSetParameter(device, false);
                    }
                    else if (removePair.Value.FirstOrDefault().FieldbusType == FieldbusType.Mdlncu)
                    {
                        // Here the CANopen infos and table rows are cleared before the parameters
                        // are unsubscribed, the reverse of the SC Mdlncu branch. The series test
                        // then picks the Mode and TOut pair to release.
                        DeleteCANopenNetworkInfos(curCPU);
                        UpdateNetworkDeviceTableRowDatas(curCPU, FieldbusType.Mdlncu);
                        if (NetworkParameterItemHelper.IsVfdVP3000(curCPU))
                        {
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_MDNET_Mode);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VP3000Series_MDNET_TOut);
                        }
                        else if (NetworkParameterItemHelper.IsVfdAFE3000(curCPU))
                        {
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_MDNET_Mode);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_VFDTSeries_MDNET_TOut);
                        }
                        else
                        {
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_MDNET_Mode);
                            UnSubscribeParaByAddress(paraUnit, NwRelatedParasAddress.Vfd_CommCard_ACSeries_MDNET_TOut);
                        }
                    }
                }

                // The port is dropped only after every branch above has read removePair.Value.
                // removePair keeps its key for the connection lookup that follows.
                curCPU.NetworkInfoCollectionDict.Remove(removePair.Key);
                if (curCPU.ConnectionStatus.Connections.Count > 0)
                {
                    // Only the first connection on the removed port is taken down; the rest of the
                    // CPU's connections are kept.
                    var removeConnInfo = curCPU.ConnectionStatus.Connections.FirstOrDefault(connInfo => connInfo.PortID == removePair.Key);
                    if (removeConnInfo != null)
                    {
                        if (!curCPU.ClonedFunctionCardConnectionInfos.Any())
                        {
                            // The warning is raised only when the CPU holds no cloned
                            // function-card connection infos, and it names the CPU by DeviceName.
                            fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_FCCARD_SYNC_MSG"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), curCPU.DeviceName);
                        }


                        // The connector is removed from the model and Items before the CPU is
                        // marked as moved, so the vertical-line recalculation that follows no
                        // longer sees it.
                        DeleteSingleVerticalConnectorAndUpdateModel(curCPU, removeConnInfo);
                        _positionChangedDevices.Add(curCPU);
                        UpdateConnectorPositionOfVerticalLines();
                    }
                }

                // A null fieldbus type refreshes the CPU's table rows after any branch, including
                // ones that already refreshed for a specific fieldbus.
                UpdateNetworkDeviceTableRowDatas(curCPU, null);
                CreateDataExchangeToolBarItem();//更新工具条上的交换资料选项
            }
        }
        #region Modify PLC Function Card & RTU Module that is not relevant with NWCT UI Operation
        /// <summary>
        /// Takes one connection off devModel and clears every designer record tied to it. This is
        /// shared by port deletion and by CheckWhetherToSyncDeleteNetworkLine.
        /// </summary>
        public void DeleteSingleVerticalConnectorAndUpdateModel(NetworkNodeInfo devModel, IConnectionInfo removeConnInfo)
        {
            // The connector Uid is the connection ID, device id and port id joined by SLASH. For
            // example, line "L3", device "12" and port 2 give "L3" SLASH "12" SLASH "2". It is
            // looked up before the model changes.
            var removeConn = Items.OfType<DiagramConnector>().FirstOrDefault(conn => conn.Uid == string.Format("{0}{1}{2}{3}{4}", removeConnInfo.ID, SLASH, devModel.DeviceId, SLASH, removeConnInfo.PortID));

            devModel.ConnectionStatus.Connections.Remove(removeConnInfo);
            // CanMove is recomputed after the connection is gone, so it reflects the device's
            // remaining connections.
            devModel.CanMove = GetIfDeviceCanMove(devModel);
            UpdateNetworkLineModel(removeConnInfo.ID, devModel, removeConnInfo);//需要判断是否需要删除线，删除线的条件是：线的设备数为0或1
            if (removeConn != null)
            {
                // The port shape is restored while the connector is still in Items, then the
                // connector is removed. When no connector matches, the diagram is left as it is.
                RecoverPortShapeAfterDeletingLine(removeConn);
                Items.Remove(removeConn);
            }

            // The data-exchange master entry is matched by device id and by the port id as text
            // (port 2 matches "2"). A missing DesignerNetworkData or list skips this step.
            var removeExchangedDvc = DesignerNetworkData?.DataExchangeMasterList?.FirstOrDefault(model =>
                                                                                                     model.DeviceId == devModel.DeviceId &&
                                                                                                     model.PortID == removeConnInfo.PortID.ToString());
            if (removeExchangedDvc != null)
            {
                DesignerNetworkData.DataExchangeMasterList.Remove(removeExchangedDvc);
            }

            // The network line is found by the connection's ID. Its device index is cleared below
            // only if it still points at the removed port.
            var removeLine = NetworkLines.FirstOrDefault(line => line.NetworkLineID == removeConnInfo.ID);
            if (removeLine != null)
            {
                //当前网络线不同连接器方向绑定的设备是相同的
                if (removeLine.DeviceIndexDictionary.ContainsKey(devModel?.DeviceId))
                {
                    var index = removeLine.DeviceIndexDictionary[devModel?.DeviceId];
                    // The device's entry is removed only when its recorded index equals the port
                    // of the removed connection. A device indexed on this line through another
                    // port keeps its entry.
                    if (index == removeConnInfo?.PortID)
                    {
                        removeLine.DeviceIndexDictionary.Remove(devModel.DeviceId);
                    }
                }
            }

            // Subscribers get the removed connection, the device, the line (null if none matched)
            // and the current CANopen infos. The event is raised even when no connector or line
            // was found.
            SyncDeleteDataExchangeEvent?.Invoke(removeConnInfo, devModel, removeLine, CANopenNetworkInfos);
        }

        /// <summary>
        /// 同步或取消同步模组功能更新
        /// </summary>
        /// <param name="masterId"></param>
        /// <param name="action"></param>
        /// <param name="fieldbusType"></param>
        /// <param name="controllerModule"></param>
        /// <param name="paraItems"></param>
        /// <param name="virtualRack"></param>
        public void CheckAndUpdateRTUModule(string masterId, NotifyCollectionChangedAction action,
             FieldbusType fieldbusType, IControllerModuleBase controllerModule, Dictionary<int, IParameterItem> paraItems, IVirtualRack virtualRack)
        {
            // Add hands the module to SyncAddRTUinNetworkModel and Remove deletes the matching
            // device. Any other action, such as Replace or Reset, does nothing.
            if (action == NotifyCollectionChangedAction.Add)
            {
                SyncAddRTUinNetworkModel(masterId, fieldbusType, controllerModule, virtualRack);
            }
            else if (action == NotifyCollectionChangedAction.Remove)
            {
                // The RTU is matched by the module ID as a string. If no device matches, nothing
                // is deleted and no line check runs.
                var deleteRTU = NetworkDevices.FirstOrDefault(devModel => devModel.DeviceId == controllerModule.ID.ToString());
                if (deleteRTU != null)
                {
                    if (RTUMasterRelationDict.ContainsKey(deleteRTU.DeviceId))
                    {
                        // The RTU's master relation is dropped before its shapes and model are
                        // deleted.
                        RTUMasterRelationDict.Remove(deleteRTU.DeviceId);
                    }

                    ClearDeviceLeftButtonDownClickEvent();

                    // Where is deferred, so Count() enumerates Items, and the same query is
                    // enumerated again inside DeleteCaseOfDevicesOnly.
                    var deleteRTUContainer = Items.OfType<DiagramContainer>().Where(item=> item.Uid == deleteRTU.DeviceId);

                    if(deleteRTUContainer.Count() > 0)
                    {
                        // A container whose Uid equals the device id means the RTU is drawn on the
                        // diagram, so the diagram deletion path is used.
                        DeleteCaseOfDevicesOnly(deleteRTUContainer);
                    }
                    else
                    {
                        // With no container the RTU exists only in the model, so it goes through
                        // DoDeleteNonProjDevice instead.
                        DoDeleteNonProjDevice(deleteRTU);
                    }
                    
                    // The line check runs after the RTU is gone, so the master may be the only
                    // device left on the line.
                    CheckWhetherToSyncDeleteNetworkLine(masterId, fieldbusType);
                }

            }
        }

        /// <summary>
        /// 做完预配置RTU Modele删除功能同步后，检查是否存在单一线连接状态
        /// 预配置和非预配置下同一RTU可能会存在位于不同的io rack(port)下
        /// 硬件解析时存在创建了了同一固定线id下port不同的NetworkLine对象，分别保存在UI和FileIO对象中
        /// 如果存在该情况，做了FC/PLC/VFD&ioRTU move操作时，FileIO对象中的组态信息会被保存，
        /// 但是extraRTUInfosInFCCardConnInfos没有同时移动而且也不会被保存，在删除FC时extraRTUInfosInFCCardConnInfos
        /// 中的组态信息(旧位置)会覆盖掉FileIO中的组态信息(新位置),最终会造成确认刷机时人和设备的组态线信息不一致，而且ArtUserSyncStatus为free
        /// </summary>
        /// <param name="masterId"></param>
        private void CheckWhetherToSyncDeleteNetworkLine(string masterId, FieldbusType fieldbusType)
        {
            // The check runs only for Mdlncu while FirstOpenAfterLoadedFile is set; every other
            // case leaves the lines unchanged.
            if (FirstOpenAfterLoadedFile && fieldbusType == FieldbusType.Mdlncu)
            {
                // A matching line is a Mdlncu line whose device index holds only the master. For
                // example, after its last RTU is removed, Count drops from 2 to 1.
                var canopenLine = NetworkLines.FirstOrDefault(line => line.FieldbusType == FieldbusType.Mdlncu &&
                                                                              line.DeviceIndexDictionary.ContainsKey(masterId) &&
                                                                              line.DeviceIndexDictionary.Count == 1);
                if (canopenLine != null)
                {
                    var removeMaster = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == masterId);
                    // The master's connection whose ID equals the line's NetworkLineID is the one
                    // taken down through DeleteSingleVerticalConnectorAndUpdateModel.
                    var removeConnInfo = removeMaster.ConnectionStatus.Connections.FirstOrDefault(conn => conn.ID == canopenLine.NetworkLineID);

                    DeleteSingleVerticalConnectorAndUpdateModel(removeMaster, removeConnInfo);
                }
            }
        }
        #endregion

    }
}
