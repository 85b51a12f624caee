/*
 * Imports a legacy hardware-configuration project into this AH node's current structure. It
 * derives sibling .dlhw and .ex paths from the given file and loads both; the .ex file is skipped
 * when the CPU configuration is AhCpu5x0Base. If the .dlhw data loaded, it copies in the CPU
 * comment, parameters and sync id, the system remarks, racks, power-module comments and
 * expansion/special modules, then applies data exchange from the .ex data. Racks are rebuilt
 * before modules are placed because module placement looks racks up by index, and every problem is
 * logged instead of aborting.
 */
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using SolsaVel.ProjectFile.V0008;
using System;
using System.IO;
using System.Linq;
using SolsaVel.Common;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DeviceRule;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.Network.ProjectConverter;
using Timer = System.Timers.Timer;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Each failure is logged and the import moves on to the next item, so a partly loaded
        /// project still returns MyResult.OK(); callers cannot tell a partial import from a full
        /// one by the result.
        /// </summary>
        private MyResult LoadLegacyHwconfigProjectForAh(string filePath, IspSoftIniInfo ispIniInfo)
        {
            // The main module supplies the device type, the module code, the backplane list and
            // the product code used throughout the import.
            ModuleBase mainModuleBase = GetMainModuleBase();
            // Both companion files share the project's folder and base name, so "C:\p\proj.xyz"
            // leads to "C:\p\proj.ex" and "C:\p\proj.dlhw".
            string directoryName = Path.GetDirectoryName(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string exFilePath = Path.Combine(directoryName, fileName + ".ex");
            string dlhwFilePath = Path.Combine(directoryName, fileName + ".dlhw");

            DeviceType deviceType = mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;

            // ModuleCode is read as hexadecimal, so "1A2B" gives 6699; a non-hex value or one
            // above FFFF makes ushort.Parse throw, and nothing in this method catches it.
            ushort moduleCode = ushort.Parse(
                mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode,
                System.Globalization.NumberStyles.HexNumber);

            // 舊專案如果沒有更改，可能沒有儲存registration Id，必須再查一次
            DeviceType newDeviceType = DdfMappingTable.GetDeviceType(deviceType, moduleCode);

            HwDlhwInfo hwDlhwInfo = null;
            // The .dlhw file is read with the remapped device type, not the one stored in
            // ProductInfo.
            MyResult<HwDlhwInfo> loadHwDlhwResult = HwConfigConverter.LoadHwDlhw(newDeviceType, dlhwFilePath);
            // On failure hwDlhwInfo stays null, and the whole import block below is skipped.
            if (!loadHwDlhwResult.Result)
            {
                Log.Write(Level.Warn, loadHwDlhwResult.ErrorMessage);
            }
            else
            {
                hwDlhwInfo = loadHwDlhwResult.ReturnValue;
            }

            // 載入 Hwex
            HwExInfo exInfo = null;
            // For AhCpu5x0Base configurations exInfo stays null, so the data-exchange step at the
            // end logs a warning instead of loading.
            if (!(mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base))
            {
                MyResult<HwExInfo> loadHwExResult = HwConfigConverter.LoadHwExForAh(DeviceType.AH, exFilePath);
                if (!loadHwExResult.Result)
                {
                    Log.Write(Level.Warn, loadHwExResult.ErrorMessage);
                }
                else
                {
                    exInfo = loadHwExResult.ReturnValue;
                }
            }

            // 載入 Dlhw 失敗，直接返回
            if (hwDlhwInfo == null)
            {
                // This is logged as an error, but the method still returns OK.
                Log.Write(Level.Error, Message.FailedToLoadOldHwProjectFiles);
            }
            else
            {
                // The CPU is taken to be the device at position side 0 on rack 0; if none exists,
                // the CPU comment, parameters and sync id keep their current values.
                Device cpu = hwDlhwInfo.DeviceList.FirstOrDefault(x => x.PositionSide == 0 && x.RackNo == 0);
                if (cpu != null)
                {
                    int deviceId = DiaReader.GetDiaDeviceIdByCpuModuleNo(ispIniInfo.CPU.ToString());
                    int deviceId_2 = DiaReader.GetDiaDeviceIdByMachineCode(cpu.ModuleId.ToString("X").PadLeft(4, '0'), "AH");
                    mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = cpu.Comment;

                    // The CPU parameter block is found by matching the main module's block number;
                    // with no match the CPU parameters are left unchanged.
                    string blockNumber = GetBlockNumber(mainModuleBase);
                    ModuleBlock moduleBlockCpu =
                        hwDlhwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                    if (moduleBlockCpu != null)
                    {
                        if (!LoadDdfParameterValue(mainModuleBase, moduleBlockCpu))
                        {
                            Log.Write(Level.Warn, Message.FailedToLoadCpuParameters);
                        }
                    }

                    mainModuleBase.SyncId.Value = (int)cpu.SyncId;
                }

                // 系統註解
                if (hwDlhwInfo.SysCommentList.Count > 0)
                {
                    // Each comment is followed by Environment.NewLine, so ["A","B"] becomes
                    // "A\r\nB\r\n" on Windows, trailing newline included; an empty list leaves
                    // Remark untouched.
                    string remarkString = string.Empty;
                    foreach (var sysComment in hwDlhwInfo.SysCommentList)
                    {
                        remarkString = remarkString + sysComment + Environment.NewLine;
                    }

                    Remark = remarkString;
                }

                // Rack資訊
                int j = 0;
                // j is the rack's position in RackList. The first rack replaces the node's
                // existing main rack, and every later rack is appended as an extension rack.
                foreach (Rack rack in hwDlhwInfo.RackList)
                {
                    if (j == 0)
                    {
                        // RackId is written as four uppercase hex digits, so 0x2A becomes "002A",
                        // before it is compared with CommunicationRackId; if no main backplane
                        // matches, the default backplane is used.
                        ISupportBackplane supportBackplane = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList
                            .FirstOrDefault(x => x.IsMainBackplane && x.CommunicationRackId.Equals(rack.RackId.ToString("X4")));
                        if (supportBackplane == null)
                        {
                            supportBackplane = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList.FirstOrDefault(x => x.IsDefaultBackplane);
                        }

                        // ModuleID is prefixed with "0x" for the product-code lookup, and a
                        // version id of zero or less counts as a failure below.
                        MyResult<int> diaDeviceIdRack = DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplane.ModuleID);
                        if (!diaDeviceIdRack.Result)
                        {
                            string errorMessage = string.Format(Message.FailedToLoadAhRack, j + 1);
                            Log.Write(Level.Warn, errorMessage);
                        }
                        else
                        {
                            int versionId = diaDeviceIdRack.ReturnValue;
                            if (versionId <= 0)
                            {
                                string errorMessage = string.Format(Message.FailedToLoadAhRack, j + 1);
                                Log.Write(Level.Warn, errorMessage);
                            }
                            else
                            {
                                // Rack index 0 is the main rack already in the node, so its Guid
                                // is kept and only its rack type is replaced.
                                Guid guid = GetRackIdByRackIndex(0);
                                ReplaceRackInfo(guid, versionId);
                            }
                        }
                    }
                    else
                    {
                        // Extension racks match only non-main backplanes and have no default
                        // fallback; an unmatched rack is logged and skipped.
                        ISupportBackplane supportBackplane = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList
                            .FirstOrDefault(x => !x.IsMainBackplane && x.CommunicationRackId.Equals(rack.RackId.ToString("X4")));
                        if (supportBackplane == null)
                        {
                            Log.Write(Level.Warn, string.Format(Message.FailedToLoadAhRack, j + 1));
                            // j must be advanced before continue, because continue skips the
                            // increment at the bottom of the loop and later warnings would show
                            // the wrong rack number.
                            j++;
                            continue;
                        }

                        MyResult<int> diaDeviceIdRack = DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplane.ModuleID);
                        if (!diaDeviceIdRack.Result)
                        {
                            string errorMessage = string.Format(Message.FailedToLoadAhRack, j + 1);
                            Log.Write(Level.Warn, errorMessage);
                        }
                        else
                        {
                            int versionId = diaDeviceIdRack.ReturnValue;
                            if (versionId <= 0)
                            {
                                string errorMessage = string.Format(Message.FailedToLoadAhRack, j + 1);
                                Log.Write(Level.Warn, errorMessage);
                            }
                            else if (CanAddRack())
                            {
                                AddRackInfo(versionId, Guid.Empty, true);
                            }
                            else
                            {
                                string errorMessage = string.Format(Message.FailedToLoadAhRack, j + 1);
                                Log.Write(Level.Warn, errorMessage);
                            }
                        }
                    }

                    j++;
                }

                // 電源模組
                foreach (Device device in hwDlhwInfo.DeviceList.Where(x => x.PositionSide == ModulePosition.Power))
                {
                    // 找廠商號
                    long vendorCode = DiaReader.GetDiaDeviceIdByProdName(device.ModuleName);
                    if (vendorCode == -1)
                    {
                        // Rack numbers in messages are shown 1-based, so RackNo 0 appears as rack
                        // 1.
                        string errorMessage = string.Format(Message.FailedToLoadPowerModule, device.RackNo + 1);
                        Log.Write(Level.Warn, errorMessage);
                    }
                    else
                    {
                        Guid rackId = GetRackIdByRackIndex(device.RackNo);
                        if (rackId == Guid.Empty)
                        {
                            string errorMessage = string.Format(Message.FailedToLoadPowerModule, device.RackNo + 1);
                            Log.Write(Level.Warn, errorMessage);
                        }
                        else
                        {
                            EntityRack entityRack = GetEntityRackByRackId(rackId);
                            if (entityRack == null)
                            {
                                string errorMessage = string.Format(Message.FailedToLoadPowerModule, device.RackNo + 1);
                                Log.Write(Level.Warn, errorMessage);
                            }
                            else
                            {
                                SlotInfo powerSlotInfo = entityRack.SlotInfoList.FirstOrDefault(x => x.SupportModuleTypeList.Any(
                                    y => y == DetailModuleType.PowerModule));
                                if (powerSlotInfo == null)
                                {
                                    string errorMessage = string.Format(Message.FailedToLoadPowerModule, device.RackNo + 1);
                                    Log.Write(Level.Warn, errorMessage);
                                }
                                else
                                {
                                    powerSlotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment = device.Comment;
                                    powerSlotInfo.ModuleInfo.SyncId.Value = -1;
                                }
                            }
                        }
                    }
                }

                // 載入擴充/特殊模組
                foreach (Device device in hwDlhwInfo.DeviceList)
                {
                    // Slot configuration data is built for every device but used only when an
                    // expansion or special module's device range is set.
                    AhSlotConfigData tmpData = LoadHwDlhwInfoDeviceAhSlotConfigData(device);
                    if (device.PositionSide == ModulePosition.ExpansionAndSpecial)
                    {
                        // 找廠商號
                        long vendorCode = DiaReader.GetDiaDeviceIdByProdName(device.ModuleName);
                        if (vendorCode == -1)
                        {
                            continue;
                        }

                        Guid rackId = GetRackIdByRackIndex(device.RackNo);
                        if (rackId == Guid.Empty)
                        {
                            continue;
                        }

                        EntityRack entityRack = GetEntityRackByRackId(rackId);
                        if (entityRack == null)
                        {
                            // The slot shown to the user subtracts 2 on rack 0 and 1 on other
                            // racks, so SlotIndex 5 is reported as slot 3 on rack 0 and as slot 4
                            // on rack 1.
                            int slotIndex = device.RackNo == 0 ? device.SlotIndex - 2 : device.SlotIndex - 1;
                            string errorMessage = string.Format(Message.FailedToLoadModule, device.RackNo + 1, slotIndex);
                            Log.Write(Level.Warn, errorMessage);
                        }
                        else
                        {
                            // PLC 頭模前面若有電源模組，則插槽編號要 +1
                            int cnt = entityRack.SlotInfoList.Where(
                                    x => x.SupportModuleTypeList.Any(
                                        y => y == DetailModuleType.PowerModule)).Count();
                            int slotId = device.SlotIndex;
                            // The slot shifts only when more than one slot accepts power modules,
                            // so with two such slots SlotIndex 4 is placed in slot 4 + 1 = 5.
                            if (cnt > 1)
                            {
                                slotId++;
                            }

                            // A device whose product name was not found (-1) or whose rack is
                            // missing is skipped silently, unlike the power-module loop, which
                            // logs a warning.
                            MyResult<Guid> addModuleResult = AddModuleToSlot(rackId, slotId, (int)vendorCode, true, true);
                            if (!addModuleResult.Result)
                            {
                                int slotIndex = device.RackNo == 0 ? device.SlotIndex - 2 : device.SlotIndex - 1;
                                string errorMessage = string.Format(Message.FailedToLoadModule, device.RackNo + 1, slotIndex);
                                Log.Write(Level.Warn, errorMessage);
                            }
                            else
                            {
                                // The Guid returned by AddModuleToSlot identifies the new module,
                                // so its comment, sync id, parameters and device range can be set.
                                ModuleBase moduleBase = GetModuleBase(rackId, addModuleResult.ReturnValue);
                                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = device.Comment;
                                moduleBase.SyncId.Value = (int)device.SyncId;

                                // Parameter blocks are matched by block number exactly as for the
                                // CPU; a module without a block keeps its default parameters.
                                string blockNumber = GetBlockNumber(moduleBase);
                                ModuleBlock moduleBlockCpu =
                                    hwDlhwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                                if (moduleBlockCpu != null)
                                {
                                    if (!LoadDdfParameterValue(moduleBase, moduleBlockCpu))
                                    {
                                        int slotIndex = device.RackNo == 0 ? device.SlotIndex - 2 : device.SlotIndex - 1;
                                        string errorMessage = string.Format(Message.FailedToLoadModule, device.RackNo + 1, slotIndex);
                                        Log.Write(Level.Warn, errorMessage);
                                    }
                                }

                                // 模組分配範圍
                                if (!moduleBase.SetDeviceRange(tmpData))
                                {
                                    int slotIndex = device.RackNo == 0 ? device.SlotIndex - 2 : device.SlotIndex - 1;
                                    string errorMessage = string.Format(Message.FailedToLoadModule, device.RackNo + 1, slotIndex);
                                    Log.Write(Level.Warn, errorMessage);
                                }
                            }
                        }
                    }
                }

                // 取得最新的master機種代碼
                string newDeviceId = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                // The last seven characters of ProdCode are read as hex and written back in
                // decimal, so "…0001A2B" gives "6699"; ProdCode needs at least seven characters or
                // Substring throws.
                string masterDeviceType = ConvertExtension.ConvertHexStringToInt32(
                    newDeviceId.Substring(newDeviceId.Length - 7, 7)).ToString();

                // 偵測機種是否更新過
                if (exInfo == null)
                {
                    Log.Write(Level.Warn, Message.LoadMasterDataExchangeFailed);
                }
                else
                {
                    // The comparison uses the decimal text from above. A mismatch is only logged
                    // at Info level, and data exchange is still loaded against the current master.
                    if (!exInfo.MasterDeviceType.Equals(masterDeviceType))
                    {
                        Log.Write(Level.Info, "讀取資料交換時，偵測到 ISP 有進行過機種更換，原機種: " + exInfo.MasterDeviceType + " 新機種: " + masterDeviceType);
                    }

                    if (!LoadDataExchange(mainModuleBase, exInfo))
                    {
                        Log.Write(Level.Warn, Message.LoadMasterDataExchangeFailed);
                    }
                }
            }

            // Reached on every path shown, including when the .dlhw file failed to load.
            return MyResult.OK();
        }
    }
}
