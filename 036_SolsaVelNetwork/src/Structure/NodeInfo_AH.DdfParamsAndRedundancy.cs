/*
 * Extends the AH node with rack and redundancy handling. It rebuilds module DDF parameters from
 * saved module blocks, adds or replaces racks, and reacts to redundant-mode packets. On a mode
 * change it prunes the master rack, then mirrors that rack into RedundantRackInfo, then raises
 * RedundantModeNotify, then resets CPU and EN redundancy parameters. The mirroring runs before the
 * notification so that the redundant rack's id is available to include. Small helpers compute a
 * checksum over the racks' MS-to-D tables, map product series to device types and format parameter
 * values as hex text.
 */
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using static SolsaVel.Network.DeviceBase.AhRedundantPacket;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AH : NodeInfoBase
    {

        /// <summary>
        /// Returns false if anything throws, true otherwise, including when the block has no
        /// parameters. Values are gathered into a list and applied once by SetValues at the end.
        /// Mapping information and user comments are written to each DDF parameter during the loop,
        /// so a failure partway keeps those writes but applies none of the values.
        /// </summary>
        private bool LoadDdfParameterValue(ModuleBase moduleBase, ModuleBlock moduleBlock)
        {
            try
            {
                // The DDF version is chosen from the last two bytes of the block's version before
                // any parameter lookup, because the DdfInfo and DdfParameterValueList read below
                // belong to that version. Main and non-main modules pass different flags to
                // ChangeToClosetDdfVersion.
                if (moduleBase.IsMainModule)
                {
                    moduleBase.FieldBus.HardwareConfiguration.ChangeToClosetDdfVersion(moduleBlock.Version.GetDdfVersionFromLast2Bytes(), false);
                }
                else
                {
                    moduleBase.FieldBus.HardwareConfiguration.ChangeToClosetDdfVersion(moduleBlock.Version.GetDdfVersionFromLast2Bytes(), true);
                }
                // With no saved parameters the version switch above is the only change made.
                if (moduleBlock.ParamList.Count() < 1)
                {
                    return true;
                }

                // True when the node's main module is an AhXxEmc. This decides both how block
                // parameters are matched and whether plain decimal numbers are converted to hex.
                var isFirstMainModule = GetMainModuleBase().FieldBus.HardwareConfiguration is AhXxEmc;
                // Sequential cursor used only in the positional matching branch. It starts at the
                // first block parameter's number and advances once for each DDF parameter number
                // visited, across all ParamRW entries.
                uint moduleBlockParam_N = moduleBlock.ParamList.First().Param_N;
                // Only ParamRW entries whose ReadFunc equals this code are used. The main module
                // and other modules use different codes.
                string readFunc = moduleBase.IsMainModule ? "0x4221" : "0x4258";
                List<ValueTuple<uint, string, bool>> values = new List<ValueTuple<uint, string, bool>>();
                foreach (var paramRw in moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamRWList.Where(x => x.ReadFunc.Equals(readFunc)))
                {
                    foreach (var paraNo in paramRw.ParamNo.SplitParamNoToList())
                    {
                        Param paramValue = null;
                        // Two matching rules apply. For an EMC main module, or for the main module
                        // itself, the block parameter is found by the same number. For other
                        // modules the block parameters are taken in order. For example, if the
                        // first block parameter is 100 and the DDF lists 3, 7 and 9, they read
                        // block parameters 100, 101 and 102.
                        if (isFirstMainModule)
                        {
                            paramValue = moduleBlock.ParamList.FirstOrDefault(x => x.Param_N == paraNo);
                        }
                        else if (!isFirstMainModule && moduleBase.IsMainModule)
                        {
                            paramValue = moduleBlock.ParamList.FirstOrDefault(x => x.Param_N == paraNo);
                        }
                        else
                        {
                            paramValue = moduleBlock.ParamList.FirstOrDefault(x => x.Param_N == moduleBlockParam_N);
                            moduleBlockParam_N++;
                        }

                        if (paramValue != null)
                        {
                            var ddfParam = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paraNo);
                            if (ddfParam != null)
                            {
                                // Each value is stored as hex text of its bytes. The encoding
                                // depends on the field type: UTF-16 for TextEdit_String, and
                                // Encoding.Default for the fixed string types.
                                if (ddfParam.FieldType == FieldType.TextEdit_String)
                                {
                                    string hexString = Encoding.Unicode.GetBytes(paramValue.Value).ByteArrayToHexString();
                                    values.Add((ddfParam.Param_N, hexString, false));
                                }
                                else if (ddfParam.FieldType == FieldType.STRING32 || ddfParam.FieldType == FieldType.STRING10)
                                {
                                    string hexString = Encoding.Default.GetBytes(paramValue.Value).ByteArrayToHexString();
                                    values.Add((ddfParam.Param_N, hexString, false));
                                }
                                else if (ddfParam.FieldType == FieldType.IP || ddfParam.FieldType == FieldType.STRING8)
                                {
                                    // IP and STRING8 values are saved as Base64. They are decoded,
                                    // read as text with Encoding.Default, and then re-encoded to
                                    // bytes before the hex conversion.
                                    string defaultString = Encoding.Default.GetString(Convert.FromBase64String(paramValue.Value));
                                    string hexString = Encoding.Default.GetBytes(defaultString).ByteArrayToHexString();
                                    values.Add((ddfParam.Param_N, hexString, false));
                                }
                                else
                                {
                                    // Only for an EMC main module, a numeric or enum value written
                                    // without a "0x" prefix is turned into hex when it parses as
                                    // an int. For example, "255" becomes "0xFF" and "-1" becomes
                                    // "0xFFFFFFFF". Text that does not parse, such as "1.5", is
                                    // stored as it is.
                                    if (isFirstMainModule && (ddfParam.FieldType == FieldType.Float || ddfParam.FieldType == FieldType.REAL ||
                                                              ddfParam.FieldType == FieldType.Enum || ddfParam.FieldType == FieldType.LREAL ||
                                                              ddfParam.FieldType == FieldType.UFLOAT) &&
                                        !paramValue.Value.StartsWith("0x"))
                                    {
                                        if (!int.TryParse(paramValue.Value, out int int_value))
                                        {
                                            values.Add((ddfParam.Param_N, paramValue.Value, false));
                                        }
                                        else
                                        {
                                            var hexString = "0x" + int_value.ToString("X");
                                            values.Add((ddfParam.Param_N, hexString, false));
                                        }
                                    }
                                    else
                                    {
                                        values.Add((ddfParam.Param_N, paramValue.Value, false));
                                    }
                                }

                                // A saved address maps the parameter into W device space at that
                                // address with the parameter's size. If the address does not parse
                                // as a uint, or the space is not available, continue leaves this
                                // parameter without a mapping and also skips its comments. Its
                                // value has already been added to the list.
                                if (!string.IsNullOrWhiteSpace(paramValue.Address))
                                {
                                    if (!uint.TryParse(paramValue.Address, out uint address) || !IsSpaceAvailable(DataType.W, address, ddfParam.Size, null).Result)
                                    {
                                        continue;
                                    }

                                    var mappingInfo = new ParameterDeviceMappingInformation(ParameterDeviceMappingInformation.GetDescription(ddfParam),
                                                                                            ddfParam.Param_N,
                                                                                            DataType.W,
                                                                                            address,
                                                                                            ddfParam.Size);
                                    ddfParam.MappingInformation = mappingInfo;
                                }

                                // Every user comment slot of the DDF parameter is overwritten.
                                // Slots beyond the saved comments are cleared; for example, 3
                                // slots and 1 saved comment leave slots 1 and 2 empty. A null
                                // comment array leaves the existing comments untouched.
                                if (paramValue.Comments != null)
                                {
                                    for (int userCommentIndex = 0; userCommentIndex < ddfParam.UserComments.Length; userCommentIndex++)
                                    {
                                        if (userCommentIndex >= paramValue.Comments.Length)
                                        {
                                            ddfParam.SetUserComment(userCommentIndex, string.Empty);
                                        }
                                        else
                                        {
                                            ddfParam.SetUserComment(userCommentIndex, paramValue.Comments[userCommentIndex]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // All gathered values are applied in a single call after every parameter has been
                // visited.
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetValues(values);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns Guid.Empty (default) when CanAddRack refuses, and otherwise whatever the
        /// EntityRack overload returns. insertRackId is passed through to that overload unchanged.
        /// </summary>
        private Guid AddRackInfo(int deviceId, Guid insertRackId = default, bool isNeedToAddPowerModule = true)
        {
            if (!CanAddRack())
            {
                return default;
            }

            // The rack is built with the node's shared _AutoSyncId so that it takes part in the
            // same synchronization as the other racks.
            EntityRack rackInfo = new EntityRack(deviceId, autoSyncId: _AutoSyncId, false);
            //Superrack does not need to install power supply automatically
            if (isNeedToAddPowerModule)
            {
                InitPowerModule(rackInfo);
            }

            //Add superrack backplane wireless unit for type conversion
            if (!IsSameRackType(deviceId) && rackInfo.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.WirelessCommModule)
            {
                SwitchAllRack();
            }

            // The overload taking the built EntityRack performs the actual insertion.
            return AddRackInfo(rackInfo, insertRackId);
        }

        /// <summary>
        /// Unlike the overload above, this one does not check CanAddRack, add a power module or
        /// switch rack types. It forces the given id onto the new rack so that references to that
        /// id still resolve.
        /// </summary>
        private Guid AddRackInfoWithExistedRackId(int deviceId, Guid existedRackId)
        {
            EntityRack rackInfo = new EntityRack(deviceId, autoSyncId: _AutoSyncId, false) { Id = existedRackId };
            return AddRackInfo(rackInfo, default);
        }

        /// <summary>
        /// Handles only RedundantModeChanged packets in full; any other packet type is just
        /// forwarded through RedundantModeNotify with the master rack id. The rack conversion at
        /// the end runs for every mode-change packet, even when there is no main module or
        /// redundancy is unsupported.
        /// </summary>
        private void ChangeRedundantModeEvent(AhRedundantPacket redundantPacket)
        {
            if (redundantPacket.PacketType == RedundantPacketType.RedundantModeChanged)
            {
                bool isRedundant = redundantPacket.Status;
                var moduleInfo = GetMainModuleInfo();
                if (moduleInfo != null && IsSupportRedundantMode())
                {
                    // Pruning happens only when redundancy is being turned on. The sync call after
                    // it then mirrors the already pruned master rack.
                    EntityRack masterRack = GetMasterRack();
                    if (isRedundant && masterRack != null)
                    {
                        //Remove extra modules that the main rack does not allow to be installed
                        foreach (var module in masterRack.GetModuleInfoList())
                        {
                            // Power modules and the main module are always kept. Any other module
                            // is removed if the master rack reports that it cannot be appended in
                            // redundant mode for its product code.
                            if (module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdFuncName != DetailModuleType.Power &&
                                !module.IsMainModule && !masterRack.CanAppendModuleInEnableRedundantMode(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode, isRedundant).Result)
                            {
                                masterRack.RemoveModuleByModuleId(module.Id);
                            }
                        }
                    }
                    //Sync master rack to redundant rack.
                    SyncMasterRackAndRedundantRack();

                    // The redundant rack id is included only when a redundant rack exists. The
                    // sync above sets RedundantRackInfo to null when redundant mode is reported as
                    // disabled.
                    if (RedundantModeNotify != null && RedundantRackInfo != null)
                    {
                        RedundantModeNotify.Invoke(new RedundantModeEventArgs()
                        {
                            NodeId = Id,
                            MasterRackId = masterRack.Id,
                            RedundantRackId = RedundantRackInfo.Id,
                            RedundantPacket = redundantPacket
                        });
                    }
                    else
                    {
                        RedundantModeNotify.Invoke(new RedundantModeEventArgs()
                        {
                            NodeId = Id,
                            MasterRackId = masterRack.Id,
                            RedundantPacket = redundantPacket
                        });
                    }

                    // Only an AhCpu560 that reports IsRedundant gets these resets. Parameter 306
                    // is cleared from 1 to "0000" (0.ToString("X4")); any other value is left as
                    // it is.
                    if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration is AhCpu560 cpu560 && cpu560.IsRedundant)
                    {
                        var redundantValue = cpu560.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 306);
                        if (redundantValue.GetValue().ConvertHexStringToInt32() == 1)
                        {
                            redundantValue.SetValue(0.ToString("X4"));
                        }

                        //Reset redundant parameters for EN
                        var enlist = GetAllModuleInfoList().Where(x => x.Modulebase.FieldBus.HardwareConfiguration is AhXxEn);
                        if (enlist.Any())
                        {
                            foreach (var en in enlist)
                            {
                                var functionMode = en.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 1);
                                if (functionMode.GetValue().ConvertHexStringToInt32() == 1)
                                {
                                    functionMode.SetValue(0.ToString("X4"));
                                }
                                var redundantRecoMode = en.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 5);
                                if (redundantRecoMode.GetValue().ConvertHexStringToInt32() == 1)
                                {
                                    redundantRecoMode.SetValue(0.ToString("X4"));
                                }
                                var exchangePriority = en.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 18);
                                if (redundantRecoMode.GetValue().ConvertHexStringToInt32() == 0)
                                {
                                    exchangePriority.SetValue(1.ToString("X4"));
                                }
                            }
                        }
                    }
                }
                //Convert the non-redundant rack to the redundant rack,if someone install automatic RM
                if (RackInfoList.Where(x => x.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.WirelessCommModule)
                                .Any(x => !x.Name.Contains("R")))
                {
                    ConvertAllRackToRedundant();
                }
            }
            else
            {
                // Packets other than RedundantModeChanged change no rack state and are only
                // forwarded.
                RedundantModeNotify.Invoke(new RedundantModeEventArgs()
                {
                    NodeId = Id,
                    MasterRackId = GetMasterRack().Id,
                    RedundantPacket = redundantPacket
                });
            }
        }

        /// <summary>
        /// Does nothing in online mode or when IsRedundantModeEnabled returns null. When redundancy
        /// is off, the redundant rack is dropped. When it is on, the redundant rack is either
        /// rebuilt from scratch or patched slot by slot to match the master rack.
        /// </summary>
        private void SyncMasterRackAndRedundantRack()
        {
            if (this.IsOnlineMode)
            {
                return;
            }
            bool? isRedundant = this.IsRedundantModeEnabled();
            if (isRedundant.HasValue)
            {
                if (isRedundant.Value)
                {
                    var masterRack = this.GetMasterRack();
                    // A full rebuild happens when there is no redundant rack yet or its DeviceId
                    // differs from the master's. Otherwise the existing rack is updated in place.
                    if (this.RedundantRackInfo == null || masterRack.DeviceId != this.RedundantRackInfo.DeviceId)
                    {
                        this.RedundantRackInfo = new EntityRack(masterRack.DeviceId, autoSyncId: this._AutoSyncId, isRedundantRack: true);
                        var masterRackModuleList = masterRack.GetModuleInfoList();
                        var masterRackIndex = this.RackInfoList.FindIndex(x => x.Id == masterRack.Id);
                        for (int masterRackModuleListIndex = 0; masterRackModuleListIndex < masterRackModuleList.Count; masterRackModuleListIndex++)
                        {
                            var curModuleInfo = masterRackModuleList[masterRackModuleListIndex];
                            // The CPU is cloned from the master into the first redundant slot that
                            // supports a CPU. If no slot supports a CPU, the CPU is skipped. If
                            // adding the clone fails, the break stops copying all remaining
                            // modules.
                            if (curModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CPU)
                            {
                                var cpuSlot = this.RedundantRackInfo.SlotInfoList.FirstOrDefault(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.CPU));
                                if (cpuSlot == null)
                                {
                                    continue;
                                }

                                var slotIndex = this.RedundantRackInfo.SlotInfoList.ToList().FindIndex(x => x == cpuSlot);

                                if (this.RedundantRackInfo.AddModuleToSlot(curModuleInfo.Clone(), slotIndex).Result) //Drop down techniques:Clone the module in the main rack。
                                {
                                    continue;
                                }
                                else
                                {
                                    break;  //CPU installation failed and no further processing.
                                }
                            }
                            else if (curModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.Power)
                            {
                                int slotCountNotInclueCpuInRedundant = this.RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y ==
                                                                                                                 DetailModuleType.Power)).Count();
                                int slotCountNotInclueCpuInMaster = this.RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y ==
                                                                                                               DetailModuleType.Power)).Count();
                                int spaceSlot = slotCountNotInclueCpuInRedundant - slotCountNotInclueCpuInMaster;
                                var curSlotIndex = this.RackInfoList[masterRackIndex].GetSlotIndex(curModuleInfo.Id);
                                var deviceId = DiaReader.GetDiaDeviceIdByProdCode(curModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode);
                                var clonedModuleInfo = this.CreateModuleInfo(deviceId.ReturnValue, false, false, this.IsMaster, "");
                                clonedModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile = curModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile;
                                // A failed add stops the copy, leaving the remaining master
                                // modules without counterparts.
                                if (!this.RedundantRackInfo.AddModuleToSlot(clonedModuleInfo, curSlotIndex + spaceSlot).Result)
                                {
                                    break;
                                }
                            }

                        }
                        // Power modules are skipped in the loop above; InitPowerModule adds the
                        // redundant rack's power module here instead.
                        this.InitPowerModule(this.RedundantRackInfo);
                    }
                    else
                    {
                        // Both slot lists are indexed by the same position, relying on the
                        // matching DeviceId checked above. Slots holding Power or CPU modules in
                        // the master are never touched.
                        var redundantSlotList = this.RedundantRackInfo.SlotInfoList.ToList();
                        var masterSlotList = masterRack.SlotInfoList.ToList();
                        for (int slotIndex = 0; slotIndex < masterRack.SlotInfoList.Count(); slotIndex++)
                        {
                            var masterModuleInfo = masterSlotList[slotIndex].ModuleInfo;
                            if (masterModuleInfo != null &&
                                (masterModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power ||
                                 masterModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CPU))
                            {
                                continue;
                            }

                            // The master slot is the reference for each position. An empty master
                            // slot empties the redundant slot, and an empty redundant slot
                            // receives a newly created module. A module whose ProdBriefName
                            // differs is replaced. A module with the same ProdBriefName is left as
                            // it is, keeping its own parameters.
                            if (masterModuleInfo == null)
                            {
                                this.RedundantRackInfo.RemoveModuleBySlot(slotIndex);
                            }
                            else if (redundantSlotList[slotIndex].ModuleInfo == null)
                            {
                                var deviceId = DiaReader.GetDiaDeviceIdByProdCode(masterModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode);
                                var clonedModuleInfo = this.CreateModuleInfo(deviceId.ReturnValue, false, false, this.IsMaster, "");
                                clonedModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile = masterModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile;
                                this.RedundantRackInfo.AddModuleToSlot(clonedModuleInfo, slotIndex);
                            }
                            else if (masterModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdBriefName !=
                                     redundantSlotList[slotIndex].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdBriefName)
                            {
                                var deviceId = DiaReader.GetDiaDeviceIdByProdCode(masterModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode);
                                var clonedModuleInfo = this.CreateModuleInfo(deviceId.ReturnValue, false, false, this.IsMaster, "");
                                this.RedundantRackInfo.RemoveModuleBySlot(slotIndex);
                                clonedModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile = masterModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile;
                                this.RedundantRackInfo.AddModuleToSlot(clonedModuleInfo, slotIndex);
                            }
                        }
                    }
                }
                else
                {
                    // Redundant mode reported as disabled discards the redundant rack entirely.
                    this.RedundantRackInfo = null;
                }
            }
        }
        /// <summary>
        /// Convert the MS to D relation table to CheckSum
        /// </summary>
        /// <param name="ahSeries"></param>
        /// <returns></returns>
        private ushort CalMStoDChecksum(AhSeriesInfo ahSeries)
        {
            // Builds a table in memory, then sums it as 16-bit big-endian words and returns the
            // two's complement of that sum. Adding the result to the sum therefore gives 0 modulo
            // 0x10000.
            byte[] mstoDTable = null;
            ushort mstoDSize = 0;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    foreach (var rackInfo in ahSeries.RackInfoList)
                    {
                        foreach (var slotInfo in rackInfo.SlotInfoList)
                        {
                            // Only slots with at least one MS-to-D entry contribute. Each such
                            // slot writes a header of the rack's BID and the slot's SID, without
                            // ReverseBytes.
                            if (slotInfo.AhMsToDDataList.Count >= 1)
                            {
                                bw.Write(rackInfo.BID);
                                bw.Write(slotInfo.SID);
                                foreach (var msToD in slotInfo.AhMsToDDataList)
                                {
                                    // Each entry expands into Size pairs: the MS number, and D
                                    // numbers counting up from DNumber. For example, MsNumber 5,
                                    // DNumber 100 and Size 3 give (5,100), (5,101) and (5,102).
                                    // mstoDSize counts these pairs as a ushort.
                                    for (int i = 0; i < msToD.Size; i++)
                                    {
                                        bw.Write(msToD.MsNumber.ReverseBytes());
                                        bw.Write(((uint)(msToD.DNumber + i)).ReverseBytes());
                                        mstoDSize++;
                                    }
                                }
                            }
                        }
                    }
                    // A node with no pairs returns 0 without building the table.
                    if (mstoDSize < 1)
                    {
                        return 0;
                    }
                    // The pair count is appended after all pairs, so it is included in the
                    // checksum.
                    bw.Write(mstoDSize.ReverseBytes());
                    mstoDTable = ms.ToArray();
                }
            }

            int sum = 0;
            using (MemoryStream ms = new MemoryStream(mstoDTable))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    // Each word is passed through ReverseBytes after reading, matching how the
                    // values were written. The sum is kept in an int.
                    while (!br.EOF())
                    {
                        ushort item = br.ReadUInt16().ReverseBytes();
                        sum += item;
                    }
                }
            }

            // For example, a sum of 0x0003 gives ~sum & 0xFFFF = 0xFFFC, and adding 1 gives
            // 0xFFFD. When the low 16 bits of the sum are 0, the result 0x10000 becomes 0 when
            // cast to ushort.
            return (ushort)((~sum & 0xFFFF) + 1);
        }

        /// <summary>
        /// Decides by the DIA rack name alone: any name containing "ER" or "MR" as a substring
        /// counts.
        /// </summary>
        private bool IsDoublePowerRack(int deviceId)
        {
            string rackName = DiaReader.GetRackName(deviceId);
            return rackName.Contains("ER") || rackName.Contains("MR");
        }

        /// <summary>
        /// Both AH500 and the generic AH series map to DeviceType.AH500. Any series not listed
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private DeviceType GetDeviceTypeByRoughProductSeries(RoughProductSeries roughProductSeries)
        {
            if (roughProductSeries is RoughProductSeries.AH500 || roughProductSeries is RoughProductSeries.AH)
            {
                return DeviceType.AH500;
            }

            if (roughProductSeries is RoughProductSeries.AH100)
            {
                return DeviceType.AH100;
            }

            if (roughProductSeries is RoughProductSeries.AH300)
            {
                return DeviceType.AH300;
            }

            throw new ArgumentOutOfRangeException(nameof(roughProductSeries));
        }

        /// <summary>
        /// Resolves the product code to a DIA device id and replaces the given rack with that
        /// device type.
        /// </summary>
        private void SwitchExtensionRack(Guid replaceRackId, string destProdCode)
        {
            var destDeviceId = DiaReader.GetDiaDeviceIdByProdCode(destProdCode);

            ReplaceRack(replaceRackId, destDeviceId.ReturnValue);
        }

        /// <summary>
        /// Produces uppercase hex text with a "0x" prefix. u16 values are padded to 4 digits and
        /// u32 values to 8, so "0x1a" as u16 becomes "0x001A" and "ff" as u32 becomes "0x000000FF".
        /// PadLeft never shortens longer values. u8 parameters return GetValue() instead.
        /// </summary>
        internal static string GetFormattedParameterValue(IDdfParameterValue paramValue)
        {
            string paraValue = paramValue.Value;
            // Only the lowercase "0x" prefix is removed, so text written with "0X" keeps it and
            // then gains a second prefix.
            string cleanedValue = paraValue.Replace("0x", string.Empty);
            cleanedValue = cleanedValue.Replace("0x", string.Empty);

            if (paramValue.Type == "u8")
            {
                paraValue = paramValue.GetValue();
            }
            else if (paramValue.Type == "u16")
            {
                paraValue = "0x" + cleanedValue.PadLeft(4, '0').ToUpperInvariant();
            }
            else if (paramValue.Type == "u32")
            {
                paraValue = "0x" + cleanedValue.PadLeft(8, '0').ToUpperInvariant();
            }
            else
            {
                // Types other than u8, u16 and u32 get no padding.
                paraValue = "0x" + cleanedValue.ToUpperInvariant();
            }

            return paraValue;
        }

        /// <summary>
        /// AhXxEmc modules move to the latest DDF version; all other modules move to the version
        /// closest to "01.00.00". Parameters are reset to defaults afterwards so that they match
        /// the newly selected version.
        /// </summary>
        private void ResetModuleDdfVersionByConvention(ModuleInfo module)
        {
            if (module.Modulebase.FieldBus.HardwareConfiguration is AhXxEmc)
            {
                module.Modulebase.FieldBus.HardwareConfiguration.ChangeToLatestDdfVersion();
            }
            else
            {
                module.Modulebase.FieldBus.HardwareConfiguration.ChangeToClosetDdfVersion("01.00.00", false);
            }

            module.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();
        }
    }
}
