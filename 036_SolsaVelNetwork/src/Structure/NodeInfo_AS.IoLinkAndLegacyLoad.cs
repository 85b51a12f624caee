/*
 * Rebuilds hardware configuration from saved project data for an AS-series node. SetIoLink turns
 * each stored IO-Link port entry into a known, unknown or default device on the module's IO-Link
 * master, collecting user messages in a shared list. LoadLegacyHwconfigProjectForAs reads the
 * .dlhw and .ex files that sit next to a legacy project file. Depending on where the .dlhw data
 * came from, it follows one of two paths, each adding power, main, remote-rack and slot modules
 * through the node's rack helpers and then applying their parameters, sync ids, comments, address
 * ranges and data-exchange tables. A cpuChanged flag, computed once from the CPU comparison,
 * filters which CPU parameters are imported on both paths.
 */
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;
namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AS : NodeInfoBase
    {
        /// <summary>
        /// Builds the IO-Link devices for one module from its project entry and appends any mapping
        /// problems to messageList, which the caller owns and can keep adding to across modules.
        /// Each stored port entry becomes exactly one device added to the module's IO-Link master,
        /// except when a pattern-match cast on a known device fails.
        /// </summary>
        private void SetIoLink(ProjectFile.V0008.ProjectModule moduleProject, ModuleBase moduleBase, ref List<string> messageList)
        {
            // Nothing is done when the project has no IO-Link devices, or when the module's
            // hardware does not report IO-Link support; neither case is an error.
            if (moduleProject.ProjectHardwareConfiguration.IoLinkMaster.IoLinkDevices.Any() == false)
                return;
            if (moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink == false)
                return;
            // A module that claims IO-Link support but whose configuration is not an IIoLinkInfo,
            // or has no master, is treated as inconsistent and throws instead of silently dropping
            // the devices.
            IIoLinkInfo moduleIOLink = moduleBase.FieldBus.HardwareConfiguration as IIoLinkInfo;
            if (moduleIOLink?.IoLinkMaster == null)
                throw new System.InvalidOperationException();
            foreach (var item in moduleProject.ProjectHardwareConfiguration.IoLinkMaster.IoLinkDevices)
            {
                IOLinkDeviceBase iOLinkDevice;

                // Ports with a sensor are resolved against the IODD description files; ports
                // without one fall through to the default device.
                if (item.HasSensor)
                {
                    if (System.Enum.IsDefined(typeof(IoddVersion), (int)item.RevisionId) == false)
                    {
                        int location, slotIndex;
                        // The rack name and slot index are only needed for the message text; the
                        // port is shown one-based (PortIndex + 1) and the revision as two decimal
                        // digits, e.g. 5 becomes "05".
                        GetModuleLocation(moduleBase, out location, out slotIndex);
                        string rackName = GetRackName(GetRackIdByBid(location));
                        string message = string.Format(Message.UnsupportedVersion, rackName, slotIndex, item.PortIndex + 1, string.Format("{0:00}", System.Convert.ToInt16(item.RevisionId)));
                        messageList.Add(message);
                        // The warning dialog blocks until dismissed, so it is shown once per
                        // unsupported port during the load.
                        MyRestrictMessageBox.ShowDialog(message + "\n" + Message.DeviceNotBeAdded, Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        // The port still gets a default device so it is not left empty, and
                        // continue skips the shared settings copy at the end of the loop, so none
                        // of the stored port settings are applied to it.
                        moduleIOLink.IoLinkMaster.AddIOLinkDevice(new IOLinkDeviceIsDefault((uint)item.PortIndex));
                        continue;
                    }
                    // The enum name is "V" plus RevisionId in lowercase hex, e.g. a RevisionId of
                    // 0x11 gives "V11".
                    var dd1 = ("V" + string.Format("{0:x}", item.RevisionId)).ChangeToEnum<IoddVersion>();
                    var device = new Common.Interface.DescriptionFile.IoddDevice(dd1, item.VendorId, item.DeviceId, item.ProductId);
                    // A successful lookup yields the DIA device id used to build a known device; a
                    // failed one leads to the V10 retry or the unknown-device path.
                    var result = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, device);
                    if (result.Result)
                    {
                        iOLinkDevice = new IOLinkDeviceIsKnown(item.PortIndex, result.ReturnValue, item.ProductId);
                        if (item.ModifiedParameterList.Any())
                        {

                            var iOLink = iOLinkDevice as IOLinkDeviceIsKnown;

                            if (iOLink == null)
                                continue;
                            if (item.ModifiedParameterList.Any())
                            {
                                // Stored parameter edits are matched to the device's parameter
                                // list by Index and Subindex; edits with no matching parameter are
                                // skipped without a message, and matches get their FormattedValue
                                // overwritten.
                                var parameterList = iOLink.AllParameterList;
                                foreach (var parameter in item.ModifiedParameterList)
                                {
                                    var deviceParameter = parameterList.FirstOrDefault(x => x.Index == parameter.Index && x.Subindex == parameter.SubIndex);
                                    if (deviceParameter == null)
                                        continue;
                                    deviceParameter.FormattedValue = parameter.Value;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Exist but error, try to find V1 of this device
                        if (device.Version == IoddVersion.V11)
                        {
                            // The retry keeps vendor, device and product ids and only lowers the
                            // version to V10.
                            device = new Common.Interface.DescriptionFile.IoddDevice(IoddVersion.V10, item.VendorId, item.DeviceId, item.ProductId);
                            result = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, device);
                            if (result.Result)
                            {
                                iOLinkDevice = new IOLinkDeviceIsKnown(item.PortIndex, result.ReturnValue, item.ProductId);
                                iOLinkDevice.Comment = Message.IoddVersionSupported;
                                Log.Write(Level.Warning, iOLinkDevice.DeviceName + "：" + Message.IoddVersionSupported);
                                if (item.ModifiedParameterList.Any())
                                {
                                    var iOLink = iOLinkDevice as IOLinkDeviceIsKnown;
                                    if (iOLink == null)
                                        continue;
                                    if (item.ModifiedParameterList.Any())
                                    {
                                        var parameterList = iOLink.AllParameterList;
                                        foreach (var parameter in item.ModifiedParameterList)
                                        {
                                            var deviceParameter = parameterList.FirstOrDefault(x => x.Index == parameter.Index && x.Subindex == parameter.SubIndex);
                                            if (deviceParameter == null)
                                                continue;
                                            deviceParameter.FormattedValue = parameter.Value;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The unknown device records the version from the project (dd1),
                                // not the V10 retry version, so the message shows what the project
                                // asked for.
                                iOLinkDevice = new IOLinkDeviceIsUnknown((uint)item.PortIndex, dd1, item.VendorId, item.DeviceId, item.ProductId);

                                int location, slotIndex;
                                GetModuleLocation(moduleBase, out location, out slotIndex);
                                string rackName = GetRackName(GetRackIdByBid(location));
                                Guid rackId = GetRackIdByBid(location);
                                int rackIndex = GetRackIndexByRackId(rackId);
                                string errorMessage = string.Empty;
                                var ioLink = (IOLinkDeviceIsUnknown)iOLinkDevice;
                                // Rack index 0 is the main rack, whose message has no rack number;
                                // any other rack uses the RTU message, which includes the rack
                                // index.
                                if (rackIndex == 0)
                                {
                                    errorMessage = string.Format(Message.MainPortNotMappingIoddFile, slotIndex, item.PortIndex + 1, item.ProductId, ioLink.Version, ioLink.VendorId, ioLink.DeviceId);
                                }
                                else
                                {
                                    errorMessage = string.Format(Message.RTUPortNotMappingIoddFile, rackIndex, slotIndex, item.PortIndex + 1, item.ProductId, ioLink.Version, ioLink.VendorId, ioLink.DeviceId);
                                }

                                messageList.Add(errorMessage);
                            }
                        }
                        else
                        {
                            // Versions other than V11 get no fallback and go straight to an
                            // unknown device with the same message as the failed retry.
                            iOLinkDevice = new IOLinkDeviceIsUnknown((uint)item.PortIndex, dd1, item.VendorId, item.DeviceId, item.ProductId);

                            int location, slotIndex;
                            GetModuleLocation(moduleBase, out location, out slotIndex);
                            string rackName = GetRackName(GetRackIdByBid(location));
                            Guid rackId = GetRackIdByBid(location);
                            int rackIndex = GetRackIndexByRackId(rackId);
                            string errorMessage = string.Empty;
                            var ioLink = (IOLinkDeviceIsUnknown)iOLinkDevice;
                            if (rackIndex == 0)
                            {
                                errorMessage = string.Format(Message.MainPortNotMappingIoddFile, slotIndex, item.PortIndex + 1, item.ProductId, ioLink.Version, ioLink.VendorId, ioLink.DeviceId);
                            }
                            else
                            {
                                errorMessage = string.Format(Message.RTUPortNotMappingIoddFile, rackIndex, slotIndex, item.PortIndex + 1, item.ProductId, ioLink.Version, ioLink.VendorId, ioLink.DeviceId);
                            }

                            messageList.Add(errorMessage);
                        }
                    }
                }
                else
                {
                    // A port without a sensor keeps only its index here; its mode, cycle and other
                    // settings come from the shared copy below.
                    iOLinkDevice = new IOLinkDeviceIsDefault((uint)item.PortIndex);
                }
                // These settings are copied from the project entry for every device that reaches
                // this point, whatever kind was built above, before the device is handed to the
                // master.
                iOLinkDevice.OperatingMode = item.OperatingMode;
                iOLinkDevice.PortCycle = item.PortCycle;
                iOLinkDevice.InspectionLevel = item.InspectionLevel;
                iOLinkDevice.DataStorage = item.DataStorage;
                iOLinkDevice.DIDOType = item.DiDoType;
                iOLinkDevice.CycleTimeUs = item.CycleTimeUs;
                iOLinkDevice.Guid = item.Guid;
                iOLinkDevice.Comment += item.Comment;
                moduleIOLink.IoLinkMaster.AddIOLinkDevice(iOLinkDevice);
            }
        }


        /// <summary>
        /// Import Legacy Project to HWCONFIG
        /// </summary>
        private MyResult LoadLegacyHwconfigProjectForAs(string filePath, IspSoftIniInfo ispIniInfo)
        {
            // The main module supplies the device type needed to parse the .dlhw file and is the
            // target for CPU parameters, RTU settings and the main data-exchange table.
            ModuleBase mainModuleBase = GetMainModuleBase();
            string folderPath = System.IO.Path.GetDirectoryName(filePath);
            string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            // Both companion files share the project file's folder and base name, e.g.
            // proj/Line1.abc gives proj/Line1.ex and proj/Line1.dlhw.
            string exFile = System.IO.Path.Combine(folderPath, fileName + ".ex");
            string dlhwFile = System.IO.Path.Combine(folderPath, fileName + ".dlhw");
            // DLHW
            var dlhiwResult = HwConfigConverter.LoadHwDlhw(mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, dlhwFile);
            // A .dlhw parse failure stops the import and passes the converter's message back to
            // the caller.
            if (!dlhiwResult.Result)
            {
                return MyResult.Failure(dlhiwResult.ErrorMessage);
            }
            HwDlhwInfo dlhw = dlhiwResult.ReturnValue;
            bool cpuChanged = false;
            // A successful parse with no data is treated as nothing to import and reported as
            // success.
            if (dlhw == null)
            {
                return MyResult.OK();
            }

            // The main module of rack 0 holds the CPU; when it is absent, no CPU comparison, sync
            // id or comment is applied to the main module.
            Device dev_0_0 = dlhw.DeviceList.FirstOrDefault(x => x.PositionSide == ModulePosition.MainModule && x.RackNo == 0);
            // IF CPU Changed Only Import Param ID Which (E)
            if (dev_0_0 != null)
            {
                int cpuModuleNo = DiaReader.GetDiaDeviceIdByCpuModuleNo(ispIniInfo.CPU.ToString());
                // Only the last four decimal digits of ModuleId are kept and zero-padded, e.g.
                // 12345678 gives "5678" and 305 gives "0305".
                int machineCode = dev_0_0.ModuleId % 10000;
                int DIAInFileMachineCodeCpu = DiaReader.GetDiaDeviceIdByMachineCode(machineCode.ToString().PadLeft(4, '0'), "AS");
                //Param Import
                if (cpuModuleNo != DIAInFileMachineCodeCpu)
                {
                    cpuChanged = true;
                }
            }


            // DUP is old with backplne
            if (!dlhw.IsFromDUP)
            {
                // Read EXC若非從DUP轉換出HWCONFIG
                if (dlhw.SysCommentList.Count > 0)
                {
                    string comment = string.Empty;
                    foreach (string coments in dlhw.SysCommentList)
                    {
                        comment += coments;
                        comment += Environment.NewLine;
                    }
                    this.Remark = comment;
                }
                // The power module is looked up at rack 0, slot 0, and a ModuleId of 0 is taken as
                // no power module.
                Device dev_0_1 = dlhw.DeviceList.FirstOrDefault(x => x.PositionSide == ModulePosition.PowerModule && x.RackNo == 0 && x.SlotIndex == 0);
                if (dev_0_1 != null &&
                    dev_0_1.ModuleId != 0)
                {
                    int machineCode = dev_0_1.ModuleId;
                    // replace, compatibility for AH486器械,
                    string machineCodeStr = machineCode.ToString().Substring(3, 4);
                    if (machineCodeStr == "1001")
                    {
                        machineCodeStr = "0601";
                    }
                    if (machineCodeStr == "1002")
                    {
                        machineCodeStr = "0602";
                    }

                    long fileInFileModuleIdPower = DiaReader.GetDiaDeviceIdByMachineCode(machineCodeStr, "AS");
                    // A negative DIA id means the machine code was not found; the import goes on
                    // without a power module and only logs a warning.
                    if (fileInFileModuleIdPower < 0)
                    {
                        Log.Write(Level.Warning, $"{Message.LoadPowerDataFailed}");
                    }
                    else
                    {
                        Guid powerRackId = GetRackIdByBid(1);
                        var powerResult = AddModuleToFront(powerRackId, (int)fileInFileModuleIdPower, true);
                        if (!powerResult.Result)
                        {
                            Log.Write(Level.Error, powerResult.ErrorMessage);
                            MyRestrictMessageBox.ShowDialog(powerResult.ErrorMessage, Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            // A failed insert stops the whole import after showing the error;
                            // modules already added earlier in this method stay in place.
                            return new MyResult { Result = false, ErrorMessage = powerResult.ErrorMessage };
                        }

                        ModuleBase powerBase = GetModuleBase(powerRackId, powerResult.ReturnValue);
                        powerBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = dev_0_1.Comment;
                        powerBase.SyncId.Value = (int)dev_0_1.SyncId;
                    }

                }
                // device
                LoadDdfParameterValue(mainModuleBase, dlhw, "10", (ddfParameterValue) =>
                {
                    return ShouldParamImportedFromAsSeriesProject(ddfParameterValue, cpuChanged);
                });
                //set master syncId
                if (dev_0_0 != null)
                    mainModuleBase.SyncId.Value = (int)dev_0_0.SyncId;

                // RTU
                var rowCount = dlhw.RowCount - 1;
                mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetRemoteModuleCount(out var de_rtuCount);
                if (rowCount > 0 && de_rtuCount != rowCount)
                {
                    // RTU是否有增加
                    var functionCardPort = mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.GetFunctionCardPortId(Define.Enum.FunctionCardBoxSlot.FunctionCardSlot1);
                    mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.AddFunctionCardSlot(functionCardPort, Define.Enum.FunctionCardSlotType.RTU17);
                    mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetWorkingModeParameterNo();
                    mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount(rowCount);
                }

                // A missing or unreadable .ex file is not fatal; it only logs a warning and leaves
                // the main data-exchange table as it is.
                var exMain = HwConfigConverter.LoadHwExForAs(DeviceType.AS, exFile);
                var masterTypeStr = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                // The last seven characters of the product code are converted with
                // ConvertHexStringToInt32; ProdCode must be at least seven characters long.
                var masterType = masterTypeStr.Substring(masterTypeStr.Length - 7, 7).ConvertHexStringToInt32();
                string dataExchangeCode = masterType.ToString();
                if (!exMain.Result)
                {
                    string consoleMessage = "{0}: {1}".FormatString(Message.LoadMasterDataExchangeFailed, exMain.ErrorMessage);
                    Log.Write(Level.Warning, consoleMessage);
                }
                else
                {
                    HwExInfo exMainInfo = exMain.ReturnValue;
                    if (exMainInfo == null)
                    {
                        Log.Write(Level.Warning, Message.LoadMasterDataExchangeFailed);
                    }
                    else
                    {
                        LoadDataExchange(mainModuleBase, exMainInfo);
                    }
                }

                if (dev_0_0 != null)
                    mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = dev_0_0.Comment;


                // Power modules were handled above, and rack 0's main module is skipped inside the
                // loop because its parameters were already loaded with the "10" key.
                foreach (var asDevice in dlhw.DeviceList.Where(x => x.PositionSide != ModulePosition.PowerModule))
                {
                    // Check MainBoard which maybe load Dup_Info then add subUnits
                    if (!(asDevice.RackNo == 0 && asDevice.PositionSide == ModulePosition.MainModule))
                    {
                        ModuleBase moduleBase = null;
                        Guid rackId = GetRackIdByBid(asDevice.RackNo + 1);

                        // A main-position module in slot 0 of a remote rack already exists as that
                        // rack's main module, so it is reused instead of added.
                        if (asDevice.RackNo > 0 &&
                            asDevice.PositionSide == ModulePosition.MainModule &&
                            asDevice.SlotIndex == 0)
                        {
                            // EH3 Backplane slot0
                            moduleBase = GetRackMainModuleBase(rackId);
                        }
                        else
                        {
                            int machineCode = asDevice.ModuleId;
                            // Other modules are appended to the end of their rack in the order the
                            // file lists them, using the same seven-digit ModuleId rule as the
                            // power module.
                            long fileInFileModuleId = DiaReader.GetDiaDeviceIdByMachineCode(machineCode.ToString().Substring(3, 4), "AS");
                            var moduleResult = AddModuleToTail(rackId, (int)fileInFileModuleId, true, asDevice.ModuleName);
                            if (!moduleResult.Result)
                            {
                                Log.Write(Level.Error, moduleResult.ErrorMessage);
                                MyRestrictMessageBox.ShowDialog(moduleResult.ErrorMessage, Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return new MyResult { Result = false, ErrorMessage = moduleResult.ErrorMessage };
                            }
                            moduleBase = GetModuleBase(rackId, moduleResult.ReturnValue);
                        }

                        string posSide = string.Empty;
                        // device
                        if (asDevice.PositionSide != ModulePosition.MainModule)
                        {
                            // Main-position slots use SlotIndex as is, other slots use SlotIndex +
                            // 1; e.g. RackNo 1, non-main SlotIndex 2 gives the key "23".
                            posSide = (asDevice.SlotIndex + 1).ToString();
                        }
                        else
                        {
                            posSide = asDevice.SlotIndex.ToString();
                        }
                        string rackSlotString = $"{asDevice.RackNo + 1}{posSide}";
                        LoadDdfParameterValue(moduleBase, dlhw, rackSlotString, null);
                        moduleBase.SyncId.Value = (int)asDevice.SyncId;
                        //依entry.Rack, entry.Slot, entry.slotType順序處理擴充單位以及反射設定擴充單位的參數
                        // RTU
                        if (asDevice.RackNo == 0 && (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.Type != FunctionCardBoxType.None)
                        {
                            GetModuleLocation(moduleBase, out int location, out int _);
                            uint syncId = asDevice.SyncId;
                            string exFileSlave = Path.Combine(Path.GetDirectoryName(filePath), fileName + "_ModuleILink", syncId.ToString() + ".ex");
                            if (!File.Exists(exFileSlave))
                            {
                                Log.Write(Level.Warning, Message.LoadModuleDataExchangeFailed);
                            }
                            else
                            {
                                var exSlave = HwConfigConverter.LoadHwExForAs(DeviceType.AS, exFileSlave);

                                if (!exSlave.Result)
                                {
                                    string consoleMessage = "{0}: {1}".FormatString(Message.LoadMasterDataExchangeFailed, exMain.ErrorMessage);
                                    Log.Write(Level.Warning, consoleMessage);
                                }
                                else
                                {
                                    HwExInfo exSlaveInfo = exSlave.ReturnValue;
                                    masterType = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode.Substring(masterTypeStr.Length - 7, 7).ConvertHexStringToInt32();
                                    string masterDataExchange = masterType.ToString();
                                    // The slave table is applied only when its MasterDeviceType
                                    // equals the decimal form of this module's product-code value;
                                    // otherwise a warning is logged and no table is applied.
                                    if (exSlaveInfo == null ||
                                        exSlaveInfo.MasterDeviceType.Equals(masterDataExchange) == false)
                                    {
                                        Log.Write(Level.Warning, Message.LoadModuleDataExchangeFailed);
                                    }
                                    else
                                    {
                                        LoadDataExchange(moduleBase, exSlaveInfo);
                                    }
                                }
                            }
                        }

                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = asDevice.Comment;
                        //設定擴充模組大小
                        ResetDeviceRangeStartValue(moduleBase, DeviceRangeInOut.Input, asDevice.InputAddress);
                        ResetDeviceRangeStartValue(moduleBase, DeviceRangeInOut.Output, asDevice.OutputAddress);
                    }

                }
            }
            else
            {
                // Without rack entries, this branch adds nothing and the import still reports
                // success.
                if (dlhw.AsSeriesInfo.RackInfoList.Count > 0)
                {
                    AsSeriesRackInfo rackInfo = dlhw.AsSeriesInfo.RackInfoList[0];
                    // Add Power Module
                    if (rackInfo.PowerModuleId != 0)
                    {
                        Guid rackId = GetRackIdByBid(rackInfo.BID);
                        // The power module id is written as four uppercase hex digits, e.g. 0x2A
                        // gives "002A".
                        long fileInFileModuleId = DiaReader.GetDiaDeviceIdByMachineCode(rackInfo.PowerModuleId.ToString("X4"), "AS");
                        var moduleResult = AddModuleToFront(rackId, (int)fileInFileModuleId, true);
                    }
                    // Each CPU parameter block becomes one hex string of four digits per data
                    // word, e.g. [1, 255] gives "000100FF", written starting at BeginAddr in hex
                    // without padding, with the same cpuChanged filter as the other branch.
                    foreach (ParameterInfo info in dlhw.AsSeriesInfo.CpuSlotInfo.ParameterInfoList)
                    {
                        string dataDec = string.Empty;
                        foreach (var dec in info.DataList)
                        {
                            dataDec += dec.ToString("X4");
                        }
                        (mainModuleBase.FieldBus.HardwareConfiguration as IAsCpuParameter).SetCpuParameterByAddress(info.BeginAddr.ToString("X"), dataDec,
                        (ddfParameterValue) =>
                        {
                            return ShouldParamImportedFromAsSeriesProject(ddfParameterValue, cpuChanged);
                        });
                    }
                    // RTU
                    var rowCount = dlhw.AsSeriesInfo.RackInfoList.Count - 1;
                    mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetRemoteModuleCount(out var de_rtuCount);
                    if (rowCount > 0 && de_rtuCount != rowCount)
                    {
                        var functionCardPort = mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.GetFunctionCardPortId(Define.Enum.FunctionCardBoxSlot.FunctionCardSlot1);
                        mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.AddFunctionCardSlot(functionCardPort, Define.Enum.FunctionCardSlotType.RTU17);
                        mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetWorkingModeParameterNo();
                        mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount(rowCount);
                    }

                    // The CPU data-exchange table from the file is only applied when the main
                    // module reports data-exchange support.
                    if (mainModuleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange == true)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(dlhw.AsSeriesInfo.CpuSlotInfo.DataExchangeList);
                    }

                    var exMain = HwConfigConverter.LoadHwExForAs(DeviceType.AS, exFile);

                    // In this branch the master type comes from the PLC CPU code rather than from
                    // the product code.
                    var masterTypeStr = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode;
                    var masterType = masterTypeStr.ConvertHexStringToInt32();
                    string dataExchangeCode = masterType.ToString();
                    if (!exMain.Result)
                    {
                        string consoleMessage = "{0}: {1}".FormatString(Message.LoadMasterDataExchangeFailed, exMain.ErrorMessage);
                        Log.Write(Level.Warning, consoleMessage);
                    }
                    else
                    {
                        HwExInfo exMainInfo = exMain.ReturnValue;
                        if (exMainInfo == null)
                        {
                            Log.Write(Level.Warning, Message.LoadMasterDataExchangeFailed);
                        }
                        else
                        {
                            LoadDataExchange(mainModuleBase, exMainInfo);
                        }
                    }
                    // Add FDL Device
                    for (int i = 0; i < dlhw.AsSeriesInfo.RackInfoList.Count; i++)
                    {
                        var asRackInfo = dlhw.AsSeriesInfo.RackInfoList[i];
                        Guid rackId = GetRackIdByBid(asRackInfo.BID);
                        for (int slotIndex = 0; slotIndex < asRackInfo.SlotInfoList.Count; slotIndex++)
                        {
                            var asSlotInfo = asRackInfo.SlotInfoList[slotIndex];

                            // Empty slots and slots with ModuleId 0 are skipped.
                            if (asSlotInfo != null && asSlotInfo.AsSlotConfigData.ModuleId != 0)
                            {
                                ModuleBase moduleBase = null;
                                // Slot 0 of any rack after the first is that rack's existing main
                                // module and is reused.
                                if (i > 0 && slotIndex == 0)
                                {
                                    moduleBase = GetRackMainModuleBase(rackId);
                                }
                                else
                                {
                                    string machineHexCode = string.Format("{0:X4}", asSlotInfo.AsSlotConfigData.ModuleId);
                                    int fileInFileModuleId = DiaReader.GetDiaDeviceIdByMachineCode(machineHexCode, "AS");

                                    var moduleResult = AddModuleToTail(rackId, (int)fileInFileModuleId, true);
                                    if (!moduleResult.Result)
                                    {
                                        Log.Write(Level.Error, moduleResult.ErrorMessage);
                                        MyRestrictMessageBox.ShowDialog(moduleResult.ErrorMessage, Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        return new MyResult { Result = false, ErrorMessage = moduleResult.ErrorMessage };
                                    }
                                    // A module that resolves to the unknown-device entry is still
                                    // added; only a warning naming rack, slot id and machine code
                                    // is logged.
                                    if (DiaReader.IsDdfUnknownDevice(fileInFileModuleId))
                                    {
                                        Log.Write(Level.Warning, Message.UnknownDeviceInfo.FormatString(GetRackName(rackId), asSlotInfo.SID.ToString(), machineHexCode));
                                    }
                                    moduleBase = GetModuleBase(rackId, moduleResult.ReturnValue);
                                }

                                // Stored slot configuration is applied as if it had been uploaded
                                // from the device, then the device range is set from the slot's
                                // config data.
                                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Upload, asSlotInfo.ConfigData, true);
                                moduleBase.SetDeviceRange(asSlotInfo.AsSlotConfigData);
                            }
                        }
                    }
                }
            }
            // Reaching here means every module insert succeeded; data-exchange and power lookup
            // problems were only logged as warnings.
            return new MyResult { Result = true };
        }
    }
}
