/*
 * Builds and updates topology nodes in the network view model: one method creates a CANopen EDS
 * node from a toolbox item and places it in NetworkDevices, and another writes a scanned serial
 * number and address into a node's RTU or Modbus TCP port settings. A third adds default-colored
 * lines after a file load, and a fourth finds the master node and connection for an uploaded pair
 * key by locating a module in the CPU's virtual rack. These methods share NetworkDevices, the
 * FirstOpenAfterLoadedFile flag and the interval-shape insert index with the rest of the class.
 * The add and scan paths are independent, so a caller can run the scan update on a node after it
 * has been added.
 */
using PelreLin.DranoVel.Solradex;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Plc;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.Tag;
using PelreLin.DranoVel.Tag;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SolsaVel.Network.EtherNetIP.Structure;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// NetworkTopologyViewModel model.
    /// </summary>
    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo
    {
        /// <summary>
        /// Set EDS device name and add into topologu.
        /// </summary>
        /// <param name="canOpenDeviceInfo"></param>
        /// <param name="newDevModel"></param>
        /// <param name="isCopyPaste"></param>
        /// <param name="oldPortsDict"></param>
        /// <param name="stationId"></param>
        /// <param name="isAddByScan"></param>
        /// <returns>Return bool.</returns>
        public bool SetEDSDeviceNameAndAddIntoTopology(ProdListToolBoxItem canOpenDeviceInfo, out NetworkNodeInfo newDevModel, bool isCopyPaste = false,
            Dictionary<int, NetworkInfoCollection> oldPortsDict = null, string stationId = "1", bool isAddByScan = false)
        {
            // The out value is set first so every exit has it assigned, including the catch path
            // and the data-exchange case, which returns true with a null node.
            newDevModel = null;
            try
            {
                // In data-exchange mode nothing is built, yet the result is still true, so callers
                // must check newDevModel for null rather than trust the return value alone.
                if (!IsUsedForDataExchange)
                {
                    // A new GUID per call gives every node, pasted copies included, its own
                    // DeviceId; the class starts as Unknown, and only couplers are promoted.
                    newDevModel = new NetworkNodeInfo
                    {
                        DeviceId = Guid.NewGuid().ToString(),
                        ProductClass = ProductClassCode.Unknown,
                        EDSNetworkNodeCANopenInfo = NetworkDataAPI.GetCANopenEDSNetworkNodeInfo(canOpenDeviceInfo),
                    };

                    if (canOpenDeviceInfo!=null&& canOpenDeviceInfo.DeviceProductType == DeviceProduct.Coupler)
                    {
                        newDevModel.ProductClass = ProductClassCode.Coupler;
                    }

                    // A null canOpenDeviceInfo passes the check above but throws here, so the
                    // method ends in the catch and returns false.
                    newDevModel.ProductType = canOpenDeviceInfo.DisplayName;
                    newDevModel.LightImageVisible = Visibility.Hidden;
                    newDevModel.StatusImageVisible = Visibility.Hidden;
                    newDevModel.MSLampImageVisible = Visibility.Hidden;
                    newDevModel.NSLampImageVisible = Visibility.Hidden;
                    newDevModel.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(canOpenDeviceInfo.EDSName, FieldbusType.UnKnown)));
                    newDevModel.CanMove = GetIfDeviceCanMove(newDevModel);
                    newDevModel.IsCopyPaste = isCopyPaste;
                    // Ports come from the EDS name with the given station id and a fixed address
                    // string; the resulting dictionary is keyed by port number.
                    newDevModel.NetworkInfoCollectionDict = new NetworkInfoManager(canOpenDeviceInfo.EDSName, FieldbusType.UnKnown, stationId, "192.168.1.1").NetworkInfoCollectionDict;
                    newDevModel.IsAddByScan = isAddByScan;
                    if (isCopyPaste)
                    {
                        // For a paste, each new port's first entry takes the StationInfo from the
                        // same-numbered port of the source; a key missing from oldPortsDict yields
                        // a default pair with a null Value, which throws into the catch before the
                        // node is listed.
                        if (oldPortsDict != null)
                            foreach (var keyPair in newDevModel.NetworkInfoCollectionDict)
                            {
                                var oldPortsInfo = oldPortsDict.FirstOrDefault(p => p.Key == keyPair.Key);
                                keyPair.Value.FirstOrDefault().StationInfo = oldPortsInfo.Value.FirstOrDefault().StationInfo;
                            }
                    }
                    newDevModel.Comment = newDevModel.ProductType;
                    // Right after a file load, nodes go through
                    // DisplayNotProjectDeviceIntoTopology instead of being inserted into
                    // NetworkDevices here.
                    if (FirstOpenAfterLoadedFile)
                    {
                        DisplayNotProjectDeviceIntoTopology(newDevModel);
                    }
                    else
                    {
                        if (!NetworkDevices.Contains(newDevModel))
                        {
                            // With FrontDeviceIndexOfIntervalShape at 2, the node lands at index
                            // 3, just after the recorded device; if NeedToResetProperty is false,
                            // the index is kept and later adds also go to index 3, ahead of
                            // earlier ones.
                            if (FrontDeviceIndexOfIntervalShape != null)
                            {
                                NetworkDevices.Insert((int)FrontDeviceIndexOfIntervalShape + 1, newDevModel);
                                if (NeedToResetProperty)
                                {
                                    FrontDeviceIndexOfIntervalShape = null;
                                    HasRecordIntervalShapeIndex = false;
                                }
                            }
                            else
                            {
                                NetworkDevices.Add(newDevModel);
                            }
                        }
                    }

                    // The tree listener is told about the node whether it was inserted, displayed
                    // or already present.
                    UpdateUnconnectedEDSTreeNodeEvent?.Invoke(newDevModel, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged under the CANopen tag and reported as false instead of
                // propagating.
                NWMessageLog.WriteToFileLog("SetEDSDeviceNameAndAddIntoTopology[CANopen Case]", ex);
                return false;
            }
        }


        #region Scan From CoE master side
        /// <summary>
        /// A portId of -1 (the default) makes the update use the node's first port entry.
        /// </summary>
        public void SetScannedInfoToNewDevModel(AddScannedDevModel addScannedDevModel, ref NetworkNodeInfo newDevModel, int portId=-1)
        {
            var serialNumber = addScannedDevModel.ScannedSerialNum;
            newDevModel.SerialNumber = serialNumber;
            var productType = newDevModel.DeviceDescription?.Product?.ProdType;
            int eipPortId = -1;
            // The mapping applies only to EtherNetIP couplers; for them, scanned ports 3 and 6
            // become ports 1 and 2, and any other value leaves -1.
            if (portId != -1 && addScannedDevModel?.AddDeviceInfo?.ProdCate ==
                    EnumHelper.GetDescription(ProdCate.CPL) && addScannedDevModel.FieldbusType ==
                    FieldbusType.EtherNetIP)
            {
                switch (portId)
                {
                    case 3:  //IOM-I01 上port 1
                        eipPortId = 1;
                        break;
                    case 6:  //IOM-I01 下port 2
                        eipPortId = 2;
                        break;
                }
            }
            // A matching key is used when present, otherwise the first entry; for example, portId
            // 6 on an EtherNetIP coupler picks key 2. An empty dictionary gives a null Value, and
            // the whole update is skipped.
            var networkInfoCollection = newDevModel.NetworkInfoCollectionDict.ContainsKey(eipPortId) ? newDevModel.NetworkInfoCollectionDict.FirstOrDefault(p => p.Key == eipPortId) : newDevModel.NetworkInfoCollectionDict.FirstOrDefault();
            if (networkInfoCollection.Value != null)
            {
                // The RTU branch stores the scanned address in the parameter settings, passing the
                // port key as text.
                if (networkInfoCollection.Value.Any(p => p.FieldbusType == FieldbusType.RTU))
                {
                    var isCoupler = newDevModel.ProductClass == ProductClassCode.Coupler;
                    var flag = UpdateNetworkInfoToParaSetting(newDevModel, $"{networkInfoCollection.Key}",
                        addScannedDevModel.ScannedAddress, null, isCoupler);
                    // The follow-up runs only when the settings update succeeded: a node that
                    // currently counts as RTU gets the IP on its port row, otherwise every entry
                    // in the collection gets the address as StationInfo.
                    if (flag)
                    {
                        if (NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(newDevModel))
                        {
                            var portRowModel = GetPortRowModel(newDevModel.DeviceId, $"{networkInfoCollection.Key}",
                                FieldbusType.EtherNetIP);
                            if (portRowModel != null)
                            {
                                portRowModel.IPAddress = addScannedDevModel.ScannedAddress;
                            }
                        }
                        else
                        {
                            networkInfoCollection.Value.ToList().ForEach(item =>
                            {
                                item.StationInfo = addScannedDevModel.ScannedAddress;
                            });
                        }
                    }
                    // A coupler that reported a station number also has port 1 updated with it,
                    // this time passed with the coupler flag false.
                    if (isCoupler && !string.IsNullOrWhiteSpace(addScannedDevModel.ScannedStationNumber))
                    {
                        var asciiPortInfo = newDevModel.NetworkInfoCollectionDict.FirstOrDefault(p => p.Key == 1);
                        UpdateNetworkInfoToParaSetting(newDevModel, $"{asciiPortInfo.Key}",
                            addScannedDevModel.ScannedStationNumber, null, false);
                    }
                }
                // This check is separate from the RTU one, so a collection holding both types goes
                // through both branches.
                if (networkInfoCollection.Value.Any(p => p.FieldbusType == FieldbusType.ModbusTcp))
                {
                    foreach (var item in networkInfoCollection.Value)
                    {
                        if (item != null)
                        {
                            item.StationInfo = addScannedDevModel.ScannedAddress;
                            // The port's UI element is addressed as DeviceId, SLASH, then the port
                            // key.
                            UpdatePortUIInNetworkTopology(
                                $"{newDevModel.DeviceId}{SLASH}{networkInfoCollection.Key}",
                                addScannedDevModel.ScannedAddress, item.FieldbusType);
                        }
                    }
                    // Master models also bring their Modbus and CANopen station settings in line
                    // with the new address.
                    if (newDevModel.ProductClass == ProductClassCode.MasterModel)
                    {
                        SyncModbusAndCANopenProtocolStation(newDevModel);
                    }
                    // The indexer throws if the node has no mapped device, and nothing here
                    // catches it, so the exception reaches the caller.
                    var device = NetworkModelMappedIDeviceDic[newDevModel];
                    var networkParameterItem = NetworkParameterItemHelper.GetNWNeedParameter(device, networkInfoCollection.Key.ToString());
                    // Writing the buffer value makes the parameter view show the scanned IP as its
                    // pending station address.
                    networkParameterItem.StationIP.BufferValueText = addScannedDevModel.ScannedAddress;
                    UpdateNetworkDeviceTableRowDatas(newDevModel);
                    // The CANopen network infos are refreshed only when the node has a CANopen
                    // config.
                    newDevModel.FieldbusConfigInfoModel?.CANopenConfigInfos?.UpdateCanOpenNetworkInfos(newDevModel.DeviceId, addScannedDevModel.ScannedAddress, CANopenNetworkInfos);
                }
            }
        }
        #endregion

        /// <summary>
        /// Check And Create Extra Default Lines
        /// </summary>
        public void CheckAndCreateExtraDefaultLines(int dataExCounts)
        {
            // Extra lines are created only in the first pass after a file load; at other times the
            // call does nothing.
            if (FirstOpenAfterLoadedFile)
            {
                var QtyOfDeltaColorLines = NetworkLines.Count(line =>
                    line.FieldbusColor == NetworkDataAPI.GetDefaultNetworkLineColor());
                if (QtyOfDeltaColorLines <= dataExCounts)
                {
                    // With dataExCounts 3 and one default-colored line, the loop runs three times,
                    // giving dataExCounts plus one such lines; if there are already more than
                    // dataExCounts, none are added.
                    for (int i = 1; i <= dataExCounts - QtyOfDeltaColorLines + 1; i++)
                    {
                        // Each line's number is read from defaultLines.Count at creation, so the
                        // numbers run on from the current count.
                        this.CreateNewDefaultLine(this.defaultLines.Count + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Find NIO NetwworkNodeInfos From Upload NIO Model
        /// </summary>
        /// <param name="cpuMasterDevId"></param>
        /// <param name="masterPairKey"></param>
        /// <param name="masterModel"></param>
        /// <param name="masterConnInfo"></param>
        /// <returns></returns>
        public bool Find_NIO_NetwworkNodeInfosFromUploadModel(string cpuMasterDevId, UploadKeyModel masterPairKey,
            out NetworkNodeInfo masterModel, out IConnectionInfo masterConnInfo, out string NIOmasterDevId)
        {
            // Result is never changed, so true is returned only on the success path; every other
            // exit returns false directly.
            bool result = true;
            masterModel = null;
            masterConnInfo = null;
            NIOmasterDevId = string.Empty;
            // If no project device has this id, topologyDevice is null and the next line throws
            // out of the method.
            var topologyDevice = this.ProjectDevices.FirstOrDefault(item => item.ID.ToString() == cpuMasterDevId);
            // Only devices with an HWCONFIG function node are searched; any other device gives
            // false with empty out values.
            if (topologyDevice.FunctionNode.ContainsKey("HWCONFIG"))
            {
                var masterVirtualRack = NetworkDevices
                    .FirstOrDefault(item => item.DeviceId == cpuMasterDevId)
                    ?.VirtualRack;
                // First choice is a real ASSCM module whose Index equals the uploaded slot number.
                var NIOmodule = masterVirtualRack?.ModuleLists?.FirstOrDefault(item =>
                    item != null && !item.IsDummyModule && item.IsASSCMModule
                    && item.Index == masterPairKey.SlotNo);
                if (NIOmodule == null)
                {
                    // Fallback modules are DVPEN02SL ones matched by the slot index from
                    // GetModuleLocation instead of Index; the first match wins, and a missing rack
                    // or module list gives an empty sequence.
                    var candidateModules = masterVirtualRack?.ModuleLists?.Where(item =>
                        item != null && !item.IsDummyModule && item.IsDVPEN02SLModule)
                        ?? Enumerable.Empty<IControllerModuleBase>();
                    foreach (var module in candidateModules)
                    {
                        module.GetModuleLocation(out int masterIndex, out int slotIndex);
                        if (slotIndex == masterPairKey.SlotNo)
                        {
                            NIOmodule = module;
                            break;
                        }
                    }
                }
                if (NIOmodule != null)
                {
                    // The master node is the one wrapping the found module, and its connection is
                    // chosen by MasterPortId, so masterConnInfo is null when no port matches.
                    masterModel = NetworkDevices.FirstOrDefault(x => x.ControllerModule?.ID == NIOmodule.ID);
                    masterConnInfo = masterModel.ConnectionStatus.Connections.FirstOrDefault(conn =>
                        conn.PortID == masterPairKey.MasterPortId);
                    NIOmasterDevId = masterModel.DeviceId;
                }
                else
                {
                    // When no module is found, the out values stay null or empty and false is
                    // returned after logging.
                    LogService.Error(
                        $"Method: {MethodBase.GetCurrentMethod().Name}, Unexpected entry point: NIO module not found!");
                    return false;
                }

                return result;
            }

            return false;
        }
    }
}
