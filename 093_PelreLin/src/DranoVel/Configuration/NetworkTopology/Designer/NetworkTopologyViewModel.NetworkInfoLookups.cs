/*
 * These partial-class members keep network addresses unique, clean up related records when devices
 * are removed, and look up devices behind network nodes in the topology designer. The two
 * duplicate checks collect the Ethernet IP addresses or fieldbus station IDs used by the other
 * nodes in NetworkDevices. They ask NetworkDataAPI for a value outside that set, then write it
 * through UpdateNetworkInfoToParaSetting and into the node's network info, depending on what that
 * call returns. The delete methods update the CANopen master/slave record, the RTUs bound to a
 * removed master, and the diagram clipboard. The lookups resolve a node to its IDevice and read
 * the CANopen working mode from a master's or controller's parameter.
 */
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Eip;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.DevExpressExtension.Grid;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo
    {
        /// <summary>
        /// Returns true when the check is skipped or no other node holds a valid Ethernet address;
        /// otherwise returns what GetNonRepeatingIPAddress reports. The ref parameter is never
        /// reassigned, only its network info entries are changed.
        /// </summary>
        public bool CheckAndGetNonDuplicateNetworkInfo(ref NetworkNodeInfo newDevModel, int? portID = null)
        {
            // Returning true here means "no conflict", so model changes, scanned devices and
            // data-exchange uploads keep whatever addresses they already carry.
            if (changeDeviceModelProcess || (newDevModel != null && newDevModel.IsAddByScan) || IsUploadingDataExchangeStatus) return true;

            List<uint> occupiedIPAddrList = new List<uint>();

            // A ref parameter cannot be captured inside a lambda in C#, so the filter below works
            // on this local copy.
            var currentDevModel = newDevModel;
            // Gathers the address strings of every other node's interfaces, keeping only valid
            // Ethernet entries; the node being checked is excluded so it never conflicts with
            // itself.
            var allEthernetNetworkInfo = this.NetworkDevices
                .Where(d => d.DeviceId != currentDevModel.DeviceId)
                .SelectMany(d =>
                {
                    return NetworkDataAPI.GetNetworkInfoList(d)
                        .Where(x => !x.Item2.IsInvalidData && x.Item2.InterfaceType == InterfaceType.Ethernet)
                        .Select(x => x.Item2.IPAddress);
                })
                .Distinct();

            foreach (var nwInfo in allEthernetNetworkInfo)
            {
                // BitConverter reads four bytes from index 0 of the parsed address in the
                // machine's byte order, so the list holds each address as a comparable uint key.
                uint ipAddr = BitConverter.ToUInt32(NetworkDataAPI.IpStrToByte(nwInfo), 0);
                if (!occupiedIPAddrList.Contains(ipAddr)) occupiedIPAddrList.Add(ipAddr);
            }

            // With no occupied address there is nothing to clash with, and the node's current
            // addresses are kept.
            if (!occupiedIPAddrList.Any()) return true;

            string newIPAddr = string.Empty;
            // newIPAddr is only meaningful when the call returns true.
            bool conflictResolved = NetworkDataAPI.GetNonRepeatingIPAddress(occupiedIPAddrList, out newIPAddr);
            
            if (conflictResolved)
            {
                bool isPortIDHasValue = portID != null;
                if (isPortIDHasValue)
                {
                    // portID must be a key of NetworkInfoCollectionDict here; only that port's
                    // entries are touched.
                    var nwInfoCollection = newDevModel.NetworkInfoCollectionDict[(int)portID];
                    // The occupied list is passed in the single-port path but null in the
                    // all-ports loop below.
                    if (UpdateNetworkInfoToParaSetting(newDevModel, portID.ToString(), newIPAddr, occupiedIPAddrList))
                    {
                        // Every entry of the port's collection gets the new address, without
                        // filtering by interface type.
                        nwInfoCollection.ToList().ForEach(x =>
                        {
                            x.IPAddress = newIPAddr;
                        });
                    }
                    return conflictResolved;
                }

                // Without a port, every Ethernet interface of the node receives the same new
                // address, each written only if its parameter update returns true.
                foreach (var nwInfoTuple in NetworkDataAPI.GetNetworkInfoList(newDevModel).Where(x => x.Item2.InterfaceType == InterfaceType.Ethernet))
                {
                    if (UpdateNetworkInfoToParaSetting(newDevModel, nwInfoTuple.Item1.ToString(), newIPAddr, null))
                    {
                        nwInfoTuple.Item2.IPAddress = newIPAddr;
                    }
                }
            }

            return conflictResolved;
        }

        /// <summary>
        /// Station ID counterpart of the IP check: returns true when skipped or when no other node
        /// uses a station ID of the related fieldbus types, otherwise the result of
        /// GetNonRepeatingStationAddress.
        /// </summary>
        public bool CheckAndGetNonDuplicateStationId(NetworkNodeInfo newDevModel, FieldbusType fieldbusType, int? portID = null)
        {
            if (changeDeviceModelProcess || isSCMAppendAndParserCase || isUIRefresh || IsUploadingDataExchangeStatus || isHwScanOrUploadCase_ClonedFunctionCard) return true;

            List<uint> allUsedStationIds = new List<uint>();
            List<FieldbusType> currentDevNwInfoFieldbusTypeList = new List<FieldbusType>();
            // Selects the ports that carry at least one entry of the requested fieldbus type; the
            // loop then records every fieldbus type found on those ports. For example, a port
            // holding Modbus and CANopen entries, checked for Modbus, makes both types count.
            var currentDeviceNetworkInfoList = newDevModel.NetworkInfoCollectionDict.Where(s => s.Value.Any(a => a.FieldbusType == fieldbusType));
            currentDeviceNetworkInfoList?.ForEach(pair =>
                {
                    if (pair.Value is NetworkInfoCollection networkInfoCollection && networkInfoCollection.Any())
                    {
                        foreach (var nwInfo in networkInfoCollection)
                        {
                            if (!currentDevNwInfoFieldbusTypeList.Contains(nwInfo.FieldbusType))
                                currentDevNwInfoFieldbusTypeList.Add(nwInfo.FieldbusType);
                        }
                    }
                });

            // For the ASDA-A3 subseries, Modbus and CANOpen_Communication share one station ID
            // space, so having either type adds the other. The type test also guards against a
            // null description.
            if (newDevModel.DeviceDescription is IDeviceDescription && newDevModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.ASDASeriesName.ASDA_A3_SERIES_Code))
            {
                if (currentDevNwInfoFieldbusTypeList.Contains(ProjectFile.Latest.FieldbusType.Modbus) &&
                    !currentDevNwInfoFieldbusTypeList.Contains(ProjectFile.Latest.FieldbusType.CANOpen_Communication))
                    currentDevNwInfoFieldbusTypeList.Add(ProjectFile.Latest.FieldbusType.CANOpen_Communication);

                if (!currentDevNwInfoFieldbusTypeList.Contains(ProjectFile.Latest.FieldbusType.Modbus) &&
                    currentDevNwInfoFieldbusTypeList.Contains(ProjectFile.Latest.FieldbusType.CANOpen_Communication))
                    currentDevNwInfoFieldbusTypeList.Add(ProjectFile.Latest.FieldbusType.Modbus);
            }

            // Any collection of another node that holds one of the collected types contributes
            // every valid entry's station ID; values that do not parse as uint are ignored and
            // duplicates are kept.
            foreach (var nwNode in this.NetworkDevices)
            {
                if (nwNode.DeviceId != newDevModel.DeviceId)
                {
                    foreach (var nwInfoCollection in nwNode.NetworkInfoCollectionDict.Values)
                    {
                        if (nwInfoCollection.Any(nwInfo => currentDevNwInfoFieldbusTypeList.Contains(nwInfo.FieldbusType)))
                        {
                            nwInfoCollection.Where(nwInfo => !nwInfo.IsInvalidData).ToList().ForEach(nwInfo =>
                            {
                                if (nwInfo != null && uint.TryParse(nwInfo.StationInfo, out var stationId)) allUsedStationIds.Add(stationId);
                            });
                        }
                    }
                }
            }

            // No station ID in use means the node's current station stays unchanged.
            if (allUsedStationIds.Count() <= 0) return true;

            int nonRepeatingStationAddress = -1;
            bool conflictResolved = NetworkDataAPI.GetNonRepeatingStationAddress(allUsedStationIds, out nonRepeatingStationAddress);
            
            if (conflictResolved)
            {
                if (portID != null)
                {
                    var nwInfoCol = newDevModel.NetworkInfoCollectionDict[(int)portID];
                    // Only acts when the port's first entry is of the requested fieldbus type.
                    if (nwInfoCol.FirstOrDefault().FieldbusType == fieldbusType)
                    {
                        bool hwScan_ParaSettingDataNotCreated = false;
                        // For a node mapped to an IDevice, the result of the parameter update
                        // decides whether StationInfo is written; an unmapped node is always
                        // written.
                        if (NetworkModelMappedIDeviceDic.ContainsKey(newDevModel))
                        {
                            hwScan_ParaSettingDataNotCreated = UpdateNetworkInfoToParaSetting(newDevModel, portID.ToString(), nonRepeatingStationAddress.ToString());
                        }
                        else
                        {
                            hwScan_ParaSettingDataNotCreated = true;
                        }
                        if (hwScan_ParaSettingDataNotCreated)
                            nwInfoCol.FirstOrDefault().StationInfo = nonRepeatingStationAddress.ToString();
                    }
                    return conflictResolved;
                }

                // In the all-ports path an unmapped node added by scan is left unchanged, while
                // other unmapped nodes are always written.
                foreach (var nwInfoTuple in NetworkDataAPI.GetNetworkInfoList(newDevModel, fieldbusType))
                {
                    bool hwScan_ParaSettingDataNotCreated = false;
                    if (NetworkModelMappedIDeviceDic.ContainsKey(newDevModel))
                    {
                        hwScan_ParaSettingDataNotCreated = UpdateNetworkInfoToParaSetting(newDevModel, nwInfoTuple.Item1.ToString(), nonRepeatingStationAddress.ToString());
                    }
                    else if (!newDevModel.IsAddByScan)
                    {
                        hwScan_ParaSettingDataNotCreated = true; 
                    }
                    if (hwScan_ParaSettingDataNotCreated)
                        nwInfoTuple.Item2.StationInfo = nonRepeatingStationAddress.ToString();
                }
            }

            return conflictResolved;
        }

        /// <summary>
        /// Removes the node from the CANopen record. When it was the master, the first other node
        /// with a master CANopen entry is promoted, unless a device model change is in progress.
        /// </summary>
        public void DeleteCANopenNetworkInfos(NetworkNodeInfo devModel)
        {
            if (this.CANopenNetworkInfos != null)
            {
                bool isMaster = devModel.DeviceId == this.CANopenMasterNodeId;
                if (isMaster)
                {
                    this.CANopenNetworkInfos.DeleteMaster();
                    this.CANopenMasterNodeId = null;

                    //刪除後若還有其他Can Open Master, 把Node ID清空後再add一次Master
                    var canOpenMaster = this.NetworkDevices.FirstOrDefault(dev => dev.DeviceId != devModel.DeviceId &&
                                                    NetworkDataAPI.GetNetworkInfoList(dev, FieldbusType.CANOpen_Communication).Any(x => x.Item2.IsMaster));
                    if (canOpenMaster != null && !changeDeviceModelProcess)
                    {
                        // The promoted master's node ID comes from its first CANopen entry;
                        // Convert.ToUInt32 throws FormatException if that StationInfo is not
                        // numeric.
                        var canopenNWInfo = NetworkDataAPI.GetNetworkInfoList(canOpenMaster, FieldbusType.CANOpen_Communication).FirstOrDefault().Item2;
                        this.CANopenNetworkInfos.AddMaster(canOpenMaster.DeviceId, Convert.ToUInt32(canopenNWInfo.StationInfo), canOpenMaster.DeviceName);
                        // The promoted device is taken off the slave list so it is not registered
                        // as both master and slave.
                        this.CANopenNetworkInfos.DeleteSlave(canOpenMaster.DeviceId);

                        this.CANopenMasterNodeId = canOpenMaster.DeviceId;
                        if (canOpenMaster.FieldbusConfigInfoModel != null)
                        {
                            // The CANopen config must exist before the master is assigned to it on
                            // the next line.
                            if (canOpenMaster.FieldbusConfigInfoModel.CANopenConfigInfos == null)
                            {
                                InitCANopenConfigInfoModel(canOpenMaster);
                            }
                            canOpenMaster.FieldbusConfigInfoModel.CANopenConfigInfos.CANopenMaster = this.CANopenNetworkInfos.Master;
                            canOpenMaster.FieldbusConfigInfoModel.CANopenMasterNodeId = canOpenMaster.DeviceId;
                            UnsubscribeCANopenMasterSlaveVM(canOpenMaster);
                            this.NetworkTableViewModel.RefreshCANopenTab(canOpenMaster);
                        }
                    }
                }
                else
                {
                    this.CANopenNetworkInfos.DeleteSlave(devModel.DeviceId);
                }
                // Passes the deletion on to the removed node's own CANopen config, telling it
                // whether the node was master.
                devModel.FieldbusConfigInfoModel?.CANopenConfigInfos?.UpdateCanOpenNetworkInfos(devModel.DeviceId, this.CANopenNetworkInfos, isMaster: isMaster);
            }

            // Runs even when no CANopen record exists.
            UnsubscribeCANopenMasterSlaveVM(devModel);
        }

        /// <summary>
        /// RTUMasterRelationDict maps an RTU's device ID (key) to its master's ID (value); every
        /// RTU bound to masterId is deleted and its entry dropped.
        /// </summary>
        public void CheckAndDeleteRemainRTUs(string masterId)
        {
            if (RTUMasterRelationDict.Count > 0)
            {
                UpdateConnectorPositionOfVerticalLines(); //刪除RTU之前先更新connector位置--防止connector上有多出的points存在造成刪除VerticalLine後重新算出connection路徑造成異常
                // The loop only deletes devices and never edits the dictionary; the dictionary is
                // rebuilt afterwards, so enumerating it here stays valid.
                foreach (var pair in RTUMasterRelationDict)
                {
                    if (pair.Value == masterId)
                    {
                        var nonProjDevModel = this.NetworkDevices.FirstOrDefault(dev => dev.DeviceId == pair.Key);
                        if (nonProjDevModel != null)
                        {
                            DoDeleteNonProjDevice(nonProjDevModel);
                        }
                    }
                }

                // Deferred query, evaluated by Except when the dictionary is rebuilt; entries of
                // other masters are kept.
                var deletingRTUs = RTUMasterRelationDict.Where(pair => pair.Value == masterId);
                this.RTUMasterRelationDict = RTUMasterRelationDict.Except(deletingRTUs).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }

        /// <summary>
        /// Returns null when no node has the ID or the node has no entry in
        /// networkModelMappedGeneralDeviceDic.
        /// </summary>
        public IDevice GetGeneralDeviceByNetworkNodeInfoID(string targetNWDevID)
        {
            IDevice targetDevice;

            var targetNWDevModel = this.NetworkDevices.FirstOrDefault(dev => dev.DeviceId == targetNWDevID);

            if (targetNWDevModel == null) return null;

            networkModelMappedGeneralDeviceDic.TryGetValue(targetNWDevModel, out targetDevice);

            return targetDevice;
        }

        /// <summary>
        /// Same lookup as above but against NetworkModelMappedIDeviceDic.
        /// </summary>
        public IDevice GetDeviceByNetworkNodeInfoID(string targetNWDevID)
        {
            IDevice targetDevice;

            var targetNWDevModel = this.NetworkDevices.FirstOrDefault(dev => dev.DeviceId == targetNWDevID);

            if (targetNWDevModel == null) return null;

            NetworkModelMappedIDeviceDic.TryGetValue(targetNWDevModel, out targetDevice);

            return targetDevice;
        }

        public void SyncDeleteDiagramClipboard(string deviceId)
        {
            // Clipboard keys are diagram items whose Uid holds the device ID; when nothing
            // matches, FirstOrDefault yields a default pair with a null Key.
            var pair = DiagramItemClipboard.FirstOrDefault(item => item.Key.Uid == deviceId);
            if (pair.Key != null)
            {
                DiagramItemClipboard.Remove(pair.Key);
            }
        }
        
        /// <summary>
        /// Order of precedence: the registered CANopen master among connectedDevs, then the first
        /// connected node whose first CANopen entry is a master, then an ASDA_O controller, and
        /// finally CANOPEN_DS301_STRING.
        /// </summary>
        public string GetCANopenWorkingModeFromConnectedDevs(List<NetworkNodeInfo> connectedDevs)
        {
            NetworkNodeInfo canOpenMasterNodeInfo = null;
            // Tests that the first element is non-null, which is false for an empty list.
            if (connectedDevs.FirstOrDefault() != null)
            {
                canOpenMasterNodeInfo = connectedDevs.FirstOrDefault(dev => dev.DeviceId == this.CANopenMasterNodeId);
            }

            if (canOpenMasterNodeInfo != null)
            {
                // The master node must have an entry in NetworkModelMappedIDeviceDic for this
                // indexer to succeed.
                return NetworkParameterItemHelper.GetNetworkParameter(NetworkModelMappedIDeviceDic[canOpenMasterNodeInfo], NwRelatedParasAddress.CANopen_WorkingMode).BufferValueText;
            }

            NetworkNodeInfo connectedCANopenMasterNodeInfo = null;
            foreach (var connectedDev in connectedDevs)
            {
                // Only each node's first CANopen entry is inspected.
                var nwInfo = NetworkDataAPI.GetNetworkInfoList(connectedDev, FieldbusType.CANOpen_Communication).FirstOrDefault().Item2;
                if (nwInfo != null && nwInfo.IsMaster)
                {
                    connectedCANopenMasterNodeInfo = connectedDev;
                    break;
                }
            }

            // 未找到連結的 CANopen主設備，以控制器作為預設值來源
            if (connectedCANopenMasterNodeInfo == null)
            {
                connectedCANopenMasterNodeInfo = connectedDevs.FirstOrDefault(s => s.DeviceDescription != null
                && s.DeviceDescription.Product.ProdCategory == ProdCate.ASDA_O
                && s.ControllerModule != null
                && s.ControllerModule.ModuleType == HWProductFunction.Controller);
            }

            if (connectedCANopenMasterNodeInfo != null)
            {
                // The parameter's BufferValueText is returned as displayed, not converted to
                // ASCANopenMode.
                return NetworkParameterItemHelper.GetNetworkParameter(NetworkModelMappedIDeviceDic[connectedCANopenMasterNodeInfo], NwRelatedParasAddress.CANopen_WorkingMode).BufferValueText;
            }

            return CANOPEN_DS301_STRING;
        }

        /// <summary>
        /// Returns true only for a mapped PLC node that has a controller module or an ASDA_O
        /// category and a working-mode parameter whose selection parses as ASCANopenMode; in every
        /// other false case asCANopenMode stays DS301Mode.
        /// </summary>
        public bool TryGetCANopenWorkingMode(NetworkNodeInfo networkNodeInfo, out ASCANopenMode asCANopenMode)
        {
            if (networkNodeInfo == null)
            {
                throw new ArgumentNullException(nameof(networkNodeInfo));
            }

            asCANopenMode = ASCANopenMode.DS301Mode;
            if (!this.NetworkModelMappedIDeviceDic.TryGetValue(networkNodeInfo, out IDevice device))
            {
                return false;
            }

            if (networkNodeInfo.ProductClass == ProductClassCode.Plc)
            {
                // Both conditions must fail to reject the node, so a controller module alone or an
                // ASDA_O category alone is enough.
                if (networkNodeInfo.ControllerModule?.ModuleType != HWProductFunction.Controller && networkNodeInfo.DeviceDescription?.Product.ProdCategory != ProdCate.ASDA_O)
                {
                    return false;
                }

                IParameterItem networkParameter = NetworkParameterItemHelper.GetNetworkParameter(device, NwRelatedParasAddress.CANopen_WorkingMode);
                if (networkParameter == null)
                {
                    return false;
                }

                // BufferValueText is used as a key into ComboboxItem, and the item's string form
                // is then parsed as an enum name.
                if (!networkParameter.ComboboxItem.TryGetValue(networkParameter.BufferValueText, out object selectedItem))
                {
                    return false;
                }

                // If parsing fails, Enum.TryParse overwrites asCANopenMode with the enum's default
                // value, not with DS301Mode.
                return Enum.TryParse<ASCANopenMode>(selectedItem.ToString(), out asCANopenMode);         
            }

            return false;
        }
    }
}
