/*
 * Scans a remote-terminal AS-series node through its communication driver and turns the readings
 * into the project's rack and module model. Scan runs the hardware scan, can upload the
 * controller's own RTU parameters, and can run an IO-Link port scan once the user confirms. It
 * then returns a deferred delegate that clears the modules, rebuilds them from the scan data,
 * restores parameters, compiles the configuration and attaches IO-Link devices. A private
 * strategy, chosen by the main module's configuration type, sets the CPU description-file version,
 * and SetDefaultTagName names connector and IO-Link tags from module location.
 */
namespace SolsaVel.Network.Operator {
    using Define.Enum;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility;
    using SolsaVel.Communication.AsSeries;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.Network.DeviceBase;
    using ProjectFile.V0008;
    using System;
    using System.Windows.Forms;
    using System.Linq;
    using System.Collections.Generic;
    using SolsaVel.Common.Communication.Protocol.AS;
    using SolsaVel.Common.Communication.Protocol.IO_Link;
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Interface.Communication;
    using SolsaVel.Common.Interface.DescriptionFile;

    /// <summary>
    /// Node operator for the RTU form of the AS node; it keeps the base class's behavior and
    /// overrides scanning, scan-structure building and default tag naming.
    /// </summary>
    public class NodeOperatorAsRtu : NodeOperatorAS {
        public NodeOperatorAsRtu(Structure.NodeInfoShell nodeInfo, IMessageBoxService messageBoxService) : base(nodeInfo, messageBoxService) { }
        /// <summary>
        /// Returns failure as soon as a communication step fails. On success the project is still
        /// unchanged, and implementResult holds the work that applies the scan, so the caller
        /// decides whether to commit. setDefaultParameter true skips the RTU parameter upload here
        /// and every parameter import in the delegate, which leaves description-file defaults in
        /// place.
        /// </summary>
        public override MyResult Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter) {
            // Assigned first so that every early failure return leaves the out delegate null.
            implementResult = null;
            short slaveId = (short)ConnectorSetting.SlaveID;
            var mainModuleBase = this.GetMainModuleBase();

            var as300Scan = GetAsStructureScan(mainModuleBase);
            // Scanning needs this concrete driver type; any other business-logic object gives an
            // internal error failure.
            var asSeries = this.GetAsSeriesBusinessLogic() as SolsaVel.Communication.AsSeries.As00ScmFEN02;
            if (asSeries == null) {
                return MyResult.Failure("Internal error");
            }
            // asSeriesScanInfo is filled by this call and captured by the delegate below, so the
            // later steps work on this same object.
            bool result = asSeries.Scan(slaveId, as300Scan, progressNotify, out var asSeriesScanInfo, isTaskCanceled, compareControllerFwAndDdfVersion);
            if (result == false) {
                return MyResult.Failure(asSeries.LastErrorMessage);
            }
            if (setDefaultParameter == false) {
                var hardwareConfigInfo = GetMainModuleBase().FieldBus.HardwareConfiguration;
                // Picks the three RTU parameter groups by name. Fewer than three matches, for
                // example a description file without the advanced Ethernet group, aborts the scan.
                List<IParamRW> ddfParamRwList = hardwareConfigInfo.DdfInfo.UserDefine.PLC.ParamRWList.Where(
                    x => x.Name == "RTU_Setting"
                    || x.Name == "RTU_Ethernet_Basic"
                    || x.Name == "RTU_Ethernet_Advance").ToList();
                if (ddfParamRwList == null || ddfParamRwList.Count < 3)
                    return MyResult.Failure(asSeries.LastErrorMessage);

                // Separate container for the upload; only its CpuSlotInfo is copied into the scan
                // result afterwards.
                AsSeriesInfo asSeriesUploadInfo = new AsSeriesInfo();
                var asStructureUpload = new AsStructureUpload(
                hardwareConfigInfo.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                hardwareConfigInfo.ProductInfo.Name,
                hardwareConfigInfo.CurrentDdfVersion,
                string.Empty,
                (int)HypervisorType.Default,
                null,
                null,
                ddfParamRwList,
                null,
                hardwareConfigInfo.ParameterBehavior.DdfParameterValueList);
                bool uploadAsEipRtuScmParametersResult = asSeries.UploadAsEipRtuScmParameters((short)HypervisorType.Default, asStructureUpload, asSeriesUploadInfo, isTaskCanceled);
                if (uploadAsEipRtuScmParametersResult == false) {
                    return MyResult.Failure(asSeries.LastErrorMessage);
                }
                // Replaces the scan's CPU slot info with the uploaded one, whose ParameterInfoList
                // SetAsRtuScmParameterFrom later writes back into the project.
                asSeriesScanInfo.CpuSlotInfo = asSeriesUploadInfo.CpuSlotInfo;
            }

            // 取得可實作的 IO-Link scan result
            List<ScanMasterInfo> iolinkMasterList = new List<ScanMasterInfo>();
            // Builds one IO-Link master entry for each scanned slot whose module code the
            // description files mark as IO-Link capable. Each entry gets one empty port entry per
            // sensor the file reports, numbered from zero, so a module reporting 4 sensors yields
            // ports 0 to 3.
            foreach (var rackInfo in asSeriesScanInfo.RackInfoList) {
                foreach (var slotInfo in rackInfo.SlotInfoList) {
                    // Module id as four uppercase hex digits, the key format used by the
                    // description-file lookups; for example 26 gives 001A.
                    var moduleCode = slotInfo.AsSlotConfigData.ModuleId.ToString("X4");
                    if (DiaReader.IsSupportIOLinkFromFile(moduleCode)) {
                        byte portCount = (byte)DiaReader.GetIOLinkSensorCountFromFile(moduleCode);
                        ScanMasterInfo scanMasterInfo = new ScanMasterInfo(rackInfo.BID, slotInfo.SID, slaveId, portCount);
                        for (int i = 0; i < portCount; i++) {
                            ScanPortInfo scanPortInfo = new ScanPortInfo((byte)i);
                            scanMasterInfo.ScanPortInfoList.Add(scanPortInfo);
                        }
                        iolinkMasterList.Add(scanMasterInfo);
                    }
                }
            }
            bool isNeedToImplementIoLink = false;
            // The IO-Link scan runs only when at least one master was found and the user answers
            // Yes. Answering No still lets the rack scan be applied, just without IO-Link devices.
            if (iolinkMasterList.Any() && MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.IOLinkScanConfirm, Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
                // Passed by reference, so the driver can fill or replace the entries that the
                // delegate later reads.
                var executeIOLinkScanResult = asSeries.IOLinkScan(ref iolinkMasterList, progressNotify, isTaskCanceled);
                if (executeIOLinkScanResult.Result == false) {
                    result = false;
                    return MyResult.Failure(executeIOLinkScanResult.ErrorMessage);
                }
                else {
                    isNeedToImplementIoLink = true;
                }
            }
            // Deferred application of the scan. It captures result, the scan info, the IO-Link
            // list and setDefaultParameter from this call. On the first failure it logs the error,
            // clears all modules again with ClearAllModule(true) and returns false.
            implementResult = () => {
                if (!result) {
                    return true;
                }
                // Existing modules are removed first, so AddModuleToTail appends the scanned
                // modules in scan order.
                this.ClearAllModule(false);

                // The strategy is picked from the main module's hardware configuration type; only
                // the As00ScmFEN02 configuration has one.
                var strategy = ScanResultImplementStrategy.GetStrategy(mainModuleBase);
                strategy.SetCpuDdfVersion(mainModuleBase, asSeriesScanInfo);

                //資料導入和寫參數
                bool setDefaultParamSucc = true;
                // Racks whose BID matches no rack in the project are skipped, and null slots or
                // slots with module id 0 add nothing.
                for (int i = 0; i < asSeriesScanInfo.RackInfoList.Count; i++) {
                    //AS模組的index
                    int slotIndex = 0;
                    var rackId = this.GetRackIdByBid(asSeriesScanInfo.RackInfoList[i].BID);
                    if (rackId == default(Guid)) {
                        continue;
                    }
                    if (asSeriesScanInfo.RackInfoList[i].SlotInfoList.Any()) {
                        for (int j = 0; j < asSeriesScanInfo.RackInfoList[i].SlotInfoList.Count; j++) {
                            var slotInfo = asSeriesScanInfo.RackInfoList[i].SlotInfoList[j];
                            if (slotInfo == null || slotInfo.AsSlotConfigData.ModuleId == 0) {
                                continue;
                            }
                            var asValue = slotInfo.AsSlotConfigData.ModuleId;
                            // The slot firmware version, taken from the last three bytes of the
                            // slot's version data and converted to description-file version form.
                            var ddfVersion = DataConvert.GetDdfVersionFromLast3Bytes(slotInfo.AsSlotConfigData.Version);
                            var machineCode = asValue.ToString("X4");
                            slotIndex = DiaReader.GetDiaDeviceIdByMachineCode(machineCode, "AS");
                            var addModuleResult = this.AddModuleToTail(rackId, slotIndex, true);
                            if (!addModuleResult.Result) {
                                this.ClearAllModule(true);
                                Log.Write(Level.Error, addModuleResult.ErrorMessage);
                                return false;
                            }
                            // Unknown devices are still added; a warning naming the rack, the slot
                            // id and the machine code is logged.
                            if (DiaReader.IsDdfUnknownDevice(slotIndex)) {
                                Log.Write(Level.Warning, string.Format(Language.Message.UnknownDeviceInfo, this.GetRackName(rackId), slotInfo.SID, machineCode));
                            }

                            ModuleBase moduleBase = GetModuleBase(rackId, addModuleResult.ReturnValue);
                            // The module first switches to the closest available description-file
                            // version for its firmware. If that version is newer than the
                            // firmware, a warning is attached and parameters are not imported for
                            // that module.
                            moduleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(ddfVersion);
                            bool ddfResult = IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(moduleBase, ddfVersion);
                            if (!ddfResult) {
                                this.GetModuleLocation(moduleBase, out _, out int slot);
                                SetModuleDdfVersionWarningText(this.GetRackName(rackId), slot.ToString(), moduleBase, ddfVersion);
                            }

                            //參數導入
                            if (slotInfo.ConfigData.Any() && setDefaultParameter == false) {
                                if (!ddfResult) {
                                    this.GetModuleLocation(moduleBase, out _, out int slot);
                                    ShowModuleParameterNotScannedWarning(this.GetRackName(rackId), slot.ToString(), moduleBase, ddfVersion);
                                }
                                else {
                                    var setModuleParamResult = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(
                                        CommunicationAction.Scan, slotInfo.ConfigData, setDefaultParamSucc);
                                    if (!setModuleParamResult.Result) {
                                        this.ClearAllModule(true);
                                        Log.Write(Level.Error, setModuleParamResult.ErrorMessage);
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }

                //RTU Scm參數導入
                if (!setDefaultParameter) {
                    // Writes back the CPU parameter blocks that were copied into the scan info
                    // during the upload step.
                    var setRtuParameterResult = this.SetAsRtuScmParameterFrom(asSeriesScanInfo);
                    if (!setRtuParameterResult.Result) {
                        Log.Write(Level.Error, "Cannot restore SCM parameters");
                        return false;
                    }
                }

                // Runs once all modules and parameters are set; the IO-Link step below then looks
                // modules up by BID and SID in the rebuilt layout.
                _nodeInfo.CompileHardwareConfiguration();

                if (isNeedToImplementIoLink) {
                    foreach (var masterInfo in iolinkMasterList) {
                        // The cast is unconditional, so the module at each master's BID and SID
                        // must have a hardware configuration that implements IIoLinkInfo.
                        var masterList = ((IIoLinkInfo)this.GetModuleByLocation(masterInfo.BID, masterInfo.SID).FieldBus.HardwareConfiguration).IoLinkMaster;
                        foreach (var portInfo in masterInfo.ScanPortInfoList) {
                            // Each scanned port becomes a device built by the factory; unknown
                            // devices are still added and then log a warning.
                            IOLinkDeviceBase ioLinkDevice = IOLinkFactory.GetIOLinkDeviceBaseByScanPortInfo(portInfo);
                            masterList.AddIOLinkDevice(ioLinkDevice);

                            if (ioLinkDevice is IOLinkDeviceIsUnknown unKnownDevice) {
                                var rackId = this.GetRackIdByBid(masterInfo.BID);
                                int rackIndex = this.GetRackIndexByRackId(rackId);
                                // Rack index 0 uses the main-port message without a rack number;
                                // every other rack logs its index as well.
                                if (rackIndex == 0) {
                                    Log.Write(Level.Warning, string.Format(Language.Message.MainPortNotMappingIoddFile
                                        , masterInfo.SID, unKnownDevice.PortId, unKnownDevice.ProductId
                                        , unKnownDevice.Version, unKnownDevice.VendorId, unKnownDevice.DeviceId));
                                }
                                else {
                                    Log.Write(Level.Warning, string.Format(Language.Message.RTUPortNotMappingIoddFile
                                        , rackIndex, masterInfo.SID, unKnownDevice.PortId, unKnownDevice.ProductId
                                        , unKnownDevice.Version, unKnownDevice.VendorId, unKnownDevice.DeviceId));
                                }
                            }
                        }
                    }
                }

                return true;
            };
            // OK only means the communication succeeded; the project changes when the caller
            // invokes implementResult.
            return MyResult.OK();
        }

        /// <summary>
        /// Builds the device-data check structure from the given module's module code, product name
        /// and current description-file version. The hypervisor type is the default and the
        /// remaining fields are empty or null.
        /// </summary>
        public override AsStructureGetDeviceDataAndCheck GetAsStructureDeviceDataAndCheck(ModuleBase moduleBase) {
            HardwareConfiguration hardwareConfigurationInfo = moduleBase.FieldBus.HardwareConfiguration;
            return new AsStructureGetDeviceDataAndCheck(
                hardwareConfigurationInfo.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode,
                hardwareConfigurationInfo.ProductInfo.Name,
                hardwareConfigurationInfo.CurrentDdfVersion,
                string.Empty,
                (int)HypervisorType.Default,
                null,
                null);
        }

        /// <summary>
        /// Same fields as the device-data check structure, with no function card box; Scan passes
        /// the main module here. The catch only rethrows, so exceptions from the property chain or
        /// the constructor reach the caller unchanged.
        /// </summary>
        public override AsStructureScan GetAsStructureScan(ModuleBase moduleBase) {
            var hardwareConfigurationInfo = moduleBase.FieldBus.HardwareConfiguration;
            try {
                return new AsStructureScan(
                    hardwareConfigurationInfo.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode,
                    hardwareConfigurationInfo.ProductInfo.Name,
                    hardwareConfigurationInfo.CurrentDdfVersion,
                    string.Empty,
                    (int)HypervisorType.Default,
                    null,
                    null,
                    FunctionCardBoxType.None,
                    null);
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Writes each uploaded CPU parameter block into the main module's configuration, keyed by
        /// its begin address in hex, with its words joined as four-digit hex. For example,
        /// BeginAddr 4096 with data 1 and 255 writes "1000" with "000100FF". It stops at the first
        /// failed write and returns failure, and earlier writes stay applied. An empty list returns
        /// OK.
        /// </summary>
        public MyResult SetAsRtuScmParameterFrom(AsSeriesInfo asSeriesUploadInfo) {
            bool success = true;
            var hardwareConfigInfo = GetMainModuleBase().FieldBus.HardwareConfiguration;
            foreach (var paramInfo in asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList) {
                string value = string.Empty;
                foreach (ushort data in paramInfo.DataList) {
                    value += data.ToString("X4");
                }
                // The main module's configuration must implement IAsCpuParameter for this write to
                // take place.
                success = (hardwareConfigInfo as IAsCpuParameter).SetCpuParameterByAddress(paramInfo.BeginAddr.ToString("X"), value, null);
                if (!success) {
                    break;
                }
            }
            if (!success) {
                return MyResult.Failure("Cannot restore SCM parameters");
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Connector tags join detail module type, the main module's EtherNet/IP user-defined name,
        /// rack index and slot index, so type X, name N, rack 1 and slot 2 give X_N_1_2. IO-Link
        /// tags use the node name instead and append the port id. They are set only for devices
        /// with process data on As04Sil modules. Any other tag type throws; the handled types
        /// return true.
        /// </summary>
        public override bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist) {
            switch (tagType) {
                case TagType.AsConnectorVariable:
                    var nodeName = GetMainModuleBase().FieldBus.EtherNetIp.UserDefineName;
                    foreach (ModuleBase moduleBase in GetAllModuleBaseList()) {
                        GetModuleLocation(moduleBase, out var rackIndex, out var slotIndex);
                        var hardwareConfig = moduleBase.FieldBus.HardwareConfiguration;
                        var tagName = $"{hardwareConfig.ProductInfo.DetailModuleType}_{nodeName}_{rackIndex}_{slotIndex}";
                        hardwareConfig.TagBehavior.SetDefaultName(tagName, skipAlreadyExist, _nodeInfo.AutoCorrectTagName);
                    }
                    break;
                case TagType.IOLinkDeviceValue:
                    foreach (ModuleBase moduleBase in GetAllModuleBaseList()) {
                        var hardwareConfig = moduleBase.FieldBus.HardwareConfiguration;
                        GetModuleLocation(moduleBase, out var rackIndex, out var slotIndex);
                        if (hardwareConfig is As04Sil as04) {
                            foreach (IOLinkDeviceBase ioLinkDeviceBase in as04.IoLinkMaster.DeviceList) {
                                if (ioLinkDeviceBase is IIOLinkDeviceProcessData ioLinkDevice) {
                                    string tagName = $"{hardwareConfig.ProductInfo.DetailModuleType}_{_nodeInfo.Name}_{rackIndex}_{slotIndex}_{ioLinkDeviceBase.PortId}";
                                    ioLinkDevice.SetDefaultName(tagName, skipAlreadyExist, _nodeInfo.AutoCorrectTagName);
                                }
                            }
                        }
                    }
                    break;
                default:
                    throw new NotImplementedException();
            }
            return true;
        }

        /// <summary>
        /// Applies CPU-level scan data in a way that depends on the main module's hardware
        /// configuration type.
        /// </summary>
        private abstract class ScanResultImplementStrategy {
            public static ScanResultImplementStrategy GetStrategy(ModuleBase moduleBase) {
                // Only the As00ScmFEN02 configuration from the device-base namespace gets a
                // strategy; any other type returns null.
                if (moduleBase.FieldBus.HardwareConfiguration is SolsaVel.Network.DeviceBase.As00ScmFEN02) {
                    return new AS300VariantScanResultImplementStrategy();
                }
                else {
                    return null;
                }
            }

            internal abstract void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo);

            internal abstract void SetCpuFunctionCard(NodeOperatorAS op, ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo);
            
            internal abstract void SetCpuRtuParameters(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo);

        }

        /// <summary>
        /// Strategy for the As00ScmFEN02 main module configuration.
        /// </summary>
        private sealed class AS300VariantScanResultImplementStrategy : ScanResultImplementStrategy {
            internal override void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo) {
                // The CPU version comes from the last two bytes of the system data, while slot
                // versions use the last three bytes.
                string cpuDdfVersion = DataConvert.GetDdfVersionFromLast2Bytes(asSeriesScanInfo.AsSystemData.CPUModuleVer);
                mainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(cpuDdfVersion);
                // If the chosen description-file version is newer than the CPU firmware, a warning
                // is attached under the CPU group.
                var cpuDdfResult = IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(mainModuleBase, cpuDdfVersion);
                if (!cpuDdfResult) {
                    SetModuleDdfVersionWarningText(
                        Language.Message.CpuGroup, Language.UserInterface.ModuleCpu, mainModuleBase, cpuDdfVersion);
                }
            }

            /// <summary>
            /// Adds the down slot and function card slot 1 as database function card slots on the
            /// main module's box. It then sets card slots 0 and 1 to the two card types read from
            /// the CPU slot info.
            /// </summary>
            internal override void SetCpuFunctionCard(NodeOperatorAS op, ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo) {
                var buildingBlock = op.GetBuildingBlockByModuleBase(mainModuleBase);
                var functionCardBox = op.GetFunctionCardBox(buildingBlock.RackId, buildingBlock.ModuleId);
                op.AddFunctionCardSlot(buildingBlock.RackId, buildingBlock.ModuleId, functionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.DownSlot), FunctionCardSlotType.DatabaseFunctionCard);
                op.AddFunctionCardSlot(buildingBlock.RackId, buildingBlock.ModuleId, functionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCardSlot1), FunctionCardSlotType.DatabaseFunctionCard);
                op.SetFunctionCard(buildingBlock.RackId, buildingBlock.ModuleId, FunctionCardBoxSlot.Slot0, asSeriesScanInfo.CpuSlotInfo.FunctionCard1Type);
                op.SetFunctionCard(buildingBlock.RackId, buildingBlock.ModuleId, FunctionCardBoxSlot.Slot1, asSeriesScanInfo.CpuSlotInfo.FunctionCard2Type);
            }
            
            /// <summary>
            /// The working mode parameter number is the CPU's FcopmMode. The remote module count is
            /// the highest rack BID minus one, so BIDs 1, 2 and 4 give 3. This needs at least one
            /// rack, because Max throws on an empty list.
            /// </summary>
            internal override void SetCpuRtuParameters(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo) {
                mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetWorkingModeParameterNo(asSeriesScanInfo.CpuSlotInfo.FcopmMode);
                mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount(asSeriesScanInfo.CpuSlotInfo.FcopmMode, asSeriesScanInfo.RackInfoList.Max(x => x.BID) - 1);
            }

        }

    }
}
