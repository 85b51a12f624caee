/*
 * Checks whether a slave device's project configuration still matches the readonly customized
 * settings that a restriction defines for the nearest previous ESI revision.
 * CheckDeviceOverwritingConsistency is the entry point. It picks the revision setting, then calls
 * CheckInitCmdsOverwriteConsistency and CheckPdoMappingConsistency for the device-level data and
 * for each slot module that has its own setting. All three methods share the caller's messages
 * list. After a failed sub-check the entry method keeps going, so messages from several failures
 * can pile up before the combined result is returned.
 */
#pragma warning disable CS0612 // Type or member is obsolete

using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.EtherCAT.Structure;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public partial class XmlCustomizedEtherCATRuleManager : PropertyObservable, ICustomizedEtherCATRuleManager
    {
        /// <summary>
        /// Returns false when any readonly part of the matching revision setting differs from the
        /// slave's current init commands or PDO mappings. It returns true when the restriction has
        /// no overwrite info for the slave's ESI device.
        /// </summary>
        private static bool CheckDeviceOverwritingConsistency(List<string> messages, IRestriction restriction, NodeInfo_ECAT_DeviceBase slave)
        {
            // Starts true and is only lowered; later checks still run after a failure so that each
            // can add its message.
            var result = true;
            if (restriction.TryGetSlaveOverwriteInfoByEsiDevice(slave.DeviceInfo.EsiDevice, out ISlaveDevice slaveDevice))
            {
                // The revision checks below run only when the station address is outside the range
                // of NumberRestrictionForDeviceNotInDefinedGroup. For an address inside that range
                // the method falls through to return true.
                if (!restriction.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup.IsSlaveAddressInRange(slave.Information.StationAddress))
                {
                    //就算slave的address不對還是繼續跑完,這個function的回傳會再外面決定

                    if (restriction.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup.IsSlaveAddressInRange(slave.Information.StationAddress))
                    {
                        return true;
                    }
                    // Picks the setting of the nearest revision at or before the slave's
                    // RevisionNo. A failed result means no such earlier revision is defined.
                    SolsaVel.Common.Utility.MyResult<SolsaVel.Common.Interface.DescriptionFile.GarriRa.IDeviceCustomizedSetting> settingResult = slaveDevice.GetSettingOfNearestPreviousRevision(slave.DeviceInfo.EsiDevice.RevisionNo);
                    if (!settingResult.Result)
                    {
                        // The revision is shown as eight hex digits; for example, revision 0x12
                        // prints as "00000012".
                        messages.Add(string.Format("{0} is not supported, its revision({1}) too old.", slave.Information.Name, slave.DeviceInfo.EsiDevice.RevisionNo.ToString("X8")));
                        // Returns at once, so no init-command or PDO check runs for an unsupported
                        // revision.
                        return false;
                    }
                    var revisionOverwrite = settingResult.ReturnValue;

                    // The init-command check adds its own message on failure, so only the result
                    // is recorded here.
                    if (!CheckInitCmdsOverwriteConsistency(messages, slave, revisionOverwrite))
                    {
                        result = false;
                    }

                    // Only a readonly Rx overwrite is compared; an editable one lets the user
                    // change the mapping freely.
                    if (revisionOverwrite.OverwriteRxPdos.IsReadonly)
                    {
                        // Only assigned PDOs not tied to a slot are taken here; slot-bound PDOs
                        // are checked per module in the loop below.
                        IEnumerable<PdoInfo> pdos = slave.PdoMappingImpl.RxPdosInternal.Where(x => x.IsAssigned && x.DependingSlotIndex == null);
                        IEnumerable<IOverwritePdo> overwritePdos = revisionOverwrite.OverwriteRxPdos.PdoSettings;

                        // A count mismatch short-circuits the call, so this failure adds no
                        // message to the list.
                        if ((pdos.Count() != overwritePdos.Count() || !CheckPdoMappingConsistency(messages, slave, pdos, overwritePdos, PdoMappingType.RxPdo, null, null, null)))
                        {
                            result = false;
                        }
                    }

                    // Same check as the Rx block, for the Tx side.
                    if (revisionOverwrite.OverwriteTxPdos.IsReadonly)
                    {
                        IEnumerable<PdoInfo> pdos = slave.PdoMappingImpl.TxPdosInternal.Where(x => x.IsAssigned && x.DependingSlotIndex == null);
                        IEnumerable<IOverwritePdo> overwritePdos = revisionOverwrite.OverwriteTxPdos.PdoSettings;

                        if ((pdos.Count() != overwritePdos.Count() || !CheckPdoMappingConsistency(messages, slave, pdos, overwritePdos, PdoMappingType.TxPdo, null, null, null)))
                        {
                            result = false;
                        }
                    }

                    // Slots without a module are skipped. A module whose ident has no entry in
                    // ModuleSettings is not checked at all.
                    foreach (SlotInfo slot in slave.Slots.SlotInfoList.Where(x => x.Module != null).ToList())
                    {
                        IModuleCustomizedSetting moduleSetting = revisionOverwrite.ModuleSettings.FirstOrDefault(x => x.ModuleIdent == slot.Module.Ident);
                        if (moduleSetting != null)
                        {
                            if (moduleSetting.OverwriteRxPdos.IsReadonly)
                            {
                                // Takes only the assigned PDOs whose DependingSlotIndex equals
                                // this slot's index.
                                List<PdoInfo> sortedPdos = slave.PdoMappingImpl.RxPdosInternal.Where(x => x.IsAssigned && x.DependingSlotIndex == slot.Index).ToList();
                                List<IOverwritePdo> overwritePdos = moduleSetting.OverwriteRxPdos.PdoSettings.ToList();

                                // Passing the slot index, slot group and slot makes the callee
                                // shift ESI indexes by the slot offsets before comparing.
                                if (sortedPdos.Count() != overwritePdos.Count() || !CheckPdoMappingConsistency(messages, slave, sortedPdos, overwritePdos, PdoMappingType.RxPdo, slot.Index, slave.Slots, slot))
                                {
                                    result = false;
                                }
                            }

                            if (moduleSetting.OverwriteTxPdos.IsReadonly)
                            {
                                List<PdoInfo> sortedPdos = slave.PdoMappingImpl.TxPdosInternal.Where(x => x.IsAssigned && x.DependingSlotIndex == slot.Index).ToList();
                                List<IOverwritePdo> overwritePdos = moduleSetting.OverwriteTxPdos.PdoSettings.ToList();

                                if (sortedPdos.Count() != overwritePdos.Count() || !CheckPdoMappingConsistency(messages, slave, sortedPdos, overwritePdos, PdoMappingType.TxPdo, slot.Index, slave.Slots, slot))
                                {
                                    result = false;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <param name="pdos">不在slot裡面的固定pdo mapping</param>
        /// <param name="overwritePdos">設定檔中不在slot裡面的固定pdo mapping</param>
        /// <param name="slotIndex">如果是slot裡的pdo mapping，此值為mapping起始位置是哪個slot，反之為null</param>
        /// <param name="slotGroup">如果是slot裡的pdo mapping，此值為slot group是哪個group，反之為null</param>
        /// <param name="slotInfo">如果是slot裡的pdo mapping，此值為slot本身，反之為null</param>
        private static bool CheckPdoMappingConsistency(List<string> messages, NodeInfo_ECAT_DeviceBase slave, IEnumerable<PdoInfo> pdos, IEnumerable<IOverwritePdo> overwritePdos, PdoMappingType mappingType, uint? slotIndex, Slots slotGroup, SlotInfo slotInfo)
        {
            // Starts true. The first mismatch sets it to false, adds one message and stops the
            // whole comparison.
            bool result = true;

            // Picks the wording by mapping type. It captures messages and slave from the enclosing
            // method.
            void AddErrorMessage()
            {
                switch (mappingType)
                {
                    case PdoMappingType.TxPdo:
                        messages.Add(string.Format("The tx pdo mapping of {0} is not correct, please try to reset it to fix it.", slave.Information.Name));
                        break;
                    case PdoMappingType.RxPdo:
                        messages.Add(string.Format("The rx pdo mapping of {0} is not correct, please try to reset it to fix it.", slave.Information.Name));
                        break;
                    default:
                        messages.Add(string.Format("The pdo mapping of {0} is not correct, please try to reset it to fix it.", slave.Information.Name));
                        break;
                }
            }

            IReadOnlyList<IPdoType> rxPdoList, txPdoList;
            // The ESI PDO lists are only needed for slot modules. For device-level PDOs they stay
            // empty and are never read, because slotIndex is null in that case.
            if (slotInfo != null)
            {
                EsiReader.GetPdoListsByModuleIdent(slave.DeviceInfo, slotInfo.Module.Ident, out rxPdoList, out txPdoList);
            }
            else
            {
                rxPdoList = new List<IPdoType>();
                txPdoList = new List<IPdoType>();
            }


            foreach (var overwritePdo in overwritePdos)
            {
                // Stays 0 for device-level PDOs, so the overwrite index is used as is.
                uint offset = 0;

                // slot module有設定模組是從哪個slot group開始
                // 需要往前跳若干index，以及修改index_offset
                IPdoType esiDevicePdo = null;
                if (slotIndex != null)
                {
                    if (mappingType == PdoMappingType.RxPdo)
                    {
                        // The ESI PDO with the same unshifted index supplies the DependOnSlot and
                        // DependOnSlotGroup flags for the offset calculation.
                        esiDevicePdo = rxPdoList.FirstOrDefault(x => x.Index.Value == overwritePdo.Index);
                    }
                    else if (mappingType == PdoMappingType.TxPdo)
                    {
                        esiDevicePdo = txPdoList.FirstOrDefault(x => x.Index.Value == overwritePdo.Index);
                    }
                    else
                    {
                        // A mapping type other than Rx or Tx cannot be matched against ESI and
                        // fails the check.
                        result = false;
                        AddErrorMessage();
                        break;
                    }
                    if (esiDevicePdo == null)
                    {
                        result = false;
                        AddErrorMessage();
                        break;
                    }
                    // The PDO index offset is derived from the slot index, the slot and slot-group
                    // increments, and the ESI dependency flags.
                    offset = OffsetUtility.GetSlotPdoOffset(slotIndex.Value, slotGroup.SlotPdoIncrement, slotInfo.SlotPdoIncrement
                        , slotGroup.SlotGroupPdoIncrement, slotInfo.SlotGroupPdoIncrement, esiDevicePdo.Index.DependOnSlot, esiDevicePdo.Index.DependOnSlotGroup);
                }

                // Looks up the project PDO at the shifted index; for example, overwrite index
                // 0x1600 with offset 0x10 finds project PDO 0x1610. Entries marked Remove are left
                // out.
                List<PdoEntryInfo> slotPdoEntry = pdos.FirstOrDefault(x => x.Index == overwritePdo.Index + offset).PdoEntries.Where(x => x.ModifySymbol != Pdo.ModifySymbol.Remove).ToList();

                // The overwrite entry count must equal the number of project entries that are not
                // removed.
                if (overwritePdo.EntryList.Count != slotPdoEntry.Where(x => x.ModifySymbol != Pdo.ModifySymbol.Remove).Count())
                {
                    result = false;
                    AddErrorMessage();
                    break;
                }

                // Stays 0 for device-level PDOs, so entry indexes are compared unshifted.
                uint indexOffset = 0;

                // slot module有設定模組是從哪個slot group開始
                // 需要往前跳若干index，以及修改index_offset
                if (slotIndex != null)
                {
                    if (esiDevicePdo == null)
                    {
                        result = false;
                        AddErrorMessage();
                        break;
                    }
                    // The entry index offset comes from the slot's index increments, not from the
                    // PDO increments used above.
                    indexOffset = OffsetUtility.GetSlotPdoIndexOffset(slotIndex.Value, slotGroup.SlotIndexIncrement, slotInfo.SlotIndexIncrement
                        , slotGroup.SlotGroupIndexIncrement, slotInfo.SlotGroupIndexIncrement, esiDevicePdo.Index.DependOnSlot, esiDevicePdo.Index.DependOnSlotGroup);
                }

                // Entries are paired by position. The counts were checked equal above, so idx
                // stays within slotPdoEntry.
                foreach ((IOverwritePdoEntry overwritePdoEntry, int idx) in overwritePdo.EntryList.Select((x, idx) => (x, idx)))
                {
                    // For example, overwrite entry 0x6000:01 with an indexOffset of 0x10 must
                    // match project entry 0x6010:01 at the same position.
                    if (slotPdoEntry[idx].Index != overwritePdoEntry.Index + indexOffset || slotPdoEntry[idx].Subindex != overwritePdoEntry.SubIndex)
                    {
                        result = false;
                        AddErrorMessage();
                        // This break leaves only the entry loop; the check after it ends the PDO
                        // loop.
                        break;
                    }
                }

                if (!result)
                    break;
            }
            return result;
        }

        private static bool CheckInitCmdsOverwriteConsistency(List<string> messages, NodeInfo_ECAT_DeviceBase slave, IDeviceCustomizedSetting revisionOverwrite)
        {
            // Collects the outcome of the device-level and per-slot comparisons. A single message
            // is added at the end if any of them fails.
            bool result = true;

            List<InitCommand.InitCommand> slaveInitCmds;

            // The readonly branch handles device-level commands only. Slot-bound commands are
            // handled by the slot loop below.
            if (revisionOverwrite.OverwriteInitCmds.IsReadonly)
            {
                // Commands marked Remove and commands belonging to a slot are excluded from the
                // device-level comparison.
                slaveInitCmds = slave.InitCommandBehavior.InitCommands.Where(x => x.ModifySymbol != SolsaVel.ProjectFile.V0008.ModifySymbol.Remove && x.DependingSlot == null).ToList();
                // With UseOriginalSettingOfEsi set, the comparison uses CompareInitCmdsReadonly
                // with no slot arguments instead of the listed overwrite commands.
                if (revisionOverwrite.OverwriteInitCmds.UseOriginalSettingOfEsi)
                {
                    result = CompareInitCmdsReadonly(slave, result, slaveInitCmds, null, null, null);
                }
                else
                {
                    // Matching depends on order: each overwrite command is compared only with the
                    // current first remaining slave command.
                    foreach (var overwriteCmd in revisionOverwrite.OverwriteInitCmds.InitCmds)
                    {
                        bool isMatched = false;
                        if (slaveInitCmds.Any())
                        {
                            InitCommand.InitCommand slaveInitCmd = slaveInitCmds.FirstOrDefault();
                            // A null CompleteAccess in the overwrite command accepts either value
                            // on the slave command.
                            if (overwriteCmd.Index == slaveInitCmd.Index && overwriteCmd.SubIndex == slaveInitCmd.SubIndex && (overwriteCmd.CompleteAccess == null || overwriteCmd.CompleteAccess == slaveInitCmd.CompleteAccess))
                            {
                                result = CompareInitCommandValue(slave, result, overwriteCmd, slaveInitCmd);
                                // A value mismatch stops the loop; the message is added at the end
                                // of the method.
                                if (!result)
                                    break;

                                // Transitions are compared as sets, so their order and any
                                // duplicates do not matter.
                                HashSet<Transition> overwriteCmdTransitionList = overwriteCmd.TransitionList.ToHashSet();

                                // Only transitions marked Checked on the slave command take part
                                // in the comparison.
                                HashSet<Transition> initCmdTransitionList = slaveInitCmd.TransitionList.Where(x => x.Checked).Select(x => x.Transition).ToHashSet();

                                if (overwriteCmdTransitionList.SetEquals(initCmdTransitionList))
                                {
                                    isMatched = true;
                                }
                            }
                        }
                        // A missing slave command, a different index or subindex, or a different
                        // transition set all fail here.
                        if (!isMatched)
                        {
                            result = false;
                            break;
                        }
                        // Removes the matched command so that the next overwrite command is
                        // compared with the next slave command. Slave commands still left after
                        // the loop do not change the result.
                        slaveInitCmds.RemoveAt(0);
                    }

                }
            }
            else
            {
                // not readonly
                slaveInitCmds = slave.InitCommandBehavior.InitCommands.Where(x => x.ModifySymbol != SolsaVel.ProjectFile.V0008.ModifySymbol.Remove && x.DependingSlot == null).ToList();
                var overwriteCmds = revisionOverwrite.OverwriteInitCmds.InitCmds;
                // Failure is taken from the out flag and combined with the earlier result.
                CompareInitCmdsNonReadonly(slave, slaveInitCmds, overwriteCmds, null, null, null, out bool isCompareSucceeds);
                result &= isCompareSucceeds;
            }

            // Each slot with a module is checked only if its module ident has a setting in
            // ModuleSettings.
            foreach (var slot in slave.Slots.SlotInfoList.Where(x => x.Module != null))
            {
                IModuleCustomizedSetting moduleSetting = revisionOverwrite.ModuleSettings.FirstOrDefault(x => x.ModuleIdent == slot.Module.Ident);
                if (moduleSetting != null)
                {
                    // Takes the non-removed commands bound to this slot's index.
                    slaveInitCmds = slave.InitCommandBehavior.InitCommands.Where(x => x.ModifySymbol != SolsaVel.ProjectFile.V0008.ModifySymbol.Remove && x.DependingSlot == slot.Index).ToList();
                    if (moduleSetting.OverwriteInitCmds.IsReadonly)
                    {
                        // The returned value replaces result, and the current result is passed in
                        // for the callee to use.
                        result = CompareInitCmdsReadonly(slave, result, slaveInitCmds, slot.Index, slave.Slots, slot);
                    }
                    else
                    {

                        // Its result is combined into result, so a mismatch fails the check and
                        // adds the message.
                        CompareInitCmdsNonReadonly(slave, slaveInitCmds, moduleSetting.OverwriteInitCmds.InitCmds, slot.Index, slave.Slots, slot, out bool isCompareSucceeds);
                        result &= isCompareSucceeds;
                    }
                }
            }

            // Every init-command failure, device-level or slot-level, leads to this one message.
            if (!result)
            {
                messages.Add(string.Format("The initial commands of {0} is not correct, please try to reset it to fix it.", slave.Information.Name));
            }

            return result;
        }

    }
}
