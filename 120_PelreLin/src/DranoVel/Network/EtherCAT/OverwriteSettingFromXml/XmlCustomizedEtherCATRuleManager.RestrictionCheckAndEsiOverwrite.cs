/*
 * Checks a network's slave count and station addresses against a restriction, and rewrites a
 * device's PDO assignment and entries from customized overwrite settings.
 * CheckCountAndAddressRange applies the overall minimum and maximum itself, then hands per-group
 * checks to the restriction, grouping slaves by ESI profile number or by device group name.
 * MasterNode_OnMasterModuleChanged reloads Restriction from the product code and firmware version,
 * and falls back to DEFAULT_RESTRICTION. ResetPdoBySlotNo finds a module's overwrite setting by
 * its ident and calls SetPdos for Rx and/or Tx PDOs. SetPdos first clears the assignments in
 * scope, then assigns and rebuilds each PDO the overwrite names.
 */
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public partial class XmlCustomizedEtherCATRuleManager : PropertyObservable, ICustomizedEtherCATRuleManager
    {
        #region 限制檢查
        /// <summary>
        /// Returns false when a rule fails and adds one message per failure to messages.
        /// NoRestriction and GroupBy None return true, and any failure already recorded is ignored.
        /// The undefined-group early exit keeps the result found so far.
        /// </summary>
        private bool CheckCountAndAddressRange(List<string> messages, Network network, IRestriction restriction)
        {
            var countRestriction = restriction.NumberRestriction;
            // Copied from the field once, so both group checks below and the early exit use the
            // same value.
            bool areAddressesForUndefindGroup = _canUsingUndefinedDeviceAddress;

            bool result = true;
            var slavesCount = network.Slaves.Count;

            // Returning here happens before any check, so no message is added.
            if (countRestriction.NoRestriction) return true;

            // Check count range
            if (countRestriction.Min >= 0 && slavesCount < countRestriction.Min)
            {
                // A negative Min turns the lower bound off; with Min 2 and one slave, the result
                // becomes false and the message is formatted with 2.
                result = false;
                messages.Add(string.Format(Message_EtherCAT.ErrorSlavesShouldGreaterEqual, countRestriction.Min));
            }

            // Check count range for undefined group
            if (areAddressesForUndefindGroup)
            {
                var forUndefinedGroup = restriction.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup;
                // When devices outside defined groups are allowed and that group has no limit,
                // every later check is skipped, but the minimum-count result found above is kept.
                if (forUndefinedGroup.NoConstraint || forUndefinedGroup.Max < 0) return result;
            }

            // This check runs after the undefined-group exit, so when that exit is taken the
            // overall maximum is not enforced; a negative Max also turns it off. With Max 8 and 10
            // slaves, the result is false.
            if (countRestriction.Max >= 0 && slavesCount > countRestriction.Max)
            {
                result = false;
                messages.Add(string.Format(Message_EtherCAT.ErrorSlavesShouldLessEqual, countRestriction.Max));
            }

            // Each group case combines with &=, so a count failure found above survives a passing
            // group check.
            switch (countRestriction.GroupBy)
            {
                case NumberRestrictionGroupBy.ProfileNo:
                    {
                        // Keys come from GetEsiInfoProfileNo on each slave's DeviceInfo; each
                        // value lists (DeviceName, StationAddress) pairs for that profile.
                        var nodesGroupByProfileNo = network.Slaves.GroupBy(x => GetEsiInfoProfileNo(x.DeviceInfo)).ToDictionary(g => g.Key, g => g.Select(y => (y.Information.DeviceName, y.Information.StationAddress)).ToList());
                        result &= restriction.CheckCountAndAddressRangeByProfileNo(nodesGroupByProfileNo, areAddressesForUndefindGroup, out var messageFromRestriction);
                        messages.AddRange(messageFromRestriction);
                        break;
                    }
                case NumberRestrictionGroupBy.DeviceGroupName:
                    {
                        // Slaves in known groups supply per-group counts and name/address lists;
                        // slaves in unknown groups go to the restriction as one flat list.
                        GroupSlaveByGroupName(network.Slaves, out var withKnwonGroupSlaves, out var withUnkownGroupSlaves);
                        var countDictGroupByName = withKnwonGroupSlaves.ToDictionary(x => x.Key, x => x.Value.Count());
                        var addressDictByProfileWithName = withKnwonGroupSlaves.ToDictionary(x => x.Key, x => (IEnumerable<(string, uint)>)x.Value.Select(y => (y.Information.DeviceName, y.Information.StationAddress)).ToList());

                        result &= restriction.CheckCountAndAddressRangeByGroupName(countDictGroupByName, addressDictByProfileWithName, areAddressesForUndefindGroup, withUnkownGroupSlaves.Select(x => (x.Information.DeviceName, x.Information.StationAddress)).ToList(), out var messageFromRestriction);
                        messages.AddRange(messageFromRestriction);
                        break;
                    }
                case NumberRestrictionGroupBy.NoRestriction:
                    return true;
                default:
                    // Any other GroupBy value throws instead of passing.
                    throw new NotImplementedException();
            }
            return result;
        }
        /// <summary>
        /// Takes the product code from the master node's reference module; without a network, a
        /// fixed fallback string is returned.
        /// </summary>
        private string GetProdCodeFromNetwork()
        {
            var network = GetWeakNetwork();
            if (network == null) return "0x000000";

            var masterModule = network.MasterNode.ReferenceModule;
            return masterModule.ProdCode;
        }

        /// <summary>
        /// Same pattern as the product code, returning the master reference module's FWVer or a
        /// fixed fallback string.
        /// </summary>
        private string GetFWVerFromNetwork()
        {
            var network = GetWeakNetwork();
            if (network == null) return "00.00.00";

            var masterModule = network.MasterNode.ReferenceModule;
            return masterModule.FWVer;
        }

        /// <summary>
        /// Without a network, the default restriction is set and a change is raised explicitly.
        /// Otherwise the restriction is looked up by the values from _getProdCode and _getFWVer,
        /// and a failed lookup also leaves the default.
        /// </summary>
        private void MasterNode_OnMasterModuleChanged(object sender, EventArgs e)
        {
            var network = GetWeakNetwork();

            if (network == null)
            {
                Restriction = DEFAULT_RESTRICTION;
                OnPropertyChanged(nameof(Restriction));
                return;
            }

            var restrictionResult = ObledexEtherCATReader.GetRestrictionByProdCodeAndFWVer(_getProdCode(), _getFWVer());

            if (restrictionResult.Result == false)
            {
                Restriction = DEFAULT_RESTRICTION;
                return;
            }

            Restriction = restrictionResult.ReturnValue;
        }
        #endregion
        #region ESI 覆寫處理

        /// <summary>
        /// Rebuilds one mapping type's PDOs of a device or slot from an overwrite. pdos is the live
        /// list of PDOs to edit. objList is searched for the names, sizes and types of entries.
        /// </summary>
        private void SetPdos(IOverwritePdos overwriteXxPdos, IReadOnlyList<IPdoType> pdosFromEsi, IPdoMapping pdoMapping, PdoMappingType pdoMappingType, IEnumerable<PdoInfo> pdos, uint? slotIndex, Slots slotGroup, SlotInfo slotInfo, IEnumerable<SlotAwareObjectInformation> objList)
        {
            // Tracks mandatory PDOs that the overwrite does not name, for the debug log at the
            // end.
            int mandatoryCount = 0;
            var mandatoryIndexs = new List<ulong>();
            // Pairs each ESI PDO with its effective index. In a slot, OffsetUtility adds a
            // slot-based offset; for example, ESI index 0x1600 with an offset of 0x10 gives
            // 0x1610. Without a slot, the ESI index is used as is.
            var pdosWithOffset = slotIndex.HasValue
                                ? pdosFromEsi.Select(pdoFromEsi => ((ulong)(pdoFromEsi.Index.Value + OffsetUtility.GetSlotPdoOffset(slotIndex: slotIndex.Value, slotPdoIncrementFromSlots: slotGroup.SlotPdoIncrement, slotPdoIncrementFromSlot: slotInfo.SlotPdoIncrement, slotGroupPdoIncrementFromSlots: slotGroup.SlotGroupPdoIncrement, slotGroupPdoIncrementFromSlot: slotInfo.SlotGroupPdoIncrement, dependOnSlot: pdoFromEsi.Index.DependOnSlot, dependOnSlotGroup: pdoFromEsi.Index.DependOnSlotGroup))
                                        , pdoFromEsi)).ToList()
                                : pdosFromEsi.Select(pdoFromEsi => ((ulong)pdoFromEsi.Index.Value, pdoFromEsi)).ToList();


            // 解除所有 assign
            foreach (var pdo in pdos)
            {
                // Mandatory PDOs are never unassigned here. A non-mandatory PDO is unassigned only
                // when it depends on no slot, or on this slot with the same mapping type, so PDOs
                // of other slots keep their state.
                if (pdo.Mandatory)
                {
                    mandatoryIndexs.Add(pdo.Index);
                    mandatoryCount++;
                }
                else if (pdo.IsAssigned && (pdo.DependingSlotIndex == null || ((slotIndex == pdo.DependingSlotIndex) && pdo.MappingType == pdoMappingType)))
                    pdo.IsAssigned = false;
            }

            foreach (var overwriteXxPdo in overwriteXxPdos.PdoSettings)
            {
                PdoInfo pdo = null;
                // The overwrite index is matched against the unshifted ESI index. The shifted
                // index is then used to find the live PDO when a slot is given.
                var entryWithIndexOffset = pdosWithOffset.FirstOrDefault(x => x.Item2.Index.Value == overwriteXxPdo.Index);
                var pdoFromEsi = entryWithIndexOffset.Item2;
                var pdoIndexOffset = (uint)entryWithIndexOffset.Item1;
                if (slotIndex.HasValue)
                {
                    pdo = pdos.FirstOrDefault(x => x.Index == pdoIndexOffset);
                }
                else
                {
                    pdo = pdos.FirstOrDefault(x => x.Index == overwriteXxPdo.Index);
                }
                // A missing PDO ends the whole method, so the remaining overwrite PDOs are
                // skipped, while assignments already made stay.
                if (pdo == null)
                {
                    Log.Error($"not found {pdoMappingType}:index({overwriteXxPdo.Index:X4})");
                    return;
                }
                pdo.IsAssigned = true;
                // A mandatory PDO the overwrite names drops out of the pending list.
                if (pdo.Mandatory)
                {
                    mandatoryIndexs.Remove(pdo.Index);
                    mandatoryCount--;
                }
                // Entries are rebuilt on a cleared deep clone, and the live PDO is only updated
                // through UpdateEntriesByReference after every entry is built.
                var overwritePdoInfo = pdo.DeepClone();
                overwritePdoInfo.RemoveEntries(overwritePdoInfo.PdoEntries.ToList());
                foreach (var overwriteEntry in overwriteXxPdo.EntryList)
                {

                    PdoEntryInfo pdoEntryInfo;
                    uint pdoEntryIndexOffset = 0;
                    if (slotIndex.HasValue)
                    {
                        // Entry offsets use the index increments, unlike the PDO increments above,
                        // together with the ESI PDO's dependOnSlot flags.
                        pdoEntryIndexOffset = OffsetUtility.GetSlotPdoIndexOffset(slotIndex: slotIndex.Value, slotIndexIncrementFromSlots: slotGroup.SlotIndexIncrement, slotIndexIncrementFromSlot: slotInfo.SlotIndexIncrement, slotGroupIndexIncrementFromSlots: slotGroup.SlotGroupIndexIncrement, slotGroupIndexIncrementFromSlot: slotInfo.SlotGroupIndexIncrement, dependOnSlot: pdoFromEsi.Index.DependOnSlot, dependOnSlotGroup: pdoFromEsi.Index.DependOnSlotGroup);
                    }

                    // Without a slot the offset is 0, so the overwrite index is used unchanged.
                    var entryIndex = pdoEntryIndexOffset + overwriteEntry.Index;

                    // Index 0 marks a padding entry. It is named "Reserved", typed "BIT", keeps
                    // index 0 without an offset, and takes its length from BitLen.
                    if (overwriteEntry.Index == 0UL)
                    {
                        pdoEntryInfo = new PdoEntryInfo(Guid.NewGuid(), ModifySymbol.Add, "Reserved", overwriteEntry.Comment, false, overwriteEntry.Index, overwriteEntry.SubIndex, overwriteEntry.BitLen, "BIT");
                    }
                    else
                    {
                        // look for name in object list
                        var prop = objList.FirstOrDefault(x => x.ObjectItem.Index == entryIndex);

                        if (prop == null)
                        {
                            Log.Error($"Not found CoE:index({entryIndex:X4}).");
                            continue;
                        }
                        else if (prop.ObjectSubItem != null && prop.ObjectSubItem.Any())
                        {
                            // For an object with sub-items, the name, bit size and type come from
                            // the sub-item that matches SubIndex.
                            var objFromObInfo = prop.ObjectSubItem.FirstOrDefault(x => x.SubIndex == overwriteEntry.SubIndex);
                            if (objFromObInfo == null)
                            {
                                Log.Error($"CoE:index({entryIndex:X4}) Not found SubIndex({overwriteEntry.SubIndex:X2}).");
                                continue;
                            }
                            pdoEntryInfo = new PdoEntryInfo(Guid.NewGuid(), ModifySymbol.Add, objFromObInfo.Name, overwriteEntry.Comment, false, entryIndex, overwriteEntry.SubIndex, objFromObInfo.BitSize, objFromObInfo.Type);
                        }
                        else
                        {
                            // An object without sub-items accepts only SubIndex 0.
                            if (overwriteEntry.SubIndex > 0)
                            {
                                Log.Error($"CoE:index({entryIndex:X4}) doesn't have SubIndex({overwriteEntry.SubIndex:X2}).");
                                continue;

                            }
                            pdoEntryInfo = new PdoEntryInfo(Guid.NewGuid(), ModifySymbol.Add, prop.ObjectItem.Name, overwriteEntry.Comment, false, entryIndex, overwriteEntry.SubIndex, prop.ObjectItem.BitSize, prop.ObjectItem.Type);
                        }
                    }
                    overwritePdoInfo.AddEntry(pdoEntryInfo);
                }
                pdo.UpdateEntriesByReference(overwritePdoInfo);
            }
            // Logged only for a read-only overwrite that left mandatory PDOs unnamed; the message
            // lists their indexes.
            if (mandatoryCount > 0 && overwriteXxPdos.IsReadonly)
                Log.Debug($"下列 index: " +
                    $"{string.Join(", ", mandatoryIndexs)}" +
                    $" 為在 esi 的 {pdoMappingType} 中設定成 madatory " +
                    $"{"但尚未被 Contoso 自定義的覆寫資料包含的項目，基於 esi 應該要保留這些，但是根據 Contoso 自定義的覆寫資料，應該要保留設定過的 index."}");
        }

        /// <summary>
        /// Applies a module's PDO overwrite to one slot, for Rx, Tx or both as pdoMappingType asks.
        /// </summary>
        private void ResetPdoBySlotNo(NodeInfo_ECAT_DeviceBase device, IDeviceCustomizedSetting settingForRevision, uint slotIndex, Slots slotGroup, SlotInfo slotInfo, PdoMappingType pdoMappingType)
        {
            if (device?.DeviceInfo == null) return;
            var ident = slotInfo.Module.Ident;

            var moduleOverwriteSetting = settingForRevision.ModuleSettings.FirstOrDefault(x => x.ModuleIdent == ident);
            // A module without an overwrite setting keeps its current PDOs.
            if (moduleOverwriteSetting == null) return;

            // The slot's object dictionary view is used so that entry lookups in SetPdos find
            // slot-shifted indexes.
            var oldCoeObsListWithOffset = device.ObjectDictionary.Slot(slotInfo.Index);

            var objList = oldCoeObsListWithOffset.ToList();
            EsiReader.GetPdoListsByModuleIdent(device.DeviceInfo, ident, out var pdosFromRxEsi, out var pdosFromTxEsi);

            if (pdoMappingType == PdoMappingType.RxPdo || pdoMappingType == PdoMappingType.TxOrRxPdo)
            {
                // UseOriginalSettingOfEsi leaves the ESI-based Rx PDOs untouched.
                if (!moduleOverwriteSetting.OverwriteRxPdos.UseOriginalSettingOfEsi)
                    SetPdos(moduleOverwriteSetting.OverwriteRxPdos, pdosFromRxEsi, device.PdoMapping, PdoMappingType.RxPdo, device.PdoMapping.RxPdos, slotIndex, slotGroup, slotInfo, objList.ToList());

            }
            if (pdoMappingType == PdoMappingType.TxPdo || pdoMappingType == PdoMappingType.TxOrRxPdo)
            {
                // This return is the last step, so skipping Tx here does not skip anything else.
                if (moduleOverwriteSetting.OverwriteTxPdos.UseOriginalSettingOfEsi) return;
                SetPdos(moduleOverwriteSetting.OverwriteTxPdos, pdosFromTxEsi, device.PdoMapping, PdoMappingType.TxPdo, device.PdoMapping.TxPdos, slotIndex, slotGroup, slotInfo, objList.ToList());

            }
        }
        #endregion
    }
}
