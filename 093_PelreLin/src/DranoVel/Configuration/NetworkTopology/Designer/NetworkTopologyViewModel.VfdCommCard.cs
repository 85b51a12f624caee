/*
 * Brings a network device's slot-0 communication card entry in line with a newly assigned VFD card
 * module, then rebuilds the diagram ports, network tables and parameter subscriptions that depend
 * on that card. The method finds the device by id and stores the card on it, then takes one of
 * three paths. A dummy module removes the slot-0 entry and its CPU port. A firmware-only change
 * re-raises the data exchange events for the existing connection. A new, renamed or reloaded card
 * resets the card's network info to defaults, checks for external description files, registers the
 * info under a port id and subscribes fieldbus-specific parameters. Shared view-model state is
 * read and changed throughout, notably NetworkDevices, Items, NetworkLines,
 * NetworkModelMappedIDeviceDic and the FirstOpenAfterLoadedFile and copyPasteProcess flags.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter
    {
        /// <summary>
        /// An unknown deviceId returns with nothing changed. vfdCard is dereferenced with no null
        /// check, so callers must pass a module; a dummy module stands for "no card". Only the
        /// slot-0 entry of NetworkFunctionCardInfoList is ever added, changed or removed here.
        /// </summary>
        private void DoCheckAndUpdateVFDCommCard(string deviceId, CommonModel.Hardware.IHWModuleBase vfdCard)
        {
            // If several devices share the id, the first match is used.
            var curVfd = this.NetworkDevices.FirstOrDefault(dev => dev.DeviceId == deviceId);
            if (curVfd is null)
                return;

            // The card is stored before the dummy check, so even a dummy module ends up assigned
            // to the device.
            curVfd.VfdCard = vfdCard;
            // The diagram container whose Uid equals the device id; it can be null, and the
            // port-shape updates below only run when it is found.
            var curVfdIdentifier = this.Items.OfType<DiagramContainer>().FirstOrDefault(item => item.Uid == curVfd.DeviceId);
            // A dummy module drops the slot-0 entry and its port on the CPU container, then
            // returns before any network info is touched.
            if (vfdCard.IsDummyModule)
            {
                var removeUnCheckedFunctionCard = curVfd.NetworkFunctionCardInfoList.FirstOrDefault(info => info.SlotId == 0);
                if (removeUnCheckedFunctionCard is not null)
                {
                    curVfd.NetworkFunctionCardInfoList.Remove(removeUnCheckedFunctionCard);
                    DeleteFunctionCardPortOfCPU(curVfd, curVfdIdentifier, removeUnCheckedFunctionCard);
                }
                return;
            }

            // The comparison below sets at most one flag. networkInfoIsSame is set when name and
            // firmware both match. needToUpdateNetwork is set when the name matches but the
            // firmware differs, e.g. stored X at firmware 1 and new card X at firmware 2. Neither
            // is set when the entry is new or the name changed.
            bool networkInfoIsSame = false, needToUpdateNetwork = false;
            var curNwFcInfo = curVfd.NetworkFunctionCardInfoList.FirstOrDefault(info => info.SlotId == 0);

            // A new slot-0 entry gets name and firmware but no PortId; curNwFcInfo stays null here
            // and is looked up again at the port-id step, where a port id is assigned because
            // networkInfoIsSame is still false.
            if (curNwFcInfo is null)
                curVfd.NetworkFunctionCardInfoList.Add(new NetworkFunctionCardInfo()
                {
                    SlotId = 0,
                    FunctionCardName = vfdCard.ModuleName,
                    FirmwareVersion = vfdCard.DDF.CurrentVersion
                });
            else if (vfdCard.ModuleName != curNwFcInfo.FunctionCardName || vfdCard.DDF.CurrentVersion != curNwFcInfo.FirmwareVersion)
            {
                // Firmware is copied in both sub-cases; only a name change also removes the old
                // port.
                curNwFcInfo.FirmwareVersion = vfdCard.DDF.CurrentVersion;
                if (vfdCard.ModuleName == curNwFcInfo.FunctionCardName)
                    needToUpdateNetwork = true;
                else
                {
                    // The renamed entry is kept and re-populated further down, but its old port is
                    // removed from the CPU container first.
                    curNwFcInfo.FunctionCardName = vfdCard.ModuleName;
                    DeleteFunctionCardPortOfCPU(curVfd, curVfdIdentifier, curNwFcInfo);
                }
            }
            else
                networkInfoIsSame = true;

            // Firmware-only path: network info is not reset to defaults. Only the connection on
            // the card's port is refreshed, plus the EtherNet/IP table when that is the fieldbus.
            if (needToUpdateNetwork)
            {
                if (curVfd.ConnectionStatus.Connections.Count > 0)
                {
                    // The connection is matched by PortID equal to the slot-0 entry's stored
                    // PortId; with no match, nothing is refreshed.
                    var curConnInfo = curVfd.ConnectionStatus.Connections.FirstOrDefault(connInfo => connInfo.PortID == curNwFcInfo.PortId);
                    if (curConnInfo is not null)
                    {
                        var curNwLine = this.NetworkLines.FirstOrDefault(line => line.NetworkLineID == curConnInfo.ID);
                        // Delete is raised before add so the data exchange for this connection is
                        // rebuilt rather than duplicated; both handlers receive the line found by
                        // the connection's ID, which may be null.
                        SyncDeleteDataExchangeEvent?.Invoke(curConnInfo, curVfd, curNwLine, CANopenNetworkInfos);
                        SyncAddDataExchangeEvent?.Invoke(curConnInfo, curVfd, curNwLine, CANopenNetworkInfos);
                        // If the handlers left no connection on this port, the original connection
                        // object is put back so the link survives the refresh.
                        if (!curVfd.ConnectionStatus.Connections.Any(connInfo => connInfo.PortID == curNwFcInfo.PortId))
                            curVfd.ConnectionStatus.Connections.Add(curConnInfo);
                    }
                }

                // Only the first entry of the card's dictionary is read, and the last info in its
                // list decides the fieldbus type.
                var vfdNwInfoKeyAndVal = vfdCard.NetworkInfoManager.NetworkInfoCollectionDict.FirstOrDefault();

                // eip 同步更新 network table
                if (vfdNwInfoKeyAndVal.Value.LastOrDefault().FieldbusType == FieldbusType.EtherNetIP)
                {
                    // Rows for EtherNet/IP devices are rebuilt so the table shows the new
                    // firmware's data.
                    this.UpdateNetworkDeviceEIPTableRowDatas(curVfd);
                }
            }
            else
            {
                // Reached for a new or renamed card, and for an unchanged card unless this is the
                // first open after loading a file; in that first-open case with an unchanged card,
                // all reinitialization below is skipped.
                if (!networkInfoIsSame || !this.FirstOpenAfterLoadedFile)
                {
                    // An empty dictionary on the card means no network info to apply, so the
                    // device keeps only its slot-0 entry.
                    if (vfdCard.NetworkInfoManager.NetworkInfoCollectionDict.Count > 0)
                    {
                        // Defaults are restored before the first pair is read, so filteredPair
                        // carries the card's default values, not earlier edits.
                        vfdCard.NetworkInfoManager.ResetNetworkInfoToDefault();
                        var filteredPair = vfdCard.NetworkInfoManager.NetworkInfoCollectionDict.FirstOrDefault();
                        // check EDS file exists.

                        if (Enum.GetNames(typeof(ExtFileProtocolType)).Contains(filteredPair.Value.LastOrDefault().FieldbusType.ToString()))
                        {
                            // get eds file name list
                            List<string> edsNameList = NetworkDataAPI.GetEdsNameByDdf(vfdCard.DDF as DeviceDescription, filteredPair.Value.LastOrDefault().FieldbusType, curVfd.DeviceDescription as DeviceDescription, false);

                            // 判斷 Network Module 中是否為遺失 EDS EdsName
                            if (curVfd.EDSNetworkNodeInfo != null && NetworkDataAPI.GetEdsNameByDdf(vfdCard.DDF as DeviceDescription, filteredPair.Value.LastOrDefault().FieldbusType, null, false).FirstOrDefault(o => o == curVfd.EDSNetworkNodeInfo.EdsName) == null)
                            {
                                // Existing EDS node info is dropped when its EdsName is not among
                                // the names this card offers; that lookup passes null for the
                                // device description, unlike the list above.
                                curVfd.EDSNetworkNodeInfo = null;
                            }

                            // With no EDS names, or any blank name, every function card entry is
                            // cleared (not only slot 0), an error naming product type and fieldbus
                            // is logged, and the method returns before ports or parameters are
                            // set; VfdCard stays assigned.
                            if (edsNameList.Count <= 0 || edsNameList.Any(name => String.IsNullOrWhiteSpace(name)))
                            {
                                curVfd.NetworkFunctionCardInfoList.Clear();

                                // The error goes to the error list with the topology caption as
                                // source and the device name as location.
                                this.fileFormatRepositoy.ShowMessageInErrorListLayout(
                                    ErrorListItemType.Error, string.Format("{0} - {1} {2}", curVfd.ProductType, filteredPair.Value.LastOrDefault().FieldbusType, UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_LACK_DEVICE_EDS_FILE")),
                                    UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), curVfd.DeviceName);

                                return;
                            }
                        }

                        // 要在更新 VFD/EIP CommCard 以後進行參數更新
                        /////////////////////Set CommCard to ParameterSetting/Subscribe///////////////////
                        var device = NetworkModelMappedIDeviceDic[curVfd];
                        // The dictionary lookup above needs curVfd as a key, since the indexer
                        // throws otherwise. extensionParams is null when the device or its
                        // ParameterSetting node is missing, and is still passed to every
                        // SubscribeParaByAddress call.
                        var extensionParams = device?.FunctionNode["ParameterSetting"] as IParametersUnit;
                        // 這個行為只在獲取新的 NetworkInfo 被加入時觸發（例如 碰到 DefaultDevice 啟動被更新的情況）
                        if (!curVfd.NetworkInfoCollectionDict.ContainsValue(filteredPair.Value))
                        {
                            // Port used for the diagram shape, IP or station write-back and every
                            // parameter subscription below.
                            int currentPortId;
                            if (!networkInfoIsSame)
                            {
                                // A new or renamed card gets a fresh non-repeating port id for
                                // slot 0, stored both on the entry and as the dictionary key for
                                // the default info.
                                curNwFcInfo = curVfd.NetworkFunctionCardInfoList.FirstOrDefault(info => info.SlotId == 0);
                                var portId = NetworkDataAPI.GetVfdFunctionCardNonRepeatingPortId(curVfd, curNwFcInfo.SlotId);
                                curNwFcInfo.PortId = portId;
                                curVfd.NetworkInfoCollectionDict.Add(portId, filteredPair.Value);
                                currentPortId = portId;
                            }
                            else
                            {
                                // An unchanged card reuses its stored PortId; the IP path below
                                // then indexes NetworkInfoCollectionDict with it, so an entry
                                // under that key must already exist.
                                curNwFcInfo = curVfd.NetworkFunctionCardInfoList.FirstOrDefault(info => info.SlotId == 0);
                                currentPortId = curNwFcInfo.PortId;
                            }

                            // Redraws the card's port in the CPU container from the pair stored
                            // under currentPortId.
                            if (curVfdIdentifier is not null)
                                UpdatePortsInCPUContainers(curVfd, curVfdIdentifier, curVfd.NetworkInfoCollectionDict.FirstOrDefault(pair => pair.Key == currentPortId), true);

                            // DeltaI and EtherNet/IP share the IP-based path; CANopen takes the
                            // station-id path below.
                            if (filteredPair.Value.LastOrDefault().FieldbusType == FieldbusType.DeltaI || filteredPair.Value.LastOrDefault().FieldbusType == FieldbusType.EtherNetIP)
                            {
                                // For an unchanged card whose port list lacks this fieldbus type,
                                // the default info is appended to that list rather than replacing
                                // it.
                                if (networkInfoIsSame
                                    && !curVfd.NetworkInfoCollectionDict[currentPortId].Any(nwInfo => nwInfo.FieldbusType == filteredPair.Value.LastOrDefault().FieldbusType))
                                {
                                    // Only the first info on the port is changed: it takes the
                                    // card's default IP.
                                    curVfd.NetworkInfoCollectionDict[currentPortId].FirstOrDefault().DefaultIPAddress = filteredPair.Value.LastOrDefault().DefaultIPAddress;
                                    // update tootip with IP
                                    filteredPair.Value.LastOrDefault().IPAddress = curVfd.NetworkInfoCollectionDict[currentPortId].FirstOrDefault().IPAddress;
                                    // The appended entry already carries the port's current IP
                                    // from the line above, so its tooltip shows the address in
                                    // use.
                                    curVfd.NetworkInfoCollectionDict[currentPortId].Add(filteredPair.Value.LastOrDefault());
                                }

                                // Skipped during copy-paste; otherwise on first open duplicates
                                // are resolved before the address is written to the parameters.
                                if (FirstOpenAfterLoadedFile && !copyPasteProcess)    // 第一次開啟檔案，需要立即更新 port IP address
                                {
                                    CheckAndGetNonDuplicateNetworkInfo(ref curVfd, currentPortId);

                                    if (curVfdIdentifier is not null)
                                    {
                                        // The address comes from the first DeltaI info on the
                                        // device, read after duplicates were resolved.
                                        var networkInfo = NetworkDataAPI.GetNetworkInfoList(curVfd, FieldbusType.DeltaI).FirstOrDefault().networkInfo;
                                        // Port shapes are found by a Uid containing device id,
                                        // SLASH and port id.
                                        var PortShape = curVfdIdentifier.Items.OfType<DiagramShape>().FirstOrDefault(shape => shape.Uid.Contains($"{curVfd.DeviceId}{this.SLASH}{currentPortId}"));
                                        if (UpdateNetworkInfoToParaSetting(curVfd, currentPortId.ToString(), networkInfo.IPAddress, enableCurSchemeName: true))
                                        {
                                            PortShape.Content = networkInfo.IPAddress.Split('.').LastOrDefault();
                                            this.UpdatePortShapeFontSize(PortShape);
                                        }
                                    }
                                }

                                // Runs after the port and network info are registered, matching
                                // the ordering note above.
                                VFDCommCardParameterItemHelper.SetCommCardSetParameter(device, true);  // 設定 Extension Card ParameterSettings

                                if (filteredPair.Value.LastOrDefault().FieldbusType == FieldbusType.EtherNetIP)
                                {
                                    // EtherNet/IP devices also get their network table rows
                                    // rebuilt for that fieldbus.
                                    UpdateNetworkDeviceTableRowDatas(curVfd, FieldbusType.EtherNetIP);
                                }

                                // VP3000 and AFE3000 drives have their own twelve parameter
                                // addresses, and every other drive uses the generic twelve; each
                                // subscription is keyed by device id and the current port.
                                if (NetworkParameterItemHelper.IsVfdVP3000(curVfd))
                                {
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar1VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar2VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar3VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar4VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar5VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar6VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar7VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar8VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar9VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar10VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar11VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar12VP3000, curVfd.DeviceId, currentPortId);
                                }
                                else if (NetworkParameterItemHelper.IsVfdAFE3000(curVfd))
                                {
                                    // Same twelve-address pattern as the VP3000 branch, using the
                                    // AFE3000 address set.
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar1AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar2AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar3AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar4AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar5AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar6AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar7AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar8AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar9AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar10AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar11AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar12AFE3000, curVfd.DeviceId, currentPortId);
                                }
                                else
                                {
                                    // Fallback set for drives that are neither VP3000 nor AFE3000.
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar1, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar2, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar3, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar4, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar5, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar6, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar7, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar8, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar9, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar10, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar11, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.NwPar12, curVfd.DeviceId, currentPortId);
                                }
                            }
                            else if (filteredPair.Value.LastOrDefault().FieldbusType == FieldbusType.CANopen)    // 訂閱相關參數（統一放外面只訂閱時流失參考（因為訂閱要寫在 SubscribeParaByAddress 內時，驗證過不會當機，但 Unit Test 時無法確認 device 是否有值））
                            {
                                // CANopen path: the CANopen infos are initialised with the
                                // first-open flag before the table rows are built and two
                                // parameters are subscribed.
                                InitCANopenNetworkInfos(curVfd, FirstOpenAfterLoadedFile);
                                UpdateNetworkDeviceTableRowDatas(curVfd, FieldbusType.CANopen);

                                if (NetworkParameterItemHelper.IsVfdVP3000(curVfd))
                                {
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.CANopenNwPar1VP3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.CANopenNwPar2VP3000, curVfd.DeviceId, currentPortId);
                                }
                                else if (NetworkParameterItemHelper.IsVfdAFE3000(curVfd))
                                {
                                    // AFE3000 drives subscribe the second address before the
                                    // first; the other families subscribe in numeric order.
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.CANopenNwPar2AFE3000, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.CANopenNwPar1AFE3000, curVfd.DeviceId, currentPortId);
                                }
                                else
                                {
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.CANopenNwPar1, curVfd.DeviceId, currentPortId);
                                    this.SubscribeParaByAddress(extensionParams, NwRelatedParasAddress.CANopenNwPar2, curVfd.DeviceId, currentPortId);
                                }

                                if (curVfdIdentifier is not null)
                                {
                                    var networkInfo = NetworkDataAPI.GetNetworkInfoList(curVfd, FieldbusType.CANopen).FirstOrDefault().networkInfo;
                                    // The station id is initialised before it is written to the
                                    // parameters and shown on the port shape.
                                    this.InitialCANopenStationIdWhenVFDCommCardUpdated(curVfd, networkInfo);
                                    var PortShape = curVfdIdentifier.Items.OfType<DiagramShape>().FirstOrDefault(shape => shape.Uid.Contains($"{curVfd.DeviceId}{this.SLASH}{currentPortId}"));
                                    // The shape shows the full station info, and only when the
                                    // parameter write reports success.
                                    if (UpdateNetworkInfoToParaSetting(curVfd, currentPortId.ToString(), networkInfo.StationInfo))
                                    {
                                        PortShape.Content = networkInfo.StationInfo;
                                        this.UpdatePortShapeFontSize(PortShape);
                                    }

                                    // The lookup needs a table view for this device id; the
                                    // as-cast yields null if the DataContext is another type.
                                    var tableViewModel = this.NetworkTableViewModel.DeviceMultiTableViewDict[curVfd.DeviceId].DataContext as DeviceMultiTableViewModel;
                                    if (tableViewModel.CANMultiTableVM?.SlavePropertyVM is not null)
                                    {
                                        // Removing before adding keeps exactly one handler
                                        // attached when this method runs again for the same
                                        // device.
                                        tableViewModel.CANMultiTableVM.SlavePropertyVM.PropertyChanged -= SlavePropertyVM_PropertyChanged;
                                        tableViewModel.CANMultiTableVM.SlavePropertyVM.PropertyChanged += SlavePropertyVM_PropertyChanged;
                                    }
                                }
                            }
                        }
                        // Runs on every path that passes the EDS check, whether or not new network
                        // info was added above.
                        UpdateNetworkDeviceTableRowDatas(curVfd);

                        // 於第一次開啟檔案時，將檔案建構期間 VFD Internal Fieldbus 進行更新
                        if (FirstOpenAfterLoadedFile)
                        {
                            // On first open after loading, the mapped device's internal fieldbus
                            // info is pushed onto the network once the card is set up.
                            DoUpdateDeviceNWInfoOnNetwork(NetworkModelMappedIDeviceDic[curVfd], curVfd);
                        }
                    }
                }
            }
        }
    }
}
