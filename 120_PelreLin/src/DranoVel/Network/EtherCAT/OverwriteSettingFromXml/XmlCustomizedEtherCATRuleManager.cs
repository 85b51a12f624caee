/*
 * Reconciles the slaves of an EtherCAT network with a restriction rule set after a project is
 * loaded, and collects problems into one logged error. AfterProjectImplemented walks every slave
 * of the weakly held network and looks up that slave's overwrite info from Restriction. It picks
 * the revision setting that applies and checks the slave's init commands and PDO assignments
 * against it, resetting or rebuilding them when they disagree. The lookup of a device's rule entry
 * by vendor ID and product code is shared by the op-mode setup and the init-command rebuild. The
 * remaining helpers parse and cache a hex product code, resolve the weak network reference, and
 * turn raw init-command bytes into display text.
 */
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using PelreLin.DranoVel.UIFramework;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;
using ValueType = SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType;

namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public partial class XmlCustomizedEtherCATRuleManager : PropertyObservable, ICustomizedEtherCATRuleManager
    {
        /// <summary>
        /// Runs after a project has been built: each slave is brought back in line with its rules,
        /// and every problem found is gathered into one list that is logged at the end.
        /// </summary>
        public void AfterProjectImplemented()
        {
            // The network is held through a weak reference; if it is gone, nothing is checked or
            // logged.
            var network = GetWeakNetwork();
            if (network == null)
                return;
            IRestriction restriction = Restriction;
            bool flag = true;
            // Shared by all slaves so the whole pass produces at most one log entry.
            var messages = new List<string>();
            foreach (NodeInfo_ECAT_DeviceBase slave in network.Slaves)
            {
                // Only slaves that have overwrite info go through the revision, init-command and
                // PDO checks; the device-level consistency check further down runs for slaves
                // without such info too.
                if (restriction.TryGetSlaveOverwriteInfoByEsiDevice(slave.DeviceInfo.EsiDevice, out var infoOfSlave))
                {
                    slave.IsCANopenBuilderMotionVisibleDevice = infoOfSlave.IsCANopenBuilderMotionVisibleDevice;

                    bool isInDefinedGroup;
                    var numberRestrirction = GetNumberRestrictionOfDeviceByEsiInfo(
                        slave.DeviceInfo.EsiDevice, out isInDefinedGroup);
                    // The slave is skipped if it belongs to a defined group, if its number
                    // restriction cannot be resolved, or if its station address is in the range
                    // allowed for devices outside defined groups. The continue also skips the
                    // device consistency check at the end of the loop.
                    if (isInDefinedGroup || !numberRestrirction.Result || Restriction.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup.IsSlaveAddressInRange(slave.Information.StationAddress))
                        continue;

                    var customizedSetting =
                        infoOfSlave.GetSettingOfNearestPreviousRevision(slave.DeviceInfo.EsiDevice.RevisionNo);
                    // No usable revision setting was found, so only a message is recorded. For
                    // example, revision 0x1A is shown as "0000001A" through the X8 format.
                    if (!customizedSetting.Result)
                    {
                        messages.Add(string.Format(
                            "{0} is not supported, its revision({1}) too old.",
                            slave.Information.Name,
                            slave.DeviceInfo.EsiDevice.RevisionNo.ToString("X8")));
                        continue;
                    }
                    var setting = customizedSetting.ReturnValue;
                    // A throwaway list is passed, so detailed mismatch texts are dropped; only the
                    // single summary message below is recorded for this slave.
                    if (!CheckInitCmdsOverwriteConsistency(
                        new List<string>(),
                        slave,
                        setting))
                    {
                        // For a read-only setting the slave's init commands are simply reset.
                        // Otherwise commands not covered by a user-deletable rule are carried over
                        // the reset.
                        if (setting.OverwriteInitCmds.IsReadonly)
                        {
                            InitCmds_Reset(slave);
                        }
                        else
                        {
                            MyResult<ISlaveDevice> overwriteSetting = GetSlaveDeviceOverwriteSetting(slave);
                            if (!overwriteSetting.Result)
                                return;
                            var currentDevice = slave.DeviceInfo.EsiDevice;
                            var deviceSetting = overwriteSetting.ReturnValue;
                            var initCmdSetting = setting.OverwriteInitCmds;
                            var initCmdsBackup = slave.InitCommandBehavior.InitCommands.ToList();
                            // Commands flagged as deleted from the ESI are left out, so they are
                            // not recreated after the reset.
                            var initCmds = slave.InitCommandBehavior.InitCommands.Where(x => x.ModifySymbol != SolsaVel.ProjectFile.V0008.ModifySymbol.DeleteCommandFromESI).ToList();
                            var removedInitCmd = new List<InitCommand.InitCommand>();
                            // Groups the rule's commands by whether they are user-deletable;
                            // lookup[true] holds only those, and is empty if there are none.
                            var initCmdSettingLookup = initCmdSetting.InitCmds.ToLookup(x => x.Deletable == ModifiableLevel.User);
                            foreach (var initCmd in initCmds)
                            {
                                // A current command is kept for replay unless a user-deletable
                                // rule entry has the same index and subindex. For example,
                                // 0x6060:00 with no such entry is replayed, while one that matches
                                // such an entry is not.
                                if (!initCmdSettingLookup[true].Any(x => x.Index == initCmd.Index && x.SubIndex == initCmd.SubIndex))
                                    removedInitCmd.Add(initCmd);
                            }
                            // The commands to replay were already copied out with ToList, so the
                            // reset cannot change what is replayed.
                            InitCmds_Reset(slave);

                            var objDictInfos = slave.ObjectDictionary.All();
                            foreach (var initCmd in removedInitCmd)
                            {
                                // Matching the object dictionary entry lets the new command carry
                                // the typed object item and its slot. Without a match it is
                                // created with null for both.
                                var objDictInfo = objDictInfos.FirstOrDefault(x =>
                                                x.ObjectItem.Index == initCmd.Index &&
                                                x.ObjectItem.SubIndex == initCmd.SubIndex);

                                InitCommand.InitCommand newInitCmd = null;
                                if (objDictInfo != null)
                                {
                                    newInitCmd = slave.InitCommandBehavior.CreateInitCommand(
                                        initCmd.Index,
                                        initCmd.SubIndex,
                                        objDictInfo.ObjectItem,
                                        objDictInfo.DependingSlotIndex);
                                }
                                else
                                {
                                    newInitCmd = slave.InitCommandBehavior.CreateInitCommand(initCmd.Index, initCmd.SubIndex, null, null);
                                }

                                // Value, comment and edit/remove flags come from the command that
                                // existed before the reset.
                                newInitCmd.Value = initCmd.Value;
                                newInitCmd.Comment = initCmd.Comment;
                                newInitCmd.IsEditable = initCmd.IsEditable;
                                newInitCmd.IsRemovable = initCmd.IsRemovable;
                                // Each transition that was checked before is checked again on the
                                // new command, matched by transition value.
                                foreach (var transition in initCmd.TransitionList.Where(x => x.Checked).Select(x => x.Transition))
                                {
                                    newInitCmd.TransitionList.FirstOrDefault(x => x.Transition == transition).Checked = true;
                                }

                                // Only commands the behavior does not report as default are
                                // appended, at the end of the list; default index/subindex pairs
                                // are left as the reset produced them.
                                if (!slave.InitCommandBehavior.IsDefaultInitCommand(newInitCmd.Index, newInitCmd.SubIndex))
                                {
                                    slave.InitCommandBehavior.InitCommands.Insert(
                                        slave.InitCommandBehavior.InitCommands.Count,
                                        newInitCmd);
                                }
                            }
                        }
                        // Added in both the read-only and the rebuild branch once an inconsistency
                        // has been found.
                        messages.Add(string.Format("There are initial commands that are not compatible with the current version in {0}. The software converts then to the current version.", slave.Information.Name));
                    }
                    // Device-level Rx PDOs are checked only when the rule makes them read-only.
                    // Only assigned PDOs not tied to a slot are compared, and a count mismatch is
                    // enough to trigger the reset without running the detailed check.
                    var pdoMappingSetting = setting.OverwriteRxPdos;
                    if (pdoMappingSetting.IsReadonly)
                    {
                        // The query is lazy, so Count() and the consistency check each enumerate
                        // it again.
                        var infos = slave.PdoMappingImpl.RxPdosInternal.Where(x => x.IsAssigned && !x.DependingSlotIndex.HasValue);
                        var settings = pdoMappingSetting.PdoSettings;
                        if (infos.Count() != settings.Count() ||
                            !CheckPdoMappingConsistency(
                                messages,
                                slave,
                                infos,
                                settings,
                                SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.RxPdo, null, null, null))
                        {
                            AfterResetPdo(slave, SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.RxPdo);
                        }
                    }
                    // The same check and reset as for Rx, applied to device-level Tx PDOs.
                    var pdoMappingSettingTx = setting.OverwriteTxPdos;
                    if (pdoMappingSettingTx.IsReadonly)
                    {
                        var infos = slave.PdoMappingImpl.TxPdosInternal.Where(x => x.IsAssigned && !x.DependingSlotIndex.HasValue);
                        var settings = pdoMappingSettingTx.PdoSettings;
                        if (infos.Count() != settings.Count() ||
                            !CheckPdoMappingConsistency(
                                messages,
                                slave,
                                infos,
                                settings,
                                SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.TxPdo, null, null, null))
                        {
                            AfterResetPdo(slave, SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.TxPdo);
                        }
                    }
                    // Module PDOs are checked per occupied slot, with the rule matched by module
                    // ident. Unlike the device-level check, a mismatch here does not reset
                    // anything; it only sets the flag to false.
                    foreach (var info in slave.Slots.SlotInfoList.Where(x => x.Module != null).ToList())
                    {
                        var moduleSetting =
                            setting.ModuleSettings.FirstOrDefault(x => x.ModuleIdent == info.Module.Ident);
                        if (moduleSetting != null)
                        {
                            if (moduleSetting.OverwriteRxPdos.IsReadonly)
                            {
                                var infos = slave.PdoMappingImpl.RxPdosInternal.Where(x =>
                                    x.IsAssigned &&
                                    x.DependingSlotIndex.HasValue &&
                                    x.DependingSlotIndex.Value == info.Index).ToList();
                                var settings = moduleSetting.OverwriteRxPdos.PdoSettings.ToList();
                                if (infos.Count() != settings.Count() ||
                                    !CheckPdoMappingConsistency(
                                        messages,
                                        slave,
                                        infos,
                                        settings,
                                        SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.RxPdo,
                                        info.Index,
                                        slave.Slots,
                                        info))
                                {
                                    flag = false;
                                }
                            }
                            if (moduleSetting.OverwriteTxPdos.IsReadonly)
                            {
                                var infos = slave.PdoMappingImpl.TxPdosInternal.Where(x =>
                                    x.IsAssigned &&
                                    x.DependingSlotIndex.HasValue &&
                                    x.DependingSlotIndex.Value == info.Index).ToList();
                                var settings = moduleSetting.OverwriteTxPdos.PdoSettings.ToList();
                                if (infos.Count() != settings.Count() ||
                                    !CheckPdoMappingConsistency(
                                        messages,
                                        slave,
                                        infos,
                                        settings,
                                        SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.TxPdo,
                                        info.Index,
                                        slave.Slots,
                                        info))
                                {
                                    flag = false;
                                }
                            }
                        }
                    }
                }
                // The call comes before && so it runs for every slave that reaches this point,
                // even after the flag is already false.
                flag = CheckDeviceOverwritingConsistency(
                    messages,
                    Restriction,
                    slave) && flag;
            }
            // Messages are joined with newlines into one error entry; nothing is logged when the
            // list is empty.
            if (messages.Count > 0)
                Log.Error(string.Join(Environment.NewLine, messages));
        }

        /// <summary>
        /// Delegates to Restriction and returns its result and group name unchanged.
        /// </summary>
        public bool TryGetGroupNameByEsiDevice(IEsiDevice esiDevice, out string groupName)
        {
            return Restriction.TryGetGroupNameByEsiDevice(esiDevice, out groupName);
        }

        /// <summary>
        /// Sets up the distributed clock's supported op modes from the rule for the device's
        /// nearest previous revision.
        /// </summary>
        public virtual void SetSupportOpModeList(NodeInfo_ECAT_DeviceBase device)
        {
            // When free run is forced, the op-mode rules are not applied at all; the clock is only
            // told to force free run.
            if (_forceFreeRun)
            {
                device.DistributedClock.SetForceFreeRun(_forceFreeRun);
                return;
            }
            MyResult<ISlaveDevice> setting = GetSlaveDeviceOverwriteSetting(device);
            // No rule entry for the device leaves the clock unchanged, whether or not white-list
            // mode made that a failure.
            if (!setting.Result)
                return;

            var currentDevice = device.DeviceInfo.EsiDevice;
            var deviceSetting = setting.ReturnValue;
            // There are two opt-outs, one for the whole device and one for op modes of the chosen
            // revision. Either one keeps the ESI's own op modes.
            if (deviceSetting.UseOriginalSettingOfEsi)
                return;
            var revisionSetting = deviceSetting.GetSettingOfNearestPreviousRevision(currentDevice.RevisionNo);
            if (!revisionSetting.Result)
                return;
            if (revisionSetting.ReturnValue.OpModes.UseOriginalSettingOfEsi)
                return;
            device.DistributedClock.SetSupportOpModeList(
                revisionSetting.ReturnValue.OpModes.OpModes,
                revisionSetting.ReturnValue.OpModes.DefaultOpMode);
        }

        /// <summary>
        /// Finds the first rule entry whose vendor ID and product code both match the device's ESI
        /// data; the revision is not considered here.
        /// </summary>
        public MyResult<ISlaveDevice> GetSlaveDeviceOverwriteSetting(NodeInfo_ECAT_DeviceBase device)
        {
            var restriction = Restriction;
            var info = device.DeviceInfo.EsiDevice;
            var deviceSetting = restriction.Devices.FirstOrDefault(
                x => x.VendorId == info.VendorId && x.ProductCode == info.ProductCode);
            if (deviceSetting == null)
            {
                // In white-list mode a missing entry fails with a localized message that includes
                // the device name; otherwise the failure message is empty.
                if (restriction.IsWhiteListMode)
                    return MyResult<ISlaveDevice>.Failure(
                        string.Format(UIFrameworkManager.LanguageManager.GetString("ECAT_SLAVE_NOT_IN_ALLOW_LIST"),
                        device.Information.Name));

                return MyResult<ISlaveDevice>.Failure(string.Empty);
            }
            return MyResult<ISlaveDevice>.OK(deviceSetting);
        }

        /// <summary>
        /// Parses ProdCode as hexadecimal and caches both the text and the number, so repeated
        /// calls with the same text skip parsing.
        /// </summary>
        protected MyResult<uint> TryParseProdCode()
        {
            uint prodCode;
            // The cache is used only when the cached text is non-empty and equals the current
            // ProdCode exactly.
            if (!string.IsNullOrEmpty(_prodCodeString) &&
                _prodCodeString == ProdCode)
            {
                prodCode = _prodCode;
            }
            else
            {
                try
                {
                    // Base 16 parse, e.g. "1A2B" gives 6699.
                    prodCode = Convert.ToUInt32(ProdCode, 16);
                }
                catch
                {
                    var result = "Unable to parse the product code from ddf. The product code " +
                        "\"" + ProdCode + "\" in the code or ddf cause error.";
                    Log.Error(result);
                    return MyResult<uint>.Failure(result);
                }
                _prodCode = prodCode;
                _prodCodeString = ProdCode;
            }
            return MyResult<uint>.OK(prodCode);
        }

        /// <summary>
        /// Returns null if the weak reference has no live target.
        /// </summary>
        protected Network GetWeakNetwork()
        {
            _weakNetwork.TryGetTarget(out Network network);
            return network;
        }

        /// <summary>
        /// Turns the bytes of an overwrite init command into display text using the data type of
        /// the matching object dictionary entry.
        /// </summary>
        private static string GetInitialCommnadValueToUIString(
            NodeInfo_ECAT_DeviceBase device,
            uint index,
            uint subIndex,
            byte[] overwriteInitCmdDataValue)
        {
            var info = EsiReader.GetDeviceDefaultInitCmdInfo(device.DeviceInfo);
            var returnValue = string.Empty;
            var defaultInitCmds = EsiReader.GetDeviceDefaultInitCmdInfo(device.DeviceInfo);
            // The entry is found by index only; the subindex is resolved below.
            var objectDictionary = device.ObjectDictionary.All().FirstOrDefault(x => x.ObjectItem.Index == index);
            if (objectDictionary == null)
            {
                // With no dictionary entry there is no data type, so the raw bytes are shown as a
                // hex string.
                return overwriteInitCmdDataValue.ToArray().ByteArrayToHexString();
            }
            // Subindex 0 uses the object item itself; any other subindex needs a matching
            // sub-item.
            var valueDataType = subIndex == 0 ?
                    objectDictionary.ObjectItem :
                    objectDictionary.ObjectSubItem.FirstOrDefault(x => x.SubIndex == subIndex);
            // A missing sub-item or a failed conversion both fall back to the text "0".
            if (valueDataType == null)
            {
                return "0";
            }
            var result = valueDataType.GetValueByCommunicationValue(overwriteInitCmdDataValue, false);
            if (!result.Result)
            {
                return "0";
            }
            returnValue = result.ReturnValue;
            return returnValue;
        }

        /// <summary>
        /// Runs the device consistency check on every slave, with each call placed before
        /// &amp;&amp; so a failure does not stop later slaves from being checked. Returns true only
        /// if all pass, and true for a network with no slaves.
        /// </summary>
        private static bool CheckDevicesOverwritingConsistency(
            List<string> messages,
            Network network,
            IRestriction restriction)
        {
            var flag = true;
            foreach (var device in network.Slaves)
            {
                flag = CheckDeviceOverwritingConsistency(messages, restriction, device) && flag;
            }
            return flag;
        }
    }
}
